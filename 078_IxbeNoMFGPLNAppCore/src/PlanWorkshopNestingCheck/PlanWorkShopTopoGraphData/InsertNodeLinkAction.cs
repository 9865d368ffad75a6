/*
 * Builds an INSERT ... SELECT that fills #NodeLink with the edges between nodes already in #Node.
 * It writes one row (FNodeId, FNodeParent) for each row of T_PLN_PLANAREA_R whose child and parent
 * are both nodes. It reads #Node, so it has to run after InsertNodeAction has filled that table.
 * The update actions then use #NodeLink to assign levels and sequence numbers.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    [Description("收集所有的计划车间需求关系")]
    public class InsertNodeLinkAction : SqlInsertSelectStatement
    {
        public InsertNodeLinkAction(Context ctx)
            : base(ctx)
        {
            // 用于生成动态 SQL 语句的名称
            this.Name = "InsertNodeLinkAction";

            // 用于生成动态 SQL 语句的描述
            this.Description = ResManager.LoadKDString("收集所有的计划车间需求关系", "015094000003121", SubSystemType.PLN);

            this.Context = ctx;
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
            // Insert target. The keys "#NodeLink" and "#Node" must both be present in
            // TmpTableNameCollection.
            this.MasterTable.Name = this.TmpTableNameCollection["#NodeLink"];

            this.LinkTables.Clear();
            // #Node is read twice: as T1 for the child end of each relation and as T3 for the
            // parent end.
            this.LinkTables.Add(
                new SqlTableItem
                {
                    Name = this.TmpTableNameCollection["#Node"],
                    AliasName = "T1",
                    IsMasterTable = true,
                }
);
            this.LinkTables.Add(
              new SqlTableItem
              {
                  Name = "T_PLN_PLANAREA_R",
                  AliasName = "T2",
                  IsMasterTable = false,
                  JoinTypeString = "inner join",
                  JoinOnString = "on t1.FNodeId=t2.FPLANAREAID  ",

              }
  );
            // Joining #Node again as T3 drops relations whose parent is not a node, e.g. an
            // ancestor outside the #NodeRange set. A node whose parents all lie outside the set
            // therefore gets no link, and UpdateNodeSeqFirstAction treats it as a top node.
            this.LinkTables.Add(
                  new SqlTableItem
                  {
                      Name = this.TmpTableNameCollection["#Node"],
                      AliasName = "T3",
                      IsMasterTable = false,
                      JoinTypeString = "inner join",
                      JoinOnString = "on t3.FNodeId=t2.FPLANAREAIDR  ",
                  }
            );

        }
        #endregion

        #region BuildActionFields
        /// <summary>
        /// FNodeParent is taken from T2, and the T3 join ensures it equals some FNodeId in #Node.
        /// </summary>
        protected virtual void BuildActionFields()
        {
            this.Fields.Clear();
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeId",
                Value = "t1.FNodeId",
            });
            this.Fields.Add(new SqlFieldItem
            {
                Name = "FNodeParent",
                Value = "t2.FPLANAREAIDR",
            });

        }
        #endregion
    }
}
