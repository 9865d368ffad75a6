/*
 * Carries the key of a clicked tree node, set only at construction.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class TreeNodeClickEventArgs : EventArgs
    {
        public TreeNodeClickEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
