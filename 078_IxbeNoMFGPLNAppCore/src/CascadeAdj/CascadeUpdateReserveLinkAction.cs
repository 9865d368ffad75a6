/*
 * Recomputes reservation link records so that their quantities follow a cascade adjustment bill.
 * Each link is a demand row with supply entries, read as DynamicObject and wrapped in
 * ReserveLinkView; the bill's TreeEntity rows describe the linked chain and its AdjEntity rows
 * carry the adjusted bill lines. CascadeUpdateReserveLink is the main path. It indexes the links
 * by header and entry id, walks every level-0 tree row together with the rows connected to it, and
 * rewrites top demand quantities and supply entry quantities. It then applies PPBOM ratio changes,
 * builds links for newly added material rows, strips zero-quantity entries, and finally deletes or
 * saves the links. The instance holds state between calls (dicLinks, dicLinkentrys, dataManage,
 * delLinks, lstRemoveLinkEntryRow), so one of the public entry points must fill the dictionaries
 * before the private helpers run, and delLinks keeps growing if the same instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeCalcLogic;
using IxbeNo.MFG.PLN.App.Core.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj
{
    /// <summary>
    /// 级联更新预留关系处理类
    /// </summary>
    public class CascadeUpdateReserveLinkAction
    {
        /// <summary>
        /// 顶层需求单据
        /// </summary>
        List<string> topDemandFormId = new List<string>() { "SAL_SaleOrder", "PLN_FORECAST" };

        /// <summary>
        /// Supply form ids whose link entries UpdateReserveLinkEntryQty may only lower, never
        /// raise; the constructor fills it with the inventory and miscellaneous forms.
        /// </summary>
        List<string> lstNotAdjFormId = new List<string>();

        /// <summary>
        /// 用来标识是需求或者供应模式下创建的预留关系
        /// </summary>
        public const string CONST_PARAM_AddNewPlanOrder = "AddNewPlanOrder";
        /// <summary>
        /// Option variable read by CascadeUpdateReserveLink: when it is present and false, all
        /// quantities are still recalculated but nothing is deleted, saved or logged; when it is
        /// absent, saving defaults to on.
        /// </summary>
        public const string CONST_PARAM_IsNeedSaveLink = "IsNeedSaveLink";

        /// <summary>
        /// Maps a parent bill form to the form that holds its material rows. The keys test whether
        /// a tree row or a supply entry is a parent bill, and the values test whether a link's
        /// demand is a material row. Plan orders map to themselves because their material rows sit
        /// inside the plan order.
        /// </summary>
        Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();
        Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();
        
        /// <summary>
        /// Adjusted material rows taken from the option at the start of CascadeUpdateReserveLink;
        /// each key is looked up in ReserveLinkDemandGroups and each value supplies the new
        /// BaseNumerator, BaseDenominator, ScrapRate and BaseFixScrapQTY.
        /// </summary>
        Dictionary<string, DynamicObject> dicAdjPPBomDataRow = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// Newly added material rows taken from the option; when this map is empty no new links are
        /// built, and when both it and the incoming links are empty CascadeUpdateReserveLink
        /// returns at once.
        /// </summary>
        Dictionary<string, DynamicObject> dicAdjNewPPBomDataRow = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// Collects every entry row that ProcessLinksBeforeSave removed because its BaseSupplyQty
        /// was zero or below.
        /// </summary>
        List<DynamicObject> lstRemoveLinkEntryRow = new List<DynamicObject>();

        private Context _context;

        /// <summary>
        /// Three-part bill identity key used to join links, logs and cascade rows: form PRD_PPBOM,
        /// header 100 and entry 5 give "PRD_PPBOM||100||5".
        /// </summary>
        string keyFormt = "{0}||{1}||{2}";

        /// <summary>
        /// Links keyed by header Id, rebuilt by each public entry point; ToDictionary throws if two
        /// passed links share an Id.
        /// </summary>
        private Dictionary<long, ReserveLinkView> dicLinks;

        /// <summary>
        /// Every entry of every link in dicLinks, keyed by entry Id, so entry ids must be unique
        /// across all passed links. Tree rows reach their supply entry through this map by
        /// ReserveEntryId.
        /// </summary>
        private Dictionary<long, ReserveLinkView.Entity> dicLinkentrys;

        /// <summary>
        /// Shared lookup helper: taken from the option "calDataManage" when the caller supplies
        /// one, otherwise built from the links. It provides ReserveLinkDemandGroups,
        /// ReserveDataGbSupplyInfos and the bill cache.
        /// </summary>
        private CascadeCalDataManage dataManage;

        private ReserveDataService dataService;

        /// <summary>
        /// Header ids (boxed Int64) of links left with no entries; they are deleted in a single
        /// call before saving.
        /// </summary>
        private List<object> delLinks = new List<object>();

        /// <summary>
        /// Sets up the form maps and the data service only; dicLinkentrys and dataManage stay null
        /// until ValidatorLinkChange or CascadeUpdateReserveLink fills them.
        /// </summary>
        public CascadeUpdateReserveLinkAction(Context ctx)
        {
            this._context = ctx;
            dicLinks = new Dictionary<long, ReserveLinkView>();
            ppbomFormId["PRD_MO"] = "PRD_PPBOM";
            ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
            //update 20241212 补充计划订单的变更处理
            ppbomFormId["PLN_PLANORDER"] = "PLN_PLANORDER";
            dataService = new ReserveDataService(_context);
            lstNotAdjFormId.Add("STK_Inventory");
            lstNotAdjFormId.Add("STK_MISCELLANEOUS");
        }

        /// <summary>
        /// 保存前更新的预留关系校验
        /// </summary>
        /// <param name="lstCascadeBill"></param>
        /// <param name="lstAllLinks"></param>
        /// <param name="option"></param>
        public void ValidatorLinkChange(IEnumerable<DynamicObject> lstCascadeBill, IEnumerable<DynamicObject> lstAllLinks, OperateOption option)
        {
            // Rebuilds both indexes from the passed links, replacing any earlier state, so the
            // check sees exactly the links the caller loaded.
            dicLinks = lstAllLinks.Select(d => new ReserveLinkView(d)).ToDictionary(p => p.Id, p => p);
            dicLinkentrys = dicLinks.Values.SelectMany(p => p.EntityList).ToDictionary(d => d.Id, d => d);
            foreach (var cascadeBill in lstCascadeBill)
            {
                var treeData = cascadeBill["TreeEntity"] as DynamicObjectCollection;
                foreach (var cascadeEntrRow in treeData)
                {
                    // Only tree rows bound to a link entry are checked; rows with ReserveEntryId
                    // zero or missing pass without a lookup.
                    long reserveEntryId = cascadeEntrRow.GetDynamicValue<long>("ReserveEntryId", 0);
                    if (reserveEntryId > 0)
                    {
                        ReserveLinkView.Entity linkEntryRow = null;
                        if (!dicLinkentrys.TryGetValue(reserveEntryId, out linkEntryRow))
                        {
                            // Stops at the first tree row whose entry is missing, so the whole
                            // save is rejected rather than part of it.
                            throw new KDBusinessException("CascadeAdjustService", ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "0151515151792030036901", SubSystemType.MFG));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 提交前更新预留关系
        /// </summary>
        /// <param name="lstCascadeBill"></param>
        /// <param name="lstAllLinks"></param>
        /// <param name="option"></param>
        public IOperationResult CascadeUpdateReserveLink(IEnumerable<DynamicObject> lstCascadeBill, IEnumerable<DynamicObject> lstAllLinks, OperateOption option)
        {
            // The result starts as a success and is never set to failure here; problems surface as
            // exceptions from the helpers.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            List<DynamicObject> lstSaveLinks = new List<DynamicObject>();
            // Both material-row maps come from the caller through the option and replace the field
            // values for this call.
            option.TryGetVariableValue("dicAdjPPBomDataRow", out dicAdjPPBomDataRow);
            option.TryGetVariableValue("dicAdjNewPPBomDataRow", out dicAdjNewPPBomDataRow);
            // With no existing links there is nothing to adjust unless new material rows were
            // added; in that case an empty list stands in so the later steps still run and only
            // new links are produced.
            if (ListUtils.IsEmpty(lstAllLinks))
            {
                if (ListUtils.IsEmpty(dicAdjNewPPBomDataRow))
                {
                    return result;
                }
                lstAllLinks = new List<DynamicObject>();
            }
            option.TryGetVariableValue("calDataManage", out dataManage);
            // Reusing a caller-supplied manager keeps one cache across the calculation and this
            // update; otherwise a fresh one is built from the same links.
            dataManage = dataManage ?? new CascadeCalDataManage(_context, lstAllLinks.ToList(), false);
            // Indexes are rebuilt from the current links so that tree rows resolve to the entries
            // that will be saved.
            dicLinks = lstAllLinks.Select(d => new ReserveLinkView(d)).ToDictionary(p => p.Id, p => p);
            dicLinkentrys = dicLinks.Values.SelectMany(p => p.EntityList).ToDictionary(d => d.Id, d => d);
            // The save list starts with the incoming link objects; later steps append new links
            // and filter out empty ones.
            lstSaveLinks = lstAllLinks.ToList();
            if (!ListUtils.IsEmpty(lstAllLinks))
            {
                foreach (var cascadeBill in lstCascadeBill)
                {
                    var treeData = cascadeBill["TreeEntity"] as DynamicObjectCollection;
                    // Level-0 rows are the roots of the chain, and each root starts one traversal.
                    var topDataRows = treeData.Where(p => p.GetDynamicValue<long>("Level", 0) == 0).ToList();
                    var adjDataRows = cascadeBill["AdjEntity"] as DynamicObjectCollection;
                    var adjDataRowsGrp = adjDataRows.GroupBy(p => p.GetDynamicValue<string>("CascadeRowID")).ToDictionary(d => d.Key);
                    // Groups tree rows by the link entry they use. A group with several rows means
                    // one supply entry shared by several tree rows, which GetRealAdjustReserveQty
                    // and UpdateInvReserveLinkEntryQty handle by netting the whole group.
                    var reserveEntryIdDatas = treeData.Where(p => p.GetDynamicValue<long>("ReserveEntryId", 0) > 0).GroupBy(d => d.GetDynamicValue<long>("ReserveEntryId", 0));
                    var dicTreeDataByReserveEntryId = reserveEntryIdDatas.ToDictionary(p => p.Key);
                    foreach (var topRow in topDataRows)
                    {
                        List<DynamicObject> treeDatas = new List<DynamicObject>();
                        // Collects the root plus every row reachable through parent or child
                        // links, starting from the root's position in the collection.
                        GetAllTreeData(treeData.IndexOf(topRow), treeData, ref treeDatas);
                        if (!ListUtils.IsEmpty(treeDatas))
                        {
                            // Sorting by level handles upper rows before lower ones; OrderBy is
                            // stable, so rows on the same level keep their collection order.
                            treeDatas = treeDatas.OrderBy(p => p.GetDynamicValue<long>("Level", 0)).ToList();
                            var lnkRowsAndLinks = new List<KeyValuePair<DynamicObject, ReserveLinkView>>();
                            foreach (var cascadeEntrRow in treeDatas)
                            {
                                // The root changes the demand side of its top link, while every
                                // other row changes the supply entry it points to.
                                if (cascadeEntrRow.Equals(topRow))
                                {
                                    UpdateTopDemandLinks(cascadeEntrRow);
                                    continue;
                                }
                                UpdateReseveLinkEntryByCascadeRow(cascadeEntrRow, dicTreeDataByReserveEntryId);
                            }
                        }
                    }
                }
            }
            //先处理数据变动的PPBOM分子分母损耗率等变更的预留关系
            ProcessPPBomAdjustLinks(lstSaveLinks);
            // New links are added after the ratio pass, so ProcessPPBomAdjustLinks never touches
            // them, but they still go through the zero-entry filter below.
            lstSaveLinks.AddRange(ProcessPPBomAddNewLinks(lstCascadeBill, lstAllLinks, option));
            // Drops entries with no supply and queues links left empty into delLinks; only links
            // that still have entries remain to be saved.
            lstSaveLinks = ProcessLinksBeforeSave(lstSaveLinks);
            bool isSaveLink = true;
            // TryGetVariableValue writes its out value even when the variable is missing, so the
            // default has to be set again here to keep saving on.
            if (!option.TryGetVariableValue(CONST_PARAM_IsNeedSaveLink, out isSaveLink))
            {
                isSaveLink = true;
            }
            // Deletion runs before saving, so links emptied by this adjustment are removed even
            // when nothing remains to save.
            if (!ListUtils.IsEmpty(delLinks))
            {
                if (isSaveLink)
                {
                    var meta = AppServiceContext.MetadataService.Load(_context, "PLN_RESERVELINK", true) as FormMetadata;
                    dataService.DeleteReserveLink(delLinks, meta);
                }
            }
            if (!ListUtils.IsEmpty(lstSaveLinks))
            {
                if (isSaveLink)
                {
                    // Conversion logs are read from the uncloned links and written before the
                    // links themselves are saved.
                    ProcessLogConvertLog(lstCascadeBill,lstSaveLinks);
                    // Links are cloned with OrmUtils.Clone before saving, and the clones are what
                    // is saved and returned in SuccessDataEnity.
                    lstSaveLinks = lstSaveLinks.Select(p => OrmUtils.Clone(p, false, true) as DynamicObject).ToList();
                    dataService.ReserveLinkSave(lstSaveLinks.ToArray());
                    result.SuccessDataEnity = lstSaveLinks;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the existing conversion logs for every supply entry of the links and keeps two
        /// kinds. Requisition logs take ConvertQty from the matching AdjEntity row's
        /// ABaseAdjustQty. Material-input logs take the BaseSupplyQty of the link entry whose
        /// source, demand and supply all match. Logs without a match are not written back.
        /// </summary>
        public void ProcessLogConvertLog(IEnumerable<DynamicObject> lstCascadeBill,List<DynamicObject> links)
        {
            if(ListUtils.IsEmpty(links))
            {
                return;
            }
            List<ReserveLinkView> reserveLinkViews = new List<ReserveLinkView>();
            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            // Every supply entry of every link contributes its form, header and entry to the log
            // query.
            foreach (var link in links)
            {
                var linkView=new ReserveLinkView(link);
                reserveLinkViews.Add((ReserveLinkView)link);
                foreach(var entry in linkView.EntityList)
                {
                   oriBillInfos.Add(new OriBillInfo(entry.SupplyFormID_Id,entry.SupplyInterID,entry.SupplyEntryID));
                }
            }
            var lstLogData = new List<ReserveLinkConvertLogView>();

            var logDatas = dataService.GetLinkConvertLog(oriBillInfos, 0).ToList();
            var purmRquestLinkLogs = new List<ReserveLinkConvertLogView>();
            var pppBomSubQtyDecLogs = new List<ReserveLinkConvertLogView>();
            foreach (var link in logDatas)
            {
                // ConvertType holds the enum's integer as text, so it is compared with the int
                // cast rendered as a string; a log matching neither type is ignored.
                if(link.ConvertType==((int)ENU_ReserveSupplyType.Enu_PPBomInput).ToString())
                {
                    pppBomSubQtyDecLogs.Add(link);
                }
               
                if (link.ConvertType == ((int)ENU_ReserveSupplyType.Enu_ModifyPurMRQTY).ToString())
                {
                    purmRquestLinkLogs.Add(link);
                }
            }
           
            //采购申请单比特殊，使用数量扣减PPbom，此时需要先排除变更后等于0的并单独生成日志，只有变更后大于0的才会发送采购申请。
            if(!ListUtils.IsEmpty(purmRquestLinkLogs))
            {
                // Adjusted rows of all cascade bills are pooled, since a log may target a line
                // from any of them.
                var lstCascadesEntry = lstCascadeBill.SelectMany(p => p.GetDynamicValue<DynamicObjectCollection>("AdjEntity"));
                // Keyed by the related bill line; ToDictionary throws if two adjusted rows across
                // the bills point to the same line.
                var dicCascadeEntryRows = lstCascadesEntry.ToDictionary(p => string.Format(keyFormt, p.GetDynamicValue<string>("ARelationFormId_Id"), p.GetDynamicValue<string>("ARelationInterId"), p.GetDynamicValue<string>("ARelationEntryId")));
                foreach(var logRow in purmRquestLinkLogs)
                {
                    // A requisition log's target line is matched against the adjusted row's
                    // related line, and the adjusted quantity becomes the logged quantity.
                    var logKey= string.Format(keyFormt, logRow.TargetFormId, logRow.TargetInterId, logRow.TargetEntryId);
                    DynamicObject cacadeRow = null;
                    if (dicCascadeEntryRows.TryGetValue(logKey, out cacadeRow))
                    {
                        logRow.ConvertQty = cacadeRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0m);
                        lstLogData.Add(logRow);
                    }
                }
            }
            //处理ppbom产生的转换日志,需求同事更新才需要生成ppbom变更日志。
            if (!ListUtils.IsEmpty(pppBomSubQtyDecLogs))
            {
                // The anonymous-type key compares all nine members by value, so a log matches a
                // link entry only when source, demand and supply lines are all equal; one entry
                // can match several logs.
                var joinResults = reserveLinkViews.SelectMany(p => p.EntityList, (p, d) => new { p = p, d = d })
                  .Join(pppBomSubQtyDecLogs,
                      a => new { SrcFormId = a.p.SrcFormID_Id, SrcInterId = a.p.SrcInterID, SrcEntryId = a.p.SrcEntryID, DemandFormId = a.p.DemandFormID_Id, DemandInterId = a.p.DemandInterID, DemandEntryId = a.p.DemandEntryID, SupplyFormId = a.d.SupplyFormID_Id, SupplyInterId = a.d.SupplyInterID, SupplyEntryId = a.d.SupplyEntryID },
                      c => new { SrcFormId = c.SrcDemandFormId, SrcInterId = c.SrcDemandInterId, SrcEntryId = c.SrcDemandEntryId, DemandFormId = c.DemandFormId, DemandInterId = c.DemandInterId, DemandEntryId = c.DemandEntryId, SupplyFormId = c.TargetFormId, SupplyInterId = c.TargetInterId, SupplyEntryId = c.TargetEntryId },
                      (a, c) => new { row = a.d, log = c })
                  .ToList();
                if (ListUtils.IsEmpty(joinResults))
                {
                    // Returning here also skips writing any requisition logs collected above, so
                    // they are written only when at least one material-input log matches.
                    return;
                }
                foreach (var obj in joinResults)
                {
                    obj.log.ConvertQty = obj.row.BaseSupplyQty;
                    lstLogData.Add(obj.log);
                }
            }
            // All matched logs of both kinds are written in one call.
            dataService.WriteLinkConvertLog(lstLogData);
        }

        /// <summary>
        /// 根据级联变更的单据行集合更新前一行的预留关系数据
        /// </summary>
        /// <param name="cascadeEntrRow"></param>
        /// <param name="dicTreeDataByReserveEntryId"></param>
        private void UpdateReseveLinkEntryByCascadeRow(DynamicObject cascadeEntrRow, Dictionary<long, IGrouping<long, DynamicObject>> dicTreeDataByReserveEntryId)
        {
            // Rows not bound to a link entry have no supply quantity to change.
            long reserveEntryId = cascadeEntrRow.GetDynamicValue<long>("ReserveEntryId", 0);
            if (reserveEntryId <= 0)
            {
                return;
            }
            ReserveLinkView.Entity linkEntryRow = null;
            if (dicLinkentrys.TryGetValue(reserveEntryId, out linkEntryRow))
            {
                // Inventory supplies take a separate path that only reduces reservations and can
                // spread the reduction over other entries on the same stock.
                if (StringUtils.EqualsIgnoreCase(linkEntryRow.SupplyFormID_Id, "STK_Inventory"))
                {
                    UpdateInvReserveLinkEntryQty(cascadeEntrRow, linkEntryRow, dicTreeDataByReserveEntryId);
                    return;
                }
                //更新节点数据的预留账
                var realReserveQty= GetRealAdjustReserveQty(cascadeEntrRow, dicTreeDataByReserveEntryId);
                UpdateReserveLinkEntryQty(linkEntryRow, realReserveQty);
                return;
            }
            // A tree row pointing to an entry absent from the passed links means the links changed
            // after the cascade bill was built.
            throw new KDBusinessException("CascadeAdjustService", ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "015098000037241", SubSystemType.MFG));
        }

        /// <summary>
        /// 源头链变更时，需要判断后续是否存在共享该供应的情况
        /// 如果全部使用，变更量等于使用量
        /// 如果部分使用，则变更量等于原供应量-使用量 
        /// </summary>
        private decimal GetRealAdjustReserveQty(DynamicObject cascadeEntrRow, Dictionary<long, IGrouping<long, DynamicObject>> dicTreeDataByReserveEntryId)
        {
            // The default new quantity is the row's own adjusted quantity; it is replaced only
            // when several tree rows share the same supply entry.
            decimal realReserveQty = cascadeEntrRow.GetDynamicValue<decimal>("BaseAdjustQty",0m);
            long reserveEntryId = cascadeEntrRow.GetDynamicValue<long>("ReserveEntryId", 0);
            if (reserveEntryId <= 0)
            {
                return realReserveQty;
            }
            IGrouping<long, DynamicObject> lstGroupData = null;
            if (dicTreeDataByReserveEntryId.TryGetValue(reserveEntryId, out lstGroupData))
            {
                // With a shared entry, every sharing row gets the same value: the first row's old
                // reserved quantity plus the net change of the whole group.
                if (lstGroupData.Count() > 1)
                {
                    //同一个供应使用分子分母行使用数量并行计算，多行时必然存在使用变化（剪枝）
                    var oldAlreadyReserveQty = lstGroupData.FirstOrDefault().GetDynamicValue<decimal>("BaseReserveQty",0m);
                    var subReserveQty = GetReserveQtyUpdateSubQty(reserveEntryId, dicTreeDataByReserveEntryId);
                    
                    // Example: two rows share an entry, with reserved 60 and 40 and adjusted 50
                    // and 40. The net change is 90 - 100 = -10, so the result is 60 - 10 = 50; a
                    // negative result is clamped to 0.
                    realReserveQty = oldAlreadyReserveQty + subReserveQty;
                    if (realReserveQty < 0m)
                    {
                        realReserveQty = 0m;
                    }
                }
            }
            return realReserveQty;
        }

        /// <summary>
        /// Returns the total adjusted quantity minus the total reserved quantity of all tree rows
        /// using the entry; the result is 0 when no row uses it. Example: reserved 30 and 20,
        /// adjusted 30 and 10 gives -10, a decrease of 10.
        /// </summary>
        private decimal GetReserveQtyUpdateSubQty(long reserveEntryId, Dictionary<long, IGrouping<long, DynamicObject>> dicTreeDataByReserveEntryId)
        {
            decimal subReserveQty = 0m;
            IGrouping<long, DynamicObject> lstGroupData = null;
            if (dicTreeDataByReserveEntryId.TryGetValue(reserveEntryId, out lstGroupData) && lstGroupData.Count() >= 1)
            {
                //多行的同一个供应的分子分母行变更后使用数量不变化，则当前供应量应当减去其它使用量
                var alreadyUseQty = lstGroupData.Sum(p => p.GetDynamicValue<decimal>("BaseReserveQty",0m));
                var adjustQty = lstGroupData.Sum(p => p.GetDynamicValue("BaseAdjustQty", 0m));
                subReserveQty = adjustQty - alreadyUseQty;
               
            }
            return subReserveQty;
        }
        /// <summary>
        /// 需区分供料数量扣减型和供料数量累加型，扣减型比如拆分的销售合同（需求固定，供应为多个父项共享），供料数量累加型，比如制造生产订单（供应固定，需求存在多个）
        /// </summary>
        /// <param name="linkEntryRow"></param>
        /// <param name="newReserveQty"></param>
        private void UpdateReserveLinkEntryQty(ReserveLinkView.Entity linkEntryRow, decimal newReserveQty)
        {
            // Inventory and miscellaneous entries can only shrink: supply 100 with new quantity 80
            // becomes 80, while new quantity 120 leaves 100. Every other form takes the new value,
            // whether higher or lower.
            if (lstNotAdjFormId.Contains(linkEntryRow.SupplyFormID_Id))
            {
                if (linkEntryRow.BaseSupplyQty >= newReserveQty)
                {
                    linkEntryRow.BaseSupplyQty = newReserveQty;
                }
            }
            else
            {
                //可能存在分子分母行对调后新旧节点均需变更
                linkEntryRow.BaseSupplyQty = newReserveQty;
            }
        }

        /// <summary>
        /// The entry's own Id is used as the group key, which is the ReserveEntryId that led to
        /// this entry.
        /// </summary>
        private void UpdateInvReserveLinkEntryQty(DynamicObject cascadeEntrRow, ReserveLinkView.Entity linkEntryRow, Dictionary<long, IGrouping<long, DynamicObject>> dicTreeDataByReserveEntryId)
        {
            decimal subReserveQty = GetReserveQtyUpdateSubQty(linkEntryRow.Id, dicTreeDataByReserveEntryId);
            // A positive net change would raise a stock reservation, so it is ignored; only
            // decreases go further.
            if (subReserveQty > 0m)
            {
                return;
            }
            // For a zero net change restSubQty is 0, which normally takes the else branch and
            // leaves the entry unchanged.
            decimal restSubQty = -subReserveQty;
            //减少，消减预留
            if (restSubQty > linkEntryRow.BaseSupplyQty)
            {
                //不足以被整个扣减
                var sameInvReserveEntrys = CascadeCalReserveLink.GetSameInvReserveEntry(linkEntryRow);
                foreach (var reserveRow in sameInvReserveEntrys)
                {
                    //当前使用可以完全扣减，则跳出
                    if (reserveRow.BaseSupplyQty >= restSubQty)
                    {
                        // Example: a decrease of 50 over entries of 30 then 40 sets the first to 0
                        // (20 left), then the second to 20, and the loop stops.
                        reserveRow.BaseSupplyQty = reserveRow.BaseSupplyQty - restSubQty;
                        restSubQty = 0m;
                    }
                    else//当前使用无法完全扣减，则先扣减当前使用，继续从后续关于当前供应的使用中扣减
                    {
                        restSubQty = restSubQty - reserveRow.BaseSupplyQty;
                        reserveRow.BaseSupplyQty = 0m;
                    }
                    if (restSubQty <= 0)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Example: an entry of 100 with a decrease of 25 keeps 75.
                linkEntryRow.BaseSupplyQty = linkEntryRow.BaseSupplyQty - restSubQty;
            }
        }

        /// <summary>
        /// 更新PPbom变更的损耗率等数据变更引起的预留关系
        /// </summary>
        /// <param name="lstSaveLinks"></param>
        private void ProcessPPBomAdjustLinks(List<DynamicObject> lstSaveLinks)
        {
            // First step: every link whose demand is an adjusted material row takes that row's new
            // numerator, denominator and scrap rate. Fixed scrap is replaced only on links that
            // already carry a positive fixed scrap quantity.
            if (!ListUtils.IsEmpty(dicAdjPPBomDataRow))
            {
                foreach (var adjPPBomEntryRow in dicAdjPPBomDataRow)
                {
                    var adjPPBomEntryId = adjPPBomEntryRow.Key;
                    List<ReserveLinkView> links = null;
                    if (dataManage.LinkCacheMange.ReserveLinkDemandGroups.TryGetValue(adjPPBomEntryId, out links))
                    {
                        decimal distNumerator = adjPPBomEntryRow.Value.GetDynamicValue<decimal>("BaseNumerator", 0m);
                        decimal distDenominator = adjPPBomEntryRow.Value.GetDynamicValue<decimal>("BaseDenominator", 0m);
                        decimal distScrapRate = adjPPBomEntryRow.Value.GetDynamicValue<decimal>("ScrapRate", 0m);
                        decimal baseFixScrapQty=adjPPBomEntryRow.Value.GetDynamicValue<decimal>("BaseFixScrapQTY", 0m);
                        foreach (var link in links)
                        {
                            link.BaseNumerator = distNumerator;
                            link.BaseDenominator = distDenominator;
                            link.ScrapRate = distScrapRate;
                            if(link.BaseFixScrapQty>0)
                            {
                                link.BaseFixScrapQty = baseFixScrapQty;
                            }
                               
                        }
                    }
                }
            }

            // Second step: every saved link whose demand form is a material-row form gets its
            // demand quantity recalculated, not only the links touched in the first step.
            var lstUpdateLinks = lstSaveLinks.Where(p => ppbomFormId.Values.Contains(p.GetDynamicValue<string>("DemandFormID_Id"))).Select(d => new ReserveLinkView(d)).ToList();
            //PPBom产生的预留关系变更后更新PPBom产生的节点数据
            if (!ListUtils.IsEmpty(lstUpdateLinks))
            {
                var lstReserveQueryBillInfo = new List<ReserveQueryBillInfo>();
                var lstBaseInfo = new List<string>();
                //分子分母
                foreach (var updateLink in lstUpdateLinks)
                {
                    // Queries are de-duplicated by primary key so each demand row is fetched once
                    // even when several links point to it.
                    ReserveQueryBillInfo reserveQuery = new ReserveQueryBillInfo(updateLink.DemandFormID_Id, updateLink.DemandInterID, updateLink.DemandEntryID, true);
                    if (!lstBaseInfo.Contains(reserveQuery.BillInfo.GetPkKey()))
                    {
                        lstBaseInfo.Add(reserveQuery.BillInfo.GetPkKey());
                        lstReserveQueryBillInfo.Add(reserveQuery);
                    }
                }

                // A separate manager with no links serves only as a bill cache: it is filled here
                // by GetBillInfoByMrpMapInfo and read by UpdateDemandQtyBySupplQtry.
                var ppbomDatadataManage = new CascadeCalDataManage(_context, null, false);
                ppbomDatadataManage.GetBillInfoByMrpMapInfo(lstReserveQueryBillInfo);
                // Links are grouped by demand row because the final cap in
                // UpdateDemandQtyBySupplQtry applies only when a row has exactly one link.
                var joinLinkCascadeRow = lstUpdateLinks.GroupBy(p => string.Format(keyFormt, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID));
                foreach (var groupLinkRows in joinLinkCascadeRow)
                {
                    UpdateDemandQtyBySupplQtry(groupLinkRows.ToList(), ppbomDatadataManage);
                }
            }

        }

        /// <summary>
        /// 处理链中新增PPBom预留关系
        /// </summary>
        /// <param name="lstCascadeBill"></param>
        /// <param name="lstAllLinks"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private List<DynamicObject> ProcessPPBomAddNewLinks(IEnumerable<DynamicObject> lstCascadeBill, IEnumerable<DynamicObject> lstAllLinks, OperateOption option)
        {
            // Runs only when the option carries new plan orders keyed by cascade row id; it
            // returns the links created for the matching adjusted rows, or an empty list.
            List<DynamicObject> lstSaveLinks= new List<DynamicObject>();
            if (ListUtils.IsEmpty(dicAdjNewPPBomDataRow))
            {
                return lstSaveLinks;
            }
            Dictionary<string, DynamicObject> dicNewPlanOrder = new Dictionary<string, DynamicObject>();
            if (option.TryGetVariableValue(CONST_PARAM_AddNewPlanOrder, out dicNewPlanOrder))
            {
                // Candidate rows are adjusted rows of any bill whose cascade row id names a new
                // plan order and whose related entry id is filled in.
                var adjDataRows = lstCascadeBill.SelectMany(p => p.GetDynamicValue<DynamicObjectCollection>("AdjEntity")).ToList();
                //计划订单每行一个母件，但是多个子件，刚好是可以按行创建预留关系，
                var findEntrys = adjDataRows.Where(p =>dicNewPlanOrder.Keys.Contains(p.GetDynamicValue<string>("CascadeRowID"))&&!string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("ARelationEntryId")))
                    .ToList();
                if(ListUtils.IsEmpty(findEntrys)) {
                    return lstSaveLinks;
                }
                // These option values are set on the option object that is passed to
                // GetOrCreateReservelinkByPPbomEntry below.
                option.SetVariableValue("AllReserveLink", lstAllLinks);

                //匹配供应信息
                var matchSuppyData = GetPPBomSupplyData(findEntrys, dicNewPlanOrder);
                option.SetVariableValue("MatchSuppyData", matchSuppyData);
                // The build type is stored as the enum's numeric text, produced by the "D" format.
                option.SetVariableValue("CreateLinkEntryType", ((IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.Enu_PPBomInput)).ToString("D"));
                var reserveLinkService = AppServiceContext.GetService<IReserveLinkService>();
                // Rows are grouped by related form so each form's metadata and bills are loaded
                // once.
                var groupLinkRows = findEntrys.GroupBy(p => p.GetDynamicValue<string>("ARelationFormId_Id"));
                foreach (var formRows in groupLinkRows)
                {
                    //分录表名称区分计划订单和PPBOM的情况
                    string entryOrmName = "PPBomEntry";
                    if (StringUtils.EqualsIgnoreCase(formRows.Key, "PLN_PLANORDER"))
                    {
                        //计划订单获取本计划订单对应的BOM子项行，非体系变更中的计划订单或使用的计划订单。
                        entryOrmName = "PLBOMENTRY";
                    }
                    var lstPPBom = GetBillData(formRows.Key, formRows.Select(p => (object)p["ARelationInterId"]).ToArray());//PPBomEntry
                    // Entries of all loaded bills are keyed by entry Id; duplicate ids would make
                    // ToDictionary throw.
                    var dicPPBomDataByEntryId = lstPPBom.SelectMany(p => p.GetDynamicValue<DynamicObjectCollection>(entryOrmName)).ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
                    var dicEntryGrp = formRows.ToList().GroupBy(d => d.GetDynamicValue<long>("ARelationInterId")).ToDictionary(p => p.Key);
                    foreach (var entryRows in dicEntryGrp.Values)
                    {
                        var lstPPBomEntry = new List<DynamicObject>();
                        entryRows.ToList().ForEach(p =>
                        {
                            // The indexer throws if an adjusted row points to an entry that is not
                            // in the loaded bills.
                            lstPPBomEntry.Add(dicPPBomDataByEntryId[p.GetDynamicValue<long>("ARelationEntryId", 0)]);
                        });
                        if(ListUtils.IsEmpty(lstPPBomEntry))
                        {
                            break;
                        }
                        // All rows in a group share one header id, so the first entry's parent
                        // stands for the whole bill passed to the link service.
                        var result= reserveLinkService.GetOrCreateReservelinkByPPbomEntry(_context, formRows.Key, lstPPBomEntry.FirstOrDefault().Parent as DynamicObject, lstPPBomEntry, option);
                        if(result.FuncResult!=null)
                        {
                            // The service result is read as a map of link lists; only links with
                            // at least one entry are kept for saving.
                            var nowCreateLinks =result.FuncResult as Dictionary<string, List<DynamicObject>>;
                            lstSaveLinks.AddRange(GetNoEmptyEntryLink(nowCreateLinks));
                        }
                    }
                }
            }
            return lstSaveLinks;
        }
        /// <summary>
        /// 变更计划订单（体系变更或需求转化），使用的供料信息来自产生供料的母件单据
        /// </summary>
        /// <param name="lstAdjustNewEntry"></param>
        /// <param name="dicNewPlanOrder"></param>
        /// <returns></returns>
        private Dictionary<string, List<DynamicObject>> GetPPBomSupplyData(List<DynamicObject> lstAdjustNewEntry, Dictionary<string, DynamicObject> dicNewPlanOrder)
        {
            // Turns each new plan order into one MRP supply row, keyed by the three-part line of
            // the adjusted row that has the same cascade row id. This map is what
            // ProcessPPBomAddNewLinks passes on as MatchSuppyData.
            Dictionary<string, List<DynamicObject>> dicRet = new Dictionary<string, List<DynamicObject>>();
            if (ListUtils.IsEmpty(lstAdjustNewEntry) || ListUtils.IsEmpty(dicNewPlanOrder))
            {
                return dicRet;
            }
            FormMetadata mrpSupplyMetadata = AppServiceContext.MetadataService.Load(_context, "PLN_MRPCALCBILL", true) as FormMetadata;
            Entity reserveEntity = mrpSupplyMetadata.BusinessInfo.GetEntity("FSupplyEntity");
            // Keyed by cascade row id, which throws on duplicates; the lookup below throws if a
            // plan order has no adjusted row among the filtered candidates.
            var dicAdjEntry = lstAdjustNewEntry.ToDictionary(p => p.GetDynamicValue<string>("CascadeRowID"));
            foreach (var planOrderData in dicNewPlanOrder)
            {
                var mrpSupplyData = new DynamicObject(reserveEntity.DynamicObjectType);
                ConvertPlanOrderToMrpSupplyData(planOrderData.Value, mrpSupplyData);
                var cascadeEntryRow = dicAdjEntry[planOrderData.Key];
                string pkId = string.Format(keyFormt, cascadeEntryRow.GetDynamicValue<string>("ARelationFormId_Id"), cascadeEntryRow.GetDynamicValue<string>("ARelationInterId"), cascadeEntryRow.GetDynamicValue<string>("ARelationEntryId"));
                dicRet[pkId] = new List<DynamicObject> { mrpSupplyData };
            }
            return dicRet;
        }
        private void ConvertPlanOrderToMrpSupplyData(DynamicObject planorderData, DynamicObject mrpSupplyData)
        {
            // Header fields come from the plan order, while the quantity and yield rate come from
            // its first PLSubHead row. Both unit fields take the base unit, and the supply date is
            // the firm finish date.
            MrpCalcBillView.SupplyData supplyData = new MrpCalcBillView.SupplyData(mrpSupplyData);
            var data = planorderData.GetDynamicValue<DynamicObjectCollection>("PLSubHead").FirstOrDefault();
            supplyData.RelationFormId_Id = "PLN_PLANORDER";
            supplyData.RelationInterId = planorderData.GetDynamicValue<string>("Id");
            supplyData.RelationBillNo = planorderData.GetDynamicValue<string>("BillNo");
            supplyData.MaterialId_Id = planorderData.GetDynamicValue<long>("SupplyMaterialId_Id", 0);
            supplyData.BaseUnitID_Id = planorderData.GetDynamicValue<long>("BaseUnitId_Id", 0);
            supplyData.UnitId_Id = planorderData.GetDynamicValue<long>("BaseUnitId_Id", 0);
            supplyData.AuxPropId_Id = planorderData.GetDynamicValue<long>("AuxPropId_Id", 0);
            supplyData.MtoNo = planorderData.GetDynamicValue<string>("MtoNo");
            supplyData.BaseSupplyQty = data.GetDynamicValue<decimal>("BaseYieldQty", 0);
            supplyData.YieldRate = data.GetDynamicValue<decimal>("YieldRate", 0);
            supplyData.SupplyOrgId_Id = planorderData.GetDynamicValue<long>("SupplyOrgId_Id", 0);
            supplyData.BomId_Id = planorderData.GetDynamicValue<long>("BomId_Id", 0);
            supplyData.ProjectNo = planorderData.GetDynamicValue<string>("ProjectNo");
            supplyData.SupplyDate = planorderData.GetDynamicValue<DateTime>("FirmFinishDate");
        }

        private List<DynamicObject> GetNoEmptyEntryLink(Dictionary<string, List<DynamicObject>> lstNewLinks)
        {
            // Keeps only links whose Entity collection has rows, flattening all lists of the map
            // into one list.
            List<DynamicObject> lstNoEmptyLink = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstNewLinks))
            {
                return lstNoEmptyLink;
            }
            foreach (var links in lstNewLinks.Values)
            {
                foreach (var link in links)
                {
                    var entryData = link["Entity"] as DynamicObjectCollection;
                    if (!ListUtils.IsEmpty(entryData))
                    {
                        lstNoEmptyLink.Add(link);
                    }
                }
            }
            return lstNoEmptyLink;
        }


        /// <summary>
        /// 获取单据数据对象
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="lstId"></param>
        /// <returns></returns>
        public List<DynamicObject> GetBillData(string formId, object[] lstId)
        {
            // Loads complete bills by header id using the form's full dynamic object type, so
            // entry collections such as PPBomEntry are included.
            var billDatas = new List<DynamicObject>();
            FormMetadata meta = AppServiceContext.MetadataService.Load(_context, formId, true) as FormMetadata;
            billDatas = AppServiceContext.ViewService.Load(_context, lstId, meta.BusinessInfo.GetDynamicObjectType()).ToList();
            return billDatas;
        }

        private List<DynamicObject> ProcessLinksBeforeSave(List<DynamicObject> links)
        {
            // Entries with zero or negative supply are removed, and a link left with no entries
            // goes to delLinks by Id instead of being saved. Example: entries 10 and 0 keep the
            // link with one entry; entries 0 and 0 queue its Id for deletion.
            List<DynamicObject> lstSaveLinks = new List<DynamicObject>();
            foreach (var link in links)
            {
                var entryData = link["Entity"] as DynamicObjectCollection;
                // The rows to remove are taken as a separate list first, because removing from the
                // collection while enumerating it would throw.
                var removeRows = entryData.Where(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0m) <= 0).ToList();
                lstRemoveLinkEntryRow.AddRange(removeRows);
                if (!ListUtils.IsEmpty(removeRows))
                {
                    removeRows.ForEach(p =>
                    {
                        entryData.Remove(p);
                    });
                }
                if (!ListUtils.IsEmpty(entryData))
                {
                    lstSaveLinks.Add(link);
                }
                else
                {
                    delLinks.Add(Convert.ToInt64(link["Id"]));
                }
            }
            return lstSaveLinks;
        }

        /// <summary>
        /// 当需求关系为PPBom的时候,需求数量更新和供应数量保持一致
        /// </summary>
        /// <param name="ppBomLinks"></param>
        private void UpdateDemandQtyBySupplQtry(List<ReserveLinkView> ppBomLinks, CascadeCalDataManage ppbomDatadataManage)
        {
            // Every link in the group shares one demand row. The demand quantity is derived from
            // supply and, in most branches, is raised to at least the sum of the link's own
            // entries. The final cap to the material row's BaseOrderQty applies only when the
            // group holds a single link.
            if (ListUtils.IsEmpty(ppBomLinks))
            {
                return;
            }
            var singlePPBomLink = ppBomLinks.FirstOrDefault();
            //表示关系尚是PPBom中间数据
            string findKey = string.Format(keyFormt, singlePPBomLink.ParentFormID_Id, singlePPBomLink.ParentInterID, singlePPBomLink.ParentEntryID);
            ReserveQueryBillInfo queryPPBomInfo = new ReserveQueryBillInfo(singlePPBomLink.DemandFormID_Id, singlePPBomLink.DemandInterID, singlePPBomLink.DemandEntryID, true);
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstDatas = null;
            if (dataManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(findKey, out lstDatas))
            {
                // Supplying entries are grouped by the source line of their link, so each link
                // below is matched with the supply that came from its own source.
                var dicSlussupply = lstDatas.GroupBy(p => string.Format(keyFormt, p.Value.SrcFormID_Id, p.Value.SrcInterID, p.Value.SrcEntryID)).ToDictionary(d => d.Key);
                foreach (var link in ppBomLinks)
                {
                    var supplyPk = string.Format(keyFormt, link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
                    IGrouping<string, KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> srcSupplyDatas = null;
                    if (!string.IsNullOrWhiteSpace(link.SrcFormID_Id) && dicSlussupply.TryGetValue(supplyPk, out srcSupplyDatas))
                    {
                        //需求取供应量
                        var srcSupplyTotalQty = srcSupplyDatas.Sum(p => p.Key.BaseSupplyQty);
                        //向上折算 扣除损耗
                        var downExpandSupply = dataService.GetParentExpandNeedQty(srcSupplyTotalQty, link, srcSupplyDatas.FirstOrDefault().Key.YieldRate);
                        // The demand is recomputed from the matched source supply total and the
                        // first entry's yield rate through GetParentExpandNeedQty.
                        link.BaseDemandQty = downExpandSupply;
                        // 当对d的需求量大于d供应量的折算时，需求量=所有（供应量）之和,此时说明需求量增加了，供应量并未增加
                        var downExpandSupply2 = link.EntityList.Sum(p => p.BaseSupplyQty);
                        // The demand is never left below what the link's own entries already
                        // supply. Example: a recomputed demand of 40 with entries of 30 and 20
                        // becomes 50.
                        if (downExpandSupply2 > link.BaseDemandQty)
                        {
                            link.BaseDemandQty = downExpandSupply2;
                        }
                    }
                    else
                    {
                        //第一层调整,需求取当前供应之和
                        var sumSubDemand = link.EntityList.Sum(p => p.BaseSupplyQty);
                        // Without a matching source the demand is only raised to its entries'
                        // total and is never lowered here.
                        if (sumSubDemand > link.BaseDemandQty)
                        {
                            link.BaseDemandQty = sumSubDemand;
                        }
                    }
                }
            }
            else
            {
                //查找不到对应的分子分母行,则都按照供应总和
                foreach (var link in ppBomLinks)
                {
                    var sumDemandQty = link.EntityList.Sum(p => p.BaseSupplyQty);
                    // The same only-raise rule applies when the parent line has no cached supply
                    // at all.
                    if (sumDemandQty > link.BaseDemandQty)
                    {
                        link.BaseDemandQty = sumDemandQty;
                    }
                }
            }
            //当PPBOM存在多个的时候，需求量取分母行计算值，否则取子项计算的计算出来的需求值
            if (ppBomLinks.Count == 1)
            {
                var findDictmpBillData = ppbomDatadataManage.GetBillDataFromCache(queryPPBomInfo);
                // A single link cannot demand more than its material row orders, so the demand is
                // capped at that row's BaseOrderQty.
                if (singlePPBomLink.BaseDemandQty > findDictmpBillData.GetDynamicValue<decimal>("BaseOrderQty"))
                {
                    singlePPBomLink.BaseDemandQty = findDictmpBillData.GetDynamicValue<decimal>("BaseOrderQty");
                }
            }

        }

        /// <summary>
        /// 处理顶层需求变更顶层预留关系
        /// </summary>
        /// <param name="cascadeEntrRow"></param>
        private void UpdateTopDemandLinks(DynamicObject cascadeEntrRow)
        {
            //处理顶层数据
            var demandformid = cascadeEntrRow.GetDynamicValue<string>("RelationFormId_Id");
            // Root demand is identified by the row's own related line; adjusted and old reserved
            // quantities drive the changes below.
            var demandInterid = cascadeEntrRow.GetDynamicValue<string>("RelationInterId");
            var demandEntryid = cascadeEntrRow.GetDynamicValue<string>("RelationEntryId");
            var baseAdjustQty = cascadeEntrRow.GetDynamicValue<decimal>("BaseAdjustQty", 0m);
            var oldBaseReserveQty = cascadeEntrRow.GetDynamicValue<decimal>("BaseReserveQty", 0m);
            string findKey = string.Format(keyFormt, demandformid, demandInterid, demandEntryid);
            //被PPBom需求，顶层需求不是从行对应的预留关系中找
            if (ppbomFormId.Keys.Contains(demandformid))
            {
                // For a parent bill root, the change is spread over the cached entries that supply
                // the bill line, not made on a single link.
                long cascadelevel = cascadeEntrRow.GetDynamicValue<long>("Level");
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstDatas = null;
                if (dataManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(findKey, out lstDatas))
                {
                    // Entries are ordered by link priority ascending, then demand date descending,
                    // then source form priority ascending; reductions take from them in this
                    // order.
                    lstDatas = lstDatas.OrderBy(p => p.Value.Priority)
                        .ThenByDescending(p => p.Value.DemandDate)
                        .ThenBy(p => p.Value.SrcFomIdPriority)
                        .ToList();
                    //顶层直接增加
                    if (baseAdjustQty >= oldBaseReserveQty && cascadelevel > 0)
                    {
                        // A growth goes entirely to the highest-ordered entry, subject to the
                        // only-lower rule for inventory-type forms.
                        var firstDatas = lstDatas.FirstOrDefault();
                        UpdateReserveLinkEntryQty(firstDatas.Key, firstDatas.Key.BaseSupplyQty + baseAdjustQty - oldBaseReserveQty);
                        return;
                    }
                    // When the level check fails on growth, restQty is negative and the first
                    // entry passes the >= test, so it still grows by the difference in the loop;
                    // equal quantities give 0 and change nothing.
                    var restQty = oldBaseReserveQty - baseAdjustQty;
                    foreach (var subLinkkeyValue in lstDatas)
                    {
                        if (restQty == 0)
                        {
                            break;
                        }
                        if (subLinkkeyValue.Key.BaseSupplyQty >= restQty)
                        {
                            // Example: old 100, new 70 and entries of 20 then 30: the first drops
                            // to 0 with 10 left, then the second drops to 20.
                            UpdateReserveLinkEntryQty(subLinkkeyValue.Key,
                                subLinkkeyValue.Key.BaseSupplyQty - restQty);
                            restQty = 0m;
                        }
                        else
                        {
                            restQty = restQty - subLinkkeyValue.Key.BaseSupplyQty;
                            UpdateReserveLinkEntryQty(subLinkkeyValue.Key, 0m);
                        }
                    }
                }
            }
            else
            {
                // Other roots, such as sales orders, change only the demand quantity of the link
                // named by the row's ReserveId.
                long reserveId = cascadeEntrRow.GetDynamicValue<long>("ReserveId", 0);
                ReserveLinkView linkView = null;
                if (dicLinks.TryGetValue(reserveId, out linkView))
                {
                    linkView.BaseDemandQty = baseAdjustQty;
                }
                else
                {
                    throw new KDBusinessException("CascadeAdjustService", ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "015098000037241", SubSystemType.MFG));
                }
            }
        }

        /// <summary>
        /// 删除预留关系数据
        /// </summary>
        /// <param name="linkIds"></param>
        public void DeleteReserveLink(IEnumerable<object> linkIds)
        {
            // Deletes the given link ids directly, outside the save flow and regardless of
            // IsNeedSaveLink.
            var meta = AppServiceContext.MetadataService.Load(_context, "PLN_RESERVELINK", true) as FormMetadata;
            dataService.DeleteReserveLink(linkIds, meta);
        }

        /// <summary>
        /// 释放需求和更新PPBom行需求数量(废弃，改成根据行更新供应量和需求量)
        /// </summary>
        /// <param name="lstCascadeLink"></param>
        private List<ReserveLinkView> ReleaseOrUpdateReserveLink(List<KeyValuePair<DynamicObject, ReserveLinkView>> lstCascadeLink)
        {
            // Returns the given links minus those to be released. A top-level demand adjusted to
            // zero releases all of them. A zero demand releases its link and everything below its
            // parent-bill supplies. A zero supply entry is removed and its downstream links are
            // released, while a non-zero one refreshes the downstream demands. Each of the first
            // two cases stops the loop.
            List<ReserveLinkView> lstAdjLink = new List<ReserveLinkView>();
            List<ReserveLinkView> lstDeleteLinks = new List<ReserveLinkView>();
            lstAdjLink.AddRange(lstCascadeLink.Select(p => p.Value).ToList());
            foreach (var item in lstCascadeLink)
            {
                if (topDemandFormId.Contains(item.Key.GetDynamicValue<string>("RelationFormId_Id")))
                {
                    //顶层需求变化为0时，则产生新旧预留关系，旧的预留关系需要释放
                    if (item.Key.GetDynamicValue<decimal>("BaseAdjustQty", 0m) == 0m)
                    {
                        lstDeleteLinks.AddRange(lstAdjLink);
                        break;
                    }
                }
                else
                {
                    // A link whose demand is zero loses every supply, so each of its parent-bill
                    // supplies is followed downward and all links found are released.
                    if (item.Value.BaseDemandQty == 0)
                    {
                        //需求数量为0,删除关系,并且向下删除所有供应
                        lstDeleteLinks.Add(item.Value);
                        foreach (var entry in item.Value.EntityList)
                        {
                            GetReleaseLinkBySupply(entry, lstAdjLink, ref lstDeleteLinks);
                        }

                        break;
                    }
                    else
                    {
                        var lstEntry = new List<ReserveLinkView.Entity>();
                        long reserveEntryId = item.Key.GetDynamicValue<long>("ReserveEntryId");
                        string formID = item.Key.GetDynamicValue<string>("RelationFormId_Id");
                        foreach (var entry in item.Value.EntityList)
                        {
                            // Only the entry this tree row points to is examined; the link's other
                            // entries are left alone.
                            if (reserveEntryId == entry.Id)
                            {
                                if (entry.BaseSupplyQty == 0)
                                {
                                    lstEntry.Add(entry);
                                    GetReleaseLinkBySupply(entry, lstAdjLink, ref lstDeleteLinks);
                                }
                                else
                                {
                                    //如果供应不为0，则只需要更新，不用删除
                                    UpdatePPbomReserveLinkBySupply(entry, lstAdjLink);
                                }
                            }
                        }
                        if (!ListUtils.IsEmpty(lstEntry))
                        {
                            lstEntry.ForEach(p => item.Value.EntityList.Remove(p));
                            // A link whose last entry was removed is released as a whole.
                            if (ListUtils.IsEmpty(item.Value.EntityList))
                            {
                                lstDeleteLinks.Add(item.Value);
                            }
                        }
                    }
                }
            }
            //这里选择新旧关系都存在的供应行，因为总关系数量为0
            lstAdjLink = lstAdjLink.Except(lstDeleteLinks).ToList();
            return lstAdjLink;
        }

        /// <summary>
        /// 依据供应行删除对应的需求数据
        /// </summary>
        /// <param name="supplyRow"></param>
        /// <param name="lstLinkData"></param>
        /// <param name="lstDeleteLinks"></param>
        private void GetReleaseLinkBySupply(ReserveLinkView.Entity supplyRow, List<ReserveLinkView> lstLinkData, ref List<ReserveLinkView> lstDeleteLinks)
        {
            // Collects recursively every link whose parent line is the given supply's bill line,
            // descending only through supplies of parent-bill forms; other supplies end the walk.
            if (!ppbomFormId.Keys.Contains(supplyRow.SupplyFormID_Id))
            {
                return;
            }
            var findLinks = lstLinkData.Where(p => p.ParentFormID_Id == supplyRow.SupplyFormID_Id && p.ParentInterID == supplyRow.SupplyInterID && p.ParentEntryID == supplyRow.SupplyEntryID).ToList();
            if (ListUtils.IsEmpty(findLinks))
            {
                return;
            }
            lstDeleteLinks.AddRange(findLinks);
            foreach (var linkView in findLinks)
            {
                foreach (var entry in linkView.EntityList)
                {
                    if (ppbomFormId.Keys.Contains(entry.SupplyFormID_Id))
                    {
                        GetReleaseLinkBySupply(entry, lstLinkData, ref lstDeleteLinks);
                    }
                }
            }
        }

        /// <summary>
        /// 释放需求和更新PPBom行需求数量
        /// </summary>
        /// <param name="supplyRow"></param>
        /// <param name="lstLinkData"></param>
        /// <returns></returns>
        private void UpdatePPbomReserveLinkBySupply(ReserveLinkView.Entity supplyRow, List<ReserveLinkView> lstLinkData)
        {
            // Goes down only one level: links whose parent line equals this supply get their
            // demand refreshed from the bill cache.
            if (!ppbomFormId.Keys.Contains(supplyRow.SupplyFormID_Id))
            {
                return;
            }
            var findLinks = lstLinkData.Where(p => p.ParentFormID_Id == supplyRow.SupplyFormID_Id && p.ParentInterID == supplyRow.SupplyInterID && p.ParentEntryID == supplyRow.SupplyEntryID).ToList();
            if (ListUtils.IsEmpty(findLinks))
            {
                return;
            }
            foreach (var linkView in findLinks)
            {
                UpdateReserveDemand(linkView);
            }
        }

        private void UpdateReserveDemand(ReserveLinkView linkView)
        {
            // Copies the demand row's current order quantity, numerator and denominator from
            // dataManage's bill cache into the link; missing fields read as 0.
            var oriBillInfo = new OriBillInfo(linkView.DemandFormID_Id, linkView.DemandInterID, linkView.DemandEntryID);
            var queryPPBomInfo = new ReserveQueryBillInfo(oriBillInfo, true);
            var dynSrcRow = dataManage.GetBillDataFromCache(queryPPBomInfo);
            //需求数量
            linkView.BaseDemandQty = dynSrcRow.GetDynamicValue<decimal>("BaseOrderQty", 0m);
            //分子
            linkView.BaseNumerator = dynSrcRow.GetDynamicValue<decimal>("BaseNumerator", 0m);
            linkView.BaseDenominator = dynSrcRow.GetDynamicValue<decimal>("BaseDenominator", 0m);
        }

        private void UpdateReserveSupply(ReserveLinkView linkView, long reserveEntryId, DynamicObject cascadeRow)
        {
            // Sets quantity and date on the entry with the matching Id only; other entries and the
            // link header are left unchanged.
            foreach (var entry in linkView.EntityList)
            {
                if (entry.Id == reserveEntryId)
                {
                    entry.BaseSupplyQty = cascadeRow.GetDynamicValue<decimal>("BaseAdjustQty");
                    entry.SupplyDate = cascadeRow.GetDynamicValue<DateTime>("DsAdjDate");
                }
            }
        }



        /// <summary>
        /// 获取分录级变化行的调整值对象
        /// </summary>
        /// <param name="cascadeRow"></param>
        /// <param name="adjUpdateRows"></param>
        /// <returns></returns>
        private DynamicObject GetPPbomAdjRow(DynamicObject cascadeRow, IGrouping<string, DynamicObject> adjUpdateRows)
        {
            // Returns the first adjusted row unless it refers to the same bill line as the cascade
            // row, in which case the last row is returned; with a single row both are the same
            // row.
            var firstRow = adjUpdateRows.FirstOrDefault();
            if (firstRow.GetDynamicValue<string>("ARelationFormId_Id").Equals(cascadeRow.GetDynamicValue<string>("RelationFormId_Id")) &&
            firstRow.GetDynamicValue<string>("ARelationInterId").Equals(cascadeRow.GetDynamicValue<string>("RelationInterId")) &&
            firstRow.GetDynamicValue<string>("ARelationEntryId").Equals(cascadeRow.GetDynamicValue<string>("RelationEntryId")))
            {
                firstRow = adjUpdateRows.ToList().LastOrDefault();
            }
            return firstRow;
        }

        private bool IsBillAdjust(DynamicObject cascadeRow, Dictionary<string, IGrouping<string, DynamicObject>> dicAdjEntryData)
        {
            // True when the row's RowId is among the adjusted-row keys.
            string cascadeRowId = cascadeRow.GetDynamicValue<string>("RowId");
            return dicAdjEntryData.Keys.Contains(cascadeRowId);
        }

        private ReserveLinkView GetReserveLinkViewByCascadeRow(DynamicObject row)
        {
            ReserveLinkView linkView;
            // Uses ReserveId when it is positive; otherwise it takes the first link whose demand
            // line equals the row's related line. It returns null when nothing matches.
            long reserveId = row.GetDynamicValue<long>("ReserveId", 0);
            linkView = null;
            if (reserveId > 0)
            {
                dicLinks.TryGetValue(reserveId, out linkView);
            }
            else
            {
                linkView = dicLinks.Values.Where(p => p.DemandFormID_Id.Equals(row.GetDynamicValue<string>("RelationFormId_Id")) && p.DemandInterID.Equals(row.GetDynamicValue<string>("RelationInterId")) && p.DemandEntryID.Equals(row.GetDynamicValue<string>("RelationEntryId"))).FirstOrDefault();
            }

            return linkView;
        }

        /// <summary>
        /// 级联变更行数据对象
        /// </summary>
        /// <param name="rowIndex">下标</param>
        /// <param name="treeData">集合</param>
        /// <param name="lstAllTreeData"></param>
        private void GetAllTreeData(int rowIndex, DynamicObjectCollection treeData, ref List<DynamicObject> lstAllTreeData)
        {
            // Recursively gathers every row connected to the start row through RowId and
            // ParentRowId links, both up to the parent and down to the children. The Contains
            // checks prevent revisiting rows, so the walk ends even when rows refer to each other.
            // An index of -1 ends the branch.
            if (rowIndex < 0)
            {
                return;
            }
            var curObj = treeData[rowIndex];
            if (!lstAllTreeData.Contains(curObj))
            {
                lstAllTreeData.Add(curObj);
            }
            var rowid = curObj.GetDynamicValue<string>("RowId");
            var curParentRowId = curObj.GetDynamicValue<string>("ParentRowId");
            foreach (var obj in treeData)
            {
                if (!lstAllTreeData.Contains(obj))
                {
                    var objRowId = obj.GetDynamicValue<string>("RowId");
                    var objParentId = obj.GetDynamicValue<string>("ParentRowId");
                    // A row is taken when it is the current row's parent or one of its children;
                    // climbing to the parent also brings in the siblings.
                    if (objRowId == curParentRowId || objParentId == rowid)
                    {
                        lstAllTreeData.Add(obj);
                        GetAllTreeData(treeData.IndexOf(obj), treeData, ref lstAllTreeData);
                    }
                }
            }
            return;
        }


        /// <summary>
        /// 取本单据关联的预留关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstCascadeBill"></param>
        public List<DynamicObject> GetReserveLinkForCascadeBill(Context ctx, IEnumerable<DynamicObject> lstCascadeBill)
        {
            // Gathers the link ids named by tree rows and the lines of tree rows that are parent
            // bills. Links matching those bills on both the demand and supply side are loaded
            // first, and the remaining ids are then loaded directly, so no link is loaded twice.
            // An empty input, or no ids and no bills, returns an empty list.
            var lstLink = new List<DynamicObject>();
            if (ListUtils.IsEmpty(lstCascadeBill))
            {
                return lstLink;
            }
            List<long> linkIds = new List<long>();
            List<OriBillInfo> lstSrcIdInfos = new List<OriBillInfo>();
            foreach (var cascadeBill in lstCascadeBill)
            {
                var treeData = cascadeBill["TreeEntity"] as DynamicObjectCollection;
                foreach (var cascadeEntrRow in treeData)
                {
                    var reserveId = cascadeEntrRow.GetDynamicValue<int>("ReserveId");
                    var relationFormId = cascadeEntrRow.GetDynamicValue<string>("RelationFormId_Id");
                    //取需求方匹配的预留关系
                    if (reserveId > 0)
                    {
                        // The Contains check keeps each link id once across all bills.
                        if (!linkIds.Contains(reserveId))
                        {
                            linkIds.Add(reserveId);
                        }
                    }
                    if (ppbomFormId.Keys.Contains(relationFormId))
                    {
                        lstSrcIdInfos.Add(new OriBillInfo(relationFormId, cascadeEntrRow.GetDynamicValue<string>("RelationInterId"), cascadeEntrRow.GetDynamicValue<string>("RelationEntryId")));
                    }
                }
            }
            if (ListUtils.IsEmpty(linkIds) && ListUtils.IsEmpty(lstSrcIdInfos))
            {
                return lstLink;
            }
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true) as FormMetadata;
            if (!ListUtils.IsEmpty(lstSrcIdInfos))
            {
                //取供需方都匹配的预留关系，待连接缓存
                var linksBysrc = dataService.GetDemandSupplyRelationLink(lstSrcIdInfos, meta.BusinessInfo, true);
                lstLink.AddRange(linksBysrc);
                foreach (var row in linksBysrc)
                {
                    var linkId = Convert.ToInt64(row["Id"]);
                    // Links already loaded through their bill lines are removed from the id list
                    // so the direct load does not fetch them again.
                    linkIds.Remove(linkId);
                }
            }
            if (!ListUtils.IsEmpty(linkIds))
            {
                //取仅供应或需求匹配的预留关系，待连接缓存
                var dynData = AppServiceContext.ViewService.Load(ctx, linkIds.Distinct().Select(d => (object)d).ToArray(), meta.BusinessInfo.GetDynamicObjectType());
                foreach (var link in dynData)
                {
                    lstLink.Add(link);
                }

            }
            return lstLink;
        }

    }
}
