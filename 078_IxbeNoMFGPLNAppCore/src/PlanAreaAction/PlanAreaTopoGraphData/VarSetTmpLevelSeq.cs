/*
 * Builds a SQL statement that stores in the tmpLevelSeq variable the current tmpLevelSeq plus the
 * count of child nodes one code below the parent nodes that sit at code i and level sequence j.
 * InitializeStatement first sets the source table and WHERE clause, then the single select field.
 * Both steps read table names from TmpTableNameCollection and placeholders from
 * SqlVarItemCollection, so both properties must be assigned before it runs. ToString renders the
 * finished SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PlanAreaAction.PlanAreaTopoGraphData
{
    /// <summary>
    /// 设置临时层级序号变量Sql语句
    /// </summary>
    internal class VarSetTmpLevelSeq : SqlVarEvalStatement
    {
        public VarSetTmpLevelSeq(Context ctx)
            : base(ctx)
        {
            Name = "VarSetUpdateCountAction";
            Description = ResManager.LoadKDString("低位码运算:获取每一次展开所得到的物料的数量", "015094000003126", SubSystemType.MFG);
            Context = ctx;
            this.SelectStatement.TopConst = 0;
        }

        public Context Context { get; set; }

        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// key是对应Sql中的表名或视图名，用于替换语句，value为实际表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// Must be called after SqlVarItemCollection and TmpTableNameCollection are set. The
        /// indexers throw if the keys tmpLevelSeq, i, j, #Node or #NodeLink are missing.
        /// </summary>
        public override void InitializeStatement()
        {
            BuildActionTables();
            BuildActionFields();
        }
        public override string ToString()
        {
            return this.ToSqlString();
        }
        /// <summary>
        /// 构建Action数据的表
        /// </summary>
        protected virtual void BuildActionTables()
        {
            // The select result is assigned back into the same tmpLevelSeq variable that the
            // select field also reads, so each run adds to a running total.
            this.VarName = SqlVarItemCollection["tmpLevelSeq"].VarName;
            this.SqlVarEvalType = Enu_SqlVarEvalType.QueryAssign;
            // Clearing first keeps repeated initialization from stacking a second copy of t1 in
            // the FROM list.
            this.SelectStatement.LinkTables.Clear();
            this.SelectStatement.LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#Node"],
                AliasName = "t1",
                IsMasterTable = true,
            });
            // Counts #Node rows at the next code that have a parent in #NodeLink matching code i
            // and sequence j. For example, with i=2 and j=1, it counts nodes with FNodeCode 3
            // linked to a parent whose FNodeCode is 2 and FNodeLevelSeq is 1.
            this.SelectStatement.WhereCondition = string.Format(
                " where exists (select 1 from {0} t2 inner join {1} t3 on t2.FNodeParent=t3.FNodeId where t3.FNodeCode={2} and t3.FNodeLevelSeq={3} and t1.FNodeId=t2.FNodeId) and t1.FNodeCode={2}+1 ",
                TmpTableNameCollection["#NodeLink"],
                TmpTableNameCollection["#Node"],
                SqlVarItemCollection["i"].PlaceHolderName,
                SqlVarItemCollection["j"].PlaceHolderName);
        }
        /// <summary>
        /// 构建Action的字段
        /// </summary>
        protected virtual void BuildActionFields()
        {
            // For example, with tmpLevelSeq at 5 and 3 matching rows the variable becomes 8. If
            // tmpLevelSeq is NULL, COUNT(*)+NULL is NULL and isnull turns the result into 0.
            this.SelectStatement.Fields.Clear();
            this.SelectStatement.Fields.Add(new SqlFieldItem()
            {
                Name = string.Format("isnull(COUNT(*)+{0},0)", this.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName),
                Alias = "FCount",
                AllowNull = true,
            });
        }
    }
}
