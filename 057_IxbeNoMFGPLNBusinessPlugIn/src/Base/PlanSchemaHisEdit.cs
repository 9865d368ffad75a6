/*
 * Keeps two read-only formula labels in step with the calculation options of the FCalcSubEntity
 * entity. OnInitialize registers two data-changed rules on that entity, each watching its own
 * group of checkbox fields. When a watched field changes, its handler reads the current flags from
 * the view model and builds a localized text expression term by term. It then writes that text
 * into a label control. The gross-demand text goes to FFormulaLabel and the planned-order-quantity
 * text goes to FPlnOrderQtyLabel.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 运算方案插件
    /// </summary>
    [Description("运算方案插件")]
    public class PlanSchemaHisEdit : AbstractMFGBillPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //系数+BOP
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FCalcSubEntity", Kingdee.BOS.Core.DependencyRules.RaiseEventType.DataChanged, CalcSubEntityNetDemandCalcValueChanged,
                "FCsdScrapRate", "FCsdStockQty", "FCsdSafeStockQty", "FCsdWillQty");
            // The second rule watches only the yield-rate and order-strategy fields, so changing a
            // stock or loss option never rebuilds the planned-order label.
            this.View.RuleContainer.AddPluginRule<PlanSchemaDataView>("FCalcSubEntity", Kingdee.BOS.Core.DependencyRules.RaiseEventType.DataChanged, CalcSubEntityPlanOrderQtyCalcValueChanged,
                "FCsdYieldRate", "FCsdOrderStrategy");
        }

        /// <summary>
        /// 毛需求计算公式
        /// </summary>
        /// <param name="row">系数+BOP的计算选项</param>
        private void CalcSubEntityNetDemandCalcValueChanged(PlanSchemaDataView row)
        {
            // Reads LossFormula from the current organization's MFG_EngParameter profile and uses
            // 1 when no value is stored.
            int lossFormula = MFGServiceHelper.GetSystemProfile<int>(this.Context, this.Context.CurrentOrganizationInfo.ID, "MFG_EngParameter", "LossFormula", 1);
            // With 1 the loss term is appended as " × (1 + loss rate(%))". Any other value, for
            // example 2, uses the divisor form " / (1 - loss rate(%))".
            string str = lossFormula == 1 ? $" × (1 + {Kingdee.BOS.Resource.ResManager.LoadKDString("损耗率", "015098000002870", SubSystemType.MFG, Array.Empty<object>())}(%))" : $" / (1 - {Kingdee.BOS.Resource.ResManager.LoadKDString("损耗率", "015098000002870", SubSystemType.MFG, Array.Empty<object>())}(%))";
            string formula = Kingdee.BOS.Resource.ResManager.LoadKDString("毛需求", "015098000002871", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { });
            bool isScrapRate = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdScrapRate");//计算运算时是否考虑计算损耗
            bool isInStock = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdStockQty");//计算运算时是否考虑计算部分现有库存
            bool isStock = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdSafeStockQty");//计算运算时是否考虑计算安全库存
            bool isIN = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdWillQty");//计算运算时是否考虑计算预计到货及已分配

            // Terms are appended in a fixed order. With all four options on, the label reads gross
            // demand × (1 + loss rate(%)) - current stock + safety stock - expected receipt qty +
            // allocated qty. With none on, it shows only gross demand.
            formula = isScrapRate ? formula + str : formula;
            formula = isInStock ? formula + $" - {Kingdee.BOS.Resource.ResManager.LoadKDString("现在库存", "015098000002872", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })}" : formula;
            formula = isStock ? formula + $" + {Kingdee.BOS.Resource.ResManager.LoadKDString("安全库存", "015098000002873", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })}" : formula;
            formula = isIN ? formula + $" - {Kingdee.BOS.Resource.ResManager.LoadKDString("预计入库数量", "015098000002874", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })} + {Kingdee.BOS.Resource.ResManager.LoadKDString("已分配数量", "015098000002875", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })}" : formula;

            //更改公式描述
            this.View.GetControl("FFormulaLabel").Text = formula;
        }

        /// <summary>
        /// 计划订单数量计算公式
        /// </summary>
        /// <param name="row">系数+BOP的计算选项</param>
        private void CalcSubEntityPlanOrderQtyCalcValueChanged(PlanSchemaDataView row)
        {
            string formula = Kingdee.BOS.Resource.ResManager.LoadKDString("净需求数量", "015098000002876", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { });
            bool isYieldRate = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdYieldRate");//计算运算时是否考虑产出率
            bool isBatchIncrement = MFGBillUtil.GetValue<bool>(this.View.Model, "FCsdOrderStrategy");//计算运算时是否批量调整

            // The yield divisor is applied first so that the batch wrapper below encloses it. With
            // both options on, the label reads batch adjustment( net demand qty / yield rate ).
            formula = isYieldRate ? formula + $" / {Kingdee.BOS.Resource.ResManager.LoadKDString("成品率", "015098000002877", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })}" : formula;
            formula = isBatchIncrement ? $"{Kingdee.BOS.Resource.ResManager.LoadKDString("批量调整", "015098000002878", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { })}( " + formula + " )" : formula;

            //更改公式描述
            this.View.GetControl("FPlnOrderQtyLabel").Text = formula;
        }
    }
}
