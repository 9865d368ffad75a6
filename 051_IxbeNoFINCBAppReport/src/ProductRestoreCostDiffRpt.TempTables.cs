/*
 * Builds the SQL behind a product cost restore comparison report, which compares a current period
 * range against a comparison range. It defines the column layouts of the working temporary tables
 * and turns the filled bill temp table into the final report table with display names, derived
 * amounts and differences. It also saves and reloads comparison results through the scheme head
 * and entry tables, and it finds the closing accounting period for either range.
 * TurnDataInToRptTable reads columns such as FLINEDATATYPE, FEXPTYPE and the digit columns, so the
 * bill temp table must already be filled with CreateBillTempTable's layout. The shared
 * InsertSelectSql column list keeps saving and reloading symmetric.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.Core.FIN;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.Contracts;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品成本还原对比分析
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// 把临时表的数据转换成报表数据的形式
        /// </summary>
        private void TurnDataInToRptTable(string tempTable, string rptTableName)
        {
            // Category captions are loaded once in the current language and then written as
            // literals into the FEXPTYPENAME CASE expression below.
            string directMaterialStr = ResManager.LoadKDString("直接材料类", "003215000017886", SubSystemType.CB);
            string sharedMaterialStr = ResManager.LoadKDString("共耗材料类", "003215000017887", SubSystemType.CB);
            string expenseStr = ResManager.LoadKDString("费用类", "003215000017888", SubSystemType.CB);

            StringBuilder insertSql = new StringBuilder();

            // 先根据消耗物料时，费用项目为空，需要对编码进行补位空格处理
            insertSql.AppendFormat(" MERGE INTO {0} T0 USING (", tempTable);
            // DISTINCT yields one row per expense id. ISNULL turns ids with no expense record,
            // such as material lines whose expense id is 0, into a single space.
            // FEXPENSEITEMID_FNUMBER therefore always has a value before it is used as the last
            // sort key below.
            insertSql.AppendFormat(" SELECT DISTINCT TMP.FEXPENSEITEMID,ISNULL(EXP.FNUMBER,' ') AS FEXPENSEITEMID_FNUMBER FROM {0} TMP", tempTable);
            insertSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=TMP.FEXPENSEITEMID");
            insertSql.AppendFormat(" ) T ON (T.FEXPENSEITEMID=T0.FEXPENSEITEMID)");
            insertSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FEXPENSEITEMID_FNUMBER=T.FEXPENSEITEMID_FNUMBER ");
            // This update runs as its own statement before the report SELECT so that the sort can
            // read the filled expense numbers.
            DBUtils.Execute(this.Context, insertSql.ToString());

            // The builder is reused, so it must be cleared before the report SELECT is assembled.
            insertSql.Clear();

            insertSql.AppendFormat(" SELECT TMP.FPRODUCTID, \n");
            // Product number, name and specification are filled only on product lines. Other lines
            // get a blank, so each product's descriptive text appears once at the head of its
            // group.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMAT.FNUMBER ELSE N' ' END AS FPRODUCTID_FNUMBER, \n",
                (int)CBReportLineType.LineType_Product);
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMATL.FNAME ELSE N' ' END AS FPRODUCTID_FNAME, \n",
                (int)CBReportLineType.LineType_Product);
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN PMATL.FSpecification ELSE N' ' END AS FSPECIFICATION, \n",
                (int)CBReportLineType.LineType_Product);
            insertSql.AppendFormat(" TMP.FBASICUNITID, \n");
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN UNIT_L.FNAME ELSE N' ' END AS FBASICUNITFIELD_FNAME,  \n",
                (int)CBReportLineType.LineType_Product);

            insertSql.AppendFormat(" TMP.FCOSTITEMID, \n");
            // Cost item number and name show only on cost item lines. When the cost item has no
            // localized name, the loaded warning text is shown instead.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN TMP.FCOSTITEMID_FNUMBER ELSE ' ' END AS FCOSTITEMID_FNUMBER, \n",
                (int)CBReportLineType.LineType_CostItem);

            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN \n",
                (int)CBReportLineType.LineType_CostItem);
            // 成本项目为空时，为费用汇总行，以费用名称展示
            insertSql.AppendFormat(" ISNULL(COSTL.FNAME,N'{0}') ELSE N' ' END AS FCOSTITEMID_FNAME, \n", ResManager.LoadKDString("成本项目匹配方案未设置", "003215000011630", SubSystemType.CB));
            insertSql.AppendFormat(" TMP.FMATERIALID, \n");  // 这里取出物料ID后，在下面用这个ID匹配出物料编码与名称。
            // Material number and name show only on material lines. The material id itself is
            // passed through for every line type.
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN MMAT.FNUMBER ELSE N' ' END AS FMATERIALFIELD_FNUMBER, \n",
                (int)CBReportLineType.LineType_Material);
            insertSql.AppendFormat(" CASE WHEN TMP.FLINEDATATYPE={0} THEN MMATL.FNAME ELSE N' ' END AS FMATERIALFIELD_FNAME, \n",
                (int)CBReportLineType.LineType_Material);
            insertSql.AppendFormat(" TMP.FEXPENSEITEMID, \n");

            // Expense number and name are not restricted by line type. They come from left joins,
            // so they are NULL when the expense id has no match.
            insertSql.AppendFormat(" EXP.FNUMBER AS FEXPENSEITEMFIELD_FNUMBER, \n");
            insertSql.AppendFormat(" EXPL.FNAME AS FEXPENSEITEMFIELD_FNAME, \n");
            insertSql.AppendFormat(" TMP.FCURRUSEDHOUR, \n");
            insertSql.AppendFormat(" TMP.FCURRPRICE, \n");
            insertSql.AppendFormat(" TMP.FCURRCOMPLETEQTY, \n");//本期数量
            insertSql.AppendFormat(" TMP.FDIFFCOMPLETEQTY, \n");
            // The current amount falls back in two steps when the stored amount is 0. For example,
            // with quantity 10, price 0 and cost amount 5 it becomes 10*5=50. With price 3 it
            // becomes 10*3=30. Any nonzero stored amount is kept as it is.
            insertSql.AppendFormat(" CASE WHEN TMP.FCURRAMOUNT=0 and TMP.FCURRPRICE =0 THEN TMP.FCURRCOMPLETEQTY*TMP.FCURRCOSTAMOUNT " +
                                   " WHEN  TMP.FCURRAMOUNT=0 and TMP.FCURRPRICE>0 THEN TMP.FCURRCOMPLETEQTY*TMP.FCURRPRICE" +
                                   " ELSE TMP.FCURRAMOUNT END FCURRAMOUNT , \n");//本期金额
            // Same fallback for the comparison side, using the comparison quantity, price and cost
            // amount.
            insertSql.AppendFormat(" CASE WHEN TMP.FDIFFAMOUNT=0 and TMP.FDIFFPRICE =0 THEN " +
                                   " TMP.FDIFFCOMPLETEQTY*TMP.FDIFFCOSTAMOUNT " +
                                   " WHEN   TMP.FDIFFAMOUNT=0 and TMP.FDIFFPRICE>0 THEN TMP.FDIFFCOMPLETEQTY*TMP.FDIFFPRICE" +
                                   " ELSE TMP.FDIFFAMOUNT END  FDIFFAMOUNT , \n");//对比金额
            insertSql.AppendFormat(" TMP.FCURRCOSTAMOUNT, \n");
            insertSql.AppendFormat(" TMP.FDIFFUSEDHOUR, \n");
            insertSql.AppendFormat(" TMP.FDIFFPRICE, \n");
            insertSql.AppendFormat(" TMP.FDIFFCOSTAMOUNT, \n");
            // Quantity difference is the change in hours valued at the comparison price. For
            // example, (12-10)*5=10, rounded to the row's amount digits.
            insertSql.AppendFormat(" round((TMP.FCURRUSEDHOUR-TMP.FDIFFUSEDHOUR)*TMP.FDIFFPRICE,TMP.FAMOUNTDIGITS) AS FQUANTITYDIFF, \n");
            // Price difference is the change in price weighted by current hours. For example,
            // (6-5)*12=12. With FQUANTITYDIFF this splits the variance into a volume part and a
            // price part.
            insertSql.AppendFormat(" round((TMP.FCURRPRICE-TMP.FDIFFPRICE)*TMP.FCURRUSEDHOUR,TMP.FAMOUNTDIGITS) AS FPRICEDIFF, \n");
            // The total difference is not rounded here. It is simply current cost minus comparison
            // cost.
            insertSql.AppendFormat(" (TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT) AS FTOTALDIFFAMOUNT, \n");
            // The rate is a percentage of the comparison cost. For example, current 120 against
            // comparison 100 gives 20.00. The product in the condition is 0 both when the
            // comparison cost is 0 and when the two costs are equal, so either case yields 0 and
            // never divides by zero.
            insertSql.AppendFormat(" CASE WHEN (TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT)*TMP.FDIFFCOSTAMOUNT=0 THEN 0 " +
                                   " ELSE ROUND((TMP.FCURRCOSTAMOUNT-TMP.FDIFFCOSTAMOUNT)*100/TMP.FDIFFCOSTAMOUNT, 2) END AS FDIFFRATE,");
            insertSql.AppendFormat(" TMP.FQTYDIGITS, \n");
            // Price digits come from the report's own PriceDigits setting, not from the temp
            // table.
            insertSql.AppendFormat("  {0} as  FPRICEDIGITS, \n", this.PriceDigits);
            insertSql.AppendFormat(" TMP.FAMOUNTDIGITS, \n"); // 前一个是单价小数位数，这是金额的小数位数。
            insertSql.AppendFormat(" TMP.FEXPTYPE, \n");
            insertSql.AppendFormat(" TMP.FLINEDATATYPE, \n");
            // Every row starts unmarked. The FilterString step below sets it to 1 on matching rows
            // and deletes products that have no marked row.
            insertSql.AppendFormat(" 0 as   FNEEDSHOWDATA, \n");
            // FEXPTYPE is CHAR(1), so the enum values are compared as quoted text. Any other code
            // maps to the last, blank branch.
            insertSql.AppendFormat(" CASE TMP.FEXPTYPE WHEN '{0}' THEN N'{1}' WHEN '{2}' THEN N'{3}' WHEN '{4}' THEN N'{5}' ELSE N'{6}' END " +
                                   "AS FEXPTYPENAME ,", (int)ProductCostType.ProductCostType_Material, directMaterialStr,
                                                             (int)ProductCostType.ProductCostType_Customer, sharedMaterialStr,
                                                             (int)ProductCostType.ProductCostType_Expense, expenseStr, ' ');
            //序列号排序处理   升序（产品编码，成本项目编码，费用类型，物料编码，行内容类型，费用项目编码）
            insertSql.AppendFormat(" {0} ", string.Format(KSQL_SEQ, "TMP.FPRODUCTID ASC,TMP.FCOSTITEMID_FNUMBER,TMP.FEXPTYPE ASC,TMP.FMATERIALID ASC,TMP.FLINEDATATYPE DESC,TMP.FEXPENSEITEMID_FNUMBER"));
            // SELECT INTO creates the report table from this result, so rptTableName must not
            // already exist.
            insertSql.AppendFormat(" into {0} ", rptTableName);

            // Row ordering is produced through KSQL_SEQ using the sort key above. Within one
            // product, cost item and material, FLINEDATATYPE DESC puts lines with higher type
            // values first.
            insertSql.AppendFormat(" FROM {0} TMP \n", tempTable);
            // The inner join drops any temp row whose product id has no material record. The left
            // joins below only add names, in the report's LCID.
            insertSql.AppendFormat(" INNER JOIN T_BD_MATERIAL PMAT ON PMAT.FMATERIALID=TMP.FPRODUCTID \n");
            insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L PMATL ON PMAT.FMATERIALID=PMATL.FMATERIALID AND PMATL.FLOCALEID={0} \n", this.LCID);
            insertSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L UNIT_L on TMP.FBASICUNITID=UNIT_L.FUNITID AND UNIT_L.FLOCALEID={0} \n", this.LCID);
            insertSql.AppendFormat(" LEFT JOIN T_HS_COSTITEM_L COSTL ON TMP.FCOSTITEMID=COSTL.FCOSTITEMID AND COSTL.FLOCALEID={0} \n", this.LCID);
            insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL MMAT ON MMAT.FMATERIALID=TMP.FMATERIALID \n");
            insertSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L MMATL ON MMAT.FMATERIALID=MMATL.FMATERIALID AND MMATL.FLOCALEID={0} \n", this.LCID);
            insertSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE EXP ON EXP.FEXPID=TMP.FEXPENSEITEMID \n");
            insertSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE_L EXPL ON EXP.FEXPID=EXPL.FEXPID AND EXPL.FLOCALEID={0} \n", this.LCID);

            // Rows with line type 0 are never shown, and neither are rows whose current and
            // comparison cost amounts are both zero.
            insertSql.AppendFormat(" WHERE TMP.FLINEDATATYPE <> 0   and (TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0)  ");
            // Cost item lines stay in Forward mode. In Reverse mode they stay only when materials
            // are shown. In every other case they are removed.
            if (this.FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.Forward)
            {
                if (this.FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.Reverse || !this.FilterCondition.IsShowMaterial)
                    insertSql.AppendFormat(" AND TMP.FLINEDATATYPE <> {0} ", (int)CBReportLineType.LineType_CostItem);
            }
            // 需要显示物料
            if (!this.FilterCondition.IsShowMaterial)
                insertSql.AppendFormat(" AND TMP.FLINEDATATYPE <> {0} ", (int)CBReportLineType.LineType_Material);

            // Expense item lines are removed unless expense detail is requested or the mode is
            // Reverse.
            if (!this.FilterCondition.IsShowDetailByExpense)
            {
                if (this.FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.Reverse)
                    insertSql.AppendFormat(" AND TMP.FLINEDATATYPE <> {0} ", (int)CBReportLineType.LineType_ExpenseItem);
            }

            // The product number range is inclusive and compares text. Each bound is applied only
            // when it is given, and quotes are doubled by EscapeSqlText.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.StartProductNumber))
            {
                insertSql.AppendFormat(" AND PMAT.FNUMBER>='{0}' \n", EscapeSqlText(this.FilterCondition.StartProductNumber));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.EndProductNumber))
            {
                insertSql.AppendFormat(" AND PMAT.FNUMBER<='{0}' \n", EscapeSqlText(this.FilterCondition.EndProductNumber));
            }

            // The report table has to exist before the filtering step below, which works on
            // rptTableName.
            FINDBUtils.ExecuteWithTime(this.Context, insertSql.ToString(), null);

            //过滤字段 过滤掉不符合条件的产品的数据行
            GetCostItemOrExpenseItemFilter(this.Context, rptTableName);

            // FilterStr不为空则需要过滤产品
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.FilterString))
            {
                // The user filter works at product level. Matching rows are marked first, then
                // every unmarked row of a product without any marked row is deleted. If any one
                // line of product A matches, all of A's lines stay.
                insertSql.Clear();
                insertSql.AppendFormat(" update {0} set FNEEDSHOWDATA=1  where  {1} ", rptTableName, this.FilterCondition.FilterString);
                DBUtils.Execute(this.Context, insertSql.ToString());

                insertSql.Clear();
                insertSql.AppendFormat(" delete from {0} where FNEEDSHOWDATA=0 and fproductid not in (select fproductid from {0} where FNEEDSHOWDATA=1 group by fproductid) ", rptTableName);
                DBUtils.Execute(this.Context, insertSql.ToString());

                // After the deletion the remaining FIDENTITYID values can have gaps. This merge
                // renumbers them 1..n in their current order and blanks the product text again on
                // non-product lines.
                insertSql.Clear();
                #region 修改产品编码的序列号
                // 产品编码的序列号必须是连续的，因此重新生成连续的序号
                insertSql.AppendFormat(" merge into {0} T0 using (  ", rptTableName);
                insertSql.AppendFormat(" SELECT FIDENTITYID, ");
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FPRODUCTID_FNUMBER   ELSE N' ' END AS  FPRODUCTID_FNUMBER, ", (int)CBReportLineType.LineType_Product);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FPRODUCTID_FNAME     ELSE N' ' END AS  FPRODUCTID_FNAME ,", (int)CBReportLineType.LineType_Product);
                insertSql.AppendFormat(" CASE WHEN FLINEDATATYPE={0} THEN  FSPECIFICATION       ELSE N' ' END AS  FSPECIFICATION ,", (int)CBReportLineType.LineType_Product);

                // ROW_NUMBER over the old FIDENTITYID keeps the existing order. For example,
                // surviving ids 1, 2, 5, 6 become 1, 2, 3, 4.
                insertSql.AppendFormat(" ROW_NUMBER() OVER( ORDER BY FIDENTITYID ASC ) as FIDENTITYID1 ");
                insertSql.AppendFormat(" from {0} ", rptTableName);
                // The join condition matches everything. The WHERE clause on the old FIDENTITYID
                // is what pairs each row with its own renumbered copy.
                insertSql.AppendFormat(" ) T1 on (1=1) ");

                insertSql.AppendFormat(" when matched then update set  ");
                insertSql.AppendFormat(" T0.FIDENTITYID=T1.FIDENTITYID1,  ");
                insertSql.AppendFormat("T0.FPRODUCTID_FNUMBER=T1.FPRODUCTID_FNUMBER, ");
                insertSql.AppendFormat("T0.FPRODUCTID_FNAME=T1.FPRODUCTID_FNAME, ");
                insertSql.AppendFormat("T0.FSPECIFICATION=T1.FSPECIFICATION ");
                insertSql.AppendFormat(" where  T0.FIDENTITYID=T1.FIDENTITYID  ");
                #endregion

                DBUtils.Execute(this.Context, insertSql.ToString());
            }
        }

        /// <summary>
        /// 将文本值中的单引号转义，用于拼入SQL字符串常量
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            // Null becomes an empty string. Otherwise each single quote is doubled, so a value
            // such as O'Neil is written as O''Neil inside a quoted SQL literal.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 创建临时表（单据临时表）
        /// </summary>
        /// <returns></returns>
        private string CreateBillTempTable()
        {
            // 还原只取计算表，不用再添加列FISCURPERIOD
            StringBuilder tableBuilder = new StringBuilder();
            // Returns only the parenthesized column list. Every column is NOT NULL with a default,
            // so inserts that name only some columns, such as InsertSelectSql's list, leave the
            // rest at 0 or a blank.
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FBASICUNITID           INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCOSTITEMID            INT                  NOT NULL    DEFAULT 0,");
            // The number columns default to a single space rather than NULL. TurnDataInToRptTable
            // sorts on them and fills the expense number with a space when there is no match.
            tableBuilder.AppendLine("FCOSTITEMID_FNUMBER    VARCHAR(255)         NOT NULL    DEFAULT ' ',");
            tableBuilder.AppendLine("FMATERIALID            INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FEXPENSEITEMID         INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FEXPENSEITEMID_FNUMBER    VARCHAR(255)         NOT NULL    DEFAULT ' ',");
            tableBuilder.AppendLine("FCURRUSEDHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRPRICE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRCOSTAMOUNT        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRCOMPLETEQTY        DECIMAL(28,10)       NOT NULL   DEFAULT 0,");
            tableBuilder.AppendLine("FCURRAMOUNT        DECIMAL(28,10)       NOT NULL   DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFUSEDHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFPRICE             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFCOSTAMOUNT        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFCOMPLETEQTY        DECIMAL(28,10)       NOT NULL   DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFAMOUNT        DECIMAL(28,10)       NOT NULL   DEFAULT 0,");
            tableBuilder.AppendLine("FQUANTITYDIFF          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FPRICEDIFF             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FTOTALDIFFAMOUNT       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FQTYDIGITS             INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FPRICEDIGITS           INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FAMOUNTDIGITS          INT                  NOT NULL    DEFAULT 0,");
            // The expense type is stored as one character. TurnDataInToRptTable compares it with
            // quoted enum values.
            tableBuilder.AppendLine("FEXPTYPE               CHAR(1)              NOT NULL    DEFAULT '0',");
            tableBuilder.AppendLine("FLINEDATATYPE          INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FNeedRestore           INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FNeedRestoreFromCalData INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FMergeType             INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FSELECTTYPE            INT                  NOT NULL    DEFAULT 0,");
            // FIDENTITYID is the last column. It is saved and reloaded through InsertSelectSql
            // along with the other data columns.
            tableBuilder.AppendLine("FIDENTITYID            INT                  NOT NULL    DEFAULT 0");
            tableBuilder.AppendLine(")");

            return tableBuilder.ToString();
        }

        /// <summary>
        /// 当前与差异时段工时表
        /// </summary>
        /// <returns></returns>
        private string CreateCurrDiffWorkHour()
        {
            // Column list for the current and comparison hours table. FISCURPERIOD defaults to 1,
            // so rows inserted without it count as current-range rows.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCOMPLETEHOUR          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCOMPLETEQTY           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FISCURPERIOD           INT                  NOT NULL    DEFAULT 1");
            tableBuilder.AppendLine(")");
            return tableBuilder.ToString();
        }

        /// <summary>
        /// 物料消耗数量表
        /// </summary>
        /// <returns></returns>
        private string CreateMaterialUsed()
        {
            // Column list for the material consumption table, holding current and comparison
            // quantities per product and material, with cost item, expense item and a level.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FPRODUCTID             INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FMATERIALID            INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFCOMPLETEQTY       DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FEXPTYPE               CHAR(1)              NOT NULL    DEFAULT '0',");
            tableBuilder.AppendLine("FCOSTITEMID            INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FEXPENSESITEMID        INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FLevel                 INT                  NOT NULL    DEFAULT 0");
            tableBuilder.AppendLine(")");
            return tableBuilder.ToString();
        }

        /// <summary>
        /// 创建产品组表
        /// </summary>
        /// <returns></returns>
        private string CreateProductGroupTable()
        {
            // Column list for the per-product table of current and comparison hours and cost
            // amounts, with a check value column.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FPRODUCTID               INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRUSEDHOUR            DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCURRCOSTAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFUSEDHOUR            DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FDIFFCOSTAMOUNT          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FCHECKVALUE              DECIMAL(28,10)       NOT NULL    DEFAULT 0");
            tableBuilder.AppendLine(")");
            return tableBuilder.ToString();
        }

        /// <summary>
        /// 插入临时表数据到方案表中
        /// </summary>
        private void InsertTempDateIntoSechmeTable(string strTempTable, bool isTrue, int[] schemFId)
        {
            // 只用两条语句就处理完（单据临时表中的数据插入时转成方案表）
            StringBuilder insertSql = new StringBuilder();
            // Collects two statements, the entry rows and then the head row, so that they run as
            // one batch.
            List<string> strSql = new List<string>();
            // The creation time comes from the system time service for this context, not from the
            // local clock, and is converted to the database date format for FCREATETIME.
            DateTime dateTime = new TimeService().GetSystemDateTime(this.Context);

            // CurrDiffYearPrieod is split on commas and must give at least eight parts. Parts 0 to
            // 3 fill the current start and end year and period, and parts 4 to 7 fill the
            // comparison ones, in that order.
            string[] currAndDiffYearAndPeriod = this.FilterCondition.CurrDiffYearPrieod.ToString().Split(',');

            // InsertSelectSql returns only the INSERT column list and SELECT list, so the FROM
            // clause is appended here.
            insertSql.AppendFormat(InsertSelectSql(strTempTable, isTrue, schemFId));
            insertSql.AppendFormat(" from {0} ", strTempTable);

            strSql.Add(insertSql.ToString());

            insertSql.Clear();
            insertSql.AppendFormat("INSERT /*+append*/ INTO {0} (FYear,FPeriod,FEndYear,FEndPeriod,FDiffYear,FDiffPeriod,FDiffEndYear,FDiffEndPeriod,FID,FSCHEMA,FCREATOR,FCREATETIME," +
                                   "FCURRDIFFYEARPRIEOD,FACCTSYSTEMID,FACCTORGID,FACCTPOLICYID) VALUES ( ", this.SaveDiffDataHeadTable);
            insertSql.AppendFormat(" {0},{1},{2},{3}, ", currAndDiffYearAndPeriod[0], currAndDiffYearAndPeriod[1], currAndDiffYearAndPeriod[2], currAndDiffYearAndPeriod[3]);
            insertSql.AppendFormat(" {0},{1},{2},{3}, ", currAndDiffYearAndPeriod[4], currAndDiffYearAndPeriod[5], currAndDiffYearAndPeriod[6], currAndDiffYearAndPeriod[7]);
            insertSql.AppendFormat("{0},'{1}',{2},{3}, ", schemFId[0], EscapeSqlText(this.FilterCondition.SchemeName), this.Context.UserId, CBAppCommFunction.ConvertDate(this.Context, dateTime));
            insertSql.AppendFormat("'{0}',{1},{2},{3} )", EscapeSqlText(this.FilterCondition.CurrDiffYearPrieod), this.FilterCondition.AcntSystemId, this.FilterCondition.AcntOrgId, this.FilterCondition.AcntPolicyId);

            strSql.Add(insertSql.ToString());

            // RequiresNew runs both inserts in their own transaction, so entry rows and their head
            // row are committed together or not at all.
            using (KDTransactionScope tranAction = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                FINDBUtils.ExecuteBatchWithTime(this.Context, strSql, strSql.Count);
                tranAction.Complete();
            }
        }

        /// <summary>
        /// 从方案表中的数据插入到临时表中（为报表赋值）
        /// </summary>
        private void InsertTempDateFromSechmeTable(string strTempTable, bool isTrue)
        {
            // schemFId is read only when isTrue is true, so this empty array relies on the caller
            // passing false here.
            int[] schemFId = new int[] { };
            // Entry rows are read through their head row, filtered by the escaped scheme name and
            // the exact period string used when saving.
            var insertSql = string.Format("{0} FROM {1} PROENTRY INNER JOIN {2} PRO ON PRO.FID=PROENTRY.FID WHERE PRO.FSCHEMA='{3}' AND PRO.FCURRDIFFYEARPRIEOD='{4}' ",
                                            InsertSelectSql(strTempTable, isTrue, schemFId)   // 如果isTrue 那么是临时表的数据插入方案表，否则是方案表数据插入临时表
                                            , this.SaveDiffDataEntryTable, this.SaveDiffDataHeadTable, EscapeSqlText(this.FilterCondition.SchemeName), EscapeSqlText(this.FilterCondition.CurrDiffYearPrieod));

            DBUtils.Execute(this.Context, insertSql.ToString());
        }

        /// <summary>
        /// 插入方案表或临时表的SELECT语句
        /// </summary>
        /// <param name="isTrue">true为临时表出 方案表进 false为方案表出 临时表进</param>
        private string InsertSelectSql(string strTemptable, bool isTrue, int[] schemFId)
        {
            StringBuilder insertSql = new StringBuilder();
            // The target is the scheme entry table when isTrue is true and the temp table
            // otherwise. No FROM clause is added, so every caller appends its own source.
            insertSql.AppendFormat("INSERT /*+append*/ INTO {0} ( ", isTrue ? this.SaveDiffDataEntryTable : strTemptable);
            // Only the scheme entry table takes FID. The leading select value schemFId[0] below
            // lines up with it, so both conditions must stay tied to the same isTrue.
            insertSql.AppendFormat(" {0} FPRODUCTID,FBASICUNITID,FCOSTITEMID,FMATERIALID,FEXPENSEITEMID,", isTrue ? "FID," : " ");
            insertSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FDIFFUSEDHOUR,FDIFFPRICE, ");
            insertSql.AppendFormat(" FDIFFCOSTAMOUNT,FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT,FQTYDIGITS,");
            insertSql.AppendFormat("  FCURRCOMPLETEQTY, FDIFFCOMPLETEQTY ,FCURRAMOUNT,FDIFFAMOUNT,");
            insertSql.AppendFormat(" FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FNeedRestore,FMergeType,FIDENTITYID");
            insertSql.AppendFormat(" ) SELECT ");
            if (isTrue)
            {
                // 方案分录表需要写入方案内码
                insertSql.AppendFormat(" {0},", schemFId[0]);
            }
            // This select list must match the insert list above column for column. Columns left
            // out of both, such as FCOSTITEMID_FNUMBER or FSELECTTYPE, take their table defaults
            // when data is reloaded into a temp table.
            insertSql.AppendFormat(" FPRODUCTID,FBASICUNITID,FCOSTITEMID,FMATERIALID,FEXPENSEITEMID,");
            insertSql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT,FDIFFUSEDHOUR,FDIFFPRICE, ");
            insertSql.AppendFormat(" FDIFFCOSTAMOUNT,FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT,FQTYDIGITS,");
            insertSql.AppendFormat("  FCURRCOMPLETEQTY, FDIFFCOMPLETEQTY,FCURRAMOUNT,FDIFFAMOUNT,");
            insertSql.AppendFormat(" FPRICEDIGITS,FAMOUNTDIGITS,FEXPTYPE,FLINEDATATYPE,FNeedRestore,FMergeType,FIDENTITYID");

            return insertSql.ToString();
        }

        /// <summary>
        /// 创建产品导致多个成本中心的表
        /// </summary>
        private string CreateCostCenterProductTable()
        {
            // Column list for the pairs of cost center and product.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FCOSTCENTERID            INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FPRODUCTID               INT                  NOT NULL    DEFAULT 0 ");
            tableBuilder.AppendLine(")");

            return tableBuilder.ToString();
        }

        /// <summary>
        /// 需要还原的产品数据集
        /// </summary>
        private string CreateRetstorProductTable()
        {
            // Column list of the product ids to be restored.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FPRODUCTID               INT                  NOT NULL    DEFAULT 0 ");
            tableBuilder.AppendLine(")");

            return tableBuilder.ToString();
        }

        /// <summary>
        /// 每个产品 产生的 成本中心可能不同，这里就是建立这种关系
        /// </summary>
        private string CreateCCProductRecurTable()
        {
            // Column list linking a cost center, a product and a material, since one product's
            // cost can come from different cost centers.
            StringBuilder tableBuilder = new StringBuilder();
            tableBuilder.AppendLine("(");
            tableBuilder.AppendLine("FCOSTCENTERID            INT                  NOT NULL    DEFAULT 0,");
            tableBuilder.AppendLine("FPRODUCTID               INT                  NOT NULL    DEFAULT 0, ");
            tableBuilder.AppendLine("FMATERIALID              INT                  NOT NULL    DEFAULT 0 ");
            tableBuilder.AppendLine(")");

            return tableBuilder.ToString();
        }

        /// <summary>
        /// 获取截止会计Id
        /// </summary>
        /// <param name="acctgs"></param>
        /// <param name="isDiff"></param>
        /// <returns></returns>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs, bool isDiff)
        {
            // Returns the accounting id of the closing period. It uses the comparison end year and
            // period when isDiff is true, and the current ones otherwise.
            long retValue = 0;

            int endYear = isDiff ? FilterCondition.DiffEndYear : FilterCondition.EndYear;
            int endPeriod = isDiff ? FilterCondition.DiffEndPeriod : FilterCondition.EndPeriod;

            // 存在year，period的自然周期
            if (acctgs.Any(r => r.Year == endYear && r.Period == endPeriod))
            {
                // This runs only after Any has found a matching period, so FirstOrDefault does not
                // return null here.
                retValue = acctgs.Where(r => r.Year == endYear && r.Period == endPeriod).FirstOrDefault().AcctgId;
            }
            else
            {
                // When no period matches, the last entry is taken as the latest one, so acctgs is
                // expected in ascending year and period order. An empty array returns 0.
                Hs_OutAcctgTable maxAcctg = acctgs.LastOrDefault();
                if (maxAcctg == null)
                    return 0;
                // The latest id is used only when the requested end lies after it. For example,
                // with a latest period of 2 in the same year, a requested end period of 5 returns
                // that id, while a requested end before it returns 0.
                if ((endYear > maxAcctg.Year) || ((endYear == maxAcctg.Year) && (endPeriod > maxAcctg.Period)))
                    retValue = maxAcctg.AcctgId;
            }

            return retValue;
        }
    }
}
