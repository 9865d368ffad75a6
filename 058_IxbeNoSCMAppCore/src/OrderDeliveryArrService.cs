/*
 * Reads sales order data straight from the database for delivery-lateness work. Each method builds
 * one SQL string and returns the rows from DBUtils.ExecuteDynamicObject as a
 * DynamicObjectCollection. Filter text is passed in without a leading "and". The methods prepend "
 * and " themselves and splice the text into the WHERE clause after the fixed tests on order close
 * status 'A' and document status 'C'. Names come from the localized tables for the user's LCID.
 * The last two queries are limited to the current organization, and their exePlan list is compared
 * with bill type ids such as those getAllBillType returns.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Enums;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using System;
using System.Linq;



namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// ord迟发单服务实现
    /// </summary>
    public class OrderDeliveryArrService : IOrderDeliveryArrService
    { 
        #region OrderDeliveryArr

        /// <summary>
        /// Returns one row per order entry with header, finance, tax, stock-out and trace columns
        /// plus FLateTime, sorted with the largest FLateTime first. FSEQ is a running number over
        /// the material master id, not the order of the returned rows.
        /// </summary>
        public DynamicObjectCollection getOrderDeliveryArrData(Context ctx, string where)
        {
            #region 纯数据库处理/延验货 OrderDeliveryArr
            // The current time comes from ITimeService, so FLateTime is measured against the
            // system date of the context.
            DateTime sysDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // Wraps the time in an ODBC timestamp escape, {ts 'yyyy-MM-dd HH:mm:ss'}, so it can be
            // written into the SQL as a literal.
            String str_dyh = "{ts '" + sysDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            where = string.IsNullOrWhiteSpace(where) ? "" : " and " + where;
            // {0} is the day count. On SQL Server, datediff(day, plan date, now) counts
            // calendar-day boundaries, so a plan date two calendar days back gives 2 whatever the
            // hour. Otherwise the difference is rounded and reduced by one, so 2.6 rounds to 3 and
            // yields 2. {1} is the user's LCID, and {2} is the filter. The delivery plan join
            // takes only the plan row with FSEQ 1 to supply FSTOCKID.
            string strSql = string.Format(@" 

select FDate,FBillNo,cus.FCUSTID as FCUSTID ,cus.FNUMBER as FCUSTNUMBER ,custl.fname as FCUSTNAME ,ddd.FManualClose as FPDOCUMENTSTATUS,
mat.FMATERIALID as FMATERIALID,mat.FNUMBER as FMATERIALNUMBER ,matl.fname as FMATERIALNAME ,FQty,FBaseUnitQty,
FBaseUnitId,b.FUnitID,T8L.FNAME AS FUnitName,b.FPlanDeliveryDate,sr.FBaseStockOutQty,sr.FStockOutQty, {0} as FLateTime,dept.FSTOCKID as FSTOCKID,mat.FMASTERID,
FBUSINESSTYPE,ddd.FDOCUMENTSTATUS,FSALEORGID,FRECEIVEID,FHEADDELIVERYWAY,
FHEADLOCID,FSALEDEPTID,ddd.FCORRESPONDORGID,FSALEGROUPID,FSALERID,FCHANGEREASON,FRECEIVEADDRESS,
FSETTLEID,FRECCONTACTID,FCHARGEID,ddd.FCREATORID,ddd.FCREATEDATE,ddd.FMODIFIERID,ddd.FMODIFYDATE,
ddd.FAPPROVERID,ddd.FAPPROVEDATE,FCLOSESTATUS,FCLOSERID,FCLOSEDATE,FCANCELSTATUS,FCANCELLERID,FCANCELDATE,
FVERSIONNO,FCHANGERID,FCHANGEDATE,FCREDITCHECKRESULT,b.FNOTE,ddf.FEXCHANGERATE,ddf.FEXCHANGETYPEID,
ddf.FLOCALCURRID,ddf.FDISCOUNTLISTID,ddf.FBILLTAXAMOUNT,ddf.FBILLAMOUNT,ddf.FBILLALLAMOUNT,ddf.FMARGINLEVEL,ddf.FMARGIN,

FLOGCOMID,FCARRYBILLNO,FTRACETIME,FTRACEDETAIL,matL.FSPECIFICATION as FUOM,

FPRICEUNITID,FPRICEUNITQTY,FPRICE,
FTAXPRICE,bt.FTAXRATEID,bt.FTAXRATE,bt.FTAXAMOUNT,FAMOUNT,FALLAMOUNT,bd.FDELIVERYDATE,b.FSTOCKORGID,
bf.FSETTLEORGID,FOWNERTYPEID,FOWNERID,

FMRPCLOSESTATUS,FMRPFREEZESTATUS,FFREEZERID,FFREEZEDATE,FMRPTERMINATESTATUS,FTERMINATERID,
FTERMINATEDATE,sr.FSRCTYPE,sr.FSRCBILLNO,sr.FDELIQTY,sr.FBASEDELIQTY,sr.FSTOCKOUTQTY,sr.FBASESTOCKOUTQTY,
sr.FRETNOTICEQTY,sr.FBASERETNOTICEQTY,sr.FRETURNQTY,sr.FBASERETURNQTY,sr.FREMAINOUTQTY,sr.FBASEREMAINOUTQTY,
sr.FTRANSJOINQTY,sr.FBASETRANSJOINQTY,FOEMINSTOCKJOINQTY,FBASEOEMINSTOCKJOINQTY,sr.FPURREQQTY,sr.FBASEPURREQQTY,
sr.FPURORDERQTY,sr.FBASEPURORDERQTY,sr.FARQTY,sr.FBASEARQTY,FTRANSRETURNQTY,FTRANSRETURNBASEQTY,
se.FCONSIGNSETTQTY,se.FCONSIGNSETTBASEQTY,FCHANGEFLAG,FBFLOWID,
ROW_NUMBER() OVER(ORDER BY mat.FMASTERID ) as FSEQ
from
T_SAL_ORDER  ddd  
                         inner join T_SAL_ORDERentry  b on ddd.fid=b.fid 
 inner join t_sal_orderentry_R  br on b.fentryid=br.fentryid

left join T_SAL_ORDERFIN ddf on ddd.fid = ddf.fid

left join T_SAL_ORDERENTRY_F bf on b.fentryid= bf.fentryid
left join T_SAL_ORDERENTRY_D bd on b.fentryid= bd.fentryid

left join T_SAL_ORDERENTRY_R sr on b.fentryid = sr.fentryid
left join T_SAL_ORDERENTRY_E se on b.fentryid = se.fentryid



left join T_SAL_ORDERENTRYTAX bt on b.fentryid = bt.fentryid

left join T_SAL_ORDERFIN bn on b.fentryid = bn.fentryid

left join T_SAL_ORDERTRACE lo on lo.fentryid = b.fentryid
left join T_SAL_ORDERTRACEDETAIL lol on lo.fentryid = lol.fentryid 

INNER JOIN t_bd_customer cus on ddd.FCUSTID=cus.fCUSTid                                
                         LEFT JOIN t_bd_customer_l custl on custl.FCUSTID = ddd.FCUSTID AND custl.FLOCALEID={1}  

INNER JOIN T_BD_MATERIAL mat ON b.FMATERIALID=mat.FMATERIALID
                         LEFT JOIN T_BD_MATERIAL_L matL on b.FMATERIALID=matL.Fmaterialid and matl.FLOCALEID={1} 

LEFT JOIN  T_SAL_ORDERENTRYDELIPLAN dept ON dept.FENTRYID=b.FENTRYID and dept.FSEQ = 1

LEFT JOIN T_BD_UNIT T8 ON T8.FUNITID=b.FUNITID
                LEFT JOIN T_BD_UNIT_L T8L on b.FUNITID=T8L.FUNITID and T8L.FLOCALEID={1}
 where  ddd.FCLOSESTATUS = 'A'  and ddd.FDOCUMENTSTATUS='C'  {2}   ORDER BY FLateTime DESC",
          ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "(datediff( day, b.FPLANDELIVERYDATE," + str_dyh + "))" : "((round(" + str_dyh + " -  b.FPLANDELIVERYDATE ,0))-1)", ctx.UserLocale.LCID.ToString(), where);




            return DBUtils.ExecuteDynamicObject(ctx, strSql);
            #endregion
        }

        /// <summary>
        /// Lists every bill type of the form SAL_SaleOrder with its id, number and
        /// parameter-setting XML. It applies no filter.
        /// </summary>
        public DynamicObjectCollection getAllBillType(Context ctx)
        {
            string strSql = @"select t.fbilltypeid,t.fparasettingxml,t.FNUMBER from t_bas_billtype t where t. fbillformid = 'SAL_SaleOrder'";
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        //获取需求单计划日期数据
       public DynamicObjectCollection getOrderDeliveryArrData(Context ctx, string sysDate, string exePlan,string where)
        {
            // Gives per-entry shipment history for orders of the current organization whose
            // business type is not STRAIGHT. The sysDate argument is not used in the query. An
            // empty filter leaves where as it is, and string.Format writes a null as nothing.
            if (!string.IsNullOrWhiteSpace(where))
            {
                where = " and " + where;
            }
            #region 纯数据库处理/延验货 OrderDeliveryArr

            // {0} is the LCID and {1} the current organization id. exePlan goes inside IN ({3}),
            // so it must already be a list of bill type id literals; entries with those bill types
            // get fisplan 1. FSALeURNum is base qty × FSALeURNom ÷ FSALeURNum, rounded to whole
            // units, with a zero denominator replaced by 1. For example, base 12, nom 1 and num 4
            // give 3, while num 0 gives 12. The derived table k unions delivery-notice entries
            // linked to order entries (with stock-outs drawn from those notices) and stock-out
            // entries linked directly to order entries. Both branches are keyed by the source
            // order entry id.
            string strSql = string.Format(@" 
                         SELECT  b.fentryid,                                 
                                 k.fseq,round(b.FBASEUNITQTY*TMT.FSALeURNom/(CASE WHEN TMT.FSALeURNum=0 THEN 1 ELSE  TMT.FSALeURNum END),0) as FSALeURNum,case when ddd.fbilltypeid in ({3}) then 1 else 0 end fisplan  ,
                                 
                                 k.FNBASEUNITQTY,k.FNoteBILLNO,k.FNoteDATE,FOutDate,k.FOutBILLNO,
                                 k.FBASEUNITQTY,ddd.FCloseStatus,ddd.FBILLNO,b.FPLANDELIVERYDATE,k.FPLANRECADDRESS,
                                 b.FBASEUNITQTY,ddd.FDate,b.FPLANDELIVERYDATE,TMT.FSALeURNom,b.FMrpCloseStatus as FPDOCUMENTSTATUS
                                
                         from T_SAL_ORDERENTRY b 
                         INNER JOIN T_SAL_ORDER  ddd on ddd.FID=b.FID and  ddd.FBusinessType != 'STRAIGHT'
                         inner join T_SAL_ORDERentry_d  bd on b.fentryid=bd.fentryid  
                         inner join t_sal_orderentry_R  br on br.fentryid=bd.fentryid

                         INNER JOIN T_BD_MATERIAL mat ON b.FMATERIALID=mat.FMATERIALID
                         LEFT JOIN T_BD_MATERIAL_L matL on b.FMATERIALID=matL.Fmaterialid and matl.FLOCALEID={0} 
                         INNER JOIN T_BD_MATERIALSAlE TMT ON TMT.FMATERIALID=B.FMATERIALID
left join
(
(
SELECT 
ssylk.FsID as FID,  sS.FDATE as FDATE , ss.FDATE as FNoteDATE,ss.FBILLNO as FNoteBILLNO,	ssy.FBASEUNITQTY as FNBASEUNITQTY /*发货数量*/,s.FBILLNO as FOutBILLNO,s.FDate as FOutDate,Sss.FBASEUNITQTY/*出库数量*/,
case when sS.FDATE is null then bb.fentryid else ssy.fentryid end fseq,s.FPLANRECADDRESS
 from T_SAL_DELIVERYNOTICEENTRY ssy 
                    left join T_SAL_DELIVERYNOTICE ss on SSy.FID = ss.FID
										left join T_SAL_DELIVERYNOTICEENTRY_LK ssylk ON SSylk.FentryID=Ssy.FentryID AND  ssylk.FSTABLENAME = 'T_SAL_ORDERENTRY'
										
                    left JOIN T_SAL_OUTSTOCKENTRY_LK SSS ON SSS.FSID=ssy.FentryID AND  ( /*sss.FSTABLENAME = 'T_SAL_ORDERENTRY' OR*/ sss.FSTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY')
										left JOIN T_SAL_OUTSTOCKENTRY Bb ON SSS.FentryID=Bb.FentryID
										left join T_SAL_OUTSTOCK S on S.FID=Bb.FID
)
union
(
                   SELECT  
SSS.FSID as FID, S.FDATE ,null as FNoteDATE,null as FNoteBILLNO,	0 as FNBASEUNITQTY /*发货数量*/,s.FBILLNO as FOutBILLNO,s.FDate as FOutDate,Sss.FBASEUNITQTY/*出库数量*/,bb.fentryid as fseq,s.FPLANRECADDRESS
										FROM T_SAL_OUTSTOCK S
                                        INNER JOIN T_SAL_OUTSTOCKENTRY Bb ON S.FID=Bb.FID
                                        inner JOIN T_SAL_OUTSTOCKENTRY_LK SSS ON SSS.FentryID=bb.FentryID AND  ( FSTABLENAME = 'T_SAL_ORDERENTRY')
)
) k on b.fentryid = k.fid                          

                         WHERE ddd.FCLOSESTATUS = 'A'  and ddd.FDOCUMENTSTATUS='C' {2} and ddd.FSALEOrgID IN ({1}) order by b.fentryid,FOutDate ", ctx.UserLocale.LCID.ToString(), ctx.CurrentOrganizationInfo.ID, where, exePlan);

         


            // Each order entry yields one row per matching row in k, or a single row with null k
            // columns when nothing matches. UNION drops identical rows. Ordering by entry id and
            // then out date keeps an entry's shipments together in date order.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
            #endregion

        }

		/// <summary>
		/// Returns delivery plan lines for orders of the current organization that pass the fixed
		/// status tests.
		/// </summary>
		public DynamicObjectCollection getOrderDepDetailData(Context ctx, string sysDate)
	    {
		      // sysDate holds filter text, not a date. When present it is prefixed with " and "
		      // and placed after the fixed conditions.
		      if (!string.IsNullOrWhiteSpace(sysDate))
		            {
		                sysDate = " and " + sysDate;
		            }
		    // Renames the plan columns: FDELIVERYDATE becomes ffplandeliverydate, FBASEPLANQTY
		    // becomes ffBASEPLANQTY, the plan's own date becomes fdepplandeliverydate, and
		    // FDETAILLOCADDRESS becomes FPLANRECADDRESS. The LEFT JOIN to the entry acts as an
		    // inner join, because the WHERE tests columns of the order header reached through it.
		    // Rows are ordered by entry and delivery date, and no parameters are passed.
		    return DBUtils.ExecuteDynamicObject(ctx, string.Format(@"select dep.FENTRYID,dep.FDELIVERYDATE as ffplandeliverydate ,dep.FBASEPLANQTY as ffBASEPLANQTY ,
            b.FPLANDELIVERYDATE,dep.FTRANSPORTLEADTIME,dep.fplandeliverydate as fdepplandeliverydate,dep.FSEQ,dep.FDETAILLOCADDRESS as FPLANRECADDRESS
            from T_SAL_ORDERENTRYDELIPLAN dep
            LEFT JOIN  T_SAL_ORDERENTRY b  ON  dep.fentryid = b.fentryid
            INNER JOIN  T_SAL_ORDER  ddd on ddd.FID=b.FID where ddd.FCLOSESTATUS = 'A'  and ddd.FDOCUMENTSTATUS='C' {0} and ddd.FSALEOrgID IN ({1}) order by dep.FENTRYID,dep.FDELIVERYDATE ", sysDate, ctx.CurrentOrganizationInfo.ID), null);

    }


        #endregion





    }
}
