/*
 * Drives the edit form of an inter-organization allocation plan bill, keeping the MTO number,
 * supply organization and supply material consistent with the chosen material and demand
 * organization. At initialization it registers three rules on the bill head. A material change
 * locks or clears the MTO number and picks a default supply organization. A change to either the
 * supply organization or the material recomputes the supply material. The lookup dialog and
 * typed-number entry both filter demand organization, BOM and supply organization with SQL-style
 * strings, where "1=0" matches no rows, and a BOM lookup only proceeds once material, supply
 * organization and supply material are all set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 组织间调拨计划单据插件
    /// </summary>
    [Description("组织间调拨计划单据插件")]
    public class ROAllocationPlanEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 锁定追溯号规则的触发事件
        /// </summary>
        private const RaiseEventType MtoNoRuleEventTypes = (RaiseEventType)127;

        /// <summary>
        /// 物料全局共享的控制策略
        /// </summary>
        private const Enu_BaseDataStrategyType GlobalShareStrategyType = (Enu_BaseDataStrategyType)1;

        /// <summary>
        /// Base initialization runs first, then the rules are added; the supply-material rule
        /// listens on both FSupplyOrgId and FMaterialId, so it reruns whenever either changes.
        /// </summary>
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // 设置FMtoNo不可编辑性
            View.RuleContainer.AddPluginRule("FBillHead", MtoNoRuleEventTypes,
                LockChildMtoNo,
                new string[] { "FMaterialId" });

            // 设置供应组织默认值
            View.RuleContainer.AddPluginRule(
                "FBillHead",
                RaiseEventType.ValueChanged,
                SetSupplyOrgDefault,
                new string[] { "FMaterialId" });

            // 供应组织更改或者物料更改的时候，刷新供应物料
            View.RuleContainer.AddPluginRule(
                "FBillHead",
                RaiseEventType.ValueChanged,
                this.SetSupplyMaterialId,
                new string[] { "FSupplyOrgId", "FMaterialId" });
        }

        /// <summary>
        /// Setting e.Cancel stops the lookup dialog from opening, so each failed check below leaves
        /// the user with only the error message.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // 获取需求组织
            long demandOrgId = MFGBillUtil.GetValue<long>(View.Model, "FDemandOrgId");

            // The demand organization read above is only used by the supply-organization case; any
            // other field key leaves the base filter untouched.
            switch (e.BaseDataField.Key)
            {
                // 需求组织
                case "FDemandOrgId":
                    // 设置需求组织过滤条件
                    e.ListFilterParameter.Filter = this.GetDemandOrgFilter();
                    break;
                // BOMs are searched against the supply organization's material, not the bill's
                // material, so all three values must be present and are checked in this order.
                case "FBomId":
                    // 校验物料
                    long mtrlId = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId");
                    if (mtrlId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 校验供应组织
                    long supOrgId = MFGBillUtil.GetValue<long>(View.Model, "FSupplyOrgId");
                    if (supOrgId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 校验供应物料
                    long supMtrlId = MFGBillUtil.GetValue<long>(View.Model, "FSupplyMaterialId");
                    // FSupplyMaterialId is zero when SetSupplyMaterialId found no counterpart of
                    // the material in the supply organization, or when material or supply
                    // organization is empty.
                    if (supMtrlId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 设置物料清单过滤条件
                    e.ListFilterParameter.Filter = this.GetBomFilter(supMtrlId);
                    break;
                // 供应组织
                case "FSupplyOrgId": {
                    // 校验物料
                    long forMtrlId = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId");
                    if (forMtrlId == 0) {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Cancel = true;
                        return;
                    }
                    // 设置供应组织过滤条件
                    e.ListFilterParameter.Filter = this.GetSupplyOrgFilter(demandOrgId, forMtrlId);
                }
                // Supply-organization candidates depend on the material, so without one the dialog
                // is cancelled instead of showing an unfiltered list.
                break;
            }
        }

        /// <summary>
        /// Mirrors BeforeF7Select for values typed by number; instead of cancelling, every failed
        /// check sets the filter "1=0" so the typed number resolves to nothing.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // 获取需求组织
            long demandOrgId = MFGBillUtil.GetValue<long>(View.Model, "FDemandOrgId");

            switch (e.BaseDataField.Key)
            {
                case "FDemandOrgId":
                    // 设置需求组织过滤条件
                    e.Filter = this.GetDemandOrgFilter();
                    break;
                case "FBomId":
                    // 校验物料
                    long mtrlId = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId");
                    if (mtrlId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Filter = "1=0";
                        return;
                    }
                    // 校验供应组织
                    long supOrgId = MFGBillUtil.GetValue<long>(View.Model, "FSupplyOrgId");
                    if (supOrgId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG), "");
                        e.Filter = "1=0";
                        return;
                    }
                    // 校验供应物料
                    long supMtrlId = MFGBillUtil.GetValue<long>(View.Model, "FSupplyMaterialId");
                    if (supMtrlId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", SubSystemType.MFG), "");
                        e.Filter = "1=0";
                        return;
                    }
                    // 设置物料清单过滤条件
                    e.Filter = this.GetBomFilter(supMtrlId);
                    break;
                case "FSupplyOrgId": {
                    // 校验物料
                    long forMtrlId = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId");
                    if (forMtrlId == 0) {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", SubSystemType.MFG), "");
                        e.Filter = "1=0";
                        return;
                    }
                    // 设置供应组织过滤条件
                    e.Filter = this.GetSupplyOrgFilter(demandOrgId, forMtrlId);
                }
                break;
            }
        }

        #region 过滤信息

        /// <summary>
        /// 获取供应组织的过滤信息
        /// </summary>
        /// <param name="demandOrgId">需求组织内码</param>
        /// <param name="demandMtrlId">需求物料内码</param>
        /// <returns>供应组织过滤</returns>
        private string GetSupplyOrgFilter(long demandOrgId, long demandMtrlId)
        {
            // 供应组织过滤条件
            string result = "1=0";

            // 获取主物料包含哪些组织
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.Context, demandMtrlId);

            // 主干组织 ： 计划上级 + 计划下级 + 需求组织
            List<long> planOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true);

            // The planning relation is queried twice, with true and with false, and both results
            // plus the demand organization form the candidate set. Example: true gives {10}, false
            // gives {20, 30}, demand org 5, material orgs {5, 20}, non-global material: candidates
            // {10, 20, 30, 5} narrow to {20}, giving "FOrgId in (20)".
            List<long> downLevelOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, false);
            planOrgs.AddRange(downLevelOrgs);

            // 加入需求组织本身
            planOrgs.Add(demandOrgId);

            // 获取最终的供应组织
            List<long> supOrgs = new List<long>();
            // The strategy is read from the lookup metadata of the material field, so it is the
            // same for every material chosen on this form.
            var mtrlField = this.View.BusinessInfo.GetField("FMaterialId") as BaseDataField;

            // 物料非全局，则取计划体系组织和物料所属组织的交集
            if (mtrlField.LookUpObject.StrategyType != GlobalShareStrategyType)
            {
                // Distinct removes organizations returned by both relation calls; the demand
                // organization is removed again here, so it never appears as a supply
                // organization.
                supOrgs = planOrgs.Distinct().Where(e => mtrlOrgIds.Contains(e)).Except(new long[] { demandOrgId }).ToList();
            }
            else
            {
                // 物料全局就是归属计划体系中的所有组织
                supOrgs = planOrgs.Distinct().Except(new long[] { demandOrgId }).ToList();
            }

            // 供应组织过滤条件
            if (supOrgs.Count > 0)
            {
                // An empty result keeps "1=0", hiding every organization rather than showing all
                // of them.
                result = string.Format("FOrgId in ({0})", string.Join<long>(",", supOrgs));
            }

            // 返回供应组织的过滤条件
            return result;
        }

        /// <summary>
        /// 获取BOM的过滤信息
        /// </summary>
        /// <param name="mtrlId">主物料内码</param>
        /// <returns>BOM的过滤信息</returns>
        private string GetBomFilter(long mtrlId)
        {
            string filter = "1=0";
            // Restricts BOMs to category '1' whose material id equals the id passed in, which
            // callers supply as the supply material.
            filter = string.Format(" FBOMCATEGORY='1' AND FMATERIALID={0} ", mtrlId);
            return filter;
        }

        /// <summary>
        /// 获取需求组织的过滤信息
        /// </summary>
        /// <returns>需求组织过滤信息</returns>
        private string GetDemandOrgFilter()
        {
            string filter = "1=0";

            // 职能101的组织
            long[] orgIds = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, "101");

            // 职能104的组织
            long[] orgIds2 = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, "104");

            // 职能103的组织
            long[] orgIds3 = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, "103");

            // Union already drops duplicates, so Distinct does not change the result. Example: {1,
            // 2}, {2, 3} and {} give "FORGID IN (1,2,3)"; if all three are empty the filter stays
            // "1=0".
            IEnumerable<long> showOrgIDs = orgIds.Union(orgIds2).Union(orgIds3).Distinct();

            // 设置过滤条件
            if (showOrgIDs.Count() > 0)
            {
                filter = string.Format("FORGID IN ({0})", string.Join(",", showOrgIDs));
            }
            return filter;
        }
        #endregion

        #region 单据字段设置

        /// <summary>
        /// 锁定子项物料追溯号非编辑
        /// </summary>
        /// <param name="dynamicObject">主动态对象</param>
        private void LockChildMtoNo(DynamicObject dynamicObject, object @dynamic)
        {
            // Despite its name, isHidden is passed as the enabled flag, so FMtoNo becomes editable
            // only when the material's manufacture policy has PlanMode "1" or "2"; in every other
            // path it is cleared and disabled.
            bool isHidden = false;
            DynamicObject dataEntity = dynamicObject;
            // The rule is registered on FBillHead, so the incoming object is the head entity and
            // is wrapped in the typed bill view to read the material.
            RequirementOrderBillView curBillView = (RequirementOrderBillView)dataEntity;
            // With no material the MTO number is cleared and disabled under the "MfgPolicy" lock
            // key, the same key used on every path so they override one another.
            if (curBillView.MaterialId_Id == 0)
            {
                this.Model.SetValue("FMtoNo", string.Empty);
                this.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", isHidden);
                return;
            }

            // Only the first plan entry of the material is consulted for its manufacture policy.
            long mfgPolicyId = curBillView.MaterialId.MaterialPlanList.FirstOrDefault().MfgPolicyId_Id;
            if (mfgPolicyId == 0)
            {
                this.Model.SetValue("FMtoNo", string.Empty);
                this.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", isHidden);
                return;
            }

            // The policy record is fetched through its form metadata so LoadFromCache can build
            // the right object type for the id.
            FormMetadata mfgMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_MANUFACTUREPOLICY", true);

            Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType objectType = mfgMetadata.BusinessInfo.GetDynamicObjectType();
            DynamicObject mfgPlanningMode = BusinessDataServiceHelper.LoadFromCache(base.Context, new object[] { mfgPolicyId }, objectType).FirstOrDefault();

            MfgPolicyView entity = (MfgPolicyView)mfgPlanningMode;
            // PlanMode is compared as a string against "1" and "2".
            isHidden = entity.PlanMode.Equals("1") || entity.PlanMode.Equals("2");
            if (!isHidden)
            {
                // 清空追溯号
                this.Model.SetValue("FMtoNo", string.Empty);
            }

            this.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", isHidden);
        }

        /// <summary>
        /// 设置供应物料
        /// </summary>
        /// <param name="dataEntityInfo">数据</param>
        /// <param name="dynamic">内容</param>
        private void SetSupplyMaterialId(DynamicObject dataEntityInfo, object dynamic)
        {
            // 供应物料内码
            long suppleMtrlId = 0;
            // Ids are read straight from the head entity, so this runs correctly whichever of the
            // two listened fields changed.
            long mtrlId = Convert.ToInt64(dataEntityInfo["MaterialId_Id"]);
            long suppleOrg = Convert.ToInt64(dataEntityInfo["SupplyOrgId_Id"]);
            // When either id is zero the supply material is set to 0, which later makes BOM
            // lookups fail with the "no matching material" message.
            if (mtrlId != 0 && suppleOrg != 0)
            {
                suppleMtrlId = PlanOrderServiceHelper.GetMtrl(this.Context, suppleOrg, mtrlId);
            }

            // 设置供应物料
            this.Model.SetValue("FSupplyMaterialId", suppleMtrlId);
        }

        /// <summary>
        /// 设置供应组织默认值
        /// </summary>
        /// <param name="dataEntityInfo">数据</param>
        /// <param name="dynamic">内容</param>
        private void SetSupplyOrgDefault(DynamicObject dataEntityInfo, object dynamic)
        {
            // 无需求物料时，直接供应组织置空
            if (!(dataEntityInfo["MaterialId"] is DynamicObject mtrl))
            {
                // No material means no basis for a default, so the supply organization is cleared.
                this.Model.SetValue("FSupplyOrgId", 0);
                return;
            }

            // 需求组织
            long demandOrg = Convert.ToInt64(dataEntityInfo["DemandOrgId_Id"]);

            // 取物料计划信息中的供应来源
            long supplyOrg = Convert.ToInt64((mtrl["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault()["SupplySourceId_Id"]);

            // 获取主物料所属的所有组织
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.Context, Convert.ToInt64(mtrl["Id"]));

            // 有供应来源时，取供应关系中供应比例最高且不是需求组织的供应组织
            var mtrlField = this.View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
            // orgId stays 0, clearing the supply organization, unless a usable supply relation
            // yields a candidate below.
            long orgId = 0;
            // The supply source id from the material's first plan entry is used as the key of a
            // PLN_SUPPLYMANAGER record.
            if (supplyOrg != 0)
            {
                // 供应关系元数据
                FormMetadata supplyRelationMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_SUPPLYMANAGER", true);
                var objectType = supplyRelationMetadata.BusinessInfo.GetDynamicObjectType();
                DynamicObject supplyRelationDataEntity = BusinessDataServiceHelper.LoadFromCache(base.Context, new object[] { supplyOrg }, objectType).FirstOrDefault();
                // The record is used only when DocumentStatus is "C" and ForbidStatus is "A";
                // otherwise the supply organization is cleared.
                if (supplyRelationDataEntity["DocumentStatus"].ToString().Equals("C")
                    && supplyRelationDataEntity["ForbidStatus"].ToString().Equals("A"))
                {
                    var entries = supplyRelationDataEntity["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
                    decimal defaultRate = 0;
                    // Keeps the entry with the highest rate, skipping the demand organization; the
                    // strict comparison keeps the first of equal rates and never picks a rate of
                    // zero or below. Example: (5, 60), (7, 30), (8, 30) with demand org 5 gives 7.
                    foreach (var item in entries)
                    {
                        long orgidValue = Convert.ToInt64(item["SupplyOrgId_Id"]);
                        decimal rate = Convert.ToDecimal(item["FSUPRate"]);

                        if (rate > defaultRate && orgidValue != demandOrg)
                        {
                            orgId = orgidValue;
                            defaultRate = rate;
                        }
                    }

                    // 不在添加了物料的组织清单中时，供应组织为空
                    if (mtrlField.LookUpObject.StrategyType != GlobalShareStrategyType && !mtrlOrgIds.Contains(orgId))
                    {
                        // For a non-global material the winner must also be among the
                        // organizations the material belongs to, matching the rule in
                        // GetSupplyOrgFilter.
                        orgId = 0;
                    }
                }
            }

            // 设置供应组织
            this.Model.SetValue("FSupplyOrgId", orgId);
        }
        #endregion
    }
}
