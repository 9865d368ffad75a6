/*
 * Builds a cursor-style variable assignment that stores the number of #Node rows with no matching
 * FNodeId in #NodeLink into the variable named by the "levelSeq" entry. With nodes 1, 2 and 3 and
 * links holding only node 2, the variable receives 2.
 */
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Resource;

using IxbeNo.Core.MFG.EntityHelper.SqlMeta;

using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.Core.PlanAreaAction.PlanAreaTopoGraphData
{
    /// <summary>
    /// 低位码运算:获取每一次展开所得到的物料的数量
    /// </summary>
    /// <remarks>
    /// 规划区的拓扑图中
    /// </remarks>
    internal class VarSetLevelSeqAction : SqlVarEvalStatement
    {
        /// <summary>
        /// 上下文参数
        /// </summary>
        public Context Context { get; set; }
        /// <summary>
        /// 所有业务变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// 所有临时表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        public VarSetLevelSeqAction(Context ctx)
            : base(ctx)
        {
            this.Name = "VarSetUpdateCountAction";
            this.Description = ResManager.LoadKDString("低位码运算:获取每一次展开所得到的物料的数量", "015094000003126", Kingdee.BOS.Resource.SubSystemType.MFG);
            this.Context = ctx;
            this.SelectStatement.TopConst = 0;
        }

        public override void InitializeStatement()
        {
            BuildActionTables();
            BuildActionFields();
        }

        public override string ToString()
        {
            // Makes the object's text form the generated SQL.
            return this.ToSqlString();
        }

        protected virtual void BuildActionTables()
        {
            // Needs "levelSeq" in SqlVarItemCollection and both "#Node" and "#NodeLink" in
            // TmpTableNameCollection before InitializeStatement runs.
            this.VarName = SqlVarItemCollection["levelSeq"].VarName;
            this.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Cursor;
            // Clearing first means a repeated InitializeStatement replaces the table list rather
            // than adding a second #Node entry.
            this.SelectStatement.LinkTables.Clear();
            this.SelectStatement.LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#Node"], AliasName = "t1", IsMasterTable = true });
            this.SelectStatement.WhereCondition = string.Format(" where not exists(select 1 from {0} t2 where t1.FNodeId =t2.FNodeId) ", TmpTableNameCollection["#NodeLink"]);
        }
        protected virtual void BuildActionFields()
        {
            // Cleared for the same reason, so the statement always selects the single count field.
            this.SelectStatement.Fields.Clear();
            this.SelectStatement.Fields.Add(new SqlFieldItem() { Name = "isnull(COUNT(*),0)", Alias = "FCount", AllowNull = true });
        }

    }
}
