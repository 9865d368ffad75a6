/*
 * Updates customer credit usage after receivable match-log entries in which an AR receivable is
 * matched against another AR receivable, with `IsCheck` deciding whether credit is added or
 * released. After several guard exits, it collects the affected receivables and stages their data
 * in session temp tables. It then builds a two-level relation table: level 1 holds the match-log
 * rows, and level 2 follows each target entry to its upstream bill through the link table. For
 * each upstream form id it writes detail rows into T_CRE_BILLENTRY_CRE. It then adjusts
 * T_AR_RECEIVABLEENTRY_CRE and appends signed rows to T_CRE_CREDITUSEDETAIL. All rows from one
 * call share `recalSessionKey`. On level-2 rows, FFLAG 'A' means pending and 'N' means handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Resource;

using IxbeNo.SCM.Common.BusinessEntity.Credit;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理：公共服务类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region 更新信用数据

        #region 应收账款匹配日志-根据蓝字发票生成红字发票、手工红冲、删除红冲单到账
        /// <summary>
        /// 应收账款匹配[根据蓝字发票生成红字发票、手工红冲、删除红冲单到账]，更新信用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="LogIds">应收账款匹配日志id</param>
        /// <param name="IsCheck">操作类型：true-增加、false-减少</param>
        /// <returns>返回更新结果</returns>
        public IOperationResult UpdateCreditByARBillMatch(Context ctx, List<Int64> LogIds, Boolean IsCheck)
        {
            // No path in this method sets IsSuccess to false. Every early exit returns this
            // success result, and a running recalculation throws instead.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;

            // An empty id list ends the call before anything is logged or read. A null list throws
            // here when `Count` is read.
            if (0 == LogIds.Count)
            {
                return operationResult;
            }
            // 获取系统参数设置
            CreditSystemParam creditSystemParam = CreditUtils.LoadCreditSystemParamData(ctx);

            if (ObjectUtils.IsNullOrEmpty(creditSystemParam) || !creditSystemParam.StartCreditCtrl)
            {// 系统参数：启用信用管理为False时，不处理
                return operationResult;
            }

            // When `ReleaseARReltionByHX` is off, match logs leave credit untouched, so nothing is
            // logged or written.
            if (!creditSystemParam.ReleaseARReltionByHX)
            {
                return operationResult;
            }

            // Duplicate ids are removed before joining. For example, [5, 3, 5] becomes "5,3". This
            // string feeds the process log and both `FID IN` lists of the match-log queries.
            List<Int64> listLogIds = LogIds.Distinct().ToList();
            string strObjs = string.Join(",", listLogIds);

            string strVerInfo = string.Format("UPDATECREDITBYARBILLMATCH：LOGID:{0} ISCHECK:{1}",
                strObjs, Convert.ToString(IsCheck));
            // The log is written before the AR-setting and recalculation checks, so a call that
            // later exits early or throws is still recorded.
            CreditUtils.WriteProcessLog(ctx, "UpdateCreditByARBillMatch", strVerInfo, "BILLMATCH");


            // A separate instance is created only to read the credit settings. The list is reused
            // below to look up each upstream form's setting.
            CreditService cservice = new CreditService();
            // 读取信用设置中配置的单据
            List<CreditSetting> creditSettings = cservice.ReadCreditSetting(ctx);

            string billFormIdAR = "AR_receivable"; //系统预置值为应收单标识
            // The first setting whose `BillFormId` equals "AR_receivable", ignoring case, supplies
            // the configuration passed to `BuildCreditBillDataSql`. Without one, the method
            // returns before creating any temp table.
            CreditSetting ARSetting = creditSettings.Where(p => StringUtils.EqualsIgnoreCase(p.BillFormId, billFormIdAR)).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(ARSetting))
            {// 未在信用设置中配置应收单，则直接退出
                return operationResult;
            }

            // This check runs before any temp table or credit row is written, so a rejected call
            // changes no data. The caller receives a `KDBusinessException` rather than a result.
            if (IsCreditReCal(ctx))
            {
                throw new KDBusinessException("", Kingdee.BOS.Resource.ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
            }

            // This id is stamped into FSESSIONID of every relation and detail row made by this
            // call. Nearly every later statement filters on it, so rows left by other calls are
            // not summed in.
            string recalSessionKey = CreditUtils.GetNextGID(ctx);
            // 冲销关系更新信用
            string strSQL = string.Format(@"SELECT distinct FSRCBILLID
FROM T_AR_BILLINGMATCHLOGENTRY T1
JOIN T_AR_RECEIVABLE T2 ON T1.FSRCBILLID=T2.FID
WHERE FSOURCEFROMID = '{0}' and FTARGETFROMID = '{0}'
	AND T2.FSETACCOUNTTYPE = '3' AND T1.FID IN ( {1} )", billFormIdAR, strObjs);
            // Picks the distinct receivables that are the source side of the given match-log
            // entries. Both the source and the target form must be the AR receivable, and the
            // receivable must have FSETACCOUNTTYPE '3'. No such bill means there is nothing to
            // update.
            DynamicObjectCollection rptResult = DBUtils.ExecuteDynamicObject(ctx, strSQL);
            if (ObjectUtils.IsNullOrEmpty(rptResult) || rptResult.Count == 0)
            {
                return operationResult;
            }

            // The SQL already returns distinct ids, so each affected receivable appears once in
            // this list.
            List<Int64> affectBillIds = new List<Int64>();
            foreach (DynamicObject dObject in rptResult)
            {
                Int64 rowBillId = Convert.ToInt64(dObject["FSRCBILLID"]);
                affectBillIds.Add(rowBillId);
            }

            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            // The time is read once, so every usage row written by this call carries the same
            // FDATETIME.
            DateTime systemDateTime = timeService.GetSystemDateTime(ctx);

            #region 重算
            using (new SessionScope())
            {
                string sessinTempTable = "";
                int iRet = 0;

                // 组织查询单据的SQL
                sessinTempTable = CreditUtils.CreateCreditReCalBillDataTable(ctx);
                // `BuildCreditBillDataSql` stages data for `affectBillIds` into `sessinTempTable`.
                // A return of zero ends the call, and only that table is dropped, because the
                // others are not yet created.
                iRet = BuildCreditBillDataSql(ctx, ARSetting, billFormIdAR, affectBillIds, recalSessionKey, sessinTempTable);
                if (0 == iRet)
                {
                    DBUtils.DropSessionTemplateTable(ctx, sessinTempTable);
                    return operationResult;
                }

                // 创建临时表
                string strCreateSessinTable = CreditUtils.CreateCreditRecalRelationTable(ctx);
                string createArchiveTempTable = CreditUtils.CreateReCalArchiveTempTable(ctx);
                string createBillDataTempTable = CreditUtils.CreateReCalBillDataTempTable(ctx);
                string createMidBillDataTempTable = CreditUtils.CreateReCalMidBillDataTempTable(ctx);
                // These two calls fill the archive and bill-detail temp tables from the staged
                // bill data. The detail table later supplies FARCHIVEENTRYID, FORIENT,
                // FCURRENCYID, FBILLCREDITAMOUNT and FBASEUNITQTY to the statements that follow.
                // The mid table is only handed to `GetCreditBillDetail`.
                GetCreditArchiveData(ctx, billFormIdAR, createArchiveTempTable, creditSystemParam, recalSessionKey, sessinTempTable);
                GetCreditBillDetail(ctx, creditSystemParam, createBillDataTempTable, createMidBillDataTempTable,
                    createArchiveTempTable, billFormIdAR, recalSessionKey, sessinTempTable);

                // 插入直接以应收单为信控单据，未经过信控设置单据的中间表
                strSQL = string.Format(@"INSERT INTO {2}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FSESSIONID,FFLAG)
SELECT NEWID(),T1.FSRCBILLID,T1.FSRCROWID,T1.FTARGETFROMID,T1.FTARGETBILLID,T1.FTARGETENTRYID,T1.FCUROPENQTY,T1.FCUROPENAMOUNTFOR,1,'{0}','A'
FROM T_AR_BILLINGMATCHLOGENTRY T1
JOIN T_AR_RECEIVABLE T2 ON T1.FSRCBILLID=T2.FID
JOIN T_AR_RECEIVABLEENTRY TE ON T1.FSRCROWID = TE.FENTRYID AND ISNULL(TE.FSOURCETYPE,' ') <> 'SAL_OUTSTOCK' AND  ISNULL(TE.FSOURCETYPE,' ') <> 'SAL_RETURNSTOCK'
WHERE FSOURCEFROMID = '{1}' and FTARGETFROMID = '{1}'
	AND T2.FSETACCOUNTTYPE = '3' AND T1.FID IN ( {3} )", recalSessionKey, billFormIdAR, strCreateSessinTable, strObjs);
                // Creates one level-1 row per qualifying match-log entry. The source receivable
                // and its row become FBILLID/FENTRYID, and the target bill and entry become the
                // FSRC columns. The current open quantity and open amount go into FBASEUNITQTY and
                // FPRICE. Entries whose FSOURCETYPE is SAL_OUTSTOCK or SAL_RETURNSTOCK are left
                // out.
                iRet = DBUtils.Execute(ctx, strSQL);

                // With no level-1 rows there is nothing to trace upstream, so the method returns
                // success here.
                if (0 == iRet)
                {// 获取单据ID和分录ID失败
                    return operationResult;
                }

                // 插入直接以销售订单为信控单据，未经过信控设置单据的中间表
                strSQL = string.Format(@"INSERT INTO {1}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FSESSIONID,FFLAG)
SELECT NEWID(),T1.FBILLID,T1.FENTRYID,ISNULL(TD.FFORMID,' ') AS FSRCFORMID,ISNULL(TLK.FSBILLID,'0'),ISNULL(TLK.FSID,'0'),T1.FBASEUNITQTY,T1.FPRICE,2,'{0}','A'
FROM {1} T1
LEFT JOIN T_AR_RECEIVABLEENTRY_LK TLK ON T1.FSRCENTRYID = TLK.FENTRYID
LEFT JOIN T_BF_TABLEDEFINE TD ON TLK.FSTABLENAME = TD.FTABLENUMBER
WHERE T1.FLEVEL = 1 AND T1.FSESSIONID = '{0}'", recalSessionKey, strCreateSessinTable);
                // Each level-1 row gets a level-2 row that keeps its FBILLID, FENTRYID, quantity
                // and amount. The upstream bill and entry are found by following the target entry
                // through T_AR_RECEIVABLEENTRY_LK, and the upstream table name is mapped to a form
                // id via T_BF_TABLEDEFINE. Because of the LEFT JOINs, an unlinked target still
                // yields a row, with FSRCFORMID ' ' and ids '0'.
                iRet = DBUtils.Execute(ctx, strSQL);

                // 将应收单转换为信用台账明细
                strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID,
    FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID)
SELECT NEWID(),'{0}','{1}',T2.FID,TE.FENTRYID,TH.FARCHIVEENTRYID,0,TH.FBILLCREDITAMOUNT,TH.FBASEUNITQTY,TH.FORIENT,TH.FCURRENCYID,0,0,' ',' '
FROM T_AR_RECEIVABLE T2  
JOIN T_AR_RECEIVABLEENTRY TE ON ISNULL(TE.FSOURCETYPE,' ') = ' '
JOIN {2} TH ON T2.FID = TH.FBILLID AND TE.FENTRYID = TH.FENTRYID 
", recalSessionKey, billFormIdAR, createBillDataTempTable);
                // Adds detail rows for receivable entries with blank FSOURCETYPE that appear in
                // the bill-detail temp table. Source and executed credit start at 0. The MERGE
                // inside the loop later adds upstream amounts to FSRCCREDITAMOUNT of these rows.
                iRet = DBUtils.Execute(ctx, strSQL);

                // Each distinct upstream form id among this session's level-2 rows drives one loop
                // pass. Rows with no upstream link form their own ' ' group.
                strSQL = string.Format(@"SELECT distinct FSRCFORMID FROM {1} WHERE FSESSIONID = '{0}' AND FLEVEL = 2 ",
                    recalSessionKey, strCreateSessinTable);
                DynamicObjectCollection originatorInfo = DBUtils.ExecuteDynamicObject(ctx, strSQL);

                IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();


                // Each form id takes one of four routes. Two of them write zero-source detail rows
                // and flag the rows 'N': a blank id, and a form without a credit setting whose
                // link table is missing, whose key is a string, or which has no WB field. A form
                // without a setting but with a WB field is skipped. A form with a setting goes
                // through full prorating.
                foreach (DynamicObject dObj in originatorInfo)
                {
                    // 查询源单据信用设置
                    string srcformId = Convert.ToString(dObj["FSRCFORMID"]);
                    // A blank form id means the link lookup above found nothing for these target
                    // entries.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcformId))
                    {
                        // The detail rows take FPRICE, the open amount carried from level 1, as
                        // bill credit, and 0 as source credit.
                        strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT NEWID(),'{0}','{1}',T1.FBILLID,T1.FENTRYID,TH.FARCHIVEENTRYID,0,T1.FPRICE,T1.FBASEUNITQTY,TH.FORIENT,TH.FCURRENCYID
FROM {3} T1 
JOIN {2} TH ON T1.FBILLID = TH.FBILLID AND T1.FENTRYID = TH.FENTRYID AND ISNULL(T1.FSRCFORMID,' ')=' '
WHERE T1.FSESSIONID = '{0}' AND T1.FLEVEL = 2 AND T1.FFLAG='A'  ",
                            recalSessionKey, billFormIdAR, createBillDataTempTable, strCreateSessinTable);
                        iRet = DBUtils.Execute(ctx, strSQL);

                        // Flagging these rows 'N' keeps them out of any later statement that
                        // selects FFLAG='A' rows.
                        strSQL = string.Format(@"UPDATE {1} SET FFLAG='N' WHERE FLEVEL = 2 AND ISNULL(FSRCFORMID,' ') = ' ' AND FSESSIONID = '{0}' ", recalSessionKey, strCreateSessinTable);
                        iRet = DBUtils.Execute(ctx, strSQL);
                        continue;
                    }
                    // The setting match ignores case, like the AR lookup. The metadata is loaded
                    // before the branch because both routes below read `BusinessInfo` from it.
                    CreditSetting setting = creditSettings.Where(p => StringUtils.EqualsIgnoreCase(p.BillFormId, srcformId)).FirstOrDefault();
                    FormMetadata oriformMetadata = metaDataService.Load(ctx, srcformId, true) as FormMetadata;

                    if (ObjectUtils.IsNullOrEmpty(setting))
                    {
                        // 获取单据的单据头主键
                        string oriEntityKey = GetEntryEntityKey(oriformMetadata, srcformId, creditSettings);
                        // Without a link table name, or when the upstream form uses a string
                        // primary key, the form gets the same zero-source treatment as an unlinked
                        // row.
                        string soureceTableName = GetSourceLkTableName(oriformMetadata, oriEntityKey);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(soureceTableName)
                            || oriformMetadata.BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.String)
                        {// 无法获取下游单据关联上游单据的关联表或当前原始单据为字符串主键，则不处理
                            // This is the same insert as for blank form ids, restricted to rows
                            // whose FSRCFORMID is this form.
                            strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT NEWID(),'{0}','{1}',T1.FBILLID,T1.FENTRYID,TH.FARCHIVEENTRYID,0,T1.FPRICE,T1.FBASEUNITQTY,TH.FORIENT,TH.FCURRENCYID
FROM {4} T1 
JOIN {2} TH ON T1.FBILLID = TH.FBILLID AND T1.FENTRYID = TH.FENTRYID AND T1.FSRCFORMID='{3}'
WHERE T1.FSESSIONID = '{0}' AND T1.FLEVEL = 2 AND T1.FFLAG='A'  ",
                               recalSessionKey, billFormIdAR, createBillDataTempTable, srcformId, strCreateSessinTable);
                            iRet = DBUtils.Execute(ctx, strSQL);

                            // Only this form's level-2 rows in this session are flagged; rows of
                            // other forms stay 'A'.
                            strSQL = string.Format(@"UPDATE {2} SET FFLAG='N' WHERE FLEVEL = 2 AND FSRCFORMID = '{0}' AND FSESSIONID = '{1}' ", 
                                srcformId, recalSessionKey, strCreateSessinTable);
                            iRet = DBUtils.Execute(ctx, strSQL);
                            continue;
                        }

                        // 将内容更新至业务明细临时表
                        string WBFieldKey = GetCreditWBFieldKey(oriformMetadata.BusinessInfo);

                        // A form without the WB field key gets zero-source detail rows and is
                        // flagged like the cases above.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(WBFieldKey))
                        {// 没有扩展字段记录执行金额（记录回冲中文部分），则不处理
                            // Bill credit comes from the level-1 open amount, and source credit is
                            // 0, because no upstream amount is traced for this form.
                            strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT NEWID(),'{0}','{1}',T1.FBILLID,T1.FENTRYID,TH.FARCHIVEENTRYID,0,T1.FPRICE,T1.FBASEUNITQTY,TH.FORIENT,TH.FCURRENCYID
FROM {4} T1 
JOIN {2} TH ON T1.FBILLID = TH.FBILLID AND T1.FENTRYID = TH.FENTRYID AND T1.FSRCFORMID='{3}'
WHERE T1.FSESSIONID = '{0}' AND T1.FLEVEL = 2 AND T1.FFLAG='A'  ",
                                recalSessionKey, billFormIdAR, createBillDataTempTable, srcformId, strCreateSessinTable);
                            iRet = DBUtils.Execute(ctx, strSQL);

                            strSQL = string.Format(@"UPDATE {2} SET FFLAG='N' WHERE FLEVEL = 2 AND FSRCFORMID = '{0}' AND FSESSIONID = '{1}' ",
                                srcformId, recalSessionKey, strCreateSessinTable);
                            iRet = DBUtils.Execute(ctx, strSQL);
                            continue;
                        }
                        // A form with no credit setting but with a WB field reaches this point and
                        // writes nothing; its level-2 rows keep FFLAG 'A'.
                        continue;
                    }

                    // The upstream form's credit detail table comes from its setting. It is read
                    // for amounts and archive data and, in both `IsCheck` branches, updated
                    // through FEXECCREDITAMOUNT.
                    string topFormCreditTable = setting.CreDetailTableName;
                    // Prorates the upstream entry's bill credit by quantity into FSRCBASEUNITQTY
                    // of each matching level-2 row, using MAX per row. For example, an upstream
                    // credit of 1000 for 10 units and a level-2 quantity of 3 give 1000*3/10 =
                    // 300.
                    strSQL = string.Format(@"MERGE INTO {3} LT USING (
SELECT T2.FID,MAX(T1.FBILLCREDITAMOUNT*T2.FBASEUNITQTY/T1.FBASEUNITQTY) AS FEXECAMOUNT
FROM {0} T1
JOIN {3} T2 ON T1.FENTRYID = T2.FSRCENTRYID AND T2.FSRCFORMID = '{1}' AND T2.FLEVEL = 2 AND T2.FSESSIONID='{2}'
GROUP BY T2.FID
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCBASEUNITQTY = TT.FEXECAMOUNT", topFormCreditTable, srcformId, recalSessionKey, strCreateSessinTable);
                    iRet = DBUtils.Execute(ctx, strSQL);
                    // 将内容更新至业务明细临时表
                    strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT NEWID(),'{0}','{1}',T2.FBILLID,T2.FENTRYID,T1.FARCHIVEENTRYID,T2.FSRCBASEUNITQTY,T2.FPRICE,T2.FBASEUNITQTY,T1.FORIENT,T1.FCURRENCYID
FROM {2} T1
JOIN {4} T2 ON T1.FENTRYID = T2.FENTRYID AND T2.FSRCFORMID = '{3}' AND T2.FSESSIONID = '{0}' AND T2.FLEVEL = 2 AND T2.FFLAG='A'  
JOIN T_AR_RECEIVABLEENTRY TE ON  T2.FENTRYID = TE.FENTRYID AND ISNULL(TE.FSOURCETYPE,' ') <> ' ' ",
                        recalSessionKey, billFormIdAR, createBillDataTempTable, srcformId, strCreateSessinTable);
                    // Adds detail rows for receivable entries with non-blank FSOURCETYPE. Source
                    // credit is the prorated amount, bill credit is the level-2 open amount, and
                    // archive, orientation and currency come from the upstream table.
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // 将回冲形成的到账明细记录至信用分析表
                    string targetBillKey = oriformMetadata.BusinessInfo.GetField(setting.AmountFieldKey).Entity.TableName;
                    // Records the prorated amount against the upstream bill under the upstream
                    // form id. `targetBillKey` is the table of the entity holding the setting's
                    // amount field, and it maps the upstream entry to its bill id. Orientation '+'
                    // keeps the sign, and anything else negates it, so 300 with '-' is stored as
                    // -300. The quantity follows the same rule.
                    strSQL = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FSESSIONID,FBILLFORMID,FBILLID,FENTRYID,FARCHIVEENTRYID,FEXECCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT NEWID(),'{0}','{1}',TE.FID,T2.FSRCENTRYID,T1.FARCHIVEENTRYID,CASE WHEN T1.FORIENT='+' THEN T2.FSRCBASEUNITQTY ELSE 0-T2.FSRCBASEUNITQTY END AS FEXECCREDITAMOUNT,
    CASE WHEN T1.FORIENT='+' THEN T2.FBASEUNITQTY ELSE 0-T2.FBASEUNITQTY END AS FBASEUNITQTY,T1.FORIENT,T1.FCURRENCYID
FROM {2} T1
JOIN {4} T2 ON T1.FENTRYID = T2.FSRCENTRYID AND T2.FSRCFORMID = '{1}' AND T2.FLEVEL = 2
JOIN {3} TE ON T1.FENTRYID = TE.FENTRYID
WHERE T2.FSESSIONID = '{0}' AND T2.FLEVEL = 2 AND T2.FFLAG='A'  ",
                        recalSessionKey, srcformId, topFormCreditTable, targetBillKey, strCreateSessinTable);
                    iRet = DBUtils.Execute(ctx, strSQL);


                    // For blank-FSOURCETYPE entries, adds the summed prorated amounts to
                    // FSRCCREDITAMOUNT of this session's detail rows. For example, level-2 rows of
                    // 300 and 200 for one entry and archive add 500. Rows without a match are not
                    // inserted.
                    strSQL = string.Format(@"MERGE INTO T_CRE_BILLENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,SUM(T2.FSRCBASEUNITQTY) AS FSRCCREDITAMOUNT
FROM {2} T1
JOIN T_AR_RECEIVABLEENTRY TE ON  T1.FENTRYID = TE.FENTRYID AND ISNULL(TE.FSOURCETYPE,' ') = ' ' 
JOIN {3} T2 ON T1.FENTRYID = T2.FENTRYID AND T2.FSRCFORMID = '{1}' AND T2.FSESSIONID = '{0}' AND T2.FLEVEL = 2 AND T2.FFLAG='A' 
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID
) TT ON ( LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID AND LT.FSESSIONID='{0}' ) 
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = ISNULL(LT.FSRCCREDITAMOUNT,0) + ISNULL(TT.FSRCCREDITAMOUNT,0)
",
                        recalSessionKey, srcformId, createBillDataTempTable, strCreateSessinTable);
                    iRet = DBUtils.Execute(ctx, strSQL);


                    // The rows of this form are marked handled once all of its detail rows are
                    // written.
                    strSQL = string.Format(@"UPDATE {2} SET FFLAG='N' WHERE FLEVEL = 2 AND FSRCFORMID = '{0}' AND FSESSIONID = '{1}' ",
                                srcformId, recalSessionKey, strCreateSessinTable);
                    iRet = DBUtils.Execute(ctx, strSQL);

                    if (IsCheck)
                    {// 回冲时，增加占用信控
                        // 更新应收单生成信用分析单据
                        strSQL = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,sum(T1.FEXECCREDITAMOUNT) AS FEXECAMOUNT
FROM T_CRE_BILLENTRY_CRE T1
WHERE T1.FBILLFORMID = '{1}' AND T1.FSESSIONID = '{2}'
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID,t1.FORIENT) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID) 
WHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT = ISNULL(LT.FEXECCREDITAMOUNT,0) + ISNULL(TT.FEXECAMOUNT,0),LT.FCREDITTARGETFORMID='{3}'", topFormCreditTable, srcformId, recalSessionKey, billFormIdAR);
                        iRet = DBUtils.Execute(ctx, strSQL);
                        // 将回冲形成的回冲到账明细记录至信用分析表
                        // 回冲且审核生成回冲使用记录，那么最后使用中间表生成应收单信控使用记录
                        strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN 0-T1.FEXECCREDITAMOUNT ELSE T1.FEXECCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT FBILLID,FARCHIVEENTRYID,FORIENT,FCURRENCYID,SUM(FEXECCREDITAMOUNT) AS FEXECCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE 
WHERE FBILLFORMID = '{1}' AND FSESSIONID = '{3}' 
GROUP BY FBILLID,FARCHIVEENTRYID,FORIENT,FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                        "ARBILLMATCH", srcformId, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                        recalSessionKey);
                        // Writes ARBILLMATCH usage rows for the upstream form, one per bill,
                        // archive entry, orientation and currency. '+' amounts are negated, so an
                        // executed 300 becomes -300. Organisation, object type, scope and
                        // department come from the archive header, and the object id from the
                        // archive entry.
                        iRet = DBUtils.Execute(ctx, strSQL);
                    }
                    else
                    {
                        // 取消回冲时，那么就不占用信控了
                        strSQL = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,sum(T1.FEXECCREDITAMOUNT) AS FEXECAMOUNT
FROM T_CRE_BILLENTRY_CRE T1
WHERE T1.FBILLFORMID = '{1}' AND T1.FSESSIONID = '{2}'
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID,t1.FORIENT) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID) 
WHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT = ISNULL(LT.FEXECCREDITAMOUNT,0) - ISNULL(TT.FEXECAMOUNT,0)", topFormCreditTable, srcformId, recalSessionKey);
                        // Subtracts the same summed executed amounts that the `IsCheck` branch
                        // adds, without changing FCREDITTARGETFORMID.
                        iRet = DBUtils.Execute(ctx, strSQL);
                        // 取消回冲且审核生成到账使用记录，那么最后使用中间表生成应收单信控使用记录
                        strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN T1.FEXECCREDITAMOUNT ELSE 0-T1.FEXECCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT FBILLID,FARCHIVEENTRYID,FORIENT,FCURRENCYID,SUM(FEXECCREDITAMOUNT) AS FEXECCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE 
WHERE FBILLFORMID = '{1}' AND FSESSIONID = '{3}' 
GROUP BY FBILLID,FARCHIVEENTRYID,FORIENT,FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                        "ARBILLMATCH", srcformId, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                        recalSessionKey);
                        // The usage sign is the reverse of the `IsCheck` branch: a '+' executed
                        // 300 is written as +300.
                        iRet = DBUtils.Execute(ctx, strSQL);
                    }
                }

                // After every upstream form is processed, the AR-level credit rows and usage are
                // updated once for the whole session.
                if (IsCheck)
                {
                    // 更新到账明细
                    strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN T1.FBILLCREDITAMOUNT ELSE 0-T1.FBILLCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID,SUM(T1.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE T1
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
WHERE T1.FSESSIONID = '{3}' AND T1.FBILLFORMID = '{1}'
GROUP BY T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                        "ARBILLMATCH", billFormIdAR, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                        recalSessionKey);
                    // ARBILLMATCH usage for the receivables' non-blank-FSOURCETYPE entries. The
                    // bill credit is summed per bill, archive entry, orientation and currency, and
                    // '+' keeps its sign.
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // Clears the AR credit rows of this session's non-blank-FSOURCETYPE entries,
                    // so the insert below rebuilds them from the session sums.
                    strSQL = string.Format(@"DELETE T_AR_RECEIVABLEENTRY_CRE 
WHERE FENTRYID IN (SELECT T1.FENTRYID FROM T_CRE_BILLENTRY_CRE T1
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
WHERE T1.FSESSIONID = '{0}' AND T1.FBILLFORMID='{1}' ) ", recalSessionKey, billFormIdAR);
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // The NOT IN test keeps an entry from being inserted twice. Because of the
                    // delete just above, every entry cleared there is reinserted with summed
                    // source credit, bill credit and quantity.
                    strSQL = string.Format(@"INSERT INTO T_AR_RECEIVABLEENTRY_CRE(FENTRYID,FARCHIVEENTRYID,FSRCCREDITAMOUNT,FBILLCREDITAMOUNT,FBASEUNITQTY,FORIENT,FCURRENCYID)
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,SUM(T1.FSRCCREDITAMOUNT) AS FSRCCREDITAMOUNT,SUM(T1.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT,SUM(T1.FBASEUNITQTY) AS FBASEUNITQTY,T1.FORIENT,T1.FCURRENCYID
FROM T_CRE_BILLENTRY_CRE T1 
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
WHERE T1.FSESSIONID = '{0}' AND T1.FBILLFORMID='{1}' AND T1.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_RECEIVABLEENTRY_CRE)
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID ",
                        recalSessionKey, billFormIdAR);
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // Blank-FSOURCETYPE entries are not rebuilt. Their summed source credit is
                    // added to existing AR credit rows only, and entries without a row get none.
                    strSQL = string.Format(@"MERGE INTO T_AR_RECEIVABLEENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,SUM(T1.FSRCCREDITAMOUNT) AS FSRCCREDITAMOUNT
FROM T_CRE_BILLENTRY_CRE T1 
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') = ' ' 
WHERE T1.FSESSIONID = '{0}' AND T1.FBILLFORMID='{1}'  
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = ISNULL(LT.FSRCCREDITAMOUNT,0) + ISNULL(TT.FSRCCREDITAMOUNT,0)",
                        recalSessionKey, billFormIdAR);
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // 回冲时，增加占用信控
                    strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN 0-T1.FBILLCREDITAMOUNT ELSE T1.FBILLCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT DISTINCT T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID,TMATCH.FCURWRITTENOFFAMOUNTFOR AS FBILLCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE T1
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
JOIN (SELECT FSOURCEFROMID,FSRCBILLID,SUM(FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR  
    FROM T_AR_RECMACTHLOGENTRY 
    WHERE FSOURCEFROMID = '{1}' AND FSRCBILLID IN (SELECT B.FID FROM T_CRE_BILLENTRY_CRE A
                    JOIN T_AR_RECEIVABLEENTRY B ON  A.FENTRYID = B.FENTRYID AND ISNULL(B.FSOURCETYPE,' ') <> ' ' 
                    WHERE A.FSESSIONID = '{3}')
    GROUP BY FSOURCEFROMID,FSRCBILLID) TMATCH ON T2.FID = TMATCH.FSRCBILLID
WHERE T1.FSESSIONID = '{3}' AND T1.FBILLFORMID = '{1}'
) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                    "WRITEOFF-1", billFormIdAR, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                    recalSessionKey);
                    // WRITEOFF-1 usage for each receivable with non-blank-FSOURCETYPE entries. The
                    // amount is the bill's summed FCURWRITTENOFFAMOUNTFOR from
                    // T_AR_RECMACTHLOGENTRY with the AR receivable as source. DISTINCT collapses
                    // the per-entry copies of that sum, and '+' negates it, so a 400 write-off
                    // becomes -400.
                    iRet = DBUtils.Execute(ctx, strSQL);
                }
                else
                {
                    // 取消回冲时，更新到账明细
                    strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN 0-T1.FBILLCREDITAMOUNT ELSE T1.FBILLCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID,SUM(T1.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE T1
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
WHERE T1.FBILLFORMID = '{1}' AND T1.FSESSIONID = '{3}' 
GROUP BY T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                        "ARBILLMATCH", billFormIdAR, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                        recalSessionKey);
                    // This mirrors the `IsCheck` ARBILLMATCH usage with the sign reversed: a '+'
                    // bill credit of 500 is written as -500.
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // 更新应收单生成信用分析单据
                    strSQL = string.Format(@"MERGE INTO T_AR_RECEIVABLEENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,SUM(T1.FSRCCREDITAMOUNT) AS FSRCCREDITAMOUNT,
    SUM(T1.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT,
    SUM(T1.FBASEUNITQTY) AS FBASEUNITQTY
FROM T_CRE_BILLENTRY_CRE T1 
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
WHERE T1.FBILLFORMID='{0}' AND T1.FSESSIONID = '{1}'
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = ISNULL(LT.FSRCCREDITAMOUNT,0) - ISNULL(TT.FSRCCREDITAMOUNT,0),
                            LT.FBILLCREDITAMOUNT = ISNULL(LT.FBILLCREDITAMOUNT,0) - ISNULL(TT.FBILLCREDITAMOUNT,0),
                            LT.FBASEUNITQTY = ISNULL(LT.FBASEUNITQTY,0) - ISNULL(TT.FBASEUNITQTY,0)",
                        billFormIdAR, recalSessionKey);
                    // Subtracts the session's summed source credit, bill credit and quantity from
                    // the AR credit rows of non-blank-FSOURCETYPE entries.
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // 手工红冲处理
                    strSQL = string.Format(@"MERGE INTO T_AR_RECEIVABLEENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,SUM(T1.FSRCCREDITAMOUNT) AS FSRCCREDITAMOUNT,
    SUM(T1.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT,
    SUM(T1.FBASEUNITQTY) AS FBASEUNITQTY
FROM T_CRE_BILLENTRY_CRE T1 
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') = ' ' 
WHERE T1.FBILLFORMID='{0}' AND T1.FSESSIONID = '{1}'
GROUP BY T1.FENTRYID,T1.FARCHIVEENTRYID
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = ISNULL(LT.FSRCCREDITAMOUNT,0) - ISNULL(TT.FSRCCREDITAMOUNT,0) ", billFormIdAR, recalSessionKey);
                    // For blank-FSOURCETYPE entries, only source credit is reduced, matching the
                    // `IsCheck` path, which only adds source credit for them.
                    iRet = DBUtils.Execute(ctx, strSQL);


                    strSQL = string.Format(@"DELETE T_AR_RECEIVABLEENTRY_CRE 
WHERE FENTRYID IN (SELECT FENTRYID FROM T_CRE_BILLENTRY_CRE WHERE FBILLFORMID='{0}' AND FSESSIONID = '{1}')
    AND FBILLCREDITAMOUNT = 0 AND FBASEUNITQTY = 0 ", billFormIdAR, recalSessionKey);
                    // Removes AR credit rows for this session's entries once bill credit and
                    // quantity both reach 0. For example, 500 and 5 units minus 500 and 5 leave 0
                    // and 0, so the row is deleted.
                    iRet = DBUtils.Execute(ctx, strSQL);

                    // 取消回冲时，释放核销占用的信控
                    strSQL = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,CASE WHEN T1.FORIENT='+' THEN T1.FBILLCREDITAMOUNT ELSE 0-T1.FBILLCREDITAMOUNT END,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{0}','{1}',T1.FBILLID,{2}
FROM (SELECT DISTINCT T1.FBILLID,T1.FARCHIVEENTRYID,T1.FORIENT,T1.FCURRENCYID,TMATCH.FCURWRITTENOFFAMOUNTFOR AS FBILLCREDITAMOUNT  
FROM T_CRE_BILLENTRY_CRE T1
JOIN T_AR_RECEIVABLEENTRY T2 ON  T1.FENTRYID = T2.FENTRYID AND ISNULL(T2.FSOURCETYPE,' ') <> ' ' 
JOIN (SELECT FSOURCEFROMID,FSRCBILLID,SUM(FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR  
    FROM T_AR_RECMACTHLOGENTRY 
    WHERE FSOURCEFROMID = '{1}' AND FSRCBILLID IN (SELECT B.FID FROM T_CRE_BILLENTRY_CRE A
                    JOIN T_AR_RECEIVABLEENTRY B ON  A.FENTRYID = B.FENTRYID AND ISNULL(B.FSOURCETYPE,' ') <> ' ' 
                    WHERE A.FSESSIONID = '{3}')
    GROUP BY FSOURCEFROMID,FSRCBILLID) TMATCH ON T2.FID = TMATCH.FSRCBILLID
WHERE T1.FSESSIONID = '{3}' AND T1.FBILLFORMID = '{1}'
) T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID",
                    "UNWRITEOFF-1", billFormIdAR, DateTimeFormatUtils.ToKSQlFormat(systemDateTime),
                    recalSessionKey);
                    // UNWRITEOFF-1 usage mirrors WRITEOFF-1 with the opposite sign, so a '+'
                    // write-off of 400 is written as +400.
                    iRet = DBUtils.Execute(ctx, strSQL);
                }

                // All five session temp tables are dropped once both branches have finished.
                DBUtils.DropSessionTemplateTable(ctx, sessinTempTable);
                DBUtils.DropSessionTemplateTable(ctx, strCreateSessinTable);
                DBUtils.DropSessionTemplateTable(ctx, createArchiveTempTable);
                DBUtils.DropSessionTemplateTable(ctx, createBillDataTempTable);
                DBUtils.DropSessionTemplateTable(ctx, createMidBillDataTempTable);
            }

            #endregion 重算


            // Reaching the end means every statement ran, and success is returned without
            // inspecting the affected-row counts.
            return operationResult;
        }
        #endregion 应收账款匹配日志-根据蓝字发票生成红字发票、手工红冲、删除红冲单到账
        #endregion 更新信用数据
    }
}
