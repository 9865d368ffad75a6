/*
 * Collects into #TMPBOM every BOM relation from #BOM whose parent item in #ITEMS carries the
 * lowest code given by the "level" variable. Each end of the relation is tagged with its group
 * from #TEMPITEMS. InsertTmpItemsAction fills #TEMPITEMS for the same level, and the group lookups
 * here read it; when it holds no match, the group columns fall back to -1. TmpTableNameCollection
 * and a SqlVarItemCollection with a "level" entry must both be set before InitializeStatement.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction
{
    /// <summary>
    /// 把被怀疑的记录插入到临时BOM关系集合表（TmpBom）中
    /// </summary>
    public class InsertTmpBomAction : SqlInsertSelectStatement
    {
        public InsertTmpBomAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertTmpBomAction";
            this.Description =  ResManager.LoadKDString("低位码运算失败，收集失败后的物料所对应的所有BOM关系", "015095000003040", SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 临时表表名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
            BuildActionTables();
            BuildActionFields();
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        #region private method
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["#TMPBOM"];
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                AliasName = "T1",
                IsMasterTable = true
            });
            // The inner join drops #BOM rows whose parent is not in #ITEMS at the requested level,
            // so only relations under those items remain.
            string joinMasterIDSQL = " ON t1.FITEM=t2.FfatherM ";
            // Only the placeholder name of the "level" item is spliced into the join text, not its
            // value.
            joinMasterIDSQL += string.Format(" and t1.FLOWESTCODE= {0} ", SqlVarItemCollection["level"].PlaceHolderName);          
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#BOM"],
                AliasName = "T2",
                IsMasterTable = false,
                JoinTypeString = "inner join",
                JoinOnString = joinMasterIDSQL,
            });
            // T3 and T4 are the same #TEMPITEMS table joined twice, once on the parent and once on
            // the child. The left joins keep the relation even when either item is absent there.
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TEMPITEMS"],
                AliasName = "T3",
                IsMasterTable = false,
                JoinTypeString = "LEFT JOIN",
                JoinOnString = "ON t2.FfatherM=t3.FITEM "
            });
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TEMPITEMS"],
                AliasName = "T4",
                IsMasterTable = false,
                JoinTypeString = "LEFT JOIN",
                JoinOnString = "ON t2.FsonM=t4.FITEM "
            });
        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();          
            Fields.Add(new SqlFieldItem()
            {
                Name = "FfatherM",
                Value = "t2.FfatherM"
            });
            // Example: a parent found in #TEMPITEMS with group 7 gets FfatherGroup 7, and a parent
            // absent from it gets -1. UpdateTmpBomAction tests that -1 on the child side
            // (FsonGroup).
            Fields.Add(new SqlFieldItem()
            {
                Name = "FfatherGroup",
                Value = "case when t3.FgroupId IS NULL then -1 else t3.FgroupId end"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "FsonM",
                Value = "t2.FsonM"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "FsonGroup",
                Value = "case when t4.FgroupId IS NULL then -1 else t4.FgroupId end"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "FbomID",
                Value = "t2.FbomID"
            });
            // FsubsId and Fflag are copied unchanged from #BOM, so whatever flag values #BOM holds
            // carry into #TMPBOM.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FsubsId",
                Value = "t2.FsubsID"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "Fflag",
                Value = "t2.Fflag"
            });
        }
        #endregion
    }
}
