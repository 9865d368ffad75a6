/*
 * Parses a JSON object string into an ordered list of field-name and value pairs for one warning
 * data row, alongside the message id, title and content attached to it. Parsing happens once, in
 * the constructor; null or blank input and JSON with no keys leave the list empty.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnMessageDataKeyValue
    {

        /// <summary>
        /// Chaining to the single-string constructor parses the JSON first; the id, title and
        /// content are set afterwards.
        /// </summary>
        public WarnMessageDataKeyValue(string keyValueSring, string warnMessageId, string title, string content):this(keyValueSring)
        {
            this.WarnMessageId = warnMessageId;
            this.Title = title;
            this.Content = content;
        }

        public string KeyValueString { get; private set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public WarnMessageDataKeyValue(string keyValueSring)
        {
            Init(keyValueSring);
        }

        /// <summary>
        /// The raw string is stored before any check, so KeyValueString keeps even a null or blank
        /// input. Example: {"F1":"a","F2":2} yields items F1=a and F2=2, each value turned into
        /// text by ToString.
        /// </summary>
        private void Init(string keyValueSring)
        {
            KeyValueString = keyValueSring;
            if (keyValueSring == null)
                return;

            if (string.IsNullOrEmpty(keyValueSring.Trim()))
                return;

            var jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(keyValueSring);

            if (jsonObject == null || jsonObject.Count <= 0) return;
            foreach (var sKey in jsonObject.Keys)
            {
                items.Add(new WarnMessageDataKeyValueItem(sKey, jsonObject[sKey].ToString()));
            }
        }

        private List<WarnMessageDataKeyValueItem> items = new List<WarnMessageDataKeyValueItem>();
        public List<WarnMessageDataKeyValueItem> Items { get => items; private set => items = value; }

        public string WarnMessageId { get; set; }

        public string MessageId { get; set; }

        /// <summary>
        /// Null when nothing was parsed, since FirstOrDefault returns the default for an empty
        /// list.
        /// </summary>
        public WarnMessageDataKeyValueItem First
        {
            get
            {
                return Items.FirstOrDefault();
            }
        }
    }

    public class WarnMessageDataKeyValueItem
    {
        public WarnMessageDataKeyValueItem(string fieldName, string value)
        {
            this.FieldName = fieldName;
            this.Value = value;
        }

        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
