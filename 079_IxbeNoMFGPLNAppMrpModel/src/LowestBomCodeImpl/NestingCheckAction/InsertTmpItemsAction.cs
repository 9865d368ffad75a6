/*
 * Fills #TEMPITEMS with the items from #ITEMS whose FLOWESTCODE equals the "level" variable. Each
 * item is paired with its group from #SUBSTITUTE, or -1 when none matches, plus its FIRESUBFLAG.
 * The constructor turns on DISTINCT, so a repeated (item, group, flag) combination is inserted
 * once. InitializeStatement builds tables before fields, and both need TmpTableNameCollection and
 * SqlVarItemCollection set beforehand.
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
    /// 把低位码运算失败后的物料插入到临时物料表中
    /// </summary>
    public class InsertTmpItemsAction : SqlInsertSelectStatement
    {
        public InsertTmpItemsAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertTmpItemsAction";
            Description = ResManager.LoadKDString("低位码运算失败，收集失败后的物料集合", "015095000003041", SubSystemType.MFG);
            Context = ctx;
            IsSqlSelectDistinct = true;
        }

        public Context Context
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

        /// <summary>
        /// 临时表表名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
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
            MasterTable.Name = TmpTableNameCollection["#TEMPITEMS"];
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                AliasName = "T1",
                IsMasterTable = true
            });
            // This is a left join, so items with no #SUBSTITUTE row are still kept, with their T2
            // columns NULL.
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#SUBSTITUTE"],
                AliasName = "T2",
                IsMasterTable = false,
                JoinTypeString = "LEFT JOIN",
                JoinOnString = string.Format("ON T1.FITEM=T2.FMATERIALID AND T1.FSUBSFLAG={0} ", SqlVarItemCollection["level"].PlaceHolderName)
            });
            // The level filter sits in the WHERE text because a condition on T1 inside the left
            // join's ON would not remove any T1 rows.
            WhereCondition = string.Format(" where FLOWESTCODE ={0} ", SqlVarItemCollection["level"].PlaceHolderName);
        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new SqlFieldItem()
            {
                Name = "FITEM",
                Value = "T1.FITEM"
            });
            // ISNULL turns the missing group of an unmatched item into -1, the value the later
            // statements compare against; the literal is written as the string '-1'.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FgroupId",
                Value = "ISNULL(T2.FGROUP,'-1')"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "FIRESUBFLAG",
                Value = "T1.FIRESUBFLAG"
            });
        }
        #endregion
    }
}
