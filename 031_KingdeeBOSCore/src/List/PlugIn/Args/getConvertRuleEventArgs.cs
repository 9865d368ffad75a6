/*
 * Carries the conversion context passed to list plug-ins: source and target form ids, the
 * operation, the candidate conversion rules, the chosen rule and the selected rows. Rules live in
 * one typed list and one typed rule field, and both the object-typed and the strongly typed
 * properties read and write these fields, so a change made through one property is seen through
 * its pair. The list is never left null, because any value that is not a List<ConvertRuleElement>
 * becomes an empty list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// List链接前执行SDK,事件的参数
    /// </summary>
    public class GetConvertRuleEventArgs:EventArgs
    {
        /// <summary>
        /// Shared backing list for Rules and RuleList, kept non-null by the constructor and by both
        /// setters.
        /// </summary>
        private List<ConvertRuleElement> _rules;
        /// <summary>
        /// Shared backing field for Rule and RuleElement. It may be null, including after a value
        /// of another type is assigned.
        /// </summary>
        private ConvertRuleElement _rule;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceFormId">转换源单单据类型编码</param>
        /// <param name="targetFormId">目标单据编号</param>
        /// <param name="convertOperation">转换操作.一般单据是下推，矩阵报表和序时簿上是按钮</param>
        /// <param name="rules">过滤出来的转换规则</param>
        /// <param name="rule">选择的转换规则</param>
        public GetConvertRuleEventArgs(string sourceFormId, string targetFormId, FormOperationEnum convertOperation, object rules,  object rule)
        {
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            this.ConvertOperation = convertOperation;           
            // The as-cast turns null, or a rules object of another type such as an array, into
            // null. The next check replaces that null with an empty list, so such input is dropped
            // rather than converted.
            this._rules = rules as List<ConvertRuleElement>;
            if (this._rules == null)
            {
                this._rules = new List<ConvertRuleElement>();
            }            
            // A rule of any type other than ConvertRuleElement is stored as null.
            this._rule = rule as ConvertRuleElement;
        }

        /// <summary>
        /// 转换来源单据类型ID
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 目录单据编号
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 转换操作类型
        /// </summary>
        public FormOperationEnum ConvertOperation { get; set; }

        /// <summary>
        /// 过滤出来的转换规则
        /// </summary>
        public object Rules
        {
            get { return _rules; }
            set
            {
                // Same coercion as the constructor: after assigning an array or any non-list
                // value, reading Rules or RuleList returns an empty list.
                this._rules = value as List<ConvertRuleElement>;
                if (this._rules == null)
                {
                    this._rules = new List<ConvertRuleElement>();
                }
            }

        }

        /// <summary>
        /// 过滤出来的转换规则(强类型)
        /// </summary>
        public List<ConvertRuleElement> RuleList
        {
            get { return _rules; }
            set
            {
                // Assigning null gives an empty list here, so callers can always enumerate
                // RuleList.
                this._rules = value;
                if (this._rules == null)
                {
                    this._rules = new List<ConvertRuleElement>();
                }
            }
        }

        /// <summary>
        /// 选择的转换规则
        /// </summary>
        public object Rule
        {
            get { return _rule; }
            // A non-rule value clears the selection to null instead of throwing.
            set { this._rule = value as ConvertRuleElement; }
        }

        /// <summary>
        /// 选择的转换规则(强类型)
        /// </summary>
        public ConvertRuleElement RuleElement
        {
            get { return _rule; }
            set { this._rule = value as ConvertRuleElement; }
        }

        /// <summary>
        /// 选择的当前组织参数
        /// </summary>
        public DynamicFormShowParameter DynamicFormShowParameter { get; set; }

        /// <summary>
        /// 序时簿ShowParameter对象中的ParentPageId的value所代表的单据界面List<ListSelectedRow>所选择的行。
        /// 作用：存储选择的当前组织参数
        /// </summary>
        public ListSelectedRow[] ThisViewSelectedRows { get; set; }

        /// <summary>
        /// 序时簿中的值.
        /// 作用：存储选择的ShowParameter对象中的ParentPageId的value所代表的单据界面List<ListSelectedRow>所选择的行。
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }
    }
}
