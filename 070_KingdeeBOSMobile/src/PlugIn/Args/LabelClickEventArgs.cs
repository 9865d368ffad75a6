/*
 * Arguments for a label click: the control key and the row, taken from a menu-key string.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class LabelClickEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public int Row { get; private set; }

        public LabelClickEventArgs(String key, string menuKey)
        {
            this.Key = key;
            // A blank menu key gives row -1. Any other text is parsed with Convert.ToInt32, which
            // throws on non-numeric input.
            if (String.IsNullOrWhiteSpace(menuKey))
            {
                this.Row = -1;
            }
            else
            {
                this.Row = Convert.ToInt32(menuKey);
            }
        }
    }
}
