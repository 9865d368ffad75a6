/*
 * Reads typed values out of a dictionary that describes a change in the selected rows of an entry.
 * Each accessor looks up a fixed key with TryGetValue and reads the value only when it has a
 * usable form. Otherwise it falls back to 0, an empty string, false or an empty array. Entry is
 * never checked for null, so every accessor needs a non-null dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 分录选中状态变化事件参数
    /// </summary>
    [Serializable]
    public class EntrySelection
    {
        /// <summary>
        /// 发生变化的分录标识
        /// </summary>
        public string EntryKey { get; private set; }

        public Dictionary<string, object> Entry { get; private set; }
        
        public EntrySelection(string entryKey, Dictionary<string, object> entry)
        {
            this.EntryKey = entryKey;
            this.Entry = entry;
        }

        /// <summary>
        /// 是否来自于客户端的选中行变化
        /// </summary>
        public bool IsClientNewRow
        {
            get
            {
                object value = null;
                this.Entry.TryGetValue("isClientNewRow", out value);
                // Only a boxed bool equal to true gives true; a string such as "true", a missing
                // key or any other type gives false.
                return value != null && value is bool?((bool)value == true):false;
            }
        }

        /// <summary>
        /// 获取选中的行号
        /// </summary>
        /// <returns></returns>
        public int GetFocusRow()
        {
            object value = null;
            this.Entry.TryGetValue("row", out value);
            // Any non-null value goes through int.Parse on its ToString text, so both the int 5
            // and the string "5" give 5; a missing key gives 0.
            if(value != null || value is int || value is string)
            {
                return int.Parse(value.ToString());
            }
            return 0;
        }

        /// <summary>
        /// 获取选中的字段
        /// </summary>
        /// <returns></returns>
        public string GetFocusField()
        {
            object value = null;
            this.Entry.TryGetValue("fieldKey", out value);
            // Only a real string is returned; a missing key, null or a value of another type all
            // give string.Empty.
            return value == null || !(value is string) ? string.Empty : (string)value;
        }

        /// <summary>
        /// 获取选中的行号，多选状态
        /// </summary>
        /// <returns></returns>
        public int[] GetSelectedRows()
        {
            object value = "";
            List<int> rows = new List<int>();
            // The value must be a comma-separated string; "1,3,x" gives [1,3] because pieces that
            // do not parse are skipped; a missing key or a non-string value gives an empty array.
            if(this.Entry.TryGetValue("selRows", out value) && value is string)
            {
                string[] pArray = ((string)value).Split(',');
                int val = 0;
                foreach (string p in pArray) {
                    val = 0;
                    if(int.TryParse(p, out val))
                    {
                        rows.Add(val);
                    }
                }
            }
            return rows.ToArray();
        }

        public int[] GetClientNewRows()
        {
            object value = "";
            List<int> rows = new List<int>();
            if (this.Entry.TryGetValue("clientNewRows", out value) && value is string)
            {
                // Parses the same way as GetSelectedRows, but reads the "clientNewRows" key.
                string[] pArray = ((string)value).Split(',');
                int val = 0;
                foreach (string p in pArray)
                {
                    val = 0;
                    if (int.TryParse(p, out val))
                    {
                        rows.Add(val);
                    }
                }
            }
            return rows.ToArray();
        }
    }
}
