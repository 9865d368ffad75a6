/*
 * Returns one hand-written SELECT over the tmpitems and tmpbom temp tables, listing BOM
 * parent/child material pairs whose plan workshops differ. ToSqlString is overridden to build the
 * text directly, so BuildActionTables and BuildActionFields stay empty and InitializeStatement
 * sets nothing up. TmpTableNameCollection must contain "tmpitems" and "tmpbom" by the time
 * ToSqlString is called.
 */
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck
{
    [Description("收集所有的物料信息")]
    public class SelectNestingResultAction : SqlSelectStatement
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public SelectNestingResultAction(Context ctx) : base(ctx)
        {
            // 用于生成动态 SQL 语句的名称
            this.Name = "SelectNestingResultAction";

            // 用于生成动态 SQL 语句的描述
            this.Description = ResManager.LoadKDString("收集所有的物料信息", "015094000003117", SubSystemType.PLN);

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
            this.BuildActionFields();
            this.BuildActionTables();
        }
        #region BuildActionTables
        protected virtual void BuildActionTables()
        {

        }
        #endregion

        #region BuildActionFields
        protected virtual void BuildActionFields()
        {
     
        }
        #endregion

        public override string ToSqlString()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("---查找出存在嵌套的BOM关系---\r\n");
            strSql.AppendLine("--不存在嵌套的情形:1.物料没有父项物料;2.物料的父项物料跟它在同一计划车间;3.物料的父项物料在它的上级计划车间中或上级的上级中---\r\n");
            strSql.AppendLine("--另外：若父或子没有计划车间，则不纳入嵌套检查范围---\r\n");
            strSql.AppendLine("--sql优化，这里不再直接返回最终结果，而是返回数据后，在内存中再作处理--");
            //下面的Sql语句作兼容性处理--
            strSql.AppendLine("/*dialect*/");
            // Each row holds the BOM ID, the child material with its workshop and the parent
            // material with its workshop.
            strSql.AppendLine("select ");
            strSql.AppendLine("    t2.FBOMID            BOMID_ID,");
            strSql.AppendLine("    t1.FMATERIALID       SONMATERIAL_ID,");
            strSql.AppendLine("    t1.FPLANWORKSHOPID   SONPLANWORKSHOP_ID,");
            strSql.AppendLine("    t2.FFATHERMATERIALID FATHERMATERIAL_ID,");
            strSql.AppendLine("    t3.FPLANWORKSHOPID   FATHERPLANWORKSHOP_ID");
            strSql.AppendFormat(" from {0} T1 ",this.TmpTableNameCollection["tmpitems"]).AppendLine();
            strSql.AppendFormat(" LEFT  JOIN {0} T2", this.TmpTableNameCollection["tmpbom"]).AppendLine();
            // The workshop check sits in the ON clause, so a child with workshop 0 matches no BOM
            // row. The inner join to T3 on the resulting null parent then removes it, as it
            // removes children that appear in no BOM.
            strSql.AppendLine(" ON t1.FMATERIALID = t2.FCHILDMATERIALID and t1.FPLANWORKSHOPID>0");
            strSql.AppendFormat(" INNER JOIN {0} T3", this.TmpTableNameCollection["tmpitems"]).AppendLine();
            strSql.AppendLine(" ON t2.FFATHERMATERIALID = t3.FMATERIALID");
            // A row is kept only when the parent has a workshop and the two workshops differ.
            // Example: child A in workshop 7 under parent B in workshop 7 is dropped. If B is in
            // 9, the row (BOM, A, 7, B, 9) is returned even when 9 is an ancestor of 7.
            strSql.AppendLine(" where  t3.FPLANWORKSHOPID>0 and t2.FFATHERMATERIALID>0  and t1.FPLANWORKSHOPID <>  t3.FPLANWORKSHOPID");

            return strSql.ToString();  
        }
    }
}
