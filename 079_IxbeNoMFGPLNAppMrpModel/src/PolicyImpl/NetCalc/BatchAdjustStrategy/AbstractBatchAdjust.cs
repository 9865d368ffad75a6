/*
 * Adjusts planned-order batch sizes during MRP net calculation. OnExecuteSubLogicUnit walks every
 * net demand row of the current demand rows and picks the material data for that row's planned
 * order. It skips materials whose CsdOrderStrategy flag is off, loads the minimum lot and
 * increment for the row, and hands the row to BatchAdjust. BatchAdjust leaves orders flagged with
 * the ErrorStrategy extended attribute untouched and otherwise calls CalcPlanOrderQty, which does
 * nothing here and is overridden by subclasses. MaterialDataView, MinPoQty and IncreaseQty are
 * instance state rewritten for each row, so an override should read them only inside that row's
 * CalcPlanOrderQty call.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy
{
    /// <summary>
    /// 批量调整抽象类
    /// </summary>
    public abstract class AbstractBatchAdjust : AbstractAlgorithmStrategy
    {
        /// <summary>
        /// 计划订单行物料
        /// </summary>
        public MrpCalcBillView.MaterialData MaterialDataView { get; set; }

        /// <summary>
        /// Backing field rather than an auto-property so it can be passed by ref to
        /// GetMinPoQtyByPlanDim.
        /// </summary>
        private decimal _minPoQty;

        /// <summary>
        /// 最小批量
        /// </summary>
        public decimal MinPoQty
        {
            get { return this._minPoQty; }
        }

        /// <summary>
        /// Backing field, passed by ref together with _minPoQty.
        /// </summary>
        private decimal _increaseQty;

        /// <summary>
        /// 增量
        /// </summary>
        public decimal IncreaseQty
        {
            get { return this._increaseQty; }
        }

        /// <summary>
        /// OnExecuteSubLogicUnit
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            // The first demand row's material is the fallback when a planned order's supply
            // material is missing from the global material cache; First throws if
            // MrpDemandContextRows is empty.
            var materialDataEntity = this.MrpDemandContextRows.First().MaterialDataEntity;
            foreach (var i in this.MrpDemandContextRows.SelectMany(o => o.MrpNetDemandContextList))
            {
                var planOrderRow = (MrpPlanOrderBillView)i.MrpPlanOrder;
                var materialDataEntior = this.MrpGlobalDataContext.MaterialDataObject(planOrderRow.SupplyMaterialId_Id);
                this.MaterialDataView = (MrpCalcBillView.MaterialData)materialDataEntior;
                // A null lookup result switches MaterialDataView to the first demand row's
                // material.
                if (materialDataEntior == null)
                {
                    this.MaterialDataView = (MrpCalcBillView.MaterialData)materialDataEntity;
                }

                // Only materials with CsdOrderStrategy set get batch adjustment; the others keep
                // their planned quantities.
                if (!this.MaterialDataView.CsdOrderStrategy)
                {
                    continue;
                }

                // Both values are reset before each row, so a row whose lookup leaves them
                // untouched gets zero instead of the previous row's values.
                this._minPoQty = Decimal.Zero;
                this._increaseQty = Decimal.Zero;

                //获取最小批量和增量 取计划维度的  
                MrpNetCalcUtil.GetMinPoQtyByPlanDim(this.MaterialDataView, i, this.MrpDemandDimContext, this.ExtendServiceProvider, ref this._minPoQty, ref this._increaseQty);

                BatchAdjust(i);
            }
        }

        private void BatchAdjust(MrpNetDemandContext demandContextRow)
        {
            var planOrderRow = (MrpPlanOrderBillView)demandContextRow.MrpPlanOrder;

            // Orders already marked with the error strategy attribute keep their quantities.
            if (planOrderRow.HasExtendAttribute(PLN_MrpModel.Enu_MrpPlanOrderControl.ErrorStrategy))
            {
                return;
            }

            this.CalcPlanOrderQty(demandContextRow, planOrderRow);
        }

        /// <summary>
        /// CalcPlanOrderQty
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="planOrderDataView"></param>
        protected virtual void CalcPlanOrderQty(MrpNetDemandContext demandContextRow, MrpPlanOrderBillView planOrderDataView)
        {
        }
    }
}
