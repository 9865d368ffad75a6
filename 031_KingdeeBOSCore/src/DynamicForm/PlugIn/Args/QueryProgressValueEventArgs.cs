/*
 * Progress query argument. The key is fixed at construction, while a handler may overwrite Value
 * and set Caption, which starts null.
 */
using System;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class QueryProgressValueEventArgs : EventArgs
    {
        public string Key
        {
            get;
            private set;
        }
        public int Value
        {
            get;
            set;
        }
        public string Caption
        {
            get;
            set;
        }

        public QueryProgressValueEventArgs(string key, int value)
        {
            Key = key;
            Value = value;
        }
    }
}
