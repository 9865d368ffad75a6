/*
 * Event data for parsing a filter setting, carrying one ThrowError flag.
 */
using System;

namespace Kingdee.BOS.Core.CommonFilter.PlugIn.Args
{
    public class OnParseSettingEventArgs : EventArgs
    {
        public bool ThrowError { get; set; }
    }
}
