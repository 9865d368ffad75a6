/*
 * Builds an UPDATE on #Node that numbers the top nodes, meaning those with no row in #NodeLink,
 * through FNodeLevelSeq. UpdateNodeSeqAction's condition t3.FNodeLevelSeq = j matches parents by
 * these numbers when it numbers their children. The entry "levelSeq" must exist in
 * SqlVarItemCollection.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;


namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    // 用于更新(顶层)结点在每一层的排板序号
    [Description("用于更新(顶层)结点在每一层的排板序号")]
    public class UpdateNodeSeqFirstAction : SqlUpdateStatement
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public UpdateNodeSeqFirstAction(Context ctx) : base(ctx)
        {
            this.Context = ctx;
            // 用于生成动态 SQL 语句的描述
            this.Description = ResManager.LoadKDString("用于更新(顶层)结点在每一层的排板序号", "015094000003124", SubSystemType.PLN);
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            get;
            private set;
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
            this.BuildActionFields();
            this.BuildActionTables();
        }

        protected virtual void BuildActionTables()
        {
            this.MasterTable.Name = this.TmpTableNameCollection["#Node"];
            this.MasterTable.AliasName = "T1";

            // A node counts as top when it is never a child in #NodeLink. This includes nodes
            // whose parents all lie outside #Node, since InsertNodeLinkAction stores no link for
            // them.
            this.WhereCondition = string.Format(" where not exists(select 1 from {0} t2 where t1.FNodeId =t2.FNodeId) ", this.TmpTableNameCollection["#NodeLink"]);
        }

        protected virtual void BuildActionFields()
        {
            // Non-SQL Server databases number the top nodes 1, 2, 3 with ROWNUM, in no defined
            // order. SQL Server instead takes the current value of the levelSeq variable.
            this.Fields.Add(new SqlFieldItem()
            {
                Name = "FNodeLevelSeq",
                Value = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? string.Format("{0}", this.SqlVarItemCollection["levelSeq"].PlaceHolderName) : "ROWNUM",
            });
            // The variable assignment in the SET list advances levelSeq once per updated row, so
            // each top node gets a distinct number. The start value is whatever levelSeq holds
            // before the statement runs.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                this.Fields.Add(new SqlFieldItem()
                {
                    Name = this.SqlVarItemCollection["levelSeq"].PlaceHolderName,
                    Value = string.Format("{0} + 1", this.SqlVarItemCollection["levelSeq"].PlaceHolderName),
                });
            }
        }

    }
}
