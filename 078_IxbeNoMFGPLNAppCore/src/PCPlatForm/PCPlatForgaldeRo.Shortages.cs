/*
 * Reads component shortage rows for production and subcontract material-list entries from the
 * database and returns them as dynamic objects. Each of the two private queries builds one SQL
 * statement. It joins the material-list header and entry, the entry sub-tables, the lot master and
 * the match detail log, and keeps only entries whose log shows a positive base shortage. Both
 * queries select the same column aliases in the same order, and a literal form id tells the two
 * sources apart, so the rows share one shape. An optional entry-id list in the query option
 * narrows each query.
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
    /// <summary>
    /// 生产管理单据数据服务
    /// </summary>
    public partial class PCPlatForgaldeRo:IPCPlatForgaldeRo
    {
        /// <summary>
        /// Builds and runs the production-side shortage query. The order number, order id and order
        /// entry id come from the header's FMO* columns, and the order sequence comes from the
        /// entry's FMOENTRYSEQ.
        /// </summary>
        private IEnumerable<DynamicObject> QueryPrdShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sqlCommon = new StringBuilder();
            sqlCommon.AppendLine(" SELECT PP.FMOBILLNO AS SHORORDERNUMBER, PP.FBILLNO AS SHORPPNUMBER,PPE.FMATERIALTYPE AS SHORMATERIALTYPE, ");
            sqlCommon.AppendLine(" PPE.FMATERIALID AS SHORMATERIALID_ID,PPE.FAUXPROPID AS SHORAUXPROPID_ID,PPE.FBOMID AS SHORBOMID_ID,  ");
            sqlCommon.AppendLine(" PPE.FMTONO AS SHORMTONO,PPE.FSUPPLYTYPE AS SHORSUPPLYTYPE,PPE.FUNITID AS SHORUnitID_ID, ");
            sqlCommon.AppendLine(" PPE.FNUMERATOR AS SHORNumerator,PPE.FDENOMINATOR AS SHORDenominator, PPE.FFIXSCRAPQTY AS SHORFixScrapQty,PPE.FSCRAPRATE AS SHORScrapRate, ");
            sqlCommon.AppendLine(" PPEC.FOWNERTYPEID AS SHOROwnerTypeId,PPEC.FOWNERID AS SHOROwnerID_ID,PPEC.FLOT AS ShorLot_ID,TLL.FNAME AS ShorLot_TEXT, ");
            sqlCommon.AppendLine(" PPEC.FSTOCKID AS SHORSTOCKID_ID,PPEC.FSTOCKLOCID AS SHORSTOCKLOCID_ID, ");
            sqlCommon.AppendLine(" PPEC.FSUPPLYORG AS SHORSupplyOrg_ID,PPE.FUSERATE AS SHORUseRate,PPE.FMUSTQTY AS SHORMUSTQTY,  ");
            // Net picked quantity is picked minus incoming-defect returns minus good returns plus
            // return quantity, e.g. 100 - 5 - 10 + 3 = 88.
            sqlCommon.AppendLine(" PPEQ.FPICKEDQTY-PPEQ.FINCDEFECTRETURNQTY-PPEQ.FGOODRETURNQTY+PPEQ.FRETURNQTY AS SHORPICKEDQTY,PPEQ.FNOPICKEDQTY  AS SHORNOPICKEDQTY, ");
            sqlCommon.AppendLine(" PMM.FMATCHLACKQTY AS SHORTAGEQTY,PP.FMOBILLNO AS SHORORDERBILLNO,PPE.FMOENTRYSEQ AS SHORORDERSEQ,PP.FMOID AS SHORORDERID,PP.FMOENTRYID AS SHORORDERENTRYID, ");
            sqlCommon.AppendLine(" PP.FBILLNO AS SHORPPBOMBILLNO,PPE.FSEQ AS SHORPPBOMSEQ, PP.FID AS SHORPPBOMID, PPE.FENTRYID AS SHORPPBOMENTRYID, ");
            sqlCommon.AppendLine(" 'PRD_PPBOM' AS SHORFORMID_ID,PPE.FBASEUNITID AS SHORBASEUNITID_ID,PMM.FBASEMATCHLACKQTY AS BASESHORQTY ");
            sqlCommon.AppendLine(" FROM T_PRD_PPBOM PP ");
            sqlCommon.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY PPE ON PP.FID=PPE.FID ");
            // When the option carries no entry ids, the join is skipped and no entry filter
            // applies, so every qualifying entry in the table is returned.
            if (!ListUtils.IsEmpty(queryShorOption.prdPPBOMEntryIds))
            {
                // Distinct ids feed both the cardinality hint and the table-valued parameter, so
                // the two agree. The inner join against the parameter table acts as the entry-id
                // filter.
                sqlCommon.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryShorOption.prdPPBOMEntryIds.Distinct().Count(), "@PPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@PPBOMENTRYIDS", KDDbType.udt_inttable, queryShorOption.prdPPBOMEntryIds.Distinct().ToArray()));
            }
            sqlCommon.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_C PPEC ON PPE.FENTRYID=PPEC.FENTRYID ");
            sqlCommon.AppendLine(" INNER JOIN T_PRD_PPBOMENTRY_Q PPEQ ON PPE.FENTRYID=PPEQ.FENTRYID ");
            // Left joins keep entries that have no lot or no matching lot record, and their lot
            // text is then null. The lot is matched within the header's production organization.
            sqlCommon.AppendLine(" LEFT JOIN T_BD_LOTMASTER TL ON PPEC.FLOT=TL.FMASTERID AND PPE.FMATERIALID=TL.FMATERIALID AND PP.FPRDORGID=TL.FUSEORGID ");
            // The lot name is taken in the current user's locale. This fragment ends without a
            // line break, but the next one starts with a space, so the SQL stays well formed.
            sqlCommon.AppendFormat(" LEFT JOIN T_BD_LOTMASTER_L TLL ON TL.FLOTID=TLL.FLOTID AND TLL.FLOCALEID= {0}", ctx.UserLocale.LCID);
            // This inner join limits results to entries with a match log row of selection type 'A'
            // and a positive base shortage. An entry with several such log rows appears once per
            // row.
            sqlCommon.AppendLine(" INNER JOIN T_PRD_PMMatchDetailLog PMM ON PPE.FENTRYID=PMM.FPPBOMENTRYID AND PMM.FSELORDERTYPE='A' AND PMM.FBASEMATCHLACKQTY>0 ");
            // Only material type codes '1' and '3' are kept.
            sqlCommon.AppendLine(" WHERE PPE.FMATERIALTYPE IN('1','3') ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlCommon.ToString(), sqlParams.ToArray());
        }

        /// <summary>
        /// Same shape as the production query, but it reads the subcontract material-list tables.
        /// It maps the header's FSUB* request columns onto the SHORORDER aliases and tags rows with
        /// 'SUB_PPBOM'.
        /// </summary>
        private IEnumerable<DynamicObject> QuerySubShorDatas(Context ctx, PCPlatQueryPPBOMOption queryShorOption)
        {
            //查询外包加工物料组成
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sqlCommon = new StringBuilder();
            sqlCommon.AppendLine(" SELECT PP.FSUBBILLNO AS SHORORDERNUMBER, PP.FBILLNO AS SHORPPNUMBER,PPE.FMATERIALTYPE AS SHORMATERIALTYPE, ");
            sqlCommon.AppendLine(" PPE.FMATERIALID AS SHORMATERIALID_ID,PPE.FAUXPROPID AS SHORAUXPROPID_ID,PPE.FBOMID AS SHORBOMID_ID, ");
            sqlCommon.AppendLine(" PPE.FMTONO AS SHORMTONO,PPE.FSUPPLYTYPE AS SHORSUPPLYTYPE,PPE.FUNITID AS SHORUnitID_ID, ");
            sqlCommon.AppendLine(" PPE.FNUMERATOR AS SHORNumerator,PPE.FDENOMINATOR AS SHORDenominator, PPE.FFIXSCRAPQTY AS SHORFixScrapQty,PPE.FSCRAPRATE AS SHORScrapRate, ");
            sqlCommon.AppendLine(" PPEC.FOWNERTYPEID AS SHOROwnerTypeId,PPEC.FOWNERID AS SHOROwnerID_ID,PPEC.FLOT AS ShorLot_ID,TLL.FNAME AS ShorLot_TEXT, ");
            sqlCommon.AppendLine(" PPEC.FSTOCKID AS SHORSTOCKID_ID,PPEC.FSTOCKLOCID AS SHORSTOCKLOCID_ID, ");
            sqlCommon.AppendLine(" PPEC.FSUPPLYORG AS SHORSupplyOrg_ID,PPE.FUSERATE AS SHORUseRate,PPE.FMUSTQTY AS SHORMUSTQTY, ");
            sqlCommon.AppendLine(" PPEQ.FPICKEDQTY-PPEQ.FINCDEFECTRETURNQTY-PPEQ.FGOODRETURNQTY+PPEQ.FRETURNQTY AS SHORPICKEDQTY,PPEQ.FNOPICKEDQTY AS SHORNOPICKEDQTY, ");
            sqlCommon.AppendLine(" PMM.FMATCHLACKQTY AS SHORTAGEQTY,PP.FSUBBILLNO AS SHORORDERBILLNO,PPE.FSUBREQENTRYSEQ AS SHORORDERSEQ,PP.FSUBREQID AS SHORORDERID,PP.FSUBREQENTRYID AS SHORORDERENTRYID, ");
            sqlCommon.AppendLine(" PP.FBILLNO AS SHORPPBOMBILLNO,PPE.FSEQ AS SHORPPBOMSEQ, PP.FID AS SHORPPBOMID, PPE.FENTRYID AS SHORPPBOMENTRYID, ");
            sqlCommon.AppendLine(" 'SUB_PPBOM' AS SHORFORMID_ID,PPE.FBASEUNITID AS SHORBASEUNITID_ID,PMM.FBASEMATCHLACKQTY AS BASESHORQTY ");
            sqlCommon.AppendLine(" FROM T_SUB_PPBOM PP ");
            sqlCommon.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY PPE ON PP.FID=PPE.FID ");
            // An empty subcontract id list again leaves the query unfiltered by entry.
            if (!ListUtils.IsEmpty(queryShorOption.subPPBOMEntryIds))
            {
                sqlCommon.AppendFormat(" INNER JOIN {0} TT ON PPE.FENTRYID=TT.FID ", StringUtils.GetSqlWithCardinality(queryShorOption.subPPBOMEntryIds.Distinct().Count(), "@PPBOMENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@PPBOMENTRYIDS", KDDbType.udt_inttable, queryShorOption.subPPBOMEntryIds.Distinct().ToArray()));
            }
            // These inner joins drop entries that have no row in either entry sub-table.
            sqlCommon.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_C PPEC ON PPE.FENTRYID=PPEC.FENTRYID ");
            sqlCommon.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY_Q PPEQ ON PPE.FENTRYID=PPEQ.FENTRYID ");
            // Here the lot is matched within the header's subcontract organization instead of the
            // production one.
            sqlCommon.AppendLine(" LEFT JOIN T_BD_LOTMASTER TL ON PPEC.FLOT=TL.FMASTERID AND PPE.FMATERIALID=TL.FMATERIALID AND PP.FSUBORGID=TL.FUSEORGID ");
            sqlCommon.AppendLine(" LEFT JOIN T_BD_LOTMASTER_L TLL ON TL.FLOTID=TLL.FLOTID AND TLL.FLOCALEID=2052 ");
            // Subcontract shortages use selection type 'B' in the same match detail log table,
            // again requiring a positive base shortage.
            sqlCommon.AppendLine(" INNER JOIN T_PRD_PMMatchDetailLog PMM ON PPE.FENTRYID=PMM.FPPBOMENTRYID AND PMM.FSELORDERTYPE='B' AND PMM.FBASEMATCHLACKQTY>0 ");
            sqlCommon.AppendLine(" WHERE PPE.FMATERIALTYPE IN('1','3') ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlCommon.ToString(), sqlParams.ToArray());
        }
    }

}
