/*
 * Builds a receivables summary report that groups approved sales orders by contract nature and
 * settlement type. It compares overdue amounts as of the end of last year with those as of today.
 * GetReportHeaders declares the column keys, BuilderReportSqlAndTempTable fills the
 * platform-supplied table with columns of the same names, and GetSummaryColumnInfo totals six of
 * them, so a key renamed in one place must be renamed in all three. The only user filter is the
 * sales organization in F_YKQC_OrgId_qtr: GetFilterWhere turns it into a SQL condition and
 * GetReportTitles shows its name as a title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;

namespace ValsaDex.YingShouBaoBiao
{
    /// <summary>
    /// 应收情况概况表按(合同性质)区分  
    /// </summary>
    [Description("应收情况概况表按(合同性质)区分")]
    [Kingdee.BOS.Util.HotUpdate]
    public class YingShouHTXZ : Kingdee.BOS.Contracts.Report.SysReportBaseService
    {
        /// <summary>
        /// Marks the report as a normal report whose result table is created by this plugin, which
        /// is why BuilderReportSqlAndTempTable writes the rows itself with SELECT ... INTO the
        /// given table name; group summary is switched on for the totals declared in
        /// GetSummaryColumnInfo.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
            this.IsCreateTempTableByPlugin = true;
            this.ReportProperty.IsGroupSummary = true;
        }

        /// <summary>
        /// Returns one title entry keyed F_YKQC_OrgId_qtr that holds the chosen organization's
        /// name; with no custom filter no title is added, and with no organization chosen the title
        /// value is an empty string.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles result = new ReportTitles();
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            if (customFilter != null)
            {
                string orgNameValues = GetMultiOrgnNameValues(customFilter["F_YKQC_OrgId_qtr"] as DynamicObject);
                result.AddTitle("F_YKQC_OrgId_qtr", orgNameValues);
            }
            return result;
        }
        /// <summary>
        /// Looks up the localized name of the organization held in the filter object by matching
        /// its Id and the user's locale LCID against ORG_Organizations. Several matching rows are
        /// joined with commas; no matching row, or a null filter object, gives an empty string.
        /// </summary>
        private string GetMultiOrgnNameValues(DynamicObject orgIdStrings)
        {
            List<String> orgNames = new List<string>();
            string strValues = string.Empty;
            if (orgIdStrings != null)
            {
                //根据内部标识获取组织名称
                IQueryService service = ServiceFactory.GetService<IQueryService>(this.Context);
                // Object2Int turns the Id into an integer, so the IN list holds exactly one number
                // written straight into the filter text.
                QueryBuilderParemeter parameter = new QueryBuilderParemeter()
                {
                    FormId = "ORG_Organizations",
                    SelectItems = SelectorItemInfo.CreateItems("FNAME"),
                    FilterClauseWihtKey = string.Format("FORGID IN ({0}) AND FLOCALEID = {1}"
                    , ObjectUtils.Object2Int(orgIdStrings["Id"]), this.Context.UserLocale.LCID)
                };
                DynamicObjectCollection collection = service.GetDynamicObjectCollection(this.Context, parameter);
                foreach (DynamicObject obj in collection)
                {
                    orgNames.Add(obj["FNAME"].ToString());
                }
                if (orgNames.Count > 0)
                {
                    strValues = string.Join(",", orgNames.ToArray());
                }
            }

            return strValues;
        }

        /// <summary>
        /// Lays out two leading text columns followed by three two-column groups: December of last
        /// year, the current month, and the change between them. The child keys are the Chinese
        /// aliases produced by the final SELECT in BuilderReportSqlAndTempTable, so they must stay
        /// identical to those aliases.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            // Group captions come from the application clock: for a run in March 2025 the first
            // group reads 2024-12情况 and the second 2025-03情况, while the SQL takes its cut-off
            // dates from the database clock via GETDATE().
            DateTime lastmonth = new DateTime(DateTime.Now.Year - 1, 12, 1);//计算上一年的12月
            string dateTime1 = lastmonth.ToString("yyyy-MM");
            DateTime currentMonth = DateTime.Now;
            string dateTime2 = currentMonth.ToString("yyyy-MM");
            // ColIndex pins contract nature and settlement type as the first two columns; their
            // keys FHTXZ and FJSLX are the aliases written by the final SELECT.
            header.AddChild("FHTXZ", new LocaleValue("合同性质", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true).ColIndex = 0;
            header.AddChild("FJSLX", new LocaleValue("结算类型", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true).ColIndex = 1;
            ListHeader group1 = header.AddChild($"{dateTime1}情况", new LocaleValue($"{dateTime1}情况"));
            group1.AddChild("期初已出货欠款汇总", new LocaleValue("期初已出货欠款汇总", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);
            group1.AddChild("期初已到期欠款", new LocaleValue("期初已到期欠款", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);

            ListHeader group2 = header.AddChild($"{dateTime2}情况", new LocaleValue($"{dateTime2}情况"));
            group2.AddChild("本月已出货欠款汇总", new LocaleValue("本月已出货欠款汇总", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);
            group2.AddChild("本月已到期欠款", new LocaleValue("本月已到期欠款", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);

            ListHeader group3 = header.AddChild("变化", new LocaleValue("变化"));
            group3.AddChild("已出货欠款汇总", new LocaleValue("已出货欠款汇总", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);
            group3.AddChild("已到期欠款", new LocaleValue("已到期欠款", this.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, true);

            foreach (var vv in header.GetChilds())
            {
                vv.Width = 200;
            }

            return header;
        }

        /// <summary>
        /// Runs one SQL Server batch that stages data in temp tables. #TEMP1 holds one row per
        /// approved sales order for each combination of joined payment plan, sharing, outbound and
        /// invoice rows. #TEMP2 sums #TEMP1 per settlement type and contract nature as
        /// DECIMAL(10,2), up to 99,999,999.99 per cell; its change columns start as integer 0 and
        /// are altered to NUMERIC(10,2) before the updates so the differences keep their cents. The
        /// final SELECT joins #TEMP1 on settlement type only and groups by every #TEMP2 column, so
        /// each #TEMP2 row appears once; zero amounts become null, and FID and FIDENTITYID number
        /// the rows.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The organization condition begins with AND and is appended after the fixed WHERE of
            // #TEMP1, so an empty string keeps every sales organization. Those fixed conditions
            // keep an order only when it is approved (status 'C'), its category value differs from
            // 'Z', and its amount times the sharing rate (100 when there is no sharing row) is
            // nonzero. Because the category test sits in WHERE, orders with no matching category
            // row are dropped too, since NULL != 'Z' is not true.
            string where = GetFilterWhere(filter);
            // @ResultDate is the last day of the previous year: on 2025-03-15, DATEDIFF(YEAR, 0,
            // GETDATE()) counts years from 1900, DATEADD turns that into 2025-01-01, and one day
            // back gives '2024-12-31'; @ThisDate is today. For '仪表' orders the settlement type
            // depends on whether F_XMYSSJ is empty, and a NULL F_XMYSSJ fails both tests and falls
            // to the ELSE text. Other orders become 款到发货 when any receipt condition name contains
            // 款到, otherwise 协议付款 when one contains 协议.
            var sql = $@"/*dialect*/
