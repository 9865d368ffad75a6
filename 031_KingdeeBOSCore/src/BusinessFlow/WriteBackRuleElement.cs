/*
 * Holds the settings of one write-back rule between a source form and a target form. These cover
 * the condition and formula text with their localized descriptions, how values are written back
 * and distributed, which fields and statuses mark rows or the whole bill as closed, and how excess
 * amounts are checked. The constructor sets the starting values, and GetOpNumberWithDefault is the
 * only method with logic. The BOSExpression properties sit beside the formula strings, but this
 * class never assigns them, so they stay null until a caller sets them.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.Core.BusinessFlow
{
    [Serializable]
    [DataEntityType]
    public class WriteBackRuleElement : ISupportInitialize
    {
        /// <summary>
        /// Backing field for ConditionFieldKeys. It starts null because the constructor creates no
        /// list, so readers must handle null.
        /// </summary>
        private List<string> conditionFieldKeys;
        /// <summary>
        /// Backing field for FormulaFieldKeys. Like the condition keys, it is null until a list is
        /// assigned.
        /// </summary>
        private List<string> formulaFieldKeys;

        /// <summary>
        /// Sets the same values that the DefaultValue attributes below name, so a new rule agrees
        /// with its attribute defaults. OperationNumber starts as "Save" and RuleGroup starts as an
        /// empty string rather than null.
        /// </summary>
        public WriteBackRuleElement()
        {
            this.AutoFitFreeFlow = true;
            this.AutoFitAllFlows = true;
            this.WriteBackType = WriteBackType.Add;
            this.DistributeType = DistributeType.TopDown;
            this.BillClosePolicy = BillClosePolicy.AllRowsClosed;
            this.ExcessCheckType = ExcessCheckType.StrictControl;
            this.ExcessSelectTrue = ExcessCheckType.CanExcellAlways;
            this.ExcessSelectFalse = ExcessCheckType.CanExcellAlways;
            this.OperationNumber = "Save";
            this.RuleGroup = "";
            this.WriteBackFallbackValue = EWriteBackFallbackValue.NoHandle;
            this.IsCancelPrecision = false;
            this.WBNetWorkCtrlType = WBNetWorkCtrlType.Default;
        }

        [SimpleProperty(true)]
        public string Id { get; set; }

        public LocaleValue Name { get; set; }

        public string ForbidStatus { get; set; }

        public string SysStatus { get; set; }
        [SimpleProperty]
        public string TargetFormId { get; set; }

        [SimpleProperty]
        public string SourceFormId { get; set; }
        [SimpleProperty]
        [DefaultValue(true)]
        public bool AutoFitFreeFlow { get; set; }
        [SimpleProperty]
        [DefaultValue(true)]
        public bool AutoFitAllFlows { get; set; }

        /// <summary>
        /// 是否是正常规则。不是正常规则可能是仅用来展示。
        /// 如设置：选中的部分明细
        /// </summary>
        public bool IsNormal { get; set; }
        public string SourceTableName { get; set; }

        public bool IsCommitToHeadEntity { get; set; }
        [SimpleProperty]
        public string Condition { get; set; }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made through the getter change
        /// the rule.
        /// </summary>
        public List<string> ConditionFieldKeys
        {
            get { return conditionFieldKeys; }
            set { conditionFieldKeys = value; }
        }

        [SimpleProperty]
        public LocaleValue ConditionDesc { get; set; }
        [SimpleProperty]
        public string OperationNumber { get; set; }

        [DefaultValue(WriteBackType.Add)]
        [SimpleProperty]
        public WriteBackType WriteBackType { get; set; }

        [DefaultValue(DistributeType.TopDown)]
        [SimpleProperty]
        public DistributeType DistributeType { get; set; }
        [SimpleProperty]
        public string MaxDistributeFormula { get; set; }

        [SimpleProperty]
        public LocaleValue MaxDistributeFormulaDesc { get; set; }

        [SimpleProperty]
        public string Formula { get; set; }

        /// <summary>
        /// Passes the stored list through the same way as ConditionFieldKeys: it is null until
        /// assigned, and the getter returns the rule's own instance.
        /// </summary>
        public List<string> FormulaFieldKeys
        {
            get { return formulaFieldKeys; }
            set { formulaFieldKeys = value; }
        }

        [SimpleProperty]
        public LocaleValue FormulaDesc { get; set; }

        public bool UseLinkEntity { get; set; }

        public string TargetControlFieldKey { get; set;}

        public string[] FormulaKeys { get; set; }

        [SimpleProperty]
        public string SourceCommitFieldKey { get; set; }

        public LocaleValue SourceCommitFieldName { get; set; }

        [SimpleProperty]
        public string CloseCheckFormula { get; set; }

        [SimpleProperty]
        public LocaleValue CloseCheckFormulaDesc { get; set; }

        [SimpleProperty]
        public string EntityCloseFieldKey { get; set; }

        [SimpleProperty]
        public string EntityCloseFieldSuccesStatus { get; set; }

        [SimpleProperty]
        public string EntityCloseFieldFailStatus { get; set; }

        [SimpleProperty]
        [DefaultValue(BillClosePolicy.AllRowsClosed)]
        public BillClosePolicy BillClosePolicy { get; set; }

        [SimpleProperty]
        public string BillCloseFieldKey { get; set; }

        [SimpleProperty]
        public string BillCloseFieldSuccesStatus { get; set; }

        [SimpleProperty]
        public string BillCloseFieldFailStatus { get; set; }

        [SimpleProperty]
        [DefaultValue(ExcessCheckType.StrictControl)]
        public ExcessCheckType ExcessCheckType { get; set; }

        [SimpleProperty]
        public string ExcessSelectFormula { get; set; }

        [SimpleProperty]
        public LocaleValue ExcessSelectFormulaDesc { get; set; }

        [SimpleProperty]
        [DefaultValue(ExcessCheckType.CanExcellAlways)]
        public ExcessCheckType ExcessSelectTrue { get; set; }

        [DefaultValue(ExcessCheckType.CanExcellAlways)]
        [SimpleProperty]
        public ExcessCheckType ExcessSelectFalse { get; set; }

        [SimpleProperty]
        public string ExcessCheckFormula { get; set; }

        [SimpleProperty]
        public LocaleValue ExcessCheckFormulaDesc { get; set; }

        [SimpleProperty]
        [DefaultValue("")]
        public string RuleGroup { get; set; }

        public bool IsCancelPrecision { get; set; }

        [SimpleProperty]
        public LocaleValue ExcessCheckMessage { get; set; }

        public BOSExpression ConditionExpression { get; set; }

        public BOSExpression ExcessCheckExpression { get; set; }

        public BOSExpression ExcessSelectExpression { get; set; }

        public BOSExpression CloseCheckExpression { get; set; }

        public BOSExpression MaxDistributeExpression { get; set; }

        public BOSExpression Expression { get; set; }

        /// <summary>
        /// BeginInit and EndInit satisfy ISupportInitialize and do nothing, so batched
        /// initialization adds no checks on property values.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// This property has no DefaultValue attribute, so its starting value NoHandle comes only
        /// from the constructor.
        /// </summary>
        [SimpleProperty]
        public EWriteBackFallbackValue WriteBackFallbackValue { get; set; }

        public WBNetWorkCtrlType WBNetWorkCtrlType { get; set; }

        /// <summary>
        /// 从数据库中刚读取时会拿到null的 ，
        /// 主要是以免规则种没有配置Save时但同样有修改字段来正常过滤数据
        /// </summary>
        /// <returns></returns>
        public string GetOpNumberWithDefault()
        {
            // Null, empty and whitespace-only values all count as missing. For example,
            // OperationNumber "  " returns "Save", while "Audit" is returned unchanged.
            if (string.IsNullOrWhiteSpace(this.OperationNumber))
            {
                return "Save";
            }
            return this.OperationNumber;
        }

    }
}
