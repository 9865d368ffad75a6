/*
 * Arguments raised before a control's value is set. They carry the control key and the incoming
 * value, both read-only.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 控件赋值前
    /// </summary>
    public class BeforeControlSetValueEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public Object Value { get; private set; }

        public BeforeControlSetValueEventArgs(string key, Object value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
