/*
 * Builds an UPDATE that fills an empty work calendar column from the material each row refers to.
 * Rows are joined to the material and its production data, then to calendar maps at two levels.
 * One map is for the material's workshop department and one is for its use organization, each with
 * no work center, resource or device. The department calendar wins, the organization calendar is
 * the fallback, and 0 is written when neither exists. Callers set TableName, MaterialFieldName and
 * WorkCalFieldName before calling InitializeStatement.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    public class CorrectWorkCalDataAction : SqlUpdateStatement
    {
        public CorrectWorkCalDataAction(Context ctx) : 
            base(ctx)
        {
            Description = ResManager.LoadKDString("本Action主要完成对工作日历信息的纠正与获取！", "015064000002291", SubSystemType.MFG);
        }

        public override void InitializeStatement()
        {

            BuildActionTables();
            BuildActionFields();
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
        /// 物料字段名
        /// </summary>
        public string MaterialFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 数据源表名
        /// </summary>
        public string TableName
        {
            get;
            set;
        }

        /// <summary>
        /// 构建数据源表信息
        /// </summary>
        protected void BuildActionTables()
        {
            // u1 is the updated table, tied to the material through the where clause.
            this.MasterTable = new SqlTableItem() { Name = TableName, AliasName = "u1", IsMasterTable = true, };
            this.LinkTables.Clear();
            this.LinkTables.Add(new SqlTableItem() { Name = "T_BD_MATERIAL", AliasName = "t0", IsMasterTable = true, });
            // The join condition matches the material table, t0, on its material ID.
            // Materials with no production row are skipped.
            this.LinkTables.Add(new SqlTableItem() { Name = "T_BD_MATERIALPRODUCE", AliasName = "t1", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "on t0.FMaterialId=t1.FMaterialId" });
            // Department-level map. It is a left join, so a material without one still yields a
            // row, with the v1 columns null.
            this.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_WORKCALMAP", AliasName = "v1", IsMasterTable = false, JoinTypeString = "left join", JoinOnString = string.Format("on v1.FDeptId>0 and v1.FDeptId=t1.FWorkShopId and isnull(v1.FWorkCenterId,0)=0 and isnull(v1.FResId,0)=0 and isnull(v1.FDeviceId,0)=0 ") });
            // Organization-level map for the material's use organization; it is also optional.
            this.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_WORKCALMAP", AliasName = "v2", IsMasterTable = false, JoinTypeString = "left join", JoinOnString = string.Format("on v2.FOrgId>0 and v2.FOrgId=t0.FUseOrgId and isnull(v2.FDeptId,0)=0 and isnull(v2.FWorkCenterId,0)=0 and isnull(v2.FResId,0)=0 and isnull(v2.FDeviceId,0)=0 ") });
            // Only rows whose calendar is null or 0 are changed, so an existing calendar is kept.
            this.WhereCondition = string.Format("where u1.{0}=t0.FMaterialId and isnull(u1.{1},0)=0", MaterialFieldName, WorkCalFieldName);
        }

        /// <summary>
        /// 构建更新字段信息
        /// </summary>
        protected void BuildActionFields()
        {
            this.Fields.Clear();
            // Example: department calendar 12 and organization calendar 7 give 12; with no
            // department map and organization calendar 7, the result is 7; with neither map, the
            // result is 0.
            this.Fields.Add(new SqlFieldItem()
            {
                Name = WorkCalFieldName,
                Value = "case when isnull(v1.FCalId,0)>0 then v1.FCalId when isnull(v2.FCalId,0)>0 then v2.FCalId else 0 end",
                DbType = System.Data.DbType.Int64,
            });
        }
    }
}
