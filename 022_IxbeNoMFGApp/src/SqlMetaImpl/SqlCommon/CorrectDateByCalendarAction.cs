/*
 * Builds an UPDATE that moves a date column of a given table to the next or previous working day
 * of the calendar each row refers to. Callers set TableName, WorkCalFieldName, DateFieldName,
 * optionally DayIdFieldName, and IsGetNxtDay before calling InitializeStatement.
 * InitializeStatement first fills the source tables and the condition, then the assigned fields.
 * Both steps are virtual, so a subclass can replace either one. Each row is matched to the
 * calendar's day row by calendar id and calendar day.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    /// <summary>
    /// 生成器：修正日期变更语句
    /// </summary>
    public class CorrectDateByCalendarAction : SqlUpdateStatement
    {

        public CorrectDateByCalendarAction(Context ctx)
            : base(ctx)
        {
            this.Description = ResManager.LoadKDString("本Action主要用来根据指定日历更新指定表的日期字段", "015064000002290", SubSystemType.MFG);
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get;
            set;
        }

        /// <summary>
        /// 日历字段名
        /// </summary>
        public string WorkCalFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 日期字段名
        /// </summary>
        public string DateFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 日期ID字段名
        /// </summary>
        public string DayIdFieldName
        {
            get;
            set;
        }

        /// <summary>
        ///  是否获取下个工作日的数据：true-获取下个工作日的数据;false-获取上个工作日的数据
        /// </summary>
        public bool IsGetNxtDay
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化语句
        /// </summary>
        public override void InitializeStatement()
        {
            BuildActionTables();
            BuildActionFields();
        }

        /// <summary>
        /// 构建数据源表信息
        /// </summary>
        protected virtual void BuildActionTables()
        {
            // The updated table is u1 and the calendar day data is t30; they are joined only
            // through the where clause.
            this.MasterTable = new SqlTableItem() { Name = TableName, AliasName = "u1", };
            this.LinkTables.Clear();
            this.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_WORKCALFULLDATA", AliasName = "t30", IsMasterTable = true, });
            // A day difference of 0 matches a row to its calendar day whatever the time part of
            // the stored value.
            this.WhereCondition = string.Format("where t30.FId=u1.{0} and datediff(d,u1.{1},t30.FDay)=0", WorkCalFieldName, DateFieldName);
        }

        /// <summary>
        /// 构建更新字段信息
        /// </summary>
        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            this.Fields.Add(new SqlFieldItem()
            {
                Name = DateFieldName,
                Value = IsGetNxtDay ? string.Format("dateadd(d,datediff(d,{0},t30.FNxtDay),{0})", DateFieldName) : string.Format("dateadd(d,datediff(d,{0},t30.FPreDay),{0})", DateFieldName),
            });
            // The day id column is written only when it is named. A missing next or previous id
            // becomes 0.
            if (!string.IsNullOrWhiteSpace(DayIdFieldName))
            {
                this.Fields.Add(new SqlFieldItem()
                {
                    Name = DayIdFieldName,
                    Value = IsGetNxtDay ? "ISNULL(t30.FNxtId,0)" : "ISNULL(t30.FPreId,0)",
                });
            }
        }
    }
}
