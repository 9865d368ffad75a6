/*
 * Describes one recorded UI test action as public fields and derives two values from them.
 * IsEntity says whether the action targets an entry row rather than the bill header. ActionName
 * builds a readable label from the action type's localized name, the field name and key, and, for
 * most types, the row and value.
 */
using Kingdee.BOS.Resource;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 自动化测试动作项
    /// </summary>
    public class AutoTestActionItem
    {
        /// <summary>
        /// 表单标识
        /// </summary>
        public string FormID;

        /// <summary>
        /// 动作所属来源
        /// </summary>
        public int ActionSource;

        /// <summary>
        /// 动作类型，SetValu、CheckVisible
        /// </summary>
        public string ActionType;

        /// <summary>
        /// 实体表标识
        /// </summary>
        public string EntityKey;

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName;

        /// <summary>
        /// 字段标识
        /// </summary>
        public string FieldKey;

        /// <summary>
        /// 动作所在行
        /// </summary>
        public int RowNum;

        /// <summary>
        /// 控件类型
        /// </summary>
        public int FieldCtlType;

        /// <summary>
        /// 字段值类型
        /// </summary>
        public int FieldValueType;

        /// <summary>
        /// 字段值
        /// </summary>
        public string FieldValue;

        /// <summary>
        /// 不匹配提示信息
        /// </summary>
        public string NoMatchMsg;

        /// <summary>
        /// 动作延迟
        /// </summary>
        public int Delay;

        /// <summary>
        /// 是否分录控件
        /// </summary>
        public bool IsEntity
        {
            // Anything other than the exact, case-sensitive key FBillHead counts as an entry,
            // including a null or empty key.
            get { return this.EntityKey != "FBillHead"; }
        }

        /// <summary>
        /// 动作名称 
        /// </summary>
        public string ActionName
        {
            get
            {
                // Rows are shown 1-based, so RowNum 0 gives the prefix Row1_; header actions get
                // no prefix.
                var rowPrefix = this.IsEntity ? string.Format("Row{0}_", this.RowNum + 1) : "";

                switch (this.ActionType)
                {
                    // Check actions show the row prefix, field, key and expected value. For
                    // example, CheckValue on row 0 of Qty (FQty) with value 5 gives
                    // 校验字段值：Row1_Qty(FQty) = '5'.
                    case AutoTestActionTypeConst.CheckEnable:
                    case AutoTestActionTypeConst.CheckValue:
                    case AutoTestActionTypeConst.CheckVisible:
                        return string.Format("{0}：{1}{2}({3}) = '{4}'",
                            AutoTestActionTypeConst.GetActionName(this.ActionType),
                            rowPrefix, this.FieldName, this.FieldKey, this.FieldValue);
                    // Click and view-switch actions show only the name and key, with no row prefix
                    // or value.
                    case AutoTestActionTypeConst.ClickButton:
                    case AutoTestActionTypeConst.ClickMenu:
                    case AutoTestActionTypeConst.SwitchChildView:
                    case AutoTestActionTypeConst.ClickConfirmButton:
                        return string.Format("{0}：{1}({2})",
                            AutoTestActionTypeConst.GetActionName(this.ActionType),
                            this.FieldName, this.FieldKey);
                    // Any other type, such as SetValue, RunPython or an unknown code, uses the
                    // same layout as the check actions.
                    default:
                        return string.Format("{0}：{1}{2}({3}) = '{4}'",
                            AutoTestActionTypeConst.GetActionName(this.ActionType),
                            rowPrefix, this.FieldName, this.FieldKey, this.FieldValue);
                }
            }
        }
    }
}
