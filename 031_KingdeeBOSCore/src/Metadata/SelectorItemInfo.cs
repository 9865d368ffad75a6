using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 查询选择项：一个字段标识（可带 "as 别名"），由 CreateItems 按文本形式分到常量、方言、表达式、引用属性等子类
    /// </summary>
    [Serializable]
    public class SelectorItemInfo
    {
        protected static readonly Regex Regex_DigitPattern = new Regex(@"^\s*[-+]?\d+(\.\d+)?\s*$", RegexOptions.Compiled);
        protected static readonly Regex Regex_ConstPattern = new Regex(@"^\s*('[^']*'|[-+]?\d+(\.\d+)?)\s*$", RegexOptions.Compiled);
        protected static readonly Regex Regex_DataValueConstPattern = new Regex(@"^\s*\{\s*ts\s*'[^']*'\s*\}\s*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        protected static readonly Regex Regex_DialectString = new Regex(@"^\s*#.*#\s*$", RegexOptions.Compiled | RegexOptions.Singleline);
        protected static readonly Regex Regex_ExprPattern = new Regex(@"[-+*/()]|\bcase\s", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        protected static readonly Regex Regex_ExprFieldPattern = new Regex(@"'[^']*'|[A-Za-z_][\w.]*", RegexOptions.Compiled);
        protected static readonly Regex Regex_RefPropPattern = new Regex(@"^\s*[A-Za-z_]\w*(\.[A-Za-z_]\w*){1,2}\s*$", RegexOptions.Compiled);
        private static readonly Regex Regex_AsPattern = new Regex(@"\s+as\s+([A-Za-z_#][\w#]*)\s*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        protected string _propertyName;

        public SelectorItemInfo()
        {
        }

        public SelectorItemInfo(string key)
        {
            this.Parse(key);
        }

        /// <summary>字段标识（或表达式文本）</summary>
        public string Key { get; set; }

        /// <summary>结果集中的列名；未指定时就是 Key</summary>
        public string PropertyName
        {
            get { return string.IsNullOrWhiteSpace(this._propertyName) ? this.Key : this._propertyName; }
            set { this._propertyName = value; }
        }

        /// <summary>把 "Key as Alias" 拆成 Key 与别名</summary>
        protected virtual void Parse(string strSelItem)
        {
            string text = (strSelItem ?? string.Empty).Trim();
            Match m = Regex_AsPattern.Match(text);
            if (m.Success)
            {
                this._propertyName = m.Groups[1].Value;
                text = text.Substring(0, m.Index).Trim();
            }
            this.Key = text;
        }

        protected virtual bool IsSupport(string strSelItem)
        {
            return true;
        }

        /// <summary>选择项对应的实体字段标识；常量、表达式没有</summary>
        public virtual string GetSelectFieldKey()
        {
            return this.Key;
        }

        public override string ToString()
        {
            return StringUtils.EqualsIgnoreCase(this.PropertyName, this.Key) ? this.Key : string.Format("{0} as {1}", this.Key, this.PropertyName);
        }

        /// <summary>
        /// 按文本创建选择项；每个参数可以是用逗号分隔的多项（"FID,FNumber as Number"）
        /// </summary>
        public static List<SelectorItemInfo> CreateItems(params string[] selItems)
        {
            List<SelectorItemInfo> list = new List<SelectorItemInfo>();
            if (selItems == null)
            {
                return list;
            }
            foreach (string selItem in selItems)
            {
                foreach (string item in SplitItems(selItem))
                {
                    list.Add(CreateItem(item));
                }
            }
            return list;
        }

        private static SelectorItemInfo CreateItem(string item)
        {
            string body = item.Trim();
            Match m = Regex_AsPattern.Match(body);
            if (m.Success)
            {
                body = body.Substring(0, m.Index).Trim();
            }
            if (new SelectorDialectItemInfo().IsSupport(body))
            {
                return new SelectorDialectItemInfo(item);
            }
            if (new SelectorConstItemInfo().IsSupport(body))
            {
                return new SelectorConstItemInfo(item);
            }
            if (new SelectorExprItemInfo().IsSupport(body))
            {
                return new SelectorExprItemInfo(item);
            }
            if (new SelectorRefItemInfo().IsSupport(body))
            {
                return new SelectorRefItemInfo(item);
            }
            return new SelectorItemInfo(item);
        }

        /// <summary>按逗号拆分，引号、括号与 #...# 内的逗号不拆</summary>
        private static IEnumerable<string> SplitItems(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                yield break;
            }
            int depth = 0;
            bool inQuote = false, inDialect = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'' && !inDialect) inQuote = !inQuote;
                else if (c == '#' && !inQuote) inDialect = !inDialect;
                else if (!inQuote && !inDialect)
                {
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    else if (c == ',' && depth == 0)
                    {
                        string part = text.Substring(start, i - start);
                        if (!string.IsNullOrWhiteSpace(part)) yield return part.Trim();
                        start = i + 1;
                    }
                }
            }
            string last = text.Substring(start);
            if (!string.IsNullOrWhiteSpace(last)) yield return last.Trim();
        }
    }

    /// <summary>基础资料选择项：同时取内码与引用属性</summary>
    [Serializable]
    public class SelectorBDItemInfo : SelectorItemInfo
    {
        public SelectorBDItemInfo(string key) : base(key)
        {
        }

        public SelectorBDItemInfo() : base()
        {
        }

        /// <summary>引用的基础资料的数据类型</summary>
        public Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType RefDynamicObjectType { get; set; }
    }
}
