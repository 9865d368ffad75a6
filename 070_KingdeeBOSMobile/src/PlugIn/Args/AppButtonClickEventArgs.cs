/*
 * Event data for an app button click: the button key and an untyped payload, both fixed at
 * construction.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class AppButtonClickEventArgs : EventArgs
    {
        public AppButtonClickEventArgs(string key, object data)
        {
            Key = key;
            Data = data;
        }
        public string Key { get; private set; }
        public object Data { get; private set; }
    }
}
