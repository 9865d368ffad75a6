/*
 * Sorts the rows being closed into the release lists that later reserve steps use. Do first splits
 * off reserve-link rows (PLN_RESERVELINK) and, unless the select-bill flag is set, inventory rows.
 * GetReserveData then makes sure ReserveLinkDataInDb holds the link views: it queries DataService
 * when none were passed in, and loads any reserve-link headers that those split-off rows name. The
 * remaining rows are matched against the link views. Rows that are a link's source go to
 * ReleaseBySrcDemand, and the others are matched as parent, demand and supply keys to fill
 * ReleaseByDemand and ReleaseBySupply. ReserveLinkDataInDb is both input and output, so a
 * temporary week-plan filter is undone before Do ends.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 关闭预留数据分类
    /// </summary>
    public class ReleaseDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region 参数

        /// <summary>
        /// 事件执行上下文
        /// </summary>
        [InputProperty] public IxbeNo.Core.MFG.PLN.Reserved.PlugIn.ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty] public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty] public OperateOption Option { get; set; }

        /// <summary>
        /// 预留关系元数据
        /// </summary>
        [InputProperty] public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 预留数据服务
        /// </summary>
        [InputProperty] public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 关系单据数据实体ID
        /// </summary>
        [InputProperty] public Dictionary<string, string> RelationDemandBillForm { get; set; }

        /// <summary>
        /// 关闭的预留单据行
        /// </summary>
        [InputProperty] public IEnumerable<ReleaseRowInfo> CloseRows { get; set; }

        /// <summary>
        /// 是否释放强制预留
        /// </summary>
        [InputProperty, OutputProperty]
        public bool IsReleaseStrongReserve { get; set; }

        #endregion

        #region 出参

        /// <summary>
        /// 根据单据行获得上游单据释放
        /// </summary>
        [OutputProperty] public List<OriBillInfo> ReleaseBySrcDemand { get; set; }

        /// <summary>
        /// 根据需求单据获得需求单据
        /// </summary>
        [OutputProperty] public List<DemandRowInfo> ReleaseByDemand { get; set; }

        /// <summary>
        /// 根据供应单据释放
        /// </summary>
        [OutputProperty] public List<SupplyRowInfo> ReleaseBySupply { get; set; }

        /// <summary>
        /// 根据及时领料释放
        /// </summary>
        [OutputProperty] public List<ReleaseRowInfo> ReleaseByInv { get; set; }

        /// <summary>
        /// 根据工程变更释放
        /// </summary>
        [OutputProperty] public List<ReleaseRowInfo> ReleaseByReserveEntry { get; set; }

        /// <summary>
        /// 及时领料库存公共状态信息
        /// </summary>
        [OutputProperty] public Dictionary<string, InvStockQty> FreeInventoryInfo { get; set; }

        #endregion

        #region 参数\出参
        /// <summary>
        /// 预留关系视图数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 预留关系视图数据缓存
        /// </summary>
        [OutputProperty, InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        #endregion
        public override string Name
        {
            get { return "ReleaseDataClassifyAction"; }
        }

        /// <summary>
        /// 是否选单取自动下达来源
        /// </summary>
        private bool isSelBillGetDS = false;

        /// <summary>
        /// Returns at once, leaving every output as it was, when there is no row to close.
        /// Otherwise the five release lists are replaced by fresh lists before anything is added,
        /// and FreeInventoryInfo is set only on the path that handles inventory rows.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(CloseRows))
            {
                return;
            }

            var productId = string.Empty;
            // productId stays empty if the option has no OperationId value; it is only passed to
            // the free-inventory query below.
            Option.TryGetVariableValue("OperationId", out productId);
            // Kept in a field because the same flag decides, at the end of Do, whether the
            // week-plan filter must be undone.
            Option.TryGetVariableValue("IsSelBillGetDS", out isSelBillGetDS);

            // 确定输出变量
            ReleaseBySrcDemand = new List<OriBillInfo>();
            ReleaseBySupply = new List<SupplyRowInfo>();
            ReleaseByInv = new List<ReleaseRowInfo>();
            ReleaseByDemand = new List<DemandRowInfo>();
            ReleaseByReserveEntry = new List<ReleaseRowInfo>();

            // Reserve-link rows are released by their link entry rather than by source, demand or
            // supply keys, so they leave CloseRows before matching. For example, three rows (one
            // PLN_RESERVELINK, one STK_Inventory, one other) leave two here.
            if (CloseRows.Any(p => p.FormID.EqualsIgnoreCase("PLN_RESERVELINK")))
            {
                ReleaseByReserveEntry = CloseRows.Where(p => p.FormID.EqualsIgnoreCase("PLN_RESERVELINK")).ToList();
                CloseRows = CloseRows.Except(ReleaseByReserveEntry).ToList();
            }
            // Must run after the split, because the query uses the reduced CloseRows and the extra
            // headers it loads come from ReleaseByReserveEntry.
            GetReserveData();
            // When every closed row was a reserve-link row, nothing is left to classify, but the
            // loaded link data stays in place for later steps.
            if (ListUtils.IsEmpty(CloseRows))
            {
                return;
            }
            var ReserveLinkDataIsWeekLinkOnlyInDb = new List<ReserveLinkView>();
            var otheSupplyBillInfo = new List<OriBillInfo>();
            IEnumerable<ReleaseRowInfo> realseRows = null;
            var isReleaseWeekLinkOnly = false;
            // With the select-bill flag set, inventory rows are not split off and the week-plan
            // filter is not applied, so all remaining rows are matched below.
            if (this.isSelBillGetDS)
            {
                realseRows = CloseRows;
            }
            else
            {
                Option.TryGetVariableValue("IsReleaseWeekLinkOnly", out isReleaseWeekLinkOnly);
                // 如果关闭登记数据且存在周计划需求预留，则先处理周计划需求预留；
                if (isReleaseWeekLinkOnly)
                {
                    // Keeps the full list so it can be restored later; only links with ReserveType
                    // "1" take part in the matching that follows.
                    ReserveLinkDataIsWeekLinkOnlyInDb.AddRange(ReserveLinkDataInDb);
                    ReserveLinkDataInDb = ReserveLinkDataInDb.Where(p => p.ReserveType == "1").ToList();
                }

                // 及时领料的特殊计算    
                var currInvCloseRows = CloseRows.Where(p => p.FormID.EqualsIgnoreCase("STK_Inventory")).ToList();
                // Inventory rows have no downstream bills, so they are released against stock only
                // and never matched against link views.
                ReleaseByInv.AddRange(currInvCloseRows);

                // Gets free stock for each inventory InterID. Each closed row's base quantity is
                // then added back, so free stock of 10 plus a closed row of 4 gives 14, and two
                // rows with the same InterID both add to it.
                FreeInventoryInfo = DataService.GetFreeInventoryInfoWithSecQty(currInvCloseRows.Select(p => p.InterID), productId);
                foreach (var item in currInvCloseRows)     // 状态单没有下游
                {
                    FreeInventoryInfo[item.InterID].BaseStockQty += item.BaseQty;
                }

                // In the three-row example, only the one ordinary row remains here.
                realseRows = CloseRows.Except(currInvCloseRows);
            }

            // Restoring here matters because this early return skips the restore at the end of Do.
            if (ListUtils.IsEmpty(realseRows))
            {
                if (isReleaseWeekLinkOnly)
                {
                    ReserveLinkDataInDb = ReserveLinkDataIsWeekLinkOnlyInDb;
                }
                return;
            }

            // 确定预留关系数据
            var notForReserveData = from c in ReserveLinkDataInDb
                                    join p in realseRows on new { FormID = c.SrcFormID_Id, InterID = c.SrcInterID, EntryID = c.SrcEntryID }
                                    equals new { FormID = p.FormID, InterID = p.InterID, EntryID = p.EntryID }
                                    select p;

            #region 确定最源头需求释放
            // The join yields a closed row once for each link that names it as source, so Distinct
            // removes the repeats. These rows are released as top-level source demand.
            var srcDemandInfo = notForReserveData.Distinct().ToList();   
            if (!ListUtils.IsEmpty(srcDemandInfo))
            {
                ReleaseBySrcDemand.AddRange(srcDemandInfo);
            }
            #endregion

            #region 确定供需关系释放
            // 排除首层需求释放的数据
            var needRows = realseRows.Except(srcDemandInfo).ToList();
            // Rows that are no link's source are treated as intermediate bills and looked up as
            // parent, demand or supply keys below.
            if (!ListUtils.IsEmpty(needRows))
            {
                otheSupplyBillInfo.AddRange(needRows);
            }
            // The three lookups each add to the output lists on their own, so one row can match as
            // a parent, demand and supply key at once and produce entries in both ReleaseByDemand
            // and ReleaseBySupply.
            GetReleaseParentDemandInfo(otheSupplyBillInfo);
            GetReleaseDemandInfo(otheSupplyBillInfo);
            GetReleaseSupplyInfo(otheSupplyBillInfo);
            #endregion

            if (!isSelBillGetDS)
            {
                // 处理完周计划需求预留后，恢复预留数据，以继续处理其他数据
                if (isReleaseWeekLinkOnly)
                {
                    // Puts the unfiltered list back so the shared output property still holds all
                    // links for the units that follow.
                    ReserveLinkDataInDb = ReserveLinkDataIsWeekLinkOnlyInDb;
                }
            }
        }

        /// <summary>
        /// 确定需求单据.
        /// </summary>
        /// <param name="supplyBillInfo">供应单据行数据</param>
        private void GetReleaseParentDemandInfo(IEnumerable<OriBillInfo> supplyBillInfo)
        {
            // Matches on the link's parent key. Each distinct link found yields one demand entry
            // that pairs the link's source with its parent bill row.
            var reserveLinkdataSrcInDb = (from p in ReserveLinkDataInDb
                                          join d in supplyBillInfo on new { FormID = p.ParentFormID_Id, InterID = p.ParentInterID, EntryID = p.ParentEntryID }
                                               equals new { FormID = d.FormID, InterID = d.InterID, EntryID = d.EntryID }
                                          select p).ToList();
            reserveLinkdataSrcInDb = reserveLinkdataSrcInDb.Distinct().ToList();
            foreach (var srcBillReserveLink in reserveLinkdataSrcInDb)
            {
                var demand = new DemandRowInfo();
                demand.SrcDemandInfo.FormID = srcBillReserveLink.SrcFormID_Id;
                demand.SrcDemandInfo.InterID = srcBillReserveLink.SrcInterID;
                demand.SrcDemandInfo.EntryID = srcBillReserveLink.SrcEntryID;

                demand.DemandInfo.FormID = srcBillReserveLink.ParentFormID_Id;
                demand.DemandInfo.InterID = srcBillReserveLink.ParentInterID;
                demand.DemandInfo.EntryID = srcBillReserveLink.ParentEntryID;

                this.ReleaseByDemand.Add(demand);
            }
        }

        /// <summary>
        /// 确定需求单据.
        /// </summary>
        /// <param name="supplyBillInfo">供应单据行数据</param>
        private void GetReleaseDemandInfo(IEnumerable<OriBillInfo> supplyBillInfo)
        {
            // Works like the parent lookup but matches on the link's demand key, pairing the
            // source with the demand row.
            var reserveLinkdataInDb = (from p in ReserveLinkDataInDb
                                       join d in supplyBillInfo on new { FormID = p.DemandFormID_Id, InterID = p.DemandInterID, EntryID = p.DemandEntryID }
                                            equals new { FormID = d.FormID, InterID = d.InterID, EntryID = d.EntryID }
                                       select p).ToList();
            reserveLinkdataInDb = reserveLinkdataInDb.Distinct().ToList();
            foreach (var linkData in reserveLinkdataInDb)
            {
                var demand = new DemandRowInfo();
                demand.SrcDemandInfo.FormID = linkData.SrcFormID_Id;
                demand.SrcDemandInfo.InterID = linkData.SrcInterID;
                demand.SrcDemandInfo.EntryID = linkData.SrcEntryID;

                demand.DemandInfo.FormID = linkData.DemandFormID_Id;
                demand.DemandInfo.InterID = linkData.DemandInterID;
                demand.DemandInfo.EntryID = linkData.DemandEntryID;

                this.ReleaseByDemand.Add(demand);
            }
        }

        /// <summary>
        /// 确定供应单据
        /// </summary>
        /// <param name="supplyBillInfo"></param>
        private void GetReleaseSupplyInfo(IEnumerable<OriBillInfo> supplyBillInfo)
        {
            // Flattens each link into its entry rows and matches on the supply key, so one link
            // with two matching supply entries yields two supply records. Unlike the demand
            // lookups, no Distinct is applied here.
            var reserveLinkDataInDb = (from p in ReserveLinkDataInDb.SelectMany(p => p.EntityList,
                                       (p, c) => new { p, c })
                                       join d in supplyBillInfo on new { FormID = p.c.SupplyFormID_Id, InterID = p.c.SupplyInterID, EntryID = p.c.SupplyEntryID }
                                            equals new { FormID = d.FormID, InterID = d.InterID, EntryID = d.EntryID }
                                       select new { link = p.p, entryRow = p.c }).ToList();
            foreach (var link in reserveLinkDataInDb)
            {
                var supply = new SupplyRowInfo();
                supply.SrcDemandInfo.FormID = link.link.SrcFormID_Id;
                supply.SrcDemandInfo.InterID = link.link.SrcInterID;
                supply.SrcDemandInfo.EntryID = link.link.SrcEntryID;
                supply.DemandInfo.FormID = link.link.DemandFormID_Id;
                supply.DemandInfo.InterID = link.link.DemandInterID;
                supply.DemandInfo.EntryID = link.link.DemandEntryID;

                supply.SupplyInfo.FormID = link.entryRow.SupplyFormID_Id;
                supply.SupplyInfo.InterID = link.entryRow.SupplyInterID;
                supply.SupplyInfo.EntryID = link.entryRow.SupplyEntryID;
                // The released quantity is the supply quantity recorded on that link entry.
                supply.BaseQty = link.entryRow.BaseSupplyQty;

                this.ReleaseBySupply.Add(supply);
            }
        }

        /// <summary>
        /// 如果服务端没有传值，就查询一次数据
        /// </summary>
        private void GetReserveData()
        {
            // Queries only when no link views were passed in and rows remain, and the cache is
            // rebuilt only in that case.
            if (ListUtils.IsEmpty(ReserveLinkDataInDb) && !ListUtils.IsEmpty(CloseRows))
            {
                ReserveLinkDataInDb = DataService.GetAllRelationLinkView(CloseRows, this.LinkMetaData.BusinessInfo, false);
                ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);
            }
            else if (ReserveLinkDataInDb == null)
            {
                // Makes sure the list is never null, for example when every closed row was a
                // reserve-link row and the query was skipped.
                ReserveLinkDataInDb = new List<ReserveLinkView>();
            }

            #region 工程变更联查的特殊处理
            // The rest runs only when reserve-link rows were closed.
            if (ListUtils.IsEmpty(ReleaseByReserveEntry))
            {
                return;
            }
            // Link view Ids are turned into strings so they can be compared with the string
            // InterID of each row.
            var lstReserveId = ReserveLinkDataInDb.Select(p => p.Id.ToString()).ToList();
            // Loads only headers that are not already in the list, and each Id only once.
            var idArr = ReleaseByReserveEntry.Where(p => !lstReserveId.Contains(p.InterID)).Select(p => (object)p.InterID).Distinct().ToList();
            if (ListUtils.IsEmpty(idArr))
            {
                return;
            }

            var reservLinkArrTemp = AppServiceContext.ViewService.Load(Context, idArr.ToArray(), this.LinkMetaData.BusinessInfo.GetDynamicObjectType()).ToArray();
            var reservLinkArr = DataService.CastDynamicObjectToReserveLinkView(reservLinkArrTemp);
            // Appended to the shared list before Do makes its week-plan copy, so that saved copy
            // includes these headers too.
            ReserveLinkDataInDb.AddRange(reservLinkArr);
            #endregion
        }
    }
}
