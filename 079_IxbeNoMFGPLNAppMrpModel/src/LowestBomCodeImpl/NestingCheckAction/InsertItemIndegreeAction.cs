/*
 * Fills #ITEMINDEGREE with one row per parent item found in #TMPBOM, holding the number of #TMPBOM
 * rows in which that item is the parent. InitializeStatement clears the link tables and the fields
 * before adding them again, so repeated calls rebuild the statement rather than append to it. Both
 * the "#ITEMINDEGREE" and "#TMPBOM" names must be in TmpTableNameCollection first.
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
    public class InsertItemIndegreeAction : SqlInsertSelectStatement
    {
        public InsertItemIndegreeAction(Context ctx)
            : base(ctx)
        {
            this.Name = "InsertItemIndegreeAction";
            this.Description = ResManager.LoadKDString("收集物料的入度信息", "015095000003038", SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// Sql执行语句变量集合
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }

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
            MasterTable.Name = TmpTableNameCollection["#ITEMINDEGREE"];
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                IsMasterTable = true
            });
            // This text is the whole condition and has no WHERE, so every #TMPBOM row is grouped.
            // Items that never appear as a parent get no row at all.
            WhereCondition = "GROUP BY FFATHERM";
        }

        protected virtual void BuildActionFields()
        {
            Fields.Clear();
            Fields.Add(new SqlFieldItem()
            {
                Name = "FITEM",
                Value = "FFATHERM"
            });
            // Example: parent 100 with rows for children 200, 201 and 202 gives (FITEM 100,
            // FINDEGREE 3).
            Fields.Add(new SqlFieldItem()
            {
                Name = "FINDEGREE",
                Value = "COUNT(*)"
            });
        }
        #endregion
    }
}
