/*
 * Holds the selected list rows and offers helpers that copy each row's keys into arrays or pairs,
 * in collection order, or pack the rows into a JSON array for the web client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表选择行集合
    /// </summary>
    [Serializable]
    public class ListSelectedRowCollection : Collection<ListSelectedRow>
    {
        #region 方法
        /// <summary>
        /// 获取所选行表体记录对应的主键
        /// </summary>
        /// <returns></returns>
        public string[] GetPrimaryKeyValues()
        {
            // Several selected entry rows of one bill share its header key, so duplicates are
            // removed at the end; e.g. "1", "1", "2" returns "1", "2".
            var pks = new string[this.Count];
            int index = 0;
            foreach (var row in this.Items)
            {
                pks[index++] = row.PrimaryKeyValue;
            }
            return pks.Distinct().ToArray();
        }

        /// <summary>
        /// 获取当前选择的表体记录的主键(应用于序时簿下原表格)
        /// </summary>
        /// <returns></returns>
        public string[] GetEntryPrimaryKeyValues()
        {
            var pks = new string[this.Count];
            var index = 0;
            foreach (var row in this.Items)
            {
                pks[index++] = row.EntryPrimaryKeyValue;
            }
            // Not deduplicated, so position i matches row i, as in GetRowKeys.
            return pks;
        }

        /// <summary>
        /// 返回选择行的表头和表体主键值，用于序时簿联查
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<object,object>> GetPKEntryIdValues()
        {
            var result = new List<KeyValuePair<object, object>>();
            foreach (var row in this.Items)
            {
                // Duplicates are kept, one pair per row in collection order.
                result.Add(new KeyValuePair<object, object>(row.PrimaryKeyValue, row.EntryPrimaryKeyValue));
            }
            return result;
        }

        /// <summary>
        /// 获取所选行的表体行号
        /// </summary>
        /// <returns>表体行号</returns>
        public int[] GetRowKeys()
        {
            // An empty collection gives empty arrays here and in the other helpers, and an empty
            // JSON array from CreateWebParams.
            var rowKeys = new int[this.Count];
            int index = 0;
            foreach (var row in this.Items)
            {
                rowKeys[index++] = row.RowKey;
            }
            return rowKeys;
        }

        /// <summary>
        /// 将ListSelectedRowCollection的数据装入到JSONArray中，仅限网页端使用
        /// </summary>
        /// <returns></returns>
        public JSONArray CreateWebParams()
        {
            JSONArray res = new JSONArray();
            foreach (ListSelectedRow row in this.Items)
            {
                JSONObject json = new JSONObject();
                // fid and fentryid are always written, even when null; name, number and billno are
                // written only when non-empty.
                json.Put("fid", row.PrimaryKeyValue);
                json.Put("fentryid", row.EntryPrimaryKeyValue);
                if(!string.IsNullOrEmpty(row.Name))
                    json.Put("name", row.Name);
                if (!string.IsNullOrEmpty(row.Number))
                    json.Put("number", row.Number);
                if (!string.IsNullOrEmpty(row.BillNo))
                    json.Put("billno", row.BillNo);
                res.Add(json);
            }
            return res;
        }

        #endregion
    }

}
