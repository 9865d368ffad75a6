/*
 * Arguments for a delete click on a tree-style list. They carry the control key, the row index and
 * the value being deleted.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 树形样式的列表控件点击删除后，可以在这个事件里处理删除的值
    /// </summary>
    public class ListEditViewClickEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public int Row { get; private set; }

        public Object Value { get; private set; }

        public ListEditViewClickEventArgs(string key, int row, Object value)
        {
            this.Key = key;
            this.Row = row;
            this.Value = value;
        }
    }
}
