/*
 * Undoes reservation links for independent plan order delivery records. For each record, it
 * removes the stock-side entries that match the record's target from links whose demand form is
 * PLN_RESERVE. It then looks up reserve bill status for the removed entries. Links left with no
 * entries move from ReservelinkData to DeleteLinks, and links that keep entries stay in
 * ReservelinkData. The output lists are only appended to, so they must already exist when Do runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// Values come in through the InputProperty members, and results go out through the members
    /// also marked OutputProperty.
    /// </summary>
    public class ReductionIndMoAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件操作类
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
        /// 元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        ///  数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 下推单据的预留关系数据
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        ///     独立计划订单交货记录
        /// </summary>
        [InputProperty]
        public List<ReserveLinkConvertLogView> IndependentMoConvert { get; set; }
        /// <summary>
        /// 预留关系
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 删除预留关系
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        ///  预留单状态存储对象
        /// </summary>
        [OutputProperty, InputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }
        public override string Name => "ReductionIndMoAction";
        public override void Do()
        {
            // Gathers every removed entry row so that bill status is queried once, after all
            // records are handled.
            List<DynamicObject> InterIdList = new List<DynamicObject>();
            #region 还原预留关系
            // With no delivery records, nothing is undone and the output lists are left as they
            // came in.
            if (IndependentMoConvert.IsEmpty())
            {
                return;
            }
            foreach (var Convert in IndependentMoConvert)
            {
                // Flattens links into link/entry pairs and keeps those whose demand form is
                // PLN_RESERVE (case ignored) and whose stock form, inter id and entry id all equal
                // the record's target. ToList fixes the result, so entries can be removed from the
                // links below without changing the query's source while it runs.
                var list = (from p in ReserveLinkDataInDb.SelectMany((ReserveLinkView p) => p.EntityList, (ReserveLinkView p, ReserveLinkView.Entity c) => new { p, c })
                            where StringUtils.EqualsIgnoreCase(p.p.DemandFormID_Id, "PLN_RESERVE") && p.c.StockFormId_Id == Convert.TargetFormId && p.c.StockInterId == Convert.TargetInterId && p.c.StockEntryId == Convert.TargetEntryId
                            select new { link = p.p, entryRow = p.c }).ToList();
                // A record with no matching entry is skipped.
                if (list.IsEmpty())
                {
                    continue;
                }
                foreach (var targetEntry in list)
                {
                    InterIdList.Add(targetEntry.entryRow);
                    // The removal happens on the in-memory link, so later records in the loop see
                    // its shortened entry list.
                    targetEntry.link.EntityList.Remove(targetEntry.entryRow);
                    // An emptied link is queued for deletion and dropped from the save list. A
                    // link that still has entries is added once, and Contains stops it being added
                    // twice when several records touch the same link.
                    if (targetEntry.link.EntityList.IsEmpty())
                    {
                        DeleteLinks.Add(targetEntry.link.DataEntity);
                        ReservelinkData.Remove(targetEntry.link.DataEntity);
                    }
                    else if (!ReservelinkData.Contains(targetEntry.link.DataEntity))
                    {
                        ReservelinkData.Add(targetEntry.link.DataEntity);
                    }
                }
            }

            #endregion
            #region 处理预留对象状态
            // Status is queried only when at least one entry was removed, with the noCreateOrder
            // reserve status passed along.
            if (!InterIdList.IsEmpty())
            {
                //获取被删除条目的预留方案条目上的预留关系（下游）
                List<ReserveBillStatusInfo> BillEntry = DataService.GetReserveBillSatatusInfo(InterIdList, PLN_ReserveModel.Enu_ReserveStatus.noCreateOrder);
                // An empty status result adds nothing.
                if (!BillEntry.IsEmpty())
                {
                    ReserveBillEntryStatus.AddRange(BillEntry);
                }
            }

            #endregion
        }
    }
}
