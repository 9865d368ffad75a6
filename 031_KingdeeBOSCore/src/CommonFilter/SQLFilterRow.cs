/*
 * Pairs one SQLFilterField with the value entered for it and a title flag, and serializes itself
 * into the KeyWord/Caption/Value/IsTitle object that SQLFilterObject sends to the client. Equality
 * is defined on Value and field, so list searches such as Contains match rows by content rather
 * than by instance.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class SQLFilterRow
    {
        public bool IsTitle { get; set; }

        private SQLFilterField fieldField = new SQLFilterField();

        private string value = "";

        /// <summary>
        /// 转成jsonObj
        /// </summary>
        /// <returns></returns>
        public JSONObject ToJSONObject()
        {
            JSONObject filterBOS = new JSONObject();
            filterBOS.Put("KeyWord", this.FilterField.KeyWord);
            // FilterField and its Caption must be non-null here, because the caption is always
            // read from the field.
            filterBOS.Put("Caption", this.FilterField.Caption.ToString());
            filterBOS.Put("Value", Value);
            filterBOS.Put("IsTitle", IsTitle);
            return filterBOS;
        }

        //构造函数
        public SQLFilterRow()
        {
            this.FilterField = new SQLFilterField();
            this.Value = "";
        }

        public SQLFilterRow(SQLFilterField field, string value, string fieldCaption, bool isTitle)
        {
            // The caption shown for the row comes from field, not from fieldCaption.
            this.FilterField = field;
            Value = value;
            IsTitle = isTitle;
        }

        public SQLFilterField FilterField
        {
            get { return fieldField; }
            set { fieldField = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// 如果是空，则返回""
        /// </summary>
        public static string GetNotNullValue(string inputValue)
        {
            // The input is returned only when it has non-whitespace content and is not the literal
            // text "null". For example, "  " and "null" both give "", while " x " is returned
            // untrimmed.
            if (inputValue != null && inputValue.Trim().Length > 0 && !inputValue.Equals("null"))
            {
                return inputValue;
            }
            return "";
        }

        /// <summary>
        /// 重载Equals方法。默认object.Equals(this,obj)会比较实例内存地址，改为比较实例属性值。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;

            if (obj is SQLFilterRow)
            {
                SQLFilterRow temp = (SQLFilterRow)obj;
                // this.Value must be non-null. The Value comparison is ordinal and case-sensitive,
                // so "A" and "a" are different rows.
                if (!this.Value.Equals(temp.Value))
                    return false;
                if (!this.FilterField.Equals(temp.FilterField))
                    return false;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 重载GetHashCode方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Only Value feeds the hash, which stays consistent with Equals because equal rows
            // always share a Value.
            return this.Value == null ? 0 : this.Value.GetHashCode();
        }
    }
}