DECLARE @ThisDate VARCHAR(1000);
DECLARE @ResultDate VARCHAR(1000);
-- 取上一年的年底日期
SET @ResultDate = FORMAT(DATEADD(DAY, -1, DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()), 0)),'yyyy-MM-dd');
--取当前日期
SET @ThisDate = FORMAT(GETDATE(),'yyyy-MM-dd')

SELECT W.*,x.FNAME into #RecCond FROM  T_SAL_ORDERPLAN W       
INNER JOIN T_BD_RecCondition_L X on X.FID = W.F_RecConditionId       
      
SELECT  D.FID,sum(b.fqty) AS 'FQTY',sum(E.fallamount) AS 'FAMOUNT'       
  INTO #SAL      
  FROM T_SAL_DELIVERYNOTICE A       
  INNER JOIN T_SAL_DELIVERYNOTICEENTRY B ON A.FID = B.FID       
  INNER JOIN T_SAL_DELIVERYNOTICEENTRY_F E ON E.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_DELIVERYNOTICEENTRY_LK  C ON C.FENTRYID = B.FENTRYID       
  INNER JOIN T_SAL_ORDERENTRY D ON D.FID = C.FSBILLID  AND D.FENTRYID = C.FSID      
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY D.FID      
      
      
  SELECT  D.FID,sum(b.fqty) AS 'FQTY',sum(E.fallamount) AS 'FAMOUNT'       
  INTO #RETURN      
  FROM T_SAL_RETURNNOTICE  A       
  INNER JOIN T_SAL_RETURNNOTICEENTRY  B ON A.FID = B.FID       
  INNER JOIN T_SAL_RETURNNOTICEENTRY_F E ON E.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_RETURNNOTICEENTRY_LK  C ON C.FENTRYID = B.FENTRYID       
  INNER JOIN T_SAL_ORDERENTRY D ON D.FID = C.FSBILLID  AND D.FENTRYID = C.FSID       
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY D.FID      
      
      
  SELECT  F.FID,sum(b.FREALQTY) AS 'FQTY',sum(G.FALLAMOUNT_LC) AS 'FAMOUNT'      
  INTO #OUTSTOCK      
  FROM  T_SAL_OUTSTOCK A       
  INNER JOIN T_SAL_OUTSTOCKENTRY B ON A.FID = B.FID       
  INNER JOIN T_SAL_OUTSTOCKENTRY_F G ON G.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_OUTSTOCKENTRY_LK C ON C.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_DELIVERYNOTICEENTRY  D ON D.FID = C.FSBILLID AND D.FENTRYID = C.FSID      
  INNER JOIN T_SAL_DELIVERYNOTICEENTRY_LK E ON E.FENTRYID = D.FENTRYID        
  INNER JOIN T_SAL_ORDERENTRY F ON F.FID = E.FSBILLID  AND F.FENTRYID = E.FSID      
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY F.FID      
      
  SELECT  F.FID,sum(b.FREALQTY) AS 'FQTY',sum(G.FALLAMOUNT_LC) AS 'FAMOUNT'       
  INTO #RETURNSTOCK      
  FROM T_SAL_RETURNSTOCK A       
  INNER JOIN T_SAL_RETURNSTOCKENTRY B ON A.FID = B.FID       
  INNER JOIN T_SAL_RETURNSTOCKENTRY_F G ON G.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_RETURNSTOCKENTRY_LK C ON C.FENTRYID = B.FENTRYID      
  INNER JOIN T_SAL_RETURNNOTICEENTRY  D ON D.FID = C.FSBILLID AND D.FENTRYID = C.FSID      
  INNER JOIN T_SAL_RETURNNOTICEENTRY_LK E ON E.FENTRYID = D.FENTRYID        
  INNER JOIN T_SAL_ORDERENTRY F ON F.FID = E.FSBILLID  AND F.FENTRYID = E.FSID      
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY F.FID      
      
  SELECT  b.FORDERENTRYID as 'FENTRYID',sum(b.FPriceQty) AS 'FQTY',sum(b.FALLAMOUNT) AS 'FAMOUNT'      
  INTO #RECE      
  FROM t_AR_receivable A       
  INNER JOIN t_AR_receivableENTRY B ON A.FID = B.FID         
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY b.FORDERENTRYID  


