/*
 * Builds a purchase detail report from a traced stock-movement table. The source bills are
 * purchase receipts, purchase returns, direct transfers in and out, and property conversions.
 * BuildReportData creates a session temp table, fills it with InsertSeqRows, and enriches the rows
 * with one MERGE per bill type. TransferTempTable then copies the rows into the report table with
 * a sort order and the user's filter, and converts quantities into the stock, secondary and price
 * units. When chxExpense is on, each movement gets a total row (FISTOTAL = 1) followed by one row
 * per expense item. GetSummaryColumnInfo reads chxExpense and hasExpense to choose which rows are
 * totalled, and resets hasExpense afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 采购明细表
    /// </summary>
    [Description("采购明细表")]
    public class HSPurchaseReport : AbstractOutInStockRpt
    {
        /// <summary>
        /// 是否供应商共享
        /// </summary>
        private bool isSupShare { get; set; }

        /// <summary>
        /// 设置特殊小数位的字段
        /// </summary>
        protected override void SetDecimalPrecision()
        {
            // The base call keeps the inherited precision rules before two pairs are added.
            // InsertSeqRows fills FPRICEDIGITS with UserPriceDigit and FAmountDigits with
            // UserAmountDigit, so the price-unit price follows the user price digits and the
            // price-unit quantity follows the amount digits.
            base.SetDecimalPrecision();

            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField("FPRICEDIGITS", "FPriceUnitQtyPrice"));//单价精度
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField("FAmountDigits", "FPRICEUNITQTY"));//价格单位数量精度
        }

        /// <summary>
        /// 生成单据类型列表
        /// </summary>
        /// <param name="filter">参数过滤条件</param>
        /// <returns>单据类型列表</returns>
        protected override List<String> BuildFormIds(IRptParams filter)
        {
            // When the base list already holds form ids, it is returned unchanged. The five
            // purchase-related forms are added only when the base list is empty.
            List<String> formidList = base.BuildFormIds(filter);

            //原始取数处理
            if(!ListUtils.IsEmpty(formidList))
            {
                return formidList;
            }

            //复写报表查询的单据列表
            formidList.Add("STK_InStock");
            formidList.Add("PUR_MRB");
            formidList.Add("STK_TRANSFERIN");
            formidList.Add("STK_TRANSFEROUT");
            formidList.Add("PUR_PropertyConvert");
            return formidList;
        }

        /// <summary>
        /// 获取合计列信息
        /// </summary>
        /// <param name="filter">过滤窗口返回值</param>
        /// <returns>合计列列表</returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            //处理总单的记录
            if (this.chxExpense
                && !this.hasExpense)
            {
                // In expense mode, and only while hasExpense is false, the summary counts only the
                // total rows (FISTOTAL = 1), so expense rows are not added twice. In every other
                // case it counts rows with FISTOTAL = 0. Without expenses every row has 0, because
                // the column is left to its default of 0.
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // hasExpense is cleared on every call, so the choice made above and in BuildReportData
            // holds only until the next summary request.
            this.hasExpense = false;
            // FPRICE is listed as an average, but GetSummaryColumsSQL appends its own FPRICE
            // expression built from the amount and quantity totals.
            return new List<SummaryField>()
            {
                new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPriceUnitQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.AVERAGE),
            };
        }

        /// <summary>
        /// 获取合计列SQL
        /// </summary>
        /// <param name="summaryFields">计算合计列字段</param>
        /// <returns>返回合计列SQL</returns>
        protected override String GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder sb = new StringBuilder();
            // Computes a weighted price rather than the mean of the row prices. For example,
            // amounts 100 and 50 over quantities 4 and 1 give 150 / 5 = 30, where a plain average
            // of the prices 25 and 50 would give 37.5. The result is rounded to UserPriceDigit,
            // and a zero quantity total yields 0 instead of a division by zero.
            sb.AppendFormat(@" ,case Sum(FQty)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FQty),{0})    end as FPRICE ", this.UserPriceDigit);
            return base.GetSummaryColumsSQL(summaryFields) + sb.ToString();
        }

        /// <summary>
        /// 生成报表数据
        /// </summary>
        /// <param name="seqTableName">追溯表表名</param>
        /// <param name="filter">参数过滤条件</param>
        /// <param name="tableName">临时报表表名</param>
        protected override void BuildReportData(String seqTableName, IRptParams filter, String tableName)
        {
            // Base processing runs first; every step below reads seqTableName and ends by writing
            // tableName.
            base.BuildReportData(seqTableName, filter, tableName);

            // This must be set before InsertSeqRows, which calls BuildBusinessField, and before
            // UpdatestkTransferin. When suppliers are shared, both drop the use-organisation
            // condition from their supplier joins.
            this.isSupShare = CommonFunction.IsBaseDataShare(this.Context, "BD_Supplier");

            String fieldsForTempTable = BuildTempTableFields();
            // The returned physical name is used by every later step and dropped at the end. Its
            // columns come from BuildTempTableFields, and several of them are filled only by the
            // later MERGE updates.
            String purchaseTable = AppServiceContext.DBService.CreateSessionTemplateTable(this.Context, "TM_HS_PURCHASEDETAIL", fieldsForTempTable);

            // The index on FMATERIALID supports the unit conversions and joins that match on
            // material.
            this.CreateIndexForTempTable("IDX_TM_HS_PURCHASE_MATID", purchaseTable, "FMATERIALID");

            // Expense mode: total rows are inserted first (isSum = true, amount taken from
            // T0.FAMOUNT, FISTOTAL = 1) and enriched by the MERGE updates. The expense rows
            // (FISTOTAL = 0, amount taken from the accounting amount of each expense) are inserted
            // after the updates. CleanExpQtyPrice then zeroes their quantities and prices.
            if (this.chxExpense
                && !hasExpense)
            {
                //先处理总额的数据
                InsertSeqRows(seqTableName, filter, purchaseTable, true);
                //更新其他字段
                UpdateOtherFields(purchaseTable, filter);
                // These inherited steps run while the temp table holds only total rows, before the
                // expense rows are inserted.
                UpdateFlexItem(purchaseTable);
                UpdateVoucherVchGroupNo(filter, purchaseTable);
                InsertSeqRows(seqTableName, filter, purchaseTable, false);
                CleanExpQtyPrice(purchaseTable);
            }
            else
            {
                // Without the expense split, rows are inserted once. They are enriched only while
                // hasExpense is false.
                InsertSeqRows(seqTableName, filter, purchaseTable, false);

                if (!hasExpense)
                {
                    UpdateOtherFields(purchaseTable, filter);
                    UpdateFlexItem(purchaseTable);
                    UpdateVoucherVchGroupNo(filter, purchaseTable);
                }
            }

            // The copy into the report table, with unit conversion, must come after all
            // enrichment, because it selects the columns the MERGE updates filled.
            TransferTempTable(purchaseTable, filter, tableName);

            // The session table is dropped only on this path; it holds nothing the report table
            // still needs.
            AppServiceContext.DBService.DropSessionTemplateTable(this.Context, purchaseTable);
        }

        private void TransferTempTable(String tempTable, IRptParams filter, String tableName)
        {
            // Sorts by date, bill, material and entry sequence. FISTOTAL desc places each total
            // row (1) before its expense rows (0), and those rows are then ordered by expense
            // number. The string is substituted into the inherited KSQL_SEQ format to produce the
            // sequence column.
            String order = String.Format(@" U0.FBillDate asc,U0.FBILLNO asc, U0.FMaterialNumber asc  ,U0.FBillSeq asc,U0.FISTOTAL desc {0}"
                , this.chxExpense ? " ,U0.FExpenseID asc" : "");

            StringBuilder sb = new StringBuilder();
            // SELECT ... INTO creates tableName from the temp rows, so the column list from
            // BuildSelectFields becomes the report table's layout.
            sb.AppendFormat(" SELECT {0} {1} INTO {2} ",
                            this.BuildSelectFields(),
                            String.Format(KSQL_SEQ, order), tableName);
            sb.AppendFormat(" FROM {0} U0 ", tempTable);
            // The unit joins supply the name and precision of the price unit, which the temp table
            // stores only as an id.
            sb.AppendLine(" LEFT JOIN T_BD_UNIT TU ON TU.FUNITID = U0.FPRICEUNITID ");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TUL ON TUL.FUNITID = U0.FPRICEUNITID AND TUL.FLOCALEID = {0} ", this.Context.UserLocale.LCID);

            // The filter window's expression becomes the WHERE clause; a blank or whitespace-only
            // filter copies every row.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                // The auxiliary-property table is joined only when the filter text refers to
                // FAuxPropID (IndexOf greater than zero) and the helper returns a non-empty table
                // name.
                if (filter.FilterParameter.FilterString.IndexOf("FAuxPropID") > 0)
                {
                    string tempAuxTable = HSRptCommonfunction.GetTempAuxTableName(this.Context, tempTable, "FAuxPropId", "FASSIPROPID");
                    if (!tempAuxTable.IsNullOrEmpty())
                    {
                        sb.AppendFormat("  LEFT JOIN {0} AUX  ON U0.FAUXPROPID=AUX.FASSIPROPID  ", tempAuxTable);
                    }
                }


                // The filter's $$FAuxPropID placeholder is replaced by the FASSIPROPID column of
                // the AUX join. FCreateDate is prefixed with U0 so it refers to the temp table's
                // column.
                sb.AppendFormat(" WHERE {0} ",
                                filter.FilterParameter.FilterString.Replace("$$FAuxPropID",
                                                                            "FASSIPROPID")
                                      .Replace("FCreateDate", "U0.FCreateDate"));
            }
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
            //单位换算
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FStockUnitId", "FQty", "FStockQty", "FStockPrice", "FMATERIALID");
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FSecStockUnitId", "FQty", "FSecStockQty", "FSecStockPrice", "FMATERIALID");
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FPRICEUNITID", "FQty", "FPRICEUNITQTY", "FPRICEUNITQTYPRICE", "FMATERIALID");
        }

        /// <summary>
        /// Each MERGE matches on entry id, bill id and bill number together. Rows of other bill
        /// types find no partner in that bill's tables and stay unchanged, so the call order only
        /// affects rows that two sources could both match.
        /// </summary>
        private void UpdateOtherFields(String purchaseTable, IRptParams filter)
        {
            //采购入库单
            UpdateSTKInStock(purchaseTable, filter);
            //采购退货单
            UpdatePURMRB(purchaseTable, filter);
            //直接调拨入库单
            UpdatestkTransferin(purchaseTable, filter);
            //直接调拨出库单
            UpdatestkTransferout(purchaseTable, filter);
            //属性转换单
            UpdatePURPropertyConvert(purchaseTable, filter);
        }

        /// <summary>
        /// 属性转换单
        /// </summary>
        /// <param name="purchaseTable"></param>
        /// <param name="filter"></param>
        private void UpdatePURPropertyConvert(String purchaseTable, IRptParams filter)
        {
            // Property-conversion rows get a fixed gift flag of '0' and a blank note. Their stock
            // quantity comes from the base-unit quantity, and the price unit and its quantity come
            // straight from the entry. A unit that is missing gives a precision of 10.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} U0 USING", purchaseTable);
            sb.AppendLine(@"(SELECT B.FENTRYID,A.FID,A.FBILLNO,'0' FGIVEAWAY,B.FBASEUNITQTY, B.FPRICEUNITQTY,");
            sb.AppendLine(" B.FAUXUNITID as FSecStockUnitId, ISNULL(H.FNAME,' ') AS FSTOCKSTATUS,' ' FNOTE,ISNULL(D.FNAME,' ') AS FSTOCKUNITNAME,B.FUNITID AS FStockUnitId,B.FPRICEUNITID,ISNULL(F.FNAME,' ') AS FSECSTOCKUNITNAME,");
            sb.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION,");
            sb.AppendLine(" B.FAUXUNITQTY AS FSECSTOCKQTY FROM T_PUR_PROPERTYCONVERT A ");
            sb.AppendLine(" INNER JOIN T_PUR_PROPERTYENTRY B ON B.FID=A.FID ");
            sb.AppendFormat(" LEFT JOIN   T_BD_UNIT_L D ON D.FUNITID=B.FUNITID  AND D.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN   T_BD_UNIT_L F ON F.FUNITID=B.FAUXUNITID AND F.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FAUXUNITID  ");
            sb.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            // A gift flag of '1' becomes the localized Yes text; any other value, including the
            // constant '0' used by the transfer and conversion sources, becomes No.
            sb.AppendFormat(" U0.FGIVEAWAY=CASE U1.FGIVEAWAY WHEN '1' THEN '{0}' ELSE '{1}' END ,", this.Yes, this.No);
            sb.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            sb.AppendLine(" U0.FSTOCKQTY=U1.FBASEUNITQTY,");
            sb.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            sb.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            sb.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            sb.AppendLine(" U0.FSTOCKSTATUS=U1.FSTOCKSTATUS,");
            sb.AppendLine(" U0.FMEMO=U1.FNOTE,");
            sb.AppendLine(" U0.FSTOCKUNITNAME=U1.FSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKUNITNAME=U1.FSECSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKQTY=U1.FSECSTOCKQTY,");
            sb.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION ");
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
        }
        /// <summary>
        /// Transfer-out quantities are negated (-1 *) so they reduce purchase totals. The price
        /// unit and its quantity are set to 0, and the stock status shown is the source status.
        /// </summary>
        private void UpdatestkTransferout(String purchaseTable, IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} U0 USING", purchaseTable);
            // An entry with quantity 5 and secondary quantity 2 is stored as -5 and -2.
            sb.AppendLine(@"(    SELECT B.FENTRYID,A.FID,A.FBILLNO,'0' FGIVEAWAY,-1*B.FQTY AS FSTOCKQTY,ISNULL(D.FNAME,' ') AS FSTOCKUNITNAME,B.FUNITID AS FStockUnitId,0 AS FPRICEUNITQTY,");
            sb.AppendLine(" B.FSECUNITID as FSecStockUnitId, ISNULL(H.FNAME,' ') AS FSTOCKSTATUS,ISNULL(B.FNOTE,' ') AS FNOTE,0 AS FPRICEUNITID,-1*B.FSECQTY AS FSECSTOCKQTY, ISNULL(F.FNAME,' ') AS FSECSTOCKUNITNAME,");
            sb.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            sb.AppendLine(" FROM T_STK_STKTRANSFEROUT A ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY B ON B.FID=A.FID");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID  AND D.FLOCALEID =  {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L F ON F.FUNITID=B.FSECUNITID AND F.FLOCALEID =  {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSRCSTOCKSTATUSID AND H.FLOCALEID= {0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");
            sb.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sb.AppendFormat(" U0.FGIVEAWAY=CASE U1.FGIVEAWAY WHEN '1' THEN '{0}' ELSE '{1}' END ,", this.Yes, this.No);
            sb.AppendLine(" U0.FSTOCKQTY=U1.FSTOCKQTY,");
            sb.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            sb.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            sb.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            sb.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            sb.AppendLine(" U0.FSTOCKSTATUS=U1.FSTOCKSTATUS,");
            sb.AppendLine(" U0.FMEMO=U1.FNOTE,");
            sb.AppendLine(" U0.FSTOCKUNITNAME=U1.FSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKUNITNAME=U1.FSECSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKQTY=U1.FSECSTOCKQTY,");
            sb.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION ");
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
        }
        /// <summary>
        /// Transfer-in rows keep positive quantities and show the destination stock status. A
        /// second MERGE then fills the supplier name.
        /// </summary>
        private void UpdatestkTransferin(String purchaseTable, IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} U0 USING", purchaseTable);
            sb.AppendLine(@"(  SELECT B.FENTRYID,A.FID,A.FBILLNO,'0' FGIVEAWAY,B.FQTY AS FSTOCKQTY,ISNULL(D.FNAME,' ') AS FSTOCKUNITNAME,B.FUNITID AS FStockUnitId,0 AS FPRICEUNITQTY,");
            sb.AppendLine(" B.FSECUNITID as FSecStockUnitId, ISNULL(H.FNAME,' ') AS FSTOCKSTATUS,ISNULL(B.FNOTE,' ') AS FNOTE,0 AS FPRICEUNITID,B.FSECQTY AS FSECSTOCKQTY ,ISNULL(F.FNAME,' ') AS FSECSTOCKUNITNAME,");
            sb.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            sb.AppendLine(" FROM T_STK_STKTRANSFERIN A ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY B ON B.FID=A.FID   ");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID  AND D.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L F ON F.FUNITID=B.FSECUNITID AND F.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FDESTSTOCKSTATUSID AND H.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");
            sb.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sb.AppendFormat(" U0.FGIVEAWAY=CASE U1.FGIVEAWAY WHEN '1' THEN '{0}' ELSE '{1}' END ,", this.Yes, this.No);
            sb.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            sb.AppendLine(" U0.FSTOCKQTY=U1.FSTOCKQTY,");
            sb.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            sb.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            sb.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            sb.AppendLine(" U0.FSTOCKSTATUS=U1.FSTOCKSTATUS,");
            sb.AppendLine(" U0.FMEMO=U1.FNOTE,");
            sb.AppendLine(" U0.FSTOCKUNITNAME=U1.FSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKUNITNAME=U1.FSECSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKQTY=U1.FSECSTOCKQTY,");
            sb.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION ");
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());

            // The builder is reused for the second statement, which looks up the supplier whose
            // corresponding organisation is the transfer's stock-out organisation.
            sb.Clear();
            sb.AppendFormat("   MERGE INTO {0} U0 USING(   ", purchaseTable);
            sb.AppendLine("  SELECT  DISTINCT   B.FENTRYID,A.FID,A.FBILLNO, ISNULL(SUP_L.fname,' ') as  FSUPPLIERName ");
            sb.AppendLine("  FROM T_STK_STKTRANSFERIN A ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY B ON B.FID=A.FID   ");
            // The inner join to the temp table restricts the lookup to transfer entries already in
            // the report.
            sb.AppendFormat(" inner join {0} t on (t.FBILLENTRYID=b.FENTRYID AND t.FBILLID=a.FID AND t.FBILLNO=a.FBILLNO )  ", purchaseTable);
            // Without supplier sharing, the supplier must also belong to the stock organisation;
            // with sharing, any supplier linked to the stock-out organisation matches.
            sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER SUP ON SUP.FCorrespondOrgId =a.FSTOCKOUTORGID {0}  ", this.isSupShare ? " " : " AND SUP.FUseOrgId=a.FSTOCKORGID");
            sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L SUP_L ON SUP_L.FSUPPLIERID=SUP.FSUPPLIERID AND SUP_L.FLOCALEID= {0} ", this.Context.UserLocale.LCID);

            // Only GENERAL transfers with a supplier whose FDOCUMENTSTATUS is 'C' are kept.
            // Because this condition tests the joined supplier, entries without one drop out, and
            // their rows keep the supplier name written by InsertSeqRows.
            sb.AppendLine("   where   A.ftransferdirect='GENERAL' AND SUP.FDOCUMENTSTATUS='C' ");

            sb.AppendLine("  ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO ) ");
            sb.AppendLine("  WHEN MATCHED THEN UPDATE SET ");
            sb.AppendLine("  U0.FSUPPLIERNAME= U1.FSUPPLIERName;");

            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// Purchase-return rows are negated like transfer-out rows. The price unit and its quantity
        /// come from the T_PUR_MRBENTRY_F finance entry, and the gift flag comes from the entry
        /// itself.
        /// </summary>
        private void UpdatePURMRB(String purchaseTable, IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} U0 USING", purchaseTable);
            sb.AppendLine(@"(SELECT B.FENTRYID,A.FID,A.FBILLNO,B.FGIVEAWAY,-1*B.FRMREALQTY AS FSTOCKQTY,-1*C.FPRICEUNITQTY AS FPRICEUNITQTY,");
            sb.AppendLine(" B.FAUXUNITID as FSecStockUnitId,ISNULL(H.FNAME,' ') AS FSTOCKSTATUS,ISNULL(B.FNOTE,' ') AS FNOTE,ISNULL(D.FNAME,' ') AS FSTOCKUNITNAME,B.FUNITID AS FStockUnitId,C.FPRICEUNITID,ISNULL(F.FNAME,' ') AS FSECSTOCKUNITNAME,");
            sb.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION,");
            sb.AppendLine(" -1*B.FAUXUNITQTY AS FSECSTOCKQTY FROM T_PUR_MRB A ");
            sb.AppendLine(" INNER JOIN T_PUR_MRBENTRY B ON B.FID=A.FID   INNER JOIN  T_PUR_MRBENTRY_F C ON C.FENTRYID=B.FENTRYID  ");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID  AND D.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L F ON F.FUNITID=B.FAUXUNITID AND F.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FAUXUNITID  ");
            sb.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sb.AppendFormat(" U0.FGIVEAWAY=CASE U1.FGIVEAWAY WHEN '1' THEN '{0}' ELSE '{1}' END ,", this.Yes, this.No);
            sb.AppendLine(" U0.FSTOCKQTY=U1.FSTOCKQTY,");
            sb.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            sb.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            sb.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            sb.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            sb.AppendLine(" U0.FSTOCKSTATUS=U1.FSTOCKSTATUS,");
            sb.AppendLine(" U0.FMEMO=U1.FNOTE,");
            sb.AppendLine(" U0.FSTOCKUNITNAME=U1.FSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKUNITNAME=U1.FSECSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKQTY=U1.FSECSTOCKQTY,");
            sb.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION ");
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// Purchase-receipt rows keep positive quantities (FREALQTY). The price unit data comes
        /// from T_STK_INSTOCKENTRY_F, and the gift flag from the entry.
        /// </summary>
        private void UpdateSTKInStock(String purchaseTable, IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" MERGE INTO {0} U0 USING", purchaseTable);
            sb.AppendLine(@"(SELECT B.FENTRYID,A.FID,A.FBILLNO,B.FGIVEAWAY,B.FREALQTY AS FSTOCKQTY,C.FPRICEUNITQTY,");
            sb.AppendLine(" B.FAUXUNITID as FSecStockUnitId,ISNULL(H.FNAME,' ') AS FSTOCKSTATUS,ISNULL(B.FNOTE,' ') as FNOTE,ISNULL(D.FNAME,' ') AS FSTOCKUNITNAME,B.FUNITID AS FStockUnitId,C.FPRICEUNITID,ISNULL(F.FNAME,' ') AS FSECSTOCKUNITNAME,");
            sb.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION,");
            sb.AppendLine(" B.FAUXUNITQTY AS FSECSTOCKQTY FROM T_STK_INSTOCK A ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY B ON B.FID=A.FID   INNER JOIN  T_STK_INSTOCKENTRY_F C ON C.FENTRYID=B.FENTRYID  ");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID  AND D.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L F ON F.FUNITID=B.FAUXUNITID AND F.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            sb.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FAUXUNITID  ");
            sb.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sb.AppendFormat(" U0.FGIVEAWAY=CASE U1.FGIVEAWAY WHEN '1' THEN '{0}' ELSE '{1}' END ,", this.Yes, this.No);
            sb.AppendLine(" U0.FSTOCKQTY=U1.FSTOCKQTY,");
            sb.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            sb.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            sb.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            sb.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            sb.AppendLine(" U0.FSTOCKSTATUS=U1.FSTOCKSTATUS,");
            sb.AppendLine(" U0.FMEMO=U1.FNOTE,");
            sb.AppendLine(" U0.FSTOCKUNITNAME=U1.FSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKUNITNAME=U1.FSECSTOCKUNITNAME,");
            sb.AppendLine(" U0.FSECSTOCKQTY=U1.FSECSTOCKQTY,");
            sb.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION ");
            AppServiceContext.DBService.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// isSum chooses between one total row per movement (true) and expense detail rows (false);
        /// it only changes anything while chxExpense is on. The same parameter list is filled by
        /// GetOthersInOutFilter and passed to the execution, so every placeholder in otherfilter
        /// has its value.
        /// </summary>
        private void InsertSeqRows(String seqTableName, IRptParams filter, String tempTable, bool isSum = false)
        {
            List<SqlParam> param = new List<SqlParam>();
            String otherfilter = this.GetOthersInOutFilter(filter, param, isSum);

            StringBuilder sb = new StringBuilder();

            // The INSERT is positional: the SELECT below must list its values in exactly the order
            // of GetInsertFields, including the three expense columns that appear in both only in
            // expense mode.
            sb.AppendFormat("INSERT INTO {0} {1}", tempTable, this.GetInsertFields());
            sb.AppendLine(" SELECT T0.FBILLDATE,T0.FCREATEDATE,");
            sb.AppendLine(" META.FNAME AS FBILLFORMNAME,");
            sb.AppendLine(" T0.FBILLFROMID AS FBILLFORMID,");
            sb.AppendLine(" T0.FBILLNO AS FBILLNO,");
            sb.AppendLine(" T0.FBILLSEQID AS FBILLSEQ,");
            sb.AppendLine(" T0.FBILLID AS FBILLID,");
            sb.AppendLine(" T0.FBILLENTRYID AS FBILLENTRYID,");
            sb.AppendLine(" T1.FMATERIALID,");
            sb.AppendLine(" T1.FNUMBER AS FMATERIALNUMBER,");
            sb.AppendLine(" ISNULL(T2.FNAME,' ') AS FMATERIALNAME,");
            sb.AppendLine(" ISNULL(T2.FSPECIFICATION,' ') AS FSPECIFICATION,");
            sb.AppendLine(" ISNULL(T1G.FNAME,' ') AS FMATERIALGROUP,");
            sb.AppendLine(" ISNULL(T1C.FNAME,' ') AS FCATEGORYID,");

            sb.AppendLine(" T0.FBASEUNITID AS FUNITID,");
            sb.AppendLine(" ISNULL(T3.FNAME,' ') AS FUNITNAME,");
            sb.AppendLine("  T0.FQTY  AS FQTY,");
            sb.AppendLine(" T0.FPRICE AS FPRICE,");
            // Expense detail rows take their amount from the expense table (t4), whose join
            // appears further down under the same condition. Total rows and plain rows keep the
            // movement amount.
            if (this.chxExpense && !isSum)
            {
                sb.AppendLine("  t4.FAcctgAmount  AS FAMOUNT,");
            }
            else
            {
                sb.AppendLine("  T0.FAMOUNT  AS FAMOUNT,");
            }
            // FPRECISION is the base unit's precision, or 0 when the unit is missing. The two
            // literal 10s are placeholders that the MERGE updates overwrite with the real unit
            // precisions.
            sb.AppendLine(" ISNULL(TU3.FPRECISION,0) AS FPRECISION,");
            sb.AppendLine(" 10 AS FSTOCKQTYPRECISION,");
            sb.AppendFormat(" {0} AS FPRICEDIGITS,", this.UserPriceDigit);
            sb.AppendFormat(" {0} AS FAMOUNTDIGITS,", this.UserAmountDigit);
            sb.AppendLine(" 10 AS FSECSTOCKQTYPRECISION,");

            sb.AppendLine(" T0.FOWNERID AS FOWNERID,");
            sb.AppendLine(" ISNULL(OWNER.FNAME,' ') AS FOWNERNAME,");
            sb.AppendLine(" T0.FSTOCKID AS FSTOCKID,");
            sb.AppendLine(" ISNULL(ST.FNAME,' ') AS FSTOCKNAME,");
            sb.AppendLine(" T0.FSTOCKLOCID,");
            sb.AppendLine(" ISNULL(T0.FMTONO,' ') AS FMTONO,");
            sb.AppendLine(" ISNULL(BOM.FNUMBER,' ') AS FBOMNUMBER,");
            sb.AppendLine(" T0.FAUXPROPID AS FAUXPROPID,");

            sb.AppendLine(" ISNULL(batch.FNUMBER,' ') as FLOT,");

            if (this.chxExpense
                && !isSum)
            {
                sb.AppendLine(" isnull(exp.FNUMBER,N' ') as FEXPENSEID , isnull(exp_L.FNAME,N' ') as FEXPENSENAME,");
                sb.AppendLine(" 0 as FISTOTAL,");
            }
            else if (this.chxExpense)
            {
                if (isSum)
                {
                    // Total rows get a single-space expense number and the strSum label as their
                    // expense name. CleanExpQtyPrice relies on that space to leave total rows
                    // alone.
                    sb.AppendFormat(@" N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,", strSum);
                    sb.AppendLine(" 1 as FISTOTAL,");
                }
            }


            sb.AppendLine(" ISNULL(T0.FORDERNUMBER,' ') AS FORDERNUMBER,");
            sb.AppendFormat(" {0} AS FBUSINESSTYPE,", this.BuilBusinessTypeField());
            sb.AppendLine(" ISNULL(SUP_L.FNAME,' ') AS FSUPPLIERNAME,");
            sb.AppendLine(" ISNULL(PURORG.FNAME,' ') AS FPURORGNAME,");
            sb.AppendLine(" ISNULL(PURDEP.FNAME,' ') AS FPURCHASEDEPT,");
            sb.AppendLine(" ISNULL(OPE.FNAME,' ') AS FPURGROUPNAME,");
            sb.AppendLine(" ISNULL(BUY_L.FNAME,' ') AS FPURCHASER,");
            sb.AppendLine(" ISNULL(WARE.FNAME,' ') AS FSTORENAME,");
            // FVOUCHERBILLNO starts as a blank that later steps can overwrite.
            sb.AppendLine(" ISNULL(US.FNAME,' ') AS FCREATNAME,N' ' as FVOUCHERBILLNO,");
            // A corresponding organisation above 0 marks an internal supplier, and 0 marks an
            // external one. When no supplier row is joined, the value is NULL and the type is a
            // single space.
            sb.AppendFormat(" CASE WHEN SUP1.FCORRESPONDORGID >0  THEN '{0}'  WHEN SUP1.FCORRESPONDORGID =0  THEN '{1}' ELSE ' '  END AS FSUPPLIERTYPE", InnerSupplier, OutSupplier);
            sb.AppendFormat(" FROM {0} T0", seqTableName);
            // The business subquery adds header data (business type, supplier, organisation,
            // purchaser, stocker, creator) to each traced row. It is an inner join, so rows from
            // bills outside the five unioned tables are dropped.
            sb.AppendFormat(" INNER JOIN ({0}) UTH ON UTH.FID = T0.FBILLID AND UTH.FFORMID = T0.FBILLFROMID AND T0.FENTRYID=UTH.FENTRYID ", this.BuildBusinessField(seqTableName));
            // Inner joins on the material tables drop traced rows whose material is not found.
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE T1B ON T1B.FMATERIALID = T1.FMATERIALID ");

            sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L T2 ON T1.FMATERIALID = T2.FMATERIALID AND T2.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L T1C ON T1C.FCATEGORYID = T1B.FCATEGORYID AND T1C.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L T1G ON T1G.FID = T1.FMATERIALGROUP AND T1G.FLOCALEID = {0} ", this.Context.UserLocale.LCID);

            sb.AppendLine(" LEFT JOIN T_BD_UNIT TU3 ON TU3.FUNITID = T0.FBASEUNITID ");
            sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L T3 ON T3.FUNITID = T0.FBASEUNITID AND T3.FLOCALEID = {0} ", this.Context.UserLocale.LCID);

            sb.AppendLine(" LEFT JOIN T_ENG_BOM BOM ON BOM.FID = T0.FBOMID ");
            sb.AppendFormat(" LEFT JOIN {0} batch on batch.FLOTID = T0.FLOT  ", "T_BD_LOTMASTER");

            sb.AppendFormat(" LEFT JOIN T_META_OBJECTTYPE_L META ON META.FID = T0.FBILLFROMID AND META.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_BD_STOCK_L ST ON ST.FSTOCKID = T0.FSTOCKID AND ST.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L OWNER ON OWNER.FORGID = T0.FOWNERID AND OWNER.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            // SUP1 feeds both the supplier type column and the supplier number range filter in
            // otherfilter.
            sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER SUP1 ON UTH.FSUPPLIERID = SUP1.FSUPPLIERID");
            sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L SUP_L ON SUP_L.FSUPPLIERID=SUP1.FSUPPLIERID AND SUP_L.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L PURORG ON PURORG.FORGID=UTH.FPURCHASEORGID AND PURORG.FLOCALEID={0}", this.Context.UserLocale.LCID);
            // DEP and BUY add no selected columns here; they are joined so the department and
            // purchaser number ranges can compare FNUMBER.
            sb.AppendLine(" LEFT JOIN T_BD_DEPARTMENT DEP ON DEP.FDEPTID=UTH.FPURCHASEDEPTID");
            sb.AppendFormat(" LEFT JOIN T_BD_DEPARTMENT_L PURDEP ON PURDEP.FDEPTID=UTH.FPURCHASEDEPTID AND PURDEP.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN V_BD_OPERATORGROUP_L OPE ON OPE.FENTRYID=UTH.FPURCHASERGROUPID AND OPE.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN V_BD_BUYER BUY ON BUY.fid=UTH.FPURCHASERID");
            sb.AppendFormat(" LEFT JOIN V_BD_BUYER_L BUY_L ON BUY_L.fid=UTH.FPURCHASERID AND BUY_L.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sb.AppendFormat(" LEFT JOIN V_BD_WAREHOUSEWORKERS_L WARE ON WARE.FID = UTH.FSTOCKERID AND WARE.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            sb.AppendLine(" LEFT JOIN T_SEC_USER US ON  US.FUSERID = UTH.FCREATORID ");
            // Expense detail rows are found through the traced entry's accounting record for
            // calDimensionId, then its expense entries. Because these are inner joins, one
            // movement yields one row per expense entry, and a movement without expenses yields
            // none.
            if (this.chxExpense
                && !isSum)
            {
                sb.AppendFormat(" left join {0} seq on T0.FBILLFROMID=seq.FBILLFROMID and T0.FBILLENTRYID=seq.FBILLENTRYID", base.GetTable("T_HS_OutInStockSeq", null));
                sb.AppendFormat(" inner join {0} acct on seq.FACCTGID=acct.FID and acct.FDIMENSIONID={1}", "T_HS_OUTACCTG", this.calDimensionId);

                sb.AppendFormat(" inner join {0} t4 on seq.FEntryId=t4.FSeqEntryId  ", base.GetTable("T_HS_Expenses", null));
                sb.AppendFormat(" inner join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
                sb.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", this.Context.UserLocale.LCID);
            }

            // WHERE 1=1 lets every filter fragment begin with "and", including when there are
            // none.
            sb.AppendFormat(" WHERE 1=1 {0} ", otherfilter);

            DBUtils.Execute(base.Context, sb.ToString(), param);
        }

        /// <summary>
        /// Business type codes become localized labels; a code not listed passes through unchanged
        /// via ELSE.
        /// </summary>
        private String BuilBusinessTypeField()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" CASE UTH.FBUSINESSTYPE ");
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "VMICG", ResManager.LoadKDString("VMI采购", "003203000020999", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "DRPSALE", ResManager.LoadKDString("分销购销", "003203000021000", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "CG", ResManager.LoadKDString("标准采购", "003203000021001", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "VMI", ResManager.LoadKDString("物权转移VMI业务", "003203000021002", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "NORMAL", ResManager.LoadKDString("分步调拨标准", "003203000021003", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "CONSIGNMENT", ResManager.LoadKDString("分步调拨寄售", "003203000021004", SubSystemType.FIN));
            sb.AppendFormat(" WHEN '{0}' THEN N'{1}' ", "VMI", ResManager.LoadKDString("VMI分步调拨", "003203000021005", SubSystemType.FIN));
            sb.AppendFormat(" ELSE UTH.FBUSINESSTYPE ", new object[] { });
            sb.AppendFormat(" END ", new object[] { });

            return sb.ToString();
        }

        /// <summary>
        /// Returns a UNION of header selects, one per source bill, all with the same eleven columns
        /// by position. The names come from the first select: entry id, bill id, form id, business
        /// type, supplier, purchase organisation, department, purchaser group, purchaser, stocker
        /// and creator.
        /// </summary>
        private String BuildBusinessField(String seqTableName)
        {
            StringBuilder sb = new StringBuilder();
            // Receipt and return bills are matched to traced rows by bill id and by their object
            // type equalling the traced form id.
            sb.AppendFormat("SELECT M0.FENTRYID,S0.FID,S0.FOBJECTTYPEID AS FFORMID,S0.FBUSINESSTYPE,S0.FSUPPLIERID,S0.FPURCHASEORGID,S0.FPURCHASEDEPTID,S0.FPURCHASERGROUPID,S0.FPURCHASERID,S0.FSTOCKERID,S0.FCREATORID ", new object[] { });
            sb.AppendFormat(" FROM T_STK_INSTOCK S0 INNER JOIN {0} M0 ON S0.FID = M0.FBILLID AND M0.FBILLFROMID = S0.FOBJECTTYPEID", seqTableName);
            sb.AppendLine(" UNION ");
            sb.AppendLine(" SELECT M0.FENTRYID,S1.FID,S1.FOBJECTTYPEID AS FFORMID,S1.FBUSINESSTYPE,S1.FSUPPLIERID,S1.FPURCHASEORGID,S1.FPURCHASEDEPTID,S1.FPURCHASERGROUPID,S1.FPURCHASERID,S1.FSTOCKERID,S1.FCREATORID ");
            sb.AppendFormat(" FROM T_PUR_MRB S1 INNER JOIN {0} M0 ON S1.FID = M0.FBILLID AND M0.FBILLFROMID = S1.FOBJECTTYPEID", seqTableName);
            sb.AppendLine(" UNION ");
            // For transfer-in, the purchase organisation column holds the owner-in organisation.
            // The supplier is the one linked to the owner-out organisation, or 0 if there is none.
            sb.AppendLine(" SELECT M0.FENTRYID,S2.FID,S2.FOBJECTTYPEID AS FFORMID,S2.FBIZTYPE AS FBUSINESSTYPE,ISNULL(SUP.FSUPPLIERID,0) AS FSUPPLIERID,S2.FOWNERINID,0,0,0,S2.FSTOCKERID,S2.FCREATORID ");
            sb.AppendFormat(" FROM T_STK_STKTRANSFERIN S2 INNER JOIN {0} M0 ON S2.FID = M0.FBILLID AND M0.FBILLFROMID = S2.FOBJECTTYPEID", seqTableName);
            sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER SUP ON SUP.FCorrespondOrgId =S2.FOwnerOutID {0} ", this.isSupShare ? "" : " AND SUP.FUseOrgId=S2.FOwnerInID  ");

            sb.AppendLine(" UNION ");
            // For transfer-out, the purchase organisation column holds the owner-out organisation.
            // The supplier is the one linked to the owner-in organisation, or 0; department, group
            // and purchaser are 0.
            sb.AppendLine(" SELECT M0.FENTRYID,S3.FID,S3.FOBJECTTYPEID AS FFORMID,S3.FBIZTYPE AS FBUSINESSTYPE,ISNULL(SUP.FSUPPLIERID,0) AS FSUPPLIERID,S3.FOWNEROUTID,0,0,0,S3.FSTOCKERID,S3.FCREATORID ");
            sb.AppendFormat(" FROM T_STK_STKTRANSFEROUT S3 INNER JOIN {0} M0 ON S3.FID = M0.FBILLID AND M0.FBILLFROMID = S3.FOBJECTTYPEID", seqTableName);
            sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER SUP ON SUP.FCorrespondOrgId =S3.FOwnerInID {0} ", this.isSupShare ? "" : " AND SUP.FUseOrgId=S3.FOwnerOutID  ");

            sb.AppendLine(" UNION ");
            // Property conversions are matched by the literal form id 'PUR_PropertyConvert'
            // instead of an object type column, and have no stocker (0).
            sb.AppendLine(" SELECT M0.FENTRYID,S4.FID,'PUR_PropertyConvert' AS FFORMID,S4.FBUSINESSTYPE,S4.FSUPPLIERID,S4.FPURCHASEORGID,0,0,0,0,S4.FCREATORID ");
            sb.AppendFormat(" FROM T_PUR_PROPERTYCONVERT S4 INNER JOIN {0} M0 ON S4.FID = M0.FBILLID AND M0.FBILLFROMID = 'PUR_PropertyConvert'", seqTableName);

            return sb.ToString();
        }

        /// <summary>
        /// 插入字段列表
        /// </summary>
        /// <returns>临时表插入字段</returns>
        private String GetInsertFields()
        {
            // The order here is the contract with the SELECT in InsertSeqRows. The three expense
            // columns are included only in expense mode; otherwise FEXPENSEID, FEXPENSENAME and
            // FISTOTAL take their table defaults.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(FBILLDATE,");
            sb.AppendLine("FCreateDate,");
            sb.AppendLine("FBillFormName,");
            sb.AppendLine("FBillFormId,");
            sb.AppendLine("FBillNo,");
            sb.AppendLine("FBillSeq,");
            sb.AppendLine("FBillId,");
            sb.AppendLine("FBillEntryId,");
            sb.AppendLine("FMATERIALID,");
            sb.AppendLine("FMaterialNumber,");
            sb.AppendLine("FMaterialName,");
            sb.AppendLine("FSpecification,");
            sb.AppendLine("FMaterialGroup,");
            sb.AppendLine("FCategoryID,");
            sb.AppendLine("FUnitId,");
            sb.AppendLine("FUnitName,");
            sb.AppendLine("FQty,");
            sb.AppendLine("FPrice,");
            sb.AppendLine("FAmount,");
            sb.AppendLine("FPrecision,");
            sb.AppendLine("fstockqtyprecision,");
            sb.AppendLine("FPriceDigits,");
            sb.AppendLine("FAmountDigits,");
            sb.AppendLine("FSecStockQtyPrecision,");
            sb.AppendLine("FOwnerId,");
            sb.AppendLine("FOwnerName,");
            sb.AppendLine("FStockId,");
            sb.AppendLine("FStockName,");
            sb.AppendLine("FSTOCKLOCId,");
            sb.AppendLine("FMTONO,");
            sb.AppendLine("FBomNumber,");
            sb.AppendLine("FAuxPropId,");
            sb.AppendLine("FLot,");
            if (this.chxExpense)
            {
                sb.AppendLine("FEXPENSEID,");
                sb.AppendLine("FEXPENSENAME,");
                sb.AppendLine("FISTOTAL,");
            }
            sb.AppendLine("FOrderNumber,");
            sb.AppendLine("FBUSINESSTYPE,");
            sb.AppendLine("FSupplierName,");
            sb.AppendLine("FPurOrgName,");
            sb.AppendLine("FPurchaseDept,");
            sb.AppendLine("FPurGroupName,");
            sb.AppendLine("FPurchaser,");
            sb.AppendLine("FStoreName,");
            sb.AppendLine("FCreatName,");
            sb.AppendLine("FVOUCHERBILLNO,");
            sb.AppendLine("FSupplierType)");

            return sb.ToString();
        }

        /// <summary>
        /// 临时表字段
        /// </summary>
        /// <returns>临时表字段</returns>
        private String BuildTempTableFields()
        {
            // The columns for the stock and secondary units, price unit, stock status, memo and
            // gift flag are not in the INSERT list. They stay NULL until the MERGE for the
            // matching bill type fills them.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(FBILLDATE DATETIME,");
            sb.AppendLine("FBillFormName NVARCHAR(30),");
            sb.AppendLine("FBillFormId VARCHAR(36),");
            sb.AppendLine("FBillNo VARCHAR(255),");
            sb.AppendLine("FBillSeq INT,");
            sb.AppendLine("FBillId INT,");
            sb.AppendLine("FBillEntryId INT,");
            sb.AppendLine("FMATERIALID INT,");
            sb.AppendLine("FMaterialNumber VARCHAR(255),");
            sb.AppendLine("FMaterialName NVARCHAR(255),");
            sb.AppendLine("FSpecification NVARCHAR(510),");
            sb.AppendLine("FMaterialGroup NVARCHAR(255),");
            sb.AppendLine("FCategoryID NVARCHAR(160),");
            sb.AppendLine("FUnitId INT,");
            sb.AppendLine("FUnitName NVARCHAR(255),");
            sb.AppendLine("FQty decimal(28,10),");
            sb.AppendLine("FPrice decimal(28,10),");
            sb.AppendLine("FAmount decimal(28,10),");
            sb.AppendLine("FStockUnitId INT,");
            sb.AppendLine("FStockUnitName NVARCHAR(255),");
            sb.AppendLine("FStockQty DECIMAL(28,10),");
            sb.AppendLine("FStockPrice decimal(28,10),");
            sb.AppendLine("FSecStockUnitId INT,");
            sb.AppendLine("FSecStockUnitName NVARCHAR(255),");
            sb.AppendLine("FSecStockQty DECIMAL(28,10),");
            sb.AppendLine("FSecStockPrice DECIMAL(28,10),");
            sb.AppendLine("FPrecision INT,");
            sb.AppendLine("FStockQtyPrecision INT,");
            sb.AppendLine("FPriceUnitID INT,");
            sb.AppendLine("FPriceUnitQty DECIMAL(28,10),");
            sb.AppendLine("FPriceUnitQtyPrice DECIMAL(28,10),");
            sb.AppendLine("FPriceDigits INT,");
            sb.AppendLine("FAmountDigits INT,");
            sb.AppendLine("FSecStockQtyPrecision INT,");
            sb.AppendLine("FOwnerId INT,");
            sb.AppendLine("FOwnerName NVARCHAR(255),");
            sb.AppendLine("FStockId INT,");
            sb.AppendLine("FStockName NVARCHAR(255),");
            sb.AppendLine("FSTOCKLOCId INT,");
            sb.AppendLine("FSTOCKLOCName NVARCHAR(255),");
            sb.AppendLine("FMTONO NVARCHAR(510),");
            sb.AppendLine("FBomNumber NVARCHAR(255),");
            sb.AppendLine("FVOUCHERBILLNO NVARCHAR(255),");
            sb.AppendLine("FAuxPropId INT,");
            sb.AppendLine("FAuxPropName NVARCHAR(1020),");
            sb.AppendLine("FLot nvarchar(510),");
            sb.AppendLine("FStockStatus NVARCHAR(80),");
            sb.AppendLine("FMemo nvarchar(510),");
            sb.AppendLine("FStoreName nvarchar(255),");
            sb.AppendLine("FCreatName nvarchar(255),");
            sb.AppendLine("FCreateDate DATETIME,");
            // The defaults (a space for the expense number and name, 0 for FISTOTAL) make rows
            // inserted without expense columns count as plain rows in the summary filter and in
            // CleanExpQtyPrice.
            sb.AppendLine("FEXPENSEID  varchar(255) default(' '),");
            sb.AppendLine("FEXPENSENAME nvarchar(255) default(' '),");
            sb.AppendLine("FISTOTAL int default(0),");
            sb.AppendLine("FBUSINESSTYPE NVARCHAR(255),");
            sb.AppendLine("FOrderNumber NVARCHAR(255),");
            sb.AppendLine("FSupplierName NVARCHAR(255),");
            sb.AppendLine("FSupplierType NVARCHAR(255),");
            sb.AppendLine("FPurOrgName NVARCHAR(510),");
            sb.AppendLine("FPurchaseDept NVARCHAR(255),");
            sb.AppendLine("FPurGroupName  NVARCHAR(255),");
            sb.AppendLine("FPurchaser  NVARCHAR(255),");
            sb.AppendLine("FGiveAway NVARCHAR(4))");

            return sb.ToString();
        }

        /// <summary>
        /// 构建查询字段
        /// </summary>
        /// <returns>返回查询字段</returns>
        private String BuildSelectFields()
        {
            // Selects the temp table's columns plus the price unit's name and precision, which
            // come from the TU and TUL joins in TransferTempTable. The expense columns are
            // selected only in expense mode, matching what the temp rows hold.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("U0.FBILLDATE,");
            sb.AppendLine("U0.FBillFormName,");
            sb.AppendLine("U0.FBillNo,");
            sb.AppendLine("U0.FBillSeq,");
            sb.AppendLine("U0.FBillId,");
            sb.AppendLine("U0.FBillFormId,");
            sb.AppendLine("U0.FBillEntryId,");
            sb.AppendLine("U0.FMATERIALID,");
            sb.AppendLine("U0.FMaterialNumber,");
            sb.AppendLine("U0.FMaterialName,");
            sb.AppendLine("U0.FSpecification,");
            sb.AppendLine("U0.FMaterialGroup,");
            sb.AppendLine("U0.FCategoryID,");
            sb.AppendLine("U0.FUnitId,");
            sb.AppendLine("U0.FUnitName,");
            sb.AppendLine("U0.FQty,");
            sb.AppendLine("U0.FPrice,");
            sb.AppendLine("U0.FAmount,");
            sb.AppendLine("U0.FStockUnitId,");
            sb.AppendLine("U0.FPriceUnitID,");
            sb.AppendLine("U0.FStockUnitName,");
            sb.AppendLine("U0.FStockPrice,");
            sb.AppendLine("U0.FSecStockUnitId,");
            sb.AppendLine("U0.FSecStockUnitName,");
            sb.AppendLine("U0.FSecStockQty,");
            sb.AppendLine("U0.FSecStockPrice,");
            sb.AppendLine("U0.FPrecision,");
            sb.AppendLine("U0.FStockQtyPrecision,");
            sb.AppendLine("U0.FStockQty,");
            sb.AppendLine("U0.FPriceDigits,");
            sb.AppendLine("U0.FAmountDigits,");
            sb.AppendLine("U0.FSecStockQtyPrecision,");
            sb.AppendLine("U0.FOwnerName,");
            sb.AppendLine("U0.FStockId,");
            sb.AppendLine("U0.FStockName,");
            sb.AppendLine("U0.FSTOCKLOCName,");
            sb.AppendLine("U0.FMTONO,");
            sb.AppendLine("U0.FBomNumber,");
            sb.AppendLine("U0.FVOUCHERBILLNO,");
            sb.AppendLine("U0.FAuxPropName,");
            sb.AppendLine("U0.FAuxPropId,");
            sb.AppendLine("U0.FLot,");
            sb.AppendLine("U0.FStockStatus,");
            sb.AppendLine("U0.FMemo,");
            sb.AppendLine("U0.FCreateDate,");
            sb.AppendLine("U0.FStoreName,");
            sb.AppendLine("U0.FCreatName,");
            sb.AppendLine("U0.FBUSINESSTYPE,");
            sb.AppendLine("U0.FOrderNumber,");
            sb.AppendLine("U0.FSupplierName,");
            sb.AppendLine("U0.FSupplierType,");
            sb.AppendLine("U0.FPurOrgName,");
            sb.AppendLine("U0.FPurchaseDept,");
            sb.AppendLine("U0.FPurGroupName,");
            sb.AppendLine("U0.FPurchaser,");
            sb.AppendLine("U0.FGiveAway,");
            sb.AppendLine("ISNULL(TUL.FNAME,' ') AS FPriceUnitName,");

            sb.AppendLine("ISNULL(TU.FPRECISION,0) AS FPriceUnitQtyPrecision,");
            sb.AppendLine("U0.FPriceUnitQty,");
            sb.AppendLine("U0.FPriceUnitQtyPrice,");
            sb.AppendLine("U0.FISTOTAL,");
            // The list ends with a comma because the sequence expression from KSQL_SEQ follows it
            // in the SELECT ... INTO statement.
            if (this.chxExpense)
            {
                sb.AppendFormat(" U0.FEXPENSEID,", new object[] { });
                sb.AppendFormat(" U0.FEXPENSENAME,", new object[] { });
            }
            return sb.ToString();
        }

        /// <summary>
        /// 得到表格过滤字段SQL
        /// </summary>
        private String GetOthersInOutFilter(IRptParams filter, List<SqlParam> custParam, bool isSum = false)
        {
            // Each range bound is added only when the lookup's _Id is not "0"; the chosen item's
            // Number goes in as a string parameter. The comparisons are string comparisons, so
            // number "A10" sorts before "A9".
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            StringBuilder sbAppend = new StringBuilder();

            if (Convert.ToString(customFilter["FStartMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@StartMATERIALID", KDDbType.String, ((DynamicObject)customFilter["FStartMATERIALID"])["Number"]));
                sbAppend.AppendLine(" and T1.FNUMBER >=@StartMATERIALID ");
            }

            if (Convert.ToString(customFilter["FENDMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDMATERIALID", KDDbType.String, ((DynamicObject)customFilter["FENDMATERIALID"])["Number"]));
                sbAppend.AppendLine(" and T1.FNUMBER <=@ENDMATERIALID ");
            }
            // The supplier, department and purchaser ranges test the aliases SUP1, DEP and BUY,
            // which exist only inside the SELECT built by InsertSeqRows.
            if (Convert.ToString(customFilter["FSupplier_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@FSUPPLIERID", KDDbType.String, ((DynamicObject)customFilter["FSupplier"])["Number"]));
                sbAppend.AppendLine(" and SUP1.FNUMBER >=@FSUPPLIERID ");
            }
            if (Convert.ToString(customFilter["FEndSupplier_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@EndFSUPPLIERID", KDDbType.String, ((DynamicObject)customFilter["FEndSupplier"])["Number"]));
                sbAppend.AppendLine(" and SUP1.FNUMBER <=@EndFSUPPLIERID ");
            }
            if (Convert.ToString(customFilter["FBuyDeptId_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@BuyDept", KDDbType.String, ((DynamicObject)customFilter["FBuyDeptId"])["Number"]));
                sbAppend.AppendLine(" and DEP.FNUMBER >=@BuyDept ");
            }
            if (Convert.ToString(customFilter["FEndBuyDeptId_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@EndBuyDept", KDDbType.String, ((DynamicObject)customFilter["FEndBuyDeptId"])["Number"]));
                sbAppend.AppendLine(" and DEP.FNUMBER <=@EndBuyDept ");
            }
            if (Convert.ToString(customFilter["FBuyer_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@StartBUYFNUMBER", KDDbType.String, ((DynamicObject)customFilter["FBuyer"])["Number"]));
                sbAppend.AppendLine(" and BUY.FNUMBER >=@StartBUYFNUMBER ");
            }
            if (Convert.ToString(customFilter["FEndBuyer_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@EndBUYFNUMBER", KDDbType.String, ((DynamicObject)customFilter["FEndBuyer"])["Number"]));
                sbAppend.AppendLine(" AND BUY.FNUMBER <=@ENDBUYFNUMBER ");
            }

            // Supplier type "1" keeps internal suppliers (corresponding organisation above 0). "2"
            // keeps external suppliers and rows with no supplier. Any other non-empty value adds
            // no condition.
            if (Convert.ToString(customFilter["FSUPPLIERTYPE"]) != "")
            {

                if (customFilter["FSUPPLIERTYPE"].ToString() == "1")
                {
                    sbAppend.AppendLine(" AND SUP1.FCORRESPONDORGID>0");
                }
                else if (customFilter["FSUPPLIERTYPE"].ToString() == "2")
                {
                    sbAppend.AppendLine(" AND  (SUP1.FCORRESPONDORGID =0 OR SUP1.FCORRESPONDORGID IS NULL) ");
                }
            }

            // The as-casts yield null when no expense item was chosen, which skips the matching
            // bound below.
            DynamicObject startItem = customFilter["EXPENID"] as DynamicObject;
            DynamicObject endItem = customFilter["ENDEXPENID"] as DynamicObject;
            // The expense number range is applied only when the filter holds an item object and
            // the expense tables are joined (expense detail rows).
            if (startItem != null && this.chxExpense && !isSum)
            {
                custParam.Add(new SqlParam("@StartExpNumber", KDDbType.String, Convert.ToString(startItem["Number"])));
                sbAppend.Append(" and exp.FNUMBER >= @StartExpNumber");
            }
            if (endItem != null && this.chxExpense && !isSum)
            {
                custParam.Add(new SqlParam("@EndExpNumber", KDDbType.String, Convert.ToString(endItem["Number"])));
                sbAppend.Append(" and exp.FNUMBER <= @EndExpNumber");
            }

            return sbAppend.ToString();
        }

        private void CleanExpQtyPrice(String tableName)
        {
            // Expense rows keep only their amount; every quantity and price column is zeroed.
            // Total rows carry a single-space expense number and are not touched.
            String sql = String.Format("update {0} set FQTY=0,FPRICE=0,FStockQty=0,FStockPrice=0,FSecStockQty=0,FSecStockPrice=0,FPriceUnitQtyPrice=0,FPriceUnitQty=0 where FEXPENSEID <> ' ' ", tableName);
            DBUtils.Execute(this.Context, sql);
        }
    }
}
