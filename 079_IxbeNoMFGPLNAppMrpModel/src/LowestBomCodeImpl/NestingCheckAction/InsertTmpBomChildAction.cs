/*
 * Holds two SQL actions used when the lowest-level code check fails. InsertTmpBomChildAction
 * copies into #TMPBOM every #BOM relation whose child is an #ITEMS row at the current level. It
 * tags each parent and child with its #TEMPITEMS group, or with -1 where none is found.
 * UpdateItemIndegreeMasterIdAction fills FMASTERID of #ITEMINDEGREE from the matching #ITEMS row.
 * Each action needs TmpTableNameCollection set before InitializeStatement, and the insert also
 * needs SqlVarItemCollection; a missing key throws KeyNotFoundException.
 */
namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction
{
    using Kingdee.BOS;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
    using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
    using System.Collections.Generic;

    /// <summary>
    /// 低位码运算失败，收集失败后的物料所对应的所有BOM关系
    /// </summary>
    public class InsertTmpBomChildAction : SqlInsertSelectStatement
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        public InsertTmpBomChildAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpBomChildAction";
            Description = ResManager.LoadKDString("低位码运算失败，收集失败后的物料所对应的所有BOM关系", "015095000003040", SubSystemType.MFG);
            Context = ctx;
        }

        /// <summary>
        /// 当前用户上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 初始化SQL TMPTABLE为真正的临时静态表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 初始化SQL变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        #region Public Override Method

        /// <summary>
        /// 初始化Action，Action内容填充放这里面
        /// </summary>
        public override void InitializeStatement()
        {
            // 构建Action中的Fields、Tables
            BuildActionTables();
            // Each builder clears its own list before adding to it, so calling InitializeStatement
            // again does not duplicate tables or fields.
            BuildActionFields();
        }

        /// <summary>
        /// 重载字符串运算
        /// </summary>
        /// <returns>当前SQLACTION所运算出来的SQL状态</returns>
        public override string ToString()
        {
            // Returning the generated SQL means that logging or formatting the action shows the
            // statement text.
            return ToSqlString();
        }

        #endregion

        #region Protected Virtual Method

        /// <summary>
        /// 构建Action SQL 表内容
        /// </summary>
        protected virtual void BuildActionTables()
        {
            // MasterTable names the insert target #TMPBOM, while #ITEMS as T1 is marked as the
            // master table of the SELECT.
            MasterTable.Name = TmpTableNameCollection["#TMPBOM"];

            LinkTables.Clear();

            LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#ITEMS"], AliasName = "T1", IsMasterTable = true });

            string sqlLinkTables = " ON t1.FITEM=t2.FsonM ";

            // The level filter sits in the inner join's ON clause, so only BOM rows whose child
            // item is at the current level are selected. For example, with level 2, a child at
            // code 3 contributes nothing.
            sqlLinkTables += string.Format(" and t1.FLOWESTCODE= {0} ", SqlVarItemCollection["level"].PlaceHolderName);

            LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#BOM"], AliasName = "T2", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = sqlLinkTables });

            // Two LEFT JOINs on #TEMPITEMS under aliases T3 and T4 look up the parent's group and
            // the child's group separately. A missing match keeps the BOM row, with NULL group
            // columns.
            LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#TEMPITEMS"], AliasName = "T3", IsMasterTable = false, JoinTypeString = "LEFT JOIN", JoinOnString = "ON t2.FfatherM=t3.FITEM " });

            LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#TEMPITEMS"], AliasName = "T4", IsMasterTable = false, JoinTypeString = "LEFT JOIN", JoinOnString = "ON t2.FsonM=t4.FITEM " });
        }


        /// <summary>
        /// 构建Action SQL 表内容
        /// </summary>
        protected virtual void BuildActionFields()
        {
            Fields.Clear();

            Fields.Add(new SqlFieldItem() { Name = "FfatherM", Value = "t2.FfatherM" });
            // A missing group becomes -1 instead of NULL. For example, parent 10 absent from
            // #TEMPITEMS and child 20 in group 3 give FfatherGroup -1 and FsonGroup 3.
            Fields.Add(new SqlFieldItem() { Name = "FfatherGroup", Value = "case when t3.FgroupId IS NULL then -1 else t3.FgroupId end" });

            Fields.Add(new SqlFieldItem() { Name = "FsonM", Value = "t2.FsonM" });
            Fields.Add(new SqlFieldItem() { Name = "FsonGroup", Value = "case when t4.FgroupId IS NULL then -1 else t4.FgroupId end" });

            Fields.Add(new SqlFieldItem() { Name = "FbomID", Value = "t2.FbomID" });
            Fields.Add(new SqlFieldItem() { Name = "FsubsId", Value = "t2.FsubsID" });

            Fields.Add(new SqlFieldItem() { Name = "Fflag", Value = "t2.Fflag" });
        }

        #endregion
    }

    /// <summary>
    /// 用于更新物料入度表的物料的masterid
    /// </summary>
    public class UpdateItemIndegreeMasterIdAction : SqlUpdateStatement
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
        public UpdateItemIndegreeMasterIdAction(Context ctx)
            : base(ctx)
        {
            Context = ctx;
            Description = ResManager.LoadKDString("用于更新物料入度表的物料的masterid", "015095000003044", SubSystemType.MFG);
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
            // No WhereCondition is set, so the update touches every #ITEMINDEGREE row.
            MasterTable.Name = TmpTableNameCollection["#ITEMINDEGREE"];
            MasterTable.AliasName = "T1";
        }

        /// <summary>
        /// 构建SQL语句
        /// </summary>
        protected virtual void BuildActionFields()
        {
            // The correlated subquery yields '' when the matching #ITEMS row has a NULL master ID.
            // When no #ITEMS row has that FITEM, the subquery returns no row and the column
            // becomes NULL, because ISNULL applies only inside the subquery.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FMASTERID",
                Value = string.Format("(select ISNULL(T2.FMASTERID, '') from {0} T2 WHERE T2.FITEM=T1.FITEM)", TmpTableNameCollection["#ITEMS"])
            });
        }
    }
}
