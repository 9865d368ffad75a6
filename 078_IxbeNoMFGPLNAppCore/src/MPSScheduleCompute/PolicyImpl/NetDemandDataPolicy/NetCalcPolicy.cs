/*
 * Standard net-demand policy. OnSortComputeDatas reorders the demand collection in place by
 * priority, date and demand type. OnMappingSupplyDatas filters one demand's candidate supplies by
 * organization, planning-relevant auxiliary properties, MtoNo and BOM, then orders the matches by
 * supply date and priority. The private helpers treat a property that does not affect planning as
 * always matching.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.NetDemandDataPolicy
{
    /// <summary>
    /// 常规净需求计算策略
    /// </summary>
    public class NetCalcPolicy : AbstractMPSNetCalcPolicy
    {
        public override void OnSortComputeDatas(DynamicObjectCollection computeDatas)
        {
            List<DynamicObject> computeDatasList = new List<DynamicObject>();
            // Rows are ordered by higher Priority first, then by earlier DemandDate, then by lower
            // DemandTypePriority; for example, Priority 2 comes before 1, and equal priorities
            // fall back to date.
            computeDatasList =
                computeDatas.OrderByDescending(x => x.GetDynamicValue<long>("Priority"))
                .ThenBy(x => x.GetDynamicValue<DateTime>("DemandDate"))
                .ThenBy(x => x.GetDynamicValue<long>("DemandTypePriority"))
                .ToList();
            // ToList has already materialized the order before Clear, so re-adding updates the
            // caller's own collection instead of emptying the source.
            computeDatas.Clear();
            computeDatasList.ForEach(computeDatas.Add);
        }
        public override List<DynamicObject> OnMappingSupplyDatas(DynamicObject computeData, List<DynamicObject> supplyDatas)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            DynamicObject tgtMaterial = computeData.GetDynamicValue<DynamicObject>("RelationMaterialId");
            // A demand without a material object matches no supply.
            if (tgtMaterial == null) return result;
            long tgtMaterialId = computeData.GetDynamicValue<long>("RelationMaterialId_Id");
            long tgtOrgId = tgtMaterial.GetDynamicValue<long>("UseOrgId_Id");
            DynamicObjectCollection tgtInvPtys = tgtMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
            // MtoNo is compared only when inventory property 10006 is both enabled and affecting
            // planning.
            var tgtIsmtoVal = tgtInvPtys.Any(x => x.GetDynamicValue<long>("InvPtyId_Id") == 10006L
                && x.GetDynamicValue<bool>("IsEnable") && x.GetDynamicValue<bool>("IsAffectPlan"));
            // BOM is compared only when inventory property 10003 is both enabled and affecting
            // planning.
            var tgtIsBOMVal = tgtInvPtys.Any(x => x.GetDynamicValue<long>("InvPtyId_Id") == 10003L
                && x.GetDynamicValue<bool>("IsEnable") && x.GetDynamicValue<bool>("IsAffectPlan"));
            DynamicObjectCollection tgtMaterialAuxPtys = tgtMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialAuxPty");
            // Only the auxiliary properties that are enabled and affect planning are compared. An
            // ID without an entry in Option.AuxPropFieldPropertys is dropped and ignored.
            List<long> affectPlanPropertyIds = tgtMaterialAuxPtys.Where(x => x.GetDynamicValue<bool>("IsEnable1") && x.GetDynamicValue<bool>("IsAffectPlan")).Select(x => x.GetDynamicValue<long>("AuxPropertyId_Id")).ToList();
            List<DynamicProperty> affectPlanFlex = new List<DynamicProperty>();
            foreach (long fid in affectPlanPropertyIds)
            {
                if (Option.AuxPropFieldPropertys.TryGetValue(fid, out DynamicProperty property))
                {
                    affectPlanFlex.Add(property);
                }
            }
            var tgtFlex = computeData.GetDynamicValue<DynamicObject>("AuxPtyId");
            var tgtMtoNo = computeData.GetDynamicValue<string>("MtoNo");
            var tgtBom = computeData.GetDynamicValue<DynamicObject>("BomId");
            long tgtSupplyOrgId = computeData.GetDynamicValue<long>("SupplyOrgId_Id");
            long tgtStockOrgId = computeData.GetDynamicValue<long>("StockInOrgId_Id");
            long tgtDemandOrgId = computeData.GetDynamicValue<long>("DemandOrgId_Id");
            bool isComValue = true;
            foreach (DynamicObject supply in supplyDatas)
            {
                isComValue = true;
                // When the demand has no supply org, a supply qualifies if its own supply and
                // stock-in orgs coincide, or if its stock-in org equals the demand's stock-in or
                // demand org. Example: the demand has stock-in 100 and demand org 200. A supply
                // with supply org 300 and stock-in 400 fails, while one with stock-in 200 passes.
                if (tgtSupplyOrgId == 0)
                {
                    isComValue = supply.GetDynamicValue<long>("SupplyOrgId_Id") == supply.GetDynamicValue<long>("StockInOrgId_Id")
                    || supply.GetDynamicValue<long>("StockInOrgId_Id") == tgtStockOrgId
                    || supply.GetDynamicValue<long>("StockInOrgId_Id") == tgtDemandOrgId;
                }
                else
                {
                    // When the demand has a supply org, the supply's stock-in org must equal the
                    // demand's stock-in, supply or demand org.
                    isComValue = supply.GetDynamicValue<long>("StockInOrgId_Id") == tgtStockOrgId
                    || supply.GetDynamicValue<long>("StockInOrgId_Id") == tgtSupplyOrgId
                    || supply.GetDynamicValue<long>("StockInOrgId_Id") == tgtDemandOrgId;
                }
                // The checks short-circuit, so aux, MTO and BOM are tested only after the
                // organization check passes.
                isComValue = isComValue && IsAuxPropMatch(
                    affectPlanFlex, tgtFlex
                    , supply.GetDynamicValue<DynamicObject>("AuxPropId"))
                    &&
                    IsMtoMatch(tgtIsmtoVal, tgtMtoNo, supply.GetDynamicValue<string>("MtoNo"))
                    && IsBOMMatch(tgtIsBOMVal, tgtBom, supply.GetDynamicValue<DynamicObject>("BomId"));
                if (isComValue)
                {
                    result.Add(supply);
                }
            }
            // Matches are ordered with the earliest SupplyDate first and ties broken by ascending
            // Priority.
            result = result
                .OrderBy(x => x.GetDynamicValue<DateTime>("SupplyDate"))
                .ThenBy(x => x.GetDynamicValue<int>("Priority"))
                .ToList();
            return result;
        }
        private bool IsAuxPropMatch(List<DynamicProperty> affectPlanFlex,
            DynamicObject srcValue, DynamicObject tgtValue)
        {
            bool returnResult = false;
            // Two missing aux values match, and exactly one missing means no match.
            if (srcValue == null && tgtValue == null)
                return true;
            if (srcValue != null && tgtValue != null)
            {
                returnResult = CompareAuxPtyValueByAffectPlan(affectPlanFlex, srcValue, tgtValue);
            }
            return returnResult;
        }
        private bool CompareAuxPtyValueByAffectPlan(List<DynamicProperty> affectPlanFlex, DynamicObject srcValue, DynamicObject tgtValue)
        {
            // Equal Ids match at once; otherwise every planning-relevant field must be equal, so
            // an empty affectPlanFlex makes any two aux values match.
            if (srcValue.GetDynamicValue<long>("Id") ==
                tgtValue.GetDynamicValue<long>("Id"))
                return true;
            foreach (DynamicProperty fieldit in affectPlanFlex)
            {
                if (!Equals(fieldit.GetValue(srcValue), fieldit.GetValue(tgtValue)))
                {
                    return false;
                }
            }
            return true;
        }
        private bool IsMtoMatch(bool IsMTOAffectPlan, string srcValue, string tgtValue)
        {
            if (!IsMTOAffectPlan)
                return true;
            // srcValue is the demand's MtoNo and tgtValue the supply's, so a supply with a blank
            // MtoNo serves any demand.
            if (tgtValue.IsNullOrEmptyOrWhiteSpace())
                return true;
            // The comparison trims and ignores case, so " ab " matches "AB".
            return (srcValue ?? string.Empty).Trim().EqualsIgnoreCase(tgtValue.Trim());
        }
        private bool IsBOMMatch(bool IsBOMAffectPlan, DynamicObject srcBom, DynamicObject tgtBom)
        {
            if (!IsBOMAffectPlan)
                return true;
            // When either BOM is missing, the two match only if both are missing.
            if (srcBom == null || tgtBom == null)
            {
                if (srcBom == null && tgtBom == null)
                    return true;
                return false;
            }
            // BOMs match on the same Id or on the same Number ignoring case.
            if ((srcBom.GetDynamicValue<long>("Id") == tgtBom.GetDynamicValue<long>("Id"))
                || srcBom.GetDynamicValue<string>("Number").EqualsIgnoreCase(tgtBom.GetDynamicValue<string>("Number")))
                return true;
            return false;
        }

        /// <summary>
        /// 净需求拆解
        /// </summary>
        /// <param name="computeData">毛需求</param>
        /// <param name="r">毛需求的保留量</param>
        /// <param name="supplyDatas">供应信息（包含可用量、直供的计划订单、授权供方单、授权客户预投放）</param>
        public override void OnSplitNetDemand(DynamicObject computeData, ReserveLinkView r, List<DynamicObject> supplyDatas)
        {

        }
    }
}
