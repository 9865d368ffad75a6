/*
 * Undoes reserve links after a repeat-demand change, first for the repeated demands and then for
 * the other demands the change touched. Do filters the conversion logs to type "3" rows whose
 * source form is PLN_PLANORDER and keys them by source and target bill. It then fills two private
 * lookups, sub-order quantities and supply-bill totals, which ReleaseRelationLinks reads, so they
 * must be loaded before the loop. Freed quantity cascades to related links through
 * FindRelationLinksExt and ReleaseLink. Every touched link ends up in either DeleteLinks or
 * ReservelinkData, and both lists must be non-null on input.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// 重复需求变更的失效实现
    /// </summary>
    public class RepeatDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region 属性
        /// <summary>
        /// 重复计划调整方案履行变更的保留量调整方案执行代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 保留量过程单元数据对象
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 保留量过程数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService
        {
            get;
            set;
        }
        /// <summary>
        /// 保留量逻辑单元数据
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// Conversion log rows loaded with the links; Do keeps only those matching the convert type
        /// and source form it needs.
        /// </summary>
        [InputProperty]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }
        /// <summary>
        /// 重复需求变更的重复需求列表
        /// </summary>
        [InputProperty]
        public List<ConvertSelectRow> RepDemandConvert { get; set; }
        /// <summary>
        /// 重需求变更影响的其他需求列表（除重复需求）
        /// </summary>
        [InputProperty]
        public List<ConvertSelectRow> RepOtherDemandConvert { get; set; }
        /// <summary>
        /// 与当前需求相互关联的需求单 - Key：单据的标识符，Value：单据类型
        /// </summary>
        [InputProperty]
        public Dictionary<string, string> RelationDemandBillForm { get; set; }
        /// <summary>
        /// 删除的过程行数据列表
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// 保留量过程单元数据对象
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 保留量缓存管理类
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        /// <summary>
        /// Identifies this unit by a fixed name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "RepeatDemandAction";
            }
        }
        #endregion
        #region 执行
        /// <summary>
        /// 执行入口
        /// </summary>
        public override void Do()
        {
            // Work goes on when either list has rows, so other demands are processed even when no
            // repeated demand is given.
            if (ListUtils.IsEmpty(RepDemandConvert) && ListUtils.IsEmpty(RepOtherDemandConvert))
            {
                return;
            }
            // Convert type compared as a string against the logs; only entries of this type become
            // candidates for the check in ReleaseRelationLinks.
            string originalconvetType = 3 + "";
            //调整后的转换日志
            List<ReserveLinkConvertLogView> convertLogList = LinkConvertLogInDb.Where(p => p.ConvertType.EqualsIgnoreCase(originalconvetType) && p.SrcFormId.EqualsIgnoreCase("PLN_PLANORDER")).ToList();
            Dictionary<string, ReserveLinkConvertLogView> linkLogDic = convertLogList.ToDictionary(p => p.SrcFormId + "#" + p.SrcInterId + "#" + p.srcEntryId + "#" + p.TargetFormId + "#" + p.TargetInterId + "#" + p.TargetEntryId, p => p);
            //获取所有的重复需求到计划订单的关联数据
            dicSubOrderLinkPo = GetSubOrderLinkDic(RepDemandConvert);
            //获取所有重复需求供应单据的供应数量
            dicMSPOrderSupplyDic = DataService.GetReserveBillSupplyQty(RepDemandConvert.Select(p => p.SupplyBillInfo).ToList(), true);
            //依次反关联每一个需求
            foreach (var demandConvert in RepDemandConvert)
            {
                // Each repeated demand is released on its own against the shared link data, so
                // earlier releases change what later ones find.
                ReleaseRelationLinks(demandConvert,linkLogDic);
            }
            //处理其他需求
            UnConvertOtherDemand(RepOtherDemandConvert, linkLogDic);
        }
        /// <summary>
        /// 释放与当前需求单关联的数据
        /// </summary>
        /// <param name="convertRow">重复需求影响的行数据</param>
        /// <param name="LinkLogDic">转换日志</param>
        private void ReleaseRelationLinks(ConvertSelectRow convertRow, Dictionary<string, ReserveLinkConvertLogView> LinkLogDic)
        {
            // A row with no positive supply quantity has nothing to free.
            if (convertRow.BaseSupplyQty <= 0)
            {
                return;
            }
            // Running quantity still to free; the branches below may lower or raise it before the
            // loop consumes it.
            decimal releasedQty = convertRow.BaseSupplyQty;//已释放量
            //1.查找需求单关联的保留量过程数据(计划订单/计划订单的子项)
            var allLinks = ReserveLinkDataInDb.SelectMany(p => p.EntityList,
            (p, c) => new
            {
                p,
                c
            }).Where(a => a.c.SupplyFormID_Id == convertRow.SupplyBillInfo.FormID
            && a.c.SupplyInterID == convertRow.SupplyBillInfo.InterID
            && a.c.SupplyEntryID == convertRow.SupplyBillInfo.EntryID).Select(a => new { link = a.p, linkEntryRow = a.c }).ToList();
            //直属哪来哪去情况下，重复需求变更影响到的所有需求都没有关联过，直接把这些需求解除
            if (ListUtils.IsEmpty(allLinks))
            {
                // No link entry row points at this supply bill, so the links whose parent is the
                // supply bill are dropped instead.
                ReleaseDemandLinkWithOutSupply(convertRow);
                return;
            }
            //找出此重复需求删掉的数量，如果 其他的没有从销售订单投放的数量， + 此重复需求从计划订单投放的数量 >= 计划订单需求量，需要少释放公共的这部分计划订单对其他需求的投放
            string suppKey = string.Format("{0}||{1}||{2}", convertRow.SupplyBillInfo.FormID, convertRow.SupplyBillInfo.InterID, convertRow.SupplyBillInfo.EntryID);
            // Key must use the same "FormID||InterID||EntryID" layout as the dictionary from
            // GetReserveBillSupplyQty.
            if (dicMSPOrderSupplyDic.TryGetValue(suppKey, out decimal suppTotalBaseQty))
            {
                // Example: supply total 100 and this demand 30 give 70 left for other demands; a
                // negative result is clamped to 0.
                var maxCanUseQty = suppTotalBaseQty - releasedQty;//公共订单能分给非本重复需求的数量
                if (maxCanUseQty < 0)
                {
                    maxCanUseQty = 0;
                }
                decimal totalminOrderLinkQty = allLinks.Sum(p => p.linkEntryRow.BaseSupplyQty);//当前要释放的总数
                // With links totalling 90, which is at least 70, only 20 is freed. With links
                // totalling 60, below 70, the full 30 stays to free.
                if (totalminOrderLinkQty >= maxCanUseQty)
                {
                    releasedQty = totalminOrderLinkQty - maxCanUseQty;
                }
            }
            else if (convertRow.SrcBillInfo.FormID.EqualsIgnoreCase("PLN_PLANORDER"))
            {
                //检查是不是重复需求用计划订单原主键变更生成的计划订单
                ReserveLinkConvertLogView convertLog = null;
                if (LinkLogDic.TryGetValue(convertRow.SrcBillInfo.FormID + "#" + convertRow.SrcBillInfo.InterID + "#" + convertRow.SrcBillInfo.EntryID + "#" + convertRow.SupplyBillInfo.FormID + "#" + convertRow.SupplyBillInfo.InterID + "#" + convertRow.SupplyBillInfo.EntryID, out convertLog))
                {
                    var convertToPOQty = allLinks.Sum(p => p.linkEntryRow.BaseSupplyQty);//当前重复需求变更出来的计划订单 对其他需求投放的数量
                    // For a sub-requirement order, the quantity linked through it to planned
                    // orders also counts toward what was handed out.
                    if (convertRow.SupplyBillInfo.FormID.EqualsIgnoreCase("SUB_SUBREQORDER"))
                    {
                        long subEntryId = Convert.ToInt64(convertRow.SupplyBillInfo.EntryID);
                        ReleaseRowInfo subOrderReleaseRow = null;
                        if (dicSubOrderLinkPo.TryGetValue(subEntryId, out subOrderReleaseRow))
                        {
                            convertToPOQty += subOrderReleaseRow.BaseQty;
                        }
                    }
                    //如果变更的计划订单 对其他需求投放的数量 > 原生成的此计划订单投放数量，需要少释放公共的这部分计划订单对其他需求的投放
                    if (convertToPOQty <= convertLog.ConvertQty)
                    {
                        // Nothing beyond the logged conversion quantity was handed out, so no link
                        // is reduced.
                        return;
                    }
                    // Example: 50 handed out against a logged 40 frees 10.
                    releasedQty = convertToPOQty - convertLog.ConvertQty;
                }
            }
            // Consumes the quantity to free across the link rows in the order they were found.
            foreach (var aL in allLinks)
            {
                decimal releaseQty = 0;//需释放的量
                var link = aL.link;
                // Keeps the row's quantity before reduction; GetParentSubQty reads it together
                // with the reduced quantity.
                releaseQty = aL.linkEntryRow.BaseSupplyQty;
                // Whole row consumed: it is zeroed and removed from its link. Example: freeing 20
                // over rows of 15 and 10 removes the first, leaving 5.
                if (releasedQty >= releaseQty)
                {
                    releasedQty -= aL.linkEntryRow.BaseSupplyQty;
                    //减少、查找关联
                    aL.linkEntryRow.BaseSupplyQty = 0;
                    link.EntityList.Remove(aL.linkEntryRow);
                }
                else
                {
                    //只需调整 那一行的数量
                    aL.linkEntryRow.BaseSupplyQty -= releasedQty;
                    releasedQty = 0;
                }
                var nextlinkRow = aL.linkEntryRow;
                // Related links are still found from the row after it has been removed or reduced,
                // because the caches are searched using the row and its parent link.
                List<ReserveLinkView> nextLink = nextlinkRow.FindRelationLinksExt(link, ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                if (!ListUtils.IsEmpty(nextLink))
                {
                    foreach (var item in nextLink)
                    {
                        // Each related link's share is computed from the pre-reduction quantity,
                        // the remaining quantity and the row's yield rate.
                        var subQty = this.DataService.GetParentSubQty(releaseQty, aL.linkEntryRow.BaseSupplyQty, item, aL.linkEntryRow.YieldRate);
                        var result = item.ReleaseLink(subQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                        GetSaveLinks(result);
                    }
                }
                // A link left without rows is deleted; otherwise it is queued for saving, added
                // once only.
                if (ListUtils.IsEmpty(link.EntityList))
                {
                    DeleteLinks.Add(link.DataEntity);
                }
                else if (!ReservelinkData.Contains(link.DataEntity))
                {
                    ReservelinkData.Add(link.DataEntity);
                }
                // Stops once the freed quantity is used up; rows after that point stay untouched.
                if (releasedQty <= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 处理其他需求
        /// </summary>
        /// <param name="otherDemands">重复需求影响的了哪些其他需求（重复需求剔除）</param>
        /// <param name="LinkLogDic">转换日志</param>
        private void UnConvertOtherDemand(List<ConvertSelectRow> otherDemands, Dictionary<string, ReserveLinkConvertLogView> LinkLogDic)
        {
            // Nothing to split when no other demands were affected.
            if (ListUtils.IsEmpty(otherDemands))
            {
                return;
            }
            List<DemandSplictRow> allSplictRows = new List<DemandSplictRow>();
            foreach (var otherDemand in otherDemands)
            {
                List<ReserveLinkView> OtherDemandLink = new List<ReserveLinkView>();
                string dictKey = string.Format("{0}||{1}||{2}", otherDemand.SupplyBillInfo.FormID, otherDemand.SupplyBillInfo.InterID, otherDemand.SupplyBillInfo.EntryID);
                // Looks up the links of this demand bill in the cache using the "||" key layout.
                if (ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(dictKey, out OtherDemandLink))
                {
                    foreach (var otherLink in OtherDemandLink)
                    {
                        DemandSplictRow splictRow = null;
                        splictRow = CreateDemandSplictRow(otherLink, otherDemand);
                        // Spreads the demand's supply quantity over its links and reduces
                        // otherDemand.BaseSupplyQty in place. Example: 50 over links needing 30
                        // and 40 gives 30, then 20, then stops.
                        if (otherDemand.BaseSupplyQty <= otherLink.BaseDemandQty)
                        {
                            splictRow.NewDemandQty = otherDemand.BaseSupplyQty;
                            otherDemand.BaseSupplyQty = 0;
                        }
                        else
                        {
                            splictRow.NewDemandQty = otherLink.BaseDemandQty;
                            otherDemand.BaseSupplyQty = otherDemand.BaseSupplyQty - otherLink.BaseDemandQty;
                        }
                        allSplictRows.Add(splictRow);
                        if (otherDemand.BaseSupplyQty <= 0)
                        {
                            break;
                        }
                    }
                }
            }
            //检查是否有被拆分过的需求
            if (!ListUtils.IsEmpty(allSplictRows))
            {
                // Matches each link to split rows by its source bill and demand bill, checked
                // against SrcDemandInfo and OriDemandInfo; every matching pair is split.
                var joinResult = ReserveLinkDataInDb.Join(allSplictRows,
                    p => new { SrcFormId = p.SrcFormID_Id, SrcInterId = p.SrcInterID, SrcEntryId = p.SrcEntryID, DemandFormId = p.DemandFormID_Id, DemandInterId = p.DemandInterID, DemandEntryId = p.DemandEntryID },
                    c => new { SrcFormId = c.SrcDemandInfo.FormID, SrcInterId = c.SrcDemandInfo.InterID, SrcEntryId = c.SrcDemandInfo.EntryID, DemandFormId = c.OriDemandInfo.FormID, DemandInterId = c.OriDemandInfo.InterID, DemandEntryId = c.OriDemandInfo.EntryID },
                    (p, c) => new { link = p, splictRow = c }).ToList();
                foreach (var linkResult in joinResult)
                {
                    SplitLinkByCurrentDemand(linkResult.link, linkResult.splictRow);
                }
            }
        }
        /// <summary>
        /// 根据变更的需求拆分保留量需求分录 - 将一条保留量过程拆分成两条（变更前 - 变更后）
        /// </summary>
        /// <param name="oriLink"></param>
        /// <param name="tarGetRow"></param>
        private void SplitLinkByCurrentDemand(ReserveLinkView oriLink, DemandSplictRow tarGetRow)
        {
            //克隆一份新的销售订单保留量过程数据
            var newLink = oriLink.CloneLinkView(false);
            //检查原需求是否为关联需求的需求， 是的话，不能分拆
            if (this.RelationDemandBillForm.Values.Contains(tarGetRow.OriDemandInfo.FormID))
            {
                // Demands from related bill forms are not split, so the clone made above is thrown
                // away and the link is left unchanged.
                return;
            }
            //目标数据
            newLink.DemandFormID_Id = tarGetRow.NewDemandInfo.FormID;//需求单号码
            // The clone is moved from the old demand bill to the new one.
            newLink.DemandInterID = tarGetRow.NewDemandInfo.InterID;//需求单内码
            newLink.DemandEntryID = tarGetRow.NewDemandInfo.EntryID;//需求单分录内码
            newLink.DemandBillNO = tarGetRow.NewDemandInfo.BillNo;//需求单单号            
            //原数据
            var orlLinkEntryRows = oriLink.EntityList.ToList();//原保留量过程数据行集合
            // The clone starts empty; its rows come only from the supply split below.
            newLink.EntityList.Clear();
            //变更的量（原始量）
            decimal actualConvertQty = tarGetRow.NewDemandQty;
            //根据需求数量判断是否需要使用全部数量变更
            if (MrpMathUtil.IsEqual(actualConvertQty, oriLink.BaseDemandQty, (long)oriLink.BaseDemandUnitId.Precision))
            {
                // A quantity equal to the whole demand within unit precision is snapped to it
                // exactly, so no rounding remainder stays on the original link.
                actualConvertQty = oriLink.BaseDemandQty;
            }
            //理清没改变的需求数, 使用 现存的 减掉 发生变更的
            oriLink.BaseDemandQty = oriLink.BaseDemandQty - actualConvertQty;
            //变更行保留量过程数据
            //计算改变后的需求数量
            newLink.BaseDemandQty = actualConvertQty;
            // Sort order handed to SplictLinkSupplyInConvert when it picks supply rows: higher
            // supply priority first, then lower consumption priority, then earlier supply date.
            string orderBy = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
            //变更需求数量所对应的保留量过程数据行集合
            var newLinkEntryRows = oriLink.SplictLinkSupplyInConvert(actualConvertQty, orderBy);
            //处理保留量过程数据行
            foreach (var newLinkEntryRow in newLinkEntryRows)
            {
                newLink.EntityList.Add(newLinkEntryRow);
            }
            // The new link is saved only when the split gave it at least one row.
            if (newLink.EntityList.Count > 0)
            {
                ReservelinkData.Add(newLink.DataEntity);
            }
            //删除原行关联数据
            var deleteRows = orlLinkEntryRows.Where(p => p.BaseSupplyQty <= 0).ToList();
            foreach (var deleteRow in deleteRows)
            {
                oriLink.EntityList.Remove(deleteRow);
            }
            if (oriLink.EntityList.Count <= 0)
            {
                // When the original link ends up empty, its fixed scrap quantity moves to the new
                // link before the original is deleted.
                if (oriLink.BaseFixScrapQty > 0)
                {
                    //把保存时返写的损耗量传递给新创建的保留量过程数据
                    newLink.BaseFixScrapQty = oriLink.BaseFixScrapQty;
                    oriLink.BaseFixScrapQty = 0;
                }
                //删除原行保留量过程数据
                DeleteLinks.Add(oriLink.DataEntity);
                // The link is also removed from the in-memory list so later joins and lookups no
                // longer see it.
                this.ReserveLinkDataInDb.Remove(oriLink);
            }
            else
            {
                // The original link still has rows, so it is queued for saving, once only.
                if (!ReservelinkData.Contains(oriLink.DataEntity))
                {
                    ReservelinkData.Add(oriLink.DataEntity);
                }
            }
        }
        /// <summary>
        /// 根据变更的需求生成需求分拆行数据
        /// </summary>
        /// <param name="billData">保留量过程数据对象</param>
        /// <param name="convertRow">变更行数据</param>
        /// <returns>需求分拆行数据</returns>
        private DemandSplictRow CreateDemandSplictRow(ReserveLinkView billData, ConvertSelectRow convertRow)
        {
            // The nested initializers fill info objects that the DemandSplictRow constructor must
            // already create. Source info comes from the link, original info from the convert
            // row's supply bill, and new info from the convert row's source bill.
            var splictRow = new DemandSplictRow
            {
                //原需求单信息
                SrcDemandInfo =
                {
                    FormID = billData.SrcFormID_Id,
                    InterID = billData.SrcInterID,
                    EntryID = billData.SrcEntryID,
                    BillNo = billData.SrcBillNo
                },
                OriDemandInfo =
                {
                    FormID = convertRow.SupplyBillInfo.FormID,
                    InterID = convertRow.SupplyBillInfo.InterID,
                    EntryID = convertRow.SupplyBillInfo.EntryID,
                    BillNo = convertRow.SupplyBillInfo.BillNo
                },
                NewDemandInfo =
                {
                    FormID = convertRow.SrcBillInfo.FormID,
                    InterID = convertRow.SrcBillInfo.InterID,
                    EntryID = convertRow.SrcBillInfo.EntryID,
                    BillNo = convertRow.SrcBillInfo.BillNo
                },
                YieldRate = convertRow.YieldRate
            };
            return splictRow;
        }
        /// <summary>
        /// 释放所有关联且没有投放的需求
        /// </summary>
        /// <param name="convertRow"></param>
        private void ReleaseDemandLinkWithOutSupply(ConvertSelectRow convertRow)
        {
            //查找需求单关联的保留量过程数据
            var allLinks = ReserveLinkDataInDb.Where(p => p.ParentFormID_Id == convertRow.SupplyBillInfo.FormID
            && p.ParentInterID == convertRow.SupplyBillInfo.InterID && p.ParentEntryID == convertRow.SupplyBillInfo.EntryID).ToList();
            // Nothing to do when no link has this supply bill as its parent.
            if (ListUtils.IsEmpty(allLinks))
            {
                return;
            }
            // Every link whose parent is the supply bill is deleted in full, not just reduced.
            this.DeleteLinks.AddRange(allLinks.Select(p => p.DataEntity));
            foreach (var link in allLinks)
            {
                // The rows are copied before the list is cleared so each row's related links can
                // still be released.
                var linkEntryRows = link.EntityList.ToList();
                link.EntityList.Clear();
                foreach (var linkEntryRow in linkEntryRows)
                {
                    //查找投放量所对应的需求单信息
                    List<ReserveLinkView> childLinks = linkEntryRow.FindRelationLinksExt(link, ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                    if (!ListUtils.IsEmpty(childLinks))
                    {
                        foreach (var childLink in childLinks)
                        {
                            //变更保留量过程数据行，减少供需保留量                            
                            var childResult = childLink.ReleaseLink(linkEntryRow.BaseSupplyQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                            GetSaveLinks(childResult);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取最终保留量数据
        /// </summary>        
        /// <param name="dicResult"></param>
        private void GetSaveLinks(Dictionary<string, object> dicResult)
        {
            // The result must hold a List<ReserveLinkView> under "ReserveLinkData"; if the key is
            // missing or the type differs, the lookup or cast throws.
            List<ReserveLinkView> saveLinks = (List<ReserveLinkView>)dicResult["ReserveLinkData"];
            foreach (var link in saveLinks)
            {
                // The same rule as in the release loop: empty links are deleted and the rest are
                // added to the save list once.
                if (ListUtils.IsEmpty(link.EntityList))
                {
                    DeleteLinks.Add(link.DataEntity);
                }
                else
                {
                    if (!ReservelinkData.Contains(link.DataEntity))
                    {
                        ReservelinkData.Add(link.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// 获取与子订单关联的计划订单的关联数据
        /// </summary>
        /// <param name="lstConvertRows"></param>
        /// <returns></returns>
        private Dictionary<long, ReleaseRowInfo> GetSubOrderLinkDic(List<ConvertSelectRow> lstConvertRows)
        {
            var dicSubOrderLinkPo = new Dictionary<long, ReleaseRowInfo>();
            List<long> lstSubMOrderID = lstConvertRows.Where(p => p.SupplyBillInfo.FormID.EqualsIgnoreCase("SUB_SUBREQORDER")).Select(d => Convert.ToInt64(d.SupplyBillInfo.EntryID)).Distinct().ToList();
            if (!ListUtils.IsEmpty(lstSubMOrderID))
            {
                dicSubOrderLinkPo = DataService.GetSubOrderAndPoLinkDicWithQty(Context, lstSubMOrderID, true);
            }
            return dicSubOrderLinkPo;
        }
        #endregion
        #region 本地变量
        /// <summary>
        /// 与所有重复需求关联的计划订单和计划订单子项的关联数据
        /// </summary>
        private Dictionary<long, ReleaseRowInfo> dicSubOrderLinkPo = new Dictionary<long, ReleaseRowInfo>();
        /// <summary>
        /// 重复需求供应单据的供应数量
        /// </summary>
        private Dictionary<string, decimal> dicMSPOrderSupplyDic = new Dictionary<string, decimal>();
        #endregion
    }
}
