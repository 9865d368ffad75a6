/*
 * Scheduled job that deletes stale rows from T_MFG_BUSINESSCONFLICT. It reads rows older than an
 * operation cutoff, groups them by creator, and asks the user manager which creators are online.
 * For online creators it keeps rows that are younger than a longer cutoff. The chosen row IDs are
 * then handled in batches of 50: each batch is loaded through the form metadata and written to the
 * system log, and only the IDs that were logged are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ProductModel;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 生产管理自动清除网控定时任务
    /// </summary>
    public class MFGClearNetworkCtrlShedule : IScheduleService
    {
        /// <summary>
        /// 自动清除点除了生产可用的网控服务
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            // iHour is the age limit for rows of online creators. iOperHour is the age a row must
            // exceed before it is considered at all.
            int iHour = 24;
            int iOperHour = 6;
            try
            {
                // Parameters are read as "hours,operHours", for example "48,8", and each value
                // below 2 is raised to 2. Any parse error, including a missing second value,
                // resets both values to 24 and 6, even if the first value parsed.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schedule.Parameters))
                {
                    string[] strParameter = schedule.Parameters.Split(',');
                    iHour = int.Parse(strParameter[0]);
                    iOperHour = int.Parse(strParameter[1]);

                    iHour = iHour < 2 ? 2 : iHour;
                    iOperHour = iOperHour < 2 ? 2 : iOperHour;
                }
            }
            catch
            {
                iHour = 24;
                iOperHour = 6;
            }
            DateTime dtNow = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // dtBefore6h holds now minus iOperHour and dtBefore24h holds now minus iHour, so they
            // mean six and 24 hours only with the defaults.
            DateTime dtBefore6h = dtNow.AddHours(-iOperHour);
            DateTime dtBefore24h = dtNow.AddHours(-iHour);

            #region 获取生产进行操作超过点操作时间且在线的记录
            string strOverTime = string.Format("SELECT FCREATORID, FID,FSTARTTIME FROM T_MFG_BUSINESSCONFLICT WHERE FSTARTTIME < @FTime ");
            Dictionary<long, List<Tuple<string, DateTime>>> dicUserOprCtrl = new Dictionary<long, List<Tuple<string, DateTime>>>();
            long lUserId = 0;
            // Only rows started before the operation cutoff are read. Each creator maps to its
            // list of (FID, FSTARTTIME) pairs.
            using (var reader = DBUtils.ExecuteReader(ctx, strOverTime, new List<SqlParam>() { new SqlParam("@FTime", KDDbType.DateTime, dtBefore6h) }))
            {
                while (reader.Read())
                {
                    lUserId = Convert.ToInt64(reader[0].ToString());
                    if (!dicUserOprCtrl.ContainsKey(lUserId))
                    {
                        dicUserOprCtrl[lUserId] = new List<Tuple<string, DateTime>>();
                    }
                    dicUserOprCtrl[lUserId].Add(new Tuple<string, DateTime>(reader[1].ToString(), DateTime.Parse(reader[2].ToString())));
                }
            }

            IUserMangerService usrManager = ServiceHelper.GetService<IUserMangerService>();
            HashSet<long> userIds = new HashSet<long>();
            List<long> lstPerson = dicUserOprCtrl.Keys.ToList();
            int iPersonIndex = 0;
            // Creators are checked in groups of 50, so 120 creators give calls for 50, 50 and 20.
            // A null or empty reply for a group adds no one to the online set.
            while (iPersonIndex < lstPerson.Count)
            {
                int iBatchCount = lstPerson.Count - iPersonIndex > 50 ? 50 : lstPerson.Count - iPersonIndex;
                List<long> bulkPersons = lstPerson.GetRange(iPersonIndex, iBatchCount);
                iPersonIndex += iBatchCount;

                Dictionary<long, List<LoggedOnUserInfo>> dicOnlinePerson = usrManager.GetOnlineUsersByIds(ctx, bulkPersons);
                if (dicOnlinePerson == null || dicOnlinePerson.Count == 0)
                {
                    continue;
                }

                userIds.UnionWith(dicOnlinePerson.Keys);
            }

            List<string> lstOverTimeOpr = new List<string>();
            // With the defaults, a row started 10 hours ago is cleared if its creator is offline.
            // It is kept for an online creator, because it is not older than 24 hours.
            foreach (var kvp in dicUserOprCtrl)
            {
                if (userIds.Contains(kvp.Key))
                {
                    lstOverTimeOpr.AddRange(
                        kvp.Value.Where(a => a.Item2 < dtBefore24h).Select(a => a.Item1).ToList()
                        );
                }
                else
                {
                    lstOverTimeOpr.AddRange(kvp.Value.Select(a => a.Item1).ToList());
                }
            }
            #endregion

            #region 清理超时操作的记录

            // Each batch of up to 50 FIDs is logged and then deleted. Only IDs returned by the
            // logging step are deleted, so a batch whose logging fails deletes nothing.
            int i = 0;
            while (i < lstOverTimeOpr.Count)
            {
                // 一次性处理50个
                int iBatchCount = lstOverTimeOpr.Count - i > 50 ? 50 : lstOverTimeOpr.Count - i;
                List<string> bulkStrAuditType = lstOverTimeOpr.GetRange(i, iBatchCount);
                i += iBatchCount;

                List<string> lstMFGNetworkCtrlId = AddMFGNetworkCtrlLogsForAuto(ctx, bulkStrAuditType);
                DeleteMFGNetCtrlByIds(ctx, lstMFGNetworkCtrlId);
            }
            #endregion
        }
        /// <summary>
        /// 记录自动清除生产网控日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        /// <returns></returns>
        private List<string> AddMFGNetworkCtrlLogsForAuto(Context ctx, List<string> fids)
        {
            // Returns the IDs of rows that were both loaded and logged. Any exception, or missing
            // MFG_BusinessConflict metadata, yields an empty list.
            List<string> lstId = new List<string>();
            try
            {
                List<LogObject> logObjects = new List<LogObject>();
                IMetaDataService service = AppServiceContext.MetadataService;
                FormMetadata formMetadata = service.Load(ctx, "MFG_BusinessConflict", true) as FormMetadata;

                if (formMetadata == null)
                {
                    return new List<string>();
                }
                string objectTypeId = formMetadata.BusinessInfo.GetForm().Id;
                string sSubsystemId = formMetadata.BusinessInfo.GetForm().SubsysId;
                OperatingEnvironment environment = OperatingEnvironment.System;
                string operateName = "倒冲自动清除网控";
                List<Object> lstFIds = fids.Select(c => c as Object).ToList();
                // Duplicate FIDs are removed before loading. An FID with no matching object is not
                // returned, so it is not deleted.
                List<DynamicObject> objs = AppServiceContext.ViewService.Load(ctx, lstFIds.Distinct().ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType()).ToList();

                foreach (var item in objs)
                {
                    string sUser = string.Empty;
                    // Creator and control organization are optional; when either is absent, its
                    // name stays empty in the log text.
                    var user = item.GetDynamicValue<DynamicObject>("CreatorId");
                    if (!user.IsNullOrEmpty())
                    {
                        sUser = item.GetDynamicValue<DynamicObject>("CreatorId").GetDynamicValue<string>("Name");
                    }
                    string orgname = string.Empty;
                    var org = item.GetDynamicValue<DynamicObject>("ControlOrgId");
                    if (!org.IsNullOrEmpty())
                    {
                        orgname = item.GetDynamicValue<DynamicObject>("ControlOrgId").GetDynamicValue<LocaleValue>("Name").ToString();
                    }
                    string sControlName = item.GetDynamicValue<string>("ConfilctFormId");
                    DateTime dtStart = item.GetDynamicValue<DateTime>("StartTime");

                    // Each log entry is keyed by the row's Id. Its description records the
                    // creator, organization, conflicting form id and start time.
                    LogObject logObject = new LogObject
                    {
                        pkValue = item["Id"].ToString(),
                        Description = string.Format("删除“{0}的组织名称为{1}”的倒冲冲突操作记录成功。该网控名称为“{2}”，启动时间为“{3}”。",
                        sUser, orgname, sControlName, dtStart),
                        OperateName = operateName,
                        ObjectTypeId = objectTypeId,
                        SubSystemId = sSubsystemId,
                        Environment = environment
                    };

                    logObjects.Add(logObject);
                    lstId.Add(item["Id"].ToString());
                }

                // The logs are written in one batch call. If that call throws, the catch discards
                // lstId, so nothing in the batch is deleted.
                if (logObjects.Count > 0)
                {
                    ILogService logService = ServiceHelper.GetService<ILogService>();
                    logService.BatchWriteLog(ctx, logObjects);
                }
            }
            catch
            {
                return new List<string>();
            }
            return lstId;
        }

        /// <summary>
        /// 根据条件进行批量删除
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        private void DeleteMFGNetCtrlByIds(Context ctx, List<string> ids)
        {
            // Null or empty input returns without touching the database.
            if (ids == null || ids.Count == 0)
            {
                return;
            }
            List<SqlObject> lstDelSqlParam = new List<SqlObject>();
            foreach (var fid in ids)
            {
                // One parameterized DELETE per FID is built here, and all of them are sent
                // together through ExecuteBatch.
                SqlObject sqlObject = new SqlObject("DELETE FROM T_MFG_BUSINESSCONFLICT where FID = @FID", new SqlParam("@FID", KDDbType.String, fid));
                lstDelSqlParam.Add(sqlObject);
            }

            DBUtils.ExecuteBatch(ctx, lstDelSqlParam);
        }
    }
}
