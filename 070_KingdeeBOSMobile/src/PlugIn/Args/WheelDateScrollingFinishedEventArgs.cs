/*
 * Arguments for the end of a date-wheel scroll: the control key and the chosen date as an unparsed
 * string.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args {
    public class WheelDateScrollingFinishedEventArgs : System.EventArgs
    {

        public string Key { get; private set; }

        public String CurrentDate { get; private set; }


        public WheelDateScrollingFinishedEventArgs(string key, String currentDate)
        {
            this.Key = key;
            this.CurrentDate = currentDate;
        }
    }
}
