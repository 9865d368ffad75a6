/*
 * Produces a SQL script that runs after lowest-level codes are computed. It moves #ITEMS rows
 * whose FLOWESTCODE is 0 to level + 1 when no material with their FMASTERID has a BOM with
 * FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'. The overridden ToSqlString builds its own script and
 * does not use the Fields and WhereCondition that InitializeStatement sets. That script clears
 * #MFGFID, fills it with the master IDs that do own such a BOM, calls P_BAS_ANALYZETAB on non-SQL
 * Server databases, and then updates #ITEMS against that list. Both paths need
 * TmpTableNameCollection and SqlVarItemCollection filled first.
 */
namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    using System.Collections.Generic;
    using System.Text;
    using Kingdee.BOS;
    using Kingdee.BOS.Resource;
    using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
    using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

    /// <summary>
    /// 低位码运算完，把低位码为0的采购件物料的低位码重置为99
    /// </summary>
    public class UpdateNoBomPurLwCodeAction : SqlUpdateStatement
    {
        /// <summary>
        /// 用户上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 初始化Action SQL所需变量内容
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 初始化SQL TMPTABLE为真正的临时静态表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        public UpdateNoBomPurLwCodeAction(Context ctx)
            : base(ctx)
        {
            Context = ctx;
            Description = ResManager.LoadKDString("低位码运算完，把低位码为0的采购件物料的低位码重置为99", "0151515151793000012695", SubSystemType.MFG);
        }

        /// <summary>
        /// 初始化Action
        /// </summary>
        public override void InitializeStatement()
        {
            this.BuildActionFields();
            this.BuildActionTables();
        }

        /// <summary>
        /// 构建SQL语句
        /// </summary>
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["#ITEMS"];
            MasterTable.AliasName = "T1";
            // A row matches only while its code is still 0 and no material sharing its FMASTERID
            // joins to a BOM in the stated statuses. This is the same test ToSqlString expresses
            // through the #MFGFID list.
            WhereCondition = " WHERE T1.FLOWESTCODE = 0 "
                + " AND NOT EXISTS (SELECT 1 FROM T_BD_MATERIAL T2 INNER JOIN T_ENG_BOM T3 ON T2.FMATERIALID=T3.FMATERIALID "
                + " and T3.FDOCUMENTSTATUS = 'C' AND T3.FFORBIDSTATUS = 'A' WHERE t2.FMASTERID = T1.FMASTERID ) ";
        }

        /// <summary>
        /// 重载语句
        /// </summary>
        /// <returns>SQL语句</returns>
        public override string ToSqlString()
        {
            // The script's steps are order-dependent: #MFGFID must be emptied and refilled before
            // the UPDATE reads it, or master IDs left over from an earlier run would block
            // updates.
            StringBuilder strSql = new StringBuilder();

            // 1.清理sql
            strSql.AppendLine(this.TruncateSqlChange(this.Context, TmpTableNameCollection["#MFGFID"]));

            // 2.把FMASTERID存到表中
            strSql.AppendFormat(" INSERT INTO {0} (FID) ", TmpTableNameCollection["#MFGFID"]);

            // DISTINCT keeps one #MFGFID row per master ID even when several materials or BOMs
            // share it. For example, two qualifying BOMs under master 5 still insert a single FID
            // 5.
            strSql.AppendLine(" SELECT DISTINCT t2.FMASTERID FROM T_BD_MATERIAL T2 INNER JOIN T_ENG_BOM T3 ON T2.FMATERIALID = T3.FMATERIALID "
                            + " AND T3.FDOCUMENTSTATUS = 'C' AND T3.FFORBIDSTATUS = 'A'; ");

            // On databases other than SQL Server, P_BAS_ANALYZETAB is called on both temp tables
            // between the insert and the update.
            if (Context.DatabaseType != Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                strSql.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", TmpTableNameCollection["#ITEMS"]).AppendLine();

                strSql.AppendFormat(" P_BAS_ANALYZETAB('{0}'); ", TmpTableNameCollection["#MFGFID"]).AppendLine();
            }

            // 3.属性存的在表，这样就把采购件（1）物料对应的零件（2）的低位码，在有关联bom的情况下，会错误的影响为0，没有影响的物料，属于非采购件的，因为不存在（2）值不存在不影响（1）的更新

            strSql.AppendFormat(" UPDATE {1} SET FLOWESTCODE = {0} + 1 WHERE FLOWESTCODE = 0 AND NOT EXISTS (SELECT 1 FROM {2} WHERE {2}.FID={1}.FMASTERID); ", SqlVarItemCollection["level"].PlaceHolderName,
                TmpTableNameCollection["#ITEMS"], TmpTableNameCollection["#MFGFID"]).AppendLine();

            // Example: with level 4, an #ITEMS row at code 0 whose master ID is absent from
            // #MFGFID becomes 5, while a row whose master ID was inserted above stays at 0.
            return strSql.ToString();
        }

        /// <summary>
        /// 拼凑TRUNCATE SQL版本
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">临时表名</param>
        /// <returns>sql语句</returns>
        private string TruncateSqlChange(Context ctx, string tableName)
        {
            string sqlStr = string.Empty;

            // SQL Server gets a plain TRUNCATE, and other databases get it wrapped in execute
            // immediate, so the script's dialect follows Context.DatabaseType.
            if (ctx.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                sqlStr = string.Format(" truncate table {0}; ", tableName);
            }
            else
            {
                // 和以前的脚本保持样式一致
                return string.Format(" execute immediate 'truncate table {0}'; ", tableName);
            }
            return sqlStr;
        }

        /// <summary>
        /// 构建SQL语句
        /// </summary>
        protected virtual void BuildActionFields()
        {
            // Writes level + 1, the same expression the UPDATE in ToSqlString uses, although that
            // override emits the expression directly.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FLOWESTCODE",
                Value = string.Format("{0} + 1", SqlVarItemCollection["level"].PlaceHolderName)
            });
        }
    }
}