SELECT 
S.FCAPTION AS '合同性质',
CASE WHEN S.FCAPTION = '仪表' AND a.F_XMYSSJ <> '' then '项目已做完，回部分款'      
    WHEN S.FCAPTION = '仪表' AND a.F_XMYSSJ = '' then '项目未完工，欠款合同'       
    WHEN S.FCAPTION <> '仪表' AND z.FID  is not null then '款到发货'       
    WHEN S.FCAPTION <> '仪表' AND AA.FID is not null then '协议付款'       
    ELSE '预收款+到货/调试款+质保金' END AS '结算类型',
0 AS '期初已出货欠款汇总',
CASE WHEN ROW_NUMBER() OVER (PARTITION BY A.Fid,X.FNAME ORDER BY n.FSaleId,X.FNAME) != 1 THEN null   
 WHEN X.FNAME in ('预付款(仪表)','预付款(系统)') THEN null    
 WHEN X.FNAME in ('货到收款(仪表)','货到收款(系统)') AND DATEADD(day, W.F_DAY, CK.F_SFSIGNATURETIME) < @ResultDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('货到收款(仪表)','货到收款(系统)') AND DATEADD(day, W.F_DAY, CK.F_SFSIGNATURETIME) < @ResultDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 WHEN X.FNAME in ('货到票到收款(系统)','货到票到收款(仪表)') AND DATEADD(day, W.F_DAY,FP.F_DATE) < @ResultDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('货到票到收款(系统)','货到票到收款(仪表)') AND DATEADD(day, W.F_DAY,FP.F_DATE) < @ResultDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 WHEN X.FNAME in ('款到发货(仪表)','款到发货(系统)') AND DATEADD(day, W.F_DAY,Q.发货日期) < @ResultDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('款到发货(仪表)','款到发货(系统)') AND DATEADD(day, W.F_DAY,Q.发货日期) < @ResultDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 ELSE null--款到发货(仪表)    
 END AS '期初已到期欠款',
