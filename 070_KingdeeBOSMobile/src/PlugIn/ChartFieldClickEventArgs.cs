/*
 * Event data for a chart field click, which normalises the clicked value into a JSONObject.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class ChartFieldClickEventArgs : EventArgs
    {
        public ChartFieldClickEventArgs(string key, object value)
        {
            Key = key;
            // A JSONObject is kept as is and a string is parsed into one. Any other type,
            // including null, leaves Value null.
            if (value is JSONObject)
            {
                Value = value;
            }
            else if (value is string)
            {
                Value = JSONObject.Parse(Convert.ToString(value));
            }
        }
        public string Key { get; private set; }
        public object Value { get; private set; }

    }
}
