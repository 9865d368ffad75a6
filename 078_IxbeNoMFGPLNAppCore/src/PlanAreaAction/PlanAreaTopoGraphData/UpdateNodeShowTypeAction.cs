/*
 * Builds an UPDATE that sets FNodeShowType to '0' on the rows of the #Node work table picked by a
 * WHERE clause assembled from the properties. The caller must fill TmpTableNameCollection,
 * PlanAreaId, SalePlanAreaId and the two flags before InitializeStatement runs, because the table
 * name and WHERE text are read only at that point.
 */
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Resource;

using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.Core.PlanAreaAction.PlanAreaTopoGraphData
{
    /// <summary>
    /// 用于更新结点的显示状态
    /// 1、仅显示所有规划区
    /// 2、仅显示当前规划区参与计算的规划区
    /// 3、仅显示当前规划区被参与计算的规划区
    /// </summary>
    public class UpdateNodeShowTypeAction : SqlUpdateStatement
    {
        /// <summary>
        /// 上下文参数
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// 所有业务变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// 物理表集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        /// <summary>
        /// 规划区组织
        /// </summary>
        public long PlanAreaId { get; set; }
        /// <summary>
        /// 是否开启（只显示被锁定的规划区）
        /// </summary>
        public bool IsShowByLockInfo { get; set; }
        /// <summary>
        /// 是否开启（仅显示当前规划区参与计算的规划区）
        /// </summary>
        public bool IsShowCanRunInfo { get; set; }
        /// <summary>
        /// 销售规划区组织
        /// </summary>
        public long SalePlanAreaId { get; set; }

        /// <summary>
        /// Keeps the context in a property with a private setter, so it stays fixed for the life of
        /// the statement.
        /// </summary>
        public UpdateNodeShowTypeAction(Context ctx)
            : base(ctx)
        {
            this.Context = ctx;
            this.Description = ResManager.LoadKDString("用于更新结点的显示状态", "015094000003125", Kingdee.BOS.Resource.SubSystemType.MFG);
        }

        public override void InitializeStatement()
        {
            BuildActionFields();//在初始化表之前初始化字段信息
            BuildActionTables();
        }

        protected virtual void BuildActionTables()
        {
            // Throws KeyNotFoundException if the collection has no "#Node" entry.
            this.MasterTable.Name = TmpTableNameCollection["#Node"];
            this.MasterTable.AliasName = "T1";
            // The node of PlanAreaId is always selected; each branch below only ORs further nodes
            // in.
            this.WhereCondition = string.Format("where t1.FNodeId={0} ", PlanAreaId.ToString());
            if (IsShowByLockInfo)
            {
                this.WhereCondition += " or t1.FNodeId in (select distinct fplanareaid PlanAreaId_Id from T_MRP_PLANAREADATA where fisunlock='0')";
            }
            // The lock branch wins when both flags are set, so the can-run list is added only when
            // IsShowByLockInfo is false.
            if (!IsShowByLockInfo && IsShowCanRunInfo)
            {
                // Selects plan areas that have no row in t_pln_pLanarea_R, or whose related area
                // (fplanareaidR) has data in T_MRP_PLANAREADATA but no row there with
                // fisunlock='0'.
                var strSqlIn = new StringBuilder();
                strSqlIn.AppendLine("select distinct t1.fplanareaid PlanAreaId_Id from ");
                strSqlIn.AppendLine("t_pln_planarea t1");
                strSqlIn.AppendLine("Left join t_pln_pLanarea_R t2 on t1.fplanareaid=t2.fplanareaid ");
                strSqlIn.AppendLine("where t2.fplanareaidR in ");
                strSqlIn.AppendLine("(");
                strSqlIn.AppendLine("	select distinct fplanareaid PlanAreaId_Id ");
                strSqlIn.AppendLine("	from T_MRP_PLANAREADATA ");
                strSqlIn.AppendLine("	where fplanareaid not in (select distinct fplanareaid PlanAreaId_Id from T_MRP_PLANAREADATA where fisunlock='0')");
                strSqlIn.AppendLine(")");
                strSqlIn.AppendLine("or t2.fplanareaidR is null");
                // AND binds tighter than OR, so the SalePlanAreaId exclusion limits only this
                // branch; with PlanAreaId 100 and SalePlanAreaId 100, node 100 still matches
                // through the first condition.
                this.WhereCondition += string.Format(" or t1.FNodeId in ({0}) and t1.FNodeId <> {1} ", strSqlIn.ToString(), SalePlanAreaId);
            }
        }

        protected virtual void BuildActionFields()
        {
            this.Fields.Add(new SqlFieldItem() { Name = "FNodeShowType", Value = "0" });
        }
    }
}
