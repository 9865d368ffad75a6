/*
 * Assigns a release bill type to each plan order from its supplying material, falling back to the
 * plan schema. UpdateBillReleaseType loads every distinct supplying material once, with only the
 * bill-type fields needed. For each order it calls GetReleaseBillTypeByMaterial first. Only when
 * that returns blank does it call GetReleaseBillTypeByPlanSchema with the schema's first release
 * option. Both helpers branch on the order's ReleaseType in the same way: Mo, OrgEnTrust,
 * SubRequest or PurChase.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    public static class MrpResultUtil
    {
        /// <summary>
        /// 更新订单下达类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData"></param>
        /// <param name="planSchema"></param>
        public static void UpdateBillReleaseType(Context ctx, List<DynamicObject> sourceData, DynamicObject planSchema)
        {
            // Distinct collapses orders that share a material, so each material is loaded only
            // once and the dictionary below gets unique keys.
            object[] pks = sourceData.Select(o => o["SupplyMaterialId_Id"]).Distinct().ToArray();

            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true);
            // There is one field key per bill type read in GetReleaseBillTypeByMaterial, so the
            // loaded object type only needs to carry the fields that method reads.
            List<string> subName = new List<string>();
            subName.Add("FProduceBillType");
            subName.Add("FOrgTrustBillType");
            subName.Add("FSubBillType");
            subName.Add("FPOBillTypeId");
            // 对于物料下达方式，前台物料主界面上有这三块的控制，缺省业务对象是所有
            // 这里用GetSubBusinessInfo变换获取这三块的字段，保证查询物料这三块属性都可用
            // 这样的话，根据物料下达方式听，查询的订单类型如果获取不到下达的billType的话，也可以在计划方案的值获取
            IEnumerable<DynamicObject> data = MFGDataManagerUtil.LoadDataWithCache(ctx, pks, formMetadata.BusinessInfo.GetSubBusinessInfo(subName).GetDynamicObjectType(), false, null);
            // Ids come from the distinct keys, so there is one entry per material. A material that
            // fails to load is simply absent, and its orders are skipped in the loop below and
            // keep their current release bill type.
            Dictionary<long, DynamicObject> dicMaterial = data.ToDictionary(o => Convert.ToInt64(o["Id"]));

            PlanSchemaDataView psDataView = (PlanSchemaDataView)planSchema;
            // Only the first release option of the schema is used as the fallback for every order
            // in this call.
            PlanSchemaDataView.ReleaseOption releaseData = psDataView.ReleaseOptionList.FirstOrDefault();

            foreach (var planOrderDc in sourceData)
            {
                // This uses the same Convert.ToInt64 conversion as the dictionary keys, so ids
                // stored as different numeric types still match.
                long materialId = Convert.ToInt64(planOrderDc["SupplyMaterialId_Id"]);
                //  根据计划方案和物料下达类型设信息，设置订单的下达类型
                if (dicMaterial.TryGetValue(materialId, out DynamicObject materialObj))
                {
                    //根据物料下达类型获取下达类型
                    string strReleaseBillType = GetReleaseBillTypeByMaterial(planOrderDc, materialObj);
                    //如果为空，那么获取计划方案的订单类型
                    if (string.IsNullOrWhiteSpace(strReleaseBillType))
                    {
                        // The schema value can also be missing, in which case an empty string is
                        // written. For example, an order with ReleaseType Mo whose material has a
                        // blank ProduceBillType_Id gets the schema's MOBillTypeId_Id instead.
                        strReleaseBillType = GetReleaseBillTypeByPlanSchema(planOrderDc, releaseData);
                    }
                    // 设置基础资料
                    var planSubHead = planOrderDc["PLSubHead"] as DynamicObjectCollection;
                    var o = planSubHead.FirstOrDefault();
                    // The value is written only to the first PLSubHead row. It is stored as the
                    // bill type id string.
                    o["ReleaseBillType_Id"] = strReleaseBillType;
                }
            }
        }

        /// <summary>
        /// 获取下达订单类型通过物料
        /// </summary>
        /// <param name="planOrderDc"></param>
        /// <param name="materialObj"></param>
        /// <returns></returns>
        public static string GetReleaseBillTypeByMaterial(DynamicObject planOrderDc, DynamicObject materialObj)
        {
            string strReleaseBillType = "";
            string strReleaseType = planOrderDc["ReleaseType"].ToString();
            // The TryParse result is ignored. On failure release_type holds the enum's default
            // value, and the switch takes whichever case matches that value, or the default
            // branch, which returns an empty string.
            Enum.TryParse(strReleaseType, out IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType release_type);

            // MaterialProduce feeds both the Mo and OrgEnTrust branches, and MaterialSubcon feeds
            // only SubRequest. These are read up front because several branches share them.
            DynamicObjectCollection dyProdCol = materialObj["MaterialProduce"] as DynamicObjectCollection;
            DynamicObject firstItem1 = dyProdCol.FirstOrDefault();
            DynamicObjectCollection dysubCol = materialObj["MaterialSubcon"] as DynamicObjectCollection;
            DynamicObject firstItem2 = dysubCol.FirstOrDefault();
            switch (release_type)
            {
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.Mo: // 生产任务
                    if (!ObjectUtils.IsNullOrEmpty(firstItem1))
                    {
                        string moBillTypeId = firstItem1["ProduceBillType_Id"].ToString();
                        // Blank or whitespace ids become an empty string, so the caller's
                        // IsNullOrWhiteSpace check triggers the plan schema fallback.
                        strReleaseBillType = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillTypeId)) ? "" : moBillTypeId;
                    }

                    break;
                // This reads a different field from the same first MaterialProduce row that the Mo
                // branch uses.
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.OrgEnTrust: //委外任务
                    if (!ObjectUtils.IsNullOrEmpty(firstItem1))
                    {
                        string defaultOTrustBillId = firstItem1["OrgTrustBillType_Id"].ToString();
                        strReleaseBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(defaultOTrustBillId) ? "" : defaultOTrustBillId;
                    }
                    break;
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.SubRequest: // 委外订单
                    if (!ObjectUtils.IsNullOrEmpty(firstItem2))
                    {
                        string defaultSubBillId = firstItem2["SubBillType_Id"].ToString();
                        strReleaseBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(defaultSubBillId) ? "" : defaultSubBillId;
                    }
                    break;
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.PurChase: // 采购订单           
                    // The purchase sub-entity is read only in this branch. Convert.ToString yields
                    // an empty string when the field value is null.
                    DynamicObjectCollection purchaseCol = materialObj["MaterialPurchase"] as DynamicObjectCollection;
                    DynamicObject purchaseItem = purchaseCol.FirstOrDefault();
                    var defalutPOBillTYpe = Convert.ToString(purchaseItem["POBillTypeId_Id"]); 
                    strReleaseBillType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(defalutPOBillTYpe) ? "" : defalutPOBillTYpe;
                    break;
                default:
                    break;
            }
            // An empty string means the material defines no bill type for this release type.
            return strReleaseBillType;
        }

        /// <summary>
        /// 获取下达订单类型通过计划方案
        /// </summary>
        /// <param name="planOrderDc"></param>
        /// <param name="releaseData"></param>
        /// <returns></returns>
        private static string GetReleaseBillTypeByPlanSchema(DynamicObject planOrderDc, PlanSchemaDataView.ReleaseOption releaseData)
        {
            // An empty string is returned when the release type is unmatched or the schema field
            // for it is empty.
            string releaseBillType = "";
            string strReleaseType = planOrderDc["ReleaseType"].ToString();
            Enum.TryParse(strReleaseType, out IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType release_type);
            // This uses the same four-way mapping as GetReleaseBillTypeByMaterial, but reads the
            // id fields of the plan schema's release option instead of the material's
            // sub-entities.
            switch (release_type)
            {
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.Mo: // 生产任务
                    if (!ObjectUtils.IsNullOrEmpty(releaseData.MOBillTypeId_Id))
                    {
                        releaseBillType = releaseData.MOBillTypeId_Id;
                    }
                    break;
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.OrgEnTrust: // 委外任务
                    if (!ObjectUtils.IsNullOrEmpty(releaseData.TrunstBillTypeId_Id))
                    {
                        releaseBillType = releaseData.TrunstBillTypeId_Id;
                    }
                    break;
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.SubRequest: // 委外订单
                    if (!ObjectUtils.IsNullOrEmpty(releaseData.SubBillTypeId_Id))
                    {
                        releaseBillType = releaseData.SubBillTypeId_Id;
                    }
                    break;
                case IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType.PurChase: // 采购订单      
                    if (!ObjectUtils.IsNullOrEmpty(releaseData.POBillTypeId_Id))
                    {
                        releaseBillType = releaseData.POBillTypeId_Id;
                    }
                    break;
                default:
                    break;
            }
            return releaseBillType;
        }

    }
}
