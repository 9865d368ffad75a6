/*
 * Event data for a row click. The entity key and row index are fixed at construction, and ColKey
 * stays null unless set.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class EntityRowClickEventArgs : EventArgs
    {
        public string Key { get; private set; }
        public int Row { get; private set; }

        public string ColKey {set;get;}

        public EntityRowClickEventArgs(string key, int row)
        {
            this.Key = key;
            this.Row = row;
        }
    }
}
