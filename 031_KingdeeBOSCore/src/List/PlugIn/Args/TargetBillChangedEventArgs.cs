/*
 * Event data raised when the target bill of a conversion changes. It carries the source and target
 * form ids, the conversion operation, the rule list and a single rule, plus the show parameter and
 * the selected rows. The rule list and the single rule each have two views, an object-typed
 * property and a typed one, and each pair shares one backing field. The object setters cast their
 * value and turn anything of the wrong type into an empty list or null. After construction and
 * after any setter, the rule list is never null, while the single rule can be.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 调试转换目标单的类型，一些目标单需要在列表状态进行特定处理
    /// </summary>
    public class TargetBillChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceFormId">源单单据类型</param>
        /// <param name="targetFormId">目标单单据类型</param>
        /// <param name="convertOperation">转换的操作</param>
        /// <param name="rules">规则列表</param>
        /// <param name="rule">单条规则</param>
        public TargetBillChangedEventArgs(string sourceFormId, string targetFormId, FormOperationEnum convertOperation, object rules, object rule)
        {
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            this.ConvertOperation = convertOperation;
            // Anything that is not a List<ConvertRuleElement>, including null or an array of
            // rules, becomes an empty list, so handlers can iterate Rules without a null check.
            _rules = rules as List<ConvertRuleElement>;
            if (_rules == null)
            {
                _rules = new List<ConvertRuleElement>();
            }
            // A value that is not a ConvertRuleElement gives null here, with no exception.
            _rule = rule as ConvertRuleElement;
        }

        /// <summary>
        /// 源单单据类型，兼容1与2版本，Rule有可能一个列表包含多个源单的转换规则
        /// </summary>
        public string SourceFormId { get; set; }
        /// <summary>
        /// 目标单单据类型
        /// </summary>
        public string TargetFormId { get; set; }
        /// <summary>
        /// 转换的操作
        /// </summary>
        public FormOperationEnum ConvertOperation { get; set; }
        private List<ConvertRuleElement> _rules;

        /// <summary>
        /// 规则，会影响单据体的界面布局处理
        /// </summary>
        public object Rules
        {
            get
            {
                return _rules;
            }
            set
            {
                // Same cast-or-empty rule as the constructor. Setting Rules also changes RuleList,
                // because both use _rules.
                _rules = value as List<ConvertRuleElement>;
                if (_rules == null)
                {
                    _rules = new List<ConvertRuleElement>();
                }
            }
        }

        /// <summary>
        /// 规则对象列表
        /// </summary>
        public List<ConvertRuleElement> RuleList
        {
            get
            {
                return _rules;
            }
            set
            {
                // Typed setter; null is replaced by an empty list, so RuleList never reads as
                // null.
                _rules = value;
                if (_rules == null)
                {
                    _rules = new List<ConvertRuleElement>();
                }
            }
        }

        private ConvertRuleElement _rule;

        /// <summary>
        /// 单条规则
        /// </summary>
        public object Rule
        {
            get
            {
                return _rule;
            }
            set
            {
                // A value of the wrong type silently yields null. Rule and RuleElement read and
                // write the same field.
                _rule = value as ConvertRuleElement;
            }
        }

        ///<Summary>
        ///单条规则对象
        ///</Summary>
        public ConvertRuleElement RuleElement
        {
            get { return _rule; }
            set
            {
                _rule = value;
            }
        }
        /// <summary>
        /// 动态单的传参对象，同一个场景有可能会打开多张目标单，不同的目标单还是需要不同做相应的处理
        /// </summary>
        public DynamicFormShowParameter DynamicFormShowParameter { get; set; }


        /// <summary>
        /// 执行转单操作的源单本单的选中行，有可能需要特殊处理某些行的写回属性
        /// </summary>
        public ListSelectedRow[] ThisViewSelectedRows { get; set; }

        /// <summary>
        /// 执行转单操作的源单所有选中行（包括该转单单据所属的源单，也包括通过源单关联关系找到的源单的选中行）
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }
    }
}
