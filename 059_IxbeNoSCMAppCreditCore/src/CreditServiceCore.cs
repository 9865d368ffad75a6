/*
 * This part of CreditService finds, from a bill's form metadata, which entry entity, link
 * writeback table and writeback field it uses for credit, and records how write-offs change
 * customer credit usage. The three private helpers read the form's LinkSet and return an empty
 * string when nothing fits. The public method copies write-off log amounts into a session temp
 * table and adds allocation rows. It then totals signed amounts per credit archive entry into a
 * second temp table. Finally it inserts those totals into T_CRE_CREDITUSEDETAIL and drops both
 * temp tables inside one SessionScope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Contracts.Report;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务
    /// </summary>
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 取单据表体行标识
        /// </summary>
        /// <param name="meta">单据元数据</param>
        /// <param name="srcformId">源单formId</param>
        /// <param name="creditsettings">单据的查询信用额度的表体结构</param>
        /// <returns>台账表体标识</returns>
        private string GetEntryEntityKey(FormMetadata meta, string srcformId, List<CreditSetting> creditsettings)
        {
            // Stays empty when neither the credit settings nor the link set give a key.
            string entytyKey = "";
            //1.按超额设置档判断
            var entitysetting = creditsettings.Find(p => p.BillFormId == srcformId);
            // A CreditSetting registered for the source form wins over the link metadata;
            // List.Find returns null when no setting matches, and that null falls through to the
            // link check.
            if (!ObjectUtils.IsNullOrEmpty(entitysetting))
            {
                entytyKey = entitysetting.EntryEntityKey;
            }
            else if (!ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) && meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
            {
                //2.按关联关系判断
                entytyKey = meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;//只取第一个
            }
            return entytyKey;
        }
        /// <summary>
        /// 取单据表体的对应回写在台账上的回写表
        /// </summary>
        /// <returns>台账回写表</returns>
        private string GetSourceLkTableName(FormMetadata meta, string entityKey)
        {
            string lkTableName = "";
            if (ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) || meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return lkTableName;
            }
            foreach (LinkEntity link in meta.BusinessInfo.GetForm().LinkSet.LinkEntitys)
            {
                // The match is case-insensitive and also needs writeback field keys, so a link for
                // the right entity with no writeback fields is skipped.
                if (StringUtils.EqualsIgnoreCase(link.ParentEntityKey, entityKey) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(link.WriteBackFieldKeys))
                {
                    lkTableName = link.TableName;
                    break;
                }
            }
            // Empty when no link matches; otherwise the table of the first matching link.
            return lkTableName;
        }
        /// <summary>
        /// 取台账回写表的取回写信用额度的回写字段标识
        /// </summary>
        /// <returns>字段标识</returns>
        private string GetCreditWBFieldKey(BusinessInfo info)
        {
            if (ObjectUtils.IsNullOrEmpty(info.GetForm().LinkSet) || info.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return "";
            }
            // Only the first link entity is consulted, even when the form defines several.
            List<string> WritebackKeys = info.GetForm().LinkSet.LinkEntitys[0].WriteBackFieldKeys;
            if (WritebackKeys.Count == 0)
            {
                return "";
            }
            foreach (string key in WritebackKeys)
            {
                // The test is case-sensitive. For example, keys ["FAmount","FSalAmount"] return
                // "FSalAmount", and ["FAmount","FQty"] fall back to "FAmount".
                if (key.IndexOf("Sal") >= 0)/*任何台账报表均必须有销售相关字段*/
                {
                    return key;
                }
            }
            return WritebackKeys[0];
        }
        //重算调账后超额情况:这里涉及审核,需要释放占用额度,取消超额偿还;重审,需要重新检查信额
        public void ActualUpdateMatchCreditByEntry(Context ctx, string objectType, List<long> LogIds, string SubsysId, bool IsCheck)
        {
            // The session scope holds the session temp tables created and dropped below.
            using (new SessionScope())
            {
                //建临时表
                string tmptableNameForWriteBack = CreditUtils.CreateTempWriteTable(ctx);
                string tmpSumTableName = CreditUtils.CreateTempSumWriteTable(ctx);
                List<string> multiSql = new List<string>();
                //将核销日志中的核销额插入到临时表中
                string logEntryTable = StringUtils.EqualsIgnoreCase(SubsysId, "AR") ? "T_AR_RECMACTHLOGENTRY" : "T_AP_PAYMATCHLOGENTRY";
                // An empty LogIds list reaches LogIds[0] further down, which throws.
                int rowcount = LogIds.Count();
                // The ids go in as one table parameter, and the hint tells the optimizer how many
                // rows to expect.
                string sqlList = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", rowcount.ToString());
                // Log rows are summed per source bill with type '0'. Receive and refund bills that
                // are not in status 'C' but already have a usage or backup usage record are left
                // out.
                string sql = $@"INSERT INTO {tmptableNameForWriteBack} (FTYPE,FSOURCEFROMID,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR)
SELECT '0' AS FTYPE,T1.FSOURCEFROMID,T1.FSRCBILLID,sum(T1.FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR
FROM {logEntryTable} T1
INNER JOIN {sqlList} TD ON T1.FID = TD.FID
WHERE  T1.FID not in (
    select t1.fid from {logEntryTable} t1
    join t_ar_Receivebill t2 on t1.fsrcbillid = t2.fid
    where  t1.fsourcefromid= 'AR_RECEIVEBILL' and t2.fdocumentstatus <> 'C' 
        AND (EXISTS (SELECT 1 FROM T_CRE_CREDITUSEDETAIL T WHERE T.FFORMID='AR_RECEIVEBILL' AND T.FBILLID = t2.FID )
                OR
             EXISTS (SELECT 1 FROM T_CRE_USEDETAILBAK T WHERE T.FFORMID='AR_RECEIVEBILL' AND T.FBILLID = t2.FID )
            )
    union all
    select t1.fid from {logEntryTable} t1
    join T_AR_REFUNDBILL t2 on t1.fsrcbillid = t2.fid
    where  t1.fsourcefromid= 'AR_REFUNDBILL' and t2.fdocumentstatus <> 'C'
        AND (EXISTS (SELECT 1 FROM T_CRE_CREDITUSEDETAIL T WHERE T.FFORMID='AR_REFUNDBILL' AND T.FBILLID = t2.FID )
                OR
             EXISTS (SELECT 1 FROM T_CRE_USEDETAILBAK T WHERE T.FFORMID='AR_REFUNDBILL' AND T.FBILLID = t2.FID )
            )
    )   
GROUP BY T1.FSOURCEFROMID,T1.FSRCBILLID 
";
                SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, LogIds.ToArray());
                DBUtils.Execute(ctx, sql, param);

                //将存在分配行的情况更新进去
                Dictionary<string, List<CREPartionRow>> allocatrows = GetAllocationRow(ctx, tmptableNameForWriteBack);
                // Allocation rows are looked up from the bills just loaded and written back into
                // the same temp table.
                WriteAllocationRowToTable(ctx, allocatrows, tmptableNameForWriteBack);
                //将占用额度的记录按客户归档，产生临时表2
                string operator_str = IsCheck ? "+" : "-";
                // objectType goes into the SQL as a literal, so quotes are doubled, and null
                // becomes an empty string.
                string safeObjectType = (objectType ?? string.Empty).Replace("'", "''");
                // Only temp rows typed '1' that match a credit entry row with a non-zero bill
                // credit amount are summed. Receivable and refund amounts are negated and
                // receive-bill amounts keep their sign; for example, a receivable write-off of 100
                // gives -100.
                sql = $@"INSERT INTO {tmpSumTableName}(FORGID,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FWRITTENOFFAMOUNT)
SELECT FORGID,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,SUM(FWRITTENOFFAMOUNT) AS FWRITTENOFFAMOUNT
FROM (
SELECT t1.FSRCBILLID,t3.FENTRYID AS FARCHIVEENTRYID,t4.FCUSTOMERID,t4.FDEPTID,t4.FORGID,t4.FOBJECTTYPE,t3.FOBJECTID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {tmptableNameForWriteBack} t1
join T_AR_RECEIVABLEENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
join T_CRE_CUSTARCHIVESENTRY t3 on t2.FARCHIVEENTRYID = t3.FENTRYID
join T_CRE_CUSTARCHIVES t4 on t3.FID=t4.FID and t4.FOBJECTTYPE='{safeObjectType}'
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_receivable' AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT t1.FSRCBILLID,t3.FENTRYID AS FARCHIVEENTRYID,t4.FCUSTOMERID,t4.FDEPTID,t4.FORGID,t4.FOBJECTTYPE,t3.FOBJECTID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {tmptableNameForWriteBack} t1
join T_AR_RECEIVEENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
join T_CRE_CUSTARCHIVESENTRY t3 on t2.FARCHIVEENTRYID = t3.FENTRYID
join T_CRE_CUSTARCHIVES t4 on t3.FID=t4.FID and t4.FOBJECTTYPE='{safeObjectType}'
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_RECEIVEBILL'  AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT t1.FSRCBILLID,t3.FENTRYID AS FARCHIVEENTRYID,t4.FCUSTOMERID,t4.FDEPTID,t4.FORGID,t4.FOBJECTTYPE,t3.FOBJECTID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {tmptableNameForWriteBack} t1
join T_AR_REFUNDENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
join T_CRE_CUSTARCHIVESENTRY t3 on t2.FARCHIVEENTRYID = t3.FENTRYID
join T_CRE_CUSTARCHIVES t4 on t3.FID=t4.FID and t4.FOBJECTTYPE='{safeObjectType}'
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_REFUNDBILL'  AND t2.FBILLCREDITAMOUNT <> 0
) t
GROUP BY FORGID,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID";
                multiSql.Add(sql);
                DBUtils.ExecuteBatch(ctx, multiSql, 100);
                // Clearing the list keeps the next batch from running the summary insert a second
                // time.
                multiSql.Clear();

                //将该条信息插入到使用额度历史表(审核为写入,反审核为清除)
                long logid = LogIds[0];

                ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
                // The timestamp comes from the system time service, not the local clock, and is
                // written as a KSQL date literal.
                DateTime now = timeService.GetSystemDateTime(ctx);

                // With IsCheck the stored amount is 0+total, otherwise 0-total. The -100
                // receivable total above is stored as -100 on check and as +100 otherwise. Each
                // row has type 'WRITEOFF', a blank form id and the first log id as its bill id.
                // The control scope and department come from the archive header.
                sql = $@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FCUSTOMERID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),T1.FORGID,T1.FCUSTOMERID,T1.FOBJECTTYPE,T1.FOBJECTID,T1.FCURRENCYID,0{operator_str}FWRITTENOFFAMOUNT,TH.FCTRLSCOPE,FARCHIVEENTRYID,TH.FDEPTID,'WRITEOFF',' ',{logid.ToString()} ,{DateTimeFormatUtils.ToKSQlFormat(now)}
FROM {tmpSumTableName} T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID";
                multiSql.Add(sql);
                DBUtils.ExecuteBatch(ctx, multiSql, 100);

                //清临时表
                DBUtils.DropSessionTemplateTable(ctx, tmptableNameForWriteBack);
                // Both temp tables are dropped only after the usage rows are written.
                DBUtils.DropSessionTemplateTable(ctx, tmpSumTableName);
            }
        }
    }
}
