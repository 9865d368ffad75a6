/*
 * Argument for a group search menu panel action. The constructors chain: the four-value one calls
 * the three-value one and then adds the filter string. No constructor sets Index, so it stays 0
 * until assigned.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class GroupSearchMenuPanelEventArgs : EventArgs
    {
        public GroupSearchMenuPanelEventArgs()
            : base()
        {

        }
        public GroupSearchMenuPanelEventArgs(string key, string actionKey, string pkValue)
            : this()
        {
            this.Key = key;
            this.ActionKey = actionKey;
            this.PKValue = pkValue;
        }
        public GroupSearchMenuPanelEventArgs(string key, string actionKey, string pkValue,string filterString)
            : this(key, actionKey, pkValue)
        {
            this.FilterString = filterString;
        }

        public string Key { get; set; }

        public string ActionKey { get; set; }

        public int Index { get; set; }

        public string PKValue { get; set; }

        public string FilterString { get; set; }
    }
}
