/*
 * Stores a list of strings as one comma-separated string in ListSetting. ListArray converts in
 * both directions on every access, so each read builds a fresh list, and edits to that list are
 * not stored until the list is assigned back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Kingdee.BOS.Core
{
    [Serializable()]
    public class ListStrObject
    {
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "List", Justification = "按该名称提供最佳外部可见性。")]

        public String ListSetting { get; set; }

        public ListStrObject(String str)
        {
            this.ListSetting = str;
        }
        public ListStrObject(List<string> array)
        {
            this.ListArray = array;
        }

        public List<string> ListArray
        {
            get
            {
                // Blank or whitespace-only text reads as an empty list, so a list that holds one
                // empty string comes back empty.
                if (string.IsNullOrWhiteSpace(ListSetting))
                    return new List<string>();
                return StrToList(ListSetting, ',');
            }
            set
            {
                ListSetting = ListToStr(value, ',');
            }
        }

        private List<string> StrToList(string value, char chr)
        {
            List<string> ret = new List<string>();
            // Split keeps empty pieces, so "a,,b" gives a, an empty string and b; an item that
            // itself contained a comma comes back as two items.
            string[] items = value.Split(chr);
            foreach (string item in items)
            {
                ret.Add(item);
            }
            return ret;
        }
        public string ListToStr(List<string> list, char chr)
        {
            string ret = "";

            if (list.Count > 0)
            {
                foreach (string str in list)
                {
                    ret = ret + str + chr;
                }

                ret = ret.Substring(0, ret.Length - 1);
            }

            return ret;
        }
    }
}
