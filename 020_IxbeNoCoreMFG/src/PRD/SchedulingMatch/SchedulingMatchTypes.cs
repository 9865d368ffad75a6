// Written for 080's SchedulingMatchEdit (the daily schedule-matching form) from its calls: the data the
// daily schedule-matching engine works on, members that form uses only. The engine itself (loading the
// schedule lines and supplies, mapping supplies, match quantities, the copy for a second plan) stands in
// no part, so its members here, like 119's PrepareMtrlServiceHelper ones, refuse with its name.
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.Common
{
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
            throw ScheduleMatchEngine.NotInBuild("MatchAnalyseResource.MappingSupplys");
        }

        public object Clone()
        {
            throw ScheduleMatchEngine.NotInBuild("MatchAnalyseResource.Clone");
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
            throw ScheduleMatchEngine.NotInBuild("ScheduleUnit.CalMatchQty");
        }

        public void SubtractByMatchQty()
        {
            throw ScheduleMatchEngine.NotInBuild("ScheduleUnit.SubtractByMatchQty");
        }

        public void SubtractByMatchQty(decimal qty)
        {
            throw ScheduleMatchEngine.NotInBuild("ScheduleUnit.SubtractByMatchQty");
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

    /// <summary>The daily schedule-matching engine, which stands in no part.</summary>
    public static class ScheduleMatchEngine
    {
        public static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException(member + ": the daily schedule-matching engine is not in this build.");
        }
    }
}
