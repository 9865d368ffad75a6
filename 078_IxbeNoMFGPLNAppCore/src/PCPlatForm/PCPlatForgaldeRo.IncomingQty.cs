/*
 * Fills in supply unit and quantities for a set of incoming supply rows, each of which points at a
 * source document line through a form id plus a header or entry id. For each of twelve form ids it
 * fetches that form's source data in one batch and builds a lookup keyed by entry or header id. A
 * first pass over the rows copies the supply unit from the matching source row, and then
 * referenced objects are reloaded. Next, one unit conversion rate is requested per distinct
 * material, base unit and supply unit combination. A second pass converts quantities with those
 * rates and writes them back onto the same row objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    public partial class PCPlatForgaldeRo: IPCPlatForgaldeRo
    {
        
        /// <summary>
        /// Mutates the rows of incomDatas in place and returns them as a new list holding the same
        /// objects. The lookups built first are reused by both passes below, so the two passes must
        /// find the same source group for a row. Rows whose form id is none of the twelve handled
        /// here, or whose source id finds no data, keep their existing unit and quantities.
        /// </summary>
        private List<DynamicObject> SetINCOMQty(Context ctx,DynamicObjectCollection incomDatas,EntryEntity entity)
        {
            // 生产订单
            var plorderincomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PRD_MO") .ToList();
            // Starts empty rather than null, so TryGetValue in the passes below is safe even when
            // no row has this form id or the fetch returns nothing.
            var planOrderIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(plorderincomDatas))
            {
                // Distinct keeps each source entry id once, so several rows pointing at the same
                // production line share one fetched group.
                var planOrderEntryIds = plorderincomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var planOrderdatas = GetMoINCOMDatas(ctx, planOrderEntryIds);
                if (!ListUtils.IsEmpty(planOrderdatas))
                {
                    // Grouped by FENTRYID so the key matches the INCOMSUPPLYENTRYID of the row. If
                    // the fetch returns several rows for one entry, they all land in one group,
                    // and only its first row is read later.
                    planOrderIds = planOrderdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 委外订单
            var subOrderIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "SUB_SUBREQORDER").ToList();
            var subOrderIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(subOrderIncomDatas))
            {
                var subOrderEntryIds = subOrderIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var subOrderdatas = GetSubINCOMDatas(ctx, subOrderEntryIds);
                if (!ListUtils.IsEmpty(subOrderdatas))
                {
                    subOrderIds = subOrderdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 计划订单
            var planTaskIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PLN_PLANORDER").ToList();
            var planTaskdIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(planTaskIncomDatas))
            {
                // Plan orders are matched on INCOMSUPPLYID, the header id, not the entry id, and
                // the key below is FID to match. Example: two rows with INCOMSUPPLYID 500 both
                // resolve to the group under key 500.
                var planTaskEntryIds = planTaskIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYID")).Distinct().ToList();
                var planTaskdatas = GetPlOrderINCOMDatas(ctx, planTaskEntryIds);
                if (!ListUtils.IsEmpty(planTaskdatas))
                {
                    // Keyed by FID, the header id, so it lines up with incomsupplyid in both
                    // passes below.
                    planTaskdIds = planTaskdatas.GroupBy(g => g.GetDynamicValue<long>("FID")).ToDictionary(d => d.Key);
                }
            }

            // 采购订单
            var pOIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PUR_PurchaseOrder").ToList();
            var pOIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(pOIncomDatas))
            {
                var pOEntryIds = pOIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var podatas = GetPOINCOMDatas(ctx, pOEntryIds);
                if (!ListUtils.IsEmpty(podatas))
                {
                    pOIds = podatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 采购申请单
            var pRIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PUR_Requisition").ToList();
            var pRIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(pRIncomDatas))
            {
                var pREntryIds = pRIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var prdatas = GetPORINCOMDatas(ctx, pREntryIds);
                if (!ListUtils.IsEmpty(prdatas))
                {
                    pRIds = prdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 需求订单
            var expectdemandIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PLN_REQUIREMENTORDER").ToList();
            var expectdemandIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(expectdemandIncomDatas))
            {
                // Requirement orders, like plan orders, are matched on the header id, with FID as
                // the lookup key below.
                var expectEntryIds = expectdemandIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYID")).Distinct().ToList();
                var expectdatas = GetPREQINCOMDatas(ctx, expectEntryIds);
                if (!ListUtils.IsEmpty(expectdatas))
                {
                    expectdemandIds = expectdatas.GroupBy(g => g.GetDynamicValue<long>("FID")).ToDictionary(d => d.Key);
                }
            }

            // 调入单
            var transferIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "STK_TRANSFERIN").ToList();
            var transferIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(transferIncomDatas))
            {
                var transferEntryIds = transferIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var transferdatas = GetTRANSFERININCOMDatas(ctx, transferEntryIds);
                if (!ListUtils.IsEmpty(transferdatas))
                {
                    transferIds = transferdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 其他入库单
            var misIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "STK_MISCELLANEOUS").ToList();
            var misIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(misIncomDatas))
            {
                var misEntryIds = misIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var misdatas = GetSTKINCOMDatas(ctx, misEntryIds);
                if (!ListUtils.IsEmpty(misdatas))
                {
                    misIds = misdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }
            
            // 直接调拨单
            var transingIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "STK_TransferDirect").ToList();
            var transingIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(transingIncomDatas))
            {
                var transingEntryIds = transingIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var transingdatas = GetTransferDirectINCOMDatas(ctx, transingEntryIds);
                if (!ListUtils.IsEmpty(transingdatas))
                {
                    transingIds = transingdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }            
            
            // 生产用料清单
            var prdPpbomIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PRD_PPBOM").ToList();
            var prdPpbomIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(prdPpbomIncomDatas))
            {
                var prdPpbomEntryIds = prdPpbomIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var prdPpbomEntrtdatas = GetPRDPPBOMINCOMDatas(ctx, prdPpbomEntryIds);
                if (!ListUtils.IsEmpty(prdPpbomEntrtdatas))
                {
                    prdPpbomIds = prdPpbomEntrtdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 委外用料清单
            var subPpbomIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "SUB_PPBOM").ToList();
            var subPpbomIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(subPpbomIncomDatas))
            {
                var subPpbomEntryIds = subPpbomIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var subPpbomEntrtdatas = GetSUBPPBOMINCOMDatas(ctx, subPpbomEntryIds);
                if (!ListUtils.IsEmpty(subPpbomEntrtdatas))
                {
                    subPpbomIds = subPpbomEntrtdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }

            // 采购收料通知单
            var pURReceiveBillIncomDatas = incomDatas.Where(w => w.GetDynamicValue<string>("INCOMFORMID_Id") == "PUR_ReceiveBill").ToList();
            var pURReceiveBillIds = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(pURReceiveBillIncomDatas))
            {
                var pURReceiveBillEntryIds = pURReceiveBillIncomDatas.Select(s => s.GetDynamicValue<long>("INCOMSUPPLYENTRYID")).Distinct().ToList();
                var pURReceiveBillEntrtdatas = GetReceiveINCOMDatas(ctx, pURReceiveBillEntryIds);
                if (!ListUtils.IsEmpty(pURReceiveBillEntrtdatas))
                {
                    pURReceiveBillIds = pURReceiveBillEntrtdatas.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);
                }
            }
            
            
            // First pass only sets the supply unit id. It has to run before LoadReferenceObject so
            // that the unit reference is loaded from the new id.
            foreach (var incomData in incomDatas)
            {
                // Reset for each row, so a row with an unhandled form id or a missing key stays
                // null and is skipped, and does not reuse the previous row's match.
                IGrouping<long, DynamicObject> incomSupplyData = null;
                var incomformId = incomData.GetDynamicValue<string>("INCOMFORMID_Id");// 单据类型
                var incomsupplyid = incomData.GetDynamicValue<long>("INCOMSUPPLYID"); // 父ID
                // The form id picks which of the two ids below is the lookup key: INCOMSUPPLYID
                // for plan and requirement orders, INCOMSUPPLYENTRYID for the rest.
                var incomsupplyentryid = incomData.GetDynamicValue<long>("INCOMSUPPLYENTRYID");// 子ID
                
                if (incomformId == "PRD_MO")// 生产订单
                {
                    planOrderIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "SUB_SUBREQORDER")// 委外订单
                {
                    subOrderIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "PLN_PLANORDER") // 计划订单
                {
                    planTaskdIds.TryGetValue(incomsupplyid, out incomSupplyData);
                }
                if (incomformId == "PUR_PurchaseOrder") // 采购订单
                {
                    pOIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "PUR_Requisition")// 采购申请单
                {
                    pRIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "PLN_REQUIREMENTORDER") // 需求订单
                {
                    expectdemandIds.TryGetValue(incomsupplyid, out incomSupplyData);
                }
                if (incomformId == "STK_TRANSFERIN") // 调入单
                {
                    transferIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "STK_MISCELLANEOUS")// 其他入库单
                {
                    misIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "STK_TransferDirect")// 直接调拨单
                {
                    transingIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "PRD_PPBOM")// 生产用料清单
                {
                    prdPpbomIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "SUB_PPBOM")// 委外用料清单
                {
                    subPpbomIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                if (incomformId == "PUR_ReceiveBill")// 采购收料通知单
                {
                    pURReceiveBillIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                // TryGetValue leaves incomSupplyData null when the key is absent. IsEmpty then
                // guards both that case and an empty group.
                if (!ListUtils.IsEmpty(incomSupplyData))
                {
                    // Takes the unit from the first source row of the group only.
                    var INCONSUPPLYUNITID = incomSupplyData.FirstOrDefault().GetDynamicValue<long>("INCONSUPPLYUNITID");
                    incomData.SetDynamicObjectItemValue("INCONSUPPLYUNITID_Id", INCONSUPPLYUNITID);
                }
            }
            // Reloads the reference objects of every row against the entry's type, so that
            // INCOMMTRLID and the unit reference reflect the ids set above before they are read.
            AppServiceContext.DBService.LoadReferenceObject(ctx,incomDatas.ToArray(), entity.DynamicObjectType,false);
            
            // Ordered list of distinct conversion keys. A key's position here is reused both as
            // the request's PrimaryKey and as the index into the returned rate list.
            var pathKeys = new List<string>();
            var pathDatas = new List<GetUnitConvertRateArgs>();
            
            //读取物料的基本单位和供应单位并构造转换请求
            foreach (var incomtem in incomDatas)
            {
                // Every row is read here, matched or not. Each row therefore needs a loaded
                // material with at least one MaterialBase entry.
                var material = incomtem.GetDynamicValue<DynamicObject>("INCOMMTRLID");// 需求物料
                var materialId = material.GetDynamicValue<long>("MSTERID");// 物料id
                var materialBases = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                var baseUnitId = materialBases.FirstOrDefault().GetDynamicValue<long>("BaseUnitId_Id");
                var conUnitId = incomtem.GetDynamicValue<long>("INCONSUPPLYUNITID_Id");// 供应单位
                // Example: material 1001, base unit 10, supply unit 20 gives the key "1001_10_20".
                // Rows with the same material and unit pair share one rate.
                var pathKey = $"{materialId}_{baseUnitId}_{conUnitId}";
                // Keeps the first-seen order. The position of the first occurrence is the index
                // the second pass looks up.
                if (!pathKeys.Contains(pathKey)) pathKeys.Add(pathKey);
            }
            
            // 构造转换单位的参数对象并返回结果
            foreach (var pathKey in pathKeys)
            {
                // Splits the key back into its three ids. Since the ids are longs, "1001_10_20"
                // yields "1001", "10" and "20", and ConvertTo falls back to 0 if a part does not
                // parse.
                var pathKeyArray = pathKey.Split(new string[]{ "_" }, StringSplitOptions.RemoveEmptyEntries);
                // One request per distinct key, converting from the material's base unit to the
                // row's supply unit.
                var rateArgs = new GetUnitConvertRateArgs()
                {
                    PrimaryKey = pathKeys.IndexOf(pathKey),
                    MasterId = pathKeyArray[0].ConvertTo<long>(0),// 物料id
                    SourceUnitId = pathKeyArray[1].ConvertTo<long>(0),// 基本单位
                    DestUnitId = pathKeyArray[2].ConvertTo<long>(0),// 供应单位
                };
                pathDatas.Add(rateArgs);
            }
            // One batched call for all keys. The result is read below by position, using the same
            // index as PrimaryKey.
            var unitConvertRateList = AppServiceContext.BDService.GetUnitConvertRateList(ctx, pathDatas);
            // Shared across iterations and overwritten for each matched row. Only the rate
            // assigned inside the current iteration is used.
            UnitConvert UnitConvertdata = null;
            // Second pass repeats the same form id lookup as the first pass. It updates quantities
            // only for rows that found source data.
            foreach (var incomtem in incomDatas)
            {
                IGrouping<long, DynamicObject> incomSupplyData = null;
                var incomformId = incomtem.GetDynamicValue<string>("INCOMFORMID_Id");// 单据类型
                var incomsupplyid = incomtem.GetDynamicValue<long>("INCOMSUPPLYID"); // 父ID
                var incomsupplyentryid = incomtem.GetDynamicValue<long>("INCOMSUPPLYENTRYID");// 子ID

                if (incomformId == "PRD_MO")// 生产订单
                {
                    planOrderIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }

                if (incomformId == "SUB_SUBREQORDER")// 委外订单
                {
                    subOrderIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }

                if (incomformId == "PLN_PLANORDER") // 计划订单
                {
                    planTaskdIds.TryGetValue(incomsupplyid, out incomSupplyData);
                }

                if (incomformId == "PUR_PurchaseOrder") // 采购订单
                {
                    pOIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }

                if (incomformId == "PUR_Requisition")// 采购申请单
                {
                    pRIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }

                if (incomformId == "PLN_REQUIREMENTORDER") // 需求订单
                {
                    expectdemandIds.TryGetValue(incomsupplyid, out incomSupplyData);
                }
                
                if (incomformId == "STK_TRANSFERIN") // 调入单
                {
                    transferIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                if (incomformId == "STK_MISCELLANEOUS")// 其他入库单
                {
                    misIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                if (incomformId == "STK_TransferDirect")// 直接调拨单
                {
                    transingIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                if (incomformId == "PRD_PPBOM")// 生产用料清单
                {
                    prdPpbomIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                if (incomformId == "SUB_PPBOM")// 委外用料清单
                {
                    subPpbomIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                if (incomformId == "PUR_ReceiveBill")// 采购收料通知单
                {
                    pURReceiveBillIds.TryGetValue(incomsupplyentryid, out incomSupplyData);
                }
                
                // Unmatched rows keep their quantity fields untouched, even though their key was
                // included in the rate request.
                if (!ListUtils.IsEmpty(incomSupplyData))
                {
                    var material = incomtem.GetDynamicValue<DynamicObject>("INCOMMTRLID");// 需求物料
                    var materialId = material.GetDynamicValue<long>("MSTERID");// 物料id
                    var materialBases = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
                    var baseUnitId = materialBases.FirstOrDefault().GetDynamicValue<long>("BaseUnitId_Id");
                    var conUnitId = incomtem.GetDynamicValue<long>("INCONSUPPLYUNITID_Id");// 供应单位
                    // Rebuilds the key exactly as in the first loop, so IndexOf finds the position
                    // that the request used.
                    var pathKey = $"{materialId}_{baseUnitId}_{conUnitId}";
                    var pathKeyIndex = pathKeys.IndexOf(pathKey);
                    // Picks the rate whose index equals this key's PrimaryKey.
                    UnitConvertdata = unitConvertRateList[pathKeyIndex];
                    // Both quantities come from the first source row of the group, matching the
                    // unit taken in the first pass.
                    var incomSupplyQty = incomSupplyData.FirstOrDefault().GetDynamicValue<decimal>("INCOMSUPPLYQTY");// 数量
                    var incomNoExeQty = incomSupplyData.FirstOrDefault().GetDynamicValue<decimal>("INCOMNOEXEQTY");// 未执行数量

                    // For plan orders, both the supply and the not-executed quantities are
                    // converted. For other forms, the supply quantity is written as the source
                    // gave it.
                    if (incomformId == "PLN_PLANORDER")
                    {
                        incomSupplyQty = UnitConvertdata.ConvertQty(incomSupplyQty);
                        incomNoExeQty = UnitConvertdata.ConvertQty(incomNoExeQty);
                    }

                    // For purchase orders, the received quantity is copied unconverted, and only
                    // the not-executed quantity goes through the rate.
                    if (incomformId == "PUR_PurchaseOrder")
                    {
                        var incomReceiveQty = incomSupplyData.FirstOrDefault().GetDynamicValue<decimal>("INCOMRECEIVEQTY");// 已收料数量
                        incomtem.SetDynamicObjectItemValue("INCOMRECEIVEQTY", incomReceiveQty);
                        incomNoExeQty = UnitConvertdata.ConvertQty(incomNoExeQty);
                    }

                    // For purchase requisitions, only the not-executed quantity is converted. The
                    // supply quantity stays as fetched.
                    if (incomformId == "PUR_Requisition")
                    {
                        incomNoExeQty = UnitConvertdata.ConvertQty(incomNoExeQty);
                    }
                    
                    // These two quantities come from the row itself, not the source. They are
                    // converted for every matched form id.
                    var incomcSupplyQty =  incomtem.GetDynamicValue<decimal>("INCOMCSUPPLYQTY");
                    var cincomSupplyQty = UnitConvertdata.ConvertQty(incomcSupplyQty);
                    var subincomAllocateQty =  incomtem.GetDynamicValue<decimal>("INCOMALLOCATEQTY");// 供需待分配数量
                    var subincomAllocateQty1 = UnitConvertdata.ConvertQty(subincomAllocateQty);
                    
                    // The values written back overwrite the row's original fields. Running this
                    // twice on the same rows would convert INCOMCSUPPLYQTY and INCOMALLOCATEQTY
                    // twice.
                    incomtem.SetDynamicObjectItemValue("INCOMSUPPLYQTY", incomSupplyQty);
                    incomtem.SetDynamicObjectItemValue("INCOMCSUPPLYQTY", cincomSupplyQty);
                    incomtem.SetDynamicObjectItemValue("INCOMALLOCATEQTY", subincomAllocateQty1);
                    // Executed quantity is derived rather than fetched. With a supply of 100 and a
                    // not-executed quantity of 30, it is set to 70. For forms that convert only
                    // one of the two, the subtraction mixes a converted and an unconverted value.
                    incomtem.SetDynamicObjectItemValue("INCOMEXEQTY", incomSupplyQty - incomNoExeQty);
                    incomtem.SetDynamicObjectItemValue("INCOMNOEXEQTY", incomNoExeQty);
                }
            }
            // Returns a new list over the same mutated row objects. The incomDatas collection
            // itself also reflects every change.
            return incomDatas.ToList();
        }
    }

}
