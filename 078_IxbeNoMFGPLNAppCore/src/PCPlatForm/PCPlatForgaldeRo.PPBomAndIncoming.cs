/*
 * Builds and runs four read-only SQL queries that load production BOM entries and their
 * supply-matching data, for production orders (T_PRD tables, match type 'A') and for outsourcing
 * orders (T_SUB tables, match type 'B'). Each method appends fixed SELECT and JOIN text to a
 * StringBuilder and optionally adds an inner join on a table-valued parameter of entry ids. It
 * then passes the SQL and the collected parameters to
 * AppServiceContext.DbUtils.ExecuteDynamicObject. The production and outsourcing variants of each
 * query return the same column aliases, so callers can read rows from either with one set of
 * names. No state is shared between the methods.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
    {
        #region 生产BOM
        /// <summary>
        /// 查询指定生产订单关联的生产BOM数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryPPBOMOption"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> QueryPrdPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            // Gets a table-valued parameter only when the matching id list has entries; with no
            // ids the query runs with no parameters and no id filter.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            // Aliases such as PPUseRate and SPPUSERATE hold the same kind of value from two
            // sources: the match-detail log (PMM) and the BOM entry itself (PPE).
            sb.AppendLine(" SELECT PP.FMOBILLNO AS ORDERNUMBER,PP.FMOENTRYSEQ AS MOORSUBSEQ,PP.FBILLNO AS PPBOMBILLNO,PPE.FSEQ AS PPBOMSEQ, ");
            sb.AppendLine(" PPE.FMATERIALTYPE AS MATERIALTYPE,PPE.FMATERIALID AS PPMTRLID_ID,PPE.FAUXPROPID AS PPAUXPROPID_ID,PPE.FBOMID AS PPBOMID_ID,PPE.FMTONO AS PPMTONO, ");
            sb.AppendLine(" PPE.FSUPPLYTYPE AS PPSUPPLYTYPE,PPE.FUNITID AS PPBOMUNITID_ID,PPE.FNUMERATOR AS PPNumerator,PPE.FDENOMINATOR AS PPDenominator, ");
            sb.AppendLine(" PPE.FFIXSCRAPQTY AS PPFixScrapQty,PPE.FSCRAPRATE AS PPScrapRate,PPE.FUSERATE AS SPPUSERATE,PPE.FMUSTQTY AS SPPMUSTQTY,PMM.FUSERATE AS PPUseRate,PMM.FMUSTQTY AS PPMUSTQTY, ");
            // Net picked quantity is picked minus incoming-defect returns minus good returns plus
            // returns, e.g. 100 - 5 - 10 + 2 = 87.
            sb.AppendLine(" PPEQ.FPICKEDQTY-PPEQ.FINCDEFECTRETURNQTY-PPEQ.FGOODRETURNQTY+PPEQ.FRETURNQTY AS PPPICKEDQty,PPEQ.FNOPICKEDQTY AS PPNOPICKEDQTY, ");
            // PPINCOMQTY is reserved minus inventory-reserved, e.g. 50 - 30 = 20. PPALLOCATEQTY
            // reduces to not-picked minus total reserved, e.g. 80 - 30 - 20 = 30. With no match
            // row, the PMMA columns are NULL and so are these results.
            sb.AppendLine(" PMMA.FBASEINVRESERVEQTY AS PPINVQTY,PMMA.FBASERESERVEQTY-PMMA.FBASEINVRESERVEQTY AS PPINCOMQTY, PPEQ.FNOPICKEDQTY-PMMA.FBASEINVRESERVEQTY-(PMMA.FBASERESERVEQTY-PMMA.FBASEINVRESERVEQTY) AS PPALLOCATEQTY, ");
            // PPSALLOCATEINVQTY is matched inventory minus its pickable part, e.g. 40 - 25 = 15.
            // The on-order pair on the next line follows the same pattern.
            sb.AppendLine(" PMM.FINVTOTALQTY AS PPCINVQTY,PMM.FINVQTY AS PPCALLOCATEINVQTY,PMM.FINVCANPICKQTY AS PPALLOCATEINVQty,PMM.FINVQTY-PMM.FINVCANPICKQTY AS PPSALLOCATEINVQTY,PMM.FONORDERQTY AS PPCALLOCATEINQTY, ");
            sb.AppendLine(" PMM.FONORDERCANPICKQTY AS PPALLOCATEINQTY,PMM.FONORDERQTY-PMM.FONORDERCANPICKQTY AS PPSALLOCATEINQTY,PMM.FBASEMATCHLACKQTY AS PPSHORTAGEQTY,PMM.FINVMATCHQTY AS PPCOMINVQTY,PMM.FMATCHQTY AS PPIMCOMQTY,");
            sb.AppendLine(" PMM.FCOMPLETECON AS PPCOMPLETECON, PPE.FBASEUNITID AS PPBASEUNITID_ID,PPE.FSTDQTY AS PPBOMSTDQTY,PPE.FNEEDQTY AS PPNEEDQTY,PMM.FBASEMUSTQTY AS PPBASEMUSTQTY, ");
            // The literal 'PRD_PPBOM' tags every row with its source form, so mixed result sets
            // can be told apart.
            sb.AppendLine(" PPE.FBASESTDQTY AS PPBASESTDQTY,PPE.FBASENEEDQTY AS PPBASENEEDQTY,'PRD_PPBOM' AS PPFORMID_ID,PP.FMOID AS MOORSUBID,PP.FMOENTRYID AS MOORSUBENTRYID, ");
            sb.AppendLine(" PP.FBILLNO AS PPBOMNUMBER, PP.FID AS PPID, PPE.FENTRYID AS PPBOMENTRYID,MOEA.FSTATUS AS MOORSUBSTATUS,PPEQ.FBASENOPICKEDQTY AS PPBASENOPICKEDQTY, ");
            sb.AppendLine(" PPEQ.FWIPQTY AS PPWIPQTY,PPEQ.FBASEWIPQTY AS PPBASEWIPQTY,PPEQ.FCONSUMEQTY AS PPConsumeQty,PPEQ.FBASECONSUMEQTY AS PPBASEConsumeQty, ");
            sb.AppendLine(" PPEC.FREPLACEPOLICY AS REPLACEPOLICY,PPE.FREPLACEGROUP AS PPREPLACEGROUP,PPE.FISKEYITEM AS PPISKEYITEM,PPEC.FREPLACEPRIORITY AS REPLACEPRIORITY,PP.FUNITID AS PPORDERUNITID_ID,PMMA.FCONFIRMUSERATE AS ConfirmUseRate,");
            sb.AppendLine(" PMM.FENTRYID AS MatchItemId,PPE.FNEEDDATE AS NeedDate,PMMH.FDATETIME As MADateTime ");
            sb.AppendLine(" FROM T_PRD_PPBOM PP ");
            sb.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY PPE ON PP.FID=PPE.FID ");

            // Filters by production order entry only when ids are given; otherwise every BOM entry
            // that passes the WHERE clause is returned.
            if (!ListUtils.IsEmpty<long>(queryPPBOMOption.moEntryIds))
            {
                // Distinct is applied to both the count and the array, so the cardinality given to
                // the SQL helper equals the array length, e.g. ids {5,5,7} give count 2 and array
                // [5,7].
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FMOENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryPPBOMOption.moEntryIds.Distinct().Count(), "@MOENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@MOENTRYIDS", KDDbType.udt_inttable, queryPPBOMOption.moEntryIds.Distinct().ToArray()));
            }
            // Restricts rows to the requested production BOM entry ids.
            if (!ListUtils.IsEmpty<long>(queryPPBOMOption.prdPPBOMEntryIds))
            {
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryPPBOMOption.prdPPBOMEntryIds.Distinct().Count(), "@PPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@PPBOMENTRYIDS", KDDbType.udt_inttable, queryPPBOMOption.prdPPBOMEntryIds.Distinct().ToArray()));
            }
            // These inner joins drop any BOM entry that lacks a row in the C or Q extension table,
            // or whose order entry has no T_PRD_MOENTRY_A row.
            sb.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_C PPEC ON PPE.FENTRYID=PPEC.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_Q PPEQ ON PPE.FENTRYID=PPEQ.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_PRD_MOENTRY_A MOEA ON PPE.FMOENTRYID=MOEA.FENTRYID ");
            // LEFT JOIN keeps BOM entries that have no match result, with the PMM columns set to
            // NULL. An entry with several 'A' match-detail rows appears once per row.
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchDetailLog PMM ON PPE.FENTRYID=PMM.FPPBOMENTRYID AND PMM.FSELORDERTYPE='A' ");
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchDetailLog_A PMMA ON PMM.FENTRYID=PMMA.FENTRYID ");
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchLog PMMH ON PMM.FID = PMMH.FID ");
            // Only material types '1' and '3' are returned, even when other entries are listed in
            // the id filters.
            sb.AppendLine(" WHERE PPE.FMATERIALTYPE IN('1','3') ");
            // Returns the rows exactly as the database yields them; no ordering is applied.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), sqlParams.ToArray());
        }
        /// <summary>
        /// 查询指定委外订单关联的生产BOM数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryPPBOMOption"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> QuerySubPPBOMDatas(Context ctx, PCPlatQueryPPBOMOption queryPPBOMOption)
        {
            // Mirrors QueryPrdPPBOMDatas over outsourcing tables. Order number, sequence and ids
            // come from the outsourcing requisition fields, the status comes from
            // T_SUB_REQORDERENTRY, and match rows use type 'B'.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT PP.FSUBBILLNO AS ORDERNUMBER,PP.FSUBREQENTRYSEQ AS MOORSUBSEQ,PP.FBILLNO AS PPBOMBILLNO,PPE.FSEQ AS PPBOMSEQ, ");
            sb.AppendLine(" PPE.FMATERIALTYPE AS MATERIALTYPE,PPE.FMATERIALID AS PPMTRLID_ID,PPE.FAUXPROPID AS PPAUXPROPID_ID,PPE.FBOMID AS PPBOMID_ID,PPE.FMTONO AS PPMTONO, ");
            sb.AppendLine(" PPE.FSUPPLYTYPE AS PPSUPPLYTYPE,PPE.FUNITID AS PPBOMUNITID_ID,PPE.FNUMERATOR AS PPNumerator,PPE.FDENOMINATOR AS PPDenominator, ");
            sb.AppendLine(" PPE.FFIXSCRAPQTY AS PPFixScrapQty,PPE.FSCRAPRATE AS PPScrapRate,PPE.FUSERATE AS SPPUSERATE,PPE.FMUSTQTY AS SPPMUSTQTY,PMM.FUSERATE AS PPUseRate,PMM.FMUSTQTY AS PPMUSTQTY,");
            sb.AppendLine(" PPEQ.FPICKEDQTY-PPEQ.FINCDEFECTRETURNQTY-PPEQ.FGOODRETURNQTY+PPEQ.FRETURNQTY AS PPPICKEDQty,PPEQ.FNOPICKEDQTY AS PPNOPICKEDQTY, ");
            sb.AppendLine(" PMMA.FBASEINVRESERVEQTY AS PPINVQTY,PMMA.FBASERESERVEQTY-PMMA.FBASEINVRESERVEQTY AS PPINCOMQTY, PPEQ.FNOPICKEDQTY-PMMA.FBASEINVRESERVEQTY-(PMMA.FBASERESERVEQTY-PMMA.FBASEINVRESERVEQTY) AS PPALLOCATEQTY, ");
            sb.AppendLine(" PMM.FINVTOTALQTY AS PPCINVQTY,PMM.FINVQTY AS PPCALLOCATEINVQTY,PMM.FINVCANPICKQTY AS PPALLOCATEINVQty,PMM.FINVQTY-PMM.FINVCANPICKQTY AS PPSALLOCATEINVQTY,PMM.FONORDERQTY AS PPCALLOCATEINQTY, ");
            sb.AppendLine(" PMM.FONORDERCANPICKQTY AS PPALLOCATEINQTY,PMM.FONORDERQTY-PMM.FONORDERCANPICKQTY AS PPSALLOCATEINQTY,PMM.FBASEMATCHLACKQTY AS PPSHORTAGEQTY,PMM.FINVMATCHQTY AS PPCOMINVQTY,PMM.FMATCHQTY AS PPIMCOMQTY,");
            sb.AppendLine(" PMM.FCOMPLETECON AS PPCOMPLETECON,PPE.FBASEUNITID AS PPBASEUNITID_ID,PPE.FSTDQTY AS PPBOMSTDQTY,PPE.FNEEDQTY AS PPNEEDQTY,PMM.FBASEMUSTQTY AS PPBASEMUSTQTY,");
            // MOORSUBID and MOORSUBENTRYID take the requisition ids here, so the column meaning
            // depends on PPFORMID_ID.
            sb.AppendLine(" PPE.FBASESTDQTY AS PPBASESTDQTY,PPE.FBASENEEDQTY AS PPBASENEEDQTY,'SUB_PPBOM' AS PPFORMID_ID,PP.FSUBREQID AS MOORSUBID,PP.FSUBREQENTRYID AS MOORSUBENTRYID, ");
            // The outsourcing query selects PPBOMNUMBER and PPID here. The production query selects
            // each of them only once, so code that reads results from both queries sees the same
            // names.
            sb.AppendLine(" PP.FBILLNO AS PPBOMNUMBER, PP.FID AS PPID, PPE.FENTRYID AS PPBOMENTRYID,MOE.FSTATUS AS MOORSUBSTATUS,PPEQ.FBASENOPICKEDQTY AS PPBASENOPICKEDQTY, ");
            sb.AppendLine(" PPEQ.FWIPQTY AS PPWIPQTY,PPEQ.FBASEWIPQTY AS PPBASEWIPQTY,PPEQ.FCONSUMEQTY AS PPConsumeQty,PPEQ.FBASECONSUMEQTY AS PPBASEConsumeQty, ");
            sb.AppendLine(" PPEC.FREPLACEPOLICY AS REPLACEPOLICY,PPE.FREPLACEGROUP AS PPREPLACEGROUP,PPE.FISKEYITEM AS PPISKEYITEM,PPEC.FREPLACEPRIORITY AS REPLACEPRIORITY,PP.FUNITID AS PPORDERUNITID_ID ,PMMA.FCONFIRMUSERATE AS ConfirmUseRate,");
            sb.AppendLine(" PMM.FENTRYID AS MatchItemId,PPE.FNEEDDATE AS NeedDate,PMMH.FDATETIME As MADateTime ");
            sb.AppendLine(" FROM T_SUB_PPBOM PP ");
            sb.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY PPE ON PP.FID=PPE.FID ");
            // Filters by outsourcing requisition entry id. The production order id lists in the
            // option are ignored by this method.
            if (!ListUtils.IsEmpty<long>(queryPPBOMOption.subEntryIds))
            {
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FSUBREQENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryPPBOMOption.subEntryIds.Distinct().Count(), "@SUBENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@SUBENTRYIDS", KDDbType.udt_inttable, queryPPBOMOption.subEntryIds.Distinct().ToArray()));
            }
            if (!ListUtils.IsEmpty<long>(queryPPBOMOption.subPPBOMEntryIds))
            {
                // Restricts rows to the requested outsourcing BOM entry ids.
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryPPBOMOption.subPPBOMEntryIds.Distinct().Count(), "@SUBPPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@SUBPPBOMENTRYIDS", KDDbType.udt_inttable, queryPPBOMOption.subPPBOMEntryIds.Distinct().ToArray()));
            }
            sb.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_C PPEC ON PPE.FENTRYID=PPEC.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_Q PPEQ ON PPE.FENTRYID=PPEQ.FENTRYID ");
            // Inner join on the requisition entry supplies MOORSUBSTATUS, so an entry whose
            // requisition entry row is missing is dropped.
            sb.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY MOE ON PPE.FSUBREQENTRYID=MOE.FENTRYID ");
            // Type 'B' keeps outsourcing match records apart from production ones, which share the
            // same log tables.
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchDetailLog PMM ON PPE.FENTRYID=PMM.FPPBOMENTRYID AND PMM.FSELORDERTYPE='B' ");
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchDetailLog_A PMMA ON PMM.FENTRYID=PMMA.FENTRYID ");
            sb.AppendLine(" LEFT JOIN T_PRD_PMMatchLog PMMH ON PMM.FID = PMMH.FID ");
            // Same material type rule as the production query, so both variants return comparable
            // entry sets.
            sb.AppendLine(" WHERE PPE.FMATERIALTYPE IN('1','3') ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), sqlParams.ToArray());
        }
        #endregion

        #region 标准覆盖
        /// <summary>
        /// 查询指定生产订单标准替代数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryIMCOMOption"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> QueryPrdINCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            // Returns one row per pre-match supply detail of each production BOM entry, so a BOM
            // entry with several supply sources yields several rows.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT PP.FMOBILLNO AS INCOMORDERNUMBER,PP.FBILLNO AS INCOMPPBOMNUMBER,PPE.FMATERIALTYPE AS INCOMMATERIALTYPE, ");
            sb.AppendLine(" PPE.FMATERIALID AS INCOMMTRLID_ID,PPE.FAUXPROPID AS INCOMAUXPROPID_ID,PPE.FBOMID AS INCOMBOMID_ID,PPE.FMTONO AS INCOMMTONO,PPE.FUNITID AS INCOMUnitID_ID, ");
            sb.AppendLine(" PMD.FSRELATIONFORMID AS INCOMFORMID_ID,PMD.FSRELATIONBILLNO AS INCOMSUPPLYNUMBER,PMD.FSUPPLYDATE AS INCOMSUPPLYDATE,PMD.FUNITID AS INCONSUPPLYUNITID_ID,PMD.FQTY AS INCOMSUPPLYQTY,PMD.FBASETOTALQTY AS INCOMCSUPPLYQTY, ");
            // Received and executed quantities are constant 0.0 columns; the query does not read
            // them from any table.
            sb.AppendLine(" PMD.FBASEALLOCQTY AS INCOMALLOCATEQTY,0.0 AS INCOMRECEIVEQTY,0.0 AS INCOMEXEQTY,0.0 AS INCOMNOEXEQTY, ");
            sb.AppendLine(" PP.FMOBILLNO AS INCOMORDERBILLNO,PP.FMOENTRYSEQ AS INCOMORDERSEQ,PP.FMOID AS INCOMORDERID,PP.FMOENTRYID AS INCOMORDERENTRYID, ");
            sb.AppendLine(" PP.FBILLNO AS INCOMPPBOMBILLNO,PPE.FSEQ AS INCOMPPBOMSEQ,PP.FID AS INCOMPPBOMID,PPE.FENTRYID AS INCOMPPBOMENTRYID,'PRD_PPBOM' AS INCOMPPFORMID_ID, ");
            // Both CASE branches yield text: requirement orders and plan orders report '0' as the
            // supply entry id, and every other form reports its own entry id.
            sb.AppendLine(" PMD.FSRELATIONBILLNO AS INCOMSUPPLYBILLNO,PMD.FSRELATIONBILLSEQ AS INCOMSUPPLYSEQ,PMD.FINTERID AS INCOMSUPPLYID,CASE WHEN PMD.FSRELATIONFORMID='PLN_REQUIREMENTORDER' OR PMD.FSRELATIONFORMID='PLN_PLANORDER' THEN TO_CHAR(0) ELSE TO_CHAR(PMD.FINTERENTRYID) END AS INCOMSUPPLYENTRYID, ");
            sb.AppendLine(" PMD.FTYPE AS INCOMTYPE,PMD.FDETAILID AS DetailId,PMD.FPMMATCHITEMID AS PMMatchItemId");
            sb.AppendLine(" FROM T_PRD_PPBOM PP ");
            sb.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY PPE ON PP.FID=PPE.FID ");
            // The inner join means BOM entries with no 'A' pre-match detail produce no rows at
            // all.
            sb.AppendLine(" INNER JOIN T_PRD_PMMATCHPREDETAIL PMD ON PPE.FENTRYID=PMD.FPPBOMENTRYID AND PMD.FSELORDERTYPE='A' ");
            // Only BOM entry ids filter this query. Order entry ids are not applied, and unlike
            // the BOM queries there is no material type condition.
            if (!ListUtils.IsEmpty<long>(queryIMCOMOption.prdPPBOMEntryIds))
            {
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryIMCOMOption.prdPPBOMEntryIds.Distinct().Count(), "@PPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@PPBOMENTRYIDS", KDDbType.udt_inttable, queryIMCOMOption.prdPPBOMEntryIds.Distinct().ToArray()));
            }
            // Rows come back in database order; callers that need a sequence must sort them.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), sqlParams.ToArray());
        }
        /// <summary>
        /// 查询指定委外订单标准替代数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryIMCOMOption"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> QuerySubINCOMDatas(Context ctx, PCPlatQueryPPBOMOption queryIMCOMOption)
        {
            // Outsourcing counterpart of QueryPrdINCOMDatas, with the same aliases. Order fields
            // come from the requisition columns and the form tag is 'SUB_PPBOM'.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT PP.FSUBBILLNO AS INCOMORDERNUMBER,PP.FBILLNO AS INCOMPPBOMNUMBER,PPE.FMATERIALTYPE AS INCOMMATERIALTYPE, ");
            sb.AppendLine(" PPE.FMATERIALID AS INCOMMTRLID_ID,PPE.FAUXPROPID AS INCOMAUXPROPID_ID,PPE.FBOMID AS INCOMBOMID_ID,PPE.FMTONO AS INCOMMTONO,PPE.FUNITID AS INCOMUnitID_ID, ");
            sb.AppendLine(" PMD.FSRELATIONFORMID AS INCOMFORMID_ID,PMD.FSRELATIONBILLNO AS INCOMSUPPLYNUMBER,PMD.FSUPPLYDATE AS INCOMSUPPLYDATE,PMD.FUNITID AS INCONSUPPLYUNITID_ID,PMD.FQTY  AS INCOMSUPPLYQTY,PMD.FBASETOTALQTY AS INCOMCSUPPLYQTY, ");
            sb.AppendLine(" PMD.FBASEALLOCQTY AS INCOMALLOCATEQTY,0.0 AS INCOMRECEIVEQTY,0.0 AS INCOMEXEQTY,0.0 AS INCOMNOEXEQTY, ");
            sb.AppendLine(" PP.FSUBBILLNO AS INCOMORDERBILLNO,PP.FSUBREQENTRYSEQ AS INCOMORDERSEQ,PP.FSUBREQID AS INCOMORDERID,PP.FSUBREQENTRYID AS INCOMORDERENTRYID, ");
            sb.AppendLine(" PP.FBILLNO AS INCOMPPBOMBILLNO,PPE.FSEQ AS INCOMPPBOMSEQ,PP.FID AS INCOMPPBOMID,PPE.FENTRYID AS INCOMPPBOMENTRYID,'SUB_PPBOM' AS INCOMPPFORMID_ID, ");
            sb.AppendLine(" PMD.FSRELATIONBILLNO AS INCOMSUPPLYBILLNO,PMD.FSRELATIONBILLSEQ AS INCOMSUPPLYSEQ,PMD.FINTERID AS INCOMSUPPLYID,CASE WHEN PMD.FSRELATIONFORMID='PLN_REQUIREMENTORDER' OR PMD.FSRELATIONFORMID='PLN_PLANORDER' THEN TO_CHAR(0) ELSE TO_CHAR(PMD.FINTERENTRYID) END AS INCOMSUPPLYENTRYID, ");
            sb.AppendLine(" PMD.FTYPE AS INCOMTYPE,PMD.FDETAILID AS DetailId,PMD.FPMMATCHITEMID AS PMMatchItemId ");
            sb.AppendLine(" FROM T_SUB_PPBOM PP ");
            sb.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY PPE ON PP.FID=PPE.FID ");
            // Type 'B' selects the outsourcing pre-match details.
            sb.AppendLine(" INNER JOIN T_PRD_PMMATCHPREDETAIL PMD ON PPE.FENTRYID=PMD.FPPBOMENTRYID AND PMD.FSELORDERTYPE='B' ");
            if (!ListUtils.IsEmpty<long>(queryIMCOMOption.subPPBOMEntryIds))
            {
                // The parameter name @PPBOMENTRYIDS matches the production version. Each statement
                // is built and run separately, so the names do not collide.
                sb.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryIMCOMOption.subPPBOMEntryIds.Distinct().Count(), "@PPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@PPBOMENTRYIDS", KDDbType.udt_inttable, queryIMCOMOption.subPPBOMEntryIds.Distinct().ToArray()));
            }
            // Runs without parameters when no outsourcing BOM entry ids were supplied, which
            // returns every outsourcing entry that has 'B' detail rows.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), sqlParams.ToArray());
        }
        #endregion
    }
}
