/*
 * Stores per-source receive switches keyed by source id and answers whether a source's messages
 * are received. An unknown source is treated as received.
 */
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.MessageCenter.Model
{
    [Serializable]
    public class MessageSourceReceiveSetting
    {
        public string Id { get; set; }

        public bool IsReceived { get; set; }
    }

    [Serializable]
    public class MessageSourceReceiveSettingCollection
    {
        public MessageSourceReceiveSettingCollection()
        {
            // Ids compare case-insensitively, so ids that differ only in case share one entry.
            Items = new Dictionary<string, MessageSourceReceiveSetting>(StringComparer.InvariantCultureIgnoreCase);
        }

        public Dictionary<string, MessageSourceReceiveSetting> Items { get; set; }

        public string SettingId { get; set; }

        public void Clear()
        {
            Items.Clear();
        }

        public void AddMessageSourceReceiveSetting(MessageSourceReceiveSetting messageSourceReceiveSetting)
        {
            if (messageSourceReceiveSetting == null || string.IsNullOrEmpty(messageSourceReceiveSetting.Id))
            {
                return;
            }

            MessageSourceReceiveSetting val = null;
            // The first setting added for an id wins; a later one with the same id is dropped, not
            // merged or replaced. To change a stored value, edit the entry in Items, or Clear and
            // add again.
            if (!Items.TryGetValue(messageSourceReceiveSetting.Id, out val))
            {
                Items.Add(messageSourceReceiveSetting.Id, messageSourceReceiveSetting);
            }
        }

        public bool IsReceived(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return true;
            }
            MessageSourceReceiveSetting val = null;
            // A missing id gives true; only an entry whose IsReceived is false makes this false.
            return !Items.TryGetValue(id, out val) || val.IsReceived;
        }

    }
}
