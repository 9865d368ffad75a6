/*
 * Reads the found path rows back from #RESULT for output, returning the group number, item, BOM
 * and substitute id from each row. The material, BOM and substitute tables are joined only to
 * filter or match rows; none of their columns is selected. DISTINCT is switched off, so duplicate
 * rows are returned as they are. TmpTableNameCollection must hold "#RESULT" before
 * InitializeStatement.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction
{
    public class SelectDetailResultAction : SqlSelectStatement
    {
        public SelectDetailResultAction(Context ctx)
            : base(ctx)
        {
            this.Name = "SelectResultAction";
            this.Description = ResManager.LoadKDString("输出找到的嵌套路径", "015095000003047", SubSystemType.MFG);
            Context = ctx;
            IsSqlSelectDistinct = false;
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
            LinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#RESULT"],
                AliasName = "t1",
                IsMasterTable = true
            });
            // The inner join drops result rows whose item has no T_BD_MATERIAL record.
            LinkTables.Add(new SqlTableItem()
            {
                Name = "T_BD_MATERIAL",
                AliasName = "t2",
                IsMasterTable = false,
                JoinTypeString = "inner join",
                JoinOnString = "ON t1.Fitem=t2.FMATERIALID "
            });
            // This is a left join, so a result row stays even when Fbom matches no T_ENG_BOM FID.
            LinkTables.Add(new SqlTableItem()
            {
                Name = "T_ENG_BOM",
                AliasName = "t3",
                IsMasterTable = false,
                JoinTypeString = "left join",
                JoinOnString = "ON t3.FID=t1.Fbom"
            });
            // The conditions on FREPLACESOURCE and FREPTYPE sit in the ON clause, so substitute
            // rows that fail them leave t4 NULL instead of removing the result row.
            LinkTables.Add(new SqlTableItem()
            {
                Name = "T_ENG_SUBSTITUTE",
                AliasName = "t4",
                IsMasterTable = false,
                JoinTypeString = "left join",
                JoinOnString = "ON t4.FID=t1.Fsubs AND t4.FREPLACESOURCE='0' AND t4.FREPTYPE='0' "
            });
        }

        protected virtual void BuildActionFields()
        {
            // Each field has only a Name, so the output columns are the t1 columns as named. No
            // ORDER BY is set, so this statement does not fix the row order.
            Fields.Clear();
            Fields.Add(new SqlFieldItem()
            {
                Name = "t1.FgroupNo"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "t1.Fitem"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "t1.Fbom"
            });
            Fields.Add(new SqlFieldItem()
            {
                Name = "t1.Fsubs"
            });
        }
        #endregion
    }

}
