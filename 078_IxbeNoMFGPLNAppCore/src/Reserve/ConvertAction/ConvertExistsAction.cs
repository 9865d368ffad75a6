/*
 * Reconciles reserve links that already exist in the database with the rows the user selected
 * again in a conversion, so that supply quantities match the new selection. Do passes the selected
 * rows to UpdateSupplyValue, which pairs each row with its stored link and supply entry. Where the
 * selected quantity is the same or higher, the entry is raised, but never so the link's total
 * supply exceeds its demand. Where it is lower, related links get quantity released through
 * ReserveLinkExtend and DataService. Every touched link goes into ReservelinkData to be saved, and
 * links left with no supply entries go into DeleteLinks.
 */
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Linq;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 转换 - 已存在的预留
    /// (本次选择的行，在单据中已有预留关系存在)
    /// </summary>
    public class ConvertExistsAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region Xapp Arg
        /// <summary>
        /// 预留插件代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 业务对象元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 预留数据 - DB
        /// 用于在数据库中已有的预留关系中找到关联的预留
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 本次选中的 - 已存在预留
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> LinkDataHasExists { get; set; }

        /// <summary>
        /// 单据预留
        /// / 写入：要保存的预留关系
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 预留删除
        /// / 写入：供应明细已为空的预留关系
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 预留关系-数据缓存（数据库中的）
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        #endregion

        /// <summary>
        /// 业务名称
        /// </summary>
        public override string Name
        {
            // Fixed identifier for this logic unit, independent of any input.
            get { return "ConvertExistsAction"; }
        }

        public override void Do()
        {
            // Nothing to reconcile when no selected rows already have reserve links.
            if (LinkDataHasExists.IsEmpty())
            {
                return;
            }

            UpdateSupplyValue(LinkDataHasExists);

        }

        /// <summary>
        /// 更新预留供应数量
        /// </summary>
        /// <param name="existsData"></param>
        private void UpdateSupplyValue(IEnumerable<ConvertSelectRow> existsData)
        {
            // Flattens each stored link into (link, supply entry) pairs and inner-joins them with
            // the selected rows on nine IDs. The link's source and demand triples are both
            // compared with the row's SrcBillInfo, so a pair only matches when the link's source
            // and demand are that same bill entry. A stored link with several matching entries
            // yields one group per entry.
            var groups = ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                                .Join(existsData, a => new
                                {
                                    a.p.SrcFormID_Id,
                                    a.p.SrcInterID,
                                    a.p.SrcEntryID,
                                    a.p.DemandFormID_Id,
                                    a.p.DemandInterID,
                                    a.p.DemandEntryID,
                                    a.c.SupplyFormID_Id,
                                    a.c.SupplyInterID,
                                    a.c.SupplyEntryID,
                                },
                                d => new
                                {
                                    SrcFormID_Id = d.SrcBillInfo.FormID,
                                    SrcInterID = d.SrcBillInfo.InterID,
                                    SrcEntryID = d.SrcBillInfo.EntryID,

                                    DemandFormID_Id = d.SrcBillInfo.FormID,
                                    DemandInterID = d.SrcBillInfo.InterID,
                                    DemandEntryID = d.SrcBillInfo.EntryID,

                                    SupplyFormID_Id = d.SupplyBillInfo.FormID,
                                    SupplyInterID = d.SupplyBillInfo.InterID,
                                    SupplyEntryID = d.SupplyBillInfo.EntryID,
                                },
                                (a, d) => new
                                {
                                    link = a.p,
                                    entryRow = a.c,
                                    existsRow = d
                                })
                                .ToList();

            // No selected row matched a stored link entry, so there is nothing to update or save.
            if (groups.IsEmpty())
            {
                return;
            }

            #region 更新供应数量
            // The copy is taken before ToReserveLinkSupplyRow runs, so all later comparisons use
            // the entry's quantity from before that call.
            foreach (var group in groups)
            {
                // 预留供应明细原有的基本供应数量
                var entryRowCopyBaseSupplyQty = group.entryRow.BaseSupplyQty;

                // 以供应明细数据刷新本次选择行
                group.existsRow.ToReserveLinkSupplyRow(group.entryRow.DataEntity);

                // 原基本供应数量 <= 本次选择行的基本供应数量
                if (entryRowCopyBaseSupplyQty <= group.existsRow.BaseSupplyQty)
                {
                    // 先保留原基本供应数量
                    group.entryRow.BaseSupplyQty = entryRowCopyBaseSupplyQty;

                    // 本次增加的数量
                    var releaseEuqlValue = group.existsRow.BaseSupplyQty - group.entryRow.BaseSupplyQty;

                    // The sum is taken after the entry is reset to its original quantity, so it
                    // covers the link's current supply before the increase.
                    var allSupplyEuqlValue = group.link.EntityList.Sum(p => p.BaseSupplyQty);
                    // 增加后的供应总量超过需求量时，扣减超出部分
                    var allSupplyOrgRelease = allSupplyEuqlValue + releaseEuqlValue;
                    // Caps the link's total supply at its base demand quantity.
                    if (allSupplyOrgRelease > group.link.BaseDemandQty)
                    {
                        // Example: original 10, selected 15, so the increase is 5; the entries sum
                        // to 30 and demand is 32, giving 35, which is over by 3, so the entry
                        // becomes 15 - 3 = 12.
                        group.entryRow.BaseSupplyQty = (group.existsRow.BaseSupplyQty) - (allSupplyOrgRelease - group.link.BaseDemandQty);
                    }
                    else
                    {
                        // The total stays within demand, so the entry takes the full selected
                        // quantity.
                        group.entryRow.BaseSupplyQty = group.existsRow.BaseSupplyQty;
                    }
                }
                else
                {
                    // The selected quantity is below the original, so the decrease must flow on to
                    // links related through the cached supply-demand and supply groupings.
                    var sourceLinks = ReserveLinkExtend.FindRelationLinksExt(group.entryRow, group.link, ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);

                    if (!sourceLinks.IsEmpty())
                    {
                        // Each related link gets its own release quantity, based on the old and
                        // current entry quantities and the entry's yield rate.
                        foreach (var link in sourceLinks)
                        {
                            // 计算关联预留需释放的数量
                            var orgSubQty = DataService.GetParentSubQty(entryRowCopyBaseSupplyQty, group.entryRow.BaseSupplyQty, link, group.entryRow.YieldRate);

                            // The release result is read by GetSaveLinks, which expects a
                            // "ReserveLinkData" list in it.
                            var releaseResult = ReserveLinkExtend.ReleaseLink(link, orgSubQty, 0, this.ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache);

                            GetSaveLinks(releaseResult);
                        }
                    }
                }

                // A link shared by several groups is added only once; the Contains check compares
                // DataEntity references.
                if (!this.ReservelinkData.Contains(group.link.DataEntity))
                {
                    this.ReservelinkData.Add(group.link.DataEntity);
                }
            }

            #endregion
        }

        #region private method

        /// <summary>
        /// 收集释放后要保存或删除的预留关系
        /// </summary>
        /// <param name="dicResult"></param>
        private void GetSaveLinks(Dictionary<string, object> dicResult)
        {
            // The cast throws if the key is missing or holds another type, so ReleaseLink must
            // always return this list.
            var releaseLinks = (List<ReserveLinkView>)dicResult["ReserveLinkData"];

            foreach (var link in releaseLinks)
            {
                // 如果供应明细为空，则删除掉
                if (link.EntityList.IsEmpty())
                {
                    // A link whose supply entries were all released has nothing left to reserve,
                    // so it is queued for deletion instead of saving.
                    this.DeleteLinks.Add(link.DataEntity);
                }
                else
                {
                    // Prevents saving the same link twice when several releases return it.
                    if (!this.ReservelinkData.Contains(link.DataEntity))
                    {
                        this.ReservelinkData.Add(link.DataEntity);
                    }
                }
            }
        }
        #endregion
    }
}
