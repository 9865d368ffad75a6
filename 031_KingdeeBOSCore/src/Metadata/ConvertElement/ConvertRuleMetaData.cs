/*
 * Wraps a ConvertRuleElement as business metadata, with Id and Name read from the wrapped rule.
 * Its two clone methods give either a copy of the whole object or a new metadata that holds a copy
 * of the rule alone. BeginInit and EndInit only switch an internal flag on and off. The file also
 * defines ConvertFrom, which pairs a rule id with a form id.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 转换规则元数据基类
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConvertRuleMetaData : AbstractBusinessMetadata, ICloneable, ISupportInitialize
    {
        #region 构造函数
        public ConvertRuleMetaData()
        {

        }
        #endregion

        #region 属性
        [ComplexProperty]
        public ConvertRuleElement Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }
        #endregion

        #region 接口实现
        /// <summary>
        /// 初始化开始
        /// </summary>
        public void BeginInit()
        {
            _isIniting = true;
        }

        /// <summary>
        /// 初始化结束
        /// </summary>
        public void EndInit()
        {
            _isIniting = false;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // Hands the whole instance, including its base metadata members, to
            // ObjectUtils.CreateCopy.
            return ObjectUtils.CreateCopy(this);
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public Object CloneAll()
        {
            // Builds a new metadata around the result of CreateCopy on Rule, so base members of
            // this instance are not carried over. A CreateCopy result that is not a
            // ConvertRuleElement leaves Rule null.
            ConvertRuleMetaData metadata = new ConvertRuleMetaData();
            ConvertRuleElement rule = ObjectUtils.CreateCopy(Rule) as ConvertRuleElement;
            metadata.Rule = rule;
            return metadata;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public override string Id
        {
            // Id is stored on the rule, so Rule must be set before Id is read or written; setting
            // Rule to null makes both the getter and the setter throw.
            get
            {
                return Rule.Id;
            }
            set
            {
                Rule.Id = value;
            }
        }

        public override int ModelTypeId => 790;

        /// <summary>
        /// 语言值属性
        /// </summary>
        public override LocaleValue Name
        {
            get
            {
                return Rule.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region 字段
        /// <summary>
        /// 转换规则
        /// </summary>
        private ConvertRuleElement _rule = new ConvertRuleElement();
        /// <summary>
        /// 是否在初始化
        /// </summary>
        private bool _isIniting = false;

        #endregion
    }

    /// <summary>
    /// 下推触发来源方案
    /// </summary>
    public class ConvertFrom
    {
        /// <summary>
        /// 转换规则Id
        /// </summary>
        public string RuleId { get; set; }
        /// <summary>
        /// 表单Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// Both ids start null and are set by the caller.
        /// </summary>
        public ConvertFrom()
        {

        }
    }
}
