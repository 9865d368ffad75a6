/*
 * Reverses a supply conversion on reservation links. Link entries that point at a converted supply
 * bill are pointed back at the source bill, up to the quantity being converted back.
 * RepeatSupplyInUnConvert walks the matching entries and changes the link views it receives in
 * place: it repoints whole entries while quantity remains and splits the last one by cloning. For
 * inventory conversions with no matching conversion log, RepeatRoSupplyInUnConvert moves the entry
 * under a requirement-order link, either found among the loaded links or created by the data
 * service. CreateDemandSplictRow packs a link's source demand and a conversion row's bills into a
 * split-row record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public static partial class ReserveLinkExtend
    {

        /// <summary>
        /// Expects converParm to carry "convertRow", "ReserveLinkDataInDb" and
        /// "linkConvertLogInDb", plus "dataService" and "RoData", which are only passed on to
        /// RepeatRoSupplyInUnConvert. Returns the link views it touched, or an empty list when
        /// there is no quantity to convert back or no entry matches.
        /// </summary>
        public static List<ReserveLinkView> RepeatSupplyInUnConvert(Dictionary<string, object> converParm)
        {
            List<ReserveLinkView> result = new List<ReserveLinkView>();

            ConvertSelectRow convertRow = converParm["convertRow"] as ConvertSelectRow;

            //当前关联关系
            List<ReserveLinkView> linkInDb = converParm["ReserveLinkDataInDb"] as List<ReserveLinkView> ;

            //转换日志
            List<ReserveLinkConvertLogView> linkConvertLogInDb = converParm["linkConvertLogInDb"] as List<ReserveLinkConvertLogView>;

            //没有可以转换的数量
            if (convertRow.BaseSupplyQty <= 0) return result;

            //剩余待转换数量
            decimal convertQty = convertRow.BaseSupplyQty;

            //需求关联关系
            var linkEntryRows = linkInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => a.c.SupplyFormID_Id == convertRow.SupplyBillInfo.FormID && a.c.SupplyInterID == convertRow.SupplyBillInfo.InterID && a.c.SupplyEntryID == convertRow.SupplyBillInfo.EntryID)
                .Select(a => new { link = a.p, linkEntryRow = a.c }).ToList();

            // The lookup above matches entries whose supply is the converted bill. When none match
            // and inventory info is present, entries are matched on their stock bill fields
            // instead, compared against the same supply bill identifiers.
            if (!string.IsNullOrEmpty(convertRow.InventoryInfo.FormID) && linkEntryRows.IsEmpty())
            {
                linkEntryRows = linkInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => a.c.StockFormId_Id == convertRow.SupplyBillInfo.FormID && a.c.StockInterId == convertRow.SupplyBillInfo.InterID && a.c.StockEntryId == convertRow.SupplyBillInfo.EntryID)
                .Select(a => new { link = a.p, linkEntryRow = a.c }).ToList();
            }

            if (linkEntryRows.IsEmpty()) return result;

            // Entries are consumed in list order. convertQty holds what is still to be moved back,
            // and the loop stops as soon as it reaches zero.
            foreach (var data in linkEntryRows)
            {
                decimal linkEntryQty = 0;

                ReserveLinkView billData = data.link;
                ReserveLinkView.Entity linkEntryRow = null;

                linkEntryQty = data.linkEntryRow.BaseSupplyQty;
                // Example: converting back 10 over entries of 6 and 9 moves the 6-entry whole,
                // leaving 4. It then splits the 9-entry into a kept 5 and a cloned 4, after which
                // convertQty is 0 and the loop ends.
                if (convertQty >= linkEntryQty)
                {
                    //直接更新原分录
                    linkEntryRow = data.linkEntryRow;
                    // The entry object is changed in place, so the edit is seen through both
                    // linkInDb and billData.
                    linkEntryRow.SupplyFormID_Id = convertRow.SrcBillInfo.FormID;
                    linkEntryRow.SupplyInterID = convertRow.SrcBillInfo.InterID;
                    linkEntryRow.SupplyEntryID = convertRow.SrcBillInfo.EntryID;
                    linkEntryRow.SupplyBillNO = convertRow.SrcBillInfo.BillNo;

                    convertQty -= linkEntryRow.BaseSupplyQty;
                }
                else
                {
                    //克隆保留原引用
                    ReserveLinkView.Entity newLinkEntryRow = CloneEntryView(data.linkEntryRow);
                    // Only the clone is repointed to the source bill; the original entry keeps its
                    // current supply and the leftover quantity.
                    newLinkEntryRow.SupplyFormID_Id = convertRow.SrcBillInfo.FormID;
                    newLinkEntryRow.SupplyInterID = convertRow.SrcBillInfo.InterID;
                    newLinkEntryRow.SupplyEntryID = convertRow.SrcBillInfo.EntryID;
                    newLinkEntryRow.SupplyBillNO = convertRow.SrcBillInfo.BillNo;

                    //更新原分录保留部分量
                    data.linkEntryRow.BaseSupplyQty = linkEntryQty - convertQty;
                   
                    // The kept and cloned quantities add back up to the entry's original quantity.
                    newLinkEntryRow.BaseSupplyQty = convertQty;

                    // When both the conversion's inventory form and the kept entry's supply form
                    // are STK_Inventory, the kept entry is pointed at the inventory record named
                    // in the conversion row.
                    if (StringUtils.EqualsIgnoreCase(convertRow.InventoryInfo.FormID, "STK_Inventory") && StringUtils.EqualsIgnoreCase(data.linkEntryRow.SupplyFormID_Id, "STK_Inventory"))
                    {
                        data.linkEntryRow.SupplyInterID = convertRow.InventoryInfo.InterID;
                    }

                    // A clone copied from an inventory entry that is now supplied by a
                    // non-inventory bill drops its stock bill reference, warehouse and location.
                    if (StringUtils.EqualsIgnoreCase(data.linkEntryRow.SupplyFormID_Id, "STK_Inventory") && !StringUtils.EqualsIgnoreCase(newLinkEntryRow.SupplyFormID_Id, "STK_Inventory"))
                    {
                        newLinkEntryRow.StockEntryId = "";       
                        newLinkEntryRow.StockInterId = "";
                        newLinkEntryRow.StockFormId_Id = "";
                        newLinkEntryRow.SupplyStockID_Id = 0;
                        newLinkEntryRow.SupplyStockLocID_Id = 0;
                    }

                    //添加克隆行
                    billData.EntityList.Add(newLinkEntryRow);

                    // From here on linkEntryRow is the clone, so the requirement-order handling
                    // below acts on the moved part, not the kept remainder.
                    linkEntryRow = newLinkEntryRow;

                    // Partial coverage uses up everything left, so the loop ends after this entry.
                    convertQty = 0;
                }

                //仓库转采购，销售
                if (StringUtils.EqualsIgnoreCase(convertRow.InventoryInfo.FormID, "STK_Inventory"))
                {
                    //获取是否有仓库影响后不存在的关联日志
                    var convertLogData = linkConvertLogInDb.Where(p => p.SrcDemandFormId == billData.SrcFormID_Id && p.SrcDemandInterId == billData.SrcInterID && p.SrcDemandEntryId == billData.SrcEntryID
                        && p.ParentDemandFormId == billData.ParentFormID_Id && p.ParentDemandInterId == billData.ParentInterID && p.ParentDemandEntryId == billData.ParentEntryID
                        && p.DemandFormId == billData.DemandFormID_Id && p.DemandInterId == billData.DemandInterID && p.DemandEntryId == billData.DemandEntryID
                        && p.SrcFormId == convertRow.SrcBillInfo.FormID && p.SrcInterId == convertRow.SrcBillInfo.InterID && p.srcEntryId == convertRow.SrcBillInfo.EntryID
                        && p.TargetFormId == convertRow.SupplyBillInfo.FormID && p.TargetInterId == convertRow.SupplyBillInfo.InterID && p.TargetEntryId == convertRow.SupplyBillInfo.EntryID).ToList();

                    //若无，则寻找父供给关联关系
                    if (convertLogData.IsEmpty())
                    {
                        // Applies to inventory conversions only. A conversion log matching this
                        // link's source, parent and demand bills and the conversion's source and
                        // target bills leaves the link as is. With no such log, the entry is
                        // handed to RepeatRoSupplyInUnConvert together with the shared data.
                        Dictionary<string, object> parms = new Dictionary<string, object>();
                        parms.Add("linkData", billData);
                        parms.Add("linkEntryRow", linkEntryRow);
                        parms.Add("convertRow", convertRow);
                        parms.Add("ReserveLinkDataInDb", linkInDb);
                        parms.Add("linkConvertLogInDb", linkConvertLogInDb);
                        parms.Add("dataService", converParm["dataService"]);
                        parms.Add("RoData", converParm["RoData"]);

                        //按库存转换无法对应，去找父供给关联关系是否匹配
                        List<ReserveLinkView> links = RepeatRoSupplyInUnConvert(parms);
                        result.AddRange(links);
                    }
                }

                // billData is reported whether or not RepeatRoSupplyInUnConvert ran, because its
                // entries were already repointed or extended with a clone above.
                if (!result.Contains(billData))
                {
                    result.Add(billData);
                }

                if (convertQty <= 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves one link entry out of billData into a link whose demand is a requirement order,
        /// using the conversion log to find that order. Returns that link, or returns an empty list
        /// and leaves billData untouched when no log or no order object is found.
        /// </summary>
        private static List<ReserveLinkView> RepeatRoSupplyInUnConvert(Dictionary<string,object> parms)
        {
            List<ReserveLinkView> result = new List<ReserveLinkView>();

            ReserveLinkView billData = parms["linkData"] as ReserveLinkView;

            ReserveLinkView.Entity linkEntryRow = parms["linkEntryRow"] as ReserveLinkView.Entity;

            ConvertSelectRow convertRow = parms["convertRow"] as ConvertSelectRow;

            //当前关联关系
            List<ReserveLinkView> linkInDb = parms["ReserveLinkDataInDb"] as List<ReserveLinkView>;

            //转换日志
            List<ReserveLinkConvertLogView> linkConvertLogInDb = parms["linkConvertLogInDb"] as List<ReserveLinkConvertLogView>;

            //数据服务
            ReserveDataService dataService = parms["dataService"] as ReserveDataService;

            // RoData maps requirement-order ids to their loaded objects. The log's DemandInterId
            // is converted to long below to look one up.
            Dictionary<long, DynamicObject> ros = parms["RoData"] as Dictionary<long, DynamicObject>;

            DynamicObject ro = null;

            //获取关系表维度的计划订单
            var convertLogData = linkConvertLogInDb.Where(p => p.SrcDemandFormId == billData.SrcFormID_Id 
             && p.SrcDemandInterId == billData.SrcInterID && p.SrcDemandEntryId == billData.SrcEntryID && StringUtils.EqualsIgnoreCase(p.DemandFormId, "PLN_REQUIREMENTORDER")
             && p.SrcFormId == convertRow.SrcBillInfo.FormID && p.SrcInterId == convertRow.SrcBillInfo.InterID && p.srcEntryId == convertRow.SrcBillInfo.EntryID
             && p.TargetFormId == convertRow.SupplyBillInfo.FormID && p.TargetInterId == convertRow.SupplyBillInfo.InterID && p.TargetEntryId == convertRow.SupplyBillInfo.EntryID).FirstOrDefault();

            // The log must share billData's source demand, have PLN_REQUIREMENTORDER as its demand
            // form and match the conversion's source and target bills. Only the first such log is
            // used.
            if(convertLogData == null)
                return result;

            //获取行来源形态
            DynamicObjectType dyType = convertLogData.DataEntity.DynamicObjectType;

            //找到的父关联关系计划订单
            ros.TryGetValue(Convert.ToInt64(convertLogData.DemandInterId), out ro);

            if(ro == null)
                return result;


            // An existing link is matched on the source inter and entry ids and on the log's
            // parent and demand bills; the source form id is not compared.
            var roLink = linkInDb.Where(p => 
                    //原始需求
                   p.SrcInterID == convertLogData.SrcDemandInterId
                   && p.SrcEntryID == convertLogData.SrcDemandEntryId
                   //找到的父供给
                   && p.ParentFormID_Id == convertLogData.ParentDemandFormId
                   && p.ParentInterID == convertLogData.ParentDemandInterId
                   && p.ParentEntryID == convertLogData.ParentDemandEntryId
                   //计划订单
                   && p.DemandFormID_Id == convertLogData.DemandFormId
                   && p.DemandInterID == convertLogData.DemandInterId
                   && p.DemandEntryID == convertLogData.DemandEntryId)
                     .FirstOrDefault();

            // The requirement-order link receives a clone, so it does not share the object that is
            // removed from billData at the end.
            ReserveLinkView.Entity newLinkEntryRow = CloneEntryView(linkEntryRow);
            if (roLink == null)
            {
                //创建一个新的计划订单关联关系
                roLink = dataService.CreateLinkHeadByRo(ro, dyType);

                // A header built by CreateLinkHeadByRo takes its source demand fields from
                // billData, so it carries the same original demand.
                roLink.SrcFormID_Id = billData.SrcFormID_Id;
                roLink.SrcInterID = billData.SrcInterID;
                roLink.SrcEntryID = billData.SrcEntryID;
                roLink.SrcBillNo = billData.SrcBillNo;

                roLink.EntityList.Add(newLinkEntryRow);

                result.Add(roLink);
            }
            else
            {      
                roLink.EntityList.Add(newLinkEntryRow);   
                // The existing link's demand grows by the moved quantity.
                roLink.BaseDemandQty = roLink.BaseDemandQty + newLinkEntryRow.BaseSupplyQty;

                //判断计划订单物料部分
                var linkRoForMateiral =
                    billData.EntityList.Where(p => p.SupplyFormID_Id == roLink.DemandFormID_Id && p.SupplyInterID == roLink.DemandInterID && p.SupplyEntryID == roLink.DemandEntryID).FirstOrDefault();

                //物料部分,叠加量
                if (linkRoForMateiral != null)
                {
                    // In billData, an entry supplied by the requirement order itself stands for
                    // the order's material part. If one exists, its quantity grows by the moved
                    // amount. Otherwise a new entry is cloned, filled from the order and given the
                    // link's full updated demand.
                    linkRoForMateiral.BaseSupplyQty = linkRoForMateiral.BaseSupplyQty + linkEntryRow.BaseSupplyQty;
                }
                else
                {
                    //物料部分，创建新部分
                    ReserveLinkView.Entity newLinkEntryRow1 = CloneEntryView(linkEntryRow);
                    dataService.SetLinkEntryByRo(newLinkEntryRow1, ro);

                    // Example: a link demanding 5 that receives a moved 3 now demands 8, and the
                    // new material entry is given 8, not 3.
                    newLinkEntryRow1.BaseSupplyQty = roLink.BaseDemandQty;

                    billData.EntityList.Add(newLinkEntryRow1);
                }

                result.Add(roLink);
            }

            //删除原分录
            billData.EntityList.Remove(linkEntryRow);

            // linkEntryRow has been removed from billData in both branches, so the moved quantity
            // now sits only under the requirement-order link.
            return result;
        }

        /// <summary>
        /// Builds a demand split record. The original demand comes from the link, the old demand
        /// from the conversion's source bill and the new demand from its supply bill, with the
        /// yield rate and supply date carried over.
        /// </summary>
        public static DemandSplictRow CreateDemandSplictRow(ReserveLinkView billData, ConvertSelectRow convertRow)
        {
            // The nested initializers have no new, so they set members on the objects the
            // properties already return. DemandSplictRow's constructor must have created those
            // objects, or this throws a NullReferenceException.
            return new DemandSplictRow()
            {
                SrcDemandInfo =
                {
                    FormID = billData.SrcFormID_Id,
                    InterID = billData.SrcInterID,
                    EntryID = billData.SrcEntryID,
                    BillNo = billData.SrcBillNo
                },
                OriDemandInfo =
                {
                    FormID = convertRow.SrcBillInfo.FormID,
                    InterID = convertRow.SrcBillInfo.InterID,
                    EntryID = convertRow.SrcBillInfo.EntryID,
                    BillNo = convertRow.SrcBillInfo.BillNo
                },
                NewDemandInfo =
                {
                    FormID = convertRow.SupplyBillInfo.FormID,
                    InterID = convertRow.SupplyBillInfo.InterID,
                    EntryID = convertRow.SupplyBillInfo.EntryID,
                    BillNo = convertRow.SupplyBillInfo.BillNo
                },
                YieldRate = convertRow.YieldRate,
                NewDemandDate = convertRow.SupplyDate
            };
        }
    }
}
