/*
 * Keeps the status fields of a form together with their JSON editor descriptions. It adds an "all"
 * choice to each field's option list and turns a Key/Value setting array into a condition string
 * exposed as StatusFilter. Reading Setting for the first time builds a default setting from the
 * registered fields and caches it; assigning Setting replaces it. Either way, StatusFilter is
 * recomputed. Fields must be added before Setting is first read, because the cached default does
 * not change when fields are added or cleared later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class StatusFilterObject
    {
        /// <summary>
        /// 选项“全部”的值
        /// </summary>
        private const string _defaultValueString = "[all]";

        /// <summary>
        /// 字段集合
        /// </summary>
        private List<Field> _lstFields;

        /// <summary>
        /// 所有控制项
        /// </summary>
        private JSONArray _allFields;

        /// <summary>
        /// 状态控制设置
        /// </summary>
        private JSONArray _setting;

        public bool DisableForbidDefaultValue { get; set; }

        public StatusFilterObject()
        {
            _lstFields = new List<Field>();
            _allFields = new JSONArray();
        }

        /// <summary>
        /// 状态过滤条件列表
        /// </summary>
        public List<Field> StatusFilterFields
        {
            get { return _lstFields; }
            private set { _lstFields = value; }
        }

        /// <summary>
        /// 返回状态过滤末件的JSONArray结构
        /// </summary>
        /// <returns></returns>
        public JSONArray GetJSONArray()
        {
            return _allFields;
        }

        /// <summary>
        /// 添加过滤字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="jsonObject"></param>
        public void AddFields(Field field, JSONObject jsonObject)
        {
            _lstFields.Add(field);
            //处理状态项 枚举类型的选项全部
            JSONObject jsonItem = jsonObject.GetJSONObject("item");
            if (jsonItem != null)
            {
                JSONArray storeArray = jsonItem.Get("store") as JSONArray;
                if (storeArray != null)
                {
                    bool addDefault = true;
                    // The first store entry must itself be a JSON array. The "all" option is
                    // inserted only when that entry does not already start with "[all]", so adding
                    // the same JSON twice does not insert it twice.
                    if (!ListUtils.IsEmpty(storeArray) && ((storeArray[0] as JSONArray)[0].ToString() == _defaultValueString))
                    {
                        addDefault = false;
                    }
                    if (addDefault)
                    {
                        JSONArray defaultItem = new JSONArray();
                        defaultItem.Add(_defaultValueString);
                        defaultItem.Add(ResManager.LoadKDString("全部", "002022030011407", SubSystemType.FORM ));
                        // The store array is changed in place, so the caller's jsonObject also
                        // gains the option at index 0.
                        storeArray.Insert(0, defaultItem);
                    }
                }
            }
            _allFields.Add(jsonObject);
        }

        /// <summary>
        /// 清空字段
        /// </summary>
        public void ClearFields()
        {
            _lstFields.Clear();
            // _setting and StatusFilter are not reset here, so the conditions built for the old
            // fields remain until Setting is assigned.
            _allFields.Clear();
        }

        /// <summary>
        /// 状态过滤配置
        /// </summary>
        public JSONArray Setting
        {
            get
            {
                if (_setting == null)
                {
                    //设置默认配置
                    SetDefaultSetting();

                    //解析配置
                    PraseSetting();
                }
                return _setting;
            }
            set
            {
                // Assigning null rebuilds the default: PraseSetting reads Setting, which finds
                // _setting null, builds the defaults and parses them.
                _setting = value;
                PraseSetting();
            }
        }

        /// <summary>
        /// 根据字段设置默认值
        /// </summary>
        private void SetDefaultSetting()
        {
            _setting = new JSONArray();
            //解析状态控制配置
            foreach (Field f in _lstFields)
            {
                Dictionary<string, object> dicTmp = new Dictionary<string, object>();
                dicTmp.Add("Key", f.Key.ToUpperInvariant());
                // Keys are compared upper-cased. When DisableForbidDefaultValue is set,
                // FFORBIDSTATUS gets no Value key and adds no condition; every other field
                // defaults to "[all]", which also adds none.
                if (f.Key.ToUpperInvariant() == "FFORBIDSTATUS")
                {
                    if (!DisableForbidDefaultValue) dicTmp.Add("Value", "A");
                }
                else
                {
                    dicTmp.Add("Value", _defaultValueString);
                }
                dicTmp.Add("Row", 0);
                _setting.Add(dicTmp);
            }

        }

        /// <summary>
        /// 解析状态控制配置
        /// </summary>
        private void PraseSetting()
        {
            StatusFilter = "";
            if (this.Setting == null) return;
            List<string> filterList = new List<string>();
            // Every element is cast to Dictionary<string, object>. Values equal to "[all]" in any
            // case, or blank, are skipped. The rest become Key='Value' with single quotes doubled
            // and are joined with " and ", so values A and O'K for FFORBIDSTATUS and FSTATUS give
            // "FFORBIDSTATUS='A' and FSTATUS='O''K'".
            foreach (Dictionary<string, object> item in this.Setting)
            {
                if (item.ContainsKey("Value")
                    && !item["Value"].ToString().EqualsIgnoreCase(_defaultValueString)
                    && !string.IsNullOrWhiteSpace(item["Value"].ToString()))
                {
                    filterList.Add(string.Format("{0}='{1}'", item["Key"], item["Value"].ToString().Replace("'", "''")));
                }
            }
            if (filterList.Count() > 0)
            {
                StatusFilter = string.Join(" and ", filterList);
            }
        }

        /// <summary>
        /// 根据状态控件条件得到FilterString
        /// </summary>
        public string StatusFilter
        {
            get;
            set;
        }
    }
}
