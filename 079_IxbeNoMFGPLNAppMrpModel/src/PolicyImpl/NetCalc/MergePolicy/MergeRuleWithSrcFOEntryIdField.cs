/*
 * Merge rule that gives a demand the source key of its reserve link rows when those rows all share
 * one key whose source form is PLN_FORECAST. It keys on FSRCFORMID, FSRCINTERID and FSRCENTRYID,
 * so rows are told apart down to the source entry. Any other demand falls back to the grouping in
 * MergeRuleWithGroupBase.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy
{
    public class MergeRuleWithSrcFOEntryIdField:MergeRuleWithGroupBase
    {
        /// <summary>
        /// GetDemandDataGroupKey compares the key's first value with a form ID, and FSRCFORMID is
        /// the first field listed here.
        /// </summary>
        protected override void OnInitialize()
        {
            //源单商品分录ID联动合并策略用到DemandSourceInfoComparer属性
            DemandSourceInfoComparer = new DynamicObjectGroupKey(new string[] {  "FSRCFORMID", "FSRCINTERID", "FSRCENTRYID" }, this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo, "FBillHead");
        }

        protected override bool BeforeExecuteDataPolicy()
        {
            // Runs when the material's order policy equals the LOT value of Enu_OrderStrategy,
            // formatted with "D" as its numeric string, or when IsMrpComBill is false; returns
            // false otherwise.
            return this.MaterialRowView.OrderPolicy == IxbeNo.Core.MFG.EnumConst.Enums.Enu_OrderStrategy.LOT.ToString("D") || !this.MaterialRowView.IsMrpComBill;
        }

        /// <summary>
        /// 获取合并组定义的维度
        /// </summary>
        protected override DynamicObjectGroupKey.Key GetDemandDataGroupKey(MrpNetDemandContext demandRow, IEnumerable<MrpNetDemandContext> lstDemandRows)
        {
            //子件存在来至MRP产生的非预测需求，走基类
            List<IGrouping<DynamicObjectGroupKey.Key, DynamicObject>> orderKeyGrps = demandRow.OwnerDemandContext.MrpRelationLinkDataList
                .Select(o => o.ReserveLinkDataEntity).Where(o => !string.IsNullOrWhiteSpace(((MrpReserveLinkView)o).SrcFormID_Id))
                .GroupBy(o => DemandSourceInfoComparer.GetKey(o)).ToList(); //根据源单信息分组
            // There must be exactly one distinct key. Link rows that all point at one PLN_FORECAST
            // entry yield that key, while rows from two entries give two keys and fall through to
            // the base. Rows with a blank SrcFormID_Id are dropped before grouping and do not
            // count.
            if (orderKeyGrps.Count == 1 && (string)orderKeyGrps.First().Key.Values[0] == "PLN_FORECAST")
            {
                return orderKeyGrps.First().Key;
            }
            return base.GetDemandDataGroupKey(demandRow, lstDemandRows);
        }
    }
}
