/*
 * A List with a cursor that steps forward or back and wraps between the last and first elements.
 * The cursor starts at 0 and does not change when items are added or removed.
 */
using System.Collections.Generic;

namespace BRASATEC.Shared.SpecializedCollections
{
    public class CircularList<T> : List<T>
    {
        public CircularList()
        {
        }

        public CircularList(IEnumerable<T> collection) : base(collection)
        {

        }

        public int CurrentIndex { get; private set; }
        public bool IsFirst => CurrentIndex == 0;
        public bool IsLast => CurrentIndex == Count - 1;

        public T Current => this[CurrentIndex];

        public T Next()
        {
            // Modulo wraps the cursor. With 3 items, index 2 becomes (2 + 1) % 3 = 0. On an empty
            // list this throws DivideByZeroException.
            CurrentIndex = (CurrentIndex + 1) % Count;
            return this[CurrentIndex];
        }

        public T Previous()
        {
            // Stepping back from 0 moves to Count - 1. On an empty list that is -1, so the indexer
            // throws.
            if (this.CurrentIndex == 0)
            {
                CurrentIndex = Count - 1;
            }
            else
            {
                CurrentIndex -= 1;
            }

            return this[CurrentIndex];
        }

    }
}
