// Written for 080's SchedulingMatchEdit (the daily schedule-matching form) from its calls: the daily
// schedule-matching engine behind these members, and the PPBOM change service's update of the picking list
// from the match details, stand in no part (no contract of 056 holds them), so they refuse with their names.
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    public static partial class PrepareMtrlServiceHelper
    {
        /// <summary>取参与日排产匹配的计划（销售订单、生产订单、委外订单）</summary>
        public static void InitSchedulingMatchResource(Context ctx, MatchAnalyseResource smr)
        {
            throw ScheduleMatchEngine.NotInBuild("PrepareMtrlServiceHelper.InitSchedulingMatchResource");
        }

        /// <summary>取日排产匹配的供应数据</summary>
        public static IOperationResult LoadScheduleMatchSupplyDatas(Context ctx, MatchAnalyseResource smr)
        {
            throw ScheduleMatchEngine.NotInBuild("PrepareMtrlServiceHelper.LoadScheduleMatchSupplyDatas");
        }

        /// <summary>清除当前日期的匹配数量</summary>
        public static void CleanMatchQtyForCurrentDate(Context ctx, MatchAnalyseResource smr)
        {
            throw ScheduleMatchEngine.NotInBuild("PrepareMtrlServiceHelper.CleanMatchQtyForCurrentDate");
        }

        /// <summary>日排产的齐套分析</summary>
        public static void MatchAnaylseForSchedule(Context ctx, DynamicObject matchAnalyseBill, IOperationResult result, OperateOption option)
        {
            throw ScheduleMatchEngine.NotInBuild("PrepareMtrlServiceHelper.MatchAnaylseForSchedule");
        }
    }

    /// <summary>用料清单变更</summary>
    public static partial class PPBOMChangeServiceHelper
    {
        /// <summary>按齐套匹配明细（含代用）回填用料清单</summary>
        public static void UpdatePPBomByPPMDetail(Context ctx, Enu_SysParaLossFormula lossFormula, List<DynamicObject> matchResult)
        {
            throw new NotSupportedException("PPBOMChangeServiceHelper.UpdatePPBomByPPMDetail: the PPBOM change service's update from match details is not in this build.");
        }
    }
}
