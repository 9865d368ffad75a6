/*
 * Checks that the document type a plan order will be released into has document status "C" and
 * forbid status "A". If an order's first PLSubHead row names a ReleaseBillType, that type's
 * statuses are checked right away. If it names none, the order's Id and target form are gathered
 * so that one query over T_BAS_BILLTYPE can pick a fallback type, which is then checked the same
 * way. The fallback is the form's default type, replaced by any type set in the plan order user
 * parameters. Orders with no PLSubHead row are not checked.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
	public class TargetBillTypeValidValidator : AbstractValidator
	{
		public override void Validate(global::Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, ValidateContext validateContext, global::Kingdee.BOS.Context ctx)
		{
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            // These are the Ids of orders whose first sub-head row has no ReleaseBillType, and
            // only these are checked again in the second pass.
            List<long> pkIds = new List<long>();
            // A set is used, so many orders with the same target form add that form to the SQL
            // filter only once.
            HashSet<string> tgtFormIds = new HashSet<string>();

            foreach (var entity in dataEntities)
            {
                // 源单数据
                var srcBillInfo = entity.DataEntity.GetDynamicValue<DynamicObjectCollection>("PLSubHead").FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(srcBillInfo))
                {
                    var relBillTypeInfo = srcBillInfo.GetDynamicValue<DynamicObject>("ReleaseBillType");
                    if (!ObjectUtils.IsNullOrEmpty(relBillTypeInfo))
                    {
                        var documentStatus = relBillTypeInfo.GetDynamicValue<string>("DocumentStatus");
                        var forbidStatus = relBillTypeInfo.GetDynamicValue<string>("ForbidStatus");

                        // Both comparisons ignore case, and an error is raised if either status
                        // differs, so a type with status "C" but a forbid status other than "A"
                        // still fails.
                        if (!StringUtils.EqualsIgnoreCase(documentStatus, "C") 
                            || !StringUtils.EqualsIgnoreCase(forbidStatus, "A"))
                        {
                            var fpkId = entity.DataEntity.GetDynamicValue<string>("Id");
                            var billNo = entity.DataEntity.GetDynamicValue<string>("BillNo");
                            var message = string.Format(ResManager.LoadKDString("{0}投放的目标单据类型未审核或已禁用！", "0151515153517000020875", Kingdee.BOS.Resource.SubSystemType.PLN), billNo);

                            var error = new ValidationErrorInfo("FReleaseBillType", fpkId, entity.DataEntityIndex, entity.RowIndex, fpkId, message, billNo);
                            validateContext.AddError(entity, error);
                        }
                    }
                    else
                    {
                        // With no explicit release bill type, the order is queued for the
                        // fallback-type check below.
                        var pkId = entity.DataEntity.GetDynamicValue<long>("Id");
                        pkIds.Add(pkId);

                        var releaseType = entity.DataEntity.GetDynamicValue<string>("ReleaseType");
                        // Release type "3" targets PUR_Requisition and "2" targets
                        // SUB_SUBREQORDER. Every other value, including "1", "4" and unknown ones,
                        // adds PRD_MO. Each continue leaves the switch and moves to the next
                        // entity.
                        switch (releaseType)
                        {
                            case ("3"):
                                tgtFormIds.Add("PUR_Requisition");
                                continue;
                            case ("2"):
                                tgtFormIds.Add("SUB_SUBREQORDER");
                                continue;
                            default:
                                tgtFormIds.Add("PRD_MO");
                                continue;
                        }
                    }
                }
            }
            // The helper runs only when at least one order lacked an explicit type.
            if (!ListUtils.IsEmpty(tgtFormIds))
            {
                ValidaDefaultBillType(pkIds, tgtFormIds, dataEntities, validateContext);
            }
        }

        /// <summary>
        /// 校验默认业务类型
        /// </summary>
        /// <param name="pkIds"></param>
        /// <param name="tgtFormIds"></param>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        private void ValidaDefaultBillType(List<long> pkIds, 
            HashSet<string> tgtFormIds,
            global::Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, 
            ValidateContext validateContext) 
        {
            if (ListUtils.IsEmpty(tgtFormIds))
            {
                return;
            }
            // One form gives an equality filter, and several are joined. For example, {PRD_MO,
            // PUR_Requisition} becomes T0.FBILLFORMID IN('PRD_MO','PUR_Requisition') in set order.
            var billFormIds = tgtFormIds.Count == 1 ? 
                string.Format(" T0.FBILLFORMID='{0}' ", tgtFormIds.First())
                : string.Format(" T0.FBILLFORMID IN('{0}') ", string.Join("','", tgtFormIds));
            var sql = string.Format(" SELECT T0.FBILLTYPEID, T0.FNUMBER, T0.FBILLFORMID, T0.FISDEFAULT, T0.FDOCUMENTSTATUS, T0.FFORBIDSTATUS FROM T_BAS_BILLTYPE T0 WHERE {0} ", billFormIds);
            // Every bill type of those forms is returned, not just the defaults, so a type chosen
            // in the user parameters can also be found in the lookup below.
            var result = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql, new SqlParam[0]);

            // Each id stays unset unless a default row or a user parameter fills it.
            string checkPuBilTypeId = string.Empty;
            string checkMoBilTypeId = string.Empty;
            // This is the fallback id for release type "4", used unless the TrustTypeId_Id
            // parameter supplies another. It is never taken from the query.
            var checkMoTrustType = "00505694499eb16411e3cd16dc62e287";
            string checkSubBilTypeId = string.Empty;
            foreach(var entity in result)
            {
                // Only rows flagged "1" fill the ids, and if a form has several such rows, the
                // last one read wins.
                var isDefaulBillType = entity.GetDynamicValue<string>("FISDEFAULT");
                if (isDefaulBillType.Equals("1"))
                {
                    var tgtFormId = entity.GetDynamicValue<string>("FBILLFORMID");
                    var billTypeId = entity.GetDynamicValue<string>("FBILLTYPEID");

                    // Any form other than the two named ones falls to the production-order id,
                    // which can only be PRD_MO because only three forms are queried.
                    switch (tgtFormId)
                    {
                        case ("PUR_Requisition"):
                            checkPuBilTypeId = billTypeId;
                            continue;
                        case ("SUB_SUBREQORDER"):
                            checkSubBilTypeId = billTypeId;
                            continue;
                        default:
                            checkMoBilTypeId = billTypeId;
                            continue;
                    }
                }
            }

            // User parameters for PLN_PLANORDER replace the ids per form, while a null, empty or
            // whitespace value keeps the id found above.
            var planOrderParam = AppServiceContext.ParagaldeRo.TryGetUserParam(this.Context, "PLN_PLANORDER", "PLN_PlanOrderParam");
            if (!ObjectUtils.IsNullOrEmpty(planOrderParam))
            {
                var puBilTypeId = planOrderParam.GetDynamicValue<string>("POBillTypeId_Id");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(puBilTypeId))
                {
                    checkPuBilTypeId = puBilTypeId;
                }

                var moBilTypeId = planOrderParam.GetDynamicValue<string>("MOBillTypeId_Id");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBilTypeId))
                {
                    checkMoBilTypeId = moBilTypeId;
                }

                var trustBilTypeId = planOrderParam.GetDynamicValue<string>("TrustTypeId_Id");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(trustBilTypeId))
                {
                    checkMoTrustType = trustBilTypeId;
                }

                var subBilTypeId = planOrderParam.GetDynamicValue<string>("SubBillTypeId_Id");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subBilTypeId))
                {
                    checkSubBilTypeId = subBilTypeId;
                }
            }

            // Rows are indexed by "form|type" so each order's target needs one lookup, and
            // duplicate keys keep the first row.
            Dictionary<string, DynamicObject> checkResults = result.GroupBy(g => string.Format("{0}|{1}", g.GetDynamicValue<string>("FBILLFORMID"), g.GetDynamicValue<string>("FBILLTYPEID"))).ToDictionary(o => o.Key, v => v.First());
            foreach (var entity in dataEntities)
            {
                var pkId= entity.DataEntity.GetDynamicValue<long>("Id");
                // Orders with an explicit ReleaseBillType were already checked in Validate and are
                // not in pkIds.
                if (pkIds.Contains(pkId))
                {
                    // 源单数据
                    var srcBillInfo = entity.DataEntity.GetDynamicValue<DynamicObjectCollection>("PLSubHead").FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(srcBillInfo))
                    {
                        var releaseType = entity.DataEntity.GetDynamicValue<string>("ReleaseType");
                        string key = string.Empty;
                        // Release type "1" uses the production-order id and "4" uses the trust
                        // type id, though both were queried under PRD_MO. For example, "4" with no
                        // parameter gives the key PRD_MO|00505694499eb16411e3cd16dc62e287.
                        switch (releaseType)
                        {
                            case ("3"):
                                key = string.Format("{0}|{1}", "PUR_Requisition", checkPuBilTypeId);
                                break;
                            case ("2"):
                                key = string.Format("{0}|{1}", "SUB_SUBREQORDER", checkSubBilTypeId);
                                break;
                            case ("1"):
                                key = string.Format("{0}|{1}", "PRD_MO", checkMoBilTypeId);
                                break;
                            case ("4"):
                                key = string.Format("{0}|{1}", "PRD_MO", checkMoTrustType);
                                break;
                            // Other release types were queried under PRD_MO in Validate but get no
                            // check here.
                            default:
                                continue;
                        }

                        // A key with no matching row raises no error, so the order passes.
                        if (checkResults.TryGetValue(key, out DynamicObject value))
                        {
                            var documentStatus = value.GetDynamicValue<string>("FDOCUMENTSTATUS");
                            var forbidStatus = value.GetDynamicValue<string>("FFORBIDSTATUS");

                            if (!StringUtils.EqualsIgnoreCase(documentStatus, "C")
                                || !StringUtils.EqualsIgnoreCase(forbidStatus, "A"))
                            {
                                var fpkId = entity.DataEntity.GetDynamicValue<string>("Id");
                                var billNo = entity.DataEntity.GetDynamicValue<string>("BillNo");
                                var message = string.Format(ResManager.LoadKDString("{0}投放设置（或默认）的目标单据类型未审核或已禁用！", "0151515153517000020876", Kingdee.BOS.Resource.SubSystemType.PLN), billNo);

                                // This uses the same error layout as the check in Validate, with a
                                // message naming the set or default type.
                                var error = new ValidationErrorInfo("FReleaseBillType", fpkId, entity.DataEntityIndex, entity.RowIndex, fpkId, message, billNo);
                                validateContext.AddError(entity, error);
                            }
                        }
                    }
                }
            }                
        }
    }
}
