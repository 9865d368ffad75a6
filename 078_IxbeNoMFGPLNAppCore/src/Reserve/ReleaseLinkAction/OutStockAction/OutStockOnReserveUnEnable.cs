/*
 * Releases reserved quantities on virtual reservation links when stock is issued, as one logic
 * unit whose inputs and outputs are bound through its properties. Do first rewrites each incoming
 * issue row's quantities from the inventory update query for the current operation, and stops if
 * no row is left with a positive base quantity. It then loads the reservation link views for the
 * rows' source bills and merges rows by source bill, inventory bill and supply org.
 * UnlockByOutStock then releases each merged row against matching link entries. These changes are
 * made in place on the shared ReserveLinkDataInDb list, and DeleteLinks and ReservelinkData are
 * only appended to, so both must arrive non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.PLN.App.Core;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction.OutStockAction
{
    /// <summary>
    /// 发料影响预留，取消预留启用 将已预留释放为待预留
    /// </summary>
    public class OutStockOnReserveUnEnable : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// Issue rows to release; ProcessInvData overwrites their BaseQty and SecInvQty in place,
        /// so the caller's rows hold the adjusted values afterwards.
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertRowInfo> UnLockByOutSotckInfo { get; set; }

        /// <summary>
        /// 预留关系数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 预留关系缓存
        /// </summary>
        [InputProperty, OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// Receives the data entity of each link whose entry list became empty; it is appended to
        /// but never created here.
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// Collects each touched link's data entity once, guarded by Contains before adding.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        public override string Name
        {
            get
            {
                return "OutStockOnReserveUnEnable";
            }
        }
        public override void Do()
        {
            // No issue rows means nothing is queried or changed.
            if (ListUtils.IsEmpty(UnLockByOutSotckInfo))
            {
                return;
            }
            this.ProcessInvData();
            // Checked after ProcessInvData because that step can zero every row, for example when
            // every matched inventory update is positive.
            if (!this.UnLockByOutSotckInfo.Any(p => { return p.BaseQty > 0; }))
            {
                return;
            }
            List<OriBillInfo> lkSrcBillList = this.UnLockByOutSotckInfo.Select(p => p.SrcBillInfo).Distinct(new OriBillCompare()).ToList();
            // Links are loaded only for distinct source bills, with OriBillCompare deciding which
            // bills count as equal; the cache is rebuilt from the same views.
            this.ReserveLinkDataInDb = this.DataService.GetAllRelationLinkView(lkSrcBillList, LinkMetaData.BusinessInfo, false);
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);

            // Rows sharing source bill, inventory bill and supply org are released once with
            // summed quantities, e.g. rows of 3 and 4 become one row of 7; TargetBillInfo is not
            // carried over, since it was needed only for the lookup key in ProcessInvData.
            List<ConvertRowInfo> mergeTargetList = this.UnLockByOutSotckInfo.GroupBy(p => new { srcFormId = p.SrcBillInfo.FormID, srcInterId = p.SrcBillInfo.InterID, srcEntryID = p.SrcBillInfo.EntryID, supplyFormId = p.InventoryInfo.FormID, supplyInterId = p.InventoryInfo.InterID, supplyEntryId = p.InventoryInfo.EntryID, supplyOrgId=p.SupplyOrgId }).Select(p =>
            {
                return new ConvertRowInfo()
                {
                    SrcBillInfo = new OriBillInfo(p.Key.srcFormId, p.Key.srcInterId, p.Key.srcEntryID),
                    InventoryInfo = new OriBillInfo(p.Key.supplyFormId, p.Key.supplyInterId, p.Key.supplyEntryId),
                    SupplyOrgId = p.Key.supplyOrgId,
                    BaseQty = p.Sum(c => c.BaseQty),
                    SecInvQty = p.Sum(c => c.SecInvQty)
                };
            }).ToList();

            // Merged rows run in sequence against the same in-memory link views, so a later row
            // sees quantities and entries already reduced or removed by an earlier one.
            foreach (var item in mergeTargetList)
            {
                UnlockByOutStock(item);
            }
        }
        /// <summary>
        /// Replaces each row's quantities with the inventory change recorded for the current
        /// operation, matched by target bill form, id and entry plus inventory id, so rows repeated
        /// by the upstream grouping carry the recorded change rather than their own amounts; rows
        /// with no matching record keep their original quantities.
        /// </summary>
        private void ProcessInvData() 
        {
            // 因发料释放预留走的汇总的分组条件过多，会重复释放预留量，以下按现存的量处理
            var invBillInfos = this.UnLockByOutSotckInfo.Select(p => p.InventoryInfo).ToList();
            string operationId = "";
            Option.TryGetVariableValue("OperationId", out operationId); //操作ID
            DynamicObjectCollection docInvViewInfo = ReserveLinkExtend.GetUpdateInvQtyWithBillInfo(this.Context, invBillInfos.Select(p => p.InterID),operationId);
             // Keys are FBILLFORMID_FBILLID_FBILLENTRYID_finventoryid with the entry id passed
             // through StringNullTrim; GroupBy makes keys unique so ToDictionary meets no
             // duplicate, and only the first record per key is read below.
             Dictionary<string, IGrouping<string, DynamicObject>> dicInvItems = docInvViewInfo.GroupBy(p => string.Format("{0}_{1}_{2}_{3}",
                p["FBILLFORMID"].ToString(), p["FBILLID"].ToString(), OtherExtend.StringNullTrim(Convert.ToString(p["FBILLENTRYID"])), p["finventoryid"].ToString()))
                .ToDictionary(d => d.Key, d => d);
            string itemKey = "";
            IGrouping<string, DynamicObject> singleRows = null;
            DynamicObject sigleRow;
            decimal baseQty;
            decimal secInvQty;
            foreach (var row in this.UnLockByOutSotckInfo)
            {
                itemKey = string.Format("{0}_{1}_{2}_{3}", row.TargetBillInfo.FormID, row.TargetBillInfo.InterID, row.TargetBillInfo.EntryID, row.InventoryInfo.InterID);
                if (dicInvItems.TryGetValue(itemKey, out singleRows))
                {
                    sigleRow = singleRows.FirstOrDefault();
                    baseQty = Convert.ToDecimal(sigleRow["fupdatebaseQty"]);
                    secInvQty = Convert.ToDecimal(sigleRow["fupdatesecqty"]);

                    // A non-positive base update is negated into a release amount, e.g. -8 becomes
                    // BaseQty 8; a positive one sets BaseQty to 0 so nothing is released, leaving
                    // SecInvQty untouched, while in the release case the secondary quantity is
                    // taken as a magnitude.
                    if (baseQty <= 0)
                    {
                        row.BaseQty = 0 - baseQty;
                        if (secInvQty <= 0)
                        {
                            row.SecInvQty = 0 - secInvQty;
                        }
                        else
                        {
                            row.SecInvQty = secInvQty;
                        }
                    }
                    else
                    {
                        row.BaseQty = 0;
                    }
                }
            }
            
        }
        /// <summary>
        /// Releases one merged row against virtual link entries whose link has the row's source
        /// bill as both source and demand and whose entry's supply form and id match the inventory
        /// bill; the inventory entry id is not compared.
        /// </summary>
        private void UnlockByOutStock(ConvertRowInfo outStockInfo)
        {
            if (outStockInfo.BaseQty == 0)
            {
                return;
            }
            // Entries with a release date are ordered by ascending date and placed first; undated
            // entries follow in stored order after the AddRange below.
            List<Tuple<ReserveLinkView, ReserveLinkView.Entity>> unLockSortByDateTemp = ReserveLinkDataInDb.SelectMany(p => p.EntityList
            , (lk, lkEn) => new { p = lk, c = lkEn }
            ).Where(p => p.p.SrcFormID_Id == outStockInfo.SrcBillInfo.FormID && p.p.SrcInterID == outStockInfo.SrcBillInfo.InterID && p.p.SrcEntryID == outStockInfo.SrcBillInfo.EntryID && p.p.DemandFormID_Id == outStockInfo.SrcBillInfo.FormID && p.p.DemandInterID == outStockInfo.SrcBillInfo.InterID 
            && p.p.DemandEntryID == outStockInfo.SrcBillInfo.EntryID && p.c.SupplyFormID_Id == outStockInfo.InventoryInfo.FormID && p.c.SupplyInterID == outStockInfo.InventoryInfo.InterID && p.c.LinkType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.ReserveLinkType.Virtual).ToString() && p.c.ReleaseDate != null).OrderBy(p => p.c.ReleaseDate).Select(a => new Tuple<ReserveLinkView, ReserveLinkView.Entity>(a.p, a.c)).ToList();
           List<Tuple<ReserveLinkView, ReserveLinkView.Entity>>  unLockSortByDate = ReserveLinkDataInDb.SelectMany(p => p.EntityList
            , (lk, lkEn) => new { p = lk, c = lkEn }
            ).Where(p => p.p.SrcFormID_Id == outStockInfo.SrcBillInfo.FormID && p.p.SrcInterID == outStockInfo.SrcBillInfo.InterID && p.p.SrcEntryID == outStockInfo.SrcBillInfo.EntryID && p.p.DemandFormID_Id == outStockInfo.SrcBillInfo.FormID && p.p.DemandInterID == outStockInfo.SrcBillInfo.InterID
            && p.p.DemandEntryID == outStockInfo.SrcBillInfo.EntryID && p.c.SupplyFormID_Id == outStockInfo.InventoryInfo.FormID && p.c.SupplyInterID == outStockInfo.InventoryInfo.InterID && p.c.LinkType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.ReserveLinkType.Virtual).ToString() && p.c.ReleaseDate == null).Select(a => new Tuple<ReserveLinkView, ReserveLinkView.Entity>(a.p, a.c)).ToList();
            unLockSortByDateTemp.AddRange(unLockSortByDate);
            if (ListUtils.IsEmpty(unLockSortByDateTemp))
            {
                return;
            }
            decimal baseQty = outStockInfo.BaseQty;
            decimal secInvQty = outStockInfo.SecInvQty;
            // The loop walks this materialized list, so removing entries from a link's EntityList
            // inside it does not disturb iteration.
            foreach (var u in unLockSortByDateTemp)
            {
                // Fully covered entries are consumed and removed; the first uncovered one is
                // reduced by the remainder and the loop stops. E.g. releasing 10 against supplies
                // 4 and 9 on demand 13: the first entry goes, leaving 6 and demand 9; the second
                // drops to 3, with demand 3.
                if (baseQty >= u.Item2.BaseSupplyQty)
                {
                    u.Item1.BaseDemandQty -= u.Item2.BaseSupplyQty;
                    baseQty = baseQty - u.Item2.BaseSupplyQty;  //未预留数量
                    u.Item2.BaseSupplyQty = 0;
                    u.Item1.EntityList.Remove(u.Item2);
                    // SubSecQty takes secInvQty by ref, so the remaining secondary quantity
                    // carries over between entries; the flag differs between the removal and
                    // partial branches.
                    this.DataService.SubSecQty(u.Item2,ref secInvQty, true);
                }
                else
                {
                    u.Item1.BaseDemandQty -= baseQty;
                    u.Item2.BaseSupplyQty -= baseQty;
                    baseQty = 0;
                    this.DataService.SubSecQty(u.Item2, ref secInvQty, false);

                }
                // Demand is clamped at zero because several entries of one link can together
                // subtract more than the demand held.
                if (u.Item1.BaseDemandQty < 0)
                {
                    u.Item1.BaseDemandQty = 0;
                }
                // A link left with no entries is queued for deletion and is still recorded in
                // ReservelinkData below.
                if (ListUtils.IsEmpty(u.Item1.EntityList))
                { 
                    this.DeleteLinks.Add(u.Item1.DataEntity);
                }
                if (!ReservelinkData.Contains(u.Item1.DataEntity))
                {
                    this.ReservelinkData.Add(u.Item1.DataEntity);
                }
                if (baseQty <= 0)
                {
                    break;
                }
            }
        }
    }
}
