/*
 * Arguments for the end of a selector-wheel scroll: the control key and the index of the current
 * item.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args {
    public class WheelSelectorScrollingFinishedEventArgs : EventArgs
    {

        public string Key { get; private set; }

        public int CurrentItem { get; private set; }


        public WheelSelectorScrollingFinishedEventArgs(string key, int currentItem)
        {
            this.Key = key;
            this.CurrentItem = currentItem;
        }
    }
}
