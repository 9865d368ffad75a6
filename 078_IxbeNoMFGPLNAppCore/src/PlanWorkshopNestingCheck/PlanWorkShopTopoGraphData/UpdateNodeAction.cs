/*
 * Builds an UPDATE on #Node that moves nodes one level down. Every node linked in #NodeLink to a
 * parent whose FNodeCode equals the level variable gets FNodeCode = level + 1. Both the SET value
 * and the WHERE use the placeholder of the "level" entry, so SqlVarItemCollection must be assigned
 * before InitializeStatement.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;


namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    // 用于更新结点的层级码
    [Description("用于更新结点的层级码")]
    public class UpdateNodeAction : SqlUpdateStatement
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public UpdateNodeAction(Context ctx) : base(ctx)
        {
            this.Context = ctx;
            // 用于生成动态 SQL 语句的描述
            this.Description = ResManager.LoadKDString("用于更新结点的层级码", "015094000003122", SubSystemType.PLN);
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
            // Example: all codes start at 0, with links 20→10 and 30→20. At level 0, nodes 20 and
            // 30 become 1. At level 1, node 30 becomes 2, because its parent 20 now has code 1.
            // When levels run 0, 1, 2 in turn, a node with parents on several levels ends up one
            // below its deepest parent. Nodes with no link keep code 0.
            this.WhereCondition = string.Format(" WHERE exists(select 1 from {0} t2 inner join {1} t3 on t2.FNodeParent=t3.FNodeId and t3.FNodeCode={2} where t1.FNodeId =t2.FNodeId) ", this.TmpTableNameCollection["#NodeLink"], this.TmpTableNameCollection["#Node"], this.SqlVarItemCollection["level"].PlaceHolderName);
        }

        protected virtual void BuildActionFields()
        {
           this.Fields.Add(new SqlFieldItem()
                    {
                        Name = "FNodeCode",
                        Value = string.Format("{0} + 1", this.SqlVarItemCollection["level"].PlaceHolderName),
                    });
        }





    }
}
