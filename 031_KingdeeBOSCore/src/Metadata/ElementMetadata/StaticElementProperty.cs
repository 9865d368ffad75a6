/*
 * Holds the static definition of one element property: its id, localized name and description,
 * value type, and default visibility and lock flags. It also turns a pipe-separated check-rule
 * string into rule objects. Assigning CheckRule replaces CheckRuleList with a new list parsed from
 * that string. Rule names are matched case-insensitively, and names the switch does not know
 * produce no rule. The implicit conversion lets an instance be passed wherever an ElementProperty
 * is expected, by wrapping it in a new ElementProperty.
 */
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
	/// <summary>
	/// 静态元素属性
	/// </summary>
	[Serializable]
	public class StaticElementProperty
	{
		/// <summary>
		/// 属性值 - 全部
		/// </summary>
		public const int ALL = 3;
		/// <summary>
		/// 属性值 - 业务规则
		/// </summary>
		public const int BUSINESS = 2;
		/// <summary>
		/// 属性值 - 外观
		/// </summary>
		public const int APPEARENCE = 1;

		#region 兼容代码
		/// <summary>
		/// Backing field for CheckRule. Assigning it directly skips the parse in the CheckRule
		/// setter, so CheckRuleList is left as it was.
		/// </summary>
		internal string _checkRule;		
		#endregion
		/// <summary>
		/// 构造函数
		/// </summary>
		public StaticElementProperty(string id, int seq, string fieldName, string propertyName, string defaultValue, int valueType, int visible, int block)
		{
			// Name and Description start as empty LocaleValue objects and CheckRuleList as an
			// empty list. All three are therefore non-null before any CheckRule is assigned.
			this.Description = new LocaleValue();
			this.Id = id;
			this.Lock = block;
            this.Name = new LocaleValue();
            this.PropertyName = propertyName;
			this.ValueType = valueType;
			this.Visible = visible;
            this.CheckRuleList = new List<AbstractPropCheckRule>();
		}
		
		/// <summary>
		/// 是否多语言控制字段
		/// </summary>
		public bool IsLocalizable { get; set; }
		/// <summary>
		/// 数据绑定标识
		/// </summary>
		public Int32 BindingFlags { get; set; }
		/// <summary>
		/// 元素属性的标识
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// 名称
		/// </summary>
		public LocaleValue Name { get; set; }
		/// <summary>
		/// 属性描述
		/// </summary>
		public LocaleValue Description { get; set; }
        /// <summary>
        /// 重要级别
        /// </summary>
        public int ImportantLevel { get; set; }
        /// <summary>
        /// 属性名
        /// </summary>
        public string PropertyName { get; set; }
		/// <summary>
		/// 属性值类型
		/// </summary>
		public int ValueType { get; set; }
		/// <summary>
		/// 是否默认显示属性
		/// </summary>
		public int Visible { get; set; }
		/// <summary>
		/// 是否默认锁定属性
		/// </summary>
		public int Lock { get; set; }
		/// <summary>
		/// 如何属性关联一个复杂类,例如枚举类型
		/// </summary>
		public string PropClass { get; set; }
		/// <summary>
		/// 属性后期绑定处理类
		/// </summary>
		public string AfterClass { get; set; }
		/// <summary>
		/// 外观,业务标识,包含该业务属性的外观属性为业务属性
		/// </summary>
		public int ExtProperty { get; set; }

		/// <summary>
		/// 检查规则列表
		/// </summary>
		public List<AbstractPropCheckRule> CheckRuleList { get; internal set; }
		/// <summary>
		/// 是否新增的属性
		/// </summary>
		public bool IsNewAdded { get; set; }
		/// <summary>
		/// 检查规则
		/// <example>{CheckMax}10|{CheckLenMax}90|{Must}</example>
		/// </summary>
		public string CheckRule
		{
			get
			{
				// Returns the raw string as last assigned; the parsed form lives in CheckRuleList.
				return this._checkRule;
			}

		    set
		    {
		        // The value must not be null, because it is split directly below.
		        this._checkRule = value;
		        // The list is replaced rather than cleared, so a reference taken before this
		        // assignment still holds the old rules.
		        this.CheckRuleList = new List<AbstractPropCheckRule>();
		        // Each '|'-separated segment describes one rule. For example,
		        // "{CheckMax}10|{CheckLenMax}90" gives two segments, each handled on its own.
		        foreach (var checkNode in this._checkRule.Split('|'))
		        {
		            // Segments without '{' are skipped, including the empty segment left by a
		            // trailing '|'.
		            if (checkNode.IndexOf("{") < 0)
		            {
		                continue;
		            }

		            var ruleName = StringUtils.GetString(checkNode, 1, "{");
                    var param = StringUtils.GetString(checkNode, 2, "{");
		            // If the parameter still contains '}', it is cut again with '}' as the
		            // separator before the rule is built.
		            if (param.IndexOf("}") >=0 )
		            {
		                param = StringUtils.GetString(param, 1, "}");
		            }
                    AbstractPropCheckRule checkRule = null;

		            // The lower-cased name picks the rule class, while each rule object receives
		            // the name as written plus its parameter. A name not listed here leaves
		            // checkRule null, and the segment adds nothing to the list.
		            switch (ruleName.ToLowerInvariant())
		            {
		                case "checkelementtype"://数据类型检查
		                    checkRule = new CheckElementType(ruleName, param);
		                    break;
		                case "checklenmax"://最大长度检查
		                    checkRule = new CheckLenMax(ruleName, param);
		                    break;
		                case "checklenx"://长度检查
		                    checkRule = new CheckLenX(ruleName, param);
		                    break;
		                case "checkmax"://最大值检查
		                    checkRule = new CheckMax(ruleName, param);
		                    break;
		                case "checkmin"://最小值检查
		                    checkRule = new CheckMin(ruleName, param);
		                    break;
		                case "checktypelng":
		                    checkRule = new CheckTypeLng(ruleName, param);
		                    break;
		                case "mustinput"://必须输入值
		                    checkRule = new MustInput(ruleName, param);
		                    break;
		                case "checkformid":  //检查是单据id
                            checkRule = new CheckFormId(ruleName, param);
		                    break;
		            }
		            if (checkRule != null)
		            {
		                this.CheckRuleList.Add(checkRule);
		            }
		        }
            }
		}

		#region 操作符重载
        /// <summary>
        /// StaticElementProperty到ElementProperty的隐式转换
        /// </summary>
        /// <param name="prop">StaticElementProperty</param>
        /// <returns>ElementProperty</returns>
        public static implicit operator ElementProperty(StaticElementProperty prop)
        {
            // Every conversion builds a fresh ElementProperty from this instance, so converting
            // the same object twice gives two distinct objects.
            return new ElementProperty(prop);
        }
		#endregion
	}
}
