/*
 * Builds a production material issue detail report from the base class's sequence table. Rows for
 * seven pick, feed and return forms are copied into a session temp table, filled in from their
 * source bill tables, and written with display names into the result table. BuildReportData drives
 * the flow: InsertSeqRows fills the temp table, per-form MERGE statements fill bill columns keyed
 * by form id, bill id and entry id, and TransferTempTable joins lookups, applies the user filter
 * and converts quantities. The chxExpense and hasExpense flags decide whether each entry yields a
 * total row plus one row per expense line, and GetSummaryColumnInfo picks which of those rows feed
 * subtotals. Filters on stock or second quantities and prices are applied last, by deleting rows
 * from the result table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using IxbeNo.BD.Contracts;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Report plug-in derived from AbstractOutInStockRpt. It reads the inherited members
    /// chxExpense, hasExpense, strSum, calDimensionId, UserPriceDigit and UserAmountDigit, and
    /// declares one instance field of its own, for the auxiliary property split table.
    /// </summary>
    [Description("生产发料明细表")]
    public class HSProductionMaterials : AbstractOutInStockRpt
    {
        /// <summary>
        /// Name of the auxiliary property split table that TransferTempTable builds when no cached
        /// table is available. It is empty until first built. Later TransferTempTable calls on the
        /// same instance reuse it instead of rebuilding it, and nothing here drops it.
        /// </summary>
        private string assiPropSpliteTable;

        /// <summary>
        /// After the base initializer runs, FPRODUCTID is mapped to FProductFNumber in the default
        /// display-instead columns, so the product shows by the number that BuildSelectFields
        /// supplies under that alias.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            //替换物料编码
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FPRODUCTID", "FProductFNumber");
        }
        /// <summary>
        /// A non-empty list from the base class is returned unchanged. Otherwise the list gets the
        /// production feed, pick and return forms, the simple production pick and return forms, and
        /// REM_PickMtrl and REM_ReturnMtrl, which are the seven forms the per-form merges handle.
        /// </summary>
        protected override List<string> BuildFormIds(IRptParams filter)
        {
            List<string> formIds = base.BuildFormIds(filter);
            if (!ListUtils.IsEmpty(formIds))
            {
                return formIds;
            }

            // 生产领料单
            formIds.Add("PRD_FeedMtrl");
            formIds.Add("PRD_PickMtrl");
            formIds.Add("PRD_ReturnMtrl");
            // 简单生产领料单
            formIds.Add("SP_PickMtrl");
            formIds.Add("SP_ReturnMtrl");
            formIds.Add("REM_PickMtrl");
            formIds.Add("REM_ReturnMtrl");
            return formIds;
        }
        /// <summary>
        /// In expense mode without hasExpense, only total rows (FISTOTAL = 1) feed subtotals.
        /// Otherwise only rows with FISTOTAL = 0 feed them. Outside expense mode that is every row,
        /// because InsertSeqRows never writes FISTOTAL there and the temp column defaults to 0.
        /// FPRICE is listed as AVG, and GetSummaryColumsSQL also appends its own weighted FPRICE
        /// expression.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            if (chxExpense && !hasExpense)
            {
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // hasExpense is cleared after the filter is chosen, so later reads of the flag on this
            // instance see false until something sets it again.
            hasExpense = false;
            return new List<SummaryField>
            {
                new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSecStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.AVG)
            };
        }

        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder selectSql = new StringBuilder();
            // Weighted price: total amount divided by total quantity, rounded to UserPriceDigit,
            // and 0 when the quantity sum is 0, so no division by zero occurs. Example: amounts
            // 100 and 50 on quantities 4 and 2 give 150 / 6 = 25, where a plain average of the row
            // prices 25 and 25 would only agree by chance.
            selectSql.AppendFormat(" ,case Sum(FQty)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FQty),{0})    end as FPRICE ", this.UserPriceDigit);
            return base.GetSummaryColumsSQL(summaryFields) + selectSql.ToString();
        }

        /// <summary>
        /// The base call must run first because InsertSeqRows reads seqTableName. The temp table
        /// lives only for this call: it is created, indexed, filled, transferred into tableName and
        /// dropped.
        /// </summary>
        protected override void BuildReportData(string seqTableName, IRptParams filter, string tableName)
        {
            base.BuildReportData(seqTableName, filter, tableName);   //生成序时簿

            string fields = this.BuildTempTableFields();

            // Session temp table with the columns of BuildTempTableFields. Every later step
            // reaches it only through this generated name.
            string tempTable = AppServiceContext.DBService.CreateSessionTemplateTable(this.Context, "TM_HS_PRODUCEMATEDETAIL", fields);
            // FMATERIALID is the column these rows are joined on for the T_BD_MATERIAL and
            // T_BD_MATERIALSTOCK lookups below.
            this.CreateIndexForTempTable("IDX_TM_HS_PRODUCMAT_MATID", tempTable, "FMATERIALID");
            // Expense mode without hasExpense. Total rows go in first (isSum true: bill amount,
            // FISTOTAL = 1, strSum label) and are enriched, and only then are the per-expense rows
            // added. Because the merges run before the second insert, per-expense rows never
            // receive the bill fields. The second insert also reads the total rows to copy
            // FPRODUCTNO.
            if (chxExpense && !hasExpense)
            {
                InsertSeqRows(seqTableName, filter, tempTable, true);
                UpdateOtherFields(tempTable, filter);
                UpdateFlexItem(tempTable);
                UpdateVoucherVchGroupNo(filter, tempTable);

                // isExp adds FPRODUCTNO from the matching total row. An entry with two expense
                // lines gets two rows with FISTOTAL = 0 beside its one total row.
                InsertSeqRows(seqTableName, filter, tempTable, false, true);
                // Quantities and prices are zeroed on the rows just added, which carry an expense
                // number. Their expense amounts stay, and the total rows keep the quantities.
                CleanExpQtyPrice(tempTable);
            }
            else
            {
                this.InsertSeqRows(seqTableName, filter, tempTable);   //生成临时表 
                // With hasExpense set, rows are inserted without the bill merges, the flex item
                // update or the voucher group update.
                if (!hasExpense)
                {
                    this.UpdateOtherFields(tempTable, filter);
                    this.UpdateFlexItem(tempTable);
                    UpdateVoucherVchGroupNo(filter, tempTable);
                }
            }
            // Creates tableName by SELECT INTO from the temp table, then converts units and
            // applies the held-back quantity filter.
            TransferTempTable(tempTable, filter, tableName);   //创建临时表
            // The drop is not reached if an earlier step throws.
            AppServiceContext.DBService.DropSessionTemplateTable(this.Context, tempTable);
        }

        #region 更新其他信息
        /// <summary>
        /// 更新其他信息
        /// </summary>
        private void UpdateOtherFields(string prdMaterialTable, IRptParams filter)
        {
            /*更新 生产领料单*/
            UpdatePrdPickMtrl(prdMaterialTable, filter);

            /*更新 生产退料单*/
            UpdatePrdReturnMtrl(prdMaterialTable, filter);
            // Each merge in this sequence matches the temp table on its own form id. It therefore
            // updates only rows of one form, and their order among themselves does not change the
            // result. UpdateSecUnit comes after all of them.
            UpdatePrdFeedMtrl(prdMaterialTable, filter);
            /*更新 简单生产领料单*/
            UpdateSpPickMtrl(prdMaterialTable, filter);

            /*更新 简单生产退料单*/
            UpdateSpReturnMtrl(prdMaterialTable, filter);

            UpdateRemPickMtrl(prdMaterialTable, filter);

            UpdateRemReturnMtrl(prdMaterialTable, filter);

            /*更新第二计量单位*/
            UpdateSecUnit(prdMaterialTable, filter);
        }


        /// <summary>
        /// Sets FStockUnitId and FSecStockUnitId on every temp row from the material's
        /// T_BD_MATERIALSTOCK data. The source is the temp table itself left-joined to that table,
        /// so a material without stock data gets null units. Rows are matched by date, bill number,
        /// entry id, material, sequence and total flag. In expense mode the expense id is also part
        /// of the key, so rows differing only by expense stay apart. A row with a null key column
        /// does not match and keeps its units. Running last, it replaces the FStockUnitId written
        /// by UpdateRemReturnMtrl.
        /// </summary>
        private void UpdateSecUnit(string prdMaterialTable, IRptParams filter)
        {
            StringBuilder mergeSql = new StringBuilder();
            mergeSql.AppendFormat(" MERGE INTO {0} AS  T0  USING   (  ", prdMaterialTable);
            mergeSql.AppendFormat("  SELECT tempDetail.fbillentryid, tempDetail.FBillDate,tempDetail.FBILLNO,tempDetail.FMATERIALID, tempDetail.FBillSeq,tempDetail.FISTOTAL,", prdMaterialTable);
            if (chxExpense)
            {
                mergeSql.AppendFormat(" tempDetail.FExpenseID, ");
            }
            mergeSql.AppendFormat(" MS.FSTOREUNITID,MS.FAUXUNITID     FROM {0} tempDetail ", prdMaterialTable);
            mergeSql.AppendFormat("   LEFT JOIN  T_BD_MATERIALSTOCK MS ON tempDetail.FMATERIALID = MS.FMaterialId ) T1 ");

            mergeSql.AppendFormat(" ON (T1.FBillDate=T0.FBillDate ");
            mergeSql.AppendFormat(" AND T1.FBILLNO=T0.FBILLNO ");
            mergeSql.AppendFormat(" AND T1.fbillentryid=T0.fbillentryid ");
            mergeSql.AppendFormat(" AND T1.FMATERIALID=T0.FMATERIALID ");
            mergeSql.AppendFormat(" AND T1.FBillSeq=T0.FBillSeq ");
            mergeSql.AppendFormat(" AND T1.FISTOTAL=T0.FISTOTAL ");
            if (chxExpense)
            {
                mergeSql.AppendFormat(" AND T1.FExpenseID=T0.FExpenseID ");
            }
            mergeSql.AppendFormat(" )   WHEN MATCHED THEN  UPDATE SET ");
            mergeSql.AppendLine(" T0.FStockUnitId = T1.FSTOREUNITID,");
            mergeSql.AppendLine(" T0.FSecStockUnitId = T1.FAUXUNITID ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }

        /// <summary>
        /// 更新 生产领料单
        /// </summary>
        private void UpdatePrdPickMtrl(string prdMaterialTable, IRptParams filter)
        {
            // Copies production pick data into matching temp rows. The source joins header T0,
            // entry T1 and the entry's _A table. The inner join on bill id, entry id and form id
            // limits it to entries already in the temp table.
            StringBuilder mergeSql = new StringBuilder();

            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            // Quantity precisions fall back to 10 when the unit is missing from T_BD_UNIT, the
            // same value InsertSeqRows seeds.
            mergeSql.AppendLine(" T1.FSTOCKACTUALQTY as FSTOCKACTUALQTY,T1.FSECUNITID,T1.FSECACTUALQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            // Work center and process come back as names in the user's language, not ids, with ' '
            // when missing. FOptQueue becomes FSeqNumber and FOPERID becomes FOperNumber.
            mergeSql.AppendLine(" ISNULL(T1W.FNAME,' ') AS FWorkCenterId,T1A.FOptQueue AS FSeqNumber,T1.FOPERID AS FOperNumber,ISNULL(T1P.FNAME,' ') AS FProcessNumber, T0.FSTOCKERID AS FStoreId, T0.FPICKERID AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID ");
            mergeSql.AppendLine(" FROM T_PRD_PICKMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA T1 ON T0.FID = T1.FID");
            mergeSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A T1A ON T1A.FENTRYID = T1.FENTRYID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            // The LCID condition keeps one row per id from each _L table, in the user's language.
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_WORKCENTER_L T1W ON T1A.FWORKCENTERID = T1W.FID AND T1W.FLOCALEID = {0}", Context.UserLocale.LCID);
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_PROCESS_L T1P ON T1.FPROCESSID = T1P.FID AND T1P.FLOCALEID = {0}", Context.UserLocale.LCID);
            // U0 and U1 are unit aliases only inside the source query. Outside it, U0 is the temp
            // table and U1 the source, as in the ON and SET clauses.
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_PRD_PICKMTRLDATA_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);

            mergeSql.AppendLine(" ) U1");
            // A temp row from another form never matches. A temp row without a source entry keeps
            // its current values.
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            // The bill's second unit goes to FBillSecStockUnitId, which the second UnitConvert
            // call in TransferTempTable is given as the bill-side unit. FSecStockUnitId itself is
            // set by UpdateSecUnit.
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId, ");
            mergeSql.AppendLine(" U0.FSeqNumber = U1.FSeqNumber, ");
            mergeSql.AppendLine(" U0.FOperNumber = U1.FOperNumber, ");
            mergeSql.AppendLine(" U0.FProcessNumber = U1.FProcessNumber, ");
            mergeSql.AppendLine(" U0.FWorkCenterId = U1.FWorkCenterId ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }

        /// <summary>
        /// 更新 生产退料单
        /// </summary>
        private void UpdatePrdReturnMtrl(string prdMaterialTable, IRptParams filter)
        {
            // Production return counterpart of the pick merge. It uses the returner as FPickId,
            // and stock and second quantities are negated, so returns offset issues in totals.
            StringBuilder mergeSql = new StringBuilder();

            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            // Example: a return entry of 5 stock units and 2 second units yields FSTOCKACTUALQTY
            // -5 and FSecStockQty -2.
            mergeSql.AppendLine(" -1*T1.FSTOCKQTY as FSTOCKACTUALQTY,T1.FSECUNITID,-1*T1.FSECSTOCKQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            mergeSql.AppendLine("  ISNULL(T1W.FNAME,' ') AS FWorkCenterId,T1.FOPERID AS FOperNumber,T1A.FOptQueue AS FSeqNumber,ISNULL(T1P.FNAME,' ') AS FProcessNumber ,T0.FSTOCKERID AS FStoreId,T0.FRETURNERID AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID ");
            mergeSql.AppendLine(" FROM T_PRD_RETURNMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY T1 ON T0.FID = T1.FID");
            mergeSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY_A T1A ON T1A.FENTRYID = T1.FENTRYID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_WORKCENTER_L T1W ON T1A.FWORKCENTERID = T1W.FID AND T1W.FLOCALEID = {0}", Context.UserLocale.LCID);
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_PROCESS_L T1P ON T1.FPROCESSID = T1P.FID AND T1P.FLOCALEID =  {0}", Context.UserLocale.LCID);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_PRD_RETURNMTRLENTRY_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);

            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            // Only this merge sets a second-unit price: the temp row's current FAmount divided by
            // the negated second quantity, or 0 when that quantity is 0. Example: FAmount 120 with
            // 4 second units returned gives 120 / -4 = -30.
            mergeSql.AppendLine(" U0.FSecStockPrice=CASE U1.FSECACTUALQTY WHEN 0 THEN 0 ELSE U0.FAmount/U1.FSECACTUALQTY END,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId, ");
            mergeSql.AppendLine(" U0.FSeqNumber = U1.FSeqNumber, ");
            mergeSql.AppendLine(" U0.FOperNumber = U1.FOperNumber, ");
            mergeSql.AppendLine(" U0.FProcessNumber = U1.FProcessNumber, ");
            mergeSql.AppendLine(" U0.FWorkCenterId = U1.FWorkCenterId ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }
        /// <summary>
        /// Feed entries keep quantities and units in the _Q table and their work center, operation
        /// and sequence on the entry row itself, whereas pick and return entries take work center
        /// and sequence from the _A table. The memo comes from FDESCRIPTION rather than FMEMO.
        /// </summary>
        private void UpdatePrdFeedMtrl(string prdMaterialTable, IRptParams filter)
        {
            StringBuilder mergeSql = new StringBuilder();

            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1Q.FSTOCKUNITID,", prdMaterialTable);
            mergeSql.AppendLine(" T1Q.FSTOCKACTUALQTY,T1Q.FSECACTUALQTY as FSECACTUALQTY,T1Q.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            mergeSql.AppendLine("  ISNULL(T1W.FNAME,' ') AS FWorkCenterId, T1.FOPERID AS FOperNumber,T1.FOptQueue AS FSeqNumber,ISNULL(T1P.FNAME,' ') AS FProcessNumber,T0.FSTOCKERID AS FStoreId,T0.FPICKERID AS FPickId,ISNULL(T0L.FDESCRIPTION,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID ");
            mergeSql.AppendLine(" FROM T_PRD_FEEDMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA T1 ON T0.FID = T1.FID");
            // The inner join drops feed entries that have no _Q row, so their temp rows keep the
            // seeded values.
            mergeSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA_Q T1Q ON T1Q.FENTRYID = T1.FENTRYID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_WORKCENTER_L T1W ON T1.FWORKCENTERID = T1W.FID AND T1W.FLOCALEID = {0}", Context.UserLocale.LCID);
            mergeSql.AppendFormat(" LEFT JOIN T_ENG_PROCESS_L T1P ON T1.FPROCESSID = T1P.FID AND T1P.FLOCALEID = {0}", Context.UserLocale.LCID);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1Q.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1Q.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_PRD_FEEDMTRLDATA_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);

            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId, ");
            mergeSql.AppendLine(" U0.FSeqNumber = U1.FSeqNumber, ");
            mergeSql.AppendLine(" U0.FOperNumber = U1.FOperNumber, ");
            mergeSql.AppendLine(" U0.FProcessNumber = U1.FProcessNumber, ");
            mergeSql.AppendLine(" U0.FWorkCenterId = U1.FWorkCenterId ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }

        /// <summary>
        /// 更新 简单生产领料单
        /// </summary>
        private void UpdateSpPickMtrl(string prdMaterialTable, IRptParams filter)
        {
            // Simple production pick entries have no work center or process data. Second unit and
            // quantity, precisions, creator, store, picker, stock status, memo, supply
            // organization and product number are copied.
            StringBuilder mergeSql = new StringBuilder();
            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            mergeSql.AppendLine(" T1.FSTOCKACTUALQTY,T1.FSECUNITID,T1.FSECACTUALQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            // Only the simple forms fill FPRODUCTNO here. In expense mode the per-expense rows
            // later copy it from the total rows during the second insert.
            mergeSql.AppendLine("  T0.FSTOCKERID AS FStoreId,T0.FPICKERID AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID,T1.FPRODUCTNO ");
            mergeSql.AppendLine(" FROM T_SP_PICKMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_SP_PICKMTRLDATA T1 ON T0.FID = T1.FID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_SP_PICKMTRLDATA_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);
            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId,");
            mergeSql.AppendLine(" U0.FPRODUCTNO = U1.FPRODUCTNO ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }

        /// <summary>
        /// 更新 简单生产退料单
        /// </summary>
        private void UpdateSpReturnMtrl(string prdMaterialTable, IRptParams filter)
        {
            // Simple production return counterpart of UpdateSpPickMtrl. It uses the returner as
            // FPickId, negates stock and second quantities, and copies the product number.
            StringBuilder mergeSql = new StringBuilder();
            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            mergeSql.AppendLine(" -1*T1.FSTOCKQTY as FSTOCKACTUALQTY,T1.FSECUNITID,-1*T1.FSECSTOCKQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            mergeSql.AppendLine("  T0.FSTOCKERID AS FStoreId,T0.FRETURNERID AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID,T1.FPRODUCTNO ");
            mergeSql.AppendLine(" FROM T_SP_RETURNMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_SP_RETURNMTRLENTRY T1 ON T0.FID = T1.FID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_SP_RETURNMTRLENTRY_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);
            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId,");
            mergeSql.AppendLine(" U0.FPRODUCTNO = U1.FPRODUCTNO ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }
        /// <summary>
        /// REM pick counterpart of the simple pick merge, without a product number.
        /// </summary>
        private void UpdateRemPickMtrl(string prdMaterialTable, IRptParams filter)
        {
            StringBuilder mergeSql = new StringBuilder();
            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            mergeSql.AppendLine("  T1.FSTOCKACTUALQTY,T1.FSECUNITID,T1.FSECACTUALQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            mergeSql.AppendLine("  T0.FSTOCKERID AS FStoreId,T0.FPICKERID  AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID ");
            mergeSql.AppendLine(" FROM T_REM_PICKMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA T1 ON T0.FID = T1.FID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_REM_PICKMTRLDATA_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);

            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");
            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }

        /// <summary>
        /// REM return merge: quantities negated and the returner as FPickId. It is the only
        /// per-form merge that also writes FStockUnitId, a value UpdateSecUnit replaces afterwards.
        /// </summary>
        private void UpdateRemReturnMtrl(string prdMaterialTable, IRptParams filter)
        {
            StringBuilder mergeSql = new StringBuilder();
            mergeSql.AppendFormat(" MERGE INTO {0} U0 USING (SELECT T1.FID,T0.FFORMID,T1.FENTRYID,T1.FSTOCKUNITID,", prdMaterialTable);
            mergeSql.AppendLine(" -1*T1.FSTOCKQTY as FSTOCKACTUALQTY,T1.FSECUNITID,-1*T1.FSECSTOCKQTY as FSECACTUALQTY,T1.FSECUNITID AS FSecStockUnitId,ISNULL(U0.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(U1.FPRECISION,10) AS FSECSTOCKPRECISION, ");
            mergeSql.AppendLine("  T0.FSTOCKERID AS FStoreId,T0.FRETURNERID AS FPickId,ISNULL(T0L.FMEMO,' ') as FDESCRIPTION,T0.FSTOCKORGID AS FSupplyOrgId,T0.FCREATORID AS FCREATORID,T1.FSTOCKSTATUSID AS FSTOCKSTATUSID ");
            mergeSql.AppendLine(" FROM T_REM_RETURNMTRL T0 ");
            mergeSql.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY T1 ON T0.FID = T1.FID");
            mergeSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FBILLID = T1.FID AND T2.FBILLENTRYID = T1.FENTRYID AND T0.FFORMID = T2.FBILLFORMID", prdMaterialTable);
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U0 ON U0.FUNITID = T1.FSTOCKUNITID  ");
            mergeSql.AppendLine(" LEFT JOIN T_BD_UNIT U1 ON U1.FUNITID = T1.FSECUNITID  ");
            mergeSql.AppendFormat(" LEFT JOIN T_REM_RETURNMTRLENTRY_L T0L ON T1.FENTRYID = T0L.FENTRYID AND T0L.FLOCALEID = {0} ", Context.UserLocale.LCID);

            mergeSql.AppendLine(" ) U1");
            mergeSql.AppendLine(" ON U1.FID = U0.FBILLID AND U1.FENTRYID = U0.FBILLENTRYID AND U1.FFORMID = U0.FBILLFORMID");

            mergeSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            mergeSql.AppendLine(" U0.FStockUnitId = U1.FSTOCKUNITID,");
            mergeSql.AppendLine(" U0.FBillSecStockUnitId = U1.FSecStockUnitId,");
            mergeSql.AppendLine(" U0.FSecStockQty = U1.FSECACTUALQTY,");
            mergeSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            mergeSql.AppendLine(" U0.FCREATORID = U1.FCREATORID,");
            mergeSql.AppendLine(" U0.FStoreId = U1.FStoreId,");
            mergeSql.AppendLine(" U0.FPickId = U1.FPickId, ");
            mergeSql.AppendLine(" U0.FSTOCKSTATUSID = U1.FSTOCKSTATUSID,");
            mergeSql.AppendLine(" U0.FMEMO = U1.FDESCRIPTION,");
            mergeSql.AppendLine(" U0.FSupplyOrgId = U1.FSupplyOrgId ");
            AppServiceContext.DBService.Execute(Context, mergeSql.ToString());
        }
        #endregion 更新其他信息

        /// <summary>
        /// Column list in parentheses for CreateSessionTemplateTable. Text columns default to ' '
        /// and FISTOTAL to 0, so a column no insert or merge writes for a row holds those values.
        /// CleanExpQtyPrice relies on an expense id of ' ' meaning the row is not an expense line.
        /// </summary>
        private string BuildTempTableFields()
        {
            StringBuilder fields = new StringBuilder();

            fields.AppendLine("(FBILLDATE DATETIME,");
            fields.AppendLine("FBillFormId VARCHAR(36),");
            fields.AppendLine("FBillNo VARCHAR(255) default ' ',");
            fields.AppendLine("FBillSeq INT,");
            fields.AppendLine("FBillId INT,");
            fields.AppendLine("FBillEntryId INT,");
            fields.AppendLine("FMATERIALID INT,");
            fields.AppendLine("FUnitId INT,");
            fields.AppendLine("FQty decimal(28,10),");
            fields.AppendLine("FPrice decimal(28,10),");
            fields.AppendLine("FAmount decimal(28,10),");
            fields.AppendLine("FStockUnitId INT,");
            fields.AppendLine("FStockQty decimal(28,10),");
            fields.AppendLine("FStockPrice decimal(28,10),");
            fields.AppendLine("FSecStockUnitId INT,");
            fields.AppendLine("FSecStockQty DECIMAL(28,10),");
            fields.AppendLine("FSecStockPrice DECIMAL(28,10),");
            fields.AppendLine("FPrecision INT,");
            fields.AppendLine("FStockQtyPrecision INT,");
            fields.AppendLine("FSecStockQtyPrecision INT,");
            // AppendFormat adds no line break here, unlike AppendLine; the commas alone separate
            // these columns.
            fields.AppendFormat("FPriceDigits INT,");
            fields.AppendFormat("FAmountDigits INT,");
            fields.AppendLine("FLot INT,");
            fields.AppendLine("FOwnerId INT,");
            fields.AppendLine("FStockId INT,");
            fields.AppendLine("FSTOCKLOCId INT,");
            fields.AppendLine("FSTOCKLOCName NVARCHAR(255) default ' ',");
            fields.AppendLine("FMTONO NVARCHAR(510) default ' ',");
            fields.AppendLine("FBomId INT,");
            fields.AppendLine("FVOUCHERBILLNO NVARCHAR(255) default ' ',");
            fields.AppendLine("FAuxPropId INT,");
            fields.AppendLine("FAuxPropName NVARCHAR(255) default ' ',");
            fields.AppendLine("FSTOCKSTATUSID INT,");
            fields.AppendLine("FMemo nvarchar(510) default ' ',");
            fields.AppendLine("FStoreId INT,");
            fields.AppendLine("FCREATORID INT,");
            fields.AppendLine("FCreateDate DATETIME,");
            fields.AppendLine("FEXPENSEID  varchar(255) default(' '),");
            fields.AppendLine("FEXPENSENAME nvarchar(255) default(' '),");
            fields.AppendLine("FISTOTAL int default(0),");
            fields.AppendLine("FDEPTID INT,");
            fields.AppendLine("FSupplyOrgId INT,");
            fields.AppendLine("FStockOrgId INT,");
            fields.AppendLine("FPickId INT,");
            fields.AppendLine("FOrderNo  NVARCHAR(255),");
            fields.AppendLine("FOrderSeq INT,");
            fields.AppendLine("FPRODUCTNO NVARCHAR(255) default ' ',");
            fields.AppendLine("FPRODUCTID INT,");
            fields.AppendLine("FWorkCenterId  NVARCHAR(80) default ' ',");
            fields.AppendLine("FSeqNumber VARCHAR(255) default ' ',");
            fields.AppendLine("FOperNumber VARCHAR(255) default ' ',");
            fields.AppendLine("FProcessNumber NVARCHAR(255) default ' ',");
            fields.AppendLine("FBillSecStockUnitId INT)");

            return fields.ToString();
        }

        /// <summary>
        /// 将数据通过序时簿汇总后放入到临时表里面
        /// </summary>
        private void InsertSeqRows(string seqTableName, IRptParams filter, string tempTable, bool isSum = false, bool isExp = false)
        {
            // Inserts one temp row per sequence row, or per expense line in expense detail mode,
            // filtered by the GetOthersInOutFilter fragments and their parameters. isSum marks the
            // total-row pass in expense mode. isExp adds FPRODUCTNO taken from rows already in the
            // temp table.
            List<SqlParam> custParam = new List<SqlParam>();
            string strWhere = this.GetOthersInOutFilter(filter, custParam);
            // The expense bounds refer to the exp alias, which is joined only for per-expense rows.
            if (!(chxExpense && !isSum))
            {
                // The removed texts must stay identical, spaces included, to the fragments
                // GetOthersInOutFilter appends. The matching parameters are dropped with them.
                strWhere = strWhere.Replace(" and exp.FNUMBER >= @StartExpNumber ", "").Replace(" and exp.FNUMBER <= @EndExpNumber ", "");
                custParam.RemoveAll(p => p.Name == "@StartExpNumber" || p.Name == "@EndExpNumber");
            }
            // Fields
            StringBuilder insertSql = new StringBuilder();
            // The SELECT below must produce columns in the order and under the conditions of
            // GetInsertFields(isExp). The three expense columns appear exactly when chxExpense is
            // set. FPRODUCTNO appears when isExp is set, which BuildReportData passes only
            // together with chxExpense.
            insertSql.AppendFormat(" INSERT INTO {0} {1}", tempTable, GetInsertFields(isExp));
            insertSql.AppendLine(" SELECT T0.FBILLDATE,");
            insertSql.AppendLine(" T0.FBILLFROMID as FBillFormId,");
            insertSql.AppendLine(" T0.FBILLNO as FBillNo,");
            insertSql.AppendLine(" T0.FBILLSEQID as FBillSeq,");
            insertSql.AppendLine(" T0.FBILLID as FBillId,");
            insertSql.AppendLine(" T0.FBillEntryId as FBillEntryId,");
            insertSql.AppendLine(" T0.FMATERIALID,");

            insertSql.AppendLine(" T0.FBASEUNITID as FUnitId,");
            // Quantity and price are the sequence table's base-unit values. Stock and second
            // quantities are filled later by the merges and UnitConvert.
            insertSql.AppendLine("  T0.FQTY  as FQty,");
            insertSql.AppendLine(" T0.FPRICE as FPrice,");
            //有费用不能显示汇总数据，总计中amount打数
            if (chxExpense && !isSum)
            {
                // Per-expense rows take the accounted amount of their t4 expense line instead of
                // the bill amount.
                insertSql.AppendLine("  t4.FAcctgAmount  as FAmount,");
            }
            else
            {
                insertSql.AppendLine("  T0.FAMOUNT  as FAmount,");
            }

            insertSql.AppendLine(" T0.FBASEUNITID as FPrecision,");
            // Both quantity precisions start at 10, and the per-form merges replace them for
            // matched rows.
            insertSql.AppendFormat(" {0} as FStockQtyPrecision,", 10);
            insertSql.AppendFormat(" {0} as FSecStockQtyPrecision,", 10);
            // Price and amount digits come from the user's settings and are stored on every row.
            insertSql.AppendFormat(" {0} as FPriceDigits,", UserPriceDigit);
            insertSql.AppendFormat(" {0} as FAmountDigits,", UserAmountDigit);

            insertSql.AppendLine(" T0.FOWNERID as FOwnerId,");
            insertSql.AppendLine(" T0.FStockId as FStockId,");
            insertSql.AppendLine(" T0.FSTOCKLOCID,");
            insertSql.AppendLine(" ISNULL(T0.FMTONO,' ') as FMTONO,");
            insertSql.AppendLine(" T0.FBOMID as FBomId,");
            insertSql.AppendLine(" T0.FAUXPROPID as FAuxPropId,");
            insertSql.AppendLine(" T0.FLOT as FLOT,");
            insertSql.AppendLine(" T0.FCreateDate,");
            if (chxExpense && !isSum)
            {
                insertSql.AppendLine(" isnull(exp.FNUMBER,N' ') as FEXPENSEID , isnull(exp_L.FNAME,N' ') as FEXPENSENAME,");
                insertSql.AppendLine(" 0 as FISTOTAL,");
            }
            else //汇总
            {
                // Outside expense mode no expense or total columns are selected, matching
                // GetInsertFields. Inside it, the total pass labels the row with strSum, an
                // expense id of ' ' and FISTOTAL = 1, so CleanExpQtyPrice leaves it alone.
                if (chxExpense)
                {
                    if (isSum)
                    {
                        insertSql.AppendFormat(" N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,", strSum);
                        insertSql.AppendLine(" 1 as FISTOTAL,");
                    }
                }
            }
            insertSql.AppendLine(" T0.FDEPTID as FDEPTID,");
            insertSql.AppendLine(" T0.FStockOrgId as FStockOrgId,");
            insertSql.AppendLine(" ISNULL(T0.FORDERNUMBER,' ') as FOrderNo,");
            insertSql.AppendLine(" ISNULL(T0.FORDERNUMBERSEQ,0) as FOrderSeq,");
            if (chxExpense)
            {
                if (isExp)
                {
                    insertSql.AppendLine(" T2.FPRODUCTNO,");
                }
            }
            insertSql.AppendLine(" N' ' as FVOUCHERBILLNO,T0.FPRODUCTID as FPRODUCTID ");
            // T1, dp, exp and Stock are the aliases the where fragments refer to, so each must be
            // joined whenever its filter is present.
            insertSql.AppendFormat(" FROM {0} T0", seqTableName);
            if (chxExpense)
            {
                if (isExp)
                {
                    // T2 is the temp table. At this point in expense mode it holds the total rows,
                    // matched by form id and entry id, which supply FPRODUCTNO for the new
                    // per-expense rows.
                    insertSql.AppendFormat(" INNER JOIN {0} T2 ON T0.FBILLFROMID=T2.FBILLFORMID AND T0.FBILLENTRYID=T2.FBILLENTRYID", tempTable);
                }
            }
            insertSql.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMATERIALID ");
            insertSql.AppendLine(" LEFT JOIN T_BD_DEPARTMENT dp ON dp.FDEPTID = T0.FDEPTID  ");
            // Expense detail joins: the sequence table from GetTable, its accounting record for
            // calDimensionId, one t4 row per expense line, and the expense item with its localized
            // name. The inner joins drop sequence rows with no accounting record for that
            // dimension or no expense line, so only entries with expenses appear in this pass.
            if (chxExpense && !isSum)
            {
                insertSql.AppendFormat(" left join {0} seq on T0.FBILLFROMID=seq.FBILLFROMID and T0.FBILLENTRYID=seq.FBILLENTRYID", this.GetTable("T_HS_OutInStockSeq", null));
                insertSql.AppendFormat(" inner join {0} acct on seq.FACCTGID=acct.FID and acct.FDIMENSIONID={1}", "T_HS_OUTACCTG", calDimensionId);
                insertSql.AppendFormat(" inner join {0} t4 on seq.FEntryId=t4.FSeqEntryId  ", this.GetTable("T_HS_Expenses", null));
                insertSql.AppendFormat(" inner join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
                insertSql.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);

            }
            // Stock is joined when either stock bound is non-null, which covers every case in
            // which GetOthersInOutFilter adds Stock.FNUMBER conditions.
            if (filter.FilterParameter.CustomFilter["FSTARTSTOCKNUMBER"] != null || filter.FilterParameter.CustomFilter["FENDSTOCKNUMBER"] != null)
            {
                insertSql.AppendFormat(" left join {0} Stock  on T0.FSTOCKID=Stock.FSTOCKID", "t_BD_Stock");
            }
            // WHERE 1=1 lets every fragment begin with ' and '. An empty fragment string keeps all
            // rows.
            insertSql.AppendFormat(" WHERE 1=1 {0} ", strWhere);

            // The collected parameters are bound here, matching the @names used in strWhere.
            DBUtils.Execute(Context, insertSql.ToString(), custParam);
        }

        /// <summary>
        /// Column list for InsertSeqRows, in the exact order its SELECT produces values. The
        /// chxExpense and isExp conditions here must stay in step with the ones there.
        /// </summary>
        private string GetInsertFields(bool isExp)
        {
            StringBuilder InsertFields = new StringBuilder();

            InsertFields.AppendLine("(FBILLDATE,");
            InsertFields.AppendLine("FBillFormId,");
            InsertFields.AppendLine("FBillNo,");
            InsertFields.AppendLine("FBillSeq,");
            InsertFields.AppendLine("FBillId,");
            InsertFields.AppendLine("FBillEntryId,");
            InsertFields.AppendLine("FMATERIALID,");
            InsertFields.AppendLine("FUnitId,");
            InsertFields.AppendLine("FQty,");
            InsertFields.AppendLine("FPrice,");
            InsertFields.AppendLine("FAmount,");
            InsertFields.AppendLine("FPrecision,");
            InsertFields.AppendLine("FStockQtyPrecision,");
            InsertFields.AppendLine("FSecStockQtyPrecision,");
            InsertFields.AppendFormat("FPriceDigits,");
            InsertFields.AppendFormat("FAmountDigits,");
            InsertFields.AppendLine("FOwnerId,");
            InsertFields.AppendLine("FStockId,");
            InsertFields.AppendLine("FSTOCKLOCId,");
            InsertFields.AppendLine("FMTONO,");
            InsertFields.AppendLine("FBomId,");
            InsertFields.AppendLine("FAuxPropId,");
            InsertFields.AppendLine("FLot,");
            InsertFields.AppendLine("FCreateDate,");
            if (chxExpense)
            {
                InsertFields.AppendLine("FEXPENSEID,");
                InsertFields.AppendLine("FEXPENSENAME,");
                InsertFields.AppendLine("FISTOTAL,");
            }
            InsertFields.AppendLine("FDEPTID,");
            InsertFields.AppendLine("FStockOrgId,");
            InsertFields.AppendLine("FOrderNo,");
            InsertFields.AppendLine("FOrderSeq,");


            if (isExp)
            {
                InsertFields.AppendLine("FPRODUCTNO,");
            }

            InsertFields.AppendLine("FVOUCHERBILLNO,");
            InsertFields.AppendLine("FPRODUCTID)");

            return InsertFields.ToString();
        }

        /// <summary>
        /// 最终的结果集
        /// </summary>
        private void TransferTempTable(string tempTable, IRptParams filter, string tableName)
        {
            //排序order by
            string strOrderBy = string.Format(" T.FBillDate asc,T.FBILLNO asc, T.FBillSeq asc,T.FISTOTAL desc {0}",
                            chxExpense ? " ,T.FExpenseID asc" : "");
            // The default order is date, bill number and entry sequence, with the total row
            // (FISTOTAL 1) before its expense rows, and in expense mode the expense rows by
            // expense id. A non-blank user sort string replaces the whole default.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.SortString))
            {
                strOrderBy = filter.FilterParameter.SortString;
            }

            string whereFilter = filter.FilterParameter.FilterString;

            StringBuilder selectSql = new StringBuilder();
            // KSQL_SEQ is formatted with the chosen order and added beside t.*. The user filter
            // applies to the derived table t, so it may use the aliases of BuildSelectFields.
            selectSql.AppendFormat(" SELECT t.*, {0} INTO {1} FROM(", string.Format(KSQL_SEQ, strOrderBy), tableName);
            selectSql.AppendFormat(" SELECT {0} ", BuildSelectFields());

            // 增加费用栏位
            if (!chxExpense)
            {
                // Outside expense mode the expense columns do not exist. Blank ones are added only
                // when the filter names them, so the filter still resolves.
                if (whereFilter.Contains("FEXPENSEID") || whereFilter.Contains("FEXPENSENAME"))
                {
                    selectSql.AppendFormat(",' ' AS FEXPENSEID");
                    selectSql.AppendFormat(",' ' AS FEXPENSENAME");
                }
            }
            #region 辅助属性分拆
            // Auxiliary property columns are needed only for $$FAuxPropId tokens in the filter.
            // The cached table from IAuxPropCacheService is used when its Item1 is true. Otherwise
            // a split table is built once and kept in assiPropSpliteTable.
            if (whereFilter.Contains("$$FAuxPropId"))
            {
                var auxService = AppServiceContext.GetService<IAuxPropCacheService>();
                var cacheAuxTable = auxService.GetAuxPropCacheTable(Context);
                if (string.IsNullOrWhiteSpace(this.assiPropSpliteTable) && !cacheAuxTable.Item1)
                {
                    // Only the property ids present in this run's temp table go into the split
                    // table, and a later call on the same instance reuses it as built.
                    string strSQL = string.Format("select distinct FAuxPropId from {0}", tempTable);

                    DynamicObjectCollection dycAuxPorp = DBUtils.ExecuteDynamicObject(Context, strSQL);
                    List<Int64> listAuxPropId = new List<long>();
                    if (!ListUtils.IsEmpty(dycAuxPorp))
                    {
                        listAuxPropId = dycAuxPorp.Select(i => Convert.ToInt64(i["FAuxPropId"])).ToList();
                    }

                    Dictionary<long, DynamicObject> dicAuxInfo = new Dictionary<long, DynamicObject>();
                    var dataService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);
                    // The dictionary passed in starts empty. The returned table name is stored and
                    // later joined on its FASSIPROPID column.
                    this.assiPropSpliteTable = dataService.CreateAuxPropData(Context, dicAuxInfo, listAuxPropId, "FASSIPROPID", 1);
                }

                if (!string.IsNullOrWhiteSpace(this.assiPropSpliteTable) || cacheAuxTable.Item1)
                {
                    var lstFAuxPropId = new List<string>();
                    // Each token runs from $$FAuxPropId to the next space or, if it comes earlier,
                    // the next comma. Example: in "$$FAuxPropIdX = 'A'" the token is
                    // $$FAuxPropIdX, selected as isnull(ASSITS.FASSIPROPIDX,N' ') FASSIPROPIDX.
                    int index = whereFilter.IndexOf("$$FAuxPropId");
                    while (index > -1)
                    {
                        int indexS = whereFilter.IndexOf(" ", index);
                        var indexOfComma = whereFilter.IndexOf(",", index);
                        if (indexOfComma < indexS && indexOfComma > -1)
                        {
                            indexS = indexOfComma;
                        }
                        // With no space after a token the loop stops, so a token that ends the
                        // filter string gets no column.
                        if (indexS <= -1)
                        {
                            break;
                        }
                        string cName = whereFilter.Substring(index, indexS - index);
                        lstFAuxPropId.Add(cName.Replace("$$FAuxPropId", "FASSIPROPID"));
                        // The search continues from the terminator, so each token is taken once.
                        // Repeated tokens produce repeated entries; each column is selected once.
                        index = whereFilter.IndexOf("$$FAuxPropId", indexS);
                    }
                    // 多个属性列设置
                    foreach (var item in lstFAuxPropId.Distinct())
                    {
                        selectSql.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", item);
                    }
                }
            }
            #endregion

            // The two inner material joins drop temp rows whose material lacks a T_BD_MATERIAL or
            // T_BD_MATERIALBASE row. The left joins that follow only add names.
            selectSql.AppendFormat(" FROM {0} T0", tempTable);
            selectSql.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMATERIALID ");
            selectSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE T1B ON T1B.FMATERIALID = T1.FMATERIALID ");

            selectSql.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L T1C ON T1C.FCATEGORYID = T1B.FCATEGORYID AND T1C.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L T2 ON T1.FMATERIALID = T2.FMATERIALID AND T2.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_META_OBJECTTYPE_L META ON META.FID = T0.FBillFormId AND META.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L T1G ON T1G.FID = T1.FMATERIALGROUP AND T1G.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L T3 ON T3.FUNITID = T0.FUnitId AND T3.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L TU0 ON TU0.FUNITID = T0.FSTOCKUNITID AND TU0.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L TU1 ON TU1.FUNITID = T0.FSecStockUnitId AND TU1.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L owner ON owner.FORGID = T0.FOwnerId AND owner.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_BD_STOCK_L st ON st.FSTOCKID = T0.FSTOCKID AND st.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendLine(" LEFT JOIN T_ENG_BOM BOM ON BOM.FID = T0.FBOMID ");
            selectSql.AppendFormat(" LEFT JOIN {0} batch on batch.FLOTID = T0.FLOT  ", "T_BD_LOTMASTER");
            selectSql.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L T7 ON T7.FSTOCKSTATUSID = T0.FSTOCKSTATUSID AND T7.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN V_BD_WAREHOUSEWORKERS_L V3 ON V3.fid = T0.FStoreId AND V3.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendLine(" LEFT JOIN T_SEC_USER T6 ON  T6.FUSERID = T0.FCREATORID ");
            selectSql.AppendFormat(" LEFT JOIN T_BD_DEPARTMENT_L dpl ON dpl.FDEPTID = T0.FDEPTID AND dpl.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L T5 ON T5.FORGID = T0.FSTOCKORGID AND T5.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L stockOrg ON stockOrg.FORGID = T0.FStockOrgId AND stockOrg.FLOCALEID = {0} ", Context.UserLocale.LCID);
            // Pickers are looked up both as staff and as employee info. BuildSelectFields picks
            // the employee name for the simple forms and the staff name for all others.
            selectSql.AppendFormat(" LEFT JOIN T_BD_STAFF_L T4 ON T4.FSTAFFID = T0.FPickId AND T4.FLOCALEID = {0} ", Context.UserLocale.LCID);
            selectSql.AppendFormat(" LEFT JOIN T_HR_EMPINFO_l Emp ON Emp.fid = T0.FPickId AND Emp.FLOCALEID = {0} ", Context.UserLocale.LCID);

            // The product's number and names come from the material tables by FPRODUCTID.
            // FProductFNumber is what Initialize displays in place of FPRODUCTID.
            selectSql.AppendLine(" LEFT JOIN T_BD_MATERIAL product ON product.FMATERIALID=T0.FPRODUCTID ");
            selectSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L productL ON productL.FMATERIALID = T0.FPRODUCTID AND productL.FLOCALEID = {0} ", Context.UserLocale.LCID);

            #region 辅助属性分拆
            if (whereFilter.Contains("$$FAuxPropId"))
            {
                var auxService = AppServiceContext.GetService<IAuxPropCacheService>();
                var cacheAuxTable = auxService.GetAuxPropCacheTable(Context);
                // The source chosen here is the same as above: the cache table when Item1 is true,
                // else the split table. The filter's tokens are then renamed to the FASSIPROPID
                // columns selected earlier.
                selectSql.AppendFormat(" LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = T0.FAuxPropId ", cacheAuxTable.Item1 ? cacheAuxTable.Item2 : this.assiPropSpliteTable);
                // 处理过滤字段
                whereFilter = whereFilter.Replace("$$FAuxPropId", "FASSIPROPID");
            }

            selectSql.AppendFormat(" ) t");

            //生成where 表达式
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(whereFilter))
            {
                // Filters on stock or second quantities and prices cannot apply yet, because these
                // columns are given to UnitConvert only after the SELECT INTO.
                // GetFilterDataAfterInsertData reapplies them.
                if (whereFilter.Contains("FStockQty") || whereFilter.Contains("FStockPrice") || whereFilter.Contains("FSecStockQty") || whereFilter.Contains("FSecStockPrice"))
                {
                    // The whole filter becomes 1=1, so every other condition in that filter also
                    // waits for the later delete.
                    whereFilter = " 1=1";
                }
                selectSql.AppendFormat(" where {0} ", whereFilter);
            }
            #endregion
            //trans数量
            AppServiceContext.DBService.Execute(this.Context, selectSql.ToString());
            //辅助数量统一转换
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FStockUnitId", "FQty", "FStockQty", "FStockPrice", "FMATERIALID");
            // The first call is given FUnitId, FStockUnitId, FQty, FStockQty and FStockPrice. This
            // one is given the bill's second unit, the material's second unit from UpdateSecUnit,
            // FSecStockQty as both quantity columns, and FSecStockPrice.
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FBillSecStockUnitId", "FSecStockUnitId", "FSecStockQty", "FSecStockQty", "FSecStockPrice", "FMATERIALID");

            // Runs last, once the UnitConvert calls have run, to apply the filter held back above.
            this.GetFilterDataAfterInsertData(filter, tableName);
        }

        /// <summary>
        /// Display columns for the inner SELECT of TransferTempTable. These aliases are what the
        /// user filter and sort string can name. Missing names become ' '.
        /// </summary>
        private string BuildSelectFields()
        {
            StringBuilder selectFields = new StringBuilder();

            selectFields.AppendLine("T0.FBILLDATE,");
            selectFields.AppendLine("META.FNAME as FBillFormName,");
            selectFields.AppendLine("T0.FBillNo,");
            selectFields.AppendLine("T0.FBillSeq,");
            selectFields.AppendLine("T0.FBillId,");
            selectFields.AppendLine("T0.FBillFormId,");
            selectFields.AppendLine("T0.FBillEntryId,");
            selectFields.AppendLine("T1.FMATERIALID AS FMATERIALID,");
            selectFields.AppendLine("T1.FNumber AS FMaterialNumber,");
            selectFields.AppendLine("T2.FNAME AS FMaterialName,");
            selectFields.AppendLine("T2.FSPECIFICATION AS FSpecification,");
            selectFields.AppendLine("ISNULL(T1G.FNAME,' ') AS FMaterialGroup,");
            selectFields.AppendLine("ISNULL(T1C.FNAME,' ') AS FCategoryID,");
            selectFields.AppendLine("T0.FUnitId,");
            selectFields.AppendLine("T0.FStockUnitId,");
            selectFields.AppendLine("T0.FSecStockUnitId,");
            selectFields.AppendLine("T3.FNAME AS FUnitName,");
            selectFields.AppendLine("T0.FQty,");
            // The price is cast to UserPriceDigit decimals from the 10-digit temp value. With 2
            // digits, 3.14159 becomes 3.14.
            selectFields.AppendFormat("CONVERT(DECIMAL(28,{0}),T0.FPrice) AS FPrice,", UserPriceDigit);
            selectFields.AppendLine("T0.FAmount,");
            selectFields.AppendLine("ISNULL(TU0.FNAME,' ') AS FStockUnitName,");
            selectFields.AppendLine("T0.FStockQty,");
            selectFields.AppendFormat("ISNULL(CONVERT(DECIMAL(28,{0}),T0.FStockPrice),0) AS FStockPrice,", UserPriceDigit);
            selectFields.AppendLine("ISNULL(TU1.FNAME,' ') AS FSecStockUnitName,");
            selectFields.AppendLine("T0.FSecStockQty,");
            selectFields.AppendFormat("ISNULL(CONVERT(DECIMAL(28,{0}),T0.FSecStockPrice),0) AS FSecStockPrice,", UserPriceDigit);
            selectFields.AppendLine("T0.FPrecision,");
            selectFields.AppendLine("T0.FStockQtyPrecision,");
            selectFields.AppendLine("T0.FSecStockQtyPrecision,");
            selectFields.AppendLine("T0.FPriceDigits,");
            selectFields.AppendLine("T0.FAmountDigits,");
            selectFields.AppendLine("ISNULL(owner.FNAME,' ') AS FOwnerName,");
            selectFields.AppendLine("T0.FSTOCKID,");
            selectFields.AppendLine("ISNULL(st.FNAME,' ')  AS FStockName,");
            selectFields.AppendLine("T0.FSTOCKLOCId,");
            selectFields.AppendLine("T0.FSTOCKLOCName,");
            selectFields.AppendLine("T0.FMTONO,");
            selectFields.AppendLine("ISNULL(BOM.FNUMBER,' ') AS FBomNumber,");
            selectFields.AppendLine("T0.FVOUCHERBILLNO,");
            selectFields.AppendLine("T0.FAuxPropId,");
            selectFields.AppendLine("T0.FAuxPropName,");
            selectFields.AppendLine("ISNULL(batch.FNUMBER,' ') AS FLOT,");

            selectFields.AppendLine("ISNULL(T7.FNAME,' ') AS FStockStatus,");
            selectFields.AppendLine("T0.FMemo,");
            selectFields.AppendLine("ISNULL(V3.FNAME,' ') AS FStoreName,");
            selectFields.AppendLine("ISNULL(T6.FNAME,' ') AS FCreatName,");
            selectFields.AppendLine("T0.FCreateDate,");
            selectFields.AppendLine("ISNULL(dpl.FNAME,' ') AS FDeptName,");
            selectFields.AppendLine("ISNULL(T5.FNAME,' ')  AS FSupplyOrgName,");
            selectFields.AppendLine("ISNULL(stockOrg.FName,' ') AS FStockOrgName,");
            // Simple production pick and return rows resolve FPickId through employee info, all
            // other forms through staff.
            selectFields.AppendLine("case T0.FBillFormId when 'SP_PickMtrl' then ISNULL(Emp.FNAME,' ')  when 'SP_ReturnMtrl' then ISNULL(Emp.FNAME,' ') else ISNULL(T4.FNAME,' ') end AS FPickName,");
            selectFields.AppendLine("T0.FOrderNo,");
            selectFields.AppendLine("T0.FOrderSeq,");
            selectFields.AppendLine("T0.FPRODUCTID,");
            selectFields.AppendLine("ISNULL(productL.FNAME,' ') AS FProductName,");
            selectFields.AppendLine("ISNULL(product.FNumber,' ') AS FProductFNumber,");
            selectFields.AppendLine("ISNULL(productL.FSPECIFICATION,' ') AS FProSpecification,");

            selectFields.AppendLine("T0.FWorkCenterId,");
            selectFields.AppendLine("T0.FSeqNumber,");
            selectFields.AppendLine("T0.FOperNumber,");
            selectFields.AppendLine("T0.FProcessNumber,");
            selectFields.AppendLine("T0.FISTOTAL,");
            // Expense columns are selected only in expense mode. Otherwise TransferTempTable adds
            // blank ones when the filter needs them.
            if (chxExpense)
            {
                selectFields.AppendFormat(" T0.FEXPENSEID,");
                selectFields.AppendFormat(" T0.FEXPENSENAME,");
            }
            selectFields.AppendLine("T0.FPRODUCTNO,");
            selectFields.AppendLine("T0.FBillSecStockUnitId");

            return selectFields.ToString();
        }

        /// <summary>
        /// Turns the custom filter into ' and ...' fragments for InsertSeqRows, adding one named
        /// parameter per bound to custParam. Text bounds are skipped when empty. Material and
        /// department bounds are skipped when the id is 0, and expense and stock bounds when no
        /// object is chosen. Material, department, expense and stock bounds compare numbers, not
        /// ids.
        /// </summary>
        private string GetOthersInOutFilter(IRptParams filter, List<SqlParam> custParam)
        {
            DynamicObject censtomFilter = filter.FilterParameter.CustomFilter;
            // 出入库类型，单据编号，物料编码，仓库
            StringBuilder whereFilter = new StringBuilder();

            // 单据编号
            if (!string.IsNullOrEmpty(Convert.ToString(censtomFilter["StartBILLNO"])))
            {
                // Bill number bounds compare strings, so ranges follow text order: 'B10' sorts
                // before 'B9'.
                custParam.Add(new SqlParam("@StartBILLNO", KDDbType.String, censtomFilter["StartBILLNO"]));
                whereFilter.AppendLine(" and t0.FBILLNO >=@StartBILLNO ");
            }
            if (!string.IsNullOrEmpty(Convert.ToString(censtomFilter["ENDBILLNO"])))
            {
                custParam.Add(new SqlParam("@ENDBILLNO", KDDbType.String, censtomFilter["ENDBILLNO"]));
                whereFilter.AppendLine(" and t0.FBILLNO <=@ENDBILLNO ");
            }
            // 物料
            if (Convert.ToInt64(censtomFilter["StartMATERIALID_Id"]) != 0)
            {
                // The bound uses the Number of the selected material object, not the id tested
                // above.
                custParam.Add(new SqlParam("@StartMATERIALID", KDDbType.String, (censtomFilter["StartMATERIALID"] as DynamicObject)["Number"]));
                whereFilter.AppendLine(" and  T1.FNUMBER >=@StartMATERIALID ");
            }
            if (Convert.ToInt64(censtomFilter["ENDMATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@ENDMATERIAL", KDDbType.String, (censtomFilter["ENDMATERIALID"] as DynamicObject)["Number"]));
                whereFilter.AppendLine(" and  T1.FNUMBER <= @ENDMATERIAL ");
            }
            //部门
            if (Convert.ToInt64(censtomFilter["DeptId_Id"]) != 0)
            {
                // The start department is an inclusive lower bound on the department number, and
                // EndDeptId the inclusive upper bound.
                custParam.Add(new SqlParam("@DeptId", KDDbType.String, (censtomFilter["DeptId"] as DynamicObject)["Number"]));
                whereFilter.AppendLine(" and  dp.FNUMBER >=@DeptId ");
            }
            if (Convert.ToInt64(censtomFilter["EndDeptId_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@EndDeptId", KDDbType.String, (censtomFilter["EndDeptId"] as DynamicObject)["Number"]));
                whereFilter.AppendLine(" and  dp.FNUMBER <= @EndDeptId ");
            }

            //工单号
            if (!string.IsNullOrEmpty(Convert.ToString(censtomFilter["StartProOrderNo"])))
            {
                custParam.Add(new SqlParam("@StartOrderNo", KDDbType.String, censtomFilter["StartProOrderNo"]));
                whereFilter.AppendLine(" and t0.FORDERNUMBER >=@StartOrderNo ");
            }
            if (!string.IsNullOrEmpty(Convert.ToString(censtomFilter["EndProOrderNo"])))
            {
                custParam.Add(new SqlParam("@EndOrderNo", KDDbType.String, censtomFilter["EndProOrderNo"]));
                whereFilter.AppendLine(" and t0.FORDERNUMBER <=@EndOrderNo ");
            }
            //费用项目
            DynamicObject dynStart = censtomFilter["EXPENID"] as DynamicObject;
            DynamicObject dynEnd = censtomFilter["ENDEXPENID"] as DynamicObject;
            // Expense bounds are added whenever an expense object is chosen. InsertSeqRows strips
            // these exact texts when exp is not joined.
            if (dynStart != null)
            {
                custParam.Add(new SqlParam("@StartExpNumber", KDDbType.String, Convert.ToString(dynStart["Number"])));
                whereFilter.AppendFormat(" and exp.FNUMBER >= @StartExpNumber ");
            }
            if (dynEnd != null)
            {
                custParam.Add(new SqlParam("@EndExpNumber", KDDbType.String, Convert.ToString(dynEnd["Number"])));
                whereFilter.AppendFormat(" and exp.FNUMBER <= @EndExpNumber ");
            }

            //添加发出仓库，接收仓库条件筛选
            DynamicObject dynStockStart = censtomFilter["FSTARTSTOCKNUMBER"] as DynamicObject;
            DynamicObject dynStockEnd = censtomFilter["FENDSTOCKNUMBER"] as DynamicObject;
            // Stock bounds rely on the Stock join InsertSeqRows adds when either stock filter
            // value is set.
            if (dynStockStart != null)
            {
                custParam.Add(new SqlParam("@StartStockNumber", KDDbType.String, Convert.ToString(dynStockStart["Number"])));
                whereFilter.AppendFormat(" and Stock.FNUMBER >= @StartStockNumber ");
            }
            if (dynStockEnd != null)
            {
                custParam.Add(new SqlParam("@EndStockNumber", KDDbType.String, Convert.ToString(dynStockEnd["Number"])));
                whereFilter.AppendFormat(" and Stock.FNUMBER <= @EndStockNumber ");
            }
            // With no bound set, the result is an empty string and only WHERE 1=1 remains.
            return whereFilter.ToString();
        }

        /// <summary>
        /// In expense mode this leaves each entry's quantity on its total row only, while the
        /// expense rows keep just their amounts. Rows with FEXPENSEID ' ' are not touched.
        /// </summary>
        private void CleanExpQtyPrice(string tableName)
        {
            string strSql = string.Format("update {0} set FQTY=0,FPRICE=0,FStockQty=0,FStockPrice=0,FSecStockQty=0,FSecStockPrice=0 where FEXPENSEID <> ' ' ", tableName);

            DBUtils.Execute(Context, strSql);
        }
        /// <summary>
        /// 重新根据辅助属性和费用进行过滤（避免错误传递筛选条件，导致数据没有过滤）
        /// </summary>
        protected virtual void GetFilterDataAfterInsertData(IRptParams filter, string strTempTable)
        {
            //辅助属性过滤栏目
            //費用項目過濾在insertSeqRows方法裡面
            Dictionary<string, string> dictAssProp = filter.FilterParameter.FilterRows.Select(i => i.FilterField.FieldName).Distinct().
                ToDictionary(k => k, v => v);

            // Runs only when the filter names stock or second quantities or prices, the same test
            // TransferTempTable uses to drop it.
            string strWhere = filter.FilterParameter.FilterString;
            if (strWhere.Contains("FStockQty") || strWhere.Contains("FStockPrice") || strWhere.Contains("FSecStockQty") || strWhere.Contains("FSecStockPrice"))
            {
                StringBuilder deleteSql = new StringBuilder();
                // Deletes each row whose bill and entry have no row satisfying the filter.
                // Unqualified filter columns resolve to t1. Example: an entry with a total row of
                // FStockQty 10 and expense rows of 0 survives FStockQty > 5 as a whole, because
                // its total row matches.
                deleteSql.AppendFormat(" DELETE FROM {0} WHERE NOT EXISTS(", strTempTable);
                // The table name qualifies the outer row because the delete target has no alias.
                // t1 is the same table seen again inside the subquery.
                deleteSql.AppendFormat(" SELECT 1 FROM {0} t1 WHERE {0}.FBillEntryId=t1.FBillEntryId AND {0}.FBillId=t1.FBillId AND {1})", strTempTable, strWhere);
                AppServiceContext.DBService.Execute(Context, deleteSql.ToString());
            }
        }

    }
}
