/*
 * Carries a list view click: the key of the clicked view and the id of the selected item.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class ListViewClickArgs : EventArgs
    {
        public ListViewClickArgs(string key, string selectItemId)
        {
            Key = key;
            SelectItemId = selectItemId;
        }

        public string SelectItemId { get; private set; }

        public string Key { get; private set; }
    }
}
