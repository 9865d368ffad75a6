/*
 * Builds the create-table statements for the temp tables behind the planning workshop graph data.
 * One table holds the nodes, which are planning workshops with display attributes, and the other
 * holds the links from a node to a parent node. Both look up their physical table names in
 * TmpTableNameCollection under the keys "#Node" and "#NodeLink", so those keys must be present
 * before InitializeStatement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    /// <summary>
    /// 计划车间检测图形数据相关
    /// </summary>
    public class CreateNodeAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        public CreateNodeAction(Context ctx)
            : base(ctx)
        {
            Name = "CreateNodeAction";
            Description = ResManager.LoadKDString("创建临时表：结点（即计划车间）", "015094000003118", SubSystemType.PLN);
            Context = ctx;
        }


        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Must contain "#Node" when InitializeStatement runs. A missing key makes the Dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["#Node"];
            // NodeName is the only string column. The id, code, level sequence and show type
            // columns are all Int32.
            this.AddField("NodeId", DbType.Int32, false);
            this.AddField("NodeName", DbType.String, false);
            this.AddField("NodeCode", DbType.Int32, false);
            this.AddField("NodeLevelSeq", DbType.Int32, false);
            this.AddField("NodeShowType", DbType.Int32, false);
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
	
	/// <summary>
    /// 计划车间检测图形数据相关
    /// </summary>
    public class CreateNodeLinkAction : IxbeNo.MFG.App.SqlMetaImpl.SqlStatement.SqlCreateTableStatement
    {
        public CreateNodeLinkAction(Context ctx)
            : base(ctx)
        {
            Name = "CreateNodeLinkAction";
            Description = ResManager.LoadKDString("创建临时表：结点间的连接关系(计划车间需求关系集合)", "015094000003119", SubSystemType.PLN);
            Context = ctx;
        }


        #region 公共属性

        public Context Context { get; set; }
        public IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlVarItemCollection SqlVarItemCollection { get; set; }
        /// <summary>
        /// Must contain "#NodeLink" when InitializeStatement runs.
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }
        #endregion

        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        protected virtual void CreateActionTables()
        {
            //基本结构
            this.TableName = TmpTableNameCollection["#NodeLink"];
            // Each row links one node id to one parent node id, so a node with several parents
            // takes several rows.
            this.AddField("NodeId", DbType.Int32, false);
            this.AddField("NodeParent", DbType.Int32, false);
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }
    }
}
