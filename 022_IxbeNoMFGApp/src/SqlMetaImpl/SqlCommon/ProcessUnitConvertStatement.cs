/*
 * Builds two UPDATE statements over a caller's table, aliased u1. ProcessUnitConvertStatement
 * joins a unit-conversion subquery, aliased zw, on the table's primary key, so the caller's
 * quantity expressions can use its conversion ratio. ProcessUnitPrecisionStatement joins
 * T_BD_UNIT, aliased t1, on a unit column, so the quantity expressions can read unit data. In
 * both, the caller's field collection becomes the SET list, and an optional filter is added to the
 * WHERE with AND.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    /// <summary>
    /// 工艺路线带的单位之间的单位换算数量大类Action!
    /// </summary>
    public class ProcessUnitConvertStatement : SqlUpdateStatement
    {
        /// <summary>
        /// Ratio expression over the zw subquery's numerator and denominator columns. It names the
        /// alias zw, so it only works inside a statement that joins that subquery.
        /// </summary>
        public static readonly string CST_ConvertRateExpr = " zw.fconvertnumerator/zw.fconvertdenominator ";
        public ProcessUnitConvertStatement(Context ctx, string tableName, string tablePKFieldName, string srcUnitFieldName, string dstUnitFieldName, string materialFieldName
            , SqlFieldItemCollection qtyFields,string filterString="")
            : base(ctx)
        {
            this.Description = ResManager.LoadKDString("本Action主要完成对数量字段进行单位换算！","015064000002293", SubSystemType.MFG);
            this.MasterTable = new SqlTableItem
            {
                Name = tableName,
                AliasName = "u1"
            };  

            this.LinkTables.Clear();            
            // The subquery text comes from the BD service, built from the same table, primary key,
            // unit and material columns. Wrapping it in parentheses lets it act as a derived table
            // in the join.
            this.LinkTables.Add(new SqlTableItem
            {
                Name = string.Format(" ({0}) ", AppServiceContext.BDService.GetUnitConvertSql(new IxbeNo.Core.BD.UnitConvertParam(true)
                {
                    TableName = tableName,
                    TableNameAlias = "T1",
                    SrcUnitFieldName = srcUnitFieldName,
                    DstUntiFieldName = dstUnitFieldName,
                    MaterialFieldName = materialFieldName,
                    TablePrimaryKey = tablePKFieldName
                })),
                AliasName = "zw",
                IsMasterTable = true
            });

            this.Fields.Clear();
            // The caller's collection is stored by reference, not copied, so later edits to
            // qtyFields change this statement's SET list.
            this.Fields = qtyFields;

            // Every row is matched to its conversion row through the primary key column, which
            // must exist under the same name in both u1 and zw.
            this.WhereCondition = string.Format("\r\n WHERE u1.{0}=zw.{0} \r\n", tablePKFieldName);

            if (!string.IsNullOrWhiteSpace(filterString))
            {
                // The filter is added without a "where" keyword of its own. For example,
                // "u1.FQty>0" gives "WHERE u1.FID=zw.FID AND u1.FQty>0".
                this.WhereCondition = this.WhereCondition + " AND " + filterString;
            }
        }
    }

   /// <summary>
    /// 工艺路线带的常用单位数量精度处理
    /// </summary>
    public class ProcessUnitPrecisionStatement : SqlUpdateStatement
    {
        public ProcessUnitPrecisionStatement(Context ctx, string tableName,string unitFieldName
            , SqlFieldItemCollection qtyFields, string filterString = "")
            : base(ctx)
        {
            this.Description = ResManager.LoadKDString("本Action主要完成对常用单位数量字段的纠正与精度处理！","015064000002294", SubSystemType.MFG);
            //主表
            this.MasterTable = new SqlTableItem
            {
                Name = tableName,
                AliasName = "u1"                
            };

            this.LinkTables.Clear();

            // Each row is joined to its own unit through unitFieldName. Rows with no matching
            // FUnitId are outside the update.
            this.LinkTables.Add(new SqlTableItem
            {
                Name = "T_BD_UNIT",
                AliasName = "t1",
                IsMasterTable = true
            });

            this.Fields.Clear();
            // As in ProcessUnitConvertStatement, the SET list is the caller's own collection
            // object.
            this.Fields = qtyFields;            

            this.WhereCondition = string.Format("where u1.{0}=t1.FUnitId ", unitFieldName);

            if (!string.IsNullOrWhiteSpace(filterString))
            {
                this.WhereCondition = this.WhereCondition + " AND " + filterString;
            }
        }
    }
}
