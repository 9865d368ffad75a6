/*
 * Extends a DevExpress checked list box item with a Tag property that holds any caller object
 * alongside the item's value.
 */
using DevExpress.XtraEditors.Controls;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDCheckedListBoxItem : CheckedListBoxItem
    {
        private object _tag;

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public KDCheckedListBoxItem(object value)
            : base(value)
        {
        }

        public KDCheckedListBoxItem()
        {
        }
    }
}
