/*
 * Concrete sort item whose field and direction can be set, with the direction limited to ASC or
 * DESC.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    public class SystemR1PrintDataSortItem : R1PrintDataSortItem
    {
        private bool _isSystem = false;

        public bool IsSystem
        {
            get { return _isSystem; }
            set { _isSystem = value; }
        }

        public void setSortField(string _field)
        {
            // The field is not checked here, and a null field makes GetSortString throw.
            base._field = _field;
        }

        public void setSortType(int type)
        {
            // Any value other than 0 or 1 throws ArgumentException and leaves the current sort
            // type unchanged.
            if (type == ASC || type == DESC)
            {
                _sortType = type;
            }
            else
            {
                throw new ArgumentException("It must be ASC/DESC.");
            }
        }

        public string GetSortString()
        {
            return base.GetOrderByCaluseString();
        }
    }
}
