/*
 * Copies every row of #TMPBOM into #RESULT, taking the child item, BOM id and substitute id from
 * each row and stamping all rows with the same group number. The target table name is set before
 * the fields and the source table are built, and the rows are requested in fsubsId order.
 * TmpTableNameCollection needs "#RESULT" and "#TMPBOM" keys before InitializeStatement runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction
{
    /// <summary>
    /// 把TmpBom表中的内容插入至结果表
    /// </summary>
    public class InsertResultAction : SqlInsertSelectStatement
    {
        public InsertResultAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertResultAction";
            this.Description = ResManager.LoadKDString("把被怀疑的记录插入到结果表中", "015095000003039", SubSystemType.MFG);
            Context = ctx;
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
        /// 临时表名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 组号的默认值
        /// </summary>
        public int GroupDefaulValue
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
            MasterTable.Name = TmpTableNameCollection["#RESULT"];
            BuildActionFields();
            BuildActionTables();
            WhereCondition = "order by fsubsId";
        }

        public override string ToString()
        {
            return ToSqlString();
        }

        #region private method
        protected void BuildActionFields()
        {

            Fields.Clear();
            // GroupDefaulValue is formatted into the SQL as a literal, not read from a column, so
            // with the int default of 0 every inserted row gets fgroupNo 0. Set it before
            // InitializeStatement, because the string is built at that moment and later changes to
            // the property do not alter it.
            Fields.Add(new SqlFieldItem()
            {
                Name = "fgroupNo",
                Value = string.Format("{0}", GroupDefaulValue)
            });
            // fitem takes the child side (fsonM) of each relation, not the parent.
            Fields.Add(new SqlFieldItem()
            {
                Name = "fitem",
                Value = "fsonM"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "fbom",
                Value = "fbomID"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "fsubs",
                Value = "fsubsId"
            });
        }

        protected virtual void BuildActionTables()
        {
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                IsMasterTable = true
            });
        }
        #endregion
    }
}
