/*
 * Releases reservations when supply bills shrink. Do keeps only the change rows whose new base
 * quantity is below the old one. It loads the convert logs and the independent-demand MO rows
 * through DataService and sorts the in-memory link rows. Rows that match an independent-demand MO
 * entry go to ReleaseIndChildDemand; the rest go through ReleaseSupplyQty and then ReleaseRoDemand
 * or ReleaseOtherDemand, chosen by whether the bill is PLN_REQUIREMENTORDER. Every path edits
 * ReserveLinkView objects shared by ReserveLinkDataInDb and the cache, and hands the actual
 * releasing to ReserveLinkExtend.ReleaseLink. Results build up in DeleteLinks, ReservelinkData and
 * ReserveBillEntryStatus.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    /// <summary>
    /// Reserve logic unit for supply decreases. Every [InputProperty] member must be set before Do
    /// runs. ReserveBillEntryStatus, DeleteLinks and ReservelinkData must already be list
    /// instances, because the methods below append to them rather than create them.
    /// </summary>
    public class QtyUpdateBySupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// Form ids for which ReleaseSupplyQty does not add convert-log quantity to the supply
        /// total. Do fills it on each run, and it is only read in ReleaseSupplyQty.
        /// </summary>
        private readonly List<string> lstExceptFormdId = new List<string>();

        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy
        {
            get; set;
        }

        [InputProperty]
        public Context Context
        {
            get; set;
        }

        [InputProperty]
        public OperateOption Option
        {
            get; set;
        }

        [InputProperty]
        public FormMetadata LinkMetaData
        {
            get; set;
        }

        [InputProperty]
        public ReserveDataService DataService
        {
            get; set;
        }

        /// <summary>
        /// 预留分录状态
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus
        {
            get; set;
        }

        /// <summary>
        /// 预留行数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb
        {
            get; set;
        }

        /// <summary>
        /// 前端传过来需要变更的需求数据
        /// </summary>
        [InputProperty]
        public List<ReserveChangeRow> ChangeBySupply
        {
            get; set;
        }

        /// <summary>
        /// Output list that collects the DataEntity of every link left with no entries after a
        /// release; GetSaveLinks appends to it.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks
        {
            get; set;
        }

        /// <summary>
        /// 预留行数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData
        {
            get; set;
        }

        /// <summary>
        /// Lookup groups of link views keyed by bill ids joined with "||". It is read here and also
        /// passed to ReleaseLink and FindRelationLinksExt, so it must describe the same objects as
        /// ReserveLinkDataInDb.
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache
        {
            get;set;
        }

        /// <summary>
        /// Fixed identifier of this logic unit.
        /// </summary>
        public override string Name
        {
            get
            {
                return "QtyUpdateBySupplyAction";
            }
        }
        #region public 
        /// <summary>
        /// Entry point. It only acts on supply decreases; rows whose quantity rises or stays the
        /// same are ignored here.
        /// </summary>
        public override void Do()
        {
            #region 处理供应

            // 供应减少，释放多余的预留
            if (ListUtils.IsEmpty(this.ChangeBySupply))
            {
                // Nothing to process without change rows; the output lists are left as given.
                return;
            }

            #region 处理供应减少的

            // A decrease means the old base quantity is strictly greater than the new one, for
            // example old 10 and new 6. Equal quantities are excluded.
            List<ReserveChangeRow> supplyDecrease = this.ChangeBySupply.Where(p => p.OldBillFieldInfo.BaseQty > p.NewBillFieldInfo.BaseQty).ToList();
            if (ListUtils.IsEmpty(supplyDecrease))
            {
                // No supply went down, so no reservation needs releasing.
                return;
            }

            /// 物料清单供应关系时间价值引擎定时任务可能会修改供应关系上的时间，为了防止影响到之前关联的删除逻辑
            /// 标准的关联引擎关联源单时不再根据时间来判断源单之间（原因：1.需求->计划订单和前一个需求->计划订单存在替代关系，2.前一个需求->计划订单的供应关系时间取消或者改为比本需求->计划订单时间靠后
            /// 此时需要改为需求0->计划订单的关联关系，所以关联不再基于时间进行判断。
            /// 供应减少单据时都不能有时间限制
            lstExceptFormdId.Add("PUR_PurchaseOrder");
            // These form ids are added together with the one above; ReleaseSupplyQty checks the
            // whole list by FormID.
            lstExceptFormdId.Add("PUR_Requisition");
            lstExceptFormdId.Add("PRD_MO");
            lstExceptFormdId.Add("SUB_SUBREQORDER");
            // The convert log is read for every change row, not only the decreased ones; the
            // dictionary built from it below is what ReleaseSupplyQty looks up.
            IEnumerable<ReserveLinkConvertLogView> lstLinkConvertLogInDb = new List<ReserveLinkConvertLogView>();
            /// 获取单据关联日志表信息（记录了上游单据转换成下游单据时候的转换关系
            lstLinkConvertLogInDb = DataService.GetLinkConvertLog(this.ChangeBySupply.Select(p => p.BillInfo), 1);

            /// 独立需求
            List<DynamicObject> lstIndMo = DataService.GetIndependentDemand(this.ReserveLinkDataInDb);

            /// 处理时候按照这个顺序
            string orderBy = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC"
                             + string.Format(",{0} DESC", "ReserveType");
            // Orders the in-memory link rows: priority ascending, demand date descending,
            // source-form priority ascending, then ReserveType descending. The supply-row list in
            // ReleaseSupplyQty is derived from ReserveLinkDataInDb, so its greedy reduction
            // consumes rows in this order. The sort must therefore happen before any release.
            this.ReserveLinkDataInDb.Sort(orderBy);

            //独立需求生成计划订单->检查预留关系，需求“计划订单”的数量跟随供应变更，预留下游也跟随供应变更（对上游生成时间价值引擎类似）
            List<ReserveChangeRow> intInd = supplyDecrease.Join(lstIndMo,
                p => new { p.BillInfo.FormID, p.BillInfo.InterID, p.BillInfo.EntryID },
                c => new { FormID = "PRD_MO", InterID = c["FID"].ToString(), EntryID = c["FENTRYID"].ToString() },
                (p, c) => p).Distinct().ToList();
            // Each such row only adjusts the links where that MO is both source and parent. It is
            // excluded from the supply and demand paths below.
            foreach (var item in intInd)
            {
                /// 释放下级预留
                ReleaseIndChildDemand(item, lstIndMo);
            }

            // All decreased rows not handled as independent-demand MOs.
            List<ReserveChangeRow> NoIndChange = supplyDecrease.Except(intInd).ToList();
            if (!ListUtils.IsEmpty(NoIndChange))
            {
                // Sums convert-log quantity per source bill entry and convert type. A log row is
                // kept unless its source is PLN_REQUIREMENTORDER and its target is STK_TRANSFERIN
                // or STK_TRANSFEROUT. Example: two logs from the same entry with type "0" and
                // quantities 3 and 2 give one entry of 5.
                Dictionary<BillInfoStruct, BillInfoToOtherPopertyStruct> dictLinkConvertLogInDb = lstLinkConvertLogInDb
                        .Where(p => (!StringUtils.EqualsIgnoreCase(p.SrcFormId, "PLN_REQUIREMENTORDER")) ||
                                   //预留转换，供应预留需求预留，需要计算这条需求已经预留的数量
                                   (!StringUtils.EqualsIgnoreCase(p.TargetFormId, "STK_TRANSFERIN") && !StringUtils.EqualsIgnoreCase(p.TargetFormId, "STK_TRANSFEROUT")))
                        .GroupBy(p => new BillInfoStruct
                        {
                            SrcFormID_Id = p.SrcFormId,
                            SrcInterID = p.SrcInterId,
                            SrcEntryId = p.srcEntryId,
                            commonStrType = p.ConvertType
                        }).Select(g =>
                        new BillInfoToOtherPopertyStruct
                        {
                            billInfoStruct = g.Key,
                            billInfoStructQty = g.Sum(a => a.ConvertQty)
                        }).ToDictionary(k => k.billInfoStruct);

                // The order matters: ReleaseSupplyQty first trims the supply rows, then the
                // demand-side release runs on the trimmed links. Exactly one of ReleaseRoDemand
                // and ReleaseOtherDemand proceeds for a given row, because they test the same
                // FormID in opposite ways.
                foreach (var changeRow in NoIndChange)
                {
                    /// 释放供应
                    ReleaseSupplyQty(changeRow, dictLinkConvertLogInDb);
                    /// 释放来源于需求0的依赖
                    ReleaseRoDemand(changeRow);
                    /// 释放来源于其他需求的依赖
                    ReleaseOtherDemand(changeRow);
                }
            }
            #endregion
            #endregion
        }
        #endregion

        #region 处理计划订单
        /// <summary>
        /// 释放计划订单下级预留
        /// </summary>
        /// <param name="changeRow"></param>
        /// <param name="lstIndMo"></param>
        private void ReleaseIndChildDemand(ReserveChangeRow changeRow, List<DynamicObject> lstIndMo)
        {
            /// 找出该供应作为上级的关系
            List<ReserveLinkView> lstParentLink = this.ReserveLinkDataInDb.Where(p => p.SrcFormID_Id == changeRow.BillInfo.FormID &&
                                             p.SrcInterID == changeRow.BillInfo.InterID &&
                                             p.SrcEntryID == changeRow.BillInfo.EntryID &&
                                             p.ParentFormID_Id == changeRow.BillInfo.FormID &&
                                             p.ParentInterID == changeRow.BillInfo.InterID &&
                                             p.ParentEntryID == changeRow.BillInfo.EntryID).ToList();

            // Filled only when the expanded quantity exceeds the current demand. It is passed to
            // GetSaveLinks from inside the release branch.
            List<ReserveLinkView> lstChangeParent = new List<ReserveLinkView>();  /// 记录哪些预留/需求数量有变更
            // Each link here has this MO as its source and as its parent.
            foreach (var item in lstParentLink)
            {
                // The MO record is matched on the parent ids, which are the changed bill's own ids
                // in these links. Without a match the link is skipped.
                DynamicObject selMo = lstIndMo.Where(p => p.GetDynamicObjectItemValue<string>("FID", "") == item.ParentInterID &&
                                             p.GetDynamicObjectItemValue<string>("FENTRYID", "") == item.ParentEntryID).FirstOrDefault();

                decimal expandMoBaseQty;
                if (selMo != null)  /// 找到了关联的计划订单
                {
                    /// 需求的数量 = 供应数量 * 产出转换率分子 / 产出转换率分母
                    /// 主预留/需求数量 = 携带的基本单位数量 / 分子 * 分母
                    ///                      注：产出物料产出转换率 多粒度 数量（基本）  分子 = 上级单据产出物料产出转换率 多粒度数量（产出）  分母 = 上级单据产出物料基本单位数量（基本）；子项物料损耗转换率 多粒度 数量（基本）  分子 = 上级单据主产出物料 多粒度数量（产出）  分母 = 上级单据主产出物料基本单位数量（基本）
                    /// 　　　　　　　　　　该属性含义，如：主产出1EA，产量产出比例1：1，子项1kg;0.5kg子项供应1kg可以生成1个计划订单，当供应变更为0.5kg，该计划订单不需释放



                    expandMoBaseQty = DataService.GetParentExpandNeedQty(changeRow.NewBillFieldInfo.BaseQty, item,
                        Convert.ToDecimal(selMo["FYIELDRATE"])/*计划订单中的产出转换率*/ ) ;

                    // Example: the expanded quantity is 12 and the demand is 10, so the demand
                    // becomes 12. When they are equal the else branch runs with a release quantity
                    // of 0.
                    if (expandMoBaseQty > item.BaseDemandQty)  /// 预留数量 比 需求大，则更新下级预留/需求数量
                    {
                        item.BaseDemandQty = expandMoBaseQty;
                        lstChangeParent.Add(item);
                    }
                    else
                    {
                        // Example: a demand of 10 and an expanded quantity of 6 release 4 through
                        // ReleaseLink. ReleaseLink also touches the shared link list, the cache
                        // and the data service.
                        decimal releaseQty = item.BaseDemandQty - expandMoBaseQty;
                        var releaseRes = ReserveLinkExtend.ReleaseLink(item, releaseQty, 0,
                            this.ReserveLinkDataInDb, this.DataService, this.ReserveLinkViewDicCache,
                            false);
                        List<ReserveLinkView> saveLinks = (List<ReserveLinkView>)releaseRes["ReserveLinkData"];
                        // Entries that the release emptied out of their link.
                        List<ReserveLinkView.Entity> removeRows = (List<ReserveLinkView.Entity>)releaseRes["RemoveSupplyRows"];

                        /// 释放出来的预留上游的预留状态变为待确认
                        if (!ListUtils.IsEmpty(removeRows))
                        {
                            // Status records for the bills behind the removed entries, marked as
                            // Noding.
                            var lstStatus = this.DataService.GetReserveBillSatatusInfo(
                                removeRows.Select(p => p.DataEntity).ToList(), IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.Noding).ToList();

                            /// 要存下来
                            ReserveBillEntryStatus.AddRange(lstStatus);
                        }
                        /// 保存关联关系
                        this.GetSaveLinks(saveLinks);

                        /// 如果需求的预留上游供应订单数量和现在的需求数量是相等的，把变更的关联行添加到集合中
                        if (!ListUtils.IsEmpty(lstChangeParent))
                        {
                            this.GetSaveLinks(lstChangeParent);
                        }
                    }
                }
            }
        }
        #endregion

        #region 处理供应
        /// <summary>
        /// 释放供应数量
        /// </summary>
        /// <param name="changeRow"></param>
        /// <param name="dictLinkConvertLogInDb"></param>
        private void ReleaseSupplyQty(ReserveChangeRow changeRow, Dictionary<BillInfoStruct, BillInfoToOtherPopertyStruct> dictLinkConvertLogInDb)
        {
            /// 找出所有供应所在的行
            List<ReserveLinkView> saveLinks = new List<ReserveLinkView>();
            List<ReserveLinkView.Entity> removeRows = new List<ReserveLinkView.Entity>();
            decimal bldConvertedQty = 0m;
            decimal srcQty = 0;
            // Pairs each link view with every entry whose supply is the changed bill entry. The
            // pairs follow the sort applied in Do, and the list is a separate copy, so removing
            // entries from EntityList inside the loop is allowed.
            List<KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>> lstSupplyRow = this.ReserveLinkDataInDb
                .SelectMany(p => p.EntityList
                                    , (p, c) => new { p, c })
                .Where(a => a.c.SupplyFormID_Id == changeRow.BillInfo.FormID &&
                            a.c.SupplyInterID == changeRow.BillInfo.InterID &&
                            a.c.SupplyEntryID == changeRow.BillInfo.EntryID)
                .Select(a => new KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>(a.p, a.c)).ToList();

            // Key for the convert-log dictionary, built with convert type "0".
            BillInfoStruct billInfoToOtherPopertyStruct = new BillInfoStruct();
            billInfoToOtherPopertyStruct.SrcFormID_Id = changeRow.BillInfo.FormID;
            billInfoToOtherPopertyStruct.SrcInterID = changeRow.BillInfo.InterID;
            billInfoToOtherPopertyStruct.SrcEntryId = changeRow.BillInfo.EntryID;
            billInfoToOtherPopertyStruct.commonStrType = "0";

            // Forms in lstExceptFormdId skip the lookup, so bldConvertedQty stays 0 for them.
            if (!lstExceptFormdId.Contains(changeRow.BillInfo.FormID))
            {
                if (dictLinkConvertLogInDb.TryGetValue(billInfoToOtherPopertyStruct, out BillInfoToOtherPopertyStruct billInfoToOtherPopertyStructQty))
                {
                    bldConvertedQty = billInfoToOtherPopertyStructQty.billInfoStructQty;
                }
            }
            /// 得出供应总数
            decimal allQty = lstSupplyRow.Sum(p => p.Value.BaseSupplyQty) + bldConvertedQty;
            // The current supply already fits within the new quantity, so nothing is released.
            if (allQty <= changeRow.NewBillFieldInfo.BaseQty)
            {
                return;
            }

            // Amount to take away from the entries, for example allQty 9 and new quantity 3 give
            // 6.
            decimal decrease = allQty - changeRow.NewBillFieldInfo.BaseQty;

            //关联关系表中所有和此供应关联的行都要减小相应数量
            foreach (var item in lstSupplyRow)
            {
                // Every visited link is collected for saving, even if its entry does not reach
                // zero.
                saveLinks.Add(item.Key);
                // The quantity before the change, which GetParentSubQty needs to compare with the
                // reduced value.
                srcQty = item.Value.BaseSupplyQty;
                // Greedy reduction. With entries of 5 and 4 and a decrease of 6, the first entry
                // drops to 0 and leaves 1 to take; the second entry drops to 3 and the loop stops.
                // If convert-log quantity made the decrease larger than the entry sum, every entry
                // reaches 0 and the loop ends on its own.
                if (item.Value.BaseSupplyQty >= decrease)
                {
                    item.Value.BaseSupplyQty = item.Value.BaseSupplyQty - decrease;
                    decrease = 0;
                }
                else
                {
                    decrease -= item.Value.BaseSupplyQty;
                    item.Value.BaseSupplyQty = 0;
                }

                /// 供应变更到0，释放行
                if (item.Value.BaseSupplyQty <= 0)
                {
                    // A removed entry is dropped from its link. An empty link is later sent to
                    // DeleteLinks by GetSaveLinks.
                    removeRows.Add(item.Value);
                    item.Key.EntityList.Remove(item.Value);
                }

                //找到下级
                List<ReserveLinkView> childrenLinks = ReserveLinkExtend.FindRelationLinksExt(item.Value, item.Key,
                                                                       ReserveLinkViewDicCache.ReserveLinkInDbSDGroups,
                                                                       ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);

                // Links that depend on this supply entry are released by the quantity
                // GetParentSubQty derives from the old and new supply and the entry's YieldRate.
                // This runs even when the entry was only partly reduced.
                if (!ListUtils.IsEmpty(childrenLinks))
                {
                    foreach (var childLink in childrenLinks)
                    {
                        decimal releaseQty = this.DataService.GetParentSubQty(srcQty, item.Value.BaseSupplyQty, childLink, item.Value.YieldRate);
                        var releaseRes = ReserveLinkExtend.ReleaseLink(childLink, releaseQty, 0,
                            this.ReserveLinkDataInDb, this.DataService, this.ReserveLinkViewDicCache,
                            false);
                        saveLinks.AddRange((List<ReserveLinkView>)releaseRes["ReserveLinkData"]);
                        removeRows.AddRange((List<ReserveLinkView.Entity>)releaseRes["RemoveSupplyRows"]);
                    }
                }

                // Stops once the decrease is used up, after this entry's dependent links have been
                // handled.
                if (decrease <= 0)
                {
                    break;
                }
            }

            // Saves or deletes every touched link, then marks the bills of the removed entries as
            // Noding.
            GetSaveLinks(saveLinks);
            GetReserveStatus(removeRows);

        }
        #endregion

        #region 处理来源是需求0 ---> 预留，需求变更预留需求数量一定相等(这里的需求一定是需求0的生成的预留)
        /// <summary>
        /// 释放来源于需求0的依赖
        /// </summary>
        /// <param name="changeRow"></param>
        private void ReleaseRoDemand(ReserveChangeRow changeRow)
        {
            // Only requirement orders take this path; ReleaseOtherDemand handles all other forms.
            if (!StringUtils.EqualsIgnoreCase(changeRow.BillInfo.FormID, "PLN_REQUIREMENTORDER"))
            {
                return;
            }

            string strKey;
            // The key repeats the bill ids twice, which matches cache groups where this bill is on
            // both sides of the link.
            strKey = string.Format("{0}||{1}||{2}||{3}||{4}||{5}", changeRow.BillInfo.FormID, changeRow.BillInfo.InterID, changeRow.BillInfo.EntryID,
                                    changeRow.BillInfo.FormID, changeRow.BillInfo.InterID, changeRow.BillInfo.EntryID);

            /// 获取需求0对应的预留关联关系行
            List<ReserveLinkView> lstParentLink;

            //取出预留预留关系，供应到需求0的预留可以视为预留预留
            if (!ReserveLinkViewDicCache.ReserveLinkInDbSDGroups.TryGetValue(strKey, out lstParentLink))
                return; /// 不存在数据可以直接返回

            // Works on a copy, because ReleaseLink may change the cache group while the loop runs.
            List<ReserveLinkView> lstNoLockLinkView = lstParentLink.ToList();
            if (ListUtils.IsEmpty(lstNoLockLinkView))
            {
                return;
            }

            List<ReserveLinkView> lstChangeParent = new List<ReserveLinkView>();
            foreach (var item in lstNoLockLinkView)
            {
                // The new supply base quantity is the target demand for every link in the group.
                decimal prdQty = changeRow.NewBillFieldInfo.BaseQty;  /// 供应变化多少

                // Equal quantities also take this branch, so the link is recorded as changed even
                // when its demand keeps its value.
                if (prdQty >= item.BaseDemandQty)  /// 预留数量 比 需求大，则更新下级预留/需求数量
                {
                    item.BaseDemandQty = prdQty;
                    lstChangeParent.Add(item);
                }
                else
                {
                    // Example: a demand of 8 and a new quantity of 5 release 3.
                    decimal releaseQty = item.BaseDemandQty - prdQty;
                    var releaseRes = ReserveLinkExtend.ReleaseLink(item, releaseQty, 0,
                         this.ReserveLinkDataInDb, this.DataService, this.ReserveLinkViewDicCache, false);

                    /// 值引用释放成功的关联关系
                    List<ReserveLinkView> saveLinks = (List<ReserveLinkView>)releaseRes["ReserveLinkData"];
                    List<ReserveLinkView.Entity> removeRows = (List<ReserveLinkView.Entity>)releaseRes["RemoveSupplyRows"];

                    /// 释放出来的预留上游的预留状态变为 待确认
                    if (!ListUtils.IsEmpty(removeRows))
                    {
                        var lstStatus = this.DataService.GetReserveBillSatatusInfo(
                            removeRows.Select(p => p.DataEntity).ToList(), IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.Noding).ToList();
                        /// 要存下来
                        ReserveBillEntryStatus.AddRange(lstStatus);
                    }

                    /// 保存关联关系
                    this.GetSaveLinks(saveLinks);
                }
            }

            /// 如果需求的预留上游供应订单数量和现在的需求数量是相等的，把变更的关联行添加到集合中
            if (!ListUtils.IsEmpty(lstChangeParent))
            {
                // Links whose demand was raised or kept are saved once, after the loop.
                this.GetSaveLinks(lstChangeParent);
            }
        }
        #endregion

        #region 处理来源是其他需求
        /// <summary>
        /// 释放来源于其他需求的依赖
        /// </summary>
        /// <param name="changeRow"></param>
        private void ReleaseOtherDemand(ReserveChangeRow changeRow)
        {
            // Requirement orders are handled only by ReleaseRoDemand.
            if (StringUtils.EqualsIgnoreCase(changeRow.BillInfo.FormID, "PLN_REQUIREMENTORDER"))
            {
                return;
            }

            // The lookup first tries the group where this bill appears on both sides of the link.
            string strKey = string.Format("{0}||{1}||{2}||{3}||{4}||{5}", changeRow.BillInfo.FormID, changeRow.BillInfo.InterID, changeRow.BillInfo.EntryID,
                                          changeRow.BillInfo.FormID, changeRow.BillInfo.InterID, changeRow.BillInfo.EntryID);

            List<ReserveLinkView> lstLockLinkView;

            /// 取出预留预留关系，供应到需求0的预留可以视为预留预留
            if (!ReserveLinkViewDicCache.ReserveLinkInDbSDGroups.TryGetValue(strKey, out lstLockLinkView))
            {
                // Otherwise it falls back to the demand group keyed by this bill alone.
                strKey = string.Format("{0}||{1}||{2}", changeRow.BillInfo.FormID, changeRow.BillInfo.InterID, changeRow.BillInfo.EntryID);
                ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(strKey, out lstLockLinkView);  /// 取出需求对应的预留关联关系行
            }

            // Neither group has rows for this bill, so nothing is released.
            if (ListUtils.IsEmpty(lstLockLinkView))
            {
                return;
            }

            // Copy for the same reason as in ReleaseRoDemand: ReleaseLink may change the cached
            // group.
            List<ReserveLinkView> lstNoLockLinkView = lstLockLinkView.ToList();
            if (ListUtils.IsEmpty(lstNoLockLinkView))
            {
                return;
            }

            List<ReserveLinkView> lstChangeParent = new List<ReserveLinkView>();
            foreach (var item in lstNoLockLinkView)
            {
                // Same rule as ReleaseRoDemand: each link's demand is brought to the new supply
                // quantity.
                decimal prdQty = changeRow.NewBillFieldInfo.BaseQty;  ///供应应该有多少

                if (prdQty >= item.BaseDemandQty)  /// 预留数量 比 需求大，则更新下级预留/需求数量
                {
                    // The demand is raised or kept, and the link is saved after the loop.
                    item.BaseDemandQty = prdQty;
                    lstChangeParent.Add(item);
                }
                else
                {
                    ///供应变小了，预留预留数量变小，删除一部分预留
                    decimal releaseQty = item.BaseDemandQty - prdQty;
                    // Releases only the excess, for example a demand of 7 and a new quantity of 4
                    // release 3.
                    var releaseRes = ReserveLinkExtend.ReleaseLink(item, releaseQty, 0,
                        this.ReserveLinkDataInDb, this.DataService, this.ReserveLinkViewDicCache,
                        false );
                    /// 值引用释放成功的关联关系
                    List<ReserveLinkView> saveLinks = (List<ReserveLinkView>)releaseRes["ReserveLinkData"];
                    List<ReserveLinkView.Entity> removeRows = (List<ReserveLinkView.Entity>)releaseRes["RemoveSupplyRows"];

                    /// 释放出来的预留上游的预留状态变为 待确认
                    if (!ListUtils.IsEmpty(removeRows))
                    {
                        var lstStatus = this.DataService.GetReserveBillSatatusInfo(
                            removeRows.Select(p => p.DataEntity).ToList(), IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.Noding).ToList();
                        /// 要存下来
                        ReserveBillEntryStatus.AddRange(lstStatus);
                    }

                    /// 保存关联关系
                    this.GetSaveLinks(saveLinks);
                }
            }

            /// 如果需求的预留上游供应订单数量和现在的需求数量是相等的，把变更的关联行添加到集合中
            if (!ListUtils.IsEmpty(lstChangeParent))
            {
                // Saved once, after every release in the loop.
                this.GetSaveLinks(lstChangeParent);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Turns removed entries into Noding status records for their bills and appends them to
        /// ReserveBillEntryStatus. An empty list adds nothing.
        /// </summary>
        private void GetReserveStatus(List<ReserveLinkView.Entity> removeRows)
        {
            if (!ListUtils.IsEmpty(removeRows))
            {
                List<DynamicObject> removeBills = removeRows.Select(p => p.DataEntity).ToList();

                var lstStatus = this.DataService.GetReserveBillSatatusInfo(
                                removeBills, IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus.Noding).ToList();
                /// 要存下来
                ReserveBillEntryStatus.AddRange(lstStatus);
            }
        }

        /// <summary>
        /// Sorts touched links into two outputs. A link with no entries left goes to DeleteLinks by
        /// its DataEntity. Any other link is added to ReservelinkData unless that list already
        /// contains its DataEntity, so a link saved by several release steps is listed once there.
        /// </summary>
        private void GetSaveLinks(List<ReserveLinkView> lstSaveLinks)
        {
            List<ReserveLinkView> lstNoEntryLinkes = lstSaveLinks.Where(p => p.EntityList.Count <= 0).ToList();
            List<ReserveLinkView> lstSaveLinkes = lstSaveLinks.Except(lstNoEntryLinkes).ToList();

            if (!ListUtils.IsEmpty(lstNoEntryLinkes))
            {
                DeleteLinks.AddRange(lstNoEntryLinkes.Select(p => p.DataEntity));
            }
            if (!ListUtils.IsEmpty(lstSaveLinkes))
            {
                foreach (var item in lstSaveLinkes)
                {
                    if (!ReservelinkData.Contains(item.DataEntity))
                    {
                        ReservelinkData.Add(item.DataEntity);
                    }
                }
            }
        }
        #endregion
    }
}