0 AS '本月已出货欠款汇总',
CASE WHEN ROW_NUMBER() OVER (PARTITION BY A.Fid,X.FNAME ORDER BY n.FSaleId,X.FNAME) != 1 THEN null   
 WHEN X.FNAME in ('预付款(仪表)','预付款(系统)') THEN null    
 WHEN X.FNAME in ('货到收款(仪表)','货到收款(系统)') AND DATEADD(day, W.F_DAY, CK.F_SFSIGNATURETIME) < @ThisDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('货到收款(仪表)','货到收款(系统)') AND DATEADD(day, W.F_DAY, CK.F_SFSIGNATURETIME) < @ThisDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 WHEN X.FNAME in ('货到票到收款(系统)','货到票到收款(仪表)') AND DATEADD(day, W.F_DAY,FP.F_DATE) < @ThisDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('货到票到收款(系统)','货到票到收款(仪表)') AND DATEADD(day, W.F_DAY,FP.F_DATE) < @ThisDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 WHEN X.FNAME in ('款到发货(仪表)','款到发货(系统)') AND DATEADD(day, W.F_DAY,Q.发货日期) < @ThisDate AND W.FRECADVANCERATE = 100 THEN ISNULL(Q.累计发货金额,0)-ISNULL(v.累计退货金额,0)    
 WHEN X.FNAME in ('款到发货(仪表)','款到发货(系统)') AND DATEADD(day, W.F_DAY,Q.发货日期) < @ThisDate THEN ISNULL(W.F_MBBA_Decimal_uky,0)     
 ELSE null--款到发货(仪表)    
 END AS '本月已到期欠款'
