/*
 * Represents a computed select item whose key is an expression over other fields. Parse pulls the
 * variable names out of the expression. It uses a regex scan for CASE WHEN text and the calculator
 * parser for anything else, and maps each name to its own select item. GetSelectString then
 * rewrites the expression. It swaps each variable for the SQL column a QueryInfo resolves, or for
 * a dialect item's raw text. The result type defaults to decimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 表达式字段，以表达式的方式融合多个字段
    /// 以表达式抽象一组字段
    /// eg： [ABC + BDC + [TTT]]，这种支持三层结构的表达式
    /// </summary>
    public class SelectorExprItemInfo : SelectorItemInfo
    {
        /// <summary>
        /// Keywords of a CASE expression that the token scan must not treat as fields; only the
        /// keys matter, and lookups ignore case and the spaces around them.
        /// </summary>
        private static Dictionary<string, string> dctKeyTokenList;
        class IgnoreCaseEqualityComparer : IEqualityComparer<string>
        {
            #region IEqualityComparer<string> Members

            public bool Equals(string x, string y)
            {
                if(x == null && y == null)
                {
                    return true;
                }
                if(x == null || y == null)
                {
                    return false;
                }

                return string.Compare(x.Trim(), y.Trim(), true) == 0;
            }

            public int GetHashCode(string obj)
            {
                return obj.ToUpperInvariant().GetHashCode();
            }

            #endregion
        }

        static SelectorExprItemInfo()
        {
            //这些token不是 field
            dctKeyTokenList = new Dictionary<string, string>(new IgnoreCaseEqualityComparer());
            dctKeyTokenList["case"] = "";
            dctKeyTokenList["when"] = "";
            dctKeyTokenList["then"] = "";
            dctKeyTokenList["else"] = "";
            dctKeyTokenList["end"] = "";
        }

        public SelectorExprItemInfo(string key) : base(key)
        {
            PropertyType = typeof(decimal);

            // A name equal to the key, ignoring case, is also replaced, so the column alias is
            // never the expression text itself.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.PropertyName)
                || StringUtils.EqualsIgnoreCase(this.PropertyName, this.Key))
            {
                this.PropertyName = string.Format("F{0}", Guid.NewGuid().ToString().Substring(0, 8));
            }
        }

        public SelectorExprItemInfo() : base()
        {
        }

        public Dictionary<string, SelectorItemInfo> SqlFieldVariable { get; private set; }

        /// <summary>
        /// 属性类型
        /// </summary>
        public Type PropertyType { get; set; }

        protected override void Parse(string strSelItem)
        {
            base.Parse(strSelItem);
            string[] selVars;
           //  KEY是CASE WHEN的表达式
            if (Key.IndexOf(" when ") >= 0)
            {
                List<string> token = new List<string>();
                for (Match m = Regex_ExprFieldPattern.Match(Key); m != null && m.Success; m = m.NextMatch())
                {
                    String token_value = null;
                    // Each match is a candidate name; constants and CASE keywords are dropped, and
                    // a name that appears several times is kept each time.
                    String key_token = m.Value.Trim();
                    //忽略常量
                    if (IsConstString(key_token))
                    {
                        continue;
                    }

                    if (dctKeyTokenList.TryGetValue(key_token, out token_value) == false)
                    {
                        token.Add(key_token);
                    }
                }

                selVars = token.ToArray();
            }
            else
            {
                selVars = CalcExprParser.GetExprVariables(Key);
            }

            // Repeated names collapse into one entry because the indexer overwrites; each maps to
            // the first item CreateItems builds for it.
            SqlFieldVariable = new Dictionary<string, SelectorItemInfo>();
            foreach (string strVar in selVars)
            {
                SqlFieldVariable[strVar] = SelectorItemInfo.CreateItems(strVar).First();
            }
        }

        private bool IsConstString(string strSelItem)
        {
            return Regex_ConstPattern.IsMatch(strSelItem);
        }

        protected override bool IsSupport(string strSelItem)
        {
            return Regex_ExprPattern.IsMatch(strSelItem);
        }

        /// <summary>
        /// 得到选择项的关键名(包含关联与引用关系)
        /// </summary>
        public override string GetSelectFieldKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// SqlFieldVariable is assigned only by Parse, so Parse must have run before this is
        /// called.
        /// </summary>
        public string GetSelectString(QueryInfo queryInfo)
        {
            string selString = Key;
            SelectField field;
            // Variables are replaced one at a time; because a preceding dot blocks a match, text
            // already rewritten as t0.FQty is not replaced again by a later variable FQty.
            foreach (KeyValuePair<string, SelectorItemInfo> kv in this.SqlFieldVariable)
            {
                // The name is matched as literal text and only where it is not part of a longer name.
                string pattern = @"(?<![\w.])" + Regex.Escape(kv.Key) + @"(?![\w.])";
                if (kv.Value is SelectorDialectItemInfo)
                {
                    // Dialect items are inserted as their raw text, without a QueryInfo lookup.
                    selString = Regex.Replace(selString, pattern, (kv.Value as SelectorDialectItemInfo).GetSelectString());
                }
                else
                {
                    field = queryInfo.GetSelectField(kv.Key);
                    // Example: key FQty*FPrice, with FQty resolved to t0.FQty and FPrice to
                    // t0.FPrice, becomes t0.FQty*t0.FPrice.
                    selString = Regex.Replace(selString, pattern, field.GetSelectFieldNameNoAs());
                }
            }

            return selString;
        }
    }
}
