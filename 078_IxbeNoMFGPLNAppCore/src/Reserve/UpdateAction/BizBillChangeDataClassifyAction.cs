/*
 * Splits incoming bill change rows into four output lists that later reserve update units read. Do
 * first loads every relation link view for the distinct changed bills and caches them in
 * ReserveLinkViewDicCache. ReserveChangeAnalysis then separates rows that affect plan dimensions
 * into PlanDimensionChangeRows. Each remaining row goes to DateChangeRows when its business date
 * differs. It goes to PPBomChangeRows when it is an entry of a demand form that has link demand
 * groups, and otherwise to QtyChangeRows when its base quantity differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    /// <summary>
    /// 单据信息变更数据分类
    /// </summary>
    public class BizBillChangeDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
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
        /// Only the values are read, as the set of demand bill form IDs checked against each row's
        /// FormID.
        /// </summary>
        [InputProperty]
        public Dictionary<string, string> RelationDemandBillForm { get; set; }

        [InputProperty]
        public IEnumerable<ReserveChangeRow> BizBillChangeRows { get; set; }
        [OutputProperty]
        public List<ReserveChangeRow> PlanDimensionChangeRows { get; set; }

        [OutputProperty]
        public List<ReserveChangeRow> DateChangeRows { get; set; }

        [OutputProperty]
        public List<ReserveChangeRow> QtyChangeRows { get; set; }

        [OutputProperty]
        public List<ReserveChangeRow> PPBomChangeRows { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        [OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name { get; }= "BizBillChangeDataClassifyAction";

        public override void Do()
        {
            // On empty input, none of the outputs is reassigned, so each keeps whatever it held
            // before.
            if (BizBillChangeRows.IsEmpty())
            {
                return;
            }
            PlanDimensionChangeRows = new List<ReserveChangeRow>();
            DateChangeRows = new List<ReserveChangeRow>();
            QtyChangeRows = new List<ReserveChangeRow>();
            PPBomChangeRows = new List<ReserveChangeRow>();
            #region 变更变更数据预处理

            // OriBillCompare removes duplicate bills, so a bill changed on several rows is loaded
            // only once.
            List<OriBillInfo> resultBillInfos = BizBillChangeRows.Select(p => p.BillInfo).Distinct(new OriBillCompare()).ToList();
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(resultBillInfos, LinkMetaData.BusinessInfo,false );
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);

            #endregion

            #region 2.1相关数据获取
            //2.1相关数据获取
            //当前变更中计划维度影响信息
            var changeAnalysisAction =
                new ReserveChangeAnalysis(Context, BizBillChangeRows);
            changeAnalysisAction.Analysis();
            // Replaces the empty list created above with the analysis result.
            PlanDimensionChangeRows = changeAnalysisAction.AffplanChangeRows;
            //非计划维度变更数据
            var NotAffplanChangeRows = changeAnalysisAction.NotAffplanChangeRows;

            #endregion

            #region 2.5分类变更数据
            //2.5分类变更数据

            //时间变更数据 
            foreach (ReserveChangeRow item in NotAffplanChangeRows)
            {
                // The date test runs independently of the tests below, so a row can be in
                // DateChangeRows and also in PPBomChangeRows or QtyChangeRows.
                if (!DateEquals(item.OldBillFieldInfo.BizDate, item.NewBillFieldInfo.BizDate))
                {
                    DateChangeRows.Add(item);
                }

                // Only entry-level rows qualify: the form must be a demand form and EntryID must
                // not be blank.
                if (RelationDemandBillForm.Values.Contains(item.BillInfo.FormID) &&
                    !item.BillInfo.EntryID.IsNullOrEmptyOrWhiteSpace())
                {
                    // The key must match the cache's demand group key format exactly, with the
                    // three parts joined by double pipes.
                    string demandFulEntryID = $"{item.BillInfo.FormID}||{item.BillInfo.InterID}||{item.BillInfo.EntryID}";
                    if (ReserveLinkViewDicCache.ReserveLinkDemandGroups.Keys.Contains(demandFulEntryID))
                    {
                        PPBomChangeRows.Add(item);
                        // Skipping ahead keeps a row in PPBomChangeRows out of QtyChangeRows, even
                        // if its quantity also changed.
                        continue;
                    }
                }

                //判定数量
                if (!item.OldBillFieldInfo.BaseQty.Equals(item.NewBillFieldInfo.BaseQty))
                {
                    QtyChangeRows.Add(item);
                }

            }
            #endregion
        }

        /// <summary>
        /// Treats a null date as DateTime.MaxValue, so null against null counts as equal and null
        /// against a set date counts as a change. A null date also equals an actual
        /// DateTime.MaxValue.
        /// </summary>
        private bool DateEquals(DateTime? oldTime, DateTime? newTime)
        {
            DateTime? newNewTime = newTime == null ? DateTime.MaxValue : newTime;
            DateTime? newOldTime = oldTime == null ? DateTime.MaxValue : oldTime;
            return newOldTime.Equals((object)newNewTime);
        }
    }
}
