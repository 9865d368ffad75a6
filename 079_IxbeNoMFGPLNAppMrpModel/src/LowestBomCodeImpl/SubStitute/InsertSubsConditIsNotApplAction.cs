/*
 * Builds one INSERT … SELECT statement that fills the temp table mapped to "#SUBSTITUTECONDITIONS"
 * with rows of substitute id, BOM id, material and the constant 2. The first select pairs each
 * qualifying substitute header's main-item material with every active BOM that has a child line of
 * that material. The second select lists the BOM and material pairs taken from that header's
 * condition rows. ToSqlString rebuilds both selects through InitializeStatement and joins them
 * with EXCEPT on SQL Server or MINUS elsewhere, so only pairs not named in the conditions are
 * inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute
{
    /// <summary>
    /// 替代关系的条件BOM
    /// 插入替代暂存表替代条件的bom列表，作用域：所有的适用BOM列表
    /// </summary>
    public class InsertSubsConditIsNotApplAction : SqlInsertSelectUnionStatement
    {
        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        public InsertSubsConditIsNotApplAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertSubstituteCondtionIsNotApplicableBomAction";
            Description = ResManager.LoadKDString("替代关系的作用域：收集排除型的bom列表", "015095000003051", SubSystemType.MFG);
            // Both selects are constructed with this Context, so it must be set before ToSqlString
            // runs.
            Context = ctx;
        }
        #endregion

        #region Properties
        public Context Context
        {
            get;
            set;
        }

        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }
        /// <summary>
        /// 临时表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }
        #endregion

        #region RewriteColumns,InsertStatement
        /// <summary>
        /// 
        /// </summary>
        public override void InitializeStatement()
        {
            //说明：统一在 之前已经将各种作用域体系的数据载入到临时表中
            // 此临时表采用如下表名：#TmpUsedMaterialRef

            MasterTable.Name = TmpTableNameCollection["#SUBSTITUTECONDITIONS"];

            // Clearing first stops repeated ToSqlString calls from piling up selects. Add order
            // matters because the second select is subtracted from the first. For example, if
            // substitute 100 has main material M, BOMs 10 and 11 contain M, and a condition row
            // names BOM 11 with M, then the first select yields (100,10,M,2) and (100,11,M,2), the
            // second yields (100,11,M,2), and only (100,10,M,2) is inserted.
            SelectStatements.Clear();

            # region 将需要引用的数据，载入到替代的描述的临时表中
            // 把排除型，在对应bom中的关系插入进去
            SelectStatements.Add(this.SelectAllSubsForBom());

            //把所有适用型的bom插入进去
            SelectStatements.Add(this.SelectAllSubsExceptBom());
            #endregion

        }
        /// <summary>
        /// 重写，根据数据库决定
        /// </summary>
        /// <returns></returns>
        public override string ToSqlString()
        {
            // InitializeStatement runs on every call and indexes TmpTableNameCollection by
            // "#SUBSTITUTECONDITIONS", so the dictionary must be set and hold that key, or the
            // indexer throws.
            InitializeStatement();

            StringBuilder sql = new StringBuilder();

            // SQL Server spells set difference EXCEPT; every other database type gets MINUS, the
            // Oracle keyword. The two branches differ only in that word.
            if (DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // The column list is whatever Fields holds, since this class adds none. When
                // Fields is empty the join yields nothing, and the selected columns map to the
                // table's columns by position.
                sql.AppendFormat(" insert into {0}{1} \r\n",
                                     MasterTable.Name,
                                     string.Join(",", Fields.Select(p => p.Name)));

                int i = 0;
                foreach (SqlSelectStatement sqlSelect in this.SelectStatements)
                {
                    // The keyword goes before every select but the first, so two selects give
                    // "select1 EXCEPT select2".
                    if (i > 0) { sql.AppendFormat("EXCEPT\r\n"); }
                    sql.AppendLine(sqlSelect.ToKSqlString());
                    i++;
                }
            }
            else
            {
                sql.AppendFormat(" insert into {0}{1} \r\n",
                     MasterTable.Name,
                     string.Join(",", Fields.Select(p => p.Name)));

                int i = 0;
                foreach (SqlSelectStatement sqlSelect in this.SelectStatements)
                {
                    if (i > 0) { sql.AppendFormat("MINUS\r\n"); }
                    sql.AppendLine(sqlSelect.ToKSqlString());
                    i++;
                }
            }

            // Terminates the statement with ';' unless the text already ends in one.
            if (!sql.ToString().EndsWith(";"))
            {
                sql.AppendLine(";");
            }


            return sql.ToString();
        }


        /// <summary>
        /// 从所有的物料中查找排除型的物料关系
        /// </summary>
        /// <returns></returns>
        protected virtual SqlSelectStatement SelectAllSubsForBom()
        {
            SqlSelectStatement sqlSelect = new SqlSelectStatement(Context);
            sqlSelect.Description = ResManager.LoadKDString("找出排除型替代关系可以被用的所有适用BOM", "015095000003052", SubSystemType.MFG);

            // DISTINCT removes duplicate rows that arise when a BOM has several child lines of the
            // same material.
            sqlSelect.IsSqlSelectDistinct = true;
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_SUBSTITUTE", AliasName = "t1", IsMasterTable = true });
            // Header filters sit in the join condition: FISAPPLICABLEBOM = 2, document status 'C',
            // forbid status not 'B', FREPLACESOURCE '0' and FREPTYPE '0'. Only main-item rows of
            // such headers survive the inner join.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_SUBSTITUTEMAINITEMS", AliasName = "t2", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = string.Format("ON t1.FID = t2.FID and t1.FISAPPLICABLEBOM =2 and t1.FDOCUMENTSTATUS ='{0}' and t1.FFORBIDSTATUS<>'{1}' and t1.FREPLACESOURCE='0' AND t1.FREPTYPE='0' ", 'C', 'B') });//排除型，原材料                
            // Matches every BOM child line whose material equals the main item's material, across
            // all BOMs.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_BOMCHILD", AliasName = "t3", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON t3.FMATERIALID = t2.FMATERIALID " });
            // Keeps only BOMs passing the same status checks as the substitute header.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_BOM", AliasName = "t4", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = string.Format("ON t4.FID=t3.fid and t4.FDOCUMENTSTATUS ='{0}' and t4.FFORBIDSTATUS<>'{1}' ", 'C', 'B') });        //根据替代关系条目查出对应的BOM


            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t1.FID", Value = "t1.FID" });
            // t3.FID is the BOM id, because t4 joins on it; it lines up with t2.FBOMID in the
            // subtracted select.
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t3.FID", Value = "t3.FID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t2.FMATERIALID", Value = "t2.FMATERIALID" });
            // The same constant 2 appears in the subtracted select, so set difference matches on
            // the first three columns.
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "2", Value = "2" });//FSOURCETYPE 用常量2替代 t2.FTYPE ,能被替代到的bom的替代类型为BOM

            return sqlSelect;
        }



        /// <summary>
        /// 从所有的替代料中找出适用型的替代关系，用作适用BOM的排除列表
        /// </summary>
        /// <returns></returns>
        protected virtual SqlSelectStatement SelectAllSubsExceptBom()
        {
            SqlSelectStatement sqlSelect = new SqlSelectStatement(Context);
            sqlSelect.Description = ResManager.LoadKDString("找出排除型替代关系需要排除的所有BOM", "015095000003053", SubSystemType.MFG);

            sqlSelect.IsSqlSelectDistinct = true;
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_SUBSTITUTE", AliasName = "t1", IsMasterTable = true });
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_ENG_SUBSTITUTECONDITIONS", AliasName = "t2", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON t1.FID = t2.FID " });

            // The header filter matches the first select's filter except for FREPTYPE, so
            // condition rows of matching headers are subtracted whatever their FREPTYPE.
            sqlSelect.WhereCondition = string.Format("where t1.FISAPPLICABLEBOM = 2 and t1.FDOCUMENTSTATUS ='{0}' and t1.FFORBIDSTATUS<>'{1}' and t1.FREPLACESOURCE='0' ", 'C', 'B');//仅仅提取原材料这一类，因为替代件其实在某些情况下，也是适用型的。适用型只需要排除那些不适用的原材料即可。

            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t1.FID", Value = "t1.FID" });
            // The column order must match the first select (substitute, BOM, material, constant)
            // for EXCEPT/MINUS to compare like with like.
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t2.FBOMID", Value = "t2.FBOMID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "t2.FMATERIALID", Value = "t2.FMATERIALID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "2", Value = "2" }); //FSOURCETYPE //BOM替代
            return sqlSelect;
        }

        #endregion
    }
}
