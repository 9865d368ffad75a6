/*
 * Builds a sales-order delivery-rate report for a set of sales organizations and returns the name
 * of a temporary table that holds its result rows. GetCustArrRateRptTableName stores the context
 * and filter condition in fields and then runs fixed steps in order. It reads which order bill
 * types are plan-controlled, builds a shared WHERE fragment and allocates temp tables. It stages
 * order-entry rows joined to their delivery-notice and outbound quantities, then splits those
 * quantities over each entry's delivery plans as fisplan = 3 rows. Those rows are summed per
 * organization, customer and material into rates, and the sums are copied with unit names into the
 * result table. Temp table names, the bill-type map, the context and the condition are fields read
 * by every step, so each call replaces the previous call's state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Org;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.BD.Contracts;
namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds one report run's state in instance fields. Each call to GetCustArrRateRptTableName
    /// overwrites the table names, the context and the condition, and adds to the bill-type map
    /// without clearing it.
    /// </summary>
    public class GetCustArrRateRptDataService
    {
        //组织+物料+客户
        string finalTableName = string.Empty;
        /// <summary>
        /// Staging table: GetPOData puts one row per order entry and delivery/outbound record here
        /// with fisplan 0 or 1, and AssignedAmountAndLate adds the fisplan = 3 rows that the
        /// summary reads.
        /// </summary>
        string advancePOTableName = string.Empty;
        /// <summary>
        /// Summary table that ProceedAdvaceFilterAndSum fills from the fisplan = 3 rows, one row
        /// per organization, customer, material, flex, stock category and material group.
        /// </summary>
        string advanceTableName = string.Empty;
        /// <summary>
        /// Table of delivery-notice entry IDs whose business-flow links InsertTmpRecDatas traces to
        /// outbound entries.
        /// </summary>
        string tempForStoreOrderEntry = string.Empty;
        /// <summary>
        /// Table of pairs: a delivery-notice entry ID and an outbound-stock entry it led to.
        /// InsertSrcDelStableInfo creates and fills it, and sql500 in GetPOData joins it.
        /// </summary>
        string tempDelTableName = string.Empty;
        /// <summary>
        /// Maps a sales-order bill type ID to 1 when its parameter setting has ControlByPlan on,
        /// else to 0. Bill types with blank setting XML get no entry and so are treated as not
        /// plan-controlled.
        /// </summary>
        Dictionary<string, int> billtype = new Dictionary<string, int>();
        /// <summary>
        /// Set at the start of each run; every database call in the class uses it.
        /// </summary>
        Context ctx;
        /// <summary>
        /// Replaced by the caller's condition at the start of each run; the default instance only
        /// matters if a step is called before that.
        /// </summary>
        CheckCustArrRateRptCondition condition = new CheckCustArrRateRptCondition();

        /// <summary>
        /// Runs the whole report and returns the name of the result table. The steps share fields
        /// and must stay in this order: each one reads tables filled by the one before.
        /// </summary>
        public string GetCustArrRateRptTableName(Context context, CheckCustArrRateRptCondition custArrRateRptCondition)
        {
            // Every later step reads these two fields, so they are assigned before anything else
            // runs.
            ctx = context;
            condition = custArrRateRptCondition;


            // Must run before GetPOData, which turns the plan-controlled bill types into the IN
            // list that sets fisplan.
            getAllBillType();

            // Built once and used twice: appended to the staging INSERT and passed to GetEntryIds
            // as its extra filter.
            string sqlWhere = GetSQLWhere();


            List<BaseDataTempTable> listBaseDataTempTable = new List<BaseDataTempTable>();

            #region 数据权限
            // Without sales organizations the list stays empty and is still passed to the
            // isolation-SQL builder in GetPOData.
            if (condition.SaleOrgList.Any())
            {
                listBaseDataTempTable = SaleRptCommonService.GetBaseDataTempTable(ctx, condition.SaleOrgList, "SAL_CustArrRateRpt");
            }
            #endregion

            // Assigns the five temp table names that the next three steps read; before this they
            // are empty strings.
            CreateRptTempTables();

            // Stages the order-entry rows and then, through ProceedExePlan, splits them over
            // delivery plans.
            GetPOData(sqlWhere, listBaseDataTempTable);

            // Sums the fisplan = 3 rows into advanceTableName.
            ProceedAdvaceFilterAndSum();

            // Creates finalTableName from the summary with SELECT INTO.
            SetRptBos();

            return finalTableName;
        }

        /// <summary>
        /// Reads every sales-order bill type and deserializes its parameter-setting XML against the
        /// Sal_SaleOrderBillTypeParaSetting form metadata to see whether ControlByPlan is on.
        /// </summary>
        void getAllBillType()
        {
            // Column 0 is the bill type ID and column 1 the setting XML; the loop reads both by
            // position.
            DataSet ds = DBUtils.ExecuteDataSet(ctx, @"select t.fbilltypeid,t.fparasettingxml,t.FNUMBER from t_bas_billtype t where t. fbillformid = 'SAL_SaleOrder'");
            IMetaDataService vsat = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata billMetadata = (FormMetadata)vsat.Load(ctx, "Sal_SaleOrderBillTypeParaSetting", true);
            BusinessInfo btf = billMetadata.BusinessInfo;
            DcxmlBinder tsrl = new DynamicObjectDcxmlBinder(btf);
            DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(tsrl);
            // The binder gets a fixed culture instead of the user's, so the XML is read the same
            // way for every user.
            CultureInfo co = new CultureInfo(2052);
            tsrl.Culture = co;
            foreach (DataRow item in ds.Tables[0].Rows)
            {
                string fbilltypeid = item[0].ToString();
                string xml = item[1].ToString();
                // Blank XML is skipped, so that bill type is left out of the map.
                if (!string.IsNullOrWhiteSpace(xml))
                {
                    DynamicObject dynamicObject = (DynamicObject)dcxmlSerializer.DeserializeFromString(xml);
                    // A missing or null ControlByPlan value converts to false, so the type maps to
                    // 0. Assigning by index lets a repeated ID overwrite its earlier value without
                    // throwing.
                    if (Convert.ToBoolean(dynamicObject["ControlByPlan"]))
                    {
                        billtype[fbilltypeid] = 1;
                    }
                    else
                    {
                        billtype[fbilltypeid] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns AND clauses, or an empty string when no filter is set. They use the aliases ddd
        /// (sales order) and cus (customer), so they fit only after an existing WHERE in a query
        /// with those aliases, as in GetPOData and GetEntryIds.
        /// </summary>
        public string GetSQLWhere()
        {
            StringBuilder sqlWhere = new StringBuilder();
            // DateTime.MinValue means no start date was given.
            if (condition.StartDate > DateTime.MinValue)
            {
                sqlWhere.AppendLine(string.Format(@" AND ddd.FDATE>={0} ", SaleRptCommonService.FormatDatetime(condition.StartDate, false)));
            }

            // An end date is used only when it lies strictly between MinValue and MaxValue.
            // FormatDatetime gets true here and false for the start date.
            if (condition.EndDate < DateTime.MaxValue && condition.EndDate > DateTime.MinValue)
            {
                sqlWhere.AppendLine(string.Format(@" AND  ddd.FDATE<= {0} ", SaleRptCommonService.FormatDatetime(condition.EndDate, true)));
            }

            if (condition.CustomerList != null && condition.CustomerList.Count > 0)
            {
                // Customer IDs are joined as bare numbers into the IN list.
                sqlWhere.AppendLine(string.Format(@" AND cus.FCUSTID in ({0}) ", string.Join(",", condition.CustomerList.ToArray())));
            }
            return sqlWhere.ToString();
        }

        //创建需要用到的临时表
        private void CreateRptTempTables()
        {
            // Only the summary and staging tables get CREATE statements in this batch. The other
            // three names are reserved now and created later: tempForStoreOrderEntry by
            // CreateStoreOrderEntryTempTable, tempDelTableName by the bulk insert, and
            // finalTableName by SELECT INTO in SetRptBos.
            List<SqlObject> sqls = new List<SqlObject>();
            //缓存查询需要的临时表名
            advanceTableName = SaleRptCommonService.AddTempTable(ctx);
            SaleRptCommonService.CreateadvanceTable(ctx, advanceTableName, sqls);
            advancePOTableName = SaleRptCommonService.AddTempTable(ctx);
            SaleRptCommonService.CreateadvancePOTable(ctx, advancePOTableName, sqls);
            tempForStoreOrderEntry = SaleRptCommonService.AddTempTable(ctx);
            tempDelTableName = SaleRptCommonService.AddTempTable(ctx);
            finalTableName = SaleRptCommonService.AddTempTable(ctx);

            // The CREATE batch runs in its own new transaction, committed by Complete. It does not
            // join any transaction the caller may have open.
            using (KDTransactionScope kDTransactionScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                DBUtils.ExecuteBatchWithTime(ctx, sqls, 100);
                kDTransactionScope.Complete();
            }
        }

        //1.采购
        private void GetPOData(string sqlWhere, List<BaseDataTempTable> listBaseDataTempTable)
        {

            // The server's system time, not the client's, decides which entries are already due.
            DateTime sysDate0 = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
            // Only entries planned before this cutoff are staged. With AllowOverdueDays 3 the
            // cutoff is three days before now, so an entry planned two days ago is not yet
            // counted; with 0 or less the cutoff is now.
            DateTime OrderEndDate = condition.AllowOverdueDays > 0 ? sysDate0.AddDays(-condition.AllowOverdueDays) : sysDate0;
            // Formatted as an ODBC timestamp literal so it can be placed straight into the SQL
            // text.
            string sysDateStr = "{ts '" + OrderEndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";

            #region 获取已发货记录

            // Fills tempDelTableName, which sql500 joins, so it must run before the INSERT below
            // executes.
            InsertSrcDelStableInfo(ctx, condition.SaleOrgList, sqlWhere, tempDelTableName,tempForStoreOrderEntry);
            // Delivery rows per sales-order entry, with FID holding the order entry ID. The first
            // half takes each delivery-notice entry and the outbound entries it led to; a notice
            // with no outbound entry gives one row with null outbound fields. The second half adds
            // outbound entries no notice led to, whose FISGENFORIOS is '0', with null notice
            // fields and notice quantity 0. fseq becomes FCATEGORYID: the outbound entry ID when
            // the notice date is null, else the notice entry ID. UNION drops repeated rows.
            string sql500 = string.Format(@"(
SELECT 
ssylk.FSOENTRYID as FID,  sS.FDATE as FDATE , ss.FDATE as FNoteDATE,ss.FBILLNO as FNoteBILLNO,	ssy.FBASEUNITQTY as FNBASEUNITQTY /*发货数量*/,s.FBILLNO as FOutBILLNO,s.FDate as FOutDate,Bb.FBASEUNITQTY/*出库数量*/,case when sS.FDATE is null then bb.fentryid else ssy.fentryid end fseq
 from T_SAL_DELIVERYNOTICEENTRY ssy 
                    left join T_SAL_DELIVERYNOTICE ss on SSy.FID = ss.FID
										left join T_SAL_DELIVERYNOTICEENTRY_E ssylk ON SSylk.FentryID=Ssy.FentryID 
                    left JOIN {0} SSS ON SSS.FENTRYID=ssy.FentryID 
										left JOIN T_SAL_OUTSTOCKENTRY Bb ON SSS.FTARGETENTRYID=Bb.FentryID
										left join T_SAL_OUTSTOCK S on S.FID=Bb.FID
)
union
(
                   SELECT  
OTKER.FSOENTRYID as FID, S.FDATE ,null as FNoteDATE,null as FNoteBILLNO,	0 as FNBASEUNITQTY /*发货数量*/,s.FBILLNO as FOutBILLNO,s.FDate as FOutDate,Bb.FBASEUNITQTY/*出库数量*/,bb.fentryid as fseq
										FROM T_SAL_OUTSTOCK S
                                        INNER JOIN T_SAL_OUTSTOCKFIN SF ON S.FID=SF.FID
                                        INNER JOIN T_SAL_OUTSTOCKENTRY Bb ON S.FID=Bb.FID
                                        INNER JOIN T_SAL_OUTSTOCKENTRY_R OTKER on OTKER.fentryid = Bb.fentryid  
WHERE NOT EXISTS (SELECT 1 FROM {0} TMP where TMP.FTARGETENTRYID=Bb.fentryid) AND SF.FISGENFORIOS='0'
)", tempDelTableName);

            // Quoted list of plan-controlled bill type IDs, with single quotes doubled inside each
            // ID.
            string codetype = string.Join(",", billtype.Where(p => p.Value == 1).Select(k => "'" + k.Key.Replace("'", "''") + "'"));
            // An empty list becomes a single empty literal so that IN ( ) is never emitted.
            codetype = string.IsNullOrWhiteSpace(codetype) ? "''" : codetype;

            //现按照交货单入库时间可看各批次维度交付率

            #region **数据

            if (condition.StatisticsWay == "OrderBatchNum")
            {
                // Batch mode: each staged row counts 1 in FDUEORDERBATNUMQTY, and fsortnum numbers
                // rows by organization, material, customer. STRAIGHT orders and materials with
                // FErpClsID 6 are excluded, and the left join keeps an undelivered entry as one
                // row with null delivery fields. FsaleURNom gets the entry's base quantity,
                // FOrderQty the material's FSALeURNom, FDelDate the entry's plan date,
                // FDOCUMENTSTATUS the order's close status and FPDOCUMENTSTATUS its manual-close
                // flag. Later steps read these columns under these names.
                string sqlGetPOBill0 = string.Format(@" INSERT INTO {0} 
                                 (fentryid,FSALEOrgId,FSALEOrgNumber,FSALEOrgNAME,
                                  FCUSTID ,FCUSTNUMBER ,FCUSTNAME,
                                  FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,  
                                    FUOM,FFLEX,FCATEGORYID,FDUEORDERBATNUMQTY,fisplan,
                                    FNBASEUNITQTY,FNoteBILLNO,FNoteDATE,FOutDate,FOutBILLNO,
                                    FBASEUNITQTY,FDOCUMENTSTATUS,FBILLNO,FPLANDELIVERYDATE,fsortnum,
                                    FsaleURNom,FDate,FCusMatId,FCusMatName,FUnitId,FBASEUNITID,FDelDate,FOrderQty,FStockCategory  ,FPDOCUMENTSTATUS,FMATERIALGROUP)   

                         SELECT  b.fentryid,ddd.fSALEOrgid,' ',' ',
                                 ddd.FCUSTID,cus.fnumber as FCUSTNUMBER ,' ' as FCUSTNAME,
                                 b.fmaterialid,mat.fnumber as FMATERIALNUMBER,' ' as FMATERIALNAME,
                                 ' ',b.FAUXPROPID,k.fseq,1,case when ddd.fbilltypeid in ({4}) then 1 else 0 end isplan,
                                  k.FNBASEUNITQTY,k.FNoteBILLNO,k.FNoteDATE,FOutDate,k.FOutBILLNO,k.FBASEUNITQTY,ddd.FCloseStatus,ddd.FBILLNO,b.FPLANDELIVERYDATE,ROW_NUMBER() OVER(ORDER BY FSALEOrgId,b.fmaterialid,ddd.FCUSTID ),
                                b.FBASEUNITQTY,ddd.FDate,' ',' ',b.FUnitId,b.FBASEUNITID,b.FPLANDELIVERYDATE,TMT.FSALeURNom,' ' ,ddd.FManualClose, ' '
                         from T_SAL_ORDERENTRY b 
                         INNER JOIN T_SAL_ORDER  ddd on ddd.FID=b.FID and  DDD.FBusinessType != 'STRAIGHT'
                         INNER JOIN t_bd_customer cus on ddd.FCUSTID=cus.fCUSTid       

                         INNER JOIN T_BD_MATERIAL mat ON b.FMATERIALID=mat.FMATERIALID
                         INNER JOIN T_BD_MATERIALSAlE TMT ON TMT.FMATERIALID=B.FMATERIALID
                         inner join T_BD_MATERIALBASE matb on b.FMATERIALID=matb.Fmaterialid   and matb.FErpClsID != 6 

left join
(
 {2}
) k on b.fentryid = k.fid                         

                         WHERE b.FPLANDELIVERYDATE < {3} and ddd.FSALEOrgID IN ({1}) ", advancePOTableName, string.Join(",", condition.SaleOrgList.ToArray()), sql500, sysDateStr, codetype);

                // The AND clauses from GetSQLWhere follow the WHERE just built, adding the
                // order-date and customer filters.
                sqlGetPOBill0 += sqlWhere;

                var bdCommonService = BD.Contracts.ServiceFactory.GetService<IBDCommonService>(ctx);
                // Extra data-rule SQL from the isolation service for this report, built from the
                // permission temp tables; appended only when non-blank.
                var isolationSql = bdCommonService.GetBaseDataIsolationSql(ctx, "T_BAS_RptDataRuleConfig", "SAL_CustArrRateRpt", listBaseDataTempTable);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isolationSql))
                {
                    sqlGetPOBill0 += isolationSql;
                }
                DBUtils.Execute(ctx, sqlGetPOBill0);
            }
            else
            {
                // Quantity mode: FDueOrderNumQty is the base quantity times FSALeURNom over
                // FSALeURNum, rounded to whole units, with a zero denominator replaced by 1. For
                // example, base 120 with 1 over 12 gives 10. Here fsortnum orders by organization,
                // customer, material, unlike the batch branch. The other columns are filled as in
                // the batch branch.
                string sqlGetPOBill0 = string.Format(@" INSERT INTO {0} 
                                 (fentryid,FSALEOrgId,FSALEOrgNumber,FSALEOrgNAME,
                                  FCUSTID ,FCUSTNUMBER ,FCUSTNAME,
                                  FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,
                                  FUOM,FFLEX,FCATEGORYID,FDueOrderNumQty,fisplan,
                                  FNBASEUNITQTY,FNoteBILLNO,FNoteDATE,FOutDate,FOutBILLNO,
                                    FBASEUNITQTY,FDOCUMENTSTATUS,FBILLNO,FPLANDELIVERYDATE,fsortnum, FsaleURNom,FDate,FCusMatId,FCusMatName,FUnitId,FBASEUNITID,FDelDate,FOrderQty,FStockCategory ,FPDOCUMENTSTATUS,FMATERIALGROUP)   

                         SELECT  b.fentryid,ddd.fSALEOrgid,' ',' ',
                                 ddd.FCUSTID,cus.fnumber as FCUSTNUMBER ,' ',
                                 b.fmaterialid,mat.fnumber,' ',' ',
                                 b.FAUXPROPID, k.fseq,round(b.FBASEUNITQTY*TMT.FSALeURNom/(CASE WHEN TMT.FSALeURNum=0 THEN 1 ELSE  TMT.FSALeURNum END),0),case when ddd.fbilltypeid in ({4}) then 1 else 0 end isplan  ,
                                 
                                 k.FNBASEUNITQTY,k.FNoteBILLNO,k.FNoteDATE,FOutDate,k.FOutBILLNO,k.FBASEUNITQTY,ddd.FCloseStatus,ddd.FBILLNO,b.FPLANDELIVERYDATE,
ROW_NUMBER() OVER(ORDER BY FSALEOrgId,ddd.FCUSTID,b.fmaterialid ), b.FBASEUNITQTY,ddd.FDate,' ',' ',b.FUnitId,b.FBASEUNITID,b.FPLANDELIVERYDATE,TMT.FSALeURNom/*dep.FDELIVERYDATE,dep.FBASEPLANQTY*/,' ',ddd.FManualClose, ' '
                         

                         from T_SAL_ORDERENTRY b 
                         INNER JOIN T_SAL_ORDER  ddd on ddd.FID=b.FID and  DDD.FBusinessType != 'STRAIGHT'

                         INNER JOIN t_bd_customer cus on ddd.FCUSTID=cus.fCUSTid       

                         INNER JOIN T_BD_MATERIAL mat ON b.FMATERIALID=mat.FMATERIALID
                         INNER JOIN T_BD_MATERIALSAlE TMT ON TMT.FMATERIALID=B.FMATERIALID
                         inner join T_BD_MATERIALBASE matb on b.FMATERIALID=matb.Fmaterialid  and matb.FErpClsID != 6 
left join
(
{2}
) k on b.fentryid = k.fid                          

                         WHERE b.FPLANDELIVERYDATE < {3} and ddd.FSALEOrgID IN ({1}) ", advancePOTableName, string.Join(",", condition.SaleOrgList.ToArray()), sql500, sysDateStr, codetype);

                // Same order-date and customer filters as in the batch branch.
                sqlGetPOBill0 += sqlWhere;
                //隔离数据
                var bdCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(ctx);
                var isolationSql = bdCommonService.GetBaseDataIsolationSql(ctx, "T_BAS_RptDataRuleConfig", "SAL_CustArrRateRpt", listBaseDataTempTable);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isolationSql))
                {
                    sqlGetPOBill0 += isolationSql;
                }
                DBUtils.Execute(ctx, sqlGetPOBill0);
            }



            // Outside INOUTINGDATE mode (compared ignoring case) the notice quantity drives the
            // split. One notice entry can appear on several rows when it led to several outbound
            // entries. This keeps FNBASEUNITQTY only on the lowest-fsortnum row of each
            // FNoteBILLNO and FCATEGORYID group and zeroes it on the others. A notice of 50
            // shipped in two outbound documents then counts 50 instead of 100.
            if (condition.StatisticsData.ToUpperInvariant() != "INOUTINGDATE")
            {
                string sqlGetPOBill = string.Format(@"update {0}   set FNBASEUNITQTY=0  where FCATEGORYID IN (SELECT DISTINCT FCATEGORYID FROM {0}   GROUP BY FNoteBILLNO,FCATEGORYID HAVING COUNT(1) > 1)  and
 fsortnum NOT IN (SELECT MIN(fsortnum) FROM {0}  GROUP BY FNoteBILLNO,FCATEGORYID HAVING COUNT(1)>=1)", advancePOTableName);
                DBUtils.Execute(ctx, sqlGetPOBill);
            }

            // Reads back the rows just staged, so it must follow the INSERT and the update above.
            ProceedExePlan();


            #endregion

            #endregion

        }

        //2.聚合及过滤

        private void ProceedAdvaceFilterAndSum()
        {
            // Sums in two levels. The inner query keeps only fisplan = 3 rows and collapses each
            // order entry (fentryid) to one row. The outer query sums those per organization,
            // customer, material, flex, stock category and material group; its GROUP BY is
            // appended after this branch.
            StringBuilder sb = new StringBuilder();

            if (condition.StatisticsWay == "OrderBatchNum")
            {
                // Per entry the late flag takes the Max and the on-time flag the Min, so an entry
                // counts as on time only when every one of its plan rows is on time. The rate is
                // on-time entries times 100 over due entries, rounded to 2 places, or 0 when
                // nothing is due. For example, 3 of 4 entries on time gives 75.00.
                sb.AppendFormat(@"
               INSERT INTO {0} 
                                 (FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FFLEX,FDUEORDERBATNUMQTY,FLATEDELBATNUMQTY,FONTIMEDELBATNUMQTY,FTimelyDelRate,Fsortnum,FCusMatId,FCusMatName,FStockCategory ,FMATERIALGROUP,FBASEUNITID)
        
               SELECT 
                                  FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FFLEX,sum(FDUEORDERBATNUMQTY),sum(FLATEDELBATNUMQTY),sum(FONTIMEDELBATNUMQTY)
                                ,(case when sum(FDUEORDERBATNUMQTY) <> 0 then round(sum(FONTIMEDELBATNUMQTY)*100/sum(FDUEORDERBATNUMQTY),2)  else 0 end) ,Max(Fsortnum),Max(FCusMatId) as FCusMatId,Max(FCusMatName) as FCusMatName
                                ,FStockCategory ,FMATERIALGROUP,min(FBASEUNITID)
                from (
                select 
                                 FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FFLEX,fentryid,Max(FDUEORDERBATNUMQTY) as FDUEORDERBATNUMQTY,Max(FLATEDELBATNUMQTY) as FLATEDELBATNUMQTY,Min(FONTIMEDELBATNUMQTY) as FONTIMEDELBATNUMQTY
                                ,Max(Fsortnum) as Fsortnum,Max(FCusMatId) as FCusMatId,Max(FCusMatName) as FCusMatName
                                ,FStockCategory ,FMATERIALGROUP,min(FBASEUNITID) as FBASEUNITID
                from {1} where fisplan=3  
                group by FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FStockCategory ,FMATERIALGROUP,fentryid,FFLEX
                    ) t  where 1 = 1  
                ", advanceTableName, advancePOTableName);
            }
            else
            {
                // Per entry, Max(FsaleURNom) takes the order quantity once, while late and on-time
                // quantities are summed over the plan rows. The outer sum of FsaleURNom then
                // becomes FDUEORDERNUMQTY and the rate's denominator. Entries of 100 and 50 with
                // 120 on time give 120*100/150 = 80.00.
                sb.AppendFormat(@"
               INSERT INTO {0} 
                                 (FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME,FUnitId
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FFLEX,FDUEORDERNUMQTY,FLATEDELNUMQTY,FONTIMEDELNUMQTY,FTimelyDelRate,Fsortnum,FCusMatId,FCusMatName,FStockCategory,FMATERIALGROUP,FBASEUNITID,FBILLNO
                                ,fentryid,FCATEGORYID)
         SELECT 
FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
,FCUSTID ,FCUSTNUMBER ,FCUSTNAME /*,FNUMBER AS FUnitId*/,MAX(FUnitId)
,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
,FFLEX ,sum(FsaleURNom),sum(FLATEDELNUMQTY),sum(FONTIMEDELNUMQTY)
,(case when sum(FsaleURNom) <> 0 then round(sum(FONTIMEDELNUMQTY)*100/sum(FsaleURNom),2)  else 0 end) ,Max(Fsortnum),Max(FCusMatId) as FCusMatId,Max(FCusMatName) as FCusMatName               
,FStockCategory ,FMATERIALGROUP,min(FBASEUNITID),min(FBILLNO) as FBILLNO,Max(fentryid),Max(FCATEGORYID)
        from ( 
                            SELECT 
                                  FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM,FStockCategory ,FMATERIALGROUP
                                ,FFLEX
								,Max(FsaleURNom) as FsaleURNom,sum(FLATEDELNUMQTY) as FLATEDELNUMQTY,sum(FONTIMEDELNUMQTY) as FONTIMEDELNUMQTY,Max(Fsortnum) as Fsortnum
								,Max(FCusMatId) as FCusMatId,Max(FCusMatName) as FCusMatName               
                                ,min(FBASEUNITID) as FBASEUNITID,min(FBILLNO) as FBILLNO,MAX(FUnitId) as FUnitId,fentryid,Max(FCATEGORYID) as FCATEGORYID
                from {1}  
 where fisplan = 3
group by FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM,FStockCategory ,FMATERIALGROUP,fentryid,FFLEX
								) t where 1 = 1 

                ", advanceTableName, advancePOTableName);
            }
            // Both branches append the same GROUP BY, which closes the outer query after "where 1
            // = 1"; the ORDER BY only affects insertion order.
            if (condition.StatisticsWay == "OrderBatchNum")
            {
                sb.AppendLine(@" group by FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FStockCategory ,FMATERIALGROUP,FFLEX order by FMATERIALID,FCUSTID
                       ");
            }
            else
            {
                sb.AppendLine(@" group by FSaleOrgID,FSaleOrgNumber,FSaleOrgNAME
                                ,FCUSTID ,FCUSTNUMBER ,FCUSTNAME
                                ,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FUOM
                                ,FStockCategory ,FMATERIALGROUP,FFLEX order by FMATERIALID,FCUSTID
                       ");
            }

            DBUtils.Execute(ctx, sb.ToString());
            sb.Clear();

            // Runs after the INSERT so it works on the summed rows.
            SaleRptCommonService.UpdateUnit(advanceTableName, ctx, null);
        }


        private void SetRptBos()
        {
            // SELECT INTO creates finalTableName from the summary. It adds a late rate, the unit
            // name in the user's locale in place of FUnitId, the unit's precision as FQTYDECIMAL,
            // and FIDENTITYID numbered by Fsortnum.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT ");

            if (condition.StatisticsWay == "OrderBatchNum")
            {
                // The late rate is late over due times 100, rounded to 2 places, or 0 when due is
                // 0; 1 late batch of 4 due gives 25.00.
                sb.AppendLine(@" 
              FSaleOrgID, FSaleOrgNUMBER,FSaleOrgNAME,
              FCUSTID ,FCUSTNUMBER,FCUSTNAME,
              FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FCusMatId,FCusMatName,
              FUOM,FFLEX,FFLEXVALUE,FDUEORDERBATNUMQTY,FLATEDELBATNUMQTY,FONTIMEDELBATNUMQTY,FTimelyDelRate,
              CASE WHEN FDUEORDERBATNUMQTY=0 THEN 0 ELSE round(FLATEDELBATNUMQTY/FDUEORDERBATNUMQTY*100,2) END FLateDelRate,
              FStockCategory as FCATEGORYID,T8L.FNAME  AS FUnitId,T8.FPRECISION AS FQTYDECIMAL,FMATERIALGROUP, ROW_NUMBER() OVER(ORDER BY Fsortnum )  as FIDENTITYID 
             ");

                // The left joins keep rows whose unit or locale name has no match, with a null
                // name or precision. The locale comes from ctx.UserLocale.LCID.
                sb.AppendLine(string.Format(@"  INTO {0} FROM {1} TMT  
                LEFT JOIN T_BD_UNIT T8 ON T8.FUNITID=TMT.FUNITID
                LEFT JOIN T_BD_UNIT_L T8L on TMT.FUNITID=T8L.FUNITID and T8L.FLOCALEID={2} order by FSaleOrgID,FBILLNO,Fsortnum asc ", finalTableName, advanceTableName, ctx.UserLocale.LCID));
            }
            else
            {
                // Same as the batch branch, but with the quantity columns and their late rate.
                sb.AppendLine(@" 
              FSaleOrgID, FSaleOrgNUMBER,FSaleOrgNAME,
              FCUSTID ,FCUSTNUMBER,FCUSTNAME,
              FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FCusMatId,FCusMatName,
              FUOM,FFLEX,FFLEXVALUE,FDUEORDERNUMQTY,FLATEDELNUMQTY,FONTIMEDELNUMQTY,FTimelyDelRate,
              CASE WHEN FDUEORDERNUMQTY=0 THEN 0 ELSE round(FLATEDELNUMQTY/FDUEORDERNUMQTY*100,2) END FLateDelRate, 
              T8L.FNAME AS FUnitId,T8.FPRECISION AS FQTYDECIMAL,FStockCategory as FCATEGORYID,FMATERIALGROUP, ROW_NUMBER() OVER(ORDER BY Fsortnum ) as FIDENTITYID
             ");

                sb.AppendLine(string.Format(@"  INTO {0} FROM {1} TMT  
                LEFT JOIN T_BD_UNIT T8 ON T8.FUNITID=TMT.FUNITID
                LEFT JOIN T_BD_UNIT_L T8L on TMT.FUNITID=T8L.FUNITID and T8L.FLOCALEID={2} order by FSaleOrgID,Fsortnum asc ", finalTableName, advanceTableName, ctx.UserLocale.LCID));
            }

            DBUtils.Execute(ctx, sb.ToString());
            sb.Clear();
        }

        #region **交货信息初始化加载
        /// <summary>
        /// Builds the notice-to-outbound link table. The parameters share names with fields and
        /// hide them here, so the method uses whatever names the caller passes.
        /// </summary>
        public void InsertSrcDelStableInfo(Context ctx, List<long> lstOrgIds, string moreFilter, string tempDelTableName, string tempForStoreOrderEntry)
        {
            // The entry-ID table must exist before InsertTmpRecDatas inserts into it.
            SaleRptCommonService.CreateStoreOrderEntryTempTable(ctx, tempForStoreOrderEntry);



            // Empty DataTable shaped for the link table; InsertTmpRecDatas adds the rows.
            DataTable dt = SaleRptCommonService.CreateSrcDelTableInfoDt(tempDelTableName);

            // Notice entries for the same organizations and WHERE fragment as the staging query.
            List<long> EntryIds = GetEntryIds(ctx, lstOrgIds, moreFilter);

            InsertTmpRecDatas(ctx, EntryIds, dt, tempForStoreOrderEntry);

            // InsertTmpRecDatas adds at least one row, a 0/0 placeholder when no link is found. So
            // this branch runs and the table that sql500 joins is created on every run.
            if (dt.Rows.Count > 0)
            {
                string insertTempSql = string.Format(@"insert /*+append*/ into {0} ( FENTRYID,FTARGETENTRYID,FFORMID) 
                                                    values ( @FENTRYID,@FTARGETENTRYID,@FFORMID )", tempDelTableName);

                string CreateTableInsertTemp = string.Format(@"CREATE TABLE {0} (  
                      FENTRYID INT,
                      FTARGETENTRYID INT,
                      FFORMID VARCHAR(36));", tempDelTableName);

                // Given both the INSERT and the CREATE TABLE text; the table is created here, not
                // in CreateRptTempTables.
                DBUtils.BulkInserts(ctx, insertTempSql, CreateTableInsertTemp, dt);
                //转移单的也不作为已发的
                string deleteSql = string.Format(@"DELETE FROM {0} WHERE EXISTS(SELECT 1 FROM T_SAL_OUTSTOCKENTRY OE LEFT JOIN T_SAL_OUTSTOCKFIN SF ON OE.FID=SF.FID WHERE SF.FISGENFORIOS='1' AND OE.FENTRYID=FTARGETENTRYID)", tempDelTableName);
                // Removes links whose outbound document has FISGENFORIOS = '1'. The second half of
                // sql500 leaves out those documents too, so they are never counted as shipped.
                DBUtils.Execute(ctx, deleteSql);
            }
        }


        /// <summary>
        /// Returns the IDs of delivery-notice entries whose source sales-order entry is in one of
        /// the organizations and passes moreFilter.
        /// </summary>
        public List<long> GetEntryIds(Context ctx, List<long> lstOrgIds, string moreFilter)
        {
            List<long> EntryIds = new List<Int64>();
            // Starts with 0 so the list is never empty when it is sent as an ID table.
            EntryIds.Add(0);
            StringBuilder sb = new StringBuilder();
            // The joins define the aliases ddd and cus that moreFilter's clauses refer to.
            sb.AppendFormat(@"select distinct DELE.fentryid from T_SAL_DELIVERYNOTICEENTRY_E DELE 
INNER JOIN T_SAL_ORDERENTRY b ON DELE.FSOENTRYID=b.fentryid
INNER JOIN T_SAL_ORDER  ddd on ddd.FID=b.FID
INNER JOIN t_bd_customer cus on ddd.FCUSTID=cus.fCUSTid   
where ddd.FSALEOrgID IN ({0}) 
", String.Join(",", lstOrgIds.ToArray()));

            // A blank filter adds nothing, leaving only the organization condition.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moreFilter))
            {
                sb.AppendFormat(@" {0}", moreFilter);
            }
            using (var i = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (i.Read())
                {
                    EntryIds.Add(Convert.ToInt64(i["FEntryId"]));
                }
            }

            return EntryIds;
        }
        /// <summary>
        ///  存储分录的表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="EntryIds"></param>
        /// <param name="dt"></param>
        public void InsertTmpRecDatas(Context ctx, List<long> EntryIds, DataTable dt, string tempForStoreOrderEntry)
        {
            // Everything, including dropping the flow service's temp tables at the end, runs
            // inside this SessionScope.
            using (var sessionScope = new SessionScope())
            {
                // Splits the ID parameter into rows and stores them as FID in
                // tempForStoreOrderEntry, which the link queries join.
                string sqlString1 = string.Format(@"Insert /*+append*/ into {0} (FID) select FID from TABLE(fn_StrSplit(@FENTRYIDS,',',1)) ", tempForStoreOrderEntry);
                string ftablename = "T_SAL_DELIVERYNOTICEENTRY";
                string formBusinessName = "SAL_DELIVERYNOTICE";
                string EntityKey = "FEntity";

                // Distinct removes duplicates, including any repeat of the leading 0.
                DBUtils.Execute(ctx, sqlString1, new SqlParam("@FENTRYIDS", KDDbType.udt_inttable, EntryIds.Distinct().ToArray()));
                // Asks the business-flow service for the flow data, history included, of these
                // delivery-notice entries. The result names the temp tables that hold it, and
                // TmpTableEntry holds the link rows read below.
                var flowArgs = new ReadInstDatasWithHisArgs(formBusinessName, EntityKey, EntryIds.Distinct().ToArray());
                var iBusinessFlowService = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessFlowDataService>();
                ReadInstDatasWithHisResult tmpFromTable = iBusinessFlowService.LoadInstDatasWithHis(ctx, flowArgs);

                DynamicObjectCollection objectCollection = null;

                // The recursive query is written in each database's own dialect, so the SQL Server
                // and other branches differ.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    // Starts from links whose target is a delivery-notice entry stored in
                    // tempForStoreOrderEntry, skipping routes with a link from a table to itself.
                    // It then follows each link whose source equals the previous target, carrying
                    // the starting notice entry ID along. Only rows ending at an outbound entry
                    // are kept, and recursion stops at depth 10.
                    String sqlStr = String.Format(@"/*dialect*/ WITH FLOW_CTE
AS
(
SELECT TBIE.FSTABLENAME,TBIE.FSID,TBIE.FTTABLENAME,TBIE.FTID,B.FID AS FENTRYID FROM {0} TBIE
INNER JOIN {1} B ON TBIE.FTID = B.FID
WHERE TBIE.FTTABLENAME = @FTABLENAME
AND NOT EXISTS(
SELECT 1 FROM {0} TBIE2
			WHERE TBIE2.FSTABLENAME = TBIE2.FTTABLENAME
				AND TBIE2.FROUTEID = TBIE.FROUTEID
			) 
UNION ALL
SELECT TBIE3.FSTABLENAME,TBIE3.FSID,TBIE3.FTTABLENAME,TBIE3.FTID, CTE.FENTRYID  FROM {0} TBIE3
INNER JOIN FLOW_CTE CTE ON TBIE3.FSID=CTE.FTID AND TBIE3.FSTABLENAME = CTE.FTTABLENAME 
)
SELECT DISTINCT CTE.FTTABLENAME AS FTARGETNAME,CTE.FSTABLENAME,CTE.FTID AS FTARGETENTRYID,CTE.FENTRYID
FROM FLOW_CTE  CTE
WHERE CTE.FTTABLENAME='T_SAL_OUTSTOCKENTRY'
OPTION(MAXRECURSION 10)",
                    tmpFromTable.TmpTableEntry, tempForStoreOrderEntry);

                    // The start table name is bound as a parameter here; the other branch puts it
                    // in the SQL text.
                    SqlParam[] sqlParam = new SqlParam[1]
                    {
                    new SqlParam("@FTABLENAME",KDDbType.String,ftablename)};

                    objectCollection = DBUtils.ExecuteDynamicObject(ctx, sqlStr.ToString(), null, null, CommandType.Text, sqlParam);

                }
                else
                {


                    // CONNECT BY walks the same chains, with CONNECT_BY_ROOT FTID as the starting
                    // notice entry. The join to tempForStoreOrderEntry and the self-link route
                    // check are applied after the walk.
                    var sqlStr = String.Format(@"/*dialect*/ WITH FLOW_CTE AS(
SELECT TBIE.*,(CONNECT_BY_ROOT FTID) FENTRYID FROM {0} TBIE
START WITH (FTTABLENAME =  '{2}')
CONNECT BY  FSID= PRIOR FTID AND FSTABLENAME =PRIOR FTTABLENAME)

SELECT DISTINCT CTE.FTTABLENAME AS FTARGETNAME,CTE.FSTABLENAME,CTE.FTID AS FTARGETENTRYID,CTE.FENTRYID
FROM FLOW_CTE CTE
INNER JOIN {1} B ON CTE.FENTRYID = B.FID
WHERE CTE.FTTABLENAME='T_SAL_OUTSTOCKENTRY'
AND NOT EXISTS(
SELECT 1 FROM {0} TBIE2
			WHERE TBIE2.FSTABLENAME = TBIE2.FTTABLENAME
				AND TBIE2.FROUTEID = CTE.FROUTEID)
", tmpFromTable.TmpTableEntry, tempForStoreOrderEntry, ftablename);
                    objectCollection = DBUtils.ExecuteDynamicObject(ctx, sqlStr);

                }


                // Each link becomes one DataTable row with the notice entry, the outbound entry
                // and the fixed form ID.
                if (objectCollection.Count > 0)
                {
                    foreach (DynamicObject rowObj in objectCollection)
                    {
                        DataRow row = dt.NewRow();

                        row["FENTRYID"] = Convert.ToInt64(rowObj["FENTRYID"]);
                        row["FTARGETENTRYID"] = Convert.ToInt64(rowObj["FTARGETENTRYID"]);
                        row["FFORMID"] = formBusinessName;

                        dt.Rows.Add(row);
                    }
                }
                else
                {
                    // Placeholder row so the caller always has a row to insert.
                    DataRow row = dt.NewRow();

                    row["FENTRYID"] = 0;
                    row["FTARGETENTRYID"] = 0;
                    row["FFORMID"] = formBusinessName;

                    dt.Rows.Add(row);
                }

                // The four flow temp tables are dropped once the links have been copied into dt.
                DBUtils.DropSessionTemplateTable(ctx, tmpFromTable.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, tmpFromTable.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, tmpFromTable.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, tmpFromTable.TmpTableAmount);
            }
        }

        #endregion
        /// <summary>
        /// 分配计划处理
        /// </summary>
        public void ProceedExePlan()
        {

            // Compared with "InDeliveryingDate" exactly, case included; any other value sorts by
            // outbound date first. Row order matters because AssignedAmountAndLate assigns
            // deliveries to plans in this order.
            var fisplan = condition.StatisticsData == "InDeliveryingDate" ? "FNoteDATE,FOutDate" : "FOutDate,FNoteDATE";

            // Loads every staged row, fisplan 0 and 1 alike.
            DataTable plandt = Kingdee.BOS.App.Data.DBUtils.ExecuteDataSet(
                ctx, string.Format(@"select * from {0} /*where fisplan = 1*/ order by {1}  ", advancePOTableName, fisplan)).Tables[0];

            // Groups rows by order entry, keeping the sort order inside each group.
            Dictionary<string, List<DataRow>> plandic = plandt.AsEnumerable().GroupBy(x => x["FENTRYID"].ToString()).Select(tempgroup => tempgroup).ToDictionary(p => p.Key, y => y.ToList());

            // No staged rows means nothing to split.
            if (plandic.Count == 0)
                return;

            // The current system time, without the AllowOverdueDays shift used in GetPOData; it
            // decides lateness and FLateTime.
            DateTime sysDate0 = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
            string sysDateStr = "{ts '" + sysDate0.ToString("yyyy-MM-dd HH:mm:ss") + "'}";


            // Delivery plans per order entry in FSEQ order. ffplandeliverydate is the plan's
            // FDELIVERYDATE, ffBASEPLANQTY its base quantity, FPLANDELIVERYDATE the entry's own
            // plan date, and fdepplandeliverydate the plan's plan date.
            DataTable depdt = Kingdee.BOS.App.Data.DBUtils.ExecuteDataSet(ctx, string.Format(@"select dep.FENTRYID,dep.FDELIVERYDATE as ffplandeliverydate ,dep.FBASEPLANQTY as ffBASEPLANQTY ,b.FPLANDELIVERYDATE,dep.FTRANSPORTLEADTIME,dep.fplandeliverydate as fdepplandeliverydate,dep.FSEQ
            from T_SAL_ORDERENTRYDELIPLAN dep
            LEFT JOIN  T_SAL_ORDERENTRY b  ON  dep.fentryid = b.fentryid
            INNER JOIN  T_SAL_ORDER  ddd on ddd.FID=b.FID where  b.FPLANDELIVERYDATE < {0} and ddd.FSALEOrgID IN ({1}) order by dep.FENTRYID,dep.FSEQ ", sysDateStr, string.Join(",", condition.SaleOrgList.ToArray()))).Tables[0];

            // Keeps only plans of entries that were staged, so every key here is also in plandic.
            Dictionary<string, List<DataRow>> depdic = depdt.AsEnumerable()
                .GroupBy(x => x["FENTRYID"].ToString()).Where(tempgroup => plandic.ContainsKey(tempgroup.Key)).Select(tempgroup => tempgroup).ToDictionary(p => p.Key,
                y => y.Where(k => plandic.ContainsKey(k["fentryid"].ToString())).ToList());

            // One lateness rule is shared by every call below.
            Func<DataRow, DataRow, int> func = checkLate();
            // Same columns as the staging rows, so rows can be copied by ItemArray and
            // bulk-inserted into the staging table.
            DataTable dt = plandt.Clone();


            plandt.TableName = advancePOTableName;
            dt.TableName = advancePOTableName;

            // The seed ORs the low and high 32 bits of the tick count; the random numbers become
            // FCATEGORYID values for some rows.
            long datas = System.DateTime.Now.Ticks;
            Random ran = new Random((int)(datas & 0xFFFFFFFFL) | (int)(datas >> 32));

            // Without plans no fisplan = 3 rows are written, and the summary step then finds
            // nothing.
            if (depdic.Count == 0)
                return;

            #region 分配订单数量
            // Writes the fisplan = 3 rows and bulk-inserts them.
            AssignedAmountAndLate(advancePOTableName, condition.StatisticsData, condition.EndDate, ctx, plandic, sysDate0, depdic, dt, ran, func, condition.AllowOverdueDays);
            #endregion
        }

        /// <summary>
        /// Builds the lateness rule as a closure over the condition. It returns -1 for on time or
        /// not yet due, and a positive code for late.
        /// </summary>
        public Func<DataRow, DataRow, int> checkLate()
        {
            // The deadline is taken from dep, plus AllowOverdueDays. In InoutingDate mode: 1 means
            // nothing shipped and now is past the deadline, 2 means shipped after it. Otherwise: 3
            // means no notice and no outbound and now is past the deadline, 4 means the notice
            // came after it, and 5 means an outbound with no notice came after it.
            Func<DataRow, DataRow, int> func = new Func<DataRow, DataRow, int>((item, dep) =>
            {
                DateTime fOutDate = getcolumnDateTime(item["fOutDate"]);
                // For a plan-controlled row the plan's own date is used. Otherwise
                // "fplandeliverydate" finds, ignoring case, the entry's FPLANDELIVERYDATE column
                // in the plan query.
                DateTime fplandeliverydate = getcolumnDateTime(item["fisplan"].ToString() != "0" ? dep["fdepplandeliverydate"] : dep["fplandeliverydate"]);
                // With a plan date on day 10 and AllowOverdueDays 2, the deadline is day 12, so an
                // outbound on day 13 returns 2 and one on day 12 returns -1.
                if (condition.AllowOverdueDays > 0)
                {
                    fplandeliverydate = fplandeliverydate.AddDays(condition.AllowOverdueDays);
                }
                // Matched with exact case; any other spelling uses the notice-date rules below.
                if (condition.StatisticsData == "InoutingDate")
                {
                    // A missing outbound date comes back as MinValue, and then only the current
                    // time can make the row late.
                    if (compareDate(fOutDate))
                    {
                        // The time service is asked on every evaluation of this branch.
                        DateTime sysDate0 = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
                        if (sysDate0 > fplandeliverydate)
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        // A shipment on the deadline or earlier is on time.
                        if (fOutDate > fplandeliverydate)
                        {
                            return 2;
                        }
                    }

                }
                else
                {
                    // The notice date decides first; the outbound date is checked only when there
                    // is no notice.
                    DateTime fNoteDATE = getcolumnDateTime(item["FNoteDATE"]);
                    if (compareDate(fOutDate) && compareDate(fNoteDATE))
                    {
                        DateTime sysDate0 = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);
                        if (sysDate0 > fplandeliverydate)
                        {
                            return 3;
                        }
                    }
                    else
                    {
                        if (fNoteDATE > fplandeliverydate)
                        {
                            return 4;
                        }
                        else if (fOutDate > fplandeliverydate && compareDate(fNoteDATE))
                        {
                            return 5;
                        }
                    }
                }
                // On time, or not yet shipped and not yet due.
                return -1;
            });
            return func;
        }

        /// <summary>
        /// DBNull becomes DateTime.MinValue, the "no date" marker that compareDate checks.
        /// </summary>
        private DateTime getcolumnDateTime(object dc)
        {
            if (dc == DBNull.Value)
                return DateTime.MinValue;
            else
                return Convert.ToDateTime(dc);
        }

        /// <summary>
        /// True when the date is the MinValue marker, i.e. the column was null.
        /// </summary>
        private Boolean compareDate(DateTime dtime)
        {
            return dtime == DateTime.MinValue;
        }

        /// <summary>
        /// Copies the flex text, material group and sales person fields, which are set once per
        /// entry, onto another row.
        /// </summary>
        private void setDataRowOtherValue(DataRow firstRow, DataRow k)
        {
            k["FFLEXVALUES"] = firstRow["FFLEXVALUES"];
            k["FMATERIALGROUP"] = firstRow["FMATERIALGROUP"];
            k["FSaleId"] = firstRow["FSaleId"];
            k["FSaleName"] = firstRow["FSaleName"];
        }

        /// <summary>
        /// In INOUTINGDATE mode (compared ignoring case) each notice bill number is added to DelQty
        /// once. The first one seen also copies its quantity, number and date onto firstRow. In
        /// other modes the bill number, even a null, is only recorded. The updated total is
        /// returned for the caller to keep.
        /// </summary>
        private decimal resetNote(string statisticsData, DataRow firstRow, Dictionary<Object, Object> dicNoteBILLNO, decimal DelQty, DataRow k, Boolean reset = false)
        {
            if (statisticsData.ToUpperInvariant() == "INOUTINGDATE")
            {
                if (System.DBNull.Value != k["FNoteBILLNO"])
                {
                    if (!dicNoteBILLNO.ContainsKey(k["FNoteBILLNO"]))
                    {
                        dicNoteBILLNO[k["FNoteBILLNO"]] = k["FNoteBILLNO"];
                        // Count 1 means this is the entry's first notice, since the caller clears
                        // the set per entry.
                        if (dicNoteBILLNO.Count == 1)
                        {
                            firstRow["FNBASEUNITQTY"] = k["FNBASEUNITQTY"];
                            firstRow["FNoteBILLNO"] = k["FNoteBILLNO"];
                            firstRow["FNoteDATE"] = k["FNoteDATE"];
                        }
                        // A notice repeated on later rows is skipped by the ContainsKey check, so
                        // it is not added twice.
                        DelQty += Convert.ToDecimal(SaleRptCommonService.checkNull(k["FNBASEUNITQTY"]));
                    }
                }
            }
            else if (statisticsData.ToUpperInvariant() != "INOUTINGDATE")
            {
                // DBNull.Value is a valid dictionary key, so rows without a notice share one
                // entry.
                if (!dicNoteBILLNO.ContainsKey(k["FNoteBILLNO"]))
                {
                    dicNoteBILLNO[k["FNoteBILLNO"]] = k["FNoteBILLNO"];
                }
            }

            return DelQty;
        }

        /// <summary>
        /// Moves to the next plans while the remainder (depQty) is 0 or below, i.e. earlier
        /// deliveries have already covered the current plan. Here i is the caller's row index,
        /// index is the next plan to take, and depQty and FOrderQty are the caller's remainder and
        /// plan quantity, all changed through ref.
        /// </summary>
        private void getDepQty(ref int i, ref decimal DelQty, DataRow firstRow, Dictionary<Object, Object> dicNoteBILLNO, string statisticsData, Dictionary<string, List<DataRow>> depdic, DataTable dt, Random ran, Func<DataRow, DataRow, int> func, ref KeyValuePair<string, List<DataRow>> p, ref decimal depQty, ref DataRow dep, ref int index, ref decimal FOrderQty, ref decimal FBASEUNITQTY, ref int lateFlage)
        {
            // The rows for the covered plans are built from the previous source row, since the
            // current row has not been assigned yet.
            int j = i;
            if (i > 0)
            {
                j = --j;
            }
            // Stops when plans run out or a plan leaves an open positive remainder.
            while (index < depdic[p.Key].Count && depQty <= 0)
            {

                // The plan's lead time and dates are stamped on the source row before it is
                // copied.
                dep = depdic[p.Key][index];
                DataRow newRow = p.Value[j];
                newRow["FTRANSPORTLEADTIME"] = dep["FTRANSPORTLEADTIME"];
                newRow["FDelDate"] = dep["ffplandeliverydate"];
                newRow["fplandeliverydate"] = dep["fdepplandeliverydate"];
                index += 1;
                // "fFBASEPLANQTY" finds the plan's ffBASEPLANQTY column ignoring case. Adding it
                // to a negative remainder shows how much of this plan the earlier over-delivery
                // covered.
                depQty += Convert.ToDecimal(SaleRptCommonService.checkNull(dep["fFBASEPLANQTY"]));
                FOrderQty = Convert.ToDecimal(SaleRptCommonService.checkNull(dep["fFBASEPLANQTY"]));
                lateFlage = func(newRow, dep);
                // Still 0 or below: the earlier over-delivery covers this whole plan, so the full
                // plan quantity is booked as delivered, on time or late as the rule says.
                if (depQty <= 0)
                {
                    newRow["FCATEGORYID"] = ran.Next();
                    if (lateFlage < 0)
                    {
                        this.setdepQtyMore(ref DelQty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, newRow, FOrderQty, FOrderQty, 0, true);
                    }
                    else
                    {
                        this.setdepQtyMore(ref DelQty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, newRow, 0, FOrderQty, 0, false);
                    }
                    if (depQty > 0)
                        break;

                    //UR01745872保持不变
                    if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                    {
                        // For a manually closed order (FPDOCUMENTSTATUS "1") with no late
                        // quantity, the late batch flag and FLateTime are cleared.
                        dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                        dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                    }
                }
                else if (depQty - FOrderQty != 0)
                {
                    // The part already covered is booked: with -30 left and a plan of 100, depQty
                    // becomes 70 and a row of 100 - 70 = 30 is written. When depQty was exactly 0
                    // no row is written and the loop ends with a fresh plan.
                    newRow["FCATEGORYID"] = index;
                    if (lateFlage < 0)
                    {
                        // FCATEGORYID is the plan's ordinal here, while a plan covered in full
                        // gets a random one.
                        this.setdepQtyMore(ref DelQty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty - depQty, newRow, FOrderQty - depQty, FOrderQty - depQty, 0, true);
                    }
                    else
                    {
                        this.setdepQtyMore(ref DelQty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty - depQty, newRow, 0, FOrderQty - depQty, 0, false);
                    }

                    if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1")
                    {
                        if (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0")
                        {
                            dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                            dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Clears the notice fields. With note set, it also zeroes the quantity and flag columns.
        /// </summary>
        private void setNoteNull(DataRow k, Boolean note = false)
        {
            k["FNBASEUNITQTY"] = DBNull.Value;
            k["FNoteBILLNO"] = DBNull.Value;
            k["FNoteDATE"] = DBNull.Value;
            if (note)
            {
                k["FLATEDELNUMQTY"] = 0;
                k["FONTIMEDELBATNUMQTY"] = 0;
                k["FLATEDELBATNUMQTY"] = 0;
                k["FDUEORDERNUMQTY"] = 0;
                k["FDUEORDERBATNUMQTY"] = 0;

                k["FAwaitQty"] = 0;
            }
        }



        /// <summary>
        /// Books one plan slice. It writes on-time or late quantity and flags onto k, the await
        /// quantity (0 when FDOCUMENTSTATUS is "B"), delivered, order and due quantities. Then it
        /// appends a copy of k to dt as fisplan 3. k itself keeps these values, so later copies of
        /// the same source row carry them unless overwritten.
        /// </summary>
        private void setdepQtyMore(ref decimal DelQty, DataRow firstRow, Dictionary<Object, Object> dicNoteBILLNO, string statisticsData, DataTable dt, decimal FOrderQty, decimal FBASEUNITQTY, DataRow k, decimal FONTIMEDELNUMQTY, decimal FDelNumQty, decimal FAwaitQty = 0m, bool notlate = true)
        {
            // The late quantity is FBASEUNITQTY and not the on-time argument, so callers pass the
            // slice size there.
            k["FONTIMEDELNUMQTY"] = notlate ? FONTIMEDELNUMQTY : 0;
            k["FLATEDELNUMQTY"] = notlate ? 0 : FBASEUNITQTY;

            // Each slice counts as one batch, either on time or late.
            k["FONTIMEDELBATNUMQTY"] = notlate ? 1 : 0;
            k["FLATEDELBATNUMQTY"] = notlate ? 0 : 1;

            if (k["FDOCUMENTSTATUS"].ToString() != "B")
            {
                k["FAwaitQty"] = FAwaitQty;
            }
            else
            {
                k["FAwaitQty"] = 0;
            }
            k["FDelNumQty"] = FDelNumQty;
            k["FOrderQty"] = FOrderQty;
            k["FDUEORDERNUMQTY"] = FBASEUNITQTY;
            DataRow row = dt.NewRow();
            row.ItemArray = k.ItemArray;
            row["fisplan"] = 3;
            // Notice tracking runs on the copy, so firstRow and the returned total reflect the
            // rows actually written.
            DelQty = resetNote(statisticsData, firstRow, dicNoteBILLNO, DelQty, row);
            dt.Rows.Add(row);

        }



        /// <summary>
        /// Each order entry's delivered quantities are spread across its delivery plans in date
        /// order, and on-time, late, pending and due quantities are written as fisplan = 3 rows in
        /// dt. Those rows are then bulk-inserted into the staging table. FsaleURNom holds the
        /// quantity still open on the current plan: a negative value means more was delivered than
        /// planned, and a positive value is left over. OrderEndDate and ctx are not read, and
        /// allowOverdueDays defaults to 0 when a caller does not pass it.
        /// </summary>
        public void AssignedAmountAndLate(string advancePOTableName, string statisticsData, DateTime OrderEndDate, Kingdee.BOS.Context ctx,
            Dictionary<string, List<DataRow>> plandic, DateTime sysDate0, Dictionary<string, List<DataRow>> depdic, DataTable dt, Random ran, Func<DataRow, DataRow, int> func, int allowOverdueDays = 0)
        {
            // auxPropValues and auxPropDatas are passed by ref to GetAuxPropExtValues, so whatever
            // it stores in them is kept across all entries.
            Dictionary<string, string> auxPropValues = null;
            Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
            FormMetadata flexMetadata = null;
            IViewService iserver = null;
            // Detached row with dt's columns. It holds the current entry's first source row and
            // its first notice, and setDataRowOtherValue copies fields from it.
            DataRow firstRow = dt.Clone().NewRow();
            // Notice bill numbers already seen for the current entry; cleared at the end of each
            // entry.
            Dictionary<Object, Object> dicNoteBILLNO = new Dictionary<object, object>();

            // Where is used only for its side effects. ToList forces the lambda to run once per
            // entry, and the resulting list is dropped.
            plandic.Where(p =>
            {
                // Per-entry state: FsaleURNom is the quantity still open on the current plan, dep
                // is that plan, i is the index of the next plan, and qty is the notice total kept
                // by resetNote.
                decimal FsaleURNom = 0;
                decimal FOrderQty = 0;
                DataRow dep = null;
                int i = 0;
                decimal qty = 0;
                decimal FBASEUNITQTY = 0;
                int lateFlage = -1;
                // An entry with no plans is skipped, writes no fisplan 3 rows and so has no row in
                // the summary.
                if (depdic.ContainsKey(p.Key))
                {
                    for (int j = 0; j < p.Value.Count; j++)
                    {
                        DataRow item = p.Value[j];
                        // i stays 0 until the first plan is taken, so firstRow ends up as a copy
                        // of the first row with a positive quantity, or of the first row for a
                        // non-plan entry.
                        if (i == 0)
                        {
                            // Flex text is looked up only for a positive flex ID with a material.
                            if (item["FFLEX"] != DBNull.Value && item["FMATERIALID"] != DBNull.Value && Convert.ToInt64(item["FFLEX"]) > 0)
                            {
                                item["FFLEXVALUES"] = string.Join(";", SaleRptCommonService.GetAuxPropExtValues(ctx, flexMetadata, iserver, ref auxPropValues, ref auxPropDatas, Convert.ToInt64(item["FFLEX"])));
                            }

                            firstRow.ItemArray = item.ItemArray;
                        }

                        // Non-plan-controlled order: the whole order quantity is matched against
                        // the first plan's timing instead of being split plan by plan.
                        if (item["fisplan"].ToString() == "0")
                        {
                            if (dep == null)
                            {
                                dep = depdic[p.Key].FirstOrDefault();
                                FsaleURNom = Convert.ToDecimal(SaleRptCommonService.checkNull(item["FsaleURNom"]));
                                FOrderQty = FsaleURNom;
                                // Setting i to the plan count makes every plan-by-plan loop after
                                // the row loop skip this entry; only the final remainder block can
                                // still add to its rows.
                                i = depdic[p.Key].Count;
                            }

                            // INOUTINGDATE mode counts outbound quantities; other modes count
                            // notice quantities.
                            if (statisticsData.ToUpperInvariant() == "INOUTINGDATE")
                            {
                                FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(item["FBASEUNITQTY"]));
                            }
                            else
                            {
                                FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(item["FNBASEUNITQTY"]));
                            }

                            if (statisticsData.ToUpperInvariant() == "INOUTINGDATE")
                            {
                                // A notice's quantity enters qty only the first time its bill
                                // number is met.
                                if (System.DBNull.Value != item["FNoteBILLNO"] && !dicNoteBILLNO.ContainsKey(item["FNoteBILLNO"]))
                                {
                                    dicNoteBILLNO[item["FNoteBILLNO"]] = item["FNoteBILLNO"];
                                    if (dicNoteBILLNO.Count == 1)
                                    {
                                        firstRow["FNBASEUNITQTY"] = item["FNBASEUNITQTY"];
                                        firstRow["FNoteBILLNO"] = item["FNoteBILLNO"];
                                        firstRow["FNoteDATE"] = item["FNoteDATE"];
                                    }
                                    qty += Convert.ToDecimal(SaleRptCommonService.checkNull(item["FNBASEUNITQTY"]));
                                }
                            }

                            // Non-plan rows share FCATEGORYID 1.
                            item["FCATEGORYID"] = 1;
                            if (FBASEUNITQTY > 0)
                            {
                                // dep is the first plan, but for fisplan "0" the rule uses the
                                // entry's own plan date.
                                lateFlage = func(item, dep);
                                DataRow row = dt.NewRow();
                                row.ItemArray = item.ItemArray;
                                setDataRowOtherValue(firstRow, row);

                                qty = resetNote(statisticsData, firstRow, dicNoteBILLNO, qty, row);


                                row["FTRANSPORTLEADTIME"] = dep["FTRANSPORTLEADTIME"];
                                row["FDelDate"] = dep["ffplandeliverydate"];

                                // Codes 1 and 3 mean nothing has shipped and the deadline has
                                // passed, so the quantity is recorded as awaited; otherwise it is
                                // recorded as delivered.
                                if (lateFlage == 1 || lateFlage == 3)
                                {
                                    if (FBASEUNITQTY == 0)
                                    {
                                        FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(row["FsaleURNom"]));
                                    }
                                    row["FAwaitQty"] = FBASEUNITQTY;
                                }
                                else
                                {
                                    row["FAwaitQty"] = 0;
                                    row["FDelNumQty"] = FBASEUNITQTY;
                                }

                                // On-time or late is decided per delivery; each written row counts
                                // as one batch.
                                if (lateFlage < 0)
                                {
                                    row["FONTIMEDELNUMQTY"] = FBASEUNITQTY;
                                    row["FLATEDELNUMQTY"] = 0;

                                    row["FONTIMEDELBATNUMQTY"] = 1;
                                    row["FLATEDELBATNUMQTY"] = 0;
                                }
                                else
                                {
                                    row["FONTIMEDELNUMQTY"] = 0;
                                    row["FLATEDELNUMQTY"] = FBASEUNITQTY;
                                    row["FONTIMEDELBATNUMQTY"] = 0;
                                    row["FLATEDELBATNUMQTY"] = 1;
                                }

                                row["FOrderQty"] = FOrderQty;
                                row["FDUEORDERNUMQTY"] = FBASEUNITQTY;

                                // Here the order's close status, not the manual-close flag,
                                // decides whether FLateTime is cleared.
                                if (row["FDOCUMENTSTATUS"].ToString() == "1")
                                {
                                    if (row["FLATEDELNUMQTY"] == DBNull.Value || row["FLATEDELNUMQTY"].ToString() == "0")
                                    {
                                        row["FLateTime"] = 0;
                                    }
                                }
                                row["fisplan"] = 3;
                                row["FCATEGORYID"] = 1;
                                dt.Rows.Add(row);
                                // For example, an order of 100 with deliveries of 60 and 30 leaves
                                // 10, which the remainder block after the loop books.
                                FsaleURNom -= FBASEUNITQTY;
                            }
                        }
                        else
                        {
                            if (statisticsData.ToUpperInvariant() == "INOUTINGDATE")
                            {
                                FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(item["FBASEUNITQTY"]));
                            }
                            else
                            {
                                FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(item["FNBASEUNITQTY"]));
                            }

                            // Deliveries of 0 write nothing; only their notice may be recorded in
                            // INOUTINGDATE mode.
                            if (FBASEUNITQTY > 0)
                            {
                                // The first positive delivery opens the first plan with its full
                                // quantity.
                                if (dep == null)
                                {
                                    dep = depdic[p.Key].FirstOrDefault();
                                    FsaleURNom = Convert.ToDecimal(SaleRptCommonService.checkNull(dep["fFBASEPLANQTY"]));
                                    FOrderQty = FsaleURNom;
                                    i += 1;
                                }
                                else
                                {
                                    // Passes the row index j and the plan index i by ref, so plans
                                    // fully covered by earlier over-delivery are written and
                                    // skipped before this delivery is assigned.
                                    getDepQty(ref j, ref qty, firstRow, dicNoteBILLNO, statisticsData, depdic, dt, ran, func, ref p, ref FsaleURNom, ref dep, ref i, ref FOrderQty, ref FBASEUNITQTY, ref lateFlage);
                                }

                                // Only a positive remainder has an open plan. If getDepQty ran out
                                // of plans with the remainder at 0 or below, this delivery writes
                                // no row and the remainder stays as it is.
                                if (FsaleURNom > 0)
                                {
                                    lateFlage = func(item, dep);

                                    item["FTRANSPORTLEADTIME"] = dep["FTRANSPORTLEADTIME"];
                                    item["FDelDate"] = dep["ffplandeliverydate"];
                                    item["fplandeliverydate"] = dep["fdepplandeliverydate"];
                                    item["FCATEGORYID"] = i;

                                    // No shipment and past the deadline: the whole plan quantity
                                    // is booked as late, awaited, ordered and due.
                                    if (lateFlage == 1 || lateFlage == 3)
                                    {
                                        qty = resetNote(statisticsData, firstRow, dicNoteBILLNO, qty, item);
                                        // Here the plan quantity is read through the exact column
                                        // name ffBASEPLANQTY.
                                        FBASEUNITQTY = Convert.ToDecimal(SaleRptCommonService.checkNull(dep["ffBASEPLANQTY"]));
                                        item["FONTIMEDELNUMQTY"] = 0;
                                        item["FLATEDELNUMQTY"] = FBASEUNITQTY;
                                        item["FONTIMEDELBATNUMQTY"] = 0;
                                        item["FLATEDELBATNUMQTY"] = 1;
                                        item["FCATEGORYID"] = i;
                                        item["FAwaitQty"] = FBASEUNITQTY;
                                        item["FOrderQty"] = FBASEUNITQTY;
                                        item["FDUEORDERNUMQTY"] = FBASEUNITQTY;
                                        item["FDelDate"] = dep["ffplandeliverydate"];
                                        item["fplandeliverydate"] = dep["fdepplandeliverydate"];

                                        DataRow row = dt.NewRow();
                                        row.ItemArray = item.ItemArray;
                                        row["fisplan"] = 3;
                                        dt.Rows.Add(row);
                                        FsaleURNom -= FBASEUNITQTY;
                                    }
                                    else
                                    {
                                        setDataRowOtherValue(firstRow, item);

                                        // The slice is the smaller of delivery and remainder. For
                                        // a plan of 100 with deliveries of 70 and 50, the first
                                        // writes 70 and leaves 30, and the second writes 30 and
                                        // leaves -20.
                                        if (FsaleURNom > FBASEUNITQTY)
                                        {
                                            if (lateFlage < 0)
                                            {
                                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FBASEUNITQTY, item, FBASEUNITQTY, FBASEUNITQTY, 0, true);
                                            }
                                            else
                                            {
                                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FBASEUNITQTY, item, 0, FBASEUNITQTY, 0, false);
                                            }
                                        }
                                        else
                                        {
                                            if (lateFlage < 0)
                                            {
                                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, item, FsaleURNom, FsaleURNom, 0, true);
                                            }
                                            else
                                            {
                                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, item, 0, FsaleURNom, 0, false);
                                            }
                                        }

                                        // Subtracts the full delivery, so the remainder can go
                                        // negative. That over-delivery is carried into the next
                                        // plan by getDepQty, or by the negative-remainder loop
                                        // below.
                                        FsaleURNom -= FBASEUNITQTY;
                                        //UR01745872保持不变
                                        if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                                        {
                                            dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                            dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                                        }

                                    }
                                }
                            }
                            else if (statisticsData.ToUpperInvariant() == "INOUTINGDATE")
                            {
                                if (System.DBNull.Value != item["FNoteBILLNO"] && !dicNoteBILLNO.ContainsKey(item["FNoteBILLNO"]))
                                {
                                    dicNoteBILLNO[item["FNoteBILLNO"]] = item["FNoteBILLNO"];
                                    if (dicNoteBILLNO.Count == 1)
                                    {
                                        firstRow["FNBASEUNITQTY"] = item["FNBASEUNITQTY"];
                                        firstRow["FNoteBILLNO"] = item["FNoteBILLNO"];
                                        firstRow["FNoteDATE"] = item["FNoteDATE"];
                                    }

                                    qty += Convert.ToDecimal(SaleRptCommonService.checkNull(item["FNBASEUNITQTY"]));
                                }
                            }

                        }
                    }

                    // After all rows the remainder decides what happens to the plans not yet
                    // reached: positive means the current plan is short, 0 means exactly met,
                    // negative means over-delivered.
                    if (FsaleURNom > 0)
                    {
                        // Runs at most once, since it sets the remainder to 0. The shortfall is
                        // added to the last written row as due, as late only when FPDOCUMENTSTATUS
                        // is "0", and as awaited unless the status is "B". FLateTime becomes the
                        // whole days past the plan's deadline, so 3.7 days gives 3.
                        while (FsaleURNom > 0 && i < depdic[p.Key].Count && dt.Rows.Count > 0)
                        {
                            DataRow row = dt.Rows[dt.Rows.Count - 1];
                            if (row["FPDOCUMENTSTATUS"].ToString() == "0")
                            {
                                row["FLATEDELNUMQTY"] = Convert.ToDecimal(row["FLATEDELNUMQTY"]) + FsaleURNom;
                            }
                            if (System.DBNull.Value != row["FOutBILLNO"])
                            {
                                row["FBASEUNITQTY"] = FBASEUNITQTY;
                            }
                            row["FONTIMEDELBATNUMQTY"] = 0;
                            if (row["FPDOCUMENTSTATUS"].ToString() == "0")
                            {
                                row["FLATEDELBATNUMQTY"] = 1;
                            }
                            if (row["FDOCUMENTSTATUS"].ToString() != "B")
                            {
                                row["FAwaitQty"] = Convert.ToDecimal(row["FAwaitQty"]) + FsaleURNom;
                            }
                            else
                            {
                                row["FAwaitQty"] = 0;
                            }

                            row["FDUEORDERNUMQTY"] = Convert.ToDecimal(row["FDUEORDERNUMQTY"]) + FsaleURNom;
                            FsaleURNom = 0;

                            //UR01745872保持不变
                            if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                            {
                                dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                                break;
                            }

                            // Same deadline rule as checkLate, including the AllowOverdueDays
                            // shift.
                            DateTime fplandeliverydate = getcolumnDateTime(row["fisplan"].ToString() != "0" ? dep["fdepplandeliverydate"] : dep["fplandeliverydate"]);
                            if (allowOverdueDays > 0)
                            {
                                fplandeliverydate = fplandeliverydate.AddDays(allowOverdueDays);
                            }

                            dt.Rows[dt.Rows.Count - 1]["FLateTime"] = (int)(sysDate0 - fplandeliverydate).TotalDays;
                        }
                        // Each plan not yet reached is booked from the entry's last source row. A
                        // positive remainder reaches this loop only when dt was empty, so the
                        // shortfall block above could not run.
                        while (i < depdic[p.Key].Count)
                        {
                            dep = depdic[p.Key][i];
                            FOrderQty = Convert.ToDecimal(SaleRptCommonService.checkNull(dep["fFBASEPLANQTY"]));
                            DataRow row = p.Value.LastOrDefault();
                            row["FTRANSPORTLEADTIME"] = dep["FTRANSPORTLEADTIME"];
                            row["FDelDate"] = dep["ffplandeliverydate"];
                            row["fplandeliverydate"] = dep["fdepplandeliverydate"];
                            // Non-plan rows keep FCATEGORYID 1; plan rows get a random
                            // non-negative int.
                            if (row["fisplan"].ToString() == "0")
                            {
                                row["FCATEGORYID"] = 1;
                            }
                            else
                            {
                                row["FCATEGORYID"] = ran.Next();
                            }

                            // A remainder larger than the plan books the full plan and carries the
                            // rest; otherwise the remainder is booked, also as awaited, and set to
                            // 0.
                            if (FsaleURNom > 0)
                            {
                                if (FsaleURNom > FOrderQty)
                                {
                                    if (func(row, dep) < 0)
                                    {
                                        setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, FOrderQty, FOrderQty, FOrderQty, true);
                                    }
                                    else
                                    {
                                        setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, 0, FOrderQty, FOrderQty, false);
                                    }
                                    FsaleURNom -= FOrderQty;
                                }
                                else
                                {
                                    if (func(row, dep) < 0)
                                    {
                                        setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, row, FsaleURNom, FsaleURNom, FsaleURNom, true);
                                    }
                                    else
                                    {
                                        setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, row, 0, FsaleURNom, FsaleURNom, false);
                                    }
                                    FsaleURNom = 0;
                                }
                            }
                            else if (FsaleURNom == 0)
                            {
                                // When the last written row is for the same bill and material,
                                // notice and outbound fields are cleared on the source row, so the
                                // copy for an unshipped plan carries no shipment.
                                if (dt.Rows.Count > 0 && row["FBILLNO"].ToString() == dt.Rows[dt.Rows.Count - 1]["FBILLNO"].ToString() && row["FMATERIALID"].ToString() == dt.Rows[dt.Rows.Count - 1]["FMATERIALID"].ToString())
                                {
                                    setNoteNull(row);
                                    row["FOutDate"] = DBNull.Value;
                                    row["FOutBILLNO"] = DBNull.Value;
                                    row["FBASEUNITQTY"] = DBNull.Value;
                                }

                                // The result is discarded; the plan is booked as not on time
                                // below.
                                func(row, dep);

                                // An unshipped plan: due, late and awaited all equal the plan
                                // quantity, and on time is 0.
                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, 0, 0, FOrderQty, false);
                            }
                            else
                            {
                                if (func(row, dep) < 0)
                                {
                                    setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, row, FsaleURNom, FsaleURNom, FsaleURNom, true);
                                }
                                else
                                {
                                    setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FsaleURNom, row, 0, FsaleURNom, FsaleURNom, false);
                                }
                                FsaleURNom = 0;
                            }

                            if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                            {
                                dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                            }
                            i += 1;
                        }
                    }

                    else if (FsaleURNom == 0)
                    {
                        // Exact match: each remaining plan gets a new row copied from the entry's
                        // first source row.
                        while (i < depdic[p.Key].Count)
                        {
                            DataRow dep1 = depdic[p.Key][i];
                            FOrderQty = Convert.ToDecimal(SaleRptCommonService.checkNull(dep1["fFBASEPLANQTY"]));
                            i += 1;

                            DataRow row = dt.NewRow();
                            row.ItemArray = p.Value.FirstOrDefault().ItemArray;

                            row["FTRANSPORTLEADTIME"] = dep1["FTRANSPORTLEADTIME"];
                            row["FDelDate"] = dep1["ffplandeliverydate"];
                            row["fplandeliverydate"] = dep1["fdepplandeliverydate"];
                            row["fisplan"] = 3;
                            if (row["fisplan"].ToString() == "0")
                            {
                                row["FCATEGORYID"] = 1;
                            }
                            else
                            {
                                row["FCATEGORYID"] = ran.Next();
                            }

                            if (dt.Rows.Count > 0 && row["FBILLNO"].ToString() == dt.Rows[dt.Rows.Count - 1]["FBILLNO"].ToString() && row["FMATERIALID"].ToString() == dt.Rows[dt.Rows.Count - 1]["FMATERIALID"].ToString())
                            {
                                setNoteNull(row);
                                row["FOutDate"] = DBNull.Value;
                                row["FOutBILLNO"] = DBNull.Value;
                                row["FBASEUNITQTY"] = DBNull.Value;
                            }

                            func(row, dep1);

                            // For a manually closed order the plan is booked with late quantity 0
                            // and then given its full due quantity, so it counts as due but, after
                            // the check below, not as late.
                            if (row["FPDOCUMENTSTATUS"].ToString() == "1")
                            {
                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, 0, row, 0, 0, FOrderQty, notlate: false);
                                dt.Rows[dt.Rows.Count - 1]["FDUEORDERNUMQTY"] = FOrderQty;
                            }
                            else
                            {
                                setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, 0, 0, FOrderQty, notlate: false);
                            }
                            if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                            {
                                dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                            }
                        }

                    }
                    else
                    {
                        // Over-delivered: remaining plans are covered from the surplus. With -150
                        // and plans of 100, 80 and 60, the first books 100 and leaves -50. The
                        // second books 50 and leaves +30. The third adds 30 to the last row as a
                        // shortfall and books 60 as unshipped.
                        while (i < depdic[p.Key].Count)
                        {
                            dep = depdic[p.Key][i];
                            FOrderQty = Convert.ToDecimal(SaleRptCommonService.checkNull(dep["fFBASEPLANQTY"]));
                            DataRow row = p.Value.LastOrDefault();
                            row["FTRANSPORTLEADTIME"] = dep["FTRANSPORTLEADTIME"];
                            row["FDelDate"] = dep["ffplandeliverydate"];
                            row["fplandeliverydate"] = dep["fdepplandeliverydate"];
                            if (row["fisplan"].ToString() == "0")
                            {
                                row["FCATEGORYID"] = 1;
                            }
                            else
                            {
                                row["FCATEGORYID"] = ran.Next();
                            }
                            // A remainder turned positive by the previous plan is first added to
                            // the last written row as a shortfall. The source row is then used
                            // again for this plan.
                            if (FsaleURNom > 0 && i < depdic[p.Key].Count && dt.Rows.Count > 0)
                            {
                                row = dt.Rows[dt.Rows.Count - 1];

                                if (row["FPDOCUMENTSTATUS"].ToString() == "0")
                                {
                                    row["FLATEDELNUMQTY"] = Convert.ToDecimal(row["FLATEDELNUMQTY"]) + FsaleURNom;
                                }
                                if (System.DBNull.Value != row["FOutBILLNO"])
                                {
                                    row["FBASEUNITQTY"] = FBASEUNITQTY;
                                }
                                row["FONTIMEDELBATNUMQTY"] = 0;
                                if (row["FPDOCUMENTSTATUS"].ToString() == "0")
                                {
                                    row["FLATEDELBATNUMQTY"] = 1;
                                }
                                if (row["FDOCUMENTSTATUS"].ToString() != "B")
                                {
                                    row["FAwaitQty"] = Convert.ToDecimal(row["FAwaitQty"]) + FsaleURNom;
                                }
                                else
                                {
                                    row["FAwaitQty"] = 0;
                                }

                                row["FDUEORDERNUMQTY"] = Convert.ToDecimal(row["FDUEORDERNUMQTY"]) + FsaleURNom;
                                FsaleURNom = 0;

                                //UR01745872保持不变
                                if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                                {
                                    dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                    dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                                }

                                row = p.Value.LastOrDefault();
                            }

                            // The surplus covers this whole plan, so the plan quantity is booked
                            // and added back toward 0.
                            if (Math.Abs(FsaleURNom) > FOrderQty)
                            {
                                if (func(row, dep) < 0)
                                {
                                    this.setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, FOrderQty, FOrderQty, 0, true);
                                }
                                else
                                {
                                    this.setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, 0, FOrderQty, 0, false);
                                }
                                FsaleURNom += FOrderQty;
                            }
                            else if (FsaleURNom == 0)
                            {
                                // The surplus has run out: the plan is unshipped, with late and
                                // awaited equal to the plan quantity.
                                this.setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, FOrderQty, row, 0, 0, FOrderQty, false);
                            }
                            else
                            {
                                if (func(row, dep) < 0)
                                {
                                    // The rest of the surplus covers part of this plan. Adding the
                                    // plan quantity can leave a positive shortfall for the next
                                    // pass.
                                    this.setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, Math.Abs(FsaleURNom), row, Math.Abs(FsaleURNom), Math.Abs(FsaleURNom), 0, true);
                                }
                                else
                                {
                                    this.setdepQtyMore(ref qty, firstRow, dicNoteBILLNO, statisticsData, dt, FOrderQty, Math.Abs(FsaleURNom), row, 0, Math.Abs(FsaleURNom), 0, false);
                                }
                                FsaleURNom += FOrderQty;
                            }

                            if (dt.Rows[dt.Rows.Count - 1]["FPDOCUMENTSTATUS"].ToString() == "1" && (dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"] == DBNull.Value || dt.Rows[dt.Rows.Count - 1]["FLATEDELNUMQTY"].ToString() == "0"))
                            {
                                dt.Rows[dt.Rows.Count - 1]["FLATEDELBATNUMQTY"] = 0;
                                dt.Rows[dt.Rows.Count - 1]["FLateTime"] = 0;
                            }
                            i += 1;
                        }
                    }

                    // A shortfall still left over is charged to the last written row of this bill
                    // and material, or to a new row built from the last source row.
                    if (FsaleURNom > 0)
                    {
                        DataRow row = p.Value.LastOrDefault();
                        // The test here is fisplan "1", while checkLate tests for not "0"; either
                        // way the shift by AllowOverdueDays follows.
                        DateTime fplandeliverydate = getcolumnDateTime(row["fisplan"].ToString() == "1" ? dep["fdepplandeliverydate"] : dep["fplandeliverydate"]);

                        if (allowOverdueDays > 0)
                        {
                            fplandeliverydate = fplandeliverydate.AddDays(allowOverdueDays);
                        }

                        // dt is shared by every entry, so its last row may belong to another order
                        // or material. In that case, or when dt is empty, a new row is started.
                        bool startsNewRow = false;
                        DataRow newrow = null;
                        if (dt.Rows.Count > 0)
                        {
                            newrow = dt.Rows[dt.Rows.Count - 1];
                        }
                        else
                        {
                            newrow = row;
                            startsNewRow = true;
                        }
                        if (newrow["FBILLNO"].ToString() != row["FBILLNO"].ToString() || newrow["FMATERIALID"].ToString() != row["FMATERIALID"].ToString())
                        {
                            newrow = row;
                            startsNewRow = true;
                        }

                        if (startsNewRow)
                        {
                            // A new row goes through notice tracking the same way rows written by
                            // setdepQtyMore do.
                            qty = resetNote(statisticsData, firstRow, dicNoteBILLNO, qty, newrow, true);
                        }

                        // The shortfall is booked only once the deadline has passed; before that
                        // it only gets fisplan 3 and the closed check.
                        if (sysDate0 > fplandeliverydate)
                        {
                            if (startsNewRow)
                            {
                                if (newrow["FPDOCUMENTSTATUS"].ToString() == "0")
                                {
                                    newrow["FLATEDELNUMQTY"] = FOrderQty;
                                }
                                newrow["FDUEORDERNUMQTY"] = FOrderQty;
                            }
                            else
                            {
                                if (newrow["FPDOCUMENTSTATUS"].ToString() == "0")
                                {
                                    newrow["FLATEDELNUMQTY"] = Convert.ToDecimal(SaleRptCommonService.checkNull(newrow["FLATEDELNUMQTY"])) + FsaleURNom;
                                }
                                newrow["FDUEORDERNUMQTY"] = Convert.ToDecimal(SaleRptCommonService.checkNull(newrow["FDUEORDERNUMQTY"])) + FsaleURNom;
                            }
                            newrow["FONTIMEDELBATNUMQTY"] = 0;
                            if (newrow["FPDOCUMENTSTATUS"].ToString() == "0")
                            {
                                newrow["FLATEDELBATNUMQTY"] = 1;
                            }
                            newrow["FOrderQty"] = FOrderQty;
                            // FLateTime counts whole days from the entry's FPLANDELIVERYDATE,
                            // without the AllowOverdueDays shift.
                            newrow["FLateTime"] = (int)(sysDate0 - Convert.ToDateTime(newrow["FPLANDELIVERYDATE"])).TotalDays;

                            // Awaited quantity is set only when the entry's first source row and
                            // the target row both have a status other than "B".
                            if (p.Value.FirstOrDefault()["FDOCUMENTSTATUS"].ToString() != "B")
                            {
                                if (newrow["FDOCUMENTSTATUS"].ToString() != "B")
                                {
                                    if (startsNewRow)
                                    {
                                        newrow["FAwaitQty"] = FOrderQty;
                                    }
                                    else
                                    {
                                        newrow["FAwaitQty"] = Convert.ToDecimal(SaleRptCommonService.checkNull(newrow["FAwaitQty"])) + FsaleURNom;
                                    }
                                }
                                else
                                {
                                    newrow["FAwaitQty"] = 0;
                                }
                            }
                        }

                        if (newrow["FPDOCUMENTSTATUS"].ToString() == "1" && (newrow["FLATEDELNUMQTY"] == DBNull.Value || newrow["FLATEDELNUMQTY"].ToString() == "0"))
                        {
                            newrow["FLATEDELBATNUMQTY"] = 0;
                            newrow["FLateTime"] = 0;
                        }

                        FsaleURNom = 0;
                        newrow["fisplan"] = 3;

                        // A new row is copied into dt; otherwise the edits above were made in
                        // place on dt's last row.
                        if (startsNewRow)
                        {
                            DataRow newrowDr = dt.NewRow();
                            newrowDr.ItemArray = newrow.ItemArray;
                            dt.Rows.Add(newrowDr);
                        }
                    }

                    // Notice numbers are tracked per entry only.
                    dicNoteBILLNO.Clear();
                }
                // Every entry returns true; the return value is never used.
                return true;
            }).ToList();
            #region 批量插入数据库
            // An empty dt, where every entry was skipped, writes nothing.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count > 0)
            {
                string insertSql = string.Format(@" insert into {0}(FSaleOrgId,FSaleOrgNumber,FSALEOrgNAME,FCUSTID,FCUSTNUMBER,FCUSTNAME,FMATERIALID,
                     FMATERIALNUMBER,FMATERIALNAME,FUOM,FFLEX,FCATEGORYID,FMATERIALGROUP,FStockCategory,FUnitId,FFLEXVALUE,FDUEORDERBATNUMQTY,FLATEDELBATNUMQTY,
                     FONTIMEDELBATNUMQTY,FDUEORDERNUMQTY,FLATEDELNUMQTY,FONTIMEDELNUMQTY,FTimelyDelRate,fentryid,FNBASEUNITQTY,FNoteBILLNO,FNoteDATE,FOutDate,
                     FOutBILLNO,FBASEUNITQTY,FDOCUMENTSTATUS,FBILLNO,FPLANDELIVERYDATE,fisplan,fsortnum,FsaleURNom,FDate,FCusMatId,FCusMatName,FDelDate,FPDOCUMENTSTATUS,
                     FOrderQty,FBASEUNITID,FSaleId,FSaleName,FFLEXVALUES,FTRANSPORTLEADTIME,FMATERIALGROUP) values(@FSaleOrgId,@FSaleOrgNumber,@FSALEOrgNAME,@FCUSTID,@FCUSTNUMBER,@FCUSTNAME,@FMATERIALID,@FMATERIALNUMBER,
                     @FMATERIALNAME,@FUOM,@FFLEX,@FCATEGORYID,@FMATERIALGROUP,@FStockCategory,@FUnitId,@FFLEXVALUE,@FDUEORDERBATNUMQTY,@FLATEDELBATNUMQTY,
                     @FONTIMEDELBATNUMQTY,@FDUEORDERNUMQTY,@FLATEDELNUMQTY,@FONTIMEDELNUMQTY,@FTimelyDelRate,@fentryid,@FNBASEUNITQTY,@FNoteBILLNO,@FNoteDATE,
                     @FOutDate,@FOutBILLNO,@FBASEUNITQTY,@FDOCUMENTSTATUS,@FBILLNO,@FPLANDELIVERYDATE,@fisplan,@fsortnum,@FsaleURNom,@FDate,@FCusMatId,@FCusMatName,
                     @FDelDate,@FPDOCUMENTSTATUS,@FOrderQty,@FBASEUNITID,@FSaleId,@FSaleName,@FFLEXVALUES,@FTRANSPORTLEADTIME,@FMATERIALGROUP) ", advancePOTableName);
                // The create-table text is empty because the staging table already exists. The
                // fisplan 0 and 1 rows stay in it, and only the fisplan 3 rows added here are
                // summed later.
                DBUtils.BulkInserts(ctx, insertSql, "", dt);
            }
            #endregion
        }
    }
}
