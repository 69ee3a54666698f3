/*
 * A tree node that groups holidays; its new children are ISHoliday objects. Its Index decides what
 * is allowed: deleting needs an index above 1 and adding needs one above 0, so index 1 allows
 * adding but not deleting, and index 0 allows neither. It uses the system schedule image.
 */
using System;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.OneSection, false)]
    public class ISHolidayGroup : ISObject
    {
        public override bool CanDelete
        {
            get
            {
                return Index > 1;
            }
        }
        public override bool CanAdd
        {
            get
            {
                return Index > 0;
            }
        }

        public override ISObject CreateChild()
        {
            return new ISHoliday();
        }

        public override string ImageKey
        {
            get
            {
                return "ISSystemSchedule";
            }
        }

        public ISHolidayGroup()
        {
            Name = "New Holiday Group";
        }
    }
}
