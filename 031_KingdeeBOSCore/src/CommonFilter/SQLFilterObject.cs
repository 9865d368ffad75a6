/*
 * Holds the fields a SQL filter panel offers and the rows the user has filled in, and converts
 * those rows to and from JSON for the client and for saved settings. Fields are registered with
 * AddField. Rows come from ClearFilterRow (one blank row per field), from AddFilterRow, or from
 * assigning Setting, which parses a JSON array and matches each entry to a field by KeyWord.
 * GetFilterRows falls back to GetDefaultFilterRows when there are no rows. The field list must be
 * filled before Setting is assigned, because entries whose keyword matches no field are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class SQLFilterObject
    {
        /// <summary>
        /// 清空过滤行
        /// </summary>
        public void ClearAll()
        {
            // This assigns a new list instead of calling Clear, so a list obtained earlier through
            // FilterRows keeps its old rows.
            _filterRows = new List<SQLFilterRow>();
        }

        /// <summary>
        /// 过滤条件面板
        /// </summary>
        public Kingdee.BOS.Core.Metadata.ControlElement.SQLFilterPanelAppearance FilterGridAppearance { get; set; }

        /// <summary>
        /// 字段列表
        /// </summary>
        public List<SQLFilterField> FilterFieldList
        {
            get { return _filterFieldList; }
            set { _filterFieldList = value; }
        }

        /// <summary>
        /// 行列表
        /// </summary>
        private List<SQLFilterRow> _filterRows = new List<SQLFilterRow>();

        private List<SQLFilterField> _filterFieldList = new List<SQLFilterField>();

        /// <summary>
        /// The setter accepts null. RemoveFilterRow and AddFilterRow check for null, but
        /// GetFilterRows, GetSelectFieldNames and GetJsonSetting expect a non-null list.
        /// </summary>
        public List<SQLFilterRow> FilterRows
        {
            get { return _filterRows; }
            set { _filterRows = value; }
        }

        /// <summary>
        /// 设置
        /// </summary>
        public string Setting
        {
            // This property stores nothing itself. Reading it serializes the current rows, and
            // writing it rebuilds them. A read after a write can differ from the written text:
            // unknown keywords are dropped, date values are reformatted and blank rows are
            // appended for unused fields.
            get { return GetJsonSetting(); }
            set { SetJsonSetting(value); }
        }

        //构造函数
        public SQLFilterObject()
        {
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="field"></param>
        public void AddField(SQLFilterField field)
        {
            _filterFieldList.Add(field);
        }

        /// <summary>
        /// 获取JsonObj 过滤条件
        /// </summary>
        public JSONArray GetFilterRows(bool IsShowTitleDefault = false)
        {
            JSONArray filtersBOS = new JSONArray();
            foreach (SQLFilterRow item in FilterRows)
            {
                // Each row becomes an object with KeyWord, Caption, Value and IsTitle, the same
                // shape GetDefaultFilterRows builds, so the client receives one format in both
                // cases.
                filtersBOS.Add(item.ToJSONObject());
            }
            // With no rows, the client still gets one row per registered field, carrying that
            // field's DefaultValue. The result is empty only when the field list is empty too.
            if (filtersBOS.Count == 0)
            {
                filtersBOS = GetDefaultFilterRows(IsShowTitleDefault);
            }
            return filtersBOS;
        }

        /// <summary>
        /// 获取JsonObj 过滤条件
        /// </summary>
        public JSONArray GetDefaultFilterRows(bool IsShowTitleDefault = false)
        {
            JSONArray filtersBOS = new JSONArray();
            foreach (SQLFilterField item in _filterFieldList)
            {
                JSONObject filterBOS = new JSONObject();
                filterBOS.Put("KeyWord", item.KeyWord);
                filterBOS.Put("Caption", item.Caption.ToString());
                filterBOS.Put("Value", item.DefaultValue);
                // Every default row takes the caller's flag, so either all default rows are titles
                // or none are.
                filterBOS.Put("IsTitle", IsShowTitleDefault);
                filtersBOS.Add(filterBOS);
            }
            return filtersBOS;
        }

        /// <summary>
        /// 获取JSON格式资料表
        /// </summary>
        /// <returns></returns>
        public JSONArray GetAllFieldList()
        {
            JSONArray allFieldList = new JSONArray();
            foreach (SQLFilterField item in _filterFieldList)
            {
                // Fields with a null or empty KeyWord are left out of the field list sent to the
                // client.
                if (!string.IsNullOrEmpty(item.KeyWord))
                {
                    allFieldList.Add(item.GetJSONObject());
                }
            }
            return allFieldList;
        }

        /// <summary>
        /// 添加多行
        /// </summary>
        public void ClearFilterRow()
        {
            ClearAll();
            foreach (SQLFilterField sqlFilterField in _filterFieldList)
            {
                // The result is one row per field in registration order, each with an empty value
                // and IsTitle false.
                _filterRows.Add(new SQLFilterRow(sqlFilterField, "", sqlFilterField.Caption, false));
            }
        }

        /// <summary>
        /// 移除过滤行
        /// </summary>
        /// <param name="rowIndex"></param>
        public void RemoveFilterRow(int rowIndex)
        {
            // A negative or out-of-range index is ignored rather than throwing.
            if (FilterRows == null || FilterRows.Count == 0) return;
            if (rowIndex >= 0 && rowIndex < FilterRows.Count)
            {
                FilterRows.RemoveAt(rowIndex);
            }
        }

        /// <summary>
        /// 添加过滤行
        /// </summary>
        /// <param name="filterRow"></param>
        public void AddFilterRow(SQLFilterRow filterRow)
        {
            if (FilterRows == null) FilterRows = new List<SQLFilterRow>();
            // Contains uses SQLFilterRow.Equals, which compares Value and FilterField. A different
            // instance with the same field and value as an existing row is therefore not added.
            if (!FilterRows.Contains(filterRow))
            {
                FilterRows.Add(filterRow);
            }
        }

        /// <summary>
        /// 通过名称获取字段
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public SQLFilterField GetFilterField(string fieldName)
        {
            foreach (SQLFilterField field in _filterFieldList)
            {
                // Keywords match case-insensitively; when two fields share a keyword, the first
                // one registered is returned.
                if (field.KeyWord.EqualsIgnoreCase(fieldName)) return field;
            }
            return null;
        }

        /// <summary>
        /// 获取字段名称列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFieldNames()
        {
            List<string> fieldNames = new List<string>();
            foreach (SQLFilterField field in _filterFieldList)
            {
                // Each field's Caption is collected, not its KeyWord, one entry per field in
                // registration order.
                fieldNames.Add(field.Caption);
            }
            return fieldNames;
        }

        /// <summary>
        /// 获取已经选择的字段名称列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelectFieldNames()
        {
            List<string> fieldNames = new List<string>();
            foreach (SQLFilterRow item in FilterRows)
            {
                // One keyword per row, so a field used in two rows appears twice, and blank rows
                // contribute their empty keyword.
                fieldNames.Add(item.FilterField.KeyWord);
            }
            return fieldNames;
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <returns></returns>
        public string GetJsonSetting()
        {
            JSONArray setting = new JSONArray();
            for (int index = 0; index < FilterRows.Count; index++)
            {
                SQLFilterRow item = FilterRows[index];
                JSONObject jSetting = new JSONObject();
                // 没有选字段，则不保存，比如一开始就添加的空白行
                if (item.FilterField == null || string.IsNullOrEmpty(item.FilterField.KeyWord)) continue;
                jSetting.Put("KeyWord", item.FilterField.KeyWord);
                jSetting.Put("Caption", item.FilterField.Caption);
                jSetting.Put("Value", item.Value);
                jSetting.Put("IsTitle", item.IsTitle);
                setting.Add(jSetting);
            }
            // Rows with no field or keyword are skipped, so the saved array can be shorter than
            // FilterRows or empty.
            return setting.ToJSONString();
        }

        private void SetJsonSetting(string jsonString)
        {
            // Rows are cleared first. A null or empty string therefore leaves FilterRows empty,
            // and no blank rows are added for the fields.
            FilterRows.Clear();
            if (!string.IsNullOrEmpty(jsonString))
            {
                JSONArray setting = new JSONArray(jsonString);
                // This list records the fields matched from the setting, so the final loop appends
                // blank rows only for fields the setting did not mention.
                System.Collections.Generic.List<SQLFilterField> lstAddedField = new System.Collections.Generic.List<SQLFilterField>();
                for (int index = 0; index < setting.Count; index++)
                {
                    // Each element is cast to a dictionary and must carry KeyWord, Value and
                    // IsTitle keys. A missing key, or an IsTitle that is not a boolean, throws and
                    // aborts the rest of the load.
                    Dictionary<string, object> item = (Dictionary<string, object>)setting[index];
                    SQLFilterField field = GetFilterField(item["KeyWord"].ToString());
                    if (field == null)
                    {
                        // 字段在过滤设置中不存在，则跳过
                        continue;
                    }
                    lstAddedField.Add(field);
                    SQLFilterRow sqlFilterRow = new SQLFilterRow();
                    sqlFilterRow.FilterField = field;
                    // The editor must contain xtype and displayFormatString keys. For date
                    // editors, the stored text is reparsed with DateTime.TryParse and rewritten in
                    // the editor's display format, defaulting to yyyy-MM-dd. Text that does not
                    // parse becomes an empty value rather than failing the load.
                    if (field.Editor["xtype"].ToString() == "datefield")
                    {
                        string formatString = string.IsNullOrWhiteSpace(field.Editor["displayFormatString"].ToString()) ? "yyyy-MM-dd" : field.Editor["displayFormatString"].ToString();
                        DateTime dTime = DateTime.MinValue;
                        if (DateTime.TryParse(item["Value"].ToString(), out dTime))
                        {
                            sqlFilterRow.Value = dTime.ToString(formatString);
                        }
                        else
                        {
                            sqlFilterRow.Value = "";
                        }
                    }
                    else if (field.Editor["xtype"].ToString() == "datetimefield")
                    {
                        // Datetime editors get the same treatment, with a default pattern that
                        // keeps hours, minutes and seconds.
                        string formatString = string.IsNullOrWhiteSpace(field.Editor["displayFormatString"].ToString()) ? "yyyy-MM-dd HH:mm:ss" : field.Editor["displayFormatString"].ToString();
                        DateTime dTime = DateTime.MinValue;
                        if (DateTime.TryParse(item["Value"].ToString(), out dTime))
                        {
                            sqlFilterRow.Value = dTime.ToString(formatString);
                        }
                        else
                        {
                            sqlFilterRow.Value = "";
                        }
                    }
                    else
                    {
                        // Other editor types keep the stored value text unchanged.
                        sqlFilterRow.Value = item["Value"].ToString();
                    }
                    sqlFilterRow.IsTitle = (bool)item["IsTitle"];
                    FilterRows.Add(sqlFilterRow);
                }
                // Stored rows come first in their saved order, followed by a blank, non-title row
                // for each remaining field, so every registered field has at least one row.
                foreach (SQLFilterField restField in _filterFieldList.Where(o => (!lstAddedField.Contains(o))).ToList())
                {
                    SQLFilterRow sqlFilterRow = new SQLFilterRow();
                    sqlFilterRow.FilterField = restField;
                    sqlFilterRow.Value = "";
                    sqlFilterRow.IsTitle = false;
                    FilterRows.Add(sqlFilterRow);
                }
            }
        }
    }
}
