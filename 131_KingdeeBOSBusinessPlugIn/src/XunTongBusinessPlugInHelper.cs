/*
 * Builds share text from a JSON header list: rows are formatted one at a time until maxRows lines
 * exist, then joined with newlines.
 */
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.PlugIn
{
    /// <summary>
    /// 分享到云之家（讯通）时的文本拼装
    /// </summary>
    public static class XunTongBusinessPlugInHelper
    {
        /// <summary>
        /// 分享内容：单据头的前maxRows行，每行按format把标题和值拼成一行（缺省“标题: 值”）。
        /// 没有单据头时用单据名称。
        /// </summary>
        public static string GetShareContent(JSONArray headerList, string billName, int maxRows, string titleKey, string valueKey, string format = "{0}: {1}")
        {
            List<string> lines = new List<string>();
            if (headerList != null)
            {
                foreach (object item in headerList)
                {
                    // With maxRows of zero or less no line is ever added, so billName is returned.
                    if (lines.Count >= maxRows)
                    {
                        break;
                    }
                    // Entries that are not JSON objects are skipped and do not count toward
                    // maxRows.
                    JSONObject row = item as JSONObject;
                    if (row == null)
                    {
                        continue;
                    }
                    object title = row.ContainsKey(titleKey) ? row[titleKey] : null;
                    object value = row.ContainsKey(valueKey) ? row[valueKey] : null;
                    // A missing title or value key formats as an empty string, so with the default
                    // format a row lacking its value still yields "Title: ".
                    lines.Add(string.Format(format, title, value));
                }
            }
            if (lines.Count == 0)
            {
                return billName ?? string.Empty;
            }
            return string.Join("\n", lines);
        }
    }
}
