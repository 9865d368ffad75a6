/*
 * Builds the demand-side ("to") tree of the reserve link query by recursively following reserve
 * links from each supply bill to the links that hang off it. Link lookups go through prebuilt
 * dictionaries that are fields of this partial class (dicSupplyLinkCache, dicParentLinkCache,
 * dicDemandLinkCache and their source-keyed variants), chosen by whether a link has a source bill
 * and whether the form is in ppbomFormId. Each tree row is a TreeToEntry whose
 * ToRowId/ToParentRowId pair links it to its parent. Row fields are copied from bill data read
 * through GetBillDataFromCache, which fills billDataCache on a miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留关系综合查询插件
    /// </summary>
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 需求方所有信息
        /// </summary>
        /// <param name="links"></param>
        /// <param name="parentBillInfo"></param>
        /// <param name="parentRow"></param>
        /// <param name="allToData"></param>
        /// <param name="maxLevel"></param>
        private void CreateToTree(IEnumerable<ReserveLinkView> links, ReserveQueryBillInfo parentBillInfo, ReserveLinkQueryView.TreeToEntry parentRow, ref List<DynamicObject> allToData, int maxLevel = 30)
        {
            // Depth guard: the default of 30 is reduced to 29 on entry and passed down, so the
            // call that receives 0 drops to -1 and returns, which limits the walk to 30 nested
            // levels.
            maxLevel = maxLevel - 1;
            if (maxLevel < 0)
            {
                return;
            }
            // Every supply row built in this call hangs under the same parent row, whatever link
            // it came from.
            var toRow = parentRow;
            foreach (var row in links)
            {
                #region  单头表体
                //单头数据上移一级显示
                var srcBillInfo = new OriBillInfo(row.SrcFormID_Id, row.SrcInterID, row.SrcEntryID);
                // The link's own bill number is used first; it is filled from the cached bill data
                // further down only when it is blank.
                srcBillInfo.BillNo = row.SrcBillNo;
                var srcEntrySeq = "";
                // With no source form, srcEntrySeq stays empty and no cached data is read, so the
                // top column shows only the link's bill number or nothing.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcBillInfo.FormID))
                {
                    DynamicObject toData = null;
                    // These three forms are read with the second ReserveQueryBillInfo argument
                    // false; every other form is read with true.
                    if (srcBillInfo.FormID == "PRD_MO"
                        || srcBillInfo.FormID == "PLN_PLANORDER"
                        || srcBillInfo.FormID == "SUB_SUBREQORDER")
                    {
                        toData = GetBillDataFromCache(new ReserveQueryBillInfo(srcBillInfo, false));
                        var TopEntrySeq = toData.GetDynamicObjectItemValue("RelationEntrySeq", 0L);
                        srcEntrySeq = TopEntrySeq.ToString();
                        // The bill number is taken from the cached data's RelationBillNo only when
                        // the link carries none.
                        if (string.IsNullOrWhiteSpace(srcBillInfo.BillNo))
                        {
                            srcBillInfo.BillNo = toData.GetDynamicObjectItemValue("RelationBillNo", "");
                        }
                    }
                    else
                    {
                        //其它默认取需求方0为当前单据本身表体数据
                        toData = GetBillDataFromCache(new ReserveQueryBillInfo(srcBillInfo, true));
                        srcEntrySeq = toData.GetDynamicObjectItemValue("RelationEntrySeq", 0L).ToString();
                        if (string.IsNullOrWhiteSpace(srcBillInfo.BillNo))
                        {
                            srcBillInfo.BillNo = toData.GetDynamicObjectItemValue("RelationBillNo", "");
                        }
                    }
                }
                #endregion

                #region 需求表体
                // Each detail of the link becomes one supply row at the next level down.
                foreach (var detail in row.EntityList)
                {
                    // The supply bill is looked up with the flag false and with the detail's
                    // entity key, unlike the source bill above.
                    var supplyBillInfo = new ReserveQueryBillInfo(detail.SupplyFormID_Id, detail.SupplyInterID, detail.SupplyEntryID, false, detail.SupplyEntityKey);
                    // A fresh sequential GUID is the row id, and the level is the parent's level
                    // plus one, e.g. a parent at level "2" gives "3".
                    var supplyRow = CreteToRow(supplyBillInfo.BillInfo, toRow.ToRowId, SequentialGuid.NewGuid().ToString(), (Convert.ToInt32(parentRow.ToLevel) + 1).ToString());
                    supplyRow.ToBaseQty = detail.BaseSupplyQty;
                    supplyRow.TopFormId_Id = srcBillInfo.FormID;
                    // The entry sequence is appended only when it is present and not "0": bill
                    // "MO001" with sequence "3" gives "MO001/3", with "0" gives "MO001".
                    supplyRow.TopBillNoAndSeq = srcBillInfo.BillNo + (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcEntrySeq) || srcEntrySeq == "0" ? "" : "/" + srcEntrySeq);
                    supplyRow.ToReserveType = row.ReserveType;
                    // Passing false fills the row from the supply side: supply date,
                    // BaseSupplyQty, supply org and supplier.
                    FillToEntryProperty(supplyBillInfo, supplyRow, false);
                    // The row is added before its children are searched, so allToData ends up in
                    // depth-first order with each parent ahead of its descendants.
                    allToData.Add(supplyRow);

                    // When the parent bill is an inventory record, its supply rows are kept but no
                    // further levels are searched below them.
                    if (parentBillInfo.BillInfo.FormID == "STK_Inventory") continue;
                    //再下一层需求数据---性能问题大
                    var linkList = SearchSupplyLink(supplyBillInfo, row);
                    // SearchSupplyLink may come back without a list, so emptiness is tested with
                    // ListUtils.IsEmpty before Count is read.
                    if (!ListUtils.IsEmpty(linkList) && linkList.Count > 0)
                    {
                        // The supply bill becomes the parent for the next level, and the already
                        // reduced maxLevel is passed on so the depth limit holds across the whole
                        // recursion.
                        CreateToTree(linkList, supplyBillInfo, supplyRow, ref allToData, maxLevel);
                    }
                    else
                    {
                        // Only a leaf with zero base quantity is dropped; a zero-quantity row that
                        // has child rows stays in the tree so those children keep their parent.
                        if (supplyRow.ToBaseQty == 0)
                        {
                            allToData.Remove(supplyRow);
                        }
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Creates an empty demand-side tree row on a new DynamicObject of the view's FTreeToEntry
        /// type and fills only the identity and tree-link fields; the rest is filled by
        /// FillToEntryProperty.
        /// </summary>
        private ReserveLinkQueryView.TreeToEntry CreteToRow(OriBillInfo billInfo, string parentRowId, string rowId, string level)
        {
            var toRowEntity = this.View.BillBusinessInfo.GetEntity("FTreeToEntry");
            var toRow = new ReserveLinkQueryView.TreeToEntry(new DynamicObject(toRowEntity.DynamicObjectType))
            {
                ToLevel = level,
                ToFromId_Id = billInfo.FormID,
                TobillInterId = billInfo.InterID,
                ToBillEntryId = billInfo.EntryID,
                ToParentRowId = parentRowId,
                ToRowId = rowId,
            };
            return toRow;
        }
        /// <summary>
        /// Supply-side counterpart of CreteToRow: builds an FTreeFromEntry row holding the bill
        /// identity, level and tree-link ids, and leaves the other fields for
        /// FillFromEntryProperty.
        /// </summary>
        private ReserveLinkQueryView.TreeFromEntry CreateFromRow(OriBillInfo billInfo, string parentRowId, string rowId, string level)
        {
            var fromRowEntity = this.View.BillBusinessInfo.GetEntity("FTreeFromEntry");
            var fromRow = new ReserveLinkQueryView.TreeFromEntry(new DynamicObject(fromRowEntity.DynamicObjectType))
            {
                FromLevel = level,
                FromId_Id = billInfo.FormID,
                FromBillInterId = billInfo.InterID,
                FromBillEntryId = billInfo.EntryID,
                FromParentRowId = parentRowId,
                FromRowId = rowId,
            };
            return fromRow;
        }
        /// <summary>
        ///  根据需求单据查询供应关系
        /// </summary>
        /// <param name="supplyBillInfo"></param>
        /// <param name="srcDemandInfo"></param>
        /// <param name="isFindAll">true=忽略传入的来源 产出全部关系数据，false=按传入的来源产出来源是无的关系数据</param>
        /// <returns></returns>
        private List<ReserveLinkView> SearchDemandLink(ReserveQueryBillInfo supplyBillInfo, OriBillInfo srcDemandInfo = null, bool isFindAll = false)
        {
            List<ReserveLinkView> findedLinks = new List<ReserveLinkView>();
            // With no current reserve link data there is nothing to search, so an empty list is
            // returned.
            if (ListUtils.IsEmpty(currentReserveLinkInfo))
            {
                return findedLinks;
            }
            // Without a source demand bill, the lookup is by the supply bill's own key alone.
            if (srcDemandInfo == null || string.IsNullOrWhiteSpace(srcDemandInfo.FormID))
            {
                dicSupplyLinkCache.TryGetValue(supplyBillInfo.GetKey(), out findedLinks);
                if (!ListUtils.IsEmpty(findedLinks) && !isFindAll)
                {
                    // Unless isFindAll is set, only links without a source form are kept; Where
                    // builds a new list, so the cached list is left unchanged.
                    findedLinks = findedLinks.Where(p => string.IsNullOrWhiteSpace(p.SrcFormID_Id)).ToList();
                }
            }
            else
            {
                // With a source bill the key is composite: the source's primary key, an
                // underscore, then the supply bill key.
                var srcLinkkey = srcDemandInfo.GetPkKey() + "_" + supplyBillInfo.GetKey();
                dicSupplyLinkCache.TryGetValue(srcLinkkey, out findedLinks);
            }
            if (!ListUtils.IsEmpty(findedLinks))
            {
                // Distinct relies on the equality of ReserveLinkView to drop repeated links.
                findedLinks = findedLinks.Distinct().ToList();
            }
            else
            {
                // A failed or empty lookup ends in a new empty list, so callers of this method
                // always get a list.
                findedLinks = new List<ReserveLinkView>();
            }
            return findedLinks;
        }

        /// <summary>
        /// 根据供应单据查找需求关系
        /// 来源是BOm时需要去除需求方和当前link相同的数据
        /// </summary>
        /// <param name="demandBillInfo"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        private List<ReserveLinkView> SearchSupplyLink(ReserveQueryBillInfo demandBillInfo, ReserveLinkView link)
        {
            List<ReserveLinkView> findedLinks = new List<ReserveLinkView>();
            OriBillInfo srcDemandInfo = null;
            if (link != null)
            {
                // The link's source bill decides below whether the plain or the source-keyed
                // caches are searched.
                srcDemandInfo = new OriBillInfo(link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
            }
            if (srcDemandInfo == null || string.IsNullOrWhiteSpace(srcDemandInfo.FormID))
            {
                // Forms listed in ppbomFormId are looked up in the parent-link cache, keyed by the
                // bill's primary key.
                if (ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID))
                {


                    // A plan order that carries an entry id is the one case in ppbomFormId that
                    // goes to the demand-link cache instead of the parent-link cache.
                    if (!(demandBillInfo.BillInfo.FormID == "PLN_PLANORDER"
                        && demandBillInfo.BillInfo.EntryID != ""))
                    {
                        dicParentLinkCache.TryGetValue(demandBillInfo.BillInfo.GetPkKey(), out findedLinks);

                    }
                    else
                    {
                        dicDemandLinkCache.TryGetValue(demandBillInfo.BillInfo.GetPkKey(), out findedLinks);
                    }
                }
                else
                {
                    dicDemandLinkCache.TryGetValue(demandBillInfo.BillInfo.GetPkKey(), out findedLinks);
                }
            }
            else
            {
                // Same composite key shape as in SearchDemandLink, but built from the demand
                // bill's primary key rather than from GetKey.
                var srcLinkkey = srcDemandInfo.GetPkKey() + "_" + demandBillInfo.BillInfo.GetPkKey();
                // Same choice between parent and demand caches as in the branch without a source,
                // applied to the source-keyed caches.
                if (ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID))
                {
                    if (!(demandBillInfo.BillInfo.FormID == "PLN_PLANORDER"
                        && demandBillInfo.BillInfo.EntryID != ""))
                    {
                        dicSrcParentLinkCache.TryGetValue(srcLinkkey, out findedLinks);
                    }
                    else
                    {
                        dicSrcDemandLinkCache.TryGetValue(srcLinkkey, out findedLinks);
                    }
                }
                else
                {
                    dicSrcDemandLinkCache.TryGetValue(srcLinkkey, out findedLinks);
                }
            }
            // The current link is removed so the recursion does not walk back into the link it
            // came from. The removal works on a copy, so the cached list stays intact for later
            // lookups with the same key.
            if(!ListUtils.IsEmpty(findedLinks) && link != null && findedLinks.Contains(link))
            {
                findedLinks = new List<ReserveLinkView>(findedLinks);
                findedLinks.Remove(link);
            }
            if (!ListUtils.IsEmpty(findedLinks))
            {
                // Unlike SearchDemandLink, a failed lookup is not replaced by an empty list, so
                // the result may hold no list at all.
                findedLinks = findedLinks.Distinct().ToList();
            }
            return findedLinks;
        }


        /// <summary>
        /// 填充供应方属性值
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="fromRow"></param>
        /// <param name="isDemand"></param>
        /// <param name="isRootRow"></param>
        protected void FillFromEntryProperty(ReserveQueryBillInfo billInfo, ReserveLinkQueryView.TreeFromEntry fromRow, bool isDemand, bool isRootRow = false)
        {
            // IsDemand is set on the caller's object before the cache read and stays set after
            // this method returns.
            billInfo.IsDemand = isDemand;
            // 从缓存里取--1 单据+pkid
            var data = this.GetBillDataFromCache(billInfo);
            // The demand side takes the demand date, BaseDemandQty, demand org and customer; the
            // supply branch takes the supply counterparts and the supplier instead.
            if (isDemand)
            {
                // Missing values fall back to the current time for dates, 0 for ids and
                // quantities, and an empty string for text.
                fromRow.FromDate = data.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                fromRow.FromBillNo = data.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                fromRow.FromMaterialId_Id = data.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                fromRow.FromBizQty = data.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                fromRow.FromBaseUnit_Id = data.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                fromRow.FromBomId_Id = data.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                fromRow.FromMtoNo = data.GetDynamicObjectItemValue<string>("MtoNo", "");
                fromRow.FromLot_Id = data.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                fromRow.FromAuxPropId_Id = data.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                fromRow.FromStockId_Id = data.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                fromRow.FromStockLocId_Id = data.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                fromRow.FromSeqNo = data.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                // As in CreateToTree, sequence "0" means no suffix: "PO01" with sequence "0" stays
                // "PO01", with "2" becomes "PO01/2".
                fromRow.FromBillNoAndSeq = fromRow.FromBillNo + (fromRow.FromSeqNo == "0" ? "" : "/" + fromRow.FromSeqNo);
                fromRow.FromBizOrgId_Id = data.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0);
                fromRow.FromCustId_Id = data.GetDynamicObjectItemValue<long>("CustId_Id", 0);
                // The unit is written through the DataEntity indexer under the key FFromUnit_Id
                // rather than through a typed property.
                fromRow.DataEntity["FFromUnit_Id"] = data.GetDynamicObjectItemValue<long>("UnitId_Id", 0);
            }
            else
            {
                fromRow.FromDate = data.GetDynamicObjectItemValue<DateTime>("SupplyDate", DateTime.Now);
                fromRow.FromBillNo = data.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                fromRow.FromMaterialId_Id = data.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                fromRow.FromBizQty = data.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0);
                fromRow.FromBaseUnit_Id = data.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                fromRow.FromBomId_Id = data.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                fromRow.FromMtoNo = data.GetDynamicObjectItemValue<string>("MtoNo", "");
                fromRow.FromLot_Id = data.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                fromRow.FromAuxPropId_Id = data.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                fromRow.FromStockId_Id = data.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                fromRow.FromStockLocId_Id = data.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                fromRow.FromSeqNo = data.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                fromRow.FromBillNoAndSeq = fromRow.FromBillNo + (fromRow.FromSeqNo == "0" ? "" : "/" + fromRow.FromSeqNo);
                fromRow.FromBizOrgId_Id = data.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
                fromRow.FromSupplierId_Id = data.GetDynamicObjectItemValue<long>("SupplierId_Id", 0);
                fromRow.DataEntity["FFromUnit_Id"] = data.GetDynamicObjectItemValue<long>("UnitId_Id", 0);
            }
            // Inventory rows show the system date from MFGServiceHelper.GetSysDate instead of the
            // date read from the bill data.
            if (fromRow.FromId_Id == "STK_Inventory")
            {
                fromRow.FromDate = MFGServiceHelper.GetSysDate(this.Context);
            }

        }
        /// <summary>
        /// 填充需求方属性值
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="toRow"></param>
        /// <param name="isDemand"></param>
        /// <param name="isRootRow"></param>
        private void FillToEntryProperty(ReserveQueryBillInfo billInfo, ReserveLinkQueryView.TreeToEntry toRow, bool isDemand, bool isRootRow = false)
        {
            // Demand-side counterpart of FillFromEntryProperty with the same rule: isDemand picks
            // demand or supply fields, and it is stored on the caller's billInfo.
            billInfo.IsDemand = isDemand;
            // 从缓存里取--1 单据+pkid
            var data = this.GetBillDataFromCache(billInfo);
            if (isDemand)
            {
                toRow.FDate = data.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                toRow.ToBillNo = data.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                toRow.ToMaterialId_Id = data.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                toRow.ToBizQty = data.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                toRow.ToBaseUnitId_Id = data.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                toRow.ToBomId_Id = data.GetDynamicObjectItemValue<long>("BomId_Id", 0);

                toRow.ToMtoNo = data.GetDynamicObjectItemValue<string>("MtoNo", "");
                toRow.ToLot_Id = data.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                toRow.ToAuxpropID_Id = data.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                toRow.ToStockId_Id = data.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                toRow.ToStockLocId_Id = data.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                toRow.ToBillSeqNo = data.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                // The same "0" sequence rule as the supply-side fill decides whether "/seq" is
                // appended.
                toRow.ToBillNoAndSeq = toRow.ToBillNo + (toRow.ToBillSeqNo == "0" ? "" : "/" + toRow.ToBillSeqNo);
                toRow.ToBizOrgId_Id = data.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0);
                toRow.ToCustId_Id = data.GetDynamicObjectItemValue<long>("CustId_Id", 0);
                // The unit goes through the DataEntity indexer under ToUnitId_Id.
                toRow.DataEntity["ToUnitId_Id"] = data.GetDynamicObjectItemValue<long>("UnitId_Id", 0);
            }
            else
            {
                toRow.FDate = data.GetDynamicObjectItemValue<DateTime>("SupplyDate", DateTime.Now);
                toRow.ToBillNo = data.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                toRow.ToMaterialId_Id = data.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                toRow.ToBizQty = data.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0);
                toRow.ToBaseUnitId_Id = data.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                toRow.ToBomId_Id = data.GetDynamicObjectItemValue<long>("BomId_Id", 0);

                toRow.ToMtoNo = data.GetDynamicObjectItemValue<string>("MtoNo", "");

                toRow.ToLot_Id = data.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                toRow.ToAuxpropID_Id = data.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                toRow.ToStockId_Id = data.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                toRow.ToStockLocId_Id = data.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                toRow.ToBillSeqNo = data.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                toRow.ToBillNoAndSeq = toRow.ToBillNo + (toRow.ToBillSeqNo == "0" ? "" : "/" + toRow.ToBillSeqNo);
                toRow.ToBizOrgId_Id = data.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
                toRow.ToSupplierId_Id = data.GetDynamicObjectItemValue<long>("SupplierId_Id", 0);
                toRow.DataEntity["ToUnitId_Id"] = data.GetDynamicObjectItemValue<long>("UnitId_Id", 0);
            }
            // Inventory rows show the system date here as well, replacing the value read from the
            // bill data.
            if (toRow.ToFromId_Id == "STK_Inventory")
            {
                toRow.FDate = MFGServiceHelper.GetSysDate(this.Context);
            }

        }
        /// <summary>
        /// 目前插件方案在按生产订单查询时，只取 一级生产订单的PM物料层级 为需求来源 （下级生产订单的BOM也按上级需求反查）
        /// 一级物料的PM订单需求来源为需求内容为 上级生产订单的BOM, 下级物料的PM订单需求来源，需求内容为 其上级物料层级
        ///来源为MRP的在单子查询时需要取 MRP结果或采购计划单对应的 需求方单据
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        protected DynamicObject GetBillDataFromCache(ReserveQueryBillInfo billInfo)
        {
            DynamicObject dynamicObject = null;
            // Bill data is cached by the billInfo key, so repeated rows for the same bill and side
            // read it only once.
            billDataCache.TryGetValue(billInfo.GetKey(), out dynamicObject);
            if (dynamicObject == null)
            {
                // On a miss, this bill alone is loaded through GetBillInfoByMrpMapInfo, which is
                // expected to add it to billDataCache, and the cache is then read again.
                GetBillInfoByMrpMapInfo(new List<ReserveQueryBillInfo>() { billInfo });
                billDataCache.TryGetValue(billInfo.GetKey(), out dynamicObject);
            }
            // If the load added nothing under this key, null is returned and the fill methods
            // receive no data.
            return dynamicObject;
        }
    }

}