INTO #TEMP1
FROM T_SAL_ORDER A --销售订单表头      
 LEFT JOIN      
 (Select a2.FENTRYID,a2.FDATAVALUE From T_BAS_ASSISTANTDATAENTRY a1 JOIN T_BAS_ASSISTANTDATAENTRY_L a2 on a1.FENTRYID = a2.FENTRYID      
 Where a1.FID = '670cc977263353') B on A.F_ORDERCATEGORY = B.FENTRYID      
 --INNER JOIN T_SAL_orderentry b on a.FID = B.FID --销售订单表体      
 INNER JOIN T_BD_CUSTOMER_L C ON C.FCUSTID= A.FCUSTID AND C.FLOCALEID= 2052 --客户附属表       
 INNER JOIN T_SAL_ORDERFIN  F ON F.FID  = A.FID       
 INNER JOIN T_BD_CUSTOMER I ON I .FCUSTID = A.FCUSTID      
 INNER JOIN T_SAL_ORDERFIN J ON J.FID= A.FID       
 LEFT JOIN  T_BAS_PREBDONE_L G ON G.FID = A.F_projectname AND G.FLocaleID =2052      
 LEFT JOIN  T_BAS_PREBDTHREE H ON H.FID = A.F_BON      
 lEFT JOIN V_ASSISTANTDATA K ON K.FENTRYID = I.FCompanyNature       
 lEFT JOIN V_BD_SALESMAN_L L ON L.fid = A.FSALERID        
 left JOIN T_PerformanceSharing M ON M.FSOURCEBILLNO = A.FBILLNO      
 left JOIN T_PerformanceSharingEntry N ON N.FID=M.FID      
 LEFT JOIN V_BD_SALESMAN_L O ON O.fid= N.FSALEID       
 LEFT JOIN V_ASSISTANTDATA P ON P.FENTRYID = I.F_CREDITCLASSIFICATION      
 LEFT JOIN T_SAL_OUTSTOCK CK on CK.F_CONTRACTNUMBER = A.F_CONTRACTNUMBER --销售出库单      
 LEFT JOIN T_IV_SALESIC FP on FP.F_PAPERNUMBER = A.F_CONTRACTNUMBER --销售增值税专用发票      
 LEFT JOIN       
 (      
  SELECT F_Papercontract,MAX(CONVERT(NVARCHAR(10), A.FDATE,23)) AS '发货日期',SUM(B.FBILLALLAMOUNT_LC) AS '累计发货金额'  FROM T_SAL_DELIVERYNOTICE A         
  INNER JOIN T_SAL_DELIVERYNOTICEFIN B ON A.FID =B.FID       
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY A.F_Papercontract      
 ) Q ON Q.F_PAPERCONTRACT = A.F_contractnumber --获取发货通知单最大的发货日期      
 LEFT JOIN T_META_FORMENUMITEM R ON r.FVALUE  = A.F_OrderType AND R.FID =  'bc2c1d77-0f4b-41d2-b61b-e29554c570d4'      
 LEFT JOIN T_META_FORMENUMITEM_L S ON S.FENUMID = R.FENUMID AND S.FLOCALEID = 2052        
 LEFT JOIN       
 (      
  SELECT F_Paper ,CONVERT(NVARCHAR(10), MAX(FDATE),23) AS '开票日期',CONVERT(NVARCHAR(10),      
  MAX(FDATE),23) AS '没有红色的开票日期'       
  FROM t_AR_receivable A        
  INNER JOIN T_AR_RECEIVABLEENTRY B ON A.FID = B.FID       
  WHERE A.FDOCUMENTSTATUS = 'C' AND A.FCancelStatus = 'A'      
  GROUP BY F_Paper      
 ) T ON T.F_PAPER = A.F_contractnumber      
 LEFT JOIN V_ASSISTANTDATA U ON U.FENTRYID = A.F_Ordercategory      
 LEFT JOIN       
 (      
  SELECT F_contractnumber,MAX(CONVERT(NVARCHAR(10), A.FDATE,23)) AS '退货日期',SUM(B.FBILLALLAMOUNT_LC) AS '累计退货金额'  FROM T_SAL_RETURNSTOCK A         
  INNER JOIN T_SAL_RETURNSTOCKFIN B ON A.FID =B.FID       
  WHERE A.FDOCUMENTSTATUS= 'C'      
  GROUP BY A.F_contractnumber      
 ) V ON V.F_contractnumber = A.F_contractnumber --获取销售退货单       
 LEFT JOIN  ERPTOHR.HYHRV3.dbo.v_erp_empinfo AC ON AC.名称=L.FNAME        
 LEFT JOIN  ERPTOHR.HYHRV3.dbo.v_erp_empinfo ACC ON ACC.名称=O.FNAME        
 --LEFT JOIN  temp20241206 AC ON AC.名称=L.FNAME        
 --LEFT JOIN  temp20241206 ACC ON ACC.名称=O.FNAME        
 LEFT JOIN T_SAL_ORDERPLAN W ON W.FID= A.FID       
 LEFT JOIN T_BD_RecCondition_L X on X.FID = W.F_RecConditionId       
 LEFT JOIN  #RecCond Y ON Y.FID =A.FID  AND Y.FNAME LIKE '%质保金%'        
 LEFT JOIN  (select distinct fid from #RecCond Z where Z.FNAME LIKE '%款到%') z on z.fid =a.fid       
 LEFT JOIN  (select distinct fid from #RecCond AA where AA.FNAME LIKE '%协议%') AA on AA.fid =a.fid        
 LEFT JOIN (SELECT distinct F_Papercontract FROM T_SAL_DELIVERYNOTICE WHERE F_SFYFH ='是') AB ON AB.F_PAPERCONTRACT = A.F_contractnumber      
 LEFT JOIN       
 (      
  SELECT       
  F_Papercontract,CAST( sum(b.FALLAMOUNT) AS REAL) AS '发票总金额',      
  CAST (sum(CASE WHEN F_Papercontract  = 'Y' THEN b.FALLAMOUNT ELSE 0 END  ) AS REAL) AS '发票总金额(普票存财务)'      
  FROM t_AR_receivable A      
  INNER JOIN T_AR_RECEIVABLEFIN B ON A.FID = B.FID       
  GROUP BY F_Papercontract      
 ) AD ON AD.F_PAPERCONTRACT = A.F_contractnumber      
 LEFT JOIN      
 (      
  SELECT a.F_Papercontract,      
  avg(d.FCURWRITTENOFFAMOUNT) as '累计收款'       
        
  FROM t_AR_receivable A        
  INNER JOIN T_AR_RECEIVABLEENTRY E ON E.FID =A.FID       
  INNER JOIN T_AR_RECMacthLogENTRY B ON A.FBILLNO = B.FSRCBILLNO      
  INNER JOIN T_AR_RECMacthLog C ON C.FID = B.FID       
  INNER JOIN T_AR_RECMacthLogENTRY D ON D.FID = B.FID      
  AND D.FSOURCETYPE = '36cf265bd8c3452194ed9c83ec5e73d2'       
  WHERE       
  1=1         
  group by a.F_Papercontract      
 ) AE ON AE.F_Papercontract = A.F_contractnumber      
 WHERE 1=1 AND A.FDOCUMENTSTATUS = 'C'  AND B.FDATAVALUE != 'Z'          
 AND ((F.FBILLALLAMOUNT_LC * isnull(n.FSHARERATE,100) /100)!=0)
{where}
 ORDER BY A.F_contractnumber 




 SELECT 
    合同性质 AS 合同性质2,
    结算类型 AS 结算类型2,
    CONVERT(DECIMAL(10, 2),SUM(ISNULL(期初已出货欠款汇总, 0)),2) AS '期初已出货欠款汇总2',
    CONVERT(DECIMAL(10, 2),SUM(ISNULL(期初已到期欠款, 0)),2) AS '期初已到期欠款2',
    CONVERT(DECIMAL(10, 2),SUM(ISNULL(本月已出货欠款汇总, 0)),2) AS '本月已出货欠款汇总2',
    CONVERT(DECIMAL(10, 2),SUM(ISNULL(本月已到期欠款, 0)),2) AS '本月已到期欠款2',
    0 AS '已出货欠款汇总',
	0 AS '已到期欠款'
    INTO #TEMP2
FROM 
    #TEMP1
GROUP BY 
    结算类型,合同性质
ORDER BY 
    结算类型,合同性质 DESC;

ALTER TABLE #TEMP2 ALTER COLUMN 已出货欠款汇总 NUMERIC(10, 2);

ALTER TABLE #TEMP2 ALTER COLUMN 已到期欠款 NUMERIC(10, 2);

update #TEMP2 SET 已出货欠款汇总 = CONVERT(DECIMAL(10, 2),(本月已出货欠款汇总2 - 期初已出货欠款汇总2),2)

update #TEMP2 SET 已到期欠款 = CONVERT(DECIMAL(10, 2),(本月已到期欠款2 - 期初已到期欠款2),2)

SELECT
ROW_NUMBER() OVER (ORDER BY B.合同性质2  DESC) AS FID,
ROW_NUMBER() OVER (ORDER BY B.结算类型2 DESC) AS FIDENTITYID,
B.合同性质2 AS 'FHTXZ',
B.结算类型2 AS 'FJSLX',
CASE 
WHEN B.期初已出货欠款汇总2 = 0 THEN null
ELSE B.期初已出货欠款汇总2 END AS '期初已出货欠款汇总',
CASE 
WHEN B.期初已到期欠款2 = 0 THEN null
ELSE B.期初已到期欠款2 END AS '期初已到期欠款',
CASE 
WHEN B.本月已出货欠款汇总2  = 0 THEN null
ELSE B.本月已出货欠款汇总2  END AS '本月已出货欠款汇总',
CASE 
WHEN B.本月已到期欠款2 = 0 THEN null
ELSE B.本月已到期欠款2 END AS '本月已到期欠款',
CASE 
WHEN B.已出货欠款汇总 = 0 THEN null
ELSE B.已出货欠款汇总 END AS '已出货欠款汇总',
CASE 
WHEN B.已到期欠款 = 0 THEN null
ELSE B.已到期欠款 END AS '已到期欠款' 
INTO {tableName} FROM #TEMP1 A INNER JOIN #TEMP2 B ON A.结算类型 = B.结算类型2
GROUP BY B.合同性质2 ,B.结算类型2,B.期初已出货欠款汇总2,B.期初已到期欠款2,B.本月已出货欠款汇总2,B.本月已到期欠款2,B.已出货欠款汇总,B.已到期欠款
ORDER BY FID 
";
            // Each overdue column takes a value only from the first row per order and receipt
            // condition name, so join duplicates are not summed twice; prepayment conditions give
            // null. The due date is F_DAY days after the outbound signature time, the invoice date
            // or the latest delivery-notice date, by condition type. Example: 30 days after
            // 2024-11-15 is 2024-12-15, before '2024-12-31', so the order counts in both columns,
            // as shipped minus returned amount when FRECADVANCERATE is 100 and otherwise as
            // F_MBBA_Decimal_uky. A null base date yields null. The shipped-summary columns are
            // fixed at 0.
            DBUtils.ExecuteDynamicObject(this.Context, sql);
        }
        /// <summary>
        /// Builds the extra SQL condition for the sales organization filter. The organization field
        /// holds one object whose Id becomes the single value of the IN list; when the field is
        /// null or its text is blank, the result is an empty condition.
        /// </summary>
        private string GetFilterWhere(IRptParams fileter)
        {
            DynamicObject customFilter = fileter.FilterParameter.CustomFilter;
            StringBuilder where = new StringBuilder();
            DynamicObject orgFilter = customFilter["F_YKQC_OrgId_qtr"] as DynamicObject;
            if (orgFilter != null)
            {
                // Object2Int reduces the Id to an integer, so only a number is placed into the SQL
                // text; alias A is T_SAL_ORDER in the #TEMP1 query.
                string strFilterOrgIds = string.IsNullOrWhiteSpace(customFilter["F_YKQC_OrgId_qtr"].ToString()) ? "" : $@"AND A.FSaleOrgId IN ({ObjectUtils.Object2Int(orgFilter["Id"])})";
                where.AppendLine(strFilterOrgIds);
            }
            return where.ToString();
        }
        /// <summary>
        /// Adds SUM totals for the six amount columns to the base summary fields. The keys must
        /// equal the column names written into the result table, and cells whose zero amounts were
        /// turned into null add nothing to these sums.
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            List<SummaryField> summaryFields = base.GetSummaryColumnInfo(filter);
            summaryFields.Add(new SummaryField("期初已出货欠款汇总", BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("期初已到期欠款", BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("本月已出货欠款汇总", BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("本月已到期欠款", BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("已出货欠款汇总", BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("已到期欠款", BOSEnums.Enu_SummaryType.SUM));
            return summaryFields;
        }

    }
}
