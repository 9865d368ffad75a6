/*
 * Declares a text-field bar element that only sets its style and element type code 2010 and keeps
 * the base CreateWebControl unchanged.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class BarTextFieldItem : BarItem
    {
        public BarTextFieldItem()
            : this(string.Empty)
        { }

        public BarTextFieldItem(string key)
            : base(key)
        {
            this.Style = EnumBarItemStyle.BarTextFieldItem;
            base.ElementType = 2010;
        }
    }
}
