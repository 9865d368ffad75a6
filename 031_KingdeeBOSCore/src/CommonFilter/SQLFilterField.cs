/*
 * Describes one option of an SQL-based filter panel: a caption, a keyword that also serves as its
 * column name, a default value and an editor definition. GetJSONObject adjusts the editor in place
 * before emitting it. It makes the fraction digits of decimal masks optional and puts a blank
 * first item into combo lists, then outputs the caption, keyword, editor and input flag.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 过滤项可选字段定义
    /// </summary>
    [System.Serializable]
    public class SQLFilterField : IFilterField
    {
        public LocaleValue Caption { get; set; }

        public string KeyWord { get; set; }

        public string DefaultValue { get; set; }

        public JSONObject Editor { get; set; }

        /// <summary>
        /// Gives Caption and KeyWord non-null values so Equals can call Equals on them. Editor
        /// stays null and must be set before GetJSONObject is called.
        /// </summary>
        private void InitVariant()
        {
            this.Caption = new LocaleValue();
            this.KeyWord = "";
        }

        public SQLFilterField()
        {
            this.InitVariant();
        }

        /// <summary>
        /// 是否允许用户输入(是否标记为自定义表达式)
        /// </summary>
        public bool IsAllowInput { get; set;}

        public override string ToString()
        {
            return (string)this.Caption;
        }

        /// <summary>
        /// 是否支持多选
        /// </summary>
        public bool IsMultiSelect { get; set; }

        /// <summary>
        /// Equality uses only Caption and KeyWord, and GetHashCode hashes KeyWord.
        /// </summary>
        public override bool Equals(object obj)
        {
            //比较依据:Caption,KeyWord
            if (obj == null)
                return false;
            if (obj is SQLFilterField)
            {
                SQLFilterField ff = (SQLFilterField)obj;
                if (!this.Caption.Equals(ff.Caption))
                    return false;
                if (!this.KeyWord.Equals(ff.KeyWord))
                    return false;
            }
            else
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return this.KeyWord == null ? 0 : this.KeyWord.GetHashCode();
        }

        public JSONObject GetJSONObject()
        {
            JSONObject json = new JSONObject();
            json.Put("Caption", this.Caption.ToString());
            json.Put("KeyWord", this.KeyWord);
            // Sends KeyWord under both KeyWord and FieldName, so the entry carries the same value
            // under both keys.
            json.Put("FieldName", this.KeyWord);
            this.IgnoreTailZero(this.Editor);
            this.ComboSetWhiteItem(this.Editor);
            json.Put("Editor", this.Editor);
            json.Put("IsAllowInput", this.IsAllowInput);
            return json;
        }
        /// <summary>
        /// Rewrites the mask the same way as in FilterField. For example, decimalIntLength 4 and
        /// decimalPrecision 3 give "###0.###".
        /// </summary>
        private void IgnoreTailZero(JSONObject filterEditor)
        {
            if (filterEditor.ContainsKey("mask")&&filterEditor.ContainsKey("decimalIntLength") && filterEditor.ContainsKey("decimalPrecision"))
            {
                int intLength =filterEditor.GetInt("decimalIntLength");
                int precision = filterEditor.GetInt("decimalPrecision");
                if(intLength>0 && precision>0)
                {
                    string floatPart = "#".PadLeft(precision, '#');
                    string intPart = "0".PadLeft(intLength, '#');
                    filterEditor.Put("mask", string.Format("{0}.{1}", intPart, floatPart));
                }
            }
        }
        /// <summary>
        /// For a kdcombo editor, prepends an entry with empty value and text when the first store
        /// entry has non-blank display text. After one insert the first entry is that blank one, so
        /// later calls on the same editor add no second blank item.
        /// </summary>
        private void ComboSetWhiteItem(JSONObject filterEditor)
        {
            if (filterEditor.ContainsKey("xtype") && filterEditor.GetString("xtype").EqualsIgnoreCase("kdcombo") && filterEditor.TryGetValue("store",null,out JSONArray storeArr) && storeArr != null)
            {
                JSONArray storeItem = storeArr.FirstOrDefault() as JSONArray;
                if (storeItem != null && storeItem.Count > 1 && !storeItem[1].IsNullOrEmptyOrWhiteSpace())
                {
                    storeArr.Insert(0, CreateEnumItem("", "", "", ""));
                }
            }
        }
        /// <summary>
        /// Builds [value, displayValue] and appends groupId and isVisible only when isVisible is
        /// non-empty. The caller above passes "", so the blank entry has just two elements.
        /// </summary>
        private JSONArray CreateEnumItem(object value, string displayValue, string groupId, string isVisible)
        {
            var temp = new JSONArray { value, displayValue };
            var item = temp;
            if (!string.IsNullOrEmpty(isVisible)) { item.Add(groupId); item.Add(isVisible); }
            return item;
        }
    }
}
