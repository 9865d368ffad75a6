/*
 * Holds one selectable filter option as a Key and Value string with a checked flag; a new item has
 * empty strings and is unchecked.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.FIN.Mobile
{
    public class MobReceiveFilterItem
    {
        public MobReceiveFilterItem()
        {
            this.Key = string.Empty;
            this.Value = string.Empty;
            this.IsChecked = false;
        }

        public string Key
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public bool IsChecked
        {
            get;
            set;
        }
    }


}
