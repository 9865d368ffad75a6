/*
 * Builds an UPDATE on #Node that numbers the still unnumbered children of one parent, so that
 * siblings get consecutive FNodeLevelSeq values. The parent is the node at level i whose sequence
 * is j, and its children sit at level i + 1. The entries "i", "j" and "tmpLevelSeq" must exist in
 * SqlVarItemCollection, and tmpLevelSeq is the counter the new numbers start from.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;



namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    // 用于更新结点在每一层的排板序号
    [Description("用于更新结点在每一层的排板序号")]
    public class UpdateNodeSeqAction : SqlUpdateStatement
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public UpdateNodeSeqAction(Context ctx) : base(ctx)
        {
            this.Context = ctx;
            // 用于生成动态 SQL 语句的描述
            this.Description = ResManager.LoadKDString("用于更新结点在每一层的排板序号", "015094000003123", SubSystemType.PLN);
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

            // FNodeLevelSeq = 0 skips nodes that already have a number, so a child of several
            // parents keeps the number from the first parent processed. t1.FNodeCode = i + 1
            // limits the update to the level directly below the parent.
            this.WhereCondition = string.Format(" where exists (select 1 from {0} t2 inner join {1} t3 on t2.FNodeParent=t3.FNodeId where t3.FNodeCode={2} and t3.FNodeLevelSeq={3} and t1.FNodeId=t2.FNodeId) and t1.FNodeCode={2}+1 and t1.FNodeLevelSeq = 0 ",
                                               this.TmpTableNameCollection["#NodeLink"],
                                               this.TmpTableNameCollection["#Node"],
                                               this.SqlVarItemCollection["i"].PlaceHolderName,
                                               this.SqlVarItemCollection["j"].PlaceHolderName
                                               );
        }

        protected virtual void BuildActionFields()
        {
            // Other databases use ROWNUM, which counts 1, 2, 3 over the updated rows, plus the
            // offset. With tmpLevelSeq at 3 and two matching children, the children get 4 and 5,
            // in no defined order. On this path the statement itself leaves tmpLevelSeq unchanged.
            this.Fields.Add(new SqlFieldItem()
            {
                Name = "FNodeLevelSeq",
                Value = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? string.Format("{0}", this.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName) : string.Format("ROWNUM+{0}", this.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName),
            });
            // On SQL Server the UPDATE also assigns the variable in its SET list. The counter
            // therefore advances once per updated row, and each row gets a different number.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                this.Fields.Add(new SqlFieldItem()
                {
                    Name = this.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName,
                    Value = string.Format("{0} + 1", this.SqlVarItemCollection["tmpLevelSeq"].PlaceHolderName),
                });
            }

        }
    }
}
