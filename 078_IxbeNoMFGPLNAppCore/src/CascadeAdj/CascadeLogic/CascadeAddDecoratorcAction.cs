/*
 * Selects the adjustment rows that increase quantity and supplies the cascade actions that carry
 * the increase to related bills. GetBillAdjustRow keeps only rows whose adjusted base quantity
 * exceeds the current base quantity. GetCascateUpdateAction builds a fixed list of sixteen edit
 * and change-bill actions and gives each one the same operation option. The subtraction decorator
 * uses the complementary test and the same sixteen actions in a different order, so each row is
 * handled by exactly one of the two.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.Contracts.PLN;
using System.Collections.Generic;
namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class CascadeAddDecoratorcAction : AbsCascadeDecoratorcAction
    {
        public CascadeAddDecoratorcAction(Context ctx) : base(ctx)
        {
        }
        /// <summary>
        /// 获取添加调整行
        /// </summary>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            var result = new List<DynamicObject>();

            // Empty input returns an empty list before any row is read.
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return result;
            }


            foreach (var entryrow in adjEntryData)
            {
                // Missing quantities read as 0, so a row lacking both values is not selected here.
                decimal ABaseAdjustQty = entryrow.GetDynamicValue<decimal>("ABaseAdjustQty", 0);

                // Strictly greater only: base 10 adjusted to 12 is selected, while 10 to 10 or 10
                // to 8 goes to the subtraction decorator instead.
                decimal ABaseQty = entryrow.GetDynamicValue<decimal>("ABaseQty", 0);

                // 调整数量大于被调整的数量
                if (ABaseAdjustQty > ABaseQty)
                {
                    //增余
                    result.Add(entryrow);
                }

            }

            return result;
        }

        /// <summary>
        /// 获取级联调整单
        /// </summary>
        protected override List<AbstractCascadeAdjustAction> GetCascateUpdateAction(Context ctx, OperateOption option)
        {
            // Order starts with the forecast edit and the sales order change. It moves through
            // production and subcontract change and edit actions, planned orders and requirements,
            // and ends with the purchase requisition, purchase order edit and purchase order
            // change.
            var rr = new List<AbstractCascadeAdjustAction>();

            AbstractCascadeAdjustAction FOEdit = new FOEditAction(ctx);
            rr.Add(FOEdit);

            // Change-bill actions are given the change form id they work on; edit actions take
            // only the context here.
            AbstractCascadeAdjustAction SOAdjust = new SOAdjustAction(ctx, "SAL_SaleOrderChange");
            rr.Add(SOAdjust);

            AbstractCascadeAdjustAction MOAdjust = new MOAdjustAction(ctx, "PRD_MOChange");
            rr.Add(MOAdjust);

            AbstractCascadeAdjustAction SUBAdjust = new SubReqOrderAdjustAction(ctx, "SUB_ReqChange");
            rr.Add(SUBAdjust);

            AbstractCascadeAdjustAction PPBomAdjust = new PPBOMAdjustAction(ctx, "PRD_PPBOMChange");
            rr.Add(PPBomAdjust);

            AbstractCascadeAdjustAction SubPPBomAdjust = new SubPPBOMAdjustAction(ctx, "SUB_PPBOMChange");
            rr.Add(SubPPBomAdjust);

            AbstractCascadeAdjustAction MOEdit = new MOEditViewAction(ctx);
            rr.Add(MOEdit);

            AbstractCascadeAdjustAction subMOEdit = new SubReqOrderEditViewAction(ctx);
            rr.Add(subMOEdit);

            AbstractCascadeAdjustAction PlanOrderEdit = new PlanOrderEditAction(ctx);
            rr.Add(PlanOrderEdit);

            AbstractCascadeAdjustAction PlBomEdit = new PLBomEditAction(ctx);
            rr.Add(PlBomEdit);

            AbstractCascadeAdjustAction RequirementOrder = new RequirementOrderEditAction(ctx);
            rr.Add(RequirementOrder);

            AbstractCascadeAdjustAction PPBomEdit = new PPBOMEditAction(ctx);
            rr.Add(PPBomEdit);
            AbstractCascadeAdjustAction PPSubBomEdit = new SubPPBOMEditAction(ctx);
            rr.Add(PPSubBomEdit);

            AbstractCascadeAdjustAction PurReqEdit = new PurReqEditViewAction(ctx);
            rr.Add(PurReqEdit);

          

            AbstractCascadeAdjustAction PoEdit = new POEditViewAction(ctx);
            rr.Add(PoEdit);

            AbstractCascadeAdjustAction POAdjust = new POAdjustAction(ctx, "PUR_POChange");
            rr.Add(POAdjust);

            // Every action gets the same option instance before the list is returned.
            rr.ForEach(p =>
            {
                p.SetBizOperateOption(option);
            });
            return rr;

        }
    }
}
