/*
 * Merge rule that gives a demand the source key of its reserve link rows when they all share one
 * key whose first value is SAL_SaleOrder. It sets no DemandSourceInfoComparer of its own, so it
 * groups with the comparer inherited from MergeRuleWithGroupBase.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    public class MergeRuleWithSrcSOInterIdField:MergeRuleWithGroupBase
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            // Runs for the LOT order policy or when IsMrpComBill is false.
            return this.MaterialRowView.OrderPolicy == IxbeNo.Core.MFG.EnumConst.Enums.Enu_OrderStrategy.LOT.ToString("D") || !this.MaterialRowView.IsMrpComBill;
        }

        /// <summary>
        /// 获取合并组定义的维度
        /// </summary>
        protected override DynamicObjectGroupKey.Key GetDemandDataGroupKey(MrpNetDemandContext demandRow, IEnumerable<MrpNetDemandContext> lstDemandRows)
        {
            List<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> orderKeyGrps = demandRow.OwnerDemandContext.MrpRelationLinkDataList
                .Select(o => o.ReserveLinkDataEntity).Where(o => !string.IsNullOrWhiteSpace(((MrpReserveLinkView)o).SrcFormID_Id))
                .GroupBy(o => DemandSourceInfoComparer.GetKey(o)).ToList(); //根据源单信息分组
            // Only one distinct key qualifies. More than one key, or no link row with a
            // SrcFormID_Id, sends the demand to the base grouping.
            if (orderKeyGrps.Count == 1 && (string)orderKeyGrps.First().Key.Values[0] == "SAL_SaleOrder")
            {
                return orderKeyGrps.First().Key;
            }
            return base.GetDemandDataGroupKey(demandRow, lstDemandRows);
        }

        /// <summary>
        /// Adds nothing beyond the base step.
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            base.AfterExecuteDataPolicy();
        }
    }
}
