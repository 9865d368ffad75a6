/*
 * Builds, once per computation, a map from each demand row's relation key to the supply
 * organizations that may serve it and their rates, and stores it in
 * Option.DemandRelationSupplyOrgs. For each row in computeDemand the org set is picked in priority
 * order: the row's own SupplyOrgId (type A), else the SupplyManager entries of the material's
 * MaterialRegion row (type B), else every distinct SupplyOrgId in orgRegion (type C). When several
 * rows share a key, the first rule built is kept. It runs only while the option map is still
 * empty, so a map filled earlier is left as it is.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy
{
    public class GetSupplyOrgsPolicy : AbstractBuildSchedulePolicy
    {
        
        /// <summary>
        /// Both early exits leave Option.DemandRelationSupplyOrgs untouched, and the map is
        /// assigned only after the loop, so a partial result is never published.
        /// </summary>
        public override void Run()
        {
            // 1、如果已存在需求关系供应组织，则退出
            if (!ListUtils.IsEmpty(Option.DemandRelationSupplyOrgs))
            {
                return;
            }
            Dictionary<string, MPSSchSupOrgParam> supOrgParams = new Dictionary<string, MPSSchSupOrgParam>();
            // 1、取得本次运算的需求数据
            if(ListUtils.IsEmpty(computeDemand))
            {
                return;
            }
            foreach (var item in computeDemand)
            {
                // A value of 0 or below means the row carries no supply org, so the material or
                // general lookup is used instead.
                long supplyOrgId = item.GetDynamicValue<long>("SupplyOrgId_Id");
                long materialId = item.GetDynamicValue<long>("RelationMaterialId_Id");
                //当前行构造的 Key 需要提前，区域维护的物料供应关系主要是用于前端编排界面的页签显示
                string key = $"{item.GetDynamicValue<string>("RelationFormId_Id")}_{item.GetDynamicValue<string>("RelationInterId")}_{item.GetDynamicValue<string>("RelationEntryId")}";//需求与供应组织的关系Key
                //供应组织类型，供应组织ID集合，供应组织供应比例集合
                
                //Tuple<组织Id,供应组织是否可用，需求组织已计算完工可采用比例，需求组织已计算完工可生产比例，需求组织已计算完工可委外比例>
                Dictionary<long, Tuple<decimal, decimal, decimal, decimal>> orgSupplyRates = new Dictionary<long, Tuple<decimal, decimal, decimal, decimal>>();
                var rule = new MPSSchSupOrgParam();
                if (supplyOrgId > 0)
                {
                    rule.SupOrgType = "A";//供应组织ID存在：界面输入
                    // Tuple positions follow the type B entries (FSUPRate, PRDRate, PurRate,
                    // SubRate), so an org entered on the row gets (1,1,0,0).
                    orgSupplyRates.Add(supplyOrgId,new Tuple<decimal, decimal, decimal, decimal>(1,1,0,0));//供应组织是否可用:缺省启用
                    rule.OrgSupplyRate = orgSupplyRates;
                }
                else//供应组织ID为空：取物料需求关系表-物料供应关系表-通用供应组织
                {
                    // Only the first MaterialRegion row whose MaterialId equals the row's
                    // RelationMaterialId is consulted.
                    var materialRegions = MaterialRegion.Where(x=> x.GetDynamicValue<long>("MaterialId") == materialId).FirstOrDefault();//需求物料Id
                    if (!ObjectUtils.IsNullOrEmpty(materialRegions.GetDynamicValue<DynamicObject>("SupplyManager")))
                    {
                        var supplyEntrys = materialRegions.GetDynamicValue<DynamicObject>("SupplyManager").GetDynamicValue<DynamicObjectCollection>("SUPPLYMANAGEENTRY").ToList();
                        // The type is set before the loop, so it stays B even when every entry is
                        // skipped below.
                        rule.SupOrgType = "B";//存在物料供应查询界面
                        foreach (var supplyEntry in supplyEntrys)//物料供应关系表
                        {
                            decimal good = supplyEntry.GetDynamicValue<decimal>("FSUPRate");
                            decimal prd = supplyEntry.GetDynamicValue<decimal>("PRDRate");
                            decimal pur = supplyEntry.GetDynamicValue<decimal>("PurRate");
                            decimal sub = supplyEntry.GetDynamicValue<decimal>("SubRate");
                            long SupplyOrgId = supplyEntry.GetDynamicValue<long>("SupplyOrgId_Id");
                            // Entries with SupplyOrgId 0 or below add nothing.
                            if (SupplyOrgId > 0)
                            {
                                // Dictionary.Add throws if the same SupplyOrgId appears in two
                                // entries of one list.
                                rule.OrgSupplyRate.Add(SupplyOrgId, new Tuple<decimal, decimal, decimal, decimal>(good, prd, pur, sub));//供应组织是否可用；需求组织已计算完工可采用；需求组织已计算完工可生产比例
                            }
                        }
                    }
                    else//存在不存在物料供应关系表，查询通用供应组织
                    {
                        // Distinct keeps the Add below from hitting a duplicate key when orgRegion
                        // lists an org more than once; each general org gets (1,1,0,0).
                        List<long> supplyOrgIds = orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToList();
                        rule.SupOrgType = "C";//通用供应组织
                        foreach (long generalSupplyOrgId in supplyOrgIds)
                        {
                            rule.OrgSupplyRate.Add(generalSupplyOrgId, new Tuple<decimal, decimal, decimal, decimal>(1, 1, 0, 0));
                        }
                    }
                }
                // The key is form_inter_entry, so two rows that both give PLN_FORECAST_100_5 keep
                // only the first row's orgs.
                if (!ObjectUtils.IsNullOrEmpty(rule) && !supOrgParams.Keys.Contains(key))
                {
                    supOrgParams.Add(key, rule);
                }
            }
            this.Option.DemandRelationSupplyOrgs = supOrgParams;
            this.WriteProgressData($"按计算单据获取需求组织下的供应组织范围以及供应比例一共{Option.DemandRelationSupplyOrgs.Count}条记录.");
        }
    }
}
