/*
 * Holds the text, kind, title and field display map of a dynamic expression, plus a cached
 * compiled form that is not serialized. Every ExpressionText assignment turns blank text into
 * empty. Other text is passed through the overridable ProceedCompatiblity unless the constructor
 * marked it as already checked. Each assignment also drops the cached compiled code. Equality and
 * hashing use only the stored text, so expressions with the same text but different kinds compare
 * equal.
 */
using System;
using System.Collections.Generic;
using Microsoft.Scripting.Hosting;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.ObjectModel;
namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表示一个通用的动态表达式
    /// </summary>
    [global::System.Serializable]
    [DataEntityType]
    public partial class Expression
    {
        /// <summary>
        /// 将字符串隐式转换为表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static implicit operator Expression(string expression)
        {
            return new Expression(expression, ExpressionKind.AutoDetect, null);
        }

        private LocaleValue _title;
        private string _expressionText;
        /// <summary>
        /// Set only by the constructor; when true, the setter stores the text without the
        /// compatibility rewrite.
        /// </summary>
        private bool _exprTextHadChecked;
        private ExpressionKind _kind;
        private IDictionary<string, string> _fieldMap;

        /// <summary>
        /// Marked NonSerialized, like the compiled cache, so neither value survives serialization.
        /// </summary>
        [NonSerialized]
        public string DisplayText;
        [NonSerialized]
        private CompiledCode _compiledCode;
        /// <summary>
        /// 初始化表达式类型
        /// </summary>
        public Expression()
        {
            this._kind = ExpressionKind.AutoDetect;
            // Gives every instance a map, so MapField can add to it without a null check.
            this._fieldMap = new Dictionary<string, string>(3);
        }
        /// <summary>
        /// 初始化表达式类型
        /// </summary>
        /// <param name="expressionText">需要表达的代码</param>
        /// <param name="kind">代码的类型</param>
        /// <param name="fieldMap">字段映射</param>
        /// <param name="exprTextHadChecked">表达式文本是否已经被检查过</param>
        public Expression(
            string expressionText,
            ExpressionKind kind = ExpressionKind.AutoDetect,
            IDictionary<string, string> fieldMap = null,
            bool exprTextHadChecked = false)
            : this()
        {
            // The flag and kind are assigned before ExpressionText because the setter reads the
            // flag and derived rewrites read CodeKind.
            this._exprTextHadChecked = exprTextHadChecked;
            this._kind = kind;
            // A caller-supplied map is kept as the same instance, so later MapField calls add to
            // the caller's dictionary.
            this._fieldMap = fieldMap ?? new Dictionary<string, string>(3);
            this.ExpressionText = expressionText;
        }
        /// <summary>
        /// 标题
        /// </summary>
        [SimpleProperty]
        public LocaleValue Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        /// <summary>
        /// 表达式代码类型
        /// </summary>
        [SimpleProperty]
        public ExpressionKind CodeKind
        {
            get { return _kind; }
            set { _kind = value; }
        }
        /// <summary>
        /// 表达式文本
        /// </summary>
        [SimpleProperty]
        public string ExpressionText
        {
            get { return _expressionText; }
            set
            {
                string text = value;
                // Null and whitespace-only text both become string.Empty, and empty text skips the
                // rewrite.
                if (string.IsNullOrWhiteSpace(text))
                {
                    text = string.Empty;
                }
                if (text != string.Empty && !_exprTextHadChecked)
                {
                    this._expressionText = ProceedCompatiblity(text);
                }
                else
                {
                    this._expressionText = text;
                }
                // Cleared on every assignment, even when the text is identical, so compiled code
                // from earlier text is not reused.
                _compiledCode = null;
            }
        }

        /// <summary>
        /// 在进行表达式显示过滤中的字段映射关系
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        /// <param name="displayText">字段的显示文本名称</param>
        /// <returns>表达式对象</returns>
        public Expression MapField(string fieldName, string displayText)
        {
            // Returns the same instance so that mappings can be chained, e.g. expr.MapField("a",
            // "A").MapField("b", "B").
            if (string.IsNullOrWhiteSpace(fieldName))
            {
                throw new ArgumentNullException(ResManager.LoadKDString("字段名不能为空", "002016030001159", SubSystemType.BASE));
            }
            if (string.IsNullOrWhiteSpace(displayText))
            {
                throw new ArgumentNullException(ResManager.LoadKDString("字段的显示名称不能为空", "002016030001162", SubSystemType.BASE));
            }
            // With the default Dictionary, mapping the same field name a second time throws
            // ArgumentException.
            this._fieldMap.Add(fieldName, displayText);
            return this;
        }
        /// <summary>
        /// 分析包含的变量
        /// </summary>
        /// <returns>变量集合</returns>
        public Collection<string> LookupVariables()
        {
            // Scans the stored text, which is the text after the compatibility rewrite, not the
            // text originally assigned.
            return LookupVariables(this.ExpressionText);
        }

        /// <summary>
        /// 再进行表达式显示过滤之前的兼容处理
        /// </summary>
        protected virtual string ProceedCompatiblity(string expression)
        {
            // The base behaviour stores text unchanged; BOSExpression overrides this.
            return expression;
        }

        internal CompiledCode CompiledCode
        {
            get { return _compiledCode; }
            set { _compiledCode = value; }
        }
        public string ErrorTip { get; set; }

        public override int GetHashCode()
        {
            // Hashes the same text that Equals compares, which keeps the two consistent.
            return this.ExpressionText.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Expression)) { return false; }
            // Kind, title and field map are ignored, so a derived instance can equal a base one
            // that has the same text.
            return this.ExpressionText == ((Expression)obj).ExpressionText;
        }

        public override string ToString()
        {
            return string.Format(ResManager.LoadKDString("类型：{0}， 表达式：{1}", "002016030001165", SubSystemType.BASE), this.CodeKind, this.ExpressionText);
        }
    }
}
