/*
 * Builds a sales detail report over sales outbound, sales return and stock transfer-in and
 * transfer-out bills by staging rows in a session table and then copying them into the report
 * table. BuildReportData drives the flow. It creates the staging table from BuildTempTableFields
 * and fills it through InsertSeqRows, whose select list must line up item for item with
 * GetInsertFields. It then enriches the rows with the Update* MERGE statements, and
 * TransferTempTable copies the result into the report table with the base sequence expression
 * built from the display order. When the expense option is on and hasExpense is false, each bill
 * entry yields one total row (FISTOTAL 1, the entry's amount) plus one row per expense item
 * carrying only its accounted amount, and GetSummaryColumnInfo makes totals count just one kind of
 * row. The instance field isExpenseDetail carries the row kind from InsertSeqRows into
 * GetOthersInOutFilter, so it must be set before the filter is built.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;
using IxbeNo.FIN.App.Core;


namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 销售明细表
    /// </summary>
    [Description("销售明细表")]
    public class HSSalesReport : AbstractOutInStockRpt
    {
        // Set by InsertSeqRows when the expense tables are joined for the rows it inserts.
        private bool isExpenseDetail;
        /// <summary>
        /// 设置报表取小数精度
        /// </summary>
        protected override void SetDecimalPrecision()
        {
            //添加牵扯的小数精度字段
            base.SetDecimalPrecision();

            // Each pair names a precision column and the value column it rounds. FPriceDigits,
            // which InsertSeqRows writes into every row from the user's price digits, controls
            // FPriceUnitQtyPrice. FPriceUnitQtyPrecision, which BuildSelectFields takes from the
            // price unit and sets to 0 when the unit is missing, controls FPRICEUNITQTY.
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField("FPriceDigits", "FPriceUnitQtyPrice"));
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField("FPriceUnitQtyPrecision", "FPRICEUNITQTY"));
        }

        /// <summary>
        /// Decides which bill forms the report reads.
        /// </summary>
        protected override List<string> BuildFormIds(IRptParams filter)
        {
            var result = base.BuildFormIds(filter);
            // Ids supplied by the base class are used unchanged. Only when it returns none does
            // the report fall back to the four forms below, which are the same four bill headers
            // unioned in BuildBusinessField.
            if (!ListUtils.IsEmpty(result))
            {
                return result;
            }
            result.Add("SAL_OUTSTOCK");
            result.Add("SAL_RETURNSTOCK");
            result.Add("stk_transferin");//其他入库单
            result.Add("stk_transferout");//其他出库单
            return result;
        }


        /// <summary>
        /// 获取合计字段
        /// </summary>
        /// <param name="filter">报表参数</param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // With the expense option on and hasExpense false, every bill entry exists as one
            // total row plus its expense rows, so summing only FISTOTAL = 1 counts each entry's
            // amount once. In every other mode all rows carry FISTOTAL 0, through the explicit 0
            // in InsertSeqRows or the column default, so the FISTOTAL = 0 filter keeps them all.
            if (this.chxExpense && !this.hasExpense)
            {
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // hasExpense is cleared after being read, so it reads false from here until something
            // sets it again. BuildReportData chooses its branch from the value it sees at the time
            // it runs.
            this.hasExpense = false;

            // FPRICE uses DEFAULT rather than SUM because its subtotal is computed in
            // GetSummaryColumsSQL as total amount over total quantity. The other five columns are
            // plain sums.
            return new List<SummaryField> { new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                        new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                        new SummaryField("FStockQty",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                        new SummaryField("FSecStockQty",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                        new SummaryField("FPRICEUNITQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                        new SummaryField("FPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.DEFAULT) };
        }


        /// <summary>
        /// Adds a weighted average price to the summary columns produced by the base class.
        /// </summary>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder sbSql = new StringBuilder();
            // Example: Sum(FAMOUNT) 250 and Sum(FQty) 4 with 2 price digits gives Round(62.5, 2) =
            // 62.50. The amount sum is cast to decimal(28,10) before dividing, and a quantity sum
            // of 0 yields 0 instead of a division by zero.
            sbSql.AppendFormat(" ,case Sum(FQty)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FQty),{0})    end as FPRICE ", UserPriceDigit);
            // The average-price text starts with a comma because it is appended after the base
            // class's column list.
            return base.GetSummaryColumsSQL(summaryFields) + sbSql.ToString();
        }

        /// <summary>
        /// 构建报表数据
        /// </summary>
        /// <param name="seqTableName"></param>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        protected override void BuildReportData(string seqTableName, IRptParams filter, string tableName)
        {
            // The base class runs first. After it, seqTableName is read by InsertSeqRows and
            // BuildBusinessField as the source of bill entries, and tableName is created by
            // TransferTempTable.
            base.BuildReportData(seqTableName, filter, tableName);
            // 创建销售明细临时表 TM_HS_SaleDetail
            string tempTable92 = BuildTempTableFields();
            // Session table holding the staged rows. It is dropped at the end of this method,
            // after TransferTempTable has copied its rows into tableName.
            string salesTable = AppServiceContext.DBService.CreateSessionTemplateTable(Context, "TM_HS_SALEDETAIL", tempTable92);
            // FBILLENTRYID is the key that every Update* MERGE and the sales outbound staging
            // insert match on, which is why it gets its own index beside the material index.
            CreateIndexForTempTable("IDX_TM_HS_SALEDETAIL_MATID", salesTable, "FMATERIALID");
            CreateIndexForTempTable("IDX_TM_HS_SALEDETAIL_BILLENID", salesTable, "FBILLENTRYID");
            //生成费用行与非费用行数据
            if (this.chxExpense && !this.hasExpense)
            {
                // Total rows are inserted first, and the Update* merges, flex-item and voucher
                // updates run while they are the only rows. The expense rows inserted next are
                // therefore not touched by those updates. The final CleanExpQtyPrice zeroes
                // quantities and prices on the expense rows only, leaving their accounted amounts.
                this.InsertSeqRows(seqTableName, filter, salesTable, true);
                //更新表其他字段
                UpdateOtherFields(salesTable, filter);
                //更新辅助属性
                UpdateFlexItem(salesTable);
                //更新凭证字
                UpdateVoucherVchGroupNo(filter, salesTable);
                //生成非费用行
                this.InsertSeqRows(seqTableName, filter, salesTable, false);
                //费用行的数量、单价清0
                CleanExpQtyPrice(salesTable);
            }
            else
            {
                //生成非费用行
                this.InsertSeqRows(seqTableName, filter, salesTable, false);
                //更新表其他字段
                if (!this.hasExpense)
                {
                    // This branch is reached when the expense option is off or hasExpense is true.
                    // The enrichment updates run only when hasExpense is false, so with hasExpense
                    // true the rows keep just what InsertSeqRows wrote.
                    UpdateOtherFields(salesTable, filter);
                    //更新辅助属性
                    UpdateFlexItem(salesTable);
                    UpdateVoucherVchGroupNo(filter, salesTable);
                }

            }
            //关联计量单位以及排序
            TransferTempTable(salesTable, filter, tableName);
            //清理临时表
            AppServiceContext.DBService.DropSessionTemplateTable(Context, salesTable);
        }

        /// <summary>
        /// Copies the staged rows into the report table tableName, adding price-unit and SN-unit
        /// names and precisions and applying the user's filter string. It then derives stock,
        /// secondary and price-unit quantities from the base quantity.
        /// </summary>
        private void TransferTempTable(string tempTable, IRptParams filter, string tableName)
        {
            // Rows are ordered by date, bill number, material and entry sequence. FISTOTAL desc
            // puts an entry's total row ahead of its expense rows, and with the expense option
            // those expense rows then follow in expense id order.
            string orderStr = string.Format(" U0.FBillDate asc,U0.FBILLNO asc, U0.FMaterialNumber asc,U0.FBillSeq asc,U0.FISTOTAL desc {0}", this.chxExpense ? " ,U0.FExpenseID asc" : "");

            StringBuilder builder = new StringBuilder();
            // base.KSQL_SEQ is a format string that takes the ORDER BY list. BuildSelectFields
            // ends with a comma so this sequence expression follows it directly, and SELECT ...
            // INTO creates tableName from the result.
            builder.AppendFormat(" SELECT {0} {1} INTO {2} ", this.BuildSelectFields(), string.Format(base.KSQL_SEQ, orderStr), tableName);
            builder.AppendFormat(" FROM {0} U0 ", tempTable);
            // TU1 and TU1L (price unit) and TU2 and TU2L (SN unit) are joined only to supply the
            // names and precisions that BuildSelectFields reads under these aliases. They are LEFT
            // joins, so rows lacking either unit stay.
            builder.AppendLine(" LEFT JOIN T_BD_UNIT TU1 ON TU1.FUNITID = U0.FPRICEUNITID ");
            // Localized unit names are matched to the user's LCID, so each unit yields at most its
            // name in that locale.
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L TU1L ON TU1L.FUNITID = U0.FPRICEUNITID AND TU1L.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT TU2 ON TU2.FUNITID = U0.FSNUNITID ");
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L TU2L ON TU2L.FUNITID = U0.FSNUNITID AND TU2L.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            //处理辅助属性，添加临时表TEMP 
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                //处理辅助属性过滤
                if (filter.FilterParameter.FilterString.IndexOf("FAuxPropId") > 0)
                {
                    //获取辅助属性临时表名称
                    string auxPropTableName = HSRptCommonfunction.GetTempAuxTableName(this.Context, tempTable, "FAuxPropId", "FASSIPROPID");
                    // No join is added when the helper returns no table name.
                    if (!ObjectUtils.IsNullOrEmpty(auxPropTableName))
                    {
                        builder.AppendFormat(@"  LEFT JOIN {0} AUX  ON U0.FAUXPROPID=AUX.FASSIPROPID  ", auxPropTableName);
                    }
                }
                // $$FAuxPropId placeholders become the AUX table's FASSIPROPID column, and
                // FCreateDate is qualified with U0 because other joined tables may carry the same
                // name. FASSIPROPID resolves only when the AUX join above was added.
                builder.AppendFormat(" WHERE {0} ", filter.FilterParameter.FilterString.Replace("$$FAuxPropId", "FASSIPROPID").Replace("FCreateDate", "U0.FCreateDate"));
            }
            // The report table must exist before the three conversions that follow. Each reads
            // FUnitId and FQty per FMATERIALID and writes the quantity and price pair named in its
            // arguments, for the stock unit, the secondary stock unit and the price unit in turn.
            AppServiceContext.DBService.Execute(Context, builder.ToString());


            //更新库存单位数量
            HSRptCommonfunction.UnitConvert(Context, tableName, "FUnitId", "FStockUnitId", "FQty", "FStockQty", "FStockPrice", "FMATERIALID");
            //更新辅助单位数量
            HSRptCommonfunction.UnitConvert(Context, tableName, "FUnitId", "FSecStockUnitId", "FQty", "FSecStockQty", "FSecStockPrice", "FMATERIALID");
            //更新计价单位数量
            HSRptCommonfunction.UnitConvert(Context, tableName, "FUnitId", "FPRICEUNITID", "FQty", "FPriceUnitQty", "FPriceUnitQtyPrice", "FMATERIALID");
        }

        /// <summary>
        /// 生成行
        /// </summary>
        /// <param name="seqTableName"></param>
        /// <param name="filter"></param>
        /// <param name="tempTable"></param>
        /// <param name="isSum"></param>
        private void InsertSeqRows(string seqTableName, IRptParams filter, string tempTable, bool isSum = false)
        {
            // Collects the SqlParam values that GetOthersInOutFilter binds; they are passed with
            // the finished statement to DBUtils.Execute.
            List<SqlParam> custParam = new List<SqlParam>();
            // Must be set before GetOthersInOutFilter runs. The expense number range refers to
            // alias exp, which this statement joins only for expense detail rows (expense option
            // on and isSum false). Total rows therefore ignore the expense range and include
            // entries that have no expenses.
            this.isExpenseDetail = this.chxExpense && !isSum;
            // The returned conditions reference aliases T1, CU, DEP, SAL and exp, which are
            // defined by the joins below.
            string strWhere = this.GetOthersInOutFilter(filter, custParam);

            StringBuilder builder = new StringBuilder();
            // GetInsertFields must match this select list item for item. Both add the three
            // expense columns under the same chxExpense test, and the last select item, the
            // unnamed CASE, fills FISINTERLEGALPERSON.
            builder.AppendFormat("INSERT INTO {0} {1}", tempTable, this.GetInsertFields());
            // T0 is the sequence table, one row per bill entry, and supplies dates, bill keys,
            // material, unit, quantity, price, owner, stock and lot ids.
            builder.AppendLine(" SELECT T0.FBILLDATE,T0.FCreateDate,");
            builder.AppendLine(" META.FNAME as FBillFormName,");
            builder.AppendLine(" T0.FBILLFROMID as FBillFormId,");
            builder.AppendLine(" T0.FBILLNO as FBillNo,");
            builder.AppendLine(" T0.FBILLSEQID as FBillSeq,");
            builder.AppendLine(" T0.FBILLID as FBillId,");
            builder.AppendLine(" T0.FBillEntryId as FBillEntryId,");
            builder.AppendLine(" T1.FMATERIALID,");
            builder.AppendLine(" T1.FNUMBER as FMaterialNumber,");
            // ISNULL turns missing localized names into ' ', so later text comparisons and display
            // never see null.
            builder.AppendLine(" ISNULL(T2.FNAME,' ') as FMaterialName,");
            builder.AppendLine(" ISNULL(T2.FSPECIFICATION,' ') as FSpecification,");
            builder.AppendLine(" ISNULL(T1G.FNAME,' ') as FMaterialGroup,");
            builder.AppendLine(" ISNULL(T1C.FNAME,' ') as FCategoryID,");
            builder.AppendLine(" T0.FBASEUNITID as FUnitId,");
            builder.AppendLine(" ISNULL(T3.FNAME,' ') as FUnitName,");
            // Quantity and price come as stored in the sequence table, in the base unit. For sales
            // outbound rows, UpdateSalOutstock may later replace FAmount and FPrice with values
            // from the entry's cost row.
            builder.AppendLine("  T0.FQTY  as FQty,");
            builder.AppendLine(" T0.FPRICE as FPrice,");

            // Expense detail rows carry the accounted amount of one expense record from
            // T_HS_Expenses. Total rows and ordinary rows carry the entry's own amount, so the sum
            // of an entry's expense rows can differ from its total row.
            if (this.chxExpense && !isSum)
            {
                builder.AppendLine("  t4.FAcctgAmount  as FAmount,");
            }
            else
            {
                builder.AppendLine(" T0.FAMOUNT  as FAmount,");
            }
            // FPrecision follows the base unit. The fixed 10 for stock and secondary precision
            // stays until an Update* merge copies in the unit precisions, which are also 10 when
            // the unit has none.
            builder.AppendLine(" TU3.FPrecision as FPrecision,");
            builder.AppendLine(" 10 as FStockQtyPrecision,");
            builder.AppendLine(" 10 as FSecStockQtyPrecision,");
            // User price and amount digits are written into every row so the precision columns
            // registered in SetDecimalPrecision have a value on each row.
            builder.AppendFormat(" {0} as FPriceDigits,", this.UserPriceDigit);
            builder.AppendFormat(" {0} as FAmountDigits,", this.UserAmountDigit);
            builder.AppendLine(" T0.FOWNERID as FOwnerId,");
            // The owner type comes from the bill header branch in BuildBusinessField; transfer
            // bills supply ' ' there.
            builder.AppendLine(" ISNULL(U1.FOWNERTYPEID,' ') AS FOWNERTYPEID,");
            builder.AppendLine(" ISNULL(owner.FNAME,' ') as FOwnerName,");
            builder.AppendLine(" ISNULL(SO.FNAME,' ') AS FSTOCKORGID,");
            builder.AppendLine(" T0.FStockId as FStockId,");
            builder.AppendLine(" ISNULL(st.FNAME,' ') as FStockName,");
            builder.AppendLine(" T0.FSTOCKLOCID,");
            builder.AppendLine(" T0.FMTONO as FMTONO,");
            // BOM and lot appear by number, with ' ' when the entry has none.
            builder.AppendLine(" ISNULL(BOM.FNUMBER,' ') as FBomNumber,");
            builder.AppendLine(" T0.FAUXPROPID as FAuxPropId,");
            builder.AppendLine(" ISNULL(batch.FNUMBER,' ') as FLOT,");
            builder.AppendLine(" T0.FORDERNUMBER,");

            builder.AppendLine(" ISNULL(CU_L.FNAME,' ') AS FCustomter,");
            // Customer type: a customer linked to an organisation (FCORRESPONDORGID > 0) gets the
            // InnerCustomer text, one with 0 gets OutCustomer, and a row with no customer gets a
            // blank. The FCUSTOMERTYPE filter in GetOthersInOutFilter applies the same test.
            builder.AppendFormat(" CASE WHEN CU.FCORRESPONDORGID>0 THEN '{0}' WHEN CU.FCORRESPONDORGID=0 THEN '{1}' ELSE ' ' END AS FCustomterType,", InnerCustomer, OutCustomer);
            builder.AppendLine(" ISNULL(ORG.FNAME,' ') AS FSalesOrgName,");
            builder.AppendLine(" ISNULL(DEP_L.FNAME,' ') AS FSalesDept,");
            builder.AppendLine(" ISNULL(GRO.FNAME,' ') AS FSalesGroName,");
            builder.AppendLine(" ISNULL(SAL_L.FNAME,' ') AS FSalesName,");
            // Only sales return bills supply a return reason; the other branches of
            // BuildBusinessField return a blank.
            builder.AppendLine(" ISNULL(U1.FRETURNREASON,' ') AS FRETURNREASON, ");
            builder.AppendLine(" ISNULL(CUS1.FNAME,' ') AS FSettleAccoun,");
            builder.AppendLine(" ISNULL(CUS2.FNAME,' ') AS FPayer,");
            builder.AppendLine(" ISNULL(CUS3.FNAME,' ') AS FConsignee,");



            // There are three cases here. Expense detail rows get the expense number and name with
            // FISTOTAL 0. Total rows get a blank number, the strSum label and FISTOTAL 1. Without
            // the expense option nothing is selected here, so the table defaults ' ', ' ' and 0
            // apply.
            if (this.chxExpense && !isSum)
            {
                builder.AppendLine(" isnull(exp.FNUMBER,N' ') as FEXPENSEID , isnull(exp_L.FNAME,N' ') as FEXPENSENAME,");
                builder.AppendLine(" 0 as FISTOTAL,");
            }
            else if (this.chxExpense)
            {
                if (isSum)
                {
                    builder.AppendFormat(" N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,", this.strSum);
                    builder.AppendLine(" 1 as FISTOTAL,");
                }

            }
            builder.AppendLine(" ISNULL(STO.FNAME,' ') as FStoreName,");
            builder.AppendLine(" ISNULL(TU.FNAME,' ')  as FCreatName,N' ' as FVOUCHERBILLNO,");

            // Yes or No label for the inter-legal-person flag. Any value other than 1, including
            // null, shows No.
            builder.AppendFormat(" CASE U1.FISINTERLEGALPERSON  WHEN 1 THEN '{0}' ELSE '{1}' END", this.Yes, this.No);

            builder.AppendFormat(" FROM {0} T0", seqTableName);
            // Inner join: sequence rows whose bill is not found in one of the four headers of
            // BuildBusinessField are dropped. Matching on FENTRYID as well pairs each sequence row
            // with the header row built from that same sequence row.
            builder.AppendFormat(" INNER JOIN ({0}) U1 ON T0.FBILLID=U1.FID AND T0.FBILLFROMID = U1.FFORMID AND T0.FENTRYID=U1.FENTRYID ", BuildBusinessField(seqTableName));
            // Rows whose material is missing from T_BD_MATERIAL or T_BD_MATERIALBASE are dropped.
            // The remaining lookups are LEFT joins, so a missing name only leaves a blank.
            builder.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMATERIALID ");
            builder.AppendLine(" INNER JOIN T_BD_MATERIALBASE T1B ON T1B.FMATERIALID = T1.FMATERIALID ");
            builder.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L T2 ON T1.FMATERIALID = T2.FMATERIALID AND T2.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L T1C ON T1C.FCATEGORYID = T1B.FCATEGORYID AND T1C.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L T1G ON T1G.FID = T1.FMATERIALGROUP AND T1G.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT TU3 ON TU3.FUNITID = T0.FBASEUNITID ");
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L T3 ON T3.FUNITID = T0.FBASEUNITID AND T3.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_ENG_BOM BOM ON BOM.FID = T0.FBOMID ");
            builder.AppendFormat(" LEFT JOIN {0} batch on batch.FLOTID = T0.FLOT  ", "T_BD_LOTMASTER");
            // The bill form's display name comes from the form metadata, localized to the user.
            builder.AppendFormat(" LEFT JOIN T_META_OBJECTTYPE_L META ON META.FID = T0.FBILLFROMID AND META.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_DEPARTMENT dp ON dp.FDEPTID = T0.FDEPTID  ");
            builder.AppendFormat(" LEFT JOIN T_BD_STOCK_L st ON st.FSTOCKID = T0.FSTOCKID AND st.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L owner ON owner.FORGID = T0.FOwnerId AND owner.FLOCALEID = {0} ", base.Context.UserLocale.LCID);

            // The customer, sales org, department, group, salesman, settlement, payer, stocker and
            // receiver names are looked up from the ids that BuildBusinessField returns per bill.
            builder.AppendFormat(" LEFT JOIN  T_BD_CUSTOMER_L CU_L ON CU_L.FCUSTID=U1.FCUSTOMERID AND CU_L.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L ORG ON ORG.FORGID=U1.FSALEORGID AND ORG.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_DEPARTMENT_L DEP_L ON DEP_L.FDEPTID=U1.FSALEDEPTID AND DEP_L.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN V_BD_OPERATORGROUP_L GRO ON GRO.FENTRYID=U1.FSALESGROUPID AND GRO.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN V_BD_SALESMAN_L SAL_L ON SAL_L.FID=U1.FSALESMANID AND SAL_L.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_CUSTOMER_L CUS1 ON CUS1.FCUSTID=U1.FSETTLEID AND CUS1.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_CUSTOMER_L CUS2 ON CUS2.FCUSTID=U1.FPAYERID AND CUS2.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN V_BD_WAREHOUSEWORKERS_L STO ON STO.FID=U1.FSTOCKERID AND STO.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_CUSTOMER_L CUS3 ON CUS3.FCUSTID=U1.FRECEIVERID AND CUS3.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L SO ON SO.FORGID=U1.FSTOCKORGID AND SO.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_SEC_USER TU ON TU.FUSERID=U1.FCREATORID ");
            // CU, DEP and SAL are joined without locale to give the number columns that the
            // customer, department and salesman range filters compare against; CU also feeds the
            // customer type.
            builder.AppendLine(" LEFT JOIN T_BD_CUSTOMER CU ON CU.FCUSTID=U1.FCUSTOMERID");
            builder.AppendLine(" LEFT JOIN T_BD_DEPARTMENT DEP ON DEP.FDEPTID=U1.FSALEDEPTID");
            builder.AppendLine(" LEFT JOIN V_BD_SALESMAN SAL ON SAL.fid=U1.FSALESMANID");

            if (this.chxExpense && !isSum)
            {
                // Expense detail joins. Each bill entry is repeated once per expense record of its
                // sequence entry under the accounting row whose dimension is calDimensionId. An
                // entry with no such record yields no expense row.
                builder.AppendFormat(" left join {0} seq on T0.FBILLFROMID=seq.FBILLFROMID and T0.FBILLENTRYID=seq.FBILLENTRYID", base.GetTable("T_HS_OutInStockSeq", null));
                builder.AppendFormat(" inner join {0} acct on seq.FACCTGID=acct.FID and acct.FDIMENSIONID={1}", "T_HS_OUTACCTG", this.calDimensionId);
                builder.AppendFormat(" inner join {0} t4 on seq.FEntryId=t4.FSeqEntryId  ", base.GetTable("T_HS_Expenses", null));
                builder.AppendFormat(" inner join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
                builder.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
            }

            // 1=1 lets every condition from GetOthersInOutFilter start with AND, including when it
            // returns nothing.
            builder.AppendFormat(" WHERE 1=1 {0} ", strWhere);
            // Executed with custParam so the range bounds are bound as parameters rather than
            // inlined.
            DBUtils.Execute(base.Context, builder.ToString(), custParam);
        }

        /// <summary>
        /// Union of the four bill headers, one row per sequence-table row of that bill. It gives
        /// InsertSeqRows the customer, sales, settlement, payer, receiver, stocker, creator, owner
        /// type and stock org ids for each entry.
        /// </summary>
        private string BuildBusinessField(string seqTableName)
        {
            StringBuilder builder = new StringBuilder();
            // Column names of the whole union come from this first SELECT only; later branches
            // line up by position, so their column order must match this one.
            builder.AppendLine(" select M0.FENTRYID,S1.FID,S1.FBILLNO,S1.FOBJECTTYPEID AS FFORMID, S1.FCUSTOMERID,S1.FSALEDEPTID,S1.FSALEORGID,S1.FSalesGroupID,S1.FSALESMANID,S1.FSETTLEID,S1.FPAYERID,");
            builder.AppendLine(" S1.FRECEIVERID,S1.FISINTERLEGALPERSON,' 'AS FRETURNREASON ");
            builder.AppendLine(" ,S1.FSTOCKERID,S1.FCREATORID,S1.FOWNERTYPEID,S1.FSTOCKORGID");
            // Each branch joins its header to the sequence table on bill id and form id
            // (FOBJECTTYPEID = FBILLFROMID), so a bill enters only through its own form's branch.
            builder.AppendFormat(" FROM T_SAL_OUTSTOCK S1 INNER JOIN {0} M0 ON S1.FID = M0.FBILLID AND M0.FBILLFROMID = S1.FOBJECTTYPEID", seqTableName);
            builder.AppendLine(" UNION ALL");
            // Because names follow position, S2.FRetcustId in the fifth place fills FCUSTOMERID
            // and S2.FSALEDEPTID AS FCUSTOMERID in the sixth place fills FSALEDEPTID; the alias
            // does not rename it.
            builder.AppendLine(" select M1.FENTRYID,S2.FID,S2.FBILLNO,S2.FOBJECTTYPEID AS FFORMID,S2.FRetcustId,S2.FSALEDEPTID AS FCUSTOMERID,S2.FSALEORGID,S2.FSaleGroupId AS FSalesGroupID,S2.FSALESMANID,S2.FSettleCustId AS FSETTLEID,");
            builder.AppendLine(" S2.FPayCustId AS FPAYERID,S2.FReceiveCustId AS FRECEIVERID,S2.FISINTERLEGALPERSON,S2.FRETURNREASON");
            builder.AppendLine(" ,S2.FSTOCKERID,S2.FCREATORID,S2.FOWNERTYPEID,S2.FSTOCKORGID");
            builder.AppendFormat(" FROM T_SAL_RETURNSTOCK S2 INNER JOIN {0} M1 ON S2.FID = M1.FBILLID AND M1.FBILLFROMID = S2.FOBJECTTYPEID", seqTableName);
            builder.AppendLine(" UNION ALL");
            // Transfer-in bills have no customer field. The customer is the one whose
            // FCORRESPONDORGID is the outgoing owner and whose FUSEORGID is the receiving owner,
            // or 0 when none matches, and the salesman, group, settlement, payer and receiver ids
            // are 0.
            builder.AppendLine(" select M2.FENTRYID,S3.FID,S3.FBILLNO,S3.FOBJECTTYPEID AS FFORMID,ISNULL(CUS.FCUSTID,0) AS FCUSTOMERID,S3.FSALEDEPTID,S3.FSALEORGID,0 AS FSalesGroupID,0 AS FSALESMANID,0 AS FSETTLEID,0 AS FPAYERID,0 AS FRECEIVERID,S3.FISINTERLEGALPERSON,' ' AS FRETURNREASON ");
            builder.AppendLine(",S3.FSTOCKERID,S3.FCREATORID,' ' AS FOWNERTYPEID,S3.FSTOCKORGID ");
            builder.AppendFormat(" FROM T_STK_STKTRANSFERIN S3 INNER JOIN {0} M2 ON S3.FID = M2.FBILLID AND M2.FBILLFROMID = S3.FOBJECTTYPEID", seqTableName);
            builder.AppendLine(" LEFT JOIN T_BD_CUSTOMER CUS ON S3.FOWNEROUTID = CUS.FCORRESPONDORGID AND S3.FOWNERINID = CUS.FUSEORGID");
            builder.AppendLine(" UNION ALL");
            // Transfer-out bills mirror transfer-in: the customer must correspond to the receiving
            // owner and belong to the outgoing owner. Sales org and department are also 0 here.
            builder.AppendLine("select M3.FENTRYID,S4.FID,S4.FBILLNO,S4.FOBJECTTYPEID AS FFORMID,ISNULL(CUS.FCUSTID,0) AS FCUSTOMERID,0 AS FSALEDEPTID,0 AS FSALEORGID,0 AS FSalesGroupID,0 AS FSALESMANID,0 AS FSETTLEID,0 AS FPAYERID,0 AS FRECEIVERID,S4.FISINTERLEGALPERSON,' ' AS FRETURNREASON ,S4.FSTOCKERID,S4.FCREATORID,' ' AS FOWNERTYPEID,S4.FSTOCKORGID ");
            builder.AppendFormat(" FROM T_STK_STKTRANSFEROUT S4 INNER JOIN {0} M3 ON S4.FID = M3.FBILLID AND M3.FBILLFROMID = S4.FOBJECTTYPEID", seqTableName);
            builder.AppendLine(" LEFT JOIN T_BD_CUSTOMER CUS ON S4.FOWNERINID = CUS.FCORRESPONDORGID AND S4.FOWNEROUTID = CUS.FUSEORGID");
            return builder.ToString();
        }

        /// <summary>
        /// Target column list for InsertSeqRows. Any column added or moved here needs the same
        /// change in that select list, and the expense columns appear only when chxExpense is set.
        /// </summary>
        private string GetInsertFields()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("(FBILLDATE,");
            builder.AppendLine("FCreateDate,");
            builder.AppendLine("FBillFormName,");
            builder.AppendLine("FBillFormId,");
            builder.AppendLine("FBillNo,");
            builder.AppendLine("FBillSeq,");
            builder.AppendLine("FBillId,");
            builder.AppendLine("FBillEntryId,");
            builder.AppendLine("FMATERIALID,");
            builder.AppendLine("FMaterialNumber,");
            builder.AppendLine("FMaterialName,");
            builder.AppendLine("FSpecification,");
            builder.AppendLine("FMaterialGroup,");
            builder.AppendLine("FCategoryID,");
            builder.AppendLine("FUnitId,");
            builder.AppendLine("FUnitName,");
            builder.AppendLine("FQty,");
            builder.AppendLine("FPrice,");
            builder.AppendLine("FAmount,");
            builder.AppendLine("FPrecision,");
            builder.AppendLine("FStockQtyPrecision,");
            builder.AppendLine("FSecStockQtyPrecision,");
            builder.AppendLine("FPriceDigits,");
            builder.AppendLine("FAmountDigits,");
            builder.AppendLine("FOwnerId,");
            builder.AppendLine("FOWNERTYPEID,");
            builder.AppendLine("FOwnerName,");
            builder.AppendLine("FSTOCKORGID,");
            builder.AppendLine("FStockId,");
            builder.AppendLine("FStockName,");
            builder.AppendLine("FSTOCKLOCId,");
            builder.AppendLine("FMTONO,");
            builder.AppendLine("FBomNumber,");
            builder.AppendLine("FAuxPropId,");
            builder.AppendLine("FLot,");
            builder.AppendLine("FOrderNumber,");
            builder.AppendLine("FCustomter,");
            builder.AppendLine("FCustomterType,");
            builder.AppendLine("FSalesOrgName,");
            builder.AppendLine("FSalesDept,");
            builder.AppendLine("FSalesGroName,");
            builder.AppendLine("FSalesName,");
            builder.AppendLine("FReturnReason,");
            builder.AppendLine("FSettleAccoun,");
            builder.AppendLine("FPayer,");
            builder.AppendLine("FConsignee,");



            if (this.chxExpense)
            {
                builder.AppendLine("FEXPENSEID,");
                builder.AppendLine("FEXPENSENAME,");
                builder.AppendLine("FISTOTAL,");
            }
            builder.AppendLine("FStoreName,");
            builder.AppendLine("FCreatName,");
            builder.AppendLine("FVOUCHERBILLNO,");
            builder.AppendLine("FISINTERLEGALPERSON)");
            return builder.ToString();
        }

        /// <summary>
        /// 构造临时表字段
        /// </summary>
        /// <returns></returns>
        private string BuildTempTableFields()
        {
            // Column definitions for the staging session table. Columns that InsertSeqRows does
            // not write, such as unit ids and names, stock and secondary quantities, memo, stock
            // status, custom material and the price and SN unit columns, are filled by the Update*
            // merges or stay null.
            StringBuilder builder = new StringBuilder();
            //固定的几个字段
            builder.AppendLine("(FBILLDATE DATETIME,");
            builder.AppendLine("FBillFormName NVARCHAR(30),");
            builder.AppendLine("FBillFormId VARCHAR(36),");
            builder.AppendLine("FBillNo VARCHAR(255),");
            builder.AppendLine("FBillSeq INT,");
            builder.AppendLine("FBillId INT,");
            builder.AppendLine("FBillEntryId INT,");
            builder.AppendLine("FMATERIALID  INT,");
            builder.AppendLine("FMaterialNumber VARCHAR(255),");
            builder.AppendLine("FMaterialName NVARCHAR(255),");
            builder.AppendLine("FSpecification NVARCHAR(510),");
            builder.AppendLine("FMaterialGroup NVARCHAR(255),");
            builder.AppendLine("FCategoryID NVARCHAR(160),");
            builder.AppendLine("FUnitId INT,");
            builder.AppendLine("FUnitName NVARCHAR(255),");
            // Quantities, prices and amounts keep 10 decimals here; rounding to user digits
            // happens only in the summary price and through the decimal control fields.
            builder.AppendLine("FQty decimal(28,10),");
            builder.AppendLine("FPrice decimal(28,10),");
            builder.AppendLine("FAmount decimal(28,10),");
            builder.AppendLine("FStockUnitId INT,");
            builder.AppendLine("FStockUnitName NVARCHAR(255),");
            builder.AppendLine("FStockQty decimal(28,10),");
            builder.AppendLine("FStockPrice decimal(28,10),");
            builder.AppendLine("FSecStockUnitId INT,");
            builder.AppendLine("FSecStockUnitName NVARCHAR(255),");
            builder.AppendLine("FSecStockQty DECIMAL(28,10),");
            builder.AppendLine("FSecStockPrice DECIMAL(28,10),");
            builder.AppendLine("FPrecision INT,");
            builder.AppendLine("FStockQtyPrecision INT,");
            builder.AppendLine("FSecStockQtyPrecision INT,");
            builder.AppendLine("FPriceDigits INT,");
            builder.AppendLine("FAmountDigits INT,");
            builder.AppendLine("FPriceUnitQtyPrice DECIMAL(28,10),");
            builder.AppendLine("FOwnerId INT,");
            builder.AppendLine("FOwnerName NVARCHAR(255),");
            builder.AppendLine("FOWNERTYPEID NVARCHAR(36),");
            builder.AppendLine("FStockId INT,");
            builder.AppendLine("FStockName NVARCHAR(255),");
            builder.AppendLine("FSTOCKORGID NVARCHAR(80),");
            builder.AppendLine("FSTOCKLOCId INT,");
            builder.AppendLine("FSTOCKLOCName NVARCHAR(1020),");
            builder.AppendLine("FMTONO NVARCHAR(510),");
            builder.AppendLine("FBomNumber NVARCHAR(255),");
            builder.AppendLine("FVOUCHERBILLNO NVARCHAR(255),");
            builder.AppendLine("FAuxPropId INT,");
            builder.AppendLine("FAuxPropName NVARCHAR(1020),");
            builder.AppendLine("FLot nvarchar(510),");
            builder.AppendLine("FStockStatus NVARCHAR(80),");
            builder.AppendLine("FMemo nvarchar(510),");
            builder.AppendLine("FStoreId INT,");
            builder.AppendLine("FStoreName nvarchar(255),");
            builder.AppendLine("FCreatName nvarchar(255),");
            builder.AppendLine("FCreateDate DATETIME,");
            // These defaults matter. When the expense columns are not inserted, FEXPENSEID becomes
            // ' ', so CleanExpQtyPrice skips the row, and FISTOTAL becomes 0, which matches the
            // FISTOTAL = 0 summary filter.
            builder.AppendLine("FEXPENSEID  varchar(255) default(' '),");
            builder.AppendLine("FEXPENSENAME nvarchar(255) default(' '),");
            builder.AppendLine("FISTOTAL int default(0),");
            //自定义伸缩行部分
            builder.AppendLine("FOrderNumber NVARCHAR(255),");
            builder.AppendLine("FCustomter NVARCHAR(255),");
            builder.AppendLine("FCustomterType NVARCHAR(255),");
            builder.AppendLine("FSalesOrgName NVARCHAR(255),");
            builder.AppendLine("FSalesDept NVARCHAR(255),");
            builder.AppendLine("FSalesGroName NVARCHAR(255),");
            builder.AppendLine("FSalesName NVARCHAR(255),");
            builder.AppendLine("FReturnReason NVARCHAR(255),");
            builder.AppendLine("FSettleAccoun NVARCHAR(255),");
            builder.AppendLine("FPayer NVARCHAR(255),");
            builder.AppendLine("FConsignee NVARCHAR(255),");
            builder.AppendLine("FCustomMaterId NVARCHAR(255),");
            builder.AppendLine("FCustomMaterName NVARCHAR(255),");
            builder.AppendLine("FISINTERLEGALPERSON NVARCHAR(80),");
            builder.AppendLine("FPRICEUNITID INT,");
            builder.AppendLine("FPRICEUNITQTY  DECIMAL(28,10),");
            builder.AppendLine("FSNUNITID INT,");
            builder.AppendLine("FSNQTY DECIMAL(28,10))");
            return builder.ToString();
        }

        /// <summary>
        /// Select list for TransferTempTable. It reads TU1, TU1L, TU2 and TU2L, which are joined
        /// there, and it ends with a comma because the sequence column is appended after it.
        /// </summary>
        private string BuildSelectFields()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("U0.FBILLDATE,");
            builder.AppendLine("U0.FBillFormName,");
            builder.AppendLine("U0.FBillNo,");
            builder.AppendLine("U0.FBillSeq,");
            builder.AppendLine("U0.FBillId,");
            builder.AppendLine("U0.FBillFormId,");
            builder.AppendLine("U0.FBillEntryId,");
            builder.AppendLine("U0.FMATERIALID,");
            builder.AppendLine("U0.FMaterialNumber,");
            builder.AppendLine("U0.FMaterialName,");
            builder.AppendLine("U0.FSpecification,");
            builder.AppendLine("U0.FMaterialGroup,");
            builder.AppendLine("U0.FCategoryID,");
            builder.AppendLine("U0.FUnitId,");
            builder.AppendLine("U0.FUnitName,");
            builder.AppendLine("U0.FQty,");
            builder.AppendLine("U0.FPrice,");
            builder.AppendLine("U0.FAmount,");
            builder.AppendLine("U0.FStockUnitId,");
            builder.AppendLine("U0.FPRICEUNITID,");
            builder.AppendLine("U0.FStockUnitName,");
            builder.AppendLine("U0.FStockQty,");
            builder.AppendLine("U0.FStockPrice,");
            builder.AppendLine("U0.FSecStockUnitId,");
            builder.AppendLine("U0.FSecStockUnitName,");
            builder.AppendLine("U0.FSecStockQty,");
            builder.AppendLine("U0.FSecStockPrice,");
            builder.AppendLine("U0.FPrecision,");
            builder.AppendLine("U0.FStockQtyPrecision,");
            builder.AppendLine("U0.FSecStockQtyPrecision,");
            builder.AppendLine("U0.FPriceDigits,");
            builder.AppendLine("U0.FAmountDigits,");
            builder.AppendLine("U0.FPriceUnitQtyPrice,");
            builder.AppendLine("U0.FOwnerName,");
            builder.AppendLine("U0.FStockId,");
            builder.AppendLine("U0.FStockName,");
            builder.AppendLine("U0.FSTOCKORGID,");
            builder.AppendLine("U0.FSTOCKLOCName,");
            builder.AppendLine("U0.FMTONO,");
            builder.AppendLine("U0.FBomNumber,");
            builder.AppendLine("U0.FVOUCHERBILLNO,");
            builder.AppendLine("U0.FAuxPropName,");
            builder.AppendLine("U0.FAuxPropId,");
            builder.AppendLine("U0.FLot,");
            builder.AppendLine("U0.FStockStatus,");
            builder.AppendLine("U0.FMemo,");
            builder.AppendLine("U0.FStoreId,");
            builder.AppendLine("U0.FCreateDate,");
            //自定义伸缩行部分
            builder.AppendLine("U0.FOrderNumber,");
            builder.AppendLine("U0.FCustomter,");
            builder.AppendLine("U0.FCustomterType,");
            builder.AppendLine("U0.FSalesOrgName,");
            builder.AppendLine("U0.FSalesDept,");
            builder.AppendLine("U0.FSalesGroName,");
            builder.AppendLine("U0.FSalesName,");
            builder.AppendLine("U0.FReturnReason,");
            builder.AppendLine("U0.FSettleAccoun,");
            builder.AppendLine("U0.FPayer,");
            builder.AppendLine("U0.FConsignee,");
            builder.AppendLine("U0.FCustomMaterId,");
            builder.AppendLine("U0.FCustomMaterName,");
            builder.AppendLine("U0.FISINTERLEGALPERSON,");
            builder.AppendLine("U0.FStoreName,");
            builder.AppendLine("U0.FCreatName,");
            // Price and SN unit names default to ' ' and their precisions to 0 when the unit is
            // not found.
            builder.AppendLine("ISNULL(TU1L.FNAME,' ') AS FPriceUnitName,");
            builder.AppendLine("ISNULL(TU1.FPrecision,0) AS FPriceUnitQtyPrecision,");
            builder.AppendLine("U0.FPRICEUNITQTY,");
            builder.AppendLine("ISNULL(TU2L.FNAME,' ') AS FSNUnitName,");
            builder.AppendLine("ISNULL(TU2.FPrecision,0) AS FSNQTYPRECISION,");
            builder.AppendLine("U0.FSNQTY,");
            builder.AppendLine("U0.FOWNERTYPEID,");

            // FISTOTAL is always copied so the summary filter set in GetSummaryColumnInfo can use
            // it. The expense id and name exist in the output only with the expense option.
            builder.AppendLine("U0.FISTOTAL,");

            if (this.chxExpense)
            {
                builder.AppendFormat(" U0.FEXPENSEID,", new object[0]);
                builder.AppendFormat(" U0.FEXPENSENAME,", new object[0]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        /// <param name="filter"></param>
        private string GetOthersInOutFilter(IRptParams filter, List<SqlParam> custParam)
        {
            //取客户过滤条件项 
            var customParameter = filter.FilterParameter.CustomFilter;
            // Each range bound is active only when its _Id entry is not "0". The chosen item's
            // Number is then bound as a string parameter and compared with >= or <=, so ranges
            // follow text order; for example, '10' sorts before '9'.
            StringBuilder sbWhere = new StringBuilder();

            if (Convert.ToString(customParameter["FSTARTMATERIALID_Id"]) != "0")
            {
                // The selected base data object is read through its Number property, so the bound
                // value is the code the user sees, not the internal id.
                custParam.Add(new SqlParam("@STARTMATERIALID", KDDbType.String, (customParameter["FSTARTMATERIALID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND T1.FNUMBER >=@STARTMATERIALID ");
            }
            if (Convert.ToString(customParameter["FENDMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDMATERIALID", KDDbType.String, (customParameter["FENDMATERIALID"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND T1.FNUMBER <=@ENDMATERIALID ");
            }
            // Customer bounds compare CU.FNUMBER from the bill header's customer. A row without a
            // customer fails any customer bound, because a comparison with null is not true.
            if (Convert.ToString(customParameter["FStartCustomer_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@STARTCUSTOMERID", KDDbType.String, (customParameter["FStartCustomer"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND CU.FNUMBER >=@STARTCUSTOMERID ");
            }
            if (Convert.ToString(customParameter["FEndCustomer_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDCUSTOMERID", KDDbType.String, (customParameter["FEndCustomer"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND CU.FNUMBER <=@ENDCUSTOMERID ");
            }
            if (Convert.ToString(customParameter["FStartSalesDept_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@STARTSALESDEPTID", KDDbType.String, (customParameter["FStartSalesDept"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND DEP.FNUMBER >=@STARTSALESDEPTID ");
            }
            if (Convert.ToString(customParameter["FEndSalesDept_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDSALESDEPTID", KDDbType.String, (customParameter["FEndSalesDept"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND DEP.FNUMBER <=@ENDSALESDEPTID ");
            }
            // Salesman bounds use SAL, which only sales outbound and return bills can match, since
            // the transfer branches supply salesman id 0.
            if (Convert.ToString(customParameter["FStartSalerId_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@STARTSALER", KDDbType.String, (customParameter["FStartSalerId"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND SAL.FNUMBER >=@STARTSALER ");
            }
            if (Convert.ToString(customParameter["FEndSalerId_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDSALERID", KDDbType.String, (customParameter["FEndSalerId"] as DynamicObject)["Number"]));
                sbWhere.AppendLine(" AND SAL.FNUMBER <=@ENDSALERID ");
            }
            // FCUSTOMERTYPE '1' keeps customers linked to an organisation, '2' keeps those with
            // FCORRESPONDORGID 0, and an empty or other value adds nothing. Rows without a
            // customer have a null FCORRESPONDORGID and are dropped by either choice.
            if (Convert.ToString(customParameter["FCUSTOMERTYPE"]) != "")
            {
                if (customParameter["FCUSTOMERTYPE"].ToString() == "1")
                {
                    sbWhere.AppendFormat(" AND CU.FCORRESPONDORGID>0", new object[0]);
                }
                else if (customParameter["FCUSTOMERTYPE"].ToString() == "2")
                {
                    sbWhere.AppendFormat(" AND CU.FCORRESPONDORGID=0 ", new object[0]);
                }
            }

            //费用项目范围
            DynamicObject expenseStart = customParameter["EXPENID"] as DynamicObject;
            DynamicObject expenseEnd = customParameter["ENDEXPENID"] as DynamicObject;
            // Each expense bound is added only when the matching item was chosen and the expense
            // tables are joined, so one end of the range can be left open.
            if (expenseStart != null && this.isExpenseDetail)
            {
                custParam.Add(new SqlParam("@STARTEXPENSEID", KDDbType.String, expenseStart["Number"]));
                sbWhere.Append(" and exp.FNUMBER >= @STARTEXPENSEID");
            }
            if (expenseEnd != null && this.isExpenseDetail)
            {
                custParam.Add(new SqlParam("@ENDEXPENSEID", KDDbType.String, expenseEnd["Number"]));
                sbWhere.Append(" and exp.FNUMBER <= @ENDEXPENSEID");
            }
            return sbWhere.ToString();
        }

        /// <summary>
        /// 关联其他表更新其他的字段值
        /// </summary>
        /// <param name="salesTable">临时表名称</param>
        /// <param name="filter">报表参数</param>
        private void UpdateOtherFields(string salesTable, IRptParams filter)
        {
            //1、销售出库单更新
            UpdateSalOutstock(salesTable, filter);
            //2、销售退货
            UpdateSalReturnStock(salesTable);
            //3、其他入库单
            UpdateStkTransferin(salesTable);
            //4、其他出库单
            UpdateStkTransferout(salesTable);
        }

        /// <summary>
        /// Fills the stock-unit, secondary-unit, memo, stock status, precision and customer columns
        /// for transfer-in rows. Quantities are negated, so a transfer-in of 5 shows as -5 in stock
        /// units, and the price unit and its quantity are set to 0.
        /// </summary>
        private void UpdateStkTransferin(string salesTable)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" MERGE INTO {0} U0 USING", salesTable);
            builder.AppendLine("(SELECT A.FID, A.FBILLNO,B.FENTRYID,ISNULL(C.FNAME,' ') AS FSecStockUnitName,-1*B.FSECQTY AS FSecStockQty,ISNULL(B.FNOTE,' ') AS FNOTE");
            builder.AppendLine(",B.FSECUNITID as FSecStockUnitId,ISNULL(D.FNAME,' ') AS FStockUnitName,B.FUNITID AS FStockUnitId,-1*B.FQTY AS FStockQty,0 as FPRICEUNITID,0 FPRICEUNITQTY ");
            builder.AppendLine(",ISNULL(S.FNAME,' ') AS FStockStatus,ISNULL(O.FNAME,' ') AS FCustomter,");
            // A missing unit gives precision 10, the same value InsertSeqRows used, so rows
            // without a unit keep a precision of 10.
            builder.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            builder.AppendLine(" FROM T_STK_STKTRANSFERIN A ");
            builder.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY B ON B.FID=A.FID");
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L C ON C.FUNITID=B.FSECUNITID AND C.FLOCALEID =  {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID AND D.FLOCALEID =  {0} ", base.Context.UserLocale.LCID);
            // The stock status comes from the entry's source stock status.
            builder.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L S ON S.FSTOCKSTATUSID=B.FSRCSTOCKSTATUSID AND S.FLOCALEID= {0} ", base.Context.UserLocale.LCID);
            // The customer column is replaced by the name of the outgoing owner organisation,
            // overwriting the customer name InsertSeqRows found.
            builder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L O ON O.FORGID=A.FOWNEROUTID AND O.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");
            // Rows match on entry id, bill id and bill number together; staged rows that find no
            // match are left unchanged.
            builder.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            builder.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            builder.AppendLine(" U0.FMemo=U1.FNOTE,");
            builder.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            builder.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            builder.AppendLine(" U0.FStockQty=U1.FStockQty,");
            builder.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            builder.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            builder.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            builder.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            builder.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            builder.AppendLine(" U0.FStockStatuS=U1.FStockStatus,");
            builder.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            builder.AppendLine(" U0.FCustomter=U1.FCustomter");
            AppServiceContext.DBService.Execute(Context, builder.ToString());
        }

        /// <summary>
        /// Same update as for transfer-in, but quantities keep their sign. The customer column
        /// takes the receiving owner organisation's name, the mirror of the transfer-in case.
        /// </summary>
        private void UpdateStkTransferout(string salesTable)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" MERGE INTO {0} U0 USING", salesTable);
            builder.AppendLine("(SELECT A.FID, A.FBILLNO,B.FENTRYID,ISNULL(C.FNAME,' ') AS FSecStockUnitName,B.FSECQTY AS FAUXUNITQTY,ISNULL(B.FNOTE,' ') AS FNOTE");
            builder.AppendFormat(" ,B.FSECUNITID as FSecStockUnitId,ISNULL(D.FNAME,' ') AS FStockUnitName,B.FUNITID AS FStockUnitId,B.FQTY AS FStockQty,0 as FPRICEUNITID,0 FPRICEUNITQTY ", new object[0]);
            builder.AppendFormat(" ,ISNULL(S.FNAME,' ') AS FStockStatus,ISNULL(O.FNAME,' ') AS FCustomter,", new object[0]);
            builder.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            builder.AppendFormat(" FROM T_STK_STKTRANSFEROUT A ", new object[0]);
            builder.AppendFormat(" INNER JOIN T_STK_STKTRANSFEROUTENTRY B ON B.FID=A.FID", new object[0]);
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L C ON C.FUNITID=B.FSECUNITID AND C.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FUNITID AND D.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L S ON S.FSTOCKSTATUSID=B.FSRCSTOCKSTATUSID AND S.FLOCALEID={0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L O ON O.FORGID=A.FOWNERINID AND O.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");
            builder.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            builder.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            builder.AppendLine(" U0.FMemo=U1.FNOTE,");
            builder.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            builder.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            builder.AppendLine(" U0.FStockQty=U1.FStockQty,");
            builder.AppendLine(" U0.FSecStockQty=U1.FAUXUNITQTY,");
            builder.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            builder.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            builder.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            builder.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            builder.AppendLine(" U0.FStockStatuS=U1.FStockStatus,");
            builder.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            builder.AppendLine(" U0.FCustomter=U1.FCustomter");
            AppServiceContext.DBService.Execute(Context, builder.ToString());
        }

        /// <summary>
        /// 更新销售退货后的数据
        /// </summary>
        /// <param name="salesTable"></param>
        private void UpdateSalReturnStock(string salesTable)
        {
            // Return rows get real quantity, secondary quantity and price-unit quantity negated;
            // for example, a return of 3 shows -3. The custom material id comes from FMapId with a
            // blank name, and precisions default to 10 when the unit is missing.
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" MERGE INTO {0} U0 USING", salesTable);
            builder.AppendLine("(SELECT A.FID, A.FBILLNO,B.FENTRYID,ISNULL(C.FNAME,' ') AS FSecStockUnitName,-1*B.FAUXUNITQTY AS FSecStockQty,ISNULL(B.FNOTE,' ') AS FNOTE ");
            builder.AppendLine(" ,B.FAuxUnitID as FSecStockUnitId,ISNULL(D.FNAME,' ') AS FStockUnitName,B.FUNITID AS FStockUnitId,-1*B.FREALQTY AS FStockQty,F.FPRICEUNITID,-1*F.FPRICEUNITQTY AS FPRICEUNITQTY ");
            builder.AppendLine(" ,ISNULL(S.FNAME,' ') AS FStockStatus,B.FSNUNITID,B.FSNQTY,B.FMapId AS FCustomMaterId,' ' AS FCustomMaterName,");
            builder.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            builder.AppendLine(" FROM T_SAL_RETURNSTOCK A ");
            builder.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY B ON B.FID=A.FID");
            // The inner join to T_SAL_RETURNSTOCKENTRY_F means an entry without a finance row is
            // not updated and keeps its inserted values.
            builder.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY_F F ON F.FENTRYID=B.FENTRYID");
            builder.AppendFormat(" left join T_BD_UNIT_L C ON C.FUNITID=B.FAuxUnitID AND C.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" left join T_BD_UNIT_L D ON D.FUNITID=B.FUNITID AND D.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L S ON S.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND S.FLOCALEID={0} ", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FAuxUnitID  ");
            builder.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");
            builder.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            builder.AppendLine(" U0.FMemo=U1.FNOTE,");
            builder.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            builder.AppendLine(" U0.FStockQty=U1.FStockQty,");
            builder.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            builder.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            builder.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            builder.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            builder.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            builder.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            builder.AppendLine(" U0.FStockStatuS=U1.FStockStatus,");
            builder.AppendLine(" U0.FCustomMaterId=U1.FCustomMaterId,");
            builder.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            builder.AppendLine(" U0.FCustomMaterName=U1.FCustomMaterName");
            AppServiceContext.DBService.Execute(Context, builder.ToString());
        }

        /// <summary>
        /// Updates sales outbound rows from a staging table built by GetUpdateSalOutStockTable.
        /// Besides units, quantities and custom material, it overwrites FAmount with FAMOUNT_LC and
        /// FPrice with the staged price taken from the entry's cost row.
        /// </summary>
        private void UpdateSalOutstock(string salesTable, IRptParams filter)
        {
            long acctSystemId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            long acctOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgPolicyId_Id"]);

            // The staging table is built and filled before the MERGE and dropped right after it,
            // so it exists only for this update.
            string outstockTable = GetUpdateSalOutStockTable(salesTable, filter);

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" MERGE INTO {0} U0 USING", salesTable);

            builder.AppendLine("(SELECT FAMOUNT_LC,FPrice,FID, FBILLNO,FENTRYID,FSecStockUnitName,FSecStockQty,FNOTE");
            builder.AppendLine(",FSecStockUnitId,FStockUnitName,FStockUnitId,FStockQty,FPRICEUNITID,FPRICEUNITQTY");
            builder.AppendLine(",FStockStatus,FCustomMaterId,FCustomMaterName,");
            builder.AppendLine(" FSTOCKPRECISION,FSECSTOCKPRECISION");
            builder.AppendFormat(" FROM {0} ", outstockTable);

            // Rows are matched on entry id alone, and the WHERE on the update limits changes to
            // rows whose form is SAL_OUTSTOCK. Rows of other forms with the same entry id are
            // therefore untouched.
            builder.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID )");
            builder.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            builder.AppendLine(" U0.FMemo=U1.FNOTE,");
            builder.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            builder.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            builder.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            builder.AppendLine(" U0.FStockQty=U1.FStockQty,");
            builder.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            builder.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            builder.AppendLine(" U0.FPRICEUNITID=U1.FPRICEUNITID,");
            builder.AppendLine(" U0.FPRICEUNITQTY=U1.FPRICEUNITQTY,");
            builder.AppendLine(" U0.FStockStatuS=U1.FStockStatus,");
            builder.AppendLine(" U0.FCustomMaterId=U1.FCustomMaterId,");
            builder.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            builder.AppendLine(" U0.FCustomMaterName=U1.FCustomMaterName,");
            // The amount and price now come from the accounting side rather than from the sequence
            // table.
            builder.AppendLine(" U0.FAmount=U1.FAMOUNT_LC,");
            builder.AppendLine(" U0.FPrice=U1.FPrice");
            builder.AppendLine(" where U0.FBillFormId = 'SAL_OUTSTOCK'");
            AppServiceContext.DBService.Execute(Context, builder.ToString());


            //删除临时表
            CommonFunction.DropTempTable(Context, outstockTable, true);
        }

        /// <summary>
        /// Creates a temporary table, fills it with sales outbound entries joined to their cost
        /// rows, resolves customer material numbers and names, and returns the table name. The
        /// caller drops the table once it is done with it.
        /// </summary>
        public string GetUpdateSalOutStockTable(string salesTable, IRptParams filter)
        {
            long acctSystemId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]);
            long acctOrgId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgOrgId_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgPolicyId_Id"]);

            string outstockTable = AppServiceContext.DBService.CreateTemporaryTableName(Context);
            CreateSalOutStockTable(outstockTable);

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("insert /*+append*/ into {0}(FAMOUNT_LC,FPrice,FID,FBILLNO,FENTRYID,FSecStockUnitName,FSecStockQty,FNOTE,FSecStockUnitId,FStockUnitName,FStockUnitId,FStockQty,FPRICEUNITID,FPRICEUNITQTY,FStockStatus,FCustomMaterId,FCustomMaterName,FSTOCKPRECISION,FSECSTOCKPRECISION,FCUSTMATID) ", outstockTable);
            builder.AppendLine(" SELECT SALOUTC.FAMOUNT_LC,SALOUTC.FPrice,A.FID, A.FBILLNO,B.FENTRYID,ISNULL(C.FNAME,' ') AS FSecStockUnitName,B.FAUXUNITQTY AS FSecStockQty,ISNULL(B.FNOTE,' ') AS FNOTE");
            builder.AppendLine(",B.FAuxUnitID as FSecStockUnitId,ISNULL(D.FNAME,' ') AS FStockUnitName,B.FUNITID AS FStockUnitId,B.FREALQTY AS FStockQty,F.FPRICEUNITID,F.FPRICEUNITQTY");
            builder.AppendLine(",ISNULL(S.FNAME,' ') AS FStockStatus,' ' AS FCustomMaterId,' ' AS FCustomMaterName,");

            builder.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION,B.FCUSTMATID ");

            builder.AppendLine(" FROM T_SAL_OUTSTOCK A ");
            builder.AppendLine(" INNER JOIN   T_SAL_OUTSTOCKENTRY B  ON B.FID=A.FID");
            // Only outbound entries already staged in salesTable are read. Entries with no cost
            // row for a dimension of the filter's accounting system, organisation and policy are
            // not staged, and they keep the amount InsertSeqRows wrote.
            builder.AppendFormat(" INNER JOIN {0} TM ON TM.FBILLENTRYID = B.FENTRYID AND TM.FBillFormId = 'SAL_OUTSTOCK' ", salesTable);
            builder.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F F ON F.FENTRYID=B.FENTRYID");

            builder.AppendFormat(" INNER JOIN T_SAL_OUTSTOCKentry_C SALOUTC ON B.FENTRYID=SALOUTC.FENTRYID");
            builder.AppendFormat(" INNER JOIN T_HS_CALDIMENSIONS HSCAL ON HSCAL.FDIMENSIONID=SALOUTC.FDIMENSIONID ");
            // The three ids come from the filter as Int64 values and are written into the SQL as
            // numbers.
            builder.AppendFormat(" AND HSCAL.FACCTSYSTEMID={0} ", acctSystemId);
            builder.AppendFormat(" AND HSCAL.FFINORGID={0} ", acctOrgId);
            builder.AppendFormat(" AND HSCAL.FACCTPOLICYID={0} ", acctPolicyId);

            builder.AppendFormat(" left join T_BD_UNIT_L C ON C.FUNITID=B.FAuxUnitID AND C.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" left join T_BD_UNIT_L D ON D.FUNITID=B.FUNITID AND D.FLOCALEID = {0} ", base.Context.UserLocale.LCID);
            builder.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L S ON S.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND S.FLOCALEID={0}", base.Context.UserLocale.LCID);
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FUNITID  ");
            builder.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FAuxUnitID  ");
            AppServiceContext.DBService.Execute(Context, builder.ToString());

            builder.Clear();
            // A second pass replaces FCUSTMATID with the mapped number and localized name from the
            // customer material mapping. Rows whose FCUSTMATID is blank or has no mapping keep the
            // ' ' written by the insert.
            builder.AppendFormat(" MERGE INTO {0} U0 USING", outstockTable);
            builder.AppendFormat(" (select v.fid, ISNULL(v.fnumber,' ') as fnumber, ISNULL(cu.fname,' ') as fname from  V_Sal_CustMatMapping v left join V_Sal_CustMatMapping_L cu on cu.fid=v.fid and cu.FLOCALEID={0}",
                                            base.Context.UserLocale.LCID);
            builder.AppendLine(" ) CUST ON CUST.fid = U0.FCUSTMATID");
            builder.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            builder.AppendLine(" U0.FCustomMaterId=CUST.fnumber,");
            builder.AppendLine(" U0.FCustomMaterName=CUST.fname ");
            builder.AppendLine(" where U0.FCUSTMATID != ' ' ");
            AppServiceContext.DBService.Execute(Context, builder.ToString());

            return outstockTable;
        }

        /// <summary>
        /// Every column is NOT NULL with a default, so a value missing from the insert falls back
        /// to 0 or ' ' instead of null.
        /// </summary>
        public void CreateSalOutStockTable(string salOutStockTable)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat(" create table {0} ", salOutStockTable);
            builder.AppendFormat("   ( ");
            builder.AppendFormat("      FAMOUNT_LC            decimal(23, 10) default(0) not null, ");
            builder.AppendFormat("      FPrice                decimal(23, 10) default(0) not null, ");
            builder.AppendFormat("      FID                   int default(0) not null, ");
            builder.AppendFormat("      FBILLNO               nvarchar(80) default(' ') not null, ");
            builder.AppendFormat("      FENTRYID              int default(0) not null, ");
            builder.AppendFormat("      FSecStockUnitName     nvarchar(160) default(' ') not null, ");
            builder.AppendFormat("      FSecStockQty          int default(0) not null, ");
            builder.AppendFormat("      FNOTE                 nvarchar(510) default(' ') not null, ");
            builder.AppendFormat("      FSecStockUnitId       int default(0) not null, ");
            builder.AppendFormat("      FStockUnitName        nvarchar(160) default(' ') not null, ");
            builder.AppendFormat("      FStockUnitId          int default(0) not null,  ");
            builder.AppendFormat("      FStockQty             int default(0) not null, ");
            builder.AppendFormat("      FPRICEUNITID          int default(0) not null, ");
            builder.AppendFormat("      FPRICEUNITQTY         int default(0) not null,  ");
            builder.AppendFormat("      FStockStatus          nvarchar(160) default(' ') not null, ");
            builder.AppendFormat("      FCustomMaterId        nvarchar(800) default(' ') not null,  ");
            builder.AppendFormat("      FCustomMaterName      nvarchar(400) default(' ') not null,  ");
            builder.AppendFormat("      FSTOCKPRECISION       int default(0) not null,  ");
            builder.AppendFormat("      FSECSTOCKPRECISION    int default(0) not null, ");
            builder.AppendFormat("      FCUSTMATID            nvarchar(60) default(' ') not null  ");
            builder.AppendFormat("   ) ");
            AppServiceContext.DBService.Execute(Context, builder.ToString());

            string idxName = CommonFunction.GetTempTableIndexName("");

            // The FENTRYID index serves the MERGE in UpdateSalOutstock, which matches on entry id.
            string sqlIdxCreate = string.Format("CREATE INDEX {0} ON {1}(FENTRYID) ", idxName, salOutStockTable);
            AppServiceContext.DBService.Execute(Context, sqlIdxCreate);

            idxName = CommonFunction.GetTempTableIndexName("");

            // The FCUSTMATID index serves the customer material MERGE in
            // GetUpdateSalOutStockTable.
            sqlIdxCreate = string.Format("CREATE INDEX {0} ON {1}(FCUSTMATID) ", idxName, salOutStockTable);
            AppServiceContext.DBService.Execute(Context, sqlIdxCreate);


        }
        /// <summary>
        /// 费用行的数量、单价清0
        /// </summary>
        /// <param name="tableName"></param>
        private void CleanExpQtyPrice(string tableName)
        {
            // Expense detail rows are the only ones with a non-blank FEXPENSEID, since total rows
            // carry N' ' and ordinary rows the column default ' '. Amounts are left alone, so each
            // expense row shows only its accounted amount while the total row keeps quantity and
            // price.
            string setFields = string.Format("update {0} set FQTY=0,FPRICE=0,FStockQty=0,FStockPrice=0,FSecStockQty=0,FSecStockPrice=0,FPriceUnitQtyPrice=0,FPriceUnitQty=0 where FEXPENSEID <> ' ' ", tableName);
            DBUtils.Execute(Context, setFields);
        }
    }
}
