/*
 * Supplies the report's purchase-receipt source by building three INSERT ... SELECT statements
 * over the receipt header and entry tables. GetListSql adds one statement that copies each
 * distinct stock organisation, owner type and owner, with names in the user's locale, into the
 * list table. GetDataSql adds two statements to the detail table: one row per receipt entry in the
 * report period (flag 0), and one opening-balance row per material group before the period (flag
 * -100). Both statements reuse the filters that the base class built, so BuildListFilter or
 * BuildGetDataFilter must have run first.
 */
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.SCM.App.Stock.Report.StockAccount
{
    /// <summary>
    /// 采购收料单获取数据类
    /// </summary>
    public class PurReceiveGetData : AbstractStockAccountGetData
    {
        /// <summary>
        /// 获取列表sql
        /// </summary>
        /// <param name="sqllist"></param>
        public override void GetListSql(List<SqlObject> sqllist)
        {
            StringBuilder sqltext = new StringBuilder();
            //库存组织
            sqltext.AppendLine(INSERTLISTSQL);
            // DISTINCT collapses many receipts into one row per organisation and owner
            // combination; the eight selected columns match the INSERTLISTSQL column order.
            sqltext.AppendLine("SELECT distinct thead.FSTOCKORGID,torg.FNUMBER as FSTOCKORGNUMBER,torgl.FNAME as FSTOCKORGNAME,");
            sqltext.AppendLine("	thead.FOWNERTYPEID,tobjl.FNAME as FOWNERTYPENAME,");
            sqltext.AppendLine("	thead.FOWNERID,towner.FNUMBER as FOWNERNUMBER,townerl.FNAME as FOWNERNAME FROM T_PUR_RECEIVE thead");
            // These are inner joins, so a header whose organisation or owner has no matching row
            // is left out of the list.
            sqltext.AppendLine("join T_ORG_ORGANIZATIONS torg on thead.FSTOCKORGID = torg.FORGID");
            // AppendFormat adds no line break; the trailing space keeps the next join clause
            // separate.
            sqltext.AppendFormat("LEFT join T_ORG_ORGANIZATIONS_L torgl on thead.FSTOCKORGID = torgl.FORGID and torgl.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat("LEFT join T_META_OBJECTTYPE_L tobjl on thead.FOWNERTYPEID = tobjl.FID and tobjl.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            // The alias towner is what the base list filter's owner-number condition refers to.
            sqltext.AppendLine("join V_ITEMCLASS_OWNER towner on thead.FOWNERID = towner.FITEMID ");
            sqltext.AppendFormat("LEFT join V_ITEMCLASS_OWNER_L townerl on thead.FOWNERID = townerl.FITEMID and townerl.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            if (!string.IsNullOrWhiteSpace(GetListFilterString))
            {
                // The filter is appended only when something was built, so an empty filter lists
                // every owner found in the receipt headers.
                sqltext.AppendFormat("WHERE {0}", GetListFilterString);
            }
            // The parameter list is empty because all values are already inlined into the SQL
            // text.
            sqllist.Add(new SqlObject(sqltext.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 获取采购收料sql
        /// </summary>
        /// <param name="sqllist"></param>
        public override void GetDataSql(List<SqlObject> sqllist)
        {
            StringBuilder sqltext = new StringBuilder();
            sqltext.AppendLine(INSERTDATASQL);
            // Flag 0 marks movement rows. On these rows, in-quantities come from the received base
            // and secondary quantities; prices and amounts are written as zero.
            sqltext.AppendLine("SELECT 0 as FFLAG,tentry.FMATERIALID,tm.FNUMBER as FMATERIALNUMBER,tml.FNAME as FMATERIALNAME,tml.FSPECIFICATION as FMATERIALSPEC,");
            sqltext.AppendLine("		thead.FDATE,tentry.FAUXPROPID,tentry.FLOT as FLOTNO,tentry.FSTOCKID,tentry.FSTOCKSTATUS,");
            sqltext.AppendLine("		'' as FBILLNAME,tb.FNAME as FBILLTYPENAME,thead.FBILLNO,");
            sqltext.AppendLine("		tentry.FBASEUNITID as FBASEINUNITID,tul1.FNAME as FBASEINUNITNAME,tentry.FBASEQTY as FBASEINQTY,0 as FBASEINPRICE,");
            sqltext.AppendLine("		tms.FSTOREUNITID as FSTOCKINUNITID,tul2.FNAME as FSTOCKINUNITNAME,0 as FSTOCKINQTY,0 as FSTOCKINPRICE,");
            sqltext.AppendLine("		tentry.FAUXUNITID as FAUXINUNITID,tul3.FNAME as FAUXINUNITNAME,tentry.FSECQTY as FAUXINQTY,0 as FAUXINPRICE,0 as FINAMOUNT,");
            // The out base quantity is the entry's FINSTOCKJOINBASEQTY, so a receipt line shows
            // both what arrived and what has been carried onward.
            sqltext.AppendLine("		tentry.FBASEUNITID as FBASEOUTUNITID,tul1.FNAME as FBASEOUTUNITNAME,tentry_s.FINSTOCKJOINBASEQTY as FBASEOUTQTY,0 as FBASEOUTPRICE,");
            sqltext.AppendLine("		tms.FSTOREUNITID as FSTOCKOUTUNITID,tul2.FNAME as FSTOCKOUTUNITNAME,0 as FSTOCKOUTQTY,0 as FSTOCKOUTPRICE,");
            sqltext.AppendLine("		tentry.FAUXUNITID as FAUXOUTUNITID,tul3.FNAME as FAUXOUTUNITNAME,0 as FAUXOUTQTY,0 as FAUXOUTPRICE,0 as FOUTAMOUNT,	");
            sqltext.AppendLine("		tentry.FBASEUNITID as FBASEENDUNITID,tul1.FNAME as FBASEENDUNITNAME,0 as FBASEENDQTY,0 as FBASEENDPRICE,");
            sqltext.AppendLine("		tms.FSTOREUNITID as FSTOCKENDUNITID,tul2.FNAME as FSTOCKENDUNITNAME,0 as FSTOCKENDQTY,0 as FSTOCKENDPRICE,");
            sqltext.AppendLine("		tentry.FAUXUNITID as FAUXENDUNITID,tul3.FNAME as FAUXENDUNITNAME,0 as FAUXENDQTY,0 as FAUXENDPRICE,0 as FENDAMOUNT ");
            sqltext.AppendLine("FROM T_PUR_RECEIVEENTRY tentry ");
            sqltext.AppendLine("	join T_PUR_RECEIVE thead on tentry.FID=thead.FID ");
            sqltext.AppendLine("	join T_PUR_RECEIVEENTRY_F tentry_f on tentry.FENTRYID=tentry_f.FENTRYID ");
            sqltext.AppendLine("	join T_PUR_RECEIVEENTRY_S tentry_s on tentry.FENTRYID=tentry_s.FENTRYID ");
            // The material name join is inner and filtered on the user's locale, so an entry
            // without a name row in that locale is dropped.
            sqltext.AppendLine("	join T_BD_MATERIAL tm on tentry.FMATERIALID = tm.FMATERIALID ");
            sqltext.AppendFormat(" join T_BD_MATERIAL_L tml on tentry.FMATERIALID = tml.FMATERIALID and tml.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendLine("	join T_BD_MATERIALSTOCK tms on tentry.FMATERIALID = tms.FMATERIALID ");
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul1 on tentry.FBASEUNITID = tul1.FUNITID and tul1.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul2 on tms.FSTOREUNITID = tul2.FUNITID and tul2.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul3 on tentry.FAUXUNITID = tul3.FUNITID and tul3.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat(" left join T_BAS_BILLTYPE_L tb on thead.FBILLTYPEID=tb.FBILLTYPEID and tb.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            // The stock and stock-status tables are joined only so the filter's ts.FNumber and
            // tss.FNumber conditions have something to match against.
            sqltext.AppendLine("	left join T_BD_STOCK ts on tentry.FSTOCKID=ts.FSTOCKID ");
            sqltext.AppendLine("	left join T_BD_STOCKSTATUS tss on tentry.FSTOCKSTATUS=tss.FSTOCKSTATUSID ");
            if (!string.IsNullOrWhiteSpace(GetDetailFilterString))
            {
                // The period filter limits rows to StartDate through EndDate, together with the
                // organisation, owner, material, stock, status and bill-status conditions.
                sqltext.AppendFormat("WHERE {0}", GetDetailFilterString);
            }
            sqllist.Add(new SqlObject(sqltext.ToString(), new List<SqlParam>()));

            // A new builder is used so the opening-balance statement is added as a separate SQL
            // object after the movement statement.
            sqltext = new StringBuilder();
            sqltext.AppendLine(INSERTDATASQL);
            // Flag -100 marks the aggregated opening-balance row. Date, stock and status are blank
            // or zero because they are not part of the grouping.
            sqltext.AppendLine("SELECT -100 as FFLAG,tentry.FMATERIALID,tm.FNUMBER as FMATERIALNUMBER,tml.FNAME as FMATERIALNAME,tml.FSPECIFICATION as FMATERIALSPEC,");
            sqltext.AppendFormat("\t\tNULL as FDATE,tentry.FAUXPROPID,tentry.FLOT as FLOTNO,0 as FSTOCKID,0 as FSTOCKSTATUS,", new object[0]);
            sqltext.AppendLine("		'' as FBILLNAME,'' as FBILLTYPENAME,'' as FBILLNO,");
            sqltext.AppendLine("		0 as FBASEINUNITID,'' as FBASEINUNITNAME,0 as FBASEINQTY,0 as FBASEINPRICE,");
            sqltext.AppendLine("		0 as FSTOCKINUNITID,'' as FSTOCKINUNITNAME,0 as FSTOCKINQTY,0 as FSTOCKINPRICE,");
            sqltext.AppendLine("		0 as FAUXINUNITID,'' as FAUXINUNITNAME,0 as FAUXINQTY,0 as FAUXINPRICE,0 as FINAMOUNT,");
            sqltext.AppendLine("		0 as FBASEOUTUNITID,'' as FBASEOUTUNITNAME,0 as FBASEOUTQTY,0 as FBASEOUTPRICE,");
            sqltext.AppendLine("		0 as FSTOCKOUTUNITID,'' as FSTOCKOUTUNITNAME,0 as FSTOCKOUTQTY,0 as FSTOCKOUTPRICE,");
            sqltext.AppendLine("		0 as FAUXOUTUNITID,'' as FAUXOUTUNITNAME,0 as FAUXOUTQTY,0 as FAUXOUTPRICE,0 as FOUTAMOUNT,	");
            // The opening base quantity is the net not yet joined onward. For example, entries of
            // 10 received with 4 joined and 5 received with 5 joined give 6 + 0 = 6.
            sqltext.AppendLine("		tentry.FBASEUNITID as FBASEENDUNITID,tul1.FNAME as FBASEENDUNITNAME,SUM(tentry.FBASEQTY - tentry_s.FINSTOCKJOINBASEQTY) as FBASEENDQTY,0 as FBASEENDPRICE,");
            sqltext.AppendLine("		tms.FSTOREUNITID as FSTOCKENDUNITID,tul2.FNAME as FSTOCKENDUNITNAME,0 as FSTOCKENDQTY,0 as FSTOCKENDPRICE,");
            sqltext.AppendLine("		tentry.FAUXUNITID as FAUXENDUNITID,tul3.FNAME as FAUXENDUNITNAME,SUM(tentry.FSECQTY) as FAUXENDQTY,0 as FAUXINPRICE,SUM(FALLAMOUNT_LC) as FENDAMOUNT");
            sqltext.AppendLine("FROM T_PUR_RECEIVEENTRY tentry ");
            sqltext.AppendLine("	join T_PUR_RECEIVE thead on tentry.FID=thead.FID ");
            sqltext.AppendLine("	join T_PUR_RECEIVEENTRY_F tentry_f on tentry.FENTRYID=tentry_f.FENTRYID ");
            sqltext.AppendLine("	join T_PUR_RECEIVEENTRY_S tentry_s on tentry.FENTRYID=tentry_s.FENTRYID ");
            sqltext.AppendLine("	join T_BD_MATERIAL tm on tentry.FMATERIALID = tm.FMATERIALID ");
            sqltext.AppendFormat("	join T_BD_MATERIAL_L tml on tentry.FMATERIALID = tml.FMATERIALID and tml.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendLine("	join T_BD_MATERIALSTOCK tms on tentry.FMATERIALID = tms.FMATERIALID ");
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul1 on tentry.FBASEUNITID = tul1.FUNITID and tul1.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul2 on tms.FSTOREUNITID = tul2.FUNITID and tul2.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat(" left join T_BD_UNIT_L tul3 on tentry.FAUXUNITID = tul3.FUNITID and tul3.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendFormat("	left join T_BAS_BILLTYPE_L tb on thead.FBILLTYPEID=tb.FBILLTYPEID and tb.FLOCALEID={0} ", context.UserLocale.LCID.ToString());
            sqltext.AppendLine("	left join T_BD_STOCK ts on tentry.FSTOCKID=ts.FSTOCKID ");
            sqltext.AppendLine("	left join T_BD_STOCKSTATUS tss on tentry.FSTOCKSTATUS=tss.FSTOCKSTATUSID ");
            if (!string.IsNullOrWhiteSpace(GetDetailInitFilterString))
            {
                // This uses the opening-balance filter, so it covers dates from CloseDate up to,
                // but not including, StartDate.
                sqltext.AppendFormat("WHERE {0} ", GetDetailInitFilterString);
            }
            // Every non-aggregated column must appear here; one row is produced per material,
            // auxiliary property, lot and unit set.
            sqltext.AppendLine("GROUP BY tentry.FMATERIALID,tm.FNUMBER,tml.FNAME,tml.FSPECIFICATION,");
            sqltext.AppendLine("		tentry.FAUXPROPID,tentry.FLOT,");
            sqltext.AppendLine("		tentry.FBASEUNITID,tms.FSTOREUNITID,tentry.FAUXUNITID,tul1.FNAME,tul2.FNAME,tul3.FNAME");
            sqllist.Add(new SqlObject(sqltext.ToString(), new List<SqlParam>()));

        }
    }
}
