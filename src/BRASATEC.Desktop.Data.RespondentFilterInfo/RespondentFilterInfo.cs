/*
 * Holds an ordered list of respondent filters plus an on/off switch, and decides whether a
 * respondent's variable values pass every valid filter. Editing methods change the list by index
 * and call SetDirty, which sets IsDirty and notifies DirtyChanged subscribers. Variables are
 * 1-based numbers that index both the demographic label array in GetFilterSummary and the value
 * array in IsQualified. Filters returns only non-empty entries. The indexer, FilterCount and the
 * index-based methods use the full list, so the two index spaces can differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Data.RespondentFilters.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    public class RespondentFilterInfo : IRespondentFilterInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region Private attributes

        /// <summary>
        /// Off by default, so IsQualified passes every respondent until filtering is turned on.
        /// </summary>
        private bool _enabled = false;

        private List<RespondentFilter> _filters = new List<RespondentFilter>();

        #endregion

        #region Public attributes/properties

        public RespondentFilter[] Filters
        {
            get
            {
                // Works on a copy, so dropping empty entries leaves the stored list and its
                // indices untouched; e.g. stored [A, empty, B] gives a two-element array while
                // FilterCount stays 3.
                var f = new List<RespondentFilter>(_filters);

                f.RemoveAll((RespondentFilter filter) => { return filter.IsEmpty; });

                return f.ToArray();
            }
            set
            {
                // Replaces the list wholesale without calling SetDirty, so this assignment leaves
                // IsDirty unchanged.
                _filters = new List<RespondentFilter>(value);
            }
        }

        [XmlIgnore]
        public RespondentFilter this[int iIdx]
        {
            get { return _filters[iIdx]; }
            set { _filters[iIdx] = value; }
        }

        #endregion Attributes/Properties

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                // Only a real change marks the object dirty; assigning the current value again
                // raises no event.
                if (value != _enabled)
                {
                    _enabled = value;

                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public int FilterCount
        {
            get { return _filters.Count; }
        }

        public IEnumerable<int> FilterVariables
        {
            get
            {
                return from f in _filters select f.Variable;
            }
        }

        public string GetFilterSummary(bool bIncludeHeader, IDemographicVariableInfo demographics)
        {
            StringBuilder sb = new StringBuilder();

            if (bIncludeHeader)
            {
                sb.Append("Respondent filters: ");
            }

            if (Enabled && _filters.Count > 0)
            {
                // Labels are looked up by variable number minus one, so variable 3 reads
                // astrLabels[2].
                var astrLabels = demographics.DemographicVariables.Select((x) => { return x.Label; }).ToArray();

                // Only valid filters are listed, joined by a bare comma; if filtering is on but no
                // filter is valid, nothing follows the optional header.
                sb.Append(string.Join
                (",", (from r in _filters
                       where r.IsValid
                       select String.Format("'{0}' {1} {2}", astrLabels[r.Variable -1], r.Comparator.ToDescription(), r.CompareValue))
                ));
            }
            else
            {
                sb.Append("None");
            }

            return sb.ToString();
        }

        public void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue)
        {
            // Unlike the indexer, an out-of-range index here raises ArgumentException rather than
            // ArgumentOutOfRangeException.
            if (iIdx < 0 || iIdx >= _filters.Count)
            {
                throw new System.ArgumentException();
            }

            iVariable = _filters[iIdx].Variable;
            comparator = _filters[iIdx].Comparator;
            dCompareValue = _filters[iIdx].CompareValue;
        }

        public bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue)
        {
            if (iIdx < 0 || iIdx >= _filters.Count)
            {
                throw new System.ArgumentException();
            }

            // The fields are written and the dirty flag raised only when at least one value
            // differs.
            if (_filters[iIdx].Variable != iVariable || _filters[iIdx].Comparator != comparator || _filters[iIdx].CompareValue != dCompareValue)
            {
                _filters[iIdx].Variable = iVariable;
                _filters[iIdx].Comparator = comparator;
                _filters[iIdx].CompareValue = dCompareValue;
                SetDirty();
            }

            // Returns the accumulated dirty flag, not whether this call changed anything: a no-op
            // edit after an earlier change still returns true.
            return IsDirty;
        }

        public bool AddRespondentFilter(RespondentFilter filter)
        {
            // There is no validation or duplicate check; invalid filters are stored but skipped by
            // IsQualified, and empty ones are left out of Filters.
            _filters.Add(filter);
            SetDirty();

            return IsDirty;
        }

        public bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue)
        {
            return AddRespondentFilter(new RespondentFilter(iVariable, comparator, dCompareValue));
        }

        public bool RemoveRespondentFilter(int idx)
        {
            // An index at or past the end is ignored and the current dirty flag is returned; only
            // the upper bound is checked here.
            if (idx < _filters.Count)
            {
                _filters.RemoveAt(idx);
                SetDirty();
            }

            return IsDirty;
        }

        public bool IsFilterValid(int idx)
        {
            if (idx < 0 || idx >= _filters.Count)
            {
                throw new System.ArgumentException();
            }

            return _filters[idx].IsValid;
        }

        public bool IsQualified(double[] adVariables)
        {
            if (!Enabled) return true;

            // Filters combine with AND: the first valid filter that fails returns false, and
            // invalid ones are skipped. Example: variable 2, GreaterThan, 5 with adVariables[1]
            // equal to 5 fails because 5 > 5 is false.
            foreach (RespondentFilter f in _filters)
            {
                if (f.IsValid)
                {
                    // A comparator not listed below lets the respondent pass. A NaN value fails
                    // every comparison except NotEqual.
                    switch (f.Comparator)
                    {
                        case RespondentFilterComparator.Equal:
                            if (adVariables[f.Variable - 1] != f.CompareValue) return false;
                            break;
                        case RespondentFilterComparator.NotEqual:
                            if (adVariables[f.Variable - 1] == f.CompareValue) return false;
                            break;
                        case RespondentFilterComparator.GreaterThan:
                            if (!(adVariables[f.Variable - 1] > f.CompareValue)) return false;
                            break;
                        case RespondentFilterComparator.LessThan:
                            if (!(adVariables[f.Variable - 1] < f.CompareValue)) return false;
                            break;
                        case RespondentFilterComparator.GreaterThanEqual:
                            if (!(adVariables[f.Variable - 1] >= f.CompareValue)) return false;
                            break;
                        case RespondentFilterComparator.LessThanEqual:
                            if (!(adVariables[f.Variable - 1] <= f.CompareValue)) return false;
                            break;

                    }
                }
            }

            return true;
        }

        #region ISupportDirtyEvent Members

        private event DirtyEventHandler EventDirtyChanged;

        public event DirtyEventHandler DirtyChanged
        {
            // The same handler is added at most once, so subscribing it again does not repeat
            // notifications.
            add { if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value)) EventDirtyChanged += value; }
            remove { EventDirtyChanged -= value; }
        }

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            // OR-ing with true always leaves the flag set, and the event fires on every call even
            // if the object was already dirty.
            IsDirty = true | IsDirty;

            if (EventDirtyChanged != null)
            {
                EventDirtyChanged(this, (IsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        public void ClearDirty()
        {
            IsDirty = false;

            if (EventDirtyChanged != null)
            {
                EventDirtyChanged(this, (IsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion ISupportDirtyEvent Members

        #region ISupportErrorQueries Members

        public IEnumerable<ErrorQueryInfo> QueryErrors(params object[] f)
        {
            ErrorQueryList errors = new ErrorQueryList();

            if (Enabled)
            {
                // FilterCount includes empty entries, but the loops below use Filters, which drops
                // them, so a list holding only empty filters gives no warning.
                if (FilterCount > 0)
                {
                    // Each warning is added at most once; break stops at the first offending
                    // filter.
                    foreach (var x in Filters)
                    {
                        if (!x.IsValidValue)
                        {
                            errors.Add(ErrorQueryType.Warning, "Warning: One or more respondent filters contain an empty or invalid value and will be ignored.");
                            break;
                        }
                    }

                    foreach (var x in Filters)
                    {
                        if (!x.IsValidVariable)
                        {
                            errors.Add(ErrorQueryType.Warning, "Warning: One or more respondent filters does not specify a variable and will be ignored.");
                            break;
                        }
                    }
                }
                else
                {
                    errors.Add(ErrorQueryType.Warning, "Warning: Respondent filters are enabled, but will be ignored because none are defined.");
                }
            }

            return errors;
        }

        #endregion
    }
}
