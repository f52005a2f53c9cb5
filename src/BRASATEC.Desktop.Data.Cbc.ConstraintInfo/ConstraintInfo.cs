/*
 * Holds a project's constraints in a private list and converts them to and from flat
 * ConstraintRecord rows for XML. Reading Records builds one record per constraint, and setting it
 * replaces the whole list with each record turned back into a constraint. Each record stores its
 * kind as the constraint's class name plus whichever numbers that kind uses, and ToConstraint
 * switches on that name to rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Analysis.Cbc.Constraints;

namespace BRASATEC.Desktop.Data.Cbc.ConstraintInfo
{
    /// <summary>
    /// The constraints of a project, kept in the order they were added. Records is the view that
    /// XmlSerializer reads and writes.
    /// </summary>
    public class ConstraintInfo : IConstraintInfo
    {
        private readonly List<CbcConstraint> _constraints = new List<CbcConstraint>();

        /// <summary>
        /// ToArray returns a new array, so callers who change it leave the stored list untouched.
        /// </summary>
        [XmlIgnore]
        public CbcConstraint[] Constraints => _constraints.ToArray();

        [XmlElement("Constraint")]
        public ConstraintRecord[] Records
        {
            get => _constraints.Select(c => new ConstraintRecord(c)).ToArray();
            set
            {
                // Clearing first makes a deserialised set replace the constraints already present
                // instead of adding to them; a null array leaves the list empty.
                _constraints.Clear();
                _constraints.AddRange((value ?? new ConstraintRecord[0]).Select(r => r.ToConstraint()));
            }
        }

        public void Add(CbcConstraint constraint)
        {
            _constraints.Add(constraint);
        }
    }

    /// <summary>
    /// One constraint as the project file holds it: its kind and its numbers.
    /// </summary>
    public class ConstraintRecord
    {
        [XmlAttribute]
        public string Kind { get; set; }

        [XmlAttribute]
        public int Attribute { get; set; }

        [XmlAttribute]
        public int Level1 { get; set; }

        [XmlAttribute]
        public int Level2 { get; set; }

        [XmlAttribute]
        public int Attribute2 { get; set; }

        [XmlAttribute]
        public CbcConstraintComparator Comparator { get; set; }

        public ConstraintRecord()
        {
        }

        public ConstraintRecord(CbcConstraint constraint)
        {
            // This short type name is what ToConstraint matches with nameof, so renaming one of
            // these classes stops files holding the old name from being read.
            Kind = constraint.GetType().Name;
            Attribute = constraint.Attribute;
            // Fields that a kind does not use stay at their defaults. A constraint of any other
            // type gets only Kind and Attribute.
            switch (constraint)
            {
                case CbcLevelConstraint level:
                    Level1 = level.Level1;
                    Level2 = level.Level2;
                    break;
                case CbcLinearZeroConstraint linear:
                    Comparator = linear.Comparator;
                    break;
                case CbcTwoLinearsConstraint two:
                    Comparator = two.Comparator;
                    Attribute2 = two.Attribute2;
                    break;
            }
        }

        public CbcConstraint ToConstraint()
        {
            switch (Kind)
            {
                case nameof(CbcLevelConstraint):
                    return new CbcLevelConstraint(Attribute, Level1, Level2);
                case nameof(CbcLinearZeroConstraint):
                    return new CbcLinearZeroConstraint(Attribute, Comparator);
                case nameof(CbcTwoLinearsConstraint):
                    return new CbcTwoLinearsConstraint(Attribute, Comparator, Attribute2);
                default:
                    // Any kind outside the three, including null when the XML has no Kind
                    // attribute, throws here. When that happens while Records is being set, the
                    // list has already been cleared.
                    throw new FormatException($"The constraint kind '{Kind}' is not known.");
            }
        }
    }
}
