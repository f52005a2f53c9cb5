/*
 * Defines the event an object raises when its unsaved-changes state flips. Shared Dirty and
 * NotDirty argument instances let raisers pass an existing object instead of allocating one each
 * time.
 */
using System;

namespace BRASATEC.Desktop.Application.Abstractions
{
    public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);

    public class DirtyEventArgs : EventArgs
    {
        public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);

        public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

        public DirtyEventArgs(bool isDirty)
        {
            IsDirty = isDirty;
        }

        /// <summary>
        /// IsDirty is read-only, so a handler cannot alter the shared instances.
        /// </summary>
        public bool IsDirty { get; }
    }

    /// <summary>
    /// An object with unsaved changes that tells its listeners when that changes.
    /// </summary>
    public interface ISupportDirtyEvents
    {
        event DirtyEventHandler DirtyChanged;

        bool IsDirty { get; }

        void SetDirty();

        void ClearDirty();
    }
}
