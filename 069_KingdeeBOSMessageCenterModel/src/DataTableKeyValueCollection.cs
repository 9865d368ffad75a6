/*
 * Extends the row table with three dictionaries: Head holds single values for the whole document,
 * Summary holds summary values, and ColumnName maps each key to a display name. The Try* methods
 * add an entry only when its key is new and report whether they did. SetHeadValueToRows copies
 * head values into the rows. SerializeJSON adds head and Summary nodes to the base JSON.
 * DeserializeDataTable reads the base nodes through SetDataKeyValueCollection and then reads the
 * two extra nodes.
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
    /// Table相关的DataKeyValueCollection
    /// </summary>
    [Serializable]
    public class DataTableKeyValueCollection : DataKeyValueCollection
    {
        /// <summary>
        /// 申请单表头Json节点名。
        /// </summary>
        public const string JSON_HEAD_KEY = "head";
        /// <summary>
        /// 申请单摘要Json节点名。
        /// </summary>
        public const string JSON_SUMMARY_KEY = "Summary";

        /// <summary>
        /// 数据Key及名称集合。创建申请单时使用的key、name。
        /// </summary>
        public Dictionary<string, string> ColumnName
        {
            get;
            set;
        }

        /// <summary>
        /// 申请单表头。
        /// </summary>
        public Dictionary<string, object> Head
        {
            get;
            set;
        }

        /// <summary>
        /// 返回值信息摘要。
        /// </summary>
        public Dictionary<string, object> Summary
        {
            get;
            set;
        }

        public DataTableKeyValueCollection() : base()
        {
            // All three dictionaries start empty, so the Try methods and SerializeJSON can use
            // them without null checks.
            Head = new Dictionary<string, object>();
            this.Summary = new Dictionary<string, object>();
            ColumnName = new Dictionary<string, string>();
        }

        /// <summary>
        /// 尝试添加数据字段名、字段Key。
        /// </summary>
        public bool TryAddColumnName(string key, string name)
        {
            // The first name stored for a key wins; a repeat call leaves it unchanged and returns
            // false. TryAddSummaryValue and TryAddHeadValue follow the same rule.
            if (!ColumnName.ContainsKey(key))
            {
                ColumnName.Add(key, name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试获取字段名。
        /// </summary>
        public bool TryGetColumnName(string key, out string name)
        {
            return ColumnName.TryGetValue(key, out name);
        }

        /// <summary>
        /// 尝试向返回结果摘要信息添加数据。
        /// </summary>
        public bool TryAddSummaryValue(string key, object value)
        {
            if (!this.Summary.ContainsKey(key))
            {
                this.Summary.Add(key, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试给Head添加值。
        /// 被添加的值Key存在当前值集中时返回false。
        /// </summary>
        public bool TryAddHeadValue(string key, object value)
        {
            if (!Head.ContainsKey(key))
            {
                Head.Add(key, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否包含表头key值。
        /// </summary>
        public bool ContaisnHeadKey(string key)
        {
            return Head.ContainsKey(key);
        }

        /// <summary>
        /// 将申请单头的值赋给所有行数据。
        /// <para>如果申请单行为空，则创建一行数据Rows中只包括表头的数据。</para>
        /// </summary>
        public void SetHeadValueToRows()
        {
            // Nothing happens when Head is null or empty.
            if (Head == null || Head.Count < 1)
            {
                return;
            }
            if (this.Count > 0)
            {
                // Head keys are added to RowKeys so they get serialized, and a row receives a head
                // value only where it has no value of its own. Example: Head {h1:"head1"} and row
                // {FName:"x"} give {FName:"x",h1:"head1"}.
                this.AddRowKeys(Head.Keys);
                foreach (KeyValuePair<string, object> headItem in Head)
                {
                    foreach (var lineItem in this)
                    {
                        if (!lineItem.ContainsKey(headItem.Key))
                        {
                            lineItem.Add(headItem.Key, headItem.Value);
                        }
                    }
                }
            }
            else
            {
                // With no rows, RowKeys is replaced by the head keys and a single row holding the
                // head values is added, so a header-only document still serializes one row.
                this.InitializeRowKeys(Head.Keys);
                DataRowKeyValue cloneOneRow = new DataRowKeyValue();
                foreach (KeyValuePair<string, object> headItem in Head)
                {
                    cloneOneRow.Add(headItem.Key, headItem.Value);
                }
                Add(cloneOneRow);
            }
        }

        /// <summary>
        /// 为存储待办申请单数据而定义DataKeyValueCollection对象数据存储到数据库中的字符串格式json串。
        /// </summary>
        /// <example>
        /// {"array":[["1","a","item1","3"],["2","a","item2","2"],["3","a","item3","1"]],"head":{"h1":"head1"},"id":"100215","keys":"FBillId,FBillNo,FName,key"}
        /// </example>
        public override JSONObject SerializeJSON()
        {
            // Head is copied into its own JSON object under "head", and the Summary dictionary is
            // stored under the "Summary" node.
            JSONObject jsonObject = base.SerializeJSON();
            JSONObject jsonHeadObj = new JSONObject();
            foreach (var headKeyItem in this.Head)
            {
                jsonHeadObj[headKeyItem.Key] = headKeyItem.Value;
            }
            jsonObject[JSON_HEAD_KEY] = jsonHeadObj;
            jsonObject[JSON_SUMMARY_KEY] = this.Summary;
            return jsonObject;
        }

        public override DataKeyValueCollection Clone()
        {
            // The copy gets RowKeys, the cloned rows and a new Head dictionary with the same
            // entries. Its Summary and ColumnName stay the empty dictionaries made by the
            // constructor, and PrimaryValue is not copied.
            DataTableKeyValueCollection cloneOne = new DataTableKeyValueCollection();
            cloneOne.InitializeRowKeys(this.RowKeys);
            DataRowKeyValue cloneOneRow;
            foreach (var keyValue in this)
            {
                cloneOneRow = keyValue.Clone();
                cloneOne.Add(cloneOneRow);
            }
            if (Head != null)
            {
                cloneOne.Head = Head.ToDictionary(c => c.Key, c => c.Value);
            }
            return cloneOne;
        }

        /// <summary>
        /// 将存储在数据表中的json串转换为DataKeyValueCollection对象。
        /// </summary>
        public static DataTableKeyValueCollection DeserializeDataTable(string strJson)
        {
            try
            {
                // As in DataKeyValueCollection.Deserialize, empty input gives an empty table, and
                // any exception is logged and turns into null.
                DataTableKeyValueCollection value = new DataTableKeyValueCollection();
                if (StringUtils.IsEmpty(strJson))
                {
                    return value;
                }
                JSONObject valueJsObj = JSONObject.Parse(strJson);
                // 设置Body、rowKeys
                DataKeyValueCollection.SetDataKeyValueCollection(value, valueJsObj);

                JSONObject jsHeadValue;
                // 设置head
                if (valueJsObj.ContainsKey(JSON_HEAD_KEY))
                {
                    // A head or Summary node that is not a JSON object is ignored, and the
                    // constructor's empty dictionary remains.
                    jsHeadValue = valueJsObj[JSON_HEAD_KEY] as JSONObject;
                    if (jsHeadValue != null)
                    {
                        value.Head = jsHeadValue.ToDictionary(c => c.Key, c => c.Value);
                    }
                }

                JSONObject jsSummaryValue;
                // 设置Summary
                if (valueJsObj.ContainsKey(JSON_SUMMARY_KEY))
                {
                    jsSummaryValue = valueJsObj[JSON_SUMMARY_KEY] as JSONObject;
                    if (jsSummaryValue != null)
                    {
                        value.Summary = jsSummaryValue.ToDictionary(c => c.Key, c => c.Value);
                    }
                }

                return value;
            }
            catch (Exception ex)
            {
                Logger.Error("MGC", "the json string Deserialize to DataKeyValueCollection is error.json string:" + strJson, ex);
                return null;
            }
        }
    }
}
