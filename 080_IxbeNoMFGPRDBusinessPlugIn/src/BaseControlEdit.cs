/*
 * Helpers for a bill plug-in. Most of them swap a bill-tracking result node for a new node on
 * another form, carrying entry ids that come from the caller, from replace relations or from
 * service-helper lookups. Each swap helper compares the source and target form keys without regard
 * to case and returns the incoming node untouched when they do not match. A separate routine sets
 * an entry row's VMI flag from its owner: when the owner type is a supplier, it loads that
 * supplier and reads its VMI setting. The field keys it uses come from four virtual methods that
 * return empty strings unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

// PRD_INSTOCK、PRD_FeedMtrl、PRD_ReturnMtrl、PRD_MO等是单据标识

namespace IxbeNo.MFG.PRD.Business.PlugIn
{
    // 表头表体标准基类
    public class BaseControlEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_PPBOM -> PRD_MonEndTransfer
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="targetFormKey"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResult(BillNode trackResult, string targetFormKey, List<long> entryIds)
        {
            //生产用料清单关联查看月末结转
            if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase)
                && targetFormKey.Equals("PRD_MonEndTransfer", StringComparison.OrdinalIgnoreCase))
            {
                // The incoming node is discarded. A new month-end transfer node is built, and the
                // caller's entry ids are attached as strings, so [101, 102] becomes ["101",
                // "102"].
                trackResult = BillNode.Create("PRD_MonEndTransfer", "", null);
                trackResult.AddLinkCopyData(entryIds.Select(o => o.ToString()).ToList());
                return trackResult;
            }
            // A non-matching pair returns the same object, so a caller can pass one result through
            // several of these helpers and only the matching one changes it.
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_PPBOM -> PRD_MO
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="targetFormKey"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResult(BillNode trackResult, string targetFormKey)
        {
            //生产用料清单关联查看生产订单
            if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase)
                && targetFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase))
            {
                //PRD_PPBOM单据体
                DynamicObjectCollection tempResult = MOServiceHelper.GetMoEntityIdsByPPBomEntityId(base.View.Context, trackResult.LinkIds.Select(o => Convert.ToInt64(o)).ToList());
                // tempResult above is computed from the old node's LinkIds. If it were computed
                // after this reassignment, it would read the link ids of the new node instead.
                trackResult = BillNode.Create("PRD_MO", "", null);
                // Each returned row's FMOENTRYID column becomes one link id. An empty lookup still
                // yields a PRD_MO node, just with an empty list.
                trackResult.AddLinkCopyData(tempResult.Select(o => o["FMOENTRYID"].ToString()).ToList());
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_PPBOM -> PRD_MOVEMTRL
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="targetFormKey"></param>
        /// <param name="replaceRelations"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResultForMoveMtrl(BillNode trackResult, string targetFormKey, List<ReplaceRelation> replaceRelations)
        {
            //生产用料清单关联查看移位单
            if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase)
                && targetFormKey.Equals("PRD_MOVEMTRL", StringComparison.OrdinalIgnoreCase))
            {
                //PRD_PPBOM单据体
                List<string> linkIds = replaceRelations.Where(o => o.TargetFormId.EqualsIgnoreCase(targetFormKey)).FirstOrDefault().TargetLinkId.Select(o => Convert.ToString(o)).ToList();
                // The incoming node's link ids are not used here. The ids come from the
                // TargetLinkId of the first ReplaceRelation whose TargetFormId matches
                // targetFormKey without regard to case.
                trackResult = BillNode.Create("PRD_MOVEMTRL", "", null);
                // linkIds are already strings, so this Select only builds a copy of the list.
                trackResult.AddLinkCopyData(linkIds.Select(o => o.ToString()).ToList());
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_PPBOM -> PRD_ISSUEMTRNOTICE
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="targetFormKey"></param>
        /// <param name="replaceRelations"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResultForIssueMtrl(BillNode trackResult, string targetFormKey, List<ReplaceRelation> replaceRelations)
        {
            //生产用料清单关联查看发料通知单
            if (trackResult.FormKey.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase)
                && targetFormKey.Equals("PRD_ISSUEMTRNOTICE", StringComparison.OrdinalIgnoreCase))
            {
                //PRD_PPBOM单据体
                List<string> linkIds = replaceRelations.Where(o => o.TargetFormId.EqualsIgnoreCase(targetFormKey)).FirstOrDefault().TargetLinkId.Select(o => Convert.ToString(o)).ToList();
                // Link ids come from the replace relations, using the same lookup as the
                // move-material helper above.
                trackResult = BillNode.Create("PRD_ISSUEMTRNOTICE", "", null);
                trackResult.AddLinkCopyData(linkIds.Select(o => o.ToString()).ToList());
                // 增加溯源配置-针对单据体最顶层
                trackResult.TrackUpDownLinkEntry = "FDetailEntity";
                // This is the only helper in the class that also sets TrackUpDownLinkEntry on the
                // node it builds.
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_MO -> PRD_FeedMtrl/PRD_ReturnMtrl/PRD_InStock
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="moEntryIdList"></param>
        /// <param name="sourceFormKey"></param>
        /// <param name="targetFormKey"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResult(BillNode trackResult, List<long> moEntryIdList, string sourceFormKey, string targetFormKey)
        {
            //生产订单关联查看补料单、退料单、入库单
            if ((targetFormKey.Equals("PRD_FeedMtrl", StringComparison.OrdinalIgnoreCase)
                || targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase)
                || targetFormKey.Equals("PRD_INSTOCK", StringComparison.OrdinalIgnoreCase))
                && sourceFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase))
            {
                // Only one of the three branches below can match, because the outer condition
                // restricts the key to these three values.
                DynamicObjectCollection tempResult = null;
                if (targetFormKey.Equals("PRD_FeedMtrl", StringComparison.OrdinalIgnoreCase))
                {
                    tempResult = FeedMtrlServiceHelper.GetFeedEntryIdsByMoEntryIds(base.View.Context, moEntryIdList);
                }
                if (targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase))
                {
                    tempResult = ReturnMtrServiceHelper.GetRetEntryIdsByMoEntryIds(base.View.Context, moEntryIdList);
                }
                if (targetFormKey.Equals("PRD_INSTOCK", StringComparison.OrdinalIgnoreCase))
                {
                    tempResult = InStockServiceHelper.GetInstockEntryIdsByMoEntryIds(base.View.Context, moEntryIdList);
                }
                // When the lookup finds nothing, this helper hands back the original node. The
                // PREPAREMTRL and MOVEMTRL helpers return an empty target node in that case
                // instead.
                if (tempResult == null || tempResult.Count() <= 0)
                {
                    return trackResult;
                }
                // The node takes targetFormKey exactly as the caller passed it, so a differently
                // cased key such as "prd_instock" passes the checks and is used with that casing.
                trackResult = BillNode.Create(targetFormKey, "", null);
                // Each row's FENTRYID column is converted to a string link id.
                trackResult.AddLinkCopyData(tempResult.Select(o => o["FENTRYID"].ToString()).ToList());
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// 
        /// PRD_PREPAREMTRL -> PRD_PICKMTRL
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="prepareMtrlFIDLst"></param>
        /// <param name="sourceFormKey"></param>
        /// <param name="targetFormKey"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResultFORPM(BillNode trackResult, List<string> prepareMtrlFIDLst, string sourceFormKey, string targetFormKey)
        {
            //备料单关联查看领料单
            if (targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase)
                && sourceFormKey.Equals("PRD_PREPAREMTRL", StringComparison.OrdinalIgnoreCase))
            {
                DynamicObjectCollection tempResult = null;
                // The outer condition already requires PRD_PickMtrl, so this branch always runs
                // when control reaches it.
                if (targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase))
                {
                    // The lookup is keyed by prepare-material header ids, passed as strings, not
                    // by entry ids.
                    tempResult = PickMtrlServiceHelper.GetPickEntryIdsByPMFID(base.View.Context, prepareMtrlFIDLst);
                }
                // An empty result still replaces the node: a PickMtrl node with no link data is
                // returned, so the prepare-material result is never shown in this case.
                if (tempResult == null || tempResult.Count() <= 0)
                {
                    trackResult = BillNode.Create(targetFormKey, "", null);
                    return trackResult;
                }
                trackResult = BillNode.Create(targetFormKey, "", null);
                // One link id per returned row, taken from its FENTRYID column.
                trackResult.AddLinkCopyData(tempResult.Select(o => o["FENTRYID"].ToString()).ToList());
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 替换关联查询的前端结果
        /// 支持替换CANT及OPE的上下游查询，需要创建节点
        /// PRD_MOVEMTRL -> PRD_PICKMTRL/PRD_RETURNMTRL
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="moveMtrlEntryIds"></param>
        /// <param name="sourceFormKey"></param>
        /// <param name="targetFormKey"></param>
        /// <returns></returns>
        protected BillNode GetReplacedTrackResultForMoveMtrl(BillNode trackResult, List<long> moveMtrlEntryIds, string sourceFormKey, string targetFormKey)
        {
            //移位单关联查看领料单、退料单
            if ((targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase)
                || targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase))
                && sourceFormKey.Equals("PRD_MOVEMTRL", StringComparison.OrdinalIgnoreCase))
            {
                // In this helper the service helpers return plain entry ids as long values, not
                // data rows.
                List<long> tempResult = null;
                if (targetFormKey.Equals("PRD_PickMtrl", StringComparison.OrdinalIgnoreCase))
                {
                    tempResult = PickMtrlServiceHelper.GetPickEntryIdsBySrcBizEntryID(base.View.Context, moveMtrlEntryIds);
                }
                if (targetFormKey.Equals("PRD_ReturnMtrl", StringComparison.OrdinalIgnoreCase))
                {
                    tempResult = ReturnMtrServiceHelper.GetReturnEntryIdsBySrcBizEntryID(base.View.Context, moveMtrlEntryIds);
                }
                // As in the PREPAREMTRL helper, an empty lookup yields a target node without link
                // ids rather than the original node.
                if (ListUtils.IsEmpty(tempResult))
                {
                    trackResult = BillNode.Create(targetFormKey, "", null);
                    return trackResult;
                }
                trackResult = BillNode.Create(targetFormKey, "", null);
                // For example, [5001, 5002] becomes ["5001", "5002"].
                trackResult.AddLinkCopyData(tempResult.Select(o => o.ToString()).ToList());
                return trackResult;
            }
            return trackResult;
        }
        /// <summary>
        /// 根据货主，委外VMI是否根据货主自动开启
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="row"></param>
        protected void SetVMIByOwnerId(DynamicObject dataEntity, Object row)
        {
            // Starts false, so an owner that is not a supplier, or a blank owner, writes false
            // into the VMI field.
            bool vmiValue = false;
            // The three keys default to string.Empty, so in a subclass that does not override them
            // this method does nothing.
            if (string.IsNullOrWhiteSpace(GetOwnTypeFieldKey()) || string.IsNullOrWhiteSpace(GetOwnIdFieldKey())
                || string.IsNullOrWhiteSpace(GetVMIFieldKey()))
            {
                return;
            }
            Field ownTypeField = this.View.BillBusinessInfo.GetField(GetOwnTypeFieldKey());
            Field ownIdField = this.View.BillBusinessInfo.GetField(GetOwnIdFieldKey());
            Field vmiField = this.View.BillBusinessInfo.GetField(GetVMIFieldKey());
            // Owner type and owner are read straight from the row object through each field's
            // dynamic property, not through the model.
            string ownerType = Convert.ToString(ownTypeField.DynamicProperty.GetValueFast(dataEntity));
            DynamicObject ownerIdObject = ownIdField.DynamicProperty.GetValueFast(dataEntity) as DynamicObject;
            //货主类型为供应商时取供应商的VMI设置
            if (!string.IsNullOrWhiteSpace(ownerType) && ownerIdObject != null && ownerType.EqualsIgnoreCase("BD_Supplier"))
            {
                // The owner object's "Id" value is passed on as the supplier primary key.
                vmiValue = GetSupplyVmiValue(ownerIdObject["Id"]);
            }
            // Model.SetValue addresses entry rows by index. The index is the position of
            // dataEntity within the entity named by GetEntityFieldKey.
            int rowIndex = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity(GetEntityFieldKey())).IndexOf(dataEntity);

            // The flag is always written, so a true value left by an earlier supplier is reset to
            // false when the owner changes to a non-supplier.
            this.View.Model.SetValue(GetVMIFieldKey(), vmiValue, rowIndex);
        }
        /// <summary>
        /// 获取供应商的VMI
        /// </summary>
        /// <param name="supplyPkId"></param>
        /// <returns></returns>
        private bool GetSupplyVmiValue(Object supplyPkId)
        {
            bool vmiValue = false;
            // The supplier form metadata is loaded only to get the dynamic object type that the
            // cached loader needs.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "BD_Supplier", true);
            // Loads just the one supplier whose primary key was given.
            DynamicObject[] dataObjects = MFGServiceHelper.LoadWithCache(base.Context,
                    new object[] { supplyPkId }, meta.BusinessInfo.GetDynamicObjectType(), false, (OperateOption)null);
            if (!ListUtils.IsEmpty(dataObjects))
            {
                DynamicObject dataObject = dataObjects.FirstOrDefault();
                DynamicObjectCollection supplierBusinessObjs = dataObject["SupplierBusiness"] as DynamicObjectCollection;
                // The VMI flag comes from the VmiBusiness value in the first row of the supplier's
                // SupplierBusiness collection, via Convert.ToBoolean.
                vmiValue = Convert.ToBoolean(supplierBusinessObjs.FirstOrDefault()["VmiBusiness"]);
            }

            // Stays false when no supplier object was loaded.
            return vmiValue;
        }

        /// <summary>
        /// Key of the field that holds the owner type. SetVMIByOwnerId compares its value with
        /// "BD_Supplier".
        /// </summary>
        protected virtual string GetOwnTypeFieldKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Key of the field that holds the owner object, whose "Id" is used as the supplier key.
        /// </summary>
        protected virtual string GetOwnIdFieldKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Key of the flag that SetVMIByOwnerId both checks for blank and writes the VMI value
        /// into.
        /// </summary>
        protected virtual string GetVMIFieldKey()
        {
            return string.Empty;
        }
        /// <summary>
        /// Key of the entity whose rows SetVMIByOwnerId searches for the row index. It is not part
        /// of the early-return check.
        /// </summary>
        protected virtual string GetEntityFieldKey()
        {
            return string.Empty;
        }
    }
}
