/*
 * Fills in the source-bill and parent-demand-bill line sequence numbers on reserve analysis result
 * entries. OnExecute first picks the intermediate reserve-link rows that the entries point at
 * through ReserveLinkId. It passes those rows to two IOrderDSStateService lookups. Each lookup
 * result is keyed by form id, inner id and entry id joined with "|", and matching entries receive
 * SrcBillSeq or ParentBillSeq in place.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    /// <summary>
    /// 更新分录的来源单据及上级需求单行号
    /// </summary>
    public class UpdateEntryLogicUnit
    {
        /// <summary>  
        /// 更新数量信息  
        /// </summary>  
        /// <param name="ctx"></param>  
        /// <param name="rdaOption"></param>  
        /// <param name="option"></param>  
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // 1.获取执行的中间表数据
            var expRlDatas = this.GetExpRlDatas(ctx, rdaOption);
            // With no referenced reserve-link rows, neither service lookup runs and the entries
            // stay unchanged.
            if (ListUtils.IsEmpty(expRlDatas))
            {
                return;
            }
            // 2.更新来源单据信息
            this.UpdateSrcInfo(ctx, rdaOption, expRlDatas);
            // 3.更新上级需求单
            this.UpdateParentInfo(ctx, rdaOption, expRlDatas);
            return;
        }


        /// <summary>  
        /// 获取执行的中间表数据  
        /// </summary>  
        /// <param name="ctx"></param>  
        /// <param name="rdaOption"></param>  
        /// <returns></returns>  
        private List<DynamicObject> GetExpRlDatas(Context ctx, ReserveDataAnalysisOption rdaOption)
        {
            var result = new List<DynamicObject>();
            // Both the result groups and the reserve-link rows are needed, so if either is empty
            // the method returns an empty list.
            if (ListUtils.IsEmpty(rdaOption.RDAResuls) || ListUtils.IsEmpty(rdaOption.RLDatas))
            {
                return result;
            }
            var rlIds = new List<long>();
            foreach (var item in rdaOption.RDAResuls)
            {
                if (ListUtils.IsEmpty(item.Item2))
                {
                    continue;
                }
                foreach (DynamicObject dyEntry in item.Item2)
                {
                    // An entry without ReserveLinkId reads as 0, and that 0 is still collected. It
                    // can match any row whose FID also reads as 0.
                    var expRlId = dyEntry.GetDynamicValue<long>("ReserveLinkId", 0);
                    rlIds.Add(expRlId);
                }
            }
            if (ListUtils.IsEmpty(rlIds))
            {
                return result;
            }
            // The set removes duplicate ids, so a row that many entries share appears only once in
            // the result.
            var hsRlIds = new HashSet<long>(rlIds);
            result = rdaOption.RLDatas.Where(w => hsRlIds.Contains(w.GetDynamicValue<long>("FID", 0))).ToList();
            return result;
        }


        /// <summary>  
        /// 更新来源单据信息  
        /// </summary>  
        /// <param name="ctx"></param>  
        /// <param name="rdaOption"></param>  
        /// <param name="expRlDatas">执行的中间表数据</param>  
        private void UpdateSrcInfo(Context ctx, ReserveDataAnalysisOption rdaOption, List<DynamicObject> expRlDatas)
        {
            var service = AppServiceContext.GetService<IOrderDSStateService>();
            var srcInfos = service.GetReserveLinkSrcInfos(ctx, expRlDatas);
            if (ListUtils.IsEmpty(srcInfos))
            {
                return;
            }
            // Each row gets a key built from the three fields joined by "|". For example, form
            // "A", inner id "100" and entry "5" give "A|100|5", and null fields format as empty
            // text, as in "||". Only the first row of each key is kept, so duplicate keys do not
            // make ToDictionary throw.
            var dicStcInfos = srcInfos.GroupBy(g => string.Format("{0}|{1}|{2}",
                g.GetDynamicValue<string>("FSRCFORMID", null),
                g.GetDynamicValue<string>("FSRCINTERID", null),
                g.GetDynamicValue<string>("FSRCENTRYID", null)
                )).ToDictionary(d => d.Key, v => v.First());
            foreach (var item in rdaOption.RDAResuls)
            {
                if (ListUtils.IsEmpty(item.Item2))
                {
                    continue;
                }
                foreach (DynamicObject dyEntry in item.Item2)
                {
                    // This key must use the same field order and separator as the dictionary key
                    // above, or no entry will ever match.
                    var srcKey = string.Format("{0}|{1}|{2}",
                        dyEntry.GetDynamicValue<string>("SrcFormId_Id", null),
                        dyEntry.GetDynamicValue<string>("SrcInterId", null),
                        dyEntry.GetDynamicValue<string>("SrcEntryId", null));
                    if (!dicStcInfos.TryGetValue(srcKey, out DynamicObject dySrcInfo))
                    {
                        continue;
                    }
                    var srcSeq = dySrcInfo.GetDynamicValue<int>("FSRCSEQ", 0);
                    // A sequence of 0, which is also what a missing FSRCSEQ reads as, counts as no
                    // value and leaves the entry's SrcBillSeq as it was.
                    if (srcSeq == default(int))
                    {
                        continue;
                    }
                    // The value is written straight into the entry object held by
                    // rdaOption.RDAResuls, so any code holding the same options sees it.
                    dyEntry["SrcBillSeq"] = srcSeq;
                }
            }
        }

        /// <summary>  
        /// 更新上级需求单  
        /// </summary>  
        /// <param name="ctx"></param>  
        /// <param name="rdaOption"></param>  
        /// <param name="expRlDatas">执行的中间表数据</param>  
        private void UpdateParentInfo(Context ctx, ReserveDataAnalysisOption rdaOption, List<DynamicObject> expRlDatas)
        {
            var service = AppServiceContext.GetService<IOrderDSStateService>();
            var parentInfos = service.GetReserveLinkParentInfos(ctx, expRlDatas);
            if (ListUtils.IsEmpty(parentInfos))
            {
                return;
            }
            // This uses the same key scheme as the source lookup, over the parent fields. The
            // first row for each key wins.
            var dicStcInfos = parentInfos.GroupBy(g => string.Format("{0}|{1}|{2}",
                g.GetDynamicValue<string>("FPARENTFORMID", null),
                g.GetDynamicValue<string>("FPARENTINTERID", null),
                g.GetDynamicValue<string>("FPARENTENTRYID", null)
                )).ToDictionary(d => d.Key, v => v.First());
            foreach (var item in rdaOption.RDAResuls)
            {
                if (ListUtils.IsEmpty(item.Item2))
                {
                    continue;
                }
                foreach (DynamicObject dyEntry in item.Item2)
                {
                    // The order must match FPARENTFORMID, FPARENTINTERID, FPARENTENTRYID in the
                    // dictionary key.
                    var parentKey = string.Format("{0}|{1}|{2}",
                        dyEntry.GetDynamicValue<string>("ParentFormId_Id", null),
                        dyEntry.GetDynamicValue<string>("ParentInterId", null),
                        dyEntry.GetDynamicValue<string>("ParentEntryId", null));
                    if (!dicStcInfos.TryGetValue(parentKey, out DynamicObject dySrcInfo))
                    {
                        continue;
                    }
                    var parentSeq = dySrcInfo.GetDynamicValue<int>("FPARENTSEQ", 0);
                    // A parent sequence of 0, or a missing FPARENTSEQ, is skipped so that
                    // ParentBillSeq is not overwritten with 0.
                    if (parentSeq == default(int))
                    {
                        continue;
                    }
                    // The value is set in place on the shared result entry, like SrcBillSeq.
                    dyEntry["ParentBillSeq"] = parentSeq;
                }
            }
        }
    }
}
