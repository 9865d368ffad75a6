/*
 * Holds the structured execution log of one test-run action event and converts it to and from
 * JSON. A log is created either empty or by parsing a JSON string. Deserialize maps known keys
 * onto the typed properties and the receiver and post arrays, and keeps every other key as a
 * custom property. ToJSONObject writes the same key names back, skipping blank strings, zero ids
 * and empty collections. Two dictionaries are shared across these paths: one holds custom values,
 * and one maps exportable keys to display descriptions, which GetPropertys uses to pick the rows
 * shown to users.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Engine;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestActionEventLog
    {
        #region Fields

        private const string KEY_ActiveName = "activename";
        private const string KEY_UserMemberConfig = "usermemberconfig";
        private const string KEY_ExecutorId = "executorid";
        private const string KEY_ExecutorName = "executorname";

        private const string KEY_Title = "title";
        private const string KEY_ReceiverNames = "receivernames";
        private const string KEY_Receivers = "receivers";

        private const string KEY_ExecutorPostId = "executorpostid";
        private const string KEY_ExecutorPostName = "executorpostname";
        private const string KEY_ExecutorPostNames = "executorpostnames";
        private const string KEY_ExecutorPosts = "executorposts";

        private const string KEY_Id = "id";
        private const string KEY_Name = "name";

        private const string KEY_AssignResult = "assignresult";
        private const string KEY_AssignResultName = "assignresultname";

        private const string KEY_Properties = "properties";
        private const string KEY_PropName = "propname";
        private const string KEY_PropDesc = "propdesc";

        /// <summary>
        /// Maps an exportable JSON key to its display description. It starts with six fixed entries
        /// from InitCanOutputProps and grows through AddCustomerProperty with canExport and through
        /// the "properties" array when parsing. It decides which keys GetPropertys returns.
        /// </summary>
        private Dictionary<String, String> _dctCanOutputProps = new Dictionary<String, String>();
        /// <summary>
        /// Holds values for keys outside the fixed set, which ToJSONObject writes as top-level JSON
        /// members. It is filled by AddCustomerProperty and by the default branch of Deserialize.
        /// </summary>
        private Dictionary<String, Object> _dctCustomerProps = new Dictionary<String, Object>();
        #endregion Fields

        /// <summary>
        /// Creates an empty log with the six fixed descriptions and empty receiver and post
        /// dictionaries; the caller then sets the fields, as WFTestRuleAction.GetExecuteLog does.
        /// </summary>
        public WFTestActionEventLog()
        {
            InitVariables();
        }

        /// <summary>
        /// InitVariables must run first so the receiver and post dictionaries exist before
        /// Deserialize adds to them, and the fixed descriptions exist before a "properties" array
        /// adds to or overwrites them.
        /// </summary>
        public WFTestActionEventLog(String logString)
        {
            InitVariables();
            Deserialize(logString);
        }

        private void InitVariables()
        {
            // 数据结构初始化
            InitCanOutputProps();
            Receivers = new Dictionary<long, String>();
            ExecutorPosts = new Dictionary<long, String>();
        }

        /// <summary>
        /// JObject.Parse throws if the string is not valid JSON. Scalar values are unwrapped from
        /// JValue; Convert.ToString turns a JSON null into an empty string and Convert.ToInt64
        /// turns it into 0.
        /// </summary>
        private void Deserialize(String logString)
        {
            JObject oLogObj = JObject.Parse(logString);
            foreach (KeyValuePair<String, JToken> p in oLogObj)
            {
                String strKey = p.Key;
                switch (p.Key)
                {
                    case KEY_ActiveName:
                        ActionName = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_UserMemberConfig:
                        UserMemberConfig = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_ExecutorId:
                        ExecutorId = Convert.ToInt64((p.Value as JValue).Value);
                        break;
                    case KEY_ExecutorName:
                        ExecutorName = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_ReceiverNames:
                        ReceiverNames = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_Receivers:
                        // A value that is not an array is ignored.
                        JArray oReceivers = p.Value as JArray;
                        if (oReceivers != null)
                        {
                            foreach (JToken t in oReceivers)
                            {
                                JObject oItem = t as JObject;

                                Int64 id = Convert.ToInt64((oItem[KEY_Id] as JValue).Value);
                                String name = Convert.ToString((oItem[KEY_Name] as JValue).Value);
                                // Dictionary.Add throws ArgumentException if the same receiver id
                                // appears twice in the array.
                                Receivers.Add(id, name);
                            }
                        }
                        break;
                    case KEY_ExecutorPostId:
                        // A null post id is skipped, which leaves ExecutorPostId at its current
                        // value, 0 for a fresh log.
                        if (p.Value != null && (p.Value as JValue).Value != null)
                            ExecutorPostId = Convert.ToInt64((p.Value as JValue).Value);
                        break;
                    case KEY_ExecutorPostName:

                        ExecutorPostName = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_ExecutorPostNames:
                        if (p.Value != null && ((p.Value as JValue).Value != null))
                            ExecutorPostNames = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_ExecutorPosts:
                        {
                            JArray oPosts = p.Value as JArray;
                            if (oPosts != null)
                            {
                                foreach (JToken t in oPosts)
                                {
                                    JObject oItem = t as JObject;
                                    // Entries that are not JSON objects are skipped.
                                    if (oItem != null)
                                    {
                                        Int64 id = Convert.ToInt64((oItem[KEY_Id] as JValue).Value);
                                        String name = Convert.ToString((oItem[KEY_Name] as JValue).Value);
                                        ExecutorPosts.Add(id, name);
                                    }
                                }
                            }
                        }
                        break;
                    case KEY_Title:
                        Title = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_AssignResult:
                        AssignResult = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_AssignResultName:
                        AssignResultName = Convert.ToString((p.Value as JValue).Value);
                        break;
                    case KEY_Properties:
                        {
                            JArray oPosts = p.Value as JArray;
                            if (oPosts != null)
                            {
                                foreach (JToken t in oPosts)
                                {
                                    JObject oItem = t as JObject;
                                    if (oItem != null)
                                    {
                                        string sKey = Convert.ToString((oItem[KEY_PropName] as JValue).Value);
                                        string sValue = Convert.ToString((oItem[KEY_PropDesc] as JValue).Value);
                                        // Uses indexer assignment, so a parsed description
                                        // replaces a fixed one with the same key instead of
                                        // throwing.
                                        _dctCanOutputProps[sKey] = sValue;
                                    }
                                }
                            }
                        }
                        break;
                    default:   //附加属性
                        // Any unknown key, such as the "linename", "rule" and "result" entries
                        // that WFTestRuleAction adds, is kept as its raw scalar value so that
                        // ToJSONObject writes it out again.
                        _dctCustomerProps[p.Key] = (p.Value as JValue).Value;
                        break;
                }
            }
        }

        /// <summary>
        /// The fixed string fields are written only when not null or whitespace, and ids only when
        /// non-zero. The two id-to-name dictionaries become arrays of {id, name} objects, but only
        /// when non-empty. Custom values that are not null follow, then the description table as a
        /// "properties" array of {propname, propdesc} objects. Because the table always holds the
        /// six fixed entries, that array is always present. Example: Title "Check" with ExecutorId
        /// 0 gives a "title" member and no "executorid".
        /// </summary>
        public JSONObject ToJSONObject()
        {
            JSONObject oLogInfo = new JSONObject();

            // 出力必须属性
            if (!string.IsNullOrWhiteSpace(this.ActionName))
            {
                oLogInfo.Put(KEY_ActiveName, this.ActionName);
            }
            if (!string.IsNullOrWhiteSpace(this.Title))
            {
                oLogInfo.Put(KEY_Title, this.Title);
            }
            if (!string.IsNullOrWhiteSpace(this.UserMemberConfig))
            {
                oLogInfo.Put(KEY_UserMemberConfig, this.UserMemberConfig);
            }
            if (!string.IsNullOrWhiteSpace(this.ReceiverNames))
            {
                oLogInfo.Put(KEY_ReceiverNames, this.ReceiverNames);
            }

            // 处理工作流人员参数对象输出
            if (this.Receivers.Count > 0)
            {
                JSONArray oPsnArr = new JSONArray();
                oLogInfo.Put(KEY_Receivers, oPsnArr);
                foreach (KeyValuePair<long, String> item in this.Receivers)
                {
                    JSONObject oPsnItem = new JSONObject();
                    oPsnItem.Put(KEY_Id, item.Key);
                    oPsnItem.Put(KEY_Name, item.Value);
                    oPsnArr.Add(oPsnItem);
                }
            }

            if (this.ExecutorId != 0)
            {
                oLogInfo.Put(KEY_ExecutorId, this.ExecutorId);
            }

            if (!string.IsNullOrWhiteSpace(this.ExecutorName))
            {
                oLogInfo.Put(KEY_ExecutorName, this.ExecutorName);
            }
            if (!string.IsNullOrWhiteSpace(this.ExecutorPostNames))
            {
                oLogInfo.Put(KEY_ExecutorPostNames, this.ExecutorPostNames);
            }

            if (this.ExecutorPostId != 0)
            {
                oLogInfo.Put(KEY_ExecutorPostId, this.ExecutorPostId);
            }

            if (!string.IsNullOrWhiteSpace(this.ExecutorPostName))
            {
                oLogInfo.Put(KEY_ExecutorPostName, this.ExecutorPostName);
            }

            if (this.ExecutorPosts.Count > 0)
            {
                JSONArray oPsnArr = new JSONArray();
                oLogInfo.Put(KEY_ExecutorPosts, oPsnArr);
                foreach (KeyValuePair<long, String> item in this.ExecutorPosts)
                {
                    JSONObject oPsnItem = new JSONObject();
                    oPsnItem.Put(KEY_Id, item.Key);
                    oPsnItem.Put(KEY_Name, item.Value);
                    oPsnArr.Add(oPsnItem);
                }
            }

            if (!string.IsNullOrWhiteSpace(this.AssignResult))
            {
                oLogInfo.Put(KEY_AssignResult, this.AssignResult);
            }
            if (!string.IsNullOrWhiteSpace(this.AssignResultName))
            {
                oLogInfo.Put(KEY_AssignResultName, this.AssignResultName);
            }

            // 输出定制属性
            foreach (KeyValuePair<String, Object> item in this._dctCustomerProps)
            {
                if (item.Value != null)
                {
                    oLogInfo.Put(item.Key, item.Value);
                }
            }

            // 输出可输出的属性
            if (this._dctCanOutputProps.Count > 0)
            {
                JSONArray oPropArr = new JSONArray();
                oLogInfo.Put(KEY_Properties, oPropArr);
                foreach (KeyValuePair<String, String> item in this._dctCanOutputProps)
                {
                    JSONObject oPsnItem = new JSONObject();
                    oPsnItem.Put(KEY_PropName, item.Key);
                    oPsnItem.Put(KEY_PropDesc, item.Value);
                    oPropArr.Add(oPsnItem);
                }
            }
            return oLogInfo;
        }

        /// <summary>
        /// Returns false and stores nothing when the name is blank or the value is null. A repeated
        /// name overwrites the earlier value, and with canExport also its description; with
        /// canExport false, any existing description is left in place.
        /// </summary>
        public Boolean AddCustomerProperty(String propName, String propDesc, Object propValue, Boolean canExport = false)
        {
            if (string.IsNullOrWhiteSpace(propName) || propValue == null)
            {
                return false;
            }
            if (canExport)
            {
                _dctCanOutputProps[propName] = propDesc;
            }
            _dctCustomerProps[propName] = propValue;
            return true;
        }

        /// <summary>
        /// Returns (key, description, value text) for each member of ToJSONObject's output whose
        /// key has a description, so a blank or zero field, which is not emitted, yields no row.
        /// Example: Title "Check" with a blank ExecutorName gives one row ("title", its
        /// description, "Check"). ExecutorId yields no row because it has no description unless one
        /// is added for its key.
        /// </summary>
        public List<Tuple<String, String, String>> GetPropertys()
        {
            List<Tuple<string, string, string>> outputList = new List<Tuple<string, string, string>>();
            JSONObject joObj = this.ToJSONObject();
            foreach (var item in joObj)
            {
                string propDesc = "";
                if (_dctCanOutputProps.TryGetValue(item.Key, out propDesc))
                {
                    Tuple<string, string, string> tuple_prop = new Tuple<string, string, string>(item.Key, propDesc, Convert.ToString(item.Value));
                    outputList.Add(tuple_prop);
                }
            }
            return outputList;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public String ActionName { get; set; }
        public String UserMemberConfig { get; set; }

        public Int64 ExecutorId { get; set; }
        public String ExecutorName { get; set; }

        public String Title { get; set; }
        public String ReceiverNames { get; set; }

        /// <summary>
        /// Maps receiver id to name and is written as the "receivers" array. InitVariables creates
        /// it empty. It must not be set to null, because ToJSONObject reads its Count.
        /// </summary>
        public Dictionary<long, String> Receivers { get; set; }

        #region New For Post
        public Int64 ExecutorPostId { get; set; }
        public String ExecutorPostName { get; set; }
        public String ExecutorPostNames { get; set; }
        public Dictionary<long, String> ExecutorPosts { get; set; }
        #endregion

        public String AssignResult { get; set; }
        public String AssignResultName { get; set; }

        /// <summary>
        /// 设定可输出的属性名称
        /// </summary>
        private void InitCanOutputProps()
        {
            // Key=属性名称(json输出的key)，value=输出属性的描述
            _dctCanOutputProps = new Dictionary<string, string>();
            _dctCanOutputProps.Add(KEY_Title, ResManager.LoadKDString("任务主题", "002524030016213", SubSystemType.WF));
            _dctCanOutputProps.Add(KEY_UserMemberConfig, ResManager.LoadKDString("参与人原始配置", "002524030016216", SubSystemType.WF));
            _dctCanOutputProps.Add(KEY_ReceiverNames, ResManager.LoadKDString("解析出的目标参与人", "002524030016219", SubSystemType.WF));
            _dctCanOutputProps.Add(KEY_ExecutorName, ResManager.LoadKDString("模拟选择执行人", "002524030016222", SubSystemType.WF));
            _dctCanOutputProps.Add(KEY_ExecutorPostName, ResManager.LoadKDString("模拟选择的岗位", "002524030016225", SubSystemType.WF));
            _dctCanOutputProps.Add(KEY_AssignResultName, ResManager.LoadKDString("模拟选择审批项", "002524030016228", SubSystemType.WF));
        }
    }
}
