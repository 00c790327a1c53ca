/*
 * Wraps a client filter control, either a filter group or a mask filter, behind one object and
 * notifies subscribers through FilterChanged whenever it is updated. Control is set only by the
 * Update overloads, so it holds one of those two types or null, and passing null to either
 * overload goes through Clear, which still raises the event. A mask filter update also copies its
 * name and flags into this wrapper, while a group update leaves them untouched. FilterGroup yields
 * a group in both cases, and equality compares only mask-filter-backed instances.
 */
using SelriVex.Control;
using System;

namespace SelriVex.Filter
{
    public class BaseFilter
    {
        public delegate void FilterChangedDelegate(BaseFilter sender);

        public event FilterChangedDelegate FilterChanged;

        public string Name { get; set; }
        public string Description { get; set; }

        public string Icon { get; set; } = "fa-filter";

        public bool Forced { get; set; }

        private bool autoFilter = false;

        public bool AutoFilter { set { autoFilter = value; } }

        public bool Active { get; set; } = true;

        public bool Visible { get; set; } = true;

        /// <summary>
        /// False after Clear or when either constructor received null.
        /// </summary>
        public bool Valid
        {
            get
            {
                return Control != null;
            }
        }

        public bool Custom
        {
            get
            {
                if (!Valid)
                {
                    return false;
                }
                // Only mask filters carry a custom flag, so groups always report false here.
                if (!(Control is EcmClientMaskFilter))
                {
                    return false;
                }

                return ((EcmClientMaskFilter)Control).custom;
            }
        }

        public EcmClientFilterGroup FilterGroup
        {
            get
            {
                if (Control == null)
                {
                    return null;
                }

                if (Control is EcmClientFilterGroup)
                {
                    return (EcmClientFilterGroup)Control;
                }
                else
                {
                    // The cast holds because Control can only be a group, a mask filter or null,
                    // and null returned above; the conversion runs again on every read.
                    return EcmClientFilterGroup.FromClientMaskFilter((EcmClientMaskFilter)Control);
                }
            }
        }

        public object Control { get; private set; }

        public BaseFilter(EcmClientFilterGroup filterGroup, string description, bool forced)
        {
            // Set before Update, which only replaces Control, so these values survive a group
            // update.
            Description = description;
            Forced = forced;
            Update(filterGroup);
        }

        public BaseFilter(EcmClientMaskFilter maskFilter)
        {
            Update(maskFilter);
        }

        public void Update(EcmClientFilterGroup filterGroup)
        {
            if (filterGroup != null)
            {
                Control = filterGroup;
                FilterChanged?.Invoke(this);
            }
            else
            {
                Clear();
            }
        }

        public void Update(EcmClientMaskFilter maskFilter)
        {
            if (maskFilter != null)
            {
                Control = maskFilter;
                Name = maskFilter.name;
                // This fixed text overwrites any earlier description.
                Description = "Maskenfilter";
                Forced = maskFilter.forced;
                Visible = maskFilter.visible;
                AutoFilter = maskFilter.autoFilter;
                FilterChanged?.Invoke(this);
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Raises the event without changing state; Clear relies on it so subscribers also hear
        /// about removal.
        /// </summary>
        public void Update()
        {
            FilterChanged?.Invoke(this);
        }

        public void Clear()
        {
            Control = null;
            Update();
        }

        public static bool operator ==(BaseFilter f1, BaseFilter f2)
        {
            try
            {
                // Null checks.
                if (ReferenceEquals(f1, f2))
                {
                    return true;
                }
                if (f1 is null)
                {
                    return f2 is null;
                }
                if (f2 is null)
                {
                    return false;
                }

                // Somewhat safe comparison.
                if (f1.Control is EcmClientMaskFilter && f2.Control is EcmClientMaskFilter)
                {
                    EcmClientMaskFilter t1 = (EcmClientMaskFilter)f1.Control;
                    EcmClientMaskFilter t2 = (EcmClientMaskFilter)f2.Control;

                    return t1 == t2;
                }

                // Type not implemented -> return false.
                return false;
            }
            catch (Exception e)
            {
                // A failing comparison is logged and treated as unequal.
                Tools.Logger.Log.Error(Tools.Logger.LOG_CHANNEL.CORE, "Error while comparing BaseFilters.", e);
            }
            return false;
        }

        public static bool operator !=(BaseFilter f1, BaseFilter f2)
        {
            return !(f1 == f2);
        }
    }
}
