/*
 * Fills a report temp table with one row per priced document line, read from one of four source
 * tables (T_PUR_POORDER, T_STK_INSTOCK, T_IV_PURCHASEIC or T_AP_PAYABLE) chosen by the requested
 * price source. GetFilterData builds a single INSERT ... SELECT statement in a StringBuilder. It
 * starts with a fixed column list, adds optional supplier and business-type columns chosen by two
 * flags, then a per-source FROM/JOIN/WHERE block, then optional data-isolation SQL from the base
 * data service. Prices and tax prices are moved into local currency with the organisation's
 * exchange rate and into the material's purchase price unit, and quantities are scaled the
 * opposite way. The caller's filter text and the run value @FSEQ both go into the statement, which
 * runs as a one-item batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM.PUR;

using IxbeNo.SCM.Contracts;

using System;
using System.Collections.Generic;
using System.Text;
using ServiceFactory = IxbeNo.BD.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        #region 采购价格分析表
        /// <summary>
        /// Builds and runs one INSERT ... SELECT into tmpFilterRptTbl; nothing is returned, and the
        /// inserted rows are the result. args.PriceSource must be non-null because it is
        /// upper-cased for the switch. filter is spliced verbatim after WHERE, so it must be a
        /// valid predicate over the aliases used below (TPP header, TPPE entry, TBM material and so
        /// on), which every source block defines under the same names.
        /// </summary>
        private void GetFilterData(Context ctx, string seq, PurchasePriceAnalyzeFilterArgs args, string filter, string tmpFilterRptTbl)
        {
            // Holds the single statement handed to DBUtils.ExecuteBatch at the end.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sb = new StringBuilder();
            // The user's locale id picks the language row in every *_L name table joined below, so
            // names come out in the caller's language. These are LEFT JOINs, so a missing
            // translation leaves the name NULL instead of dropping the line.
            int lcid = ctx.UserLocale.LCID;
            // True for the order, in-stock and payable sources, matched without regard to case. It
            // adds the two business-type columns to both the INSERT list and the SELECT list,
            // which keeps the column counts equal. For PURCHASERECEIPT it is false, and that block
            // selects no business type.
            bool collectSnglScPriceAndTyPrice = StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseOrder") || StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseInStock") || StringUtils.EqualsIgnoreCase(args.PriceSource, "Payable");
            // Exact, case-sensitive match. Only this value adds the three supplier columns, again
            // to both lists at matching positions.
            bool TransferByMaterialSupplier = args.PriceDimension.Equals("MaterialSupplier"); //按物料供应商价格波动分析
            // The INSERT column order must line up one-for-one with the SELECT expressions built
            // afterwards. Adding a column means adding it at the same position in both lists and
            // in every source block.
            sb.AppendLine(string.Format(" INSERT INTO {0} ", tmpFilterRptTbl));
            sb.AppendLine(" ( FSEQ, FBILLNO, FPURCHASEORGNAME, FMATERIALID, FMATERIALNUMBER, FMATERIALNAME, FSPECIFICATION ");
            sb.AppendLine(" ,FMATERIALGROUPID, FMATERIALGROUPNAME, FPRICEDIGITS, FMATERIALCATEGORYID, FMATERIALCATEGORYNAME ");
            // Example: with the supplier dimension, FSUPPLIERID, FSUPPLIERNUMBER and FSUPPLIERNAME
            // land right after FDATE, and the SELECT adds TPP.FSUPPLIERID, TBS.FNUMBER and
            // TBSL.FNAME at the same point further down.
            sb.AppendFormat(" ,FPRICEUNITID, FPRICEUNITNAME, FDATE {0} ", TransferByMaterialSupplier ? ", FSUPPLIERID, FSUPPLIERNUMBER, FSUPPLIERNAME" : "");
            // In the INSERT list the optional business-type pair sits between FPURCHASEORGID and
            // FLOCALCURRENCYID. Each source block writes its values in that same slot.
            sb.AppendFormat(" ,FPRICESOURCE,FPURCHASEORGID, {0} FLOCALCURRENCYID", collectSnglScPriceAndTyPrice ? "FBUSINESSTYPE, FBUSINESSTYPENAME," : "");
            sb.AppendLine(" ,FPRICE, FTAXPRICE, FPRICEUNITQTY)");
            sb.AppendLine(" SELECT ");
            // The first fifteen expressions are shared by all sources. They rely on every block
            // below defining the aliases TPP, TOOL, TPPE, TBM, TBML, TBMGL, TBC, TBMCL and TBUL.
            sb.Append(" @FSEQ, TPP.FBILLNO, TOOL.FNAME, TPPE.FMATERIALID, TBM.FNUMBER, TBML.FNAME, TBML.FSPECIFICATION,");
            // A material with no group yields 0 rather than NULL for FMATERIALGROUPID.
            // FPRICEDIGITS comes from the local currency joined as TBC.
            sb.AppendLine(" ISNULL(TBM.FMATERIALGROUP,0), TBMGL.FNAME, TBC.FPRICEDIGITS, TBMCL.FCATEGORYID, TBMCL.FNAME, ");
            // The price unit columns come from the material's purchase price unit (T1 via TBMP),
            // the same unit the price is converted into below, and not from the document line's
            // own unit.
            sb.AppendFormat(" TBUL.FUNITID, TBUL.FNAME, TPP.FDATE,  {0}  ", TransferByMaterialSupplier ? "TPP.FSUPPLIERID, TBS.FNUMBER FSUPPLIERNUMBER, TBSL.FNAME FSUPPLIERNAME," : "");

            IBDCommonService svc;
            string materialSql;
            // Each case appends the rest of the SELECT list (price source, organisation, optional
            // business type, local currency, price, tax price, quantity) plus its own FROM, JOINs
            // and WHERE.
            switch (args.PriceSource.ToUpperInvariant()) // 价格来源
            {
                case "PURCHASEORDER":
                    // The price source text from args fills FPRICESOURCE. The header's
                    // FBUSINESSTYPE column is written into both FBUSINESSTYPE and
                    // FBUSINESSTYPENAME.
                    sb.AppendFormat(" '{0}', TPP.FPURCHASEORGID, {1} TPPF.FLOCALCURRID ,",
                        args.PriceSource,
                        collectSnglScPriceAndTyPrice ? "TPP.FBUSINESSTYPE, TPP.FBUSINESSTYPE," : "");
                    // This is the local-currency price per purchase price unit. The document price
                    // is multiplied by the exchange rate (1 when no rate row is found), divided by
                    // the UNITCONVERT ratio to get a price per base unit, then multiplied by the
                    // TR ratio to get a price per purchase price unit. Example: price 120, rate 1,
                    // UNITCONVERT numerator 12 and denominator 1, TR numerator 6 and denominator 1
                    // give 120 × 1 × (1/12) × (6/1) = 60. The CASE guards turn a zero or NULL
                    // divisor into 1, but an unmatched conversion row still makes the unguarded
                    // factor NULL, and with it the price.
                    sb.AppendLine(" TPPEF.FPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPEF.FTAXPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    // Quantity is scaled by the inverse ratios so the line amount is kept. With
                    // the numbers above, quantity 10 becomes 10 × (12/1) × (1/6) = 20, and 60 × 20
                    // equals the original 120 × 10.
                    sb.AppendLine(" TPPEF.FPRICEUNITQTY * ( UNITCONVERT.FCONVERTNUMERATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTDENOMINATOR END) * (TR.FCONVERTDENOMINATOR / CASE WHEN ISNULL(TR.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE TR.FCONVERTNUMERATOR END) AS FPRICEUNITQTY ");
                    sb.AppendLine(" FROM T_PUR_POORDER TPP");
                    sb.AppendLine(" INNER JOIN T_PUR_POORDERENTRY TPPE ON TPP.FID = TPPE.FID ");
                    // The inner join on the use organisation keeps only lines whose material row
                    // belongs to the bill's purchasing organisation.
                    sb.AppendLine(" INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID = TPPE.FMATERIALID AND TBM.FUSEORGID = TPP.FPURCHASEORGID ");
                    sb.AppendLine(" LEFT JOIN T_PUR_POORDERFIN TPPF ON TPPF.FID = TPP.FID ");
                    sb.AppendLine(" LEFT JOIN T_PUR_POORDERENTRY_F TPPEF ON TPPE.FENTRYID = TPPEF.FENTRYID ");
                    sb.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TORG.FORGID = TPP.FPURCHASEORGID");
                    sb.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON TOOL.FORGID = TPP.FPURCHASEORGID AND TOOL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER TBS ON TPP.FSUPPLIERID = TBS.FSUPPLIERID");
                    sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L TBSL ON TBSL.FSUPPLIERID = TPP.FSUPPLIERID AND TBSL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID = TPPF.FLOCALCURRID ");
                    sb.AppendLine(" LEFT JOIN V_ORG_ORGRATETYPE VOORT ON TPP.FPURCHASEORGID = VOORT.FORGID");
                    // Takes the rate from the bill's settlement currency to its local currency,
                    // under the rate type of the purchasing organisation. When nothing matches,
                    // VCNR is NULL and the ISNULL above leaves the price in its original currency.
                    sb.AppendLine(" LEFT JOIN V_CRE_NEWRATE VCNR ON VOORT.FRATETYPEID = VCNR.FRATETYPEID AND TPPF.FSETTLECURRID = VCNR.FCYFORID AND TPPF.FLOCALCURRID = VCNR.FCYTOID ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALBASE TBMB ON TBMB.FMATERIALID = TPPE.FMATERIALID");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALPURCHASE TBMP ON TBMP.FMATERIALID = TPPE.FMATERIALID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TBML ON TBML.FMATERIALID = TPPE.FMATERIALID AND TBML.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TBMG ON TBMG.FID = TBM.FMATERIALGROUP ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L TBMGL ON TBMGL.FID = TBM.FMATERIALGROUP AND TBMGL.FLOCALEID = {0} ", lcid);
                    // T1 is the material's purchase price unit and T3 is the base unit of T1's
                    // unit group. TR is the rate from T1 to T3 stored with FMATERIALID = 0.
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T1 ON TBMP.FPURCHASEPRICEUNITID = T1.FUNITID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TBUL ON TBUL.FUNITID = T1.FUNITID AND TBUL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNITGROUP  T2 ON T1.FUNITGROUPID = T2.FUNITGROUPID ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T3 ON T2.FBASEUNITNUMBER = T3.FNUMBER ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNITCONVERTRATE TR ON T1.FUNITID = TR.FCURRENTUNITID AND T3.FUNITID = TR.FDESTUNITID AND TR.FMATERIALID = 0 ");
                    sb.AppendLine(" LEFT JOIN ");
                    // Lists every conversion in both directions. The second half swaps the current
                    // and destination units and the numerator and denominator, so a rate stored
                    // only as A to B can also be found as B to A.
                    sb.AppendLine(" (SELECT DISTINCT FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE UNION ");
                    sb.AppendLine(" SELECT DISTINCT FMASTERID, FDESTUNITID, FCURRENTUNITID, FCONVERTDENOMINATOR, FCONVERTNUMERATOR FROM T_BD_UNITCONVERTRATE) UNITCONVERT ");
                    // Picks the rate from the line's price unit to the base unit T3. It accepts a
                    // rate tied to the material's master id or one with FMASTERID 0.
                    sb.AppendLine(" ON (UNITCONVERT.FDESTUNITID = T3.FUNITID AND UNITCONVERT.FCURRENTUNITID = TPPEF.FPRICEUNITID ");
                    sb.AppendLine(" AND (UNITCONVERT.FMASTERID = TBM.FMASTERID OR UNITCONVERT.FMASTERID = 0)) ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY TBMC ON TBMC.FCATEGORYID = TBMB.FCATEGORYID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L TBMCL ON TBMCL.FCATEGORYID = TBMB.FCATEGORYID AND TBMCL.FLOCALEID = {0} ", lcid);
                    // Lines with a zero price are left out. A NULL TPPEF.FPRICE, when there is no
                    // entry-finance row, also fails this test.
                    sb.AppendFormat(" WHERE {0} AND TPPEF.FPRICE <> 0 ", filter);
                    break;

                case "PURCHASEINSTOCK":
                    // Same shape as the order block, but the stock organisation fills
                    // FPURCHASEORGID and drives the material, organisation-name and rate-type
                    // joins.
                    sb.AppendFormat(" '{0}', TPP.FSTOCKORGID, {1} TPPF.FLOCALCURRID,",
                        args.PriceSource,
                        collectSnglScPriceAndTyPrice ? "TPP.FBUSINESSTYPE, TPP.FBUSINESSTYPE," : "");
                    sb.AppendLine(" TPPEF.FPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPEF.FTAXPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPEF.FPRICEUNITQTY * ( UNITCONVERT.FCONVERTNUMERATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTDENOMINATOR END) * (TR.FCONVERTDENOMINATOR / CASE WHEN ISNULL(TR.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE TR.FCONVERTNUMERATOR END) AS FPRICEUNITQTY ");
                    sb.AppendLine(" FROM T_STK_INSTOCK TPP");
                    sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TPPE ON TPP.FID = TPPE.FID ");
                    sb.AppendLine(" INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID = TPPE.FMATERIALID AND TBM.FUSEORGID = TPP.FSTOCKORGID ");
                    sb.AppendLine(" LEFT JOIN T_STK_INSTOCKFIN TPPF ON TPPF.FID = TPP.FID ");
                    sb.AppendLine(" LEFT JOIN T_STK_INSTOCKENTRY_F TPPEF ON TPPE.FENTRYID = TPPEF.FENTRYID ");
                    sb.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TORG.FORGID = TPP.FSTOCKORGID");
                    sb.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON TOOL.FORGID = TPP.FSTOCKORGID AND TOOL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER TBS ON TPP.FSUPPLIERID = TBS.FSUPPLIERID");
                    sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L TBSL ON TBSL.FSUPPLIERID = TPP.FSUPPLIERID AND TBSL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID = TPPF.FLOCALCURRID ");
                    sb.AppendFormat(" LEFT JOIN T_META_OBJECTTYPE_L TMOTL ON TMOTL.FID = TPP.FOBJECTTYPEID AND TMOTL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN V_ORG_ORGRATETYPE VOORT ON TPP.FSTOCKORGID = VOORT.FORGID");
                    sb.AppendLine(" LEFT JOIN V_CRE_NEWRATE VCNR ON VOORT.FRATETYPEID = VCNR.FRATETYPEID AND TPPF.FSETTLECURRID = VCNR.FCYFORID AND TPPF.FLOCALCURRID = VCNR.FCYTOID ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALBASE TBMB ON TBMB.FMATERIALID = TPPE.FMATERIALID");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALPURCHASE TBMP ON TBMP.FMATERIALID = TPPE.FMATERIALID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TBML ON TBML.FMATERIALID = TPPE.FMATERIALID AND TBML.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TBMG ON TBMG.FID = TBM.FMATERIALGROUP ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L TBMGL ON TBMGL.FID = TBM.FMATERIALGROUP AND TBMGL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T1 ON TBMP.FPURCHASEPRICEUNITID = T1.FUNITID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TBUL ON TBUL.FUNITID = T1.FUNITID AND TBUL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNITGROUP  T2 ON T1.FUNITGROUPID = T2.FUNITGROUPID ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T3 ON T2.FBASEUNITNUMBER = T3.FNUMBER ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNITCONVERTRATE TR ON T1.FUNITID = TR.FCURRENTUNITID AND T3.FUNITID = TR.FDESTUNITID AND TR.FMATERIALID = 0 ");
                    sb.AppendLine(" LEFT JOIN ");
                    sb.AppendLine(" (SELECT DISTINCT FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE UNION ");
                    sb.AppendLine(" SELECT DISTINCT FMASTERID, FDESTUNITID, FCURRENTUNITID, FCONVERTDENOMINATOR, FCONVERTNUMERATOR FROM T_BD_UNITCONVERTRATE) UNITCONVERT ");
                    sb.AppendLine(" ON (UNITCONVERT.FDESTUNITID = T3.FUNITID AND UNITCONVERT.FCURRENTUNITID = TPPEF.FPRICEUNITID ");
                    sb.AppendLine(" AND (UNITCONVERT.FMASTERID = TBM.FMASTERID OR UNITCONVERT.FMASTERID = 0)) ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY TBMC ON TBMC.FCATEGORYID = TBMB.FCATEGORYID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L TBMCL ON TBMCL.FCATEGORYID = TBMB.FCATEGORYID AND TBMCL.FLOCALEID = {0} ", lcid);
                    sb.AppendFormat(" WHERE {0} AND TPPEF.FPRICE <> 0 ", filter);
                    break;

                // The header's FFORMID fills FPRICESOURCE here instead of the args text. No
                // business-type columns are selected, matching the false flag for this source.
                case "PURCHASERECEIPT":
                    sb.AppendLine(" TPP.FFORMID, TPP.FPURCHASEORGID ,TPP.FMAINBOOKSTDCURRID, ");
                    // Uses the entry's FAUXPRICE, FAUXTAXPRICE and FPRICEQTY, with the same
                    // currency and unit scaling as the other sources.
                    sb.AppendLine(" TPPE.FAUXPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPE.FAUXTAXPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPE.FPRICEQTY * ( UNITCONVERT.FCONVERTNUMERATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTDENOMINATOR END) * (TR.FCONVERTDENOMINATOR / CASE WHEN ISNULL(TR.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE TR.FCONVERTNUMERATOR END) AS FPRICEUNITQTY ");
                    sb.AppendLine(" FROM T_IV_PURCHASEIC TPP");
                    sb.AppendLine(" INNER JOIN T_IV_PURCHASEICENTRY TPPE ON TPP.FID = TPPE.FID ");
                    sb.AppendLine(" INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID = TPPE.FMATERIALID AND TBM.FUSEORGID = TPP.FPURCHASEORGID ");
                    sb.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TORG.FORGID = TPP.FPURCHASEORGID");
                    sb.AppendLine(string.Format(" LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON TOOL.FORGID = TPP.FPURCHASEORGID AND TOOL.FLOCALEID = {0} ", lcid));
                    sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER TBS ON TPP.FSUPPLIERID = TBS.FSUPPLIERID");
                    sb.AppendLine(string.Format(" LEFT JOIN T_BD_SUPPLIER_L TBSL ON TBSL.FSUPPLIERID = TPP.FSUPPLIERID AND TBSL.FLOCALEID = {0} ", lcid));
                    sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID = TPP.FMAINBOOKSTDCURRID ");
                    sb.AppendLine(string.Format(" LEFT JOIN T_META_OBJECTTYPE_L TMOTL ON TMOTL.FID = TPP.FFORMID AND TMOTL.FLOCALEID = {0} ", lcid));
                    sb.AppendLine(" LEFT JOIN V_ORG_ORGRATETYPE VOORT ON TPP.FPURCHASEORGID = VOORT.FORGID");
                    // The rate runs from the header currency FCURRENCYID to FMAINBOOKSTDCURRID,
                    // which also supplies FLOCALCURRENCYID and, through TBC, the price digits.
                    sb.AppendLine(" LEFT JOIN V_CRE_NEWRATE VCNR ON VOORT.FRATETYPEID = VCNR.FRATETYPEID AND TPP.FCURRENCYID = VCNR.FCYFORID AND TPP.FMAINBOOKSTDCURRID = VCNR.FCYTOID ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALBASE TBMB ON TBMB.FMATERIALID = TPPE.FMATERIALID");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALPURCHASE TBMP ON TBMP.FMATERIALID = TPPE.FMATERIALID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TBML ON TBML.FMATERIALID = TPPE.FMATERIALID AND TBML.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TBMG ON TBMG.FID = TBM.FMATERIALGROUP ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L TBMGL ON TBMGL.FID = TBM.FMATERIALGROUP AND TBMGL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T1 ON TBMP.FPURCHASEPRICEUNITID = T1.FUNITID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TBUL ON TBUL.FUNITID = T1.FUNITID AND TBUL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNITGROUP  T2 ON T1.FUNITGROUPID = T2.FUNITGROUPID ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T3 ON T2.FBASEUNITNUMBER = T3.FNUMBER ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNITCONVERTRATE TR ON T1.FUNITID = TR.FCURRENTUNITID AND T3.FUNITID = TR.FDESTUNITID AND TR.FMATERIALID = 0 ");
                    sb.AppendLine(" LEFT JOIN ");
                    sb.AppendLine(" (SELECT DISTINCT FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE UNION ");
                    sb.AppendLine(" SELECT DISTINCT FMASTERID, FDESTUNITID, FCURRENTUNITID, FCONVERTDENOMINATOR, FCONVERTNUMERATOR FROM T_BD_UNITCONVERTRATE) UNITCONVERT ");
                    // The conversion starts from the entry's own FPRICEUNITID, since this block
                    // joins no entry-finance table.
                    sb.AppendLine(" ON (UNITCONVERT.FDESTUNITID = T3.FUNITID AND UNITCONVERT.FCURRENTUNITID = TPPE.FPRICEUNITID ");
                    sb.AppendLine(" AND (UNITCONVERT.FMASTERID = TBM.FMASTERID OR UNITCONVERT.FMASTERID = 0)) ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY TBMC ON TBMC.FCATEGORYID = TBMB.FCATEGORYID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L TBMCL ON TBMCL.FCATEGORYID = TBMB.FCATEGORYID AND TBMCL.FLOCALEID = {0} ", lcid);
                    // Requires a non-zero price and a positive price quantity.
                    sb.AppendFormat(" WHERE {0} AND TPPE.FAUXPRICE <> 0 AND TPPE.FPRICEQTY >0 ", filter);
                    break;

                case "PAYABLE": //应付
                    // The settlement organisation fills FPURCHASEORGID and scopes the material,
                    // organisation-name and rate-type joins. The main-book currency from the
                    // finance table serves as the local currency.
                    sb.AppendFormat(" '{0}',TPP.FSETTLEORGID, {1} TPPF.FMAINBOOKSTDCURRID,",
                        args.PriceSource,
                        collectSnglScPriceAndTyPrice ? "TPP.FBUSINESSTYPE, TPP.FBUSINESSTYPE," : "");
                    sb.AppendLine(" TPPE.FPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPE.FTAXPRICE * ISNULL(VCNR.FEXCHANGERATE,1) * (UNITCONVERT.FCONVERTDENOMINATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTNUMERATOR END) * (TR.FCONVERTNUMERATOR / CASE WHEN ISNULL(TR.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE TR.FCONVERTDENOMINATOR END),");
                    sb.AppendLine(" TPPE.FPRICEQTY * ( UNITCONVERT.FCONVERTNUMERATOR / CASE WHEN ISNULL(UNITCONVERT.FCONVERTDENOMINATOR,0) = 0 THEN 1 ELSE UNITCONVERT.FCONVERTDENOMINATOR END) * (TR.FCONVERTDENOMINATOR / CASE WHEN ISNULL(TR.FCONVERTNUMERATOR,0) = 0 THEN 1 ELSE TR.FCONVERTNUMERATOR END) AS FPRICEUNITQTY ");
                    sb.AppendLine(" FROM T_AP_PAYABLE TPP");
                    sb.AppendLine(" INNER JOIN T_AP_PAYABLEENTRY TPPE ON TPP.FID = TPPE.FID ");
                    sb.AppendLine(" INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID = TPPE.FMATERIALID AND TBM.FUSEORGID = TPP.FSETTLEORGID ");
                    sb.AppendLine(" LEFT JOIN T_AP_PAYABLEFIN TPPF ON TPPF.FID = TPP.FID ");
                    sb.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TORG.FORGID = TPP.FSETTLEORGID");
                    sb.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L TOOL ON TOOL.FORGID = TPP.FSETTLEORGID AND TOOL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER TBS ON TPP.FSUPPLIERID = TBS.FSUPPLIERID");
                    sb.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L TBSL ON TBSL.FSUPPLIERID = TPP.FSUPPLIERID AND TBSL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID = TPPF.FMAINBOOKSTDCURRID ");
                    sb.AppendLine(" LEFT JOIN V_ORG_ORGRATETYPE VOORT ON TPP.FSETTLEORGID = VOORT.FORGID");
                    // Converts from the header currency FCURRENCYID to that main-book currency.
                    sb.AppendLine(" LEFT JOIN V_CRE_NEWRATE VCNR ON VOORT.FRATETYPEID = VCNR.FRATETYPEID AND TPP.FCURRENCYID = VCNR.FCYFORID AND TPPF.FMAINBOOKSTDCURRID = VCNR.FCYTOID ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALBASE TBMB ON TBMB.FMATERIALID = TPPE.FMATERIALID");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALPURCHASE TBMP ON TBMP.FMATERIALID = TPPE.FMATERIALID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TBML ON TBML.FMATERIALID = TPPE.FMATERIALID AND TBML.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TBMG ON TBMG.FID = TBM.FMATERIALGROUP ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L TBMGL ON TBMGL.FID = TBM.FMATERIALGROUP AND TBMGL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T1 ON TBMP.FPURCHASEPRICEUNITID = T1.FUNITID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_UNIT_L TBUL ON TBUL.FUNITID = T1.FUNITID AND TBUL.FLOCALEID = {0} ", lcid);
                    sb.AppendLine(" LEFT JOIN T_BD_UNITGROUP  T2 ON T1.FUNITGROUPID = T2.FUNITGROUPID ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNIT T3 ON T2.FBASEUNITNUMBER = T3.FNUMBER ");
                    sb.AppendLine(" LEFT JOIN T_BD_UNITCONVERTRATE TR ON T1.FUNITID = TR.FCURRENTUNITID AND T3.FUNITID = TR.FDESTUNITID AND TR.FMATERIALID = 0 ");
                    sb.AppendLine(" LEFT JOIN ");
                    sb.AppendLine(" (SELECT DISTINCT FMASTERID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE UNION ");
                    sb.AppendLine(" SELECT DISTINCT FMASTERID, FDESTUNITID, FCURRENTUNITID, FCONVERTDENOMINATOR, FCONVERTNUMERATOR FROM T_BD_UNITCONVERTRATE) UNITCONVERT ");
                    sb.AppendLine(" ON (UNITCONVERT.FDESTUNITID = T3.FUNITID AND UNITCONVERT.FCURRENTUNITID = TPPE.FPRICEUNITID ");
                    sb.AppendLine(" AND (UNITCONVERT.FMASTERID = TBM.FMASTERID OR UNITCONVERT.FMASTERID = 0)) ");
                    sb.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY TBMC ON TBMC.FCATEGORYID = TBMB.FCATEGORYID ");
                    sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L TBMCL ON TBMCL.FCATEGORYID = TBMB.FCATEGORYID AND TBMCL.FLOCALEID = {0} ", lcid);
                    sb.AppendFormat(" WHERE {0} AND TPPE.FPRICE <> 0 ", filter);
                    // Keeps only the two listed FSETACCOUNTTYPE codes, lines that carry a
                    // material, and positive price quantities. This text continues the same WHERE
                    // clause after the caller's filter.
                    sb.AppendLine(" AND TPP.FSETACCOUNTTYPE IN ('1','3') AND TPPE.FMATERIALID <> 0 AND TPPE.FPRICEQTY > 0 ");
                    break;
            }
            // Data-isolation SQL is requested only when the caller passed base-data temp tables. A
            // null or empty list adds nothing to the statement.
            if (args.ListBaseDataTempTable != null && args.ListBaseDataTempTable.Count > 0)
            {
                svc = ServiceFactory.GetService<IBDCommonService>(ctx);
                // The service builds SQL from the report data-rule configuration for this report
                // form and the given temp tables. Whatever it returns is appended after the WHERE
                // clause and becomes part of it.
                materialSql = svc.GetBaseDataIsolationSql(ctx, "T_BAS_RptDataRuleConfig", "PUR_PurchasePriceAnalyzeRpt", args.ListBaseDataTempTable);
                // A null, empty or blank result is skipped, leaving the statement as built so far.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialSql))
                {
                    sb.AppendLine(materialSql);
                }
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            // seq is bound as a parameter rather than formatted into the text. Every row inserted
            // by this call carries it in FSEQ.
            sqlParams.Add(new SqlParam("@FSEQ", KDDbType.String, seq));
            // The builder's text is turned into a string here, so clearing the builder next does
            // not change the queued statement.
            sqlList.Add(new SqlObject(sb.ToString(), sqlParams));
            sb.Clear();
            // 写入临时表
            DBUtils.ExecuteBatch(ctx, sqlList);
        }
        #endregion
    }
}
