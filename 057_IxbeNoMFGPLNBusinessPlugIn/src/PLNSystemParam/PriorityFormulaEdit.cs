/*
 * Runs the priority-formula system-parameter form, where three check boxes choose which factors
 * (customer priority, quantity load, time pressure) take part and each has a weight field. After
 * data binding, and whenever a check box changes, the matching weight field's editability is set
 * from the box, and the weight is zeroed when the box is unticked. Any check-box or weight change
 * rebuilds the FFormula text from the ticked factors. When FIsEnablePriority is on, saving is
 * cancelled unless the checks pass. A button runs the server-side priority calculation.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.PLNSystemParam
{
    /// <summary>
    /// 系统参数:优先级计算公式插件 
    /// </summary>
    [Description("系统参数:优先级计算公式插件")]
    public class PriorityFormulaEdit: AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面初始化事件。
        /// </summary>
        /// <param name="e">事件参数(EventArgs)</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs once the model holds its stored values, so the check boxes read in
            // LockWeightField are the saved ones; this also zeroes the weight of any unticked
            // factor, but does not rebuild FFormula.
            InitUI();  // 界面功能初始化：控制权重输入框是否只读；
        }

        /// <summary>
        /// 字段值更新事件。
        /// </summary>
        /// <param name="e">事件参数(DataChangedEventArgs)</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Key)
            {
                case "FIsCalcCustomer":  // 参与计算 - 客户优先级 
                case "FIsCalcAmountLoad":  // 参与计算 - 数量负荷系数
                case "FIsCalcTimePress":  // 参与计算 - 时间紧迫系数
                    // Locking runs before the formula is rebuilt, so a weight just zeroed by
                    // unticking is already in the model when the text is built; the unticked
                    // factor is left out of the text anyway.
                    LockWeightField(e.Key);  // 权重输入框的只读控制；
                    ShowPriorityFormula();   // 显示“优先级计算公式”； 
                    return;
                case "FCustomerWeight":  // 客户优先级 - 权重
                case "FAmountWeight":   // 数量负荷系数 - 权重
                case "FTimeWeight":  // 时间紧迫系数 - 权重
                    ShowPriorityFormula();  //  显示“优先级计算公式”； 
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// 表单操作前事件
        /// </summary>
        /// <param name="e">事件参数(BeforeDoOperationEventArgs)</param>
        /// <remarks>
        /// 保存时验证
        /// </remarks>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Id)
            {
                case "Save":
                    // Cancel takes the negation of the check, so a false result stops the save,
                    // and the check has already shown its own error message by then.
                    e.Cancel = !ValidatePriorityCalc();  // 保存校验；
                    return;
            }
        }

        /// <summary>
        /// 在表单插件中，点击事件（按钮）
        /// </summary>
        /// <param name="e">参数</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Both sides are upper-cased, so the button key matches regardless of letter case.
            if (e.Key.ToUpper() == "FCalcPriorityBtn".ToUpper())
            {
                // 需求优先级计算
                IOperationResult result = PriorityCalcServiceHelper.CalcPriority(this.Context);
                // Only IsSuccess is inspected, so any detail messages carried in the result are
                // not shown to the user.
                if (result.IsSuccess)
                {
                    View.ShowMessage(ResManager.LoadKDString("需求优先级计算完成.", "015098000002978", SubSystemType.MFG));
                }
                else
                { 
                    View.ShowErrMessage(ResManager.LoadKDString("未完成优先级计算.", "015098000002979", SubSystemType.MFG));
                }
            }
        }

        #region 界面初始化功能(权重输入框是否只读控制)
        /// <summary>
        /// 权重输入框的只读控制
        /// </summary>
        /// <param name="fireFieldKey">触发事件的参数属性Key</param>
        private void LockWeightField(string fireFieldKey)
        {
            // 锁定时，清空权重；
            bool isEditable = MFGBillUtil.GetValue<bool>(this.View.Model, fireFieldKey);
            // The tick state doubles as the editability flag: ticked leaves the weight open,
            // unticked locks it and sets it to 0, so a leftover weight does not count toward the
            // save-time sum of 1. A key outside these three cases does nothing.
            switch (fireFieldKey)
            {
                case "FIsCalcCustomer":  // 参与计算 - 客户优先级 
                    this.View.LockField("FCustomerWeight", isEditable);
                    if (!isEditable) { this.View.Model.SetValue("FCustomerWeight", 0); }
                    break;
                case "FIsCalcAmountLoad":  // 参与计算 - 数量负荷系数
                    this.View.LockField("FAmountWeight", isEditable);
                    if (!isEditable) { this.View.Model.SetValue("FAmountWeight", 0); }
                    break;
                case "FIsCalcTimePress":  // 参与计算 - 时间紧迫系数
                    this.View.LockField("FTimeWeight", isEditable);
                    if (!isEditable) { this.View.Model.SetValue("FTimeWeight", 0); }
                    break;
            }
        }

        /// <summary>
        /// Applies the lock rule to all three factors in turn, since after binding no single field
        /// has fired a change.
        /// </summary>
        private void InitUI()
        {
            LockWeightField("FIsCalcCustomer");
            LockWeightField("FIsCalcAmountLoad");
            LockWeightField("FIsCalcTimePress");
        }
        #endregion
        #region 显示“优先级计算公式”
        /// <summary>
        /// 显示“优先级计算公式”
        /// </summary>
        private void ShowPriorityFormula()
        {
            StringBuilder sbResult = new StringBuilder();
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcCustomer") == true)
            {
                sbResult.AppendFormat(ResManager.LoadKDString("[客户优先级]*{0}", "015098000002983", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FCustomerWeight"));
            }
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcAmountLoad") == true)
            {
                // The " + " separator is added only when text already exists, so with customer
                // unticked and the other two ticked the result is "[数量负荷系数]*load weight +
                // [时间紧迫系数]*time weight" with no leading separator.
                sbResult.Append(sbResult.Length == 0 ? string.Empty : @" + ");
                sbResult.AppendFormat(ResManager.LoadKDString("[数量负荷系数]*{0}", "015098000002984", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FAmountWeight"));
            }
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcTimePress") == true)
            {
                sbResult.Append(sbResult.Length == 0 ? string.Empty : @" + ");
                sbResult.AppendFormat(ResManager.LoadKDString("[时间紧迫系数]*{0}", "015098000002985", SubSystemType.MFG), MFGBillUtil.GetValue<decimal>(View.Model, "FTimeWeight"));
            }
            // With no factor ticked, FFormula is set to an empty string.
            this.View.Model.SetValue("FFormula", sbResult.ToString());
        }
        #endregion

        #region 操作校验
        /// <summary>
        /// 保存时验证优先级计算
        /// </summary>
        private bool ValidatePriorityCalc()
        {
            // 未启用时，不校验
            if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsEnablePriority") == false) { return true; }

            // 1、至少勾选一项参数
            bool result = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcCustomer");
            // The three flags are OR-ed, so a single ticked box is enough to pass this step.
            result |= MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcAmountLoad");
            result |= MFGBillUtil.GetValue<bool>(this.View.Model, "FIsCalcTimePress");
            if (!result)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("保存失败，优先级计算公式中请至少应勾选一项参数。", "015098000002986", SubSystemType.MFG));
                return false;
            }

            // 2、权重之和=100%
            decimal weight = MFGBillUtil.GetValue<decimal>(this.View.Model, "FCustomerWeight");
            weight += MFGBillUtil.GetValue<decimal>(this.View.Model, "FAmountWeight");
            weight += MFGBillUtil.GetValue<decimal>(this.View.Model, "FTimeWeight");
            // Weights are fractions, so 100% means a sum of exactly 1: 0.5 + 0.3 + 0.2 passes,
            // while 0.5 + 0.3 + 0.3 = 1.1 fails. Unticked weights are still added here, which is
            // why LockWeightField zeroes them.
            if (weight != 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("保存失败，优先级计算公式中各参数权重之和不等于100%。", "015098000002987", SubSystemType.MFG));
                return false;
            }
            return true;
        }
        #endregion
    }
}
