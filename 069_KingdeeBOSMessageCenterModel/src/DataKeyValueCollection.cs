/*
 * Holds a table of rows, each a DataRowKeyValue, along with RowKeys, the set of column names used
 * to write the table to JSON and read it back. SerializeJSON writes every row as an array of cells
 * in RowKeys enumeration order, puts PrimaryValue under "id", and puts the keys joined by commas
 * under "keys". Deserialize and SetDataKeyValueCollection reverse this by splitting the keys
 * string and pairing each cell with the key at the same position. Only AddDataRowKeyValue,
 * AddRowKeys and the InitializeRowKeys overloads update RowKeys. A plain List.Add leaves it
 * unchanged, so a column that appears only in the rows is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 申请单数据key、value对集合。如果是单据体数据，行数可能非常多。
    /// </summary>
    [Serializable]
    public class DataKeyValueCollection : List<DataRowKeyValue>
    {
        /// <summary>
        /// 申请单数据Data Json节点名。
        /// </summary>
        public const string JSON_ARRAY_KEY = "array";
        /// <summary>
        /// 申请单数据FK Json节点名。
        /// </summary>
        public const string JSON_ID_KEY = "id";
        /// <summary>
        /// 申请单数据Key集列表。
        /// </summary>
        public const string JSON_KEYS_KEY = "keys";

        /// <summary>
        /// 主数据字段值
        /// </summary>
        public string PrimaryValue
        {
            get;
            set;
        }

        /// <summary>
        /// 父数据字段值
        /// </summary>
        public string FKValue
        {
            get;
            set;
        }

        /// <summary>
        /// 数据Key集
        /// </summary>
        public HashSet<string> RowKeys
        {
            get;
            private set;
        }

        /// <summary>
        /// 子体行数据集
        /// </summary>
        public DataKeyValueCollection Child { get; set; }

        public DataKeyValueCollection()
        {
            // RowKeys starts as an empty set rather than null, so SerializeJSON, AddRowKeys and
            // AddDataRowKeyValue can use it straight away.
            RowKeys = new HashSet<string>();
            
        }

        /// <summary>
        /// 初始化行Key集合。
        /// </summary>
        public void InitializeRowKeys(IEnumerable<string> keys)
        {
            if (keys == null)
            {
                return;
            }
            // A fresh set replaces the old one, so earlier keys are dropped and duplicates in keys
            // collapse to one entry. A null list returns before this point and leaves RowKeys as
            // it was. Clone relies on this to give its copy a separate set.
            HashSet<string> rowKeys = new HashSet<string>();
            foreach (var keyItem in keys)
            {
                if (!rowKeys.Contains(keyItem))
                {
                    rowKeys.Add(keyItem);
                }
            }
            this.RowKeys = rowKeys;
        }

        /// <summary>
        /// 添加行Key集合。
        /// </summary>
        public void AddRowKeys(IEnumerable<string> keys)
        {
            if (keys == null)
            {
                return;
            }
            // Unlike InitializeRowKeys(keys), this keeps the existing keys and appends only new
            // ones.
            foreach (var keyItem in keys)
            {
                if (!RowKeys.Contains(keyItem))
                {
                    RowKeys.Add(keyItem);
                }
            }
        }

        /// <summary>
        /// Adds the data row key value.
        /// </summary>
        /// <param name="dataRowKeyValue">The data row key value.</param>
        public void AddDataRowKeyValue(DataRowKeyValue dataRowKeyValue)
        {
            Dictionary<string, object>.KeyCollection keys = dataRowKeyValue.Keys;
            // The row's keys are merged into RowKeys before the row is added, so SerializeJSON
            // emits a column for each of them; cells for keys this row lacks are written as null.
            foreach (string keyItem in keys)
            {
                if (!RowKeys.Contains(keyItem)) RowKeys.Add(keyItem);
            }
            this.Add(dataRowKeyValue);
        }

        /// <summary>
        /// 根据数据行DataRowKeyValue初始化行Key集。
        /// </summary>
        public void InitializeRowKeys()
        {
            HashSet<string> rowKeys = new HashSet<string>();
            // The column set comes from the first row only, so keys found only in later rows are
            // left out. On an empty collection RowKeys keeps its previous value instead of being
            // emptied.
            DataRowKeyValue firstRowKeyValue = this.FirstOrDefault();
            if (firstRowKeyValue != null)
            {
                foreach (var keyItem in firstRowKeyValue.Keys)
                {
                    if (!rowKeys.Contains(keyItem))
                    {
                        rowKeys.Add(keyItem);
                    }
                }
                this.RowKeys = rowKeys;
            }
        }

        /// <summary>
        /// 为存储待办申请单数据而定义DataKeyValueCollection对象数据存储到数据库中的字符串格式json串。
        /// </summary>
        /// <example>
        /// {"array":[["1","a","item1"],["2","a","item2"],["3","a","item3"]],"id":"100215","keys":"FBillId,FBillNo,FName"}
        /// </example>
        public virtual JSONObject SerializeJSON()
        {
            JSONObject jsonObject = new JSONObject();
            JSONArray jsonBodyArray = new JSONArray();
            JSONArray jsonRowArray;
            object valueItem;
            foreach (var dataLineItem in this)
            {
                jsonRowArray = new JSONArray();
                // Each row gives one cell per RowKeys entry, and a key the row lacks gives null.
                // Example: keys FBillId,FBillNo,FName and row {FBillId:"1",FName:"item1"} give
                // ["1",null,"item1"].
                foreach (var lineKeyItem in RowKeys)
                {
                    valueItem = null;
                    dataLineItem.TryGetValue(lineKeyItem, out valueItem);
                    jsonRowArray.Add(valueItem);
                }
                jsonBodyArray.Add(jsonRowArray);
            }
            // The keys are joined in the same enumeration order used for the cells, which lets
            // Deserialize match cells to names by position; a key containing a comma would read
            // back as two keys.
            string rowKeys = string.Join(",", RowKeys);
            jsonObject.Add(JSON_ARRAY_KEY, jsonBodyArray);
            jsonObject.Add(JSON_ID_KEY, PrimaryValue);
            jsonObject.Add(JSON_KEYS_KEY, rowKeys);
            return jsonObject;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public virtual string Serialize()
        {
            // SerializeJSON is virtual, so a derived collection's extra nodes also appear in this
            // string.
            JSONObject jsonObject = this.SerializeJSON();
            return jsonObject.ToJSONString();
        }

        public virtual DataKeyValueCollection Clone()
        {
            // The copy gets its own RowKeys and a DataRowKeyValue.Clone of each row, so adding or
            // removing entries in the copy leaves the source rows as they are; the cell objects
            // themselves are shared. PrimaryValue, FKValue and Child are not copied.
            DataKeyValueCollection cloneOne = new DataKeyValueCollection();
            cloneOne.InitializeRowKeys(this.RowKeys);
            DataRowKeyValue cloneOneRow;
            foreach (var keyValue in this)
            {
                cloneOneRow = keyValue.Clone();
                cloneOne.Add(cloneOneRow);
            }
            return cloneOne;
        }

        /// <summary>
        /// 为存储待办申请单数据而定义DataKeyValueCollection对象数据存储到数据库中的字符串格式json串。
        /// </summary>
        /// <example>
        /// "{"array":[["1","a","item1"],["2","a","item2"],["3","a","item3"]],"id":"100215","keys":"FBillId,FBillNo,FName"}"
        /// </example>
        public static string SerializeJSON(DataKeyValueCollection value)
        {
            return value.Serialize();
        }

        /// <summary>
        /// 将存储在数据表中的json串转换为DataKeyValueCollection对象。
        /// </summary>
        public static DataKeyValueCollection Deserialize(string strJson)
        {
            // Any exception during parsing or loading is logged together with the input and
            // becomes a null result. Callers can tell bad JSON (null) apart from empty input (an
            // empty collection).
            try
            {
                DataKeyValueCollection value = new DataKeyValueCollection();
                if (StringUtils.IsEmpty(strJson))
                {
                    return value;
                }
                JSONObject valueJsObj = JSONObject.Parse(strJson);
                SetDataKeyValueCollection(value, valueJsObj);
                return value;
            }
            catch (Exception ex)
            {
                Logger.Error("MGC", "the json string Deserialize to DataKeyValueCollection is error.json string:" + strJson, ex);
                return null;
            }
        }

        /// <summary>
        /// 解析JSONObject并赋值给DataKeyValueCollection。
        /// <para>将jsObj数据写入至 dataKeyValueCollection。</para>
        /// </summary>
        public static void SetDataKeyValueCollection(DataKeyValueCollection dataKeyValueCollection,JSONObject jsObj)
        {
            // The id node is optional; a JSON null there becomes an empty string, not a null
            // PrimaryValue.
            if (jsObj.ContainsKey(JSON_ID_KEY))
            {
                object idValue = jsObj[JSON_ID_KEY];
                dataKeyValueCollection.PrimaryValue = idValue == null ? string.Empty : idValue.ToString();
            }
            // If the keys node is missing, rowKeys stays empty and ConvertDataRowKeyValueList
            // returns no rows, so an array without keys loads as an empty table.
            HashSet<string> rowKeys = new HashSet<string>();
            if (jsObj.ContainsKey(JSON_KEYS_KEY))
            {
                var keysValue = jsObj[JSON_KEYS_KEY];
                string strKeysValue = keysValue == null ? string.Empty : keysValue.ToString();
                // 初始化字段名集合。
                rowKeys = ConvertToKeyList(strKeysValue);
                // RowKeys is replaced rather than merged, and parsed rows are appended after any
                // rows the target already holds.
                dataKeyValueCollection.RowKeys = rowKeys;
            }
            if (jsObj.ContainsKey(JSON_ARRAY_KEY))
            {
                // A non-array value under "array" becomes null through the as cast, which yields
                // no rows rather than an exception.
                var bodyRowArray = jsObj[JSON_ARRAY_KEY] as JSONArray;
                List<DataRowKeyValue> dataRowKeyValueList = ConvertDataRowKeyValueList(bodyRowArray, rowKeys);
                if (dataRowKeyValueList.Count > 0)
                {
                    dataKeyValueCollection.AddRange(dataRowKeyValueList);
                }
            }
        }

        /// <summary>
        /// 根据DataRowKeyValue集的下标及HashSet转换为key、value序列化对象
        /// </summary>
        internal static List<DataRowKeyValue> ConvertDataRowKeyValueList(JSONArray jsArarayVal, HashSet<string> rowKeys)
        {
            List<DataRowKeyValue> result = new List<DataRowKeyValue>();
            // Example: keys FBillId,FBillNo,FName and inner array ["1","a"] give
            // {FBillId:"1",FBillNo:"a",FName:null}, and cells past the key count are ignored. A
            // null array, null keys or zero keys give an empty list.
            if (jsArarayVal == null || rowKeys == null || rowKeys.Count < 1)
            {
                return result;
            }
            JSONArray retRowJsArray;
            DataRowKeyValue retRowDataKeyValue;
            int columnIndex;
            object cellValue;
            foreach (var bodyRowVal in jsArarayVal)
            {
                // Entries that are not arrays are skipped, so the result can hold fewer rows than
                // the input array.
                retRowJsArray = bodyRowVal as JSONArray;
                if (retRowJsArray != null)
                {
                    retRowDataKeyValue = new DataRowKeyValue();
                    columnIndex = 0;
                    foreach (string keyItem in rowKeys)
                    {
                        cellValue = null;
                        // Short rows are padded with null so every produced row has exactly one
                        // entry per key.
                        if (retRowJsArray.Count > columnIndex)
                        {
                            cellValue = retRowJsArray[columnIndex];
                        }
                        retRowDataKeyValue.Add(keyItem, cellValue);
                        columnIndex++;
                    }
                    result.Add(retRowDataKeyValue);
                }
            }
            return result;
        }

        /// <summary>
        /// 将以“，”分割的字符串转为HashSet集合
        /// </summary>
        internal static HashSet<string> ConvertToKeyList(string strKeys)
        {
            // Empty or missing input gives an empty set. Empty pieces are dropped, so "A,,B,"
            // gives {A,B}, and repeated names collapse into one key.
            HashSet<string> rowKeys = new HashSet<string>();
            if (!StringUtils.IsEmpty(strKeys))
            {
                string[] arrKeys = strKeys.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (arrKeys != null)
                {
                    foreach (string keyItem in arrKeys)
                    {
                        rowKeys.Add(keyItem);
                    }
                }
            }
            return rowKeys;
        }
    }
}
