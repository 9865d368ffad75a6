/*
 * Runs as one reserve-logic step while reserve links are being released. Do first records the
 * demand and plan/requirement-order supply entries of the selected links through GetDS, before any
 * entry is changed. It then splits those links into headers to delete outright and headers to
 * keep, collects NoRelease status updates for every entry it drops, and packs everything into a
 * SelBillInfo stored on Option. The injected lists are read and extended in place without null
 * checks, so each must be set before Do runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    public class GetDSBySelBillAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 释放前集合
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 数据服务类
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 要删除的关联信息
        /// </summary>
        [InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// 要增加的关联信息
        /// </summary>
        [InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 删除的时候需要更新的单据状态
        /// </summary>
        [InputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 整行关闭选中
        /// </summary>
        [InputProperty]
        public IEnumerable<ReleaseRowInfo> CloseRows { get; set; }

        /// <summary>
        /// 行为或步骤的描述
        /// </summary>
        public override string Name
        {
            get { return "GetDSBySelectBillAction"; }
        }

        /// <summary>
        /// 获取行为或步骤要执行的内容（定义单元要完成的任务的具体行为）
        /// </summary>
        public override void Do()
        {
            var deleteLinkViews = new List<ReserveLinkView>();
            deleteLinkViews.AddRange(DeleteLinks.Select(p => (ReserveLinkView)p));

            List<OriBillInfo> demand = null;
            List<OriBillInfo> supply = null;

            // GetDS runs before any entry is removed or cleared, so demand and supply reflect the
            // full selection as it was passed in.
            GetDS(deleteLinkViews, ref demand, ref supply);

            // The incoming list is already captured in deleteLinkViews, so DeleteLinks is emptied
            // and rebuilt below with only the headers that actually end up deleted.
            DeleteLinks.Clear();
            //当释放仅仅勾选周计划关联单据的时候不需要为已释放的需求删除其它关联关系
            var isReleaseWeekLinkOnly = false;
            // When the variable is not set, the flag stays false and the general branch below
            // runs.
            Option.TryGetVariableValue("IsReleaseWeekLinkOnly", out isReleaseWeekLinkOnly);
            if (isReleaseWeekLinkOnly)
            {
                // Only release-reserved headers without any week-plan-link entry are kept. Headers
                // that hold a week-plan link are neither deleted nor have their status changed in
                // this branch.
                deleteLinkViews = deleteLinkViews
                    .Where(p => p.ReserveType == ((int)Enums.PLN_ReserveModel.Enu_ReserveType.Releasereserved).ToString() && !p.EntityList.Any(d => d.LinkType == ((int)Enums.PLN_ReserveModel.ReserveLinkType.WeekPlanLink).ToString()))
                    .ToList();
                DeleteLinks.AddRange(deleteLinkViews.Select(p => p.DataEntity));
                var supELinks = deleteLinkViews.SelectMany(p => p.EntityList).Select(g => g.DataEntity).ToList();
                // Status info is gathered before the entries are cleared below, because supELinks
                // is built from those same EntityLists.
                var changeStausDatas = DataService.GetReserveBillSatatusInfo(supELinks, Enums.PLN_ReserveModel.Enu_ReserveStatus.NoRelease);
                ReserveBillEntryStatus.AddRange(changeStausDatas);
                //将单据清空，后面还会添加
                deleteLinkViews.ForEach(p => p.EntityList.Clear());
            }
            else
            {
                var deleteEntitys = new List<ReserveLinkView.Entity>();
                // A header is picked once per matching entry, so a header with two Direct entries
                // appears twice. That is harmless: the second pass finds nothing to strip, and the
                // Contains check stops a second add.
                var delteAllLinks = deleteLinkViews
                    .SelectMany(p => p.EntityList, (p, c) => new { p, c })
                    .Where(a => a.c.LinkType == ((int)Enums.PLN_ReserveModel.ReserveLinkType.Direct).ToString() || a.c.LinkType == ((int)Enums.PLN_ReserveModel.ReserveLinkType.WeekPlanLink).ToString())
                    .Select(a => a.p)
                    .ToList();

                // Except yields distinct headers that have no Direct or WeekPlanLink entry at all.
                // These are deleted whole.
                var otherDelLinks = deleteLinkViews.Except(delteAllLinks).ToList();
                //删除全部
                DeleteAllLinks(otherDelLinks);

                foreach (var item in delteAllLinks)
                {
                    // Only the other link types are stripped, so Direct and WeekPlanLink entries
                    // stay on the header.
                    var delLinks = item.EntityList.Where(p => p.LinkType != ((int)Enums.PLN_ReserveModel.ReserveLinkType.Direct).ToString() && p.LinkType != ((int)Enums.PLN_ReserveModel.ReserveLinkType.WeekPlanLink).ToString()).ToList();
                    deleteEntitys.AddRange(delLinks);
                    delLinks.ForEach(p => item.EntityList.Remove(p));
                    if (item.EntityList.IsEmpty())
                    {
                        // A header with no entries left is deleted as a whole instead of being
                        // saved empty.
                        DeleteLinks.Add(item.DataEntity);
                    }
                    else
                    {
                        // The Contains check keeps a header from being queued twice when it is
                        // already in the links to add.
                        if (!ReservelinkData.Contains(item.DataEntity))
                            ReservelinkData.Add(item.DataEntity);
                    }
                }

                // The status lookup is skipped when nothing was stripped.
                if (!deleteEntitys.IsEmpty())
                {
                    var changeStausDatas = DataService.GetReserveBillSatatusInfo(deleteEntitys.Select(p => p.DataEntity).ToList(), Enums.PLN_ReserveModel.Enu_ReserveStatus.NoRelease);
                    ReserveBillEntryStatus.AddRange(changeStausDatas);
                }
            }

            // 提取需求或供应ID
            var selBillInfo = new SelBillInfo(CloseRows,
                    ReserveLinkDataInDb.Select(c => (DynamicObject)c).ToList(),
                    DeleteLinks,
                    ReservelinkData,
                    ReserveBillEntryStatus,
                    demand,
                    supply);

            // Later steps read the selection from Option under this key rather than from this
            // unit's properties.
            Option.SetVariableValue("SelBillInfo", selBillInfo);
        }
        /// <summary>
        /// 删除全部关联关系
        /// </summary>
        /// <param name="allLinks"></param>
        private void DeleteAllLinks(List<ReserveLinkView> allLinks)
        {
            // The early return avoids calling the data service with an empty list.
            if (allLinks.IsEmpty())
                return;
            DeleteLinks.AddRange(allLinks.Select(p => p.DataEntity));
            var supELinks = allLinks.SelectMany(p => p.EntityList).Select(g => g.DataEntity).ToList();
            var changeStausDatas = DataService.GetReserveBillSatatusInfo(supELinks, Enums.PLN_ReserveModel.Enu_ReserveStatus.NoRelease);
            ReserveBillEntryStatus.AddRange(changeStausDatas);
            //将单据清空，后面还会添加
            allLinks.ForEach(p => p.EntityList.Clear());
        }
        /// <summary>
        /// 获取需求单据和供应单据
        /// </summary>
        /// <param name="demand"></param>
        /// <param name="supply"></param>
        private void GetDS(List<ReserveLinkView> deleteLinkViews, ref List<OriBillInfo> demand, ref List<OriBillInfo> supply)
        {
            // One demand record is made per header, and duplicates are kept. Two headers on the
            // same demand entry give two records.
            demand = deleteLinkViews
                .Select(c => new OriBillInfo(c.DemandFormID_Id, c.DemandInterID, c.DemandEntryID))
                .ToList();
            // Only supply entries whose form ID is PLN_PLANORDER or PLN_REQUIREMENTORDER are kept.
            // A header with one plan-order entry and one entry from another form adds a single
            // supply record.
            supply = deleteLinkViews
    .SelectMany(p => p.EntityList, (p, c) => new { p, c })
    .Where(a => a.c.SupplyFormID_Id == "PLN_PLANORDER" || a.c.SupplyFormID_Id == "PLN_REQUIREMENTORDER")
    .Select(a => new OriBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID))
    .ToList();
        }
    }
}
