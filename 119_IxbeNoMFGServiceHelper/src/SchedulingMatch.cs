// Written for 080's SchedulingMatchEdit (the daily schedule-matching form) from its calls: the data the daily
// schedule-matching engine works on, with the members that form uses only. The engine itself (loading the
// schedule lines and supplies, mapping supplies, match quantities, the copy for a second plan, the analysis) and
// the PPBOM change service's update from the match details stand in no part (no contract of 056 holds them), so
// their members here refuse with their names. The types stand in this namespace, which that form imports: in
// IxbeNo.Core.MFG.Common or .Utils, `SupplyData` would clash with 055's MrpCalcBillView.SupplyData in 078/079.
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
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
            throw NotInBuild("PrepareMtrlServiceHelper.InitSchedulingMatchResource");
        }

        /// <summary>取日排产匹配的供应数据</summary>
        public static IOperationResult LoadScheduleMatchSupplyDatas(Context ctx, MatchAnalyseResource smr)
        {
            throw NotInBuild("PrepareMtrlServiceHelper.LoadScheduleMatchSupplyDatas");
        }

        /// <summary>清除当前日期的匹配数量</summary>
        public static void CleanMatchQtyForCurrentDate(Context ctx, MatchAnalyseResource smr)
        {
            throw NotInBuild("PrepareMtrlServiceHelper.CleanMatchQtyForCurrentDate");
        }

        /// <summary>日排产的齐套分析</summary>
        public static void MatchAnaylseForSchedule(Context ctx, DynamicObject matchAnalyseBill, IOperationResult result, OperateOption option)
        {
            throw NotInBuild("PrepareMtrlServiceHelper.MatchAnaylseForSchedule");
        }

        internal static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException(member + ": the daily schedule-matching engine is not in this build.");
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

    /// <summary>日排产齐套匹配的资源</summary>
    public class MatchAnalyseResource
    {
        public DateTime MatchAnalyseBeginDate { get; set; }

        public DateTime endDate { get; set; }

        public UpdateScheduleOption UpdateScheduleOption { get; set; }

        public string TaskId { get; set; }

        public long OrgId { get; set; }

        public long MaTemplateId { get; set; }

        /// <summary>齐套分析模板（PRD_MaTemplate）</summary>
        public DynamicObject MaTemplate { get; set; }

        public List<ScheduleUnit> Units { get; set; }

        public List<DynamicObject> ScheduleEntrys { get; set; }

        public IOperationResult Result { get; set; }

        public void MappingSupplys(ScheduleUnit unit)
        {
            throw PrepareMtrlServiceHelper.NotInBuild("MatchAnalyseResource.MappingSupplys");
        }

        public object Clone()
        {
            throw PrepareMtrlServiceHelper.NotInBuild("MatchAnalyseResource.Clone");
        }
    }

    /// <summary>一条日排产计划及其用料</summary>
    public class ScheduleUnit
    {
        public DynamicObject ScheduleEntry { get; set; }

        public DynamicObject MoEntry { get; set; }

        public long MoEntryId { get; set; }

        public DateTime ScheduleDate { get; set; }

        public decimal ScheduledQty { get; set; }

        public decimal DemandQty { get; set; }

        public decimal MatchQty { get; set; }

        public List<PPBomItemUnit> PPBomItemUnits { get; set; }

        public void CalMatchQty(decimal demandQty)
        {
            throw PrepareMtrlServiceHelper.NotInBuild("ScheduleUnit.CalMatchQty");
        }

        public void SubtractByMatchQty()
        {
            throw PrepareMtrlServiceHelper.NotInBuild("ScheduleUnit.SubtractByMatchQty");
        }

        public void SubtractByMatchQty(decimal qty)
        {
            throw PrepareMtrlServiceHelper.NotInBuild("ScheduleUnit.SubtractByMatchQty");
        }
    }

    /// <summary>日排产计划的用料子项</summary>
    public class PPBomItemUnit
    {
    }

    /// <summary>齐套匹配结果的一行</summary>
    public class MatchResultUnit : DynamicObjectView4Model
    {
        public MatchResultUnit(DynamicObject obj) : base(obj) { }
    }

    /// <summary>供应快照的一行</summary>
    public class SupplyData : DynamicObjectView4Model
    {
        public SupplyData(DynamicObject obj) : base(obj) { }
    }

    /// <summary>导出执行记录的列：顺序与标题</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExportAble : Attribute
    {
        public float Seq { get; set; }

        public string Caption { get; set; }
    }
}
