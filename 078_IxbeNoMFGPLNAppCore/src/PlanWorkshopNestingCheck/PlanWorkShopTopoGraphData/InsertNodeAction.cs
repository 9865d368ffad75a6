/*
 * Builds an INSERT ... SELECT that fills the #Node temp table with one row per plan area. These
 * rows are the nodes that InsertNodeLinkAction and the update actions in this folder work on.
 * InitializeStatement sets the target table, joins and filter first, then the column list, and
 * ToString renders the result through ToSqlString. When CurrentPlanAreaId is positive,
 * GetRelationNode first walks the area hierarchy in the database, bulk-inserts the IDs it finds
 * into the #NodeRange temp table and joins that table, so only those areas become nodes.
 * TmpTableNameCollection must hold the real names for #Node, and in that case #NodeRange, before
 * InitializeStatement runs.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    [Description("收集所有的结点信息（即计划车间信息）")]
    public class InsertNodeAction : SqlInsertSelectStatement 
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public InsertNodeAction(Context ctx) : base(ctx)
        {
            // 用于生成动态 SQL 语句的名称
            Name = "InsertNodeAction";

            // 用于生成动态 SQL 语句的描述
            Description = ResManager.LoadKDString("收集所有的结点信息（即计划车间信息）", "015094000003120", SubSystemType.PLN);
            // Kept in this class's own Context property, which BuildActionTables and
            // GetRelationNode read for the database type, the user locale and the bulk insert.
            Context = ctx;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 动态变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 临时表
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public List<long> FilterList { get; set; }

        /// <summary>
        /// 选定计划区域
        /// </summary>
        public long CurrentPlanAreaId { get; set; }

        /// <summary>
        /// This call has database side effects when CurrentPlanAreaId &gt; 0: the relation queries
        /// run and #NodeRange receives rows each time it is called.
        /// </summary>
        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }
        #region ToString
        public override string ToString()
        {
            return this.ToSqlString();
        }
        #endregion

        #region BuildActionTables
        protected virtual void BuildActionTables()
        {
            // MasterTable is the insert target, so rows go into the temp table whose real name is
            // stored under "#Node"; a missing key throws KeyNotFoundException.
            this.MasterTable.Name = this.TmpTableNameCollection["#Node"];
            // DISTINCT makes each area give one node row even if the joins return it more than
            // once.
            this.IsSqlSelectDistinct = true;
            // Cleared so that a second InitializeStatement on the same instance does not stack
            // duplicate joins.
            this.LinkTables.Clear();
            this.LinkTables.Add(
                new SqlTableItem
                {
                    Name = "T_PLN_PLANAREA",
                    AliasName = "T1",
                    IsMasterTable = true,
                }
                );
            // Inner join to the localized table, so an area with no T2 row in the user's locale
            // (filtered in the WHERE) never reaches #Node.
            this.LinkTables.Add(
                new SqlTableItem
                {
                    Name = "T_PLN_PLANAREA_L",
                    AliasName = "T2",
                    JoinTypeString = "inner join",
                    JoinOnString = "on t1.FPLANAREAID=t2.FPLANAREAID ",
                }
                );
            // Zero or a negative value means no area was selected, and every area passing the
            // WHERE filter becomes a node.
            if (this.CurrentPlanAreaId > 0)
            {
                ///获取当前计划车间的所有上下级计划车间ID
                HashSet<long> planArea = this.GetRelationNode();
                // Named after the #NodeRange temp table, with one long column FID, which is the
                // column the T5 join below matches.
                DataTable dt = new DataTable(this.TmpTableNameCollection["#NodeRange"]);
                DataColumn nodeIdC = new DataColumn() { ColumnName= "FID", DataType =typeof(long)};
                dt.Columns.Add(nodeIdC);
                foreach (long item in planArea)
                {
                    DataRow row = dt.NewRow();
                    row.BeginEdit();
                    row["FID"] = item;
                    row.EndEdit();
                    dt.Rows.Add(row);
                }
                // The rows must be in the database before the generated statement runs, because
                // the T5 join reads them.
                DBUtils.BulkInserts(this.Context, dt);
                // The inner join on t5.FID keeps only the areas GetRelationNode returned, so an
                // empty set leaves #Node empty.
                this.LinkTables.Add(new SqlTableItem
                {
                    Name = this.TmpTableNameCollection["#NodeRange"],
                    AliasName = "T5",
                    JoinTypeString = "inner join",
                    JoinOnString = "on t1.FPLANAREAID=t5.FID ",
                });
            }
            // The filter keeps areas whose document status equals 'C' and whose forbid status
            // differs from 'B', and takes the name row for the user's LCID. All three are
            // formatted into the SQL text as literals.
            object[] objArray1 = new object[] { 'C', 'B', this.Context.UserLocale.LCID };
            this.WhereCondition = string.Format(" where T1.FDOCUMENTSTATUS ='{0}' and T1.FFORBIDSTATUS<>'{1}' and T2.FLOCALEID={2} ", objArray1);
            // A null or empty FilterList adds no organization filter. Otherwise the IDs are
            // comma-joined, e.g. [100, 200] gives and (t1.FUSEORGID in (100,200)).
            if ((this.FilterList != null) && (this.FilterList.Count > 0))
            {
                this.WhereCondition += string.Format(" and (t1.FUSEORGID in ({0}))", string.Join(",", this.FilterList.Select(p => p.ToString())));
            }
        }
        #endregion

        #region BuildActionFields
        /// <summary>
        /// Columns of #Node in insert order. FNodeCode and FNodeLevelSeq start at 0 so that
        /// UpdateNodeAction and the sequence actions can fill them in. FNodeShowType is 1 for every
        /// node inserted here.
        /// </summary>
        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeId",
                Value = "T1.FPLANAREAID",
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeCode",
                Value = "0",
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeName",
                Value = "T2.FNAME",
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeLevelSeq",
                Value = "0",
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeShowType",
                Value = "1",
            });
        }
        #endregion

        #region GetRelationNode
        /// <summary>
        /// 获取当前计划车间所属单据的计划车间的所有上下级计划车间，即一个上下层关系闭环中的计划车间
        /// </summary>
        /// <returns></returns>
        private HashSet<long> GetRelationNode()
        {
            // The HashSet removes repeats, because the queries overlap: each one returns the
            // starting area itself.
            HashSet<long> planarea = new HashSet<long>();
            StringBuilder strSql =new StringBuilder();
            // SQL Server uses three recursive CTEs. Any other database type takes the CONNECT BY
            // branch below, which only walks down and up from the starting area.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                #region 当前计划车间的每一层子级
                strSql.Clear();
                strSql.AppendLine("/*dialect*/");
                strSql.AppendLine("WITH INodeS(FPLANAREAID,FPLANAREAIDR) as");
                strSql.AppendLine("(");
                // Anchor row: the starting area paired with each parent it has in
                // t_pln_planarea_r. The right join keeps the area even without a relation row,
                // giving a null parent that ISNULL turns into 0.
                strSql.AppendLine("select b.FPLANAREAID,a.FPLANAREAIDR from t_pln_planarea_r a right join  T_PLN_PLANAREA b");
                strSql.AppendFormat(" on a.FPLANAREAID=b.FPLANAREAID where b.FPLANAREAID= {0} ", this.CurrentPlanAreaId);
                strSql.AppendLine("union all");
                // The recursive step goes down: it takes relation rows whose parent is the
                // previous row's area, so each pass adds one more level of children. Example: 10
                // under 5 with child 20 returns (10,5) then (20,10), giving {10,5,20}.
                strSql.AppendLine("select a.FPLANAREAID,a.FPLANAREAIDR from t_pln_planarea_r a inner join INodeS b");
                strSql.AppendLine(" on  a.FPLANAREAIDR=b.FPLANAREAID");
                strSql.AppendLine(" )");
                strSql.AppendLine("select FPLANAREAID,ISNULL(FPLANAREAIDR,0) AS FPLANAREAIDR from INodeS");
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    // Column 0 is an area and column 1 its parent; both are added to the set.
                    while (dataReader.Read())
                    {
                        //当前计划车间ID,父级计划车间ID
                        long planareaid = Convert.ToInt64(dataReader[0]);
                        long parentplanarea = Convert.ToInt64(dataReader[1]);
                        if(!planarea.Contains(planareaid))
                        {
                            planarea.Add(planareaid);
                        }
                        if (parentplanarea > 0 && !planarea.Contains(parentplanarea))
                        {
                            planarea.Add(parentplanarea);
                        }
                    }
                }
                #endregion
                #region 当前计划车间的每一层上级
                strSql.Clear();
                strSql.AppendLine("/*dialect*/");
                strSql.AppendLine("WITH INodeS(FPLANAREAID,FPLANAREAIDR) as");
                strSql.AppendLine("(");
                strSql.AppendLine("select b.FPLANAREAID,a.FPLANAREAIDR from t_pln_planarea_r a right join  T_PLN_PLANAREA b");
                strSql.AppendFormat(" on a.FPLANAREAID=b.FPLANAREAID where b.FPLANAREAID= {0} ", this.CurrentPlanAreaId);
                strSql.AppendLine("union all");
                strSql.AppendLine("select a.FPLANAREAID,a.FPLANAREAIDR from t_pln_planarea_r a inner join INodeS b");
                // This query walks up instead: the next row is the relation of the previous row's
                // parent, so each pass adds one ancestor. Example: 10 under 5 under 2 returns
                // (10,5) then (5,2), giving {10,5,2}.
                strSql.AppendLine(" on  a.FPLANAREAID=b.FPLANAREAIDR");
                strSql.AppendLine(" )");
                strSql.AppendLine("select FPLANAREAID,ISNULL(FPLANAREAIDR,0) AS FPLANAREAIDR from INodeS");
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        //当前计划车间ID,父级计划车间ID
                        long planareaid = Convert.ToInt64(dataReader[0]);
                        long parentplanarea = Convert.ToInt64(dataReader[1]);
                        if (!planarea.Contains(planareaid))
                        {
                            planarea.Add(planareaid);
                        }
                        if (parentplanarea > 0 && !planarea.Contains(parentplanarea))
                        {
                            planarea.Add(parentplanarea);
                        }
                    }
                }
                #endregion
                #region 当前计划车间的所有子级的每一层父级
                strSql.Clear();
                strSql.AppendLine("/*dialect*/");
                strSql.AppendLine("WITH INodeS(FPLANAREAID,FPLANAREAIDR) as");
                strSql.AppendLine("(");
                // The anchor swaps the columns: FPLANAREAID holds the starting area's parent (0
                // when it has none) and FPLANAREAIDR holds the area itself. With no parent, that 0
                // is read as an area ID and enters the set.
                strSql.AppendLine("select ISNULL(a.FPLANAREAIDR,0) AS FPLANAREAID,a.FPLANAREAID AS FPLANAREAIDR from t_pln_planarea_r a right join  T_PLN_PLANAREA b");
                strSql.AppendFormat(" on a.FPLANAREAID=b.FPLANAREAID where b.FPLANAREAID= {0} ", this.CurrentPlanAreaId);
                strSql.AppendLine("union all");
                // Going down from that parent collects its other children and their descendants.
                // Example: 5 has children 10 and 11, and 11 has child 30. Starting at 10 this
                // returns (5,10), (10,5), (11,5) and (30,11), giving {5,10,11,30}.
                strSql.AppendLine("select a.FPLANAREAID,a.FPLANAREAIDR from t_pln_planarea_r a inner join INodeS b");
                strSql.AppendLine(" on   a.FPLANAREAIDR=b.FPLANAREAID");
                strSql.AppendLine(" )");
                strSql.AppendLine("select FPLANAREAID,ISNULL(FPLANAREAIDR,0) AS FPLANAREAIDR from INodeS");
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        //当前计划车间ID,父级计划车间ID
                        long planareaid = Convert.ToInt64(dataReader[0]);
                        long parentplanarea = Convert.ToInt64(dataReader[1]);
                        if (!planarea.Contains(planareaid))
                        {
                            planarea.Add(planareaid);
                        }
                        if (parentplanarea > 0 && !planarea.Contains(parentplanarea))
                        {
                            planarea.Add(parentplanarea);
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region 当前计划车间的父级计划车间
                strSql.Clear();
                strSql.AppendLine("/*dialect*/");
                // Two hierarchical queries joined by UNION ALL. The first starts at the area and
                // follows relations down to every descendant; the second follows parent links up
                // to every ancestor. Only the area column is read.
                strSql.AppendLine("select b.FPLANAREAID from t_pln_planarea_r a right join  T_PLN_PLANAREA b");
                strSql.AppendLine("on a.FPLANAREAID=b.FPLANAREAID");
                strSql.AppendFormat("  start with b.FPLANAREAID= {0} ", this.CurrentPlanAreaId);
                strSql.AppendLine("connect by prior b.fplanareaid=a.fplanareaidr");
                strSql.AppendLine("union all");
                strSql.AppendLine("select b.FPLANAREAID from t_pln_planarea_r a right join  T_PLN_PLANAREA b");
                strSql.AppendLine("on a.FPLANAREAID=b.FPLANAREAID");
                strSql.AppendFormat("start with b.FPLANAREAID= {0}", this.CurrentPlanAreaId);
                strSql.AppendLine("connect by  b.fplanareaid= prior a.fplanareaidr ");
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        //当前计划车间ID,父级计划车间ID
                        long planareaid = Convert.ToInt64(dataReader[0]);
                        if (!planarea.Contains(planareaid))
                        {
                            planarea.Add(planareaid);
                        }
                    }
                }
                #endregion
            }
            // Empty only when no query returns a row, and then the T5 join lets no area into
            // #Node.
            return planarea;
        }
        #endregion
    }
}
