/*
 * Handles credit-management work on bill credit amounts: it converts archive amounts into a target
 * currency inside a temp table, follows a bill row's upstream or downstream form chain until a
 * credit detail table holds records for its archive entry, and recalculates the credit a given set
 * of bills occupies. The recalculation creates session temp tables, clears archive usage, rebuilds
 * the bill's credit detail rows, updates source amounts and logs occupation rows, then drops the
 * temp tables. Helpers such as InsertCreditBillDetail and UpdateCreditUseDetail only append SQL to
 * a shared sqlArray list; nothing reaches the database until ExecuteSqlArray is called on that
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.App;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务类
    /// </summary>
    public partial class CreditService:ICreditService
    {
        /// <summary>
        /// 转换币别金额
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="creditARTmpTable">信用档案体临时表</param>
        private void TransferCurrencyAmount(Context ctx, String creditARTmpTable)
        {
            // Rows already in the target currency copy their amount unchanged, so the MERGE below
            // only has to handle rows whose two currencies differ.
            String sql = string.Format("UPDATE {0} AS T SET FDestAmountFor= FAmountFor WHERE FCurrencyId=FDestCurrencyId", creditARTmpTable);
            DBUtils.Execute(ctx, sql);

            // The two MERGE texts match except for the closing semicolon, which SQL Server
            // requires at the end of a MERGE statement.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // Looks up the rate through the organisation's rate type in V_CRE_NEWRATE for each
                // distinct archive entry and currency pair, then multiplies: FAmountFor 100 at
                // FEXCHANGERATE 6.5 gives FDestAmountFor 650. Rows with no matching rate are not
                // touched by the MERGE.
                sql = String.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (SELECT distinct T1.FARCHIVEENTRYID,T1.FCURRENCYID,T1.FDESTCURRENCYID,
                T3.FEXCHANGERATE
        FROM {0} T1
        JOIN V_ORG_ORGRATETYPE T2 ON T1.FORGID = T2.FORGID
        JOIN V_CRE_NEWRATE T3 ON T2.FRATETYPEID=T3.FRATETYPEID AND T1.FCURRENCYID=T3.FCYFORID AND T1.FDESTCURRENCYID=T3.FCYTOID
        WHERE T1.FCURRENCYID<>T1.FDESTCURRENCYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID
				AND LT.FCURRENCYID=TT.FCURRENCYID 
				AND LT.FDESTCURRENCYID=TT.FDESTCURRENCYID)
WHEN MATCHED THEN UPDATE SET LT.FDESTAMOUNTFOR = LT.FAMOUNTFOR*TT.FEXCHANGERATE;", creditARTmpTable);
            }
            else
            {
                // The same MERGE without the trailing semicolon, used for every database type
                // other than SQL Server.
                sql = String.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (SELECT distinct T1.FARCHIVEENTRYID,T1.FCURRENCYID,T1.FDESTCURRENCYID,
                T3.FEXCHANGERATE
        FROM {0} T1
        JOIN V_ORG_ORGRATETYPE T2 ON T1.FORGID = T2.FORGID
        JOIN V_CRE_NEWRATE T3 ON T2.FRATETYPEID=T3.FRATETYPEID AND T1.FCURRENCYID=T3.FCYFORID AND T1.FDESTCURRENCYID=T3.FCYTOID
        WHERE T1.FCURRENCYID<>T1.FDESTCURRENCYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID
				AND LT.FCURRENCYID=TT.FCURRENCYID 
				AND LT.FDESTCURRENCYID=TT.FDESTCURRENCYID)
WHEN MATCHED THEN UPDATE SET LT.FDESTAMOUNTFOR = LT.FAMOUNTFOR*TT.FEXCHANGERATE", creditARTmpTable);
            }
            DBUtils.Execute(ctx, sql);

            // ExecuteScalar returns 1 if any row still has no target amount, and the default 0 if
            // none does.
            sql = string.Format("SELECT 1 FROM {0} WHERE FDestAmountFor is null", creditARTmpTable);
            int count = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            if (count > 0)
            {
                // Reads the source and target currency numbers of each unconverted row so the
                // error can name the missing rate pairs.
                sql = string.Format(@"SELECT t2.FNUMBER,t3.FNUMBER from {0} t1
join t_BD_Currency t2 on t1.FCurrencyId = t2.FCURRENCYID 
join t_BD_Currency t3 on t1.FDestCurrencyId = t3.FCURRENCYID 
WHERE t1.FDestAmountFor is null", creditARTmpTable);
                StringBuilder errCurrency = new StringBuilder();
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
                {
                    while (dr.Read())
                    {
                        // One bracketed pair is appended per unconverted row, so a pair shared by
                        // several rows appears more than once.
                        errCurrency.Append(string.Format(ResManager.LoadKDString("【{0}-{1}】", "004001030001663", SubSystemType.SCM), dr.GetString(0), dr.GetString(1)));
                    }
                }
                // Throws, so the caller stops whenever any amount could not be converted.
                throw new Kingdee.BOS.KDBusinessException("", string.Format(ResManager.LoadKDString("汇率体系缺少{0}的汇率算换，请检查汇率体系数据", "004001030001666", SubSystemType.SCM), errCurrency.ToString()));
            }
        }

        #region 统一从档案拿金额

        /// <summary>
        /// 获取最后一次变异记录的单据金额信息,sessionId不能重复
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackRow">下游单据体一行数据</param>
        /// <param name="srcType"></param>
        /// <returns></returns>
        public CreditTrackRow GetLastestCreditDetailData(Context ctx, DynamicObject trackRow, string srcType)
        {
            // An empty source chain ends the upstream walk, and the method returns null.
            if (String.IsNullOrWhiteSpace(srcType))
            {
                return null;
            }
            // srcType is a "|"-separated chain of form ids, and only its last element is used,
            // e.g. "A|B|C" resolves to "C".
            var lstSrcType = srcType.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            var sourceFormId = lstSrcType[lstSrcType.Length - 1];

            //信用明细表单字段名称设定           
            BillCreditSet items = GetBillTrackSet(ctx, sourceFormId.Trim());
            // A form with no credit track setting ends the walk with null.
            if (ObjectUtils.IsNullOrEmpty(items))
            {
                return null;
            }

            string billCreditDetailTable = items.CreCreditDetailTable;

            // Price, base quantity and archive entry id are read from the same trackRow on every
            // level, but through the key names of the form being tried.
            decimal goodPrice = Convert.ToDecimal(trackRow[items.PriceKey]);
            decimal baseUnitQty = Convert.ToDecimal(trackRow["FBASEUNITQTY"]);
            long entryId = Convert.ToInt64(trackRow[items.EntryIdKey]);//档案体ID

            var creditArchivesEntryIds = new List<long>();
            creditArchivesEntryIds.Add(entryId);
            DynamicObjectCollection detailData = GetBillCreditDetail(ctx, billCreditDetailTable, creditArchivesEntryIds);
            // On a hit, the returned row carries that form's key names and detail table, so later
            // steps know which table supplied the data.
            if (detailData != null && detailData.Count > 0)
            {
                return new CreditTrackRow
                {
                    EntryId = entryId,
                    BaseUnitQty = baseUnitQty,
                    Price = goodPrice,
                    DetailRowData = detailData.ToList(),
                    BillFormId = items.BillFormId,
                    CreCreditDetailTable = items.CreCreditDetailTable,
                    EntryIdKey = items.EntryIdKey,
                    IsPushedKey = items.IsPushedKey,
                    SrcTypeKey = items.SrcTypeKey,
                    PriceKey = items.PriceKey
                };
            }
            else
            {
                // On a miss, the row's own source-type field becomes the next chain, and the
                // method recurses one level up with the same trackRow.
                var fathersrcType = Convert.ToString(trackRow[items.SrcTypeKey]);
                return GetLastestCreditDetailData(ctx, trackRow, fathersrcType);
            }
        }

        /// <summary>
        /// 批量取数（明细表中变异记录存在则取变异记录，否则取信用档案）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lsttrackRow">上层单据行</param>
        /// <param name="srcType">上层单据类型链接</param>
        /// <param name="dctlastData">解析结果</param>
        /// <param name="billformId">当前单据标识</param>
        public void GetBatchLastestCreditDetailData(Context ctx, string entryIdKey, List<DynamicObject> lsttrackRow, string srcType,
            Dictionary<string, CreditTrackRow> dctlastData, string billformId)
        {
            // Each recursion level receives a sub-chain; an empty one means this group of rows has
            // no further source to try.
            if (String.IsNullOrWhiteSpace(srcType))
            {
                return;
            }
            var lstSrcType = srcType.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            var sourceFormId = lstSrcType[lstSrcType.Length - 1];

            // Stops when the chain leads back to the current bill form, so the walk never reads
            // the current bill's own detail rows.
            if (StringUtils.EqualsIgnoreCase(billformId, sourceFormId))
            {
                return;
            }

            //信用明细表单字段名称设定           
            BillCreditSet items = GetBillTrackSet(ctx, sourceFormId.Trim());

            if (ObjectUtils.IsNullOrEmpty(items))
            {
                return;
            }
            string billCreditDetailTable = items.CreCreditDetailTable;

            // Collects every row's archive entry id so that one GetBillCreditDetail query serves
            // the whole batch.
            var creditArchivesEntryIds = new List<long>();
            foreach (var tmpTrackRow in lsttrackRow)
            {
                long tmpEntryId = Convert.ToInt64(tmpTrackRow[items.EntryIdKey]);//档案体ID
                creditArchivesEntryIds.Add(tmpEntryId);
            }
            DynamicObjectCollection detailData = GetBillCreditDetail(ctx, billCreditDetailTable, creditArchivesEntryIds);

            // Rows with no detail at this level are grouped by their own upstream chain, so each
            // distinct chain costs one recursive call.
            Dictionary<string, List<DynamicObject>> dicDontRead = new Dictionary<string, List<DynamicObject>>();
            foreach (var tmpTrackRow in lsttrackRow)
            {
                //获取需要查找的遍历明细
                long key = Convert.ToInt64(tmpTrackRow[entryIdKey]);
                string fId = Convert.ToString(tmpTrackRow["FID"]);
                decimal goodPrice = Convert.ToDecimal(tmpTrackRow[items.PriceKey]);
                decimal baseUnitQty = Convert.ToDecimal(tmpTrackRow["FBASEUNITQTY"]);
                long entryId = Convert.ToInt64(tmpTrackRow[items.EntryIdKey]);//档案体ID

                // Filters the batch query down to the detail rows of this row's archive entry.
                List<DynamicObject> detailsdata = detailData.Where(p => Convert.ToInt64(p["FENTRYID"]) == entryId).ToList();
                if (detailsdata != null && detailsdata.Count > 0)
                {
                    //构建当前单据追踪对象 （取到数据）
                    var creditTraceUnit = new CreditTrackRow
                    {
                        EntryId = entryId,
                        BaseUnitQty = baseUnitQty,
                        Price = goodPrice,
                        DetailRowData = detailsdata,
                        BillFormId = items.BillFormId,
                        CreCreditDetailTable = items.CreCreditDetailTable,
                        EntryIdKey = items.EntryIdKey,
                        IsPushedKey = items.IsPushedKey,
                        SrcTypeKey = items.SrcTypeKey,
                        PriceKey = items.PriceKey
                    };

                    //本层分录ID+FormId
                    string entryPkKey = string.Format("{0}|{1}", key, fId);
                    // An existing entry under the same key is replaced, so the last result written
                    // for a key wins.
                    if (dctlastData.ContainsKey(entryPkKey))
                    {
                        dctlastData.Remove(entryPkKey);
                    }
                    dctlastData.Add(entryPkKey, creditTraceUnit);
                }
                else
                {
                    // An empty source-type value is grouped as well, and its recursive call
                    // returns at once.
                    var fathersrcType = Convert.ToString(tmpTrackRow[items.SrcTypeKey]);
                    if (dicDontRead.ContainsKey(fathersrcType))
                    {
                        List<DynamicObject> dicvalue = dicDontRead[fathersrcType];
                        dicvalue.Add(tmpTrackRow);
                    }
                    else
                    {
                        List<DynamicObject> readTryvalue = new List<DynamicObject>();
                        readTryvalue.Add(tmpTrackRow);
                        dicDontRead.Add(fathersrcType, readTryvalue);
                    }
                }
            }

            //递归  填充源头
            if (dicDontRead.Count > 0)
            {
                foreach (var tmpkey in dicDontRead.Keys)
                {
                    List<DynamicObject> readTry = dicDontRead[tmpkey];
                    GetBatchLastestCreditDetailData(ctx, entryIdKey, readTry, tmpkey, dctlastData, billformId);
                }
            }

        }

        /// <summary>
        /// 获取下一次变异记录的单据金额信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trackRow"></param>
        /// <param name="nextFormId"></param>
        /// <returns></returns>
        public CreditTrackRow GetNextCreditDetailData(Context ctx, DynamicObject trackRow, string nextFormId)
        {
            // nextFormId is used as one form id, not split on "|" as the upstream methods do.
            if (String.IsNullOrWhiteSpace(nextFormId))
            {
                return null;
            }
            // items is null-checked here, as in the upstream walk.
            BillCreditSet items = GetBillTrackSet(ctx, nextFormId);
            if (ObjectUtils.IsNullOrEmpty(items))
            {
                return null;
            }

            string billCreditDetailTable = items.CreCreditDetailTable;
            // Price, quantity and entry id are read through the next form's key names from the
            // unchanged trackRow.
            decimal goodPrice = Convert.ToDecimal(trackRow[items.PriceKey]);
            decimal baseUnitQty = Convert.ToDecimal(trackRow["FBASEUNITQTY"]);
            long entryId = Convert.ToInt64(trackRow[items.EntryIdKey]);//档案体ID

            var creditArchivesEntryIds = new List<long>();
            creditArchivesEntryIds.Add(entryId);

            DynamicObjectCollection detailData = GetBillCreditDetail(ctx, billCreditDetailTable, creditArchivesEntryIds);
            if (detailData != null && detailData.Count > 0)
            {
                return new CreditTrackRow
                {
                    EntryId = entryId,
                    BaseUnitQty = baseUnitQty,
                    Price = goodPrice,
                    DetailRowData = detailData.ToList(),
                    BillFormId = items.BillFormId,
                    CreCreditDetailTable = items.CreCreditDetailTable,
                    EntryIdKey = items.EntryIdKey,
                    IsPushedKey = items.IsPushedKey,
                    SrcTypeKey = items.SrcTypeKey,
                    PriceKey = items.PriceKey
                };
            }
            else
            {
                // Moves downstream by treating the row's IsPushedKey field value as the next form
                // id, and recurses until a detail table has data or the value or its setting is
                // missing.
                var fathersrcType = Convert.ToString(trackRow[items.IsPushedKey]);
                return GetNextCreditDetailData(ctx, trackRow, fathersrcType);
            }
        }

        #endregion 统一从档案拿金额

        #region 执行本地化信用重算（不基于档案，单据占用金额）

        /// <summary>
        /// 根据已有信用记录，计算单据对应信用档案余额（特殊场景：导入、重算、信用卡？单据做完核销）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="pkIds">单据内码</param>
        /// <param name="isDelete">是否删除</param>
        public void UpdateBillCreditAmount(Context ctx, string formId, List<long> pkIds, bool isDelete)
        {
            // The joined id list is used only in the process log.
            string pkIdStr = string.Join(",", pkIds);
            // The new session id tags the rows this run writes to the shared temp tables, and
            // later SQL filters on it.
            string sessionId = CreditUtils.GetNextGID(ctx);
            List<string> sqlArray = new List<string>();
            CreditService service = new CreditService();
            //信用参数
            CreditSystemParam sysParam = CreditUtils.LoadCreditSystemParamData(ctx);

            // When credit control is off, nothing is recalculated.
            if (!sysParam.StartCreditCtrl)
            {
                return;
            }

            //读取信用设置
            var settings = service.ReadCreditSetting(ctx);
            // Only the first setting for this form is used; a form without a setting is skipped.
            var setting = settings.Where(p => p.BillFormId == formId).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(setting))
            {
                return;
            }

            // Refuses to run while a full credit recalculation is in progress, so the two cannot
            // write archive usage at the same time.
            if (service.IsCreditReCal(ctx))
            {
                //系统正在进行信用重算，不允许执行当前操作
                throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
            }

            var stsLog = string.Format("UPDATEBILLCREDITAMOUNT：FORMID:{0} PKID:{1},ISDELETE:{2},SESSIONID:{3}", formId, pkIdStr, Convert.ToString(isDelete), sessionId);
            CreditUtils.WriteProcessLog(ctx, "UpdateBillCreditAmount", stsLog, "BILLUPDATE");

            using (SessionScope sc = new SessionScope())
            {
                //目标单据临时表
                string tempTable = CreditUtils.CreateCreditReCalBillDataTable(ctx);
                // When no bill rows are selected, only this first temp table exists, so it is the
                // only one dropped before returning.
                int count = BuildCreditBillDataSql(ctx, setting, formId, pkIds, sessionId, tempTable);
                if (count == 0)
                {
                    DBUtils.DropSessionTemplateTable(ctx, tempTable);
                    return;
                }

                //读取可重算的信用档案
                string reCalArchivesData = CreditUtils.CreateReCalArchiveTempTable(ctx);

                //明细表
                string reCalBillDataMaster = CreditUtils.CreateReCalBillDataTempTable(ctx);
                string reCalMidBillDataTemp = CreditUtils.CreateReCalMidBillDataTempTable(ctx);

                //读取可重算的信用档案
                GetCreditArchiveData(ctx, formId, reCalArchivesData, sysParam, sessionId, tempTable);

                //先清除档案的已用信用额度
                ClearCreTable(ctx, setting, sessionId, tempTable, ref sqlArray);
                ExecuteSqlArray(ctx, ref sqlArray);

                //正向：更新明细表数据，并更新源头的占用金额;
                if (!isDelete)
                {
                    GetCreditBillDetail(ctx, sysParam, reCalBillDataMaster, reCalMidBillDataTemp, reCalArchivesData,
                        formId, sessionId, tempTable);
                    // The detail rows are written first, because GetAndUpdateSrcDataSql reads the
                    // detail table they fill.
                    InsertCreditBillDetail(setting, reCalBillDataMaster, ref sqlArray);
                    ExecuteSqlArray(ctx, ref sqlArray);

                    //取数基于明细表的数据
                    GetAndUpdateSrcDataSql(ctx, formId, reCalBillDataMaster, setting, settings, sessionId, ref sqlArray);
                    ExecuteSqlArray(ctx, ref sqlArray);
                    // Occupation records are queued after the source update and run by the next
                    // ExecuteSqlArray.
                    UpdateCreditUseDetail(ctx, setting, sessionId, tempTable, ref sqlArray);
                    ExecuteSqlArray(ctx, ref sqlArray);
                }

                //正向：更新档案的已用信用额度
                ExecuteSqlArray(ctx, ref sqlArray);

                // All four session temp tables are dropped once the work above has finished.
                DBUtils.DropSessionTemplateTable(ctx, tempTable);
                DBUtils.DropSessionTemplateTable(ctx, reCalArchivesData);
                DBUtils.DropSessionTemplateTable(ctx, reCalBillDataMaster);
                DBUtils.DropSessionTemplateTable(ctx, reCalMidBillDataTemp);
            }

            // The end entry is logged under the session id, so it can be matched with the start
            // entry's SESSIONID text.
            var stsEnd = string.Format("FINISH UPDATEBILLCREDITAMOUNT：SESSIONID:{0}", sessionId);
            CreditUtils.WriteProcessLog(ctx, sessionId, stsEnd, "BILLUPDATE");
        }

        /// <summary>
        /// 记录信用占用明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="setting"></param>
        /// <param name="sessionId"></param>
        /// <param name="temprecalbilldatatable"></param>
        /// <param name="sqlArray"></param>
        private void UpdateCreditUseDetail(Context ctx, CreditSetting setting, string sessionId, string temprecalbilldatatable,
            ref List<string> sqlArray)
        {
            // One system timestamp is taken and shared by every row inserted.
            ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            DateTime datetime = timeService.GetSystemDateTime(ctx);
            // Inserts one OCCUPY row per organisation, object, currency, archive entry and bill,
            // joined only to this session's temp rows. FCREDITAMOUNT sums signed differences: with
            // FORIENT '+', bill 500 and source 300 give 200; any other orient gives -200.
            var updateDetailSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    '{0}',T2.FBILLFORMID,T2.FBILLID,SUM(CASE WHEN T1.FORIENT='+' THEN T1.FBILLCREDITAMOUNT - T1.FSRCCREDITAMOUNT ELSE T1.FSRCCREDITAMOUNT - T1.FBILLCREDITAMOUNT END) AS FDIFFAMOUNT,{1}
FROM {2} T1
JOIN {4} T2 ON T1.FENTRYID = T2.FENTRYID AND T2.FSESSIONID = '{3}'
join T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID 
GROUP BY TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,T2.FBILLFORMID,T2.FBILLID "
, "OCCUPY", DateTimeFormatUtils.ToKSQlFormat(datetime), setting.CreDetailTableName, sessionId, temprecalbilldatatable);
            // The statement is only queued; the caller executes it.
            sqlArray.Add(updateDetailSql);
        }

        /// <summary>
        /// 填充明细表格
        /// </summary>
        /// <param name="setting">单据参数（单据的信用设置）</param>
        /// <param name="billCreditDetailTableName">单据带档案临时表</param>
        /// <param name="sqlArray"></param>
        public void InsertCreditBillDetail(CreditSetting setting, string billCreditDetailTableName, ref List<string> sqlArray)
        {
            // The first builder is replaced at once, so only the second one is used.
            StringBuilder sb = new StringBuilder();

            sb = new StringBuilder();
            // Groups the temp rows by entry, archive entry, currency and orient, summing quantity
            // and amounts: two rows of 100 and 50 for one key become one row of 150. Execution and
            // close amounts start at 0, and both form id columns get a single space.
            sb.AppendLine(string.Format(@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FCURRENCYID,FORIENT,FBASEUNITQTY,FBILLCREDITAMOUNT,FSRCCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID)"
        , setting.CreDetailTableName));
            sb.AppendLine(@"SELECT FENTRYID,FARCHIVEENTRYID,FCURRENCYID,FORIENT,SUM(FBASEUNITQTY),SUM(FBILLCREDITAMOUNT),SUM(FSRCCREDITAMOUNT),0,0,' ',' '");
            sb.AppendLine(string.Format("FROM {0}", billCreditDetailTableName));
            sb.AppendLine("GROUP BY FENTRYID,FARCHIVEENTRYID,FCURRENCYID,FORIENT");
            // The insert is queued for the caller's next ExecuteSqlArray.
            sqlArray.Add(sb.ToString());
        }


        #endregion 执行本地化信用重算（不基于档案，单据占用金额）
    }
}
