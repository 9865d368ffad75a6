/*
 * Arguments for a tile-view item click: the control key, the clicked position and the item's id
 * string.
 */
using System;
namespace Kingdee.BOS.Mobile.PlugIn
{
    public class MetroViewItemClickEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public int Position { get; private set; }

        public String ItemId { get; private set; }

        public MetroViewItemClickEventArgs(string key, int position, string itemId)
        {
            this.Key = key;
            this.Position = position;
            this.ItemId = itemId;
        }

    }
}
