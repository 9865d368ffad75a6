/*
 * Runs the scheduled background credit recalculation for one database. Run first checks that the
 * running context and the schedule's own context use the same database. It then stores the machine
 * name, IP address and a serial number in instance fields and starts a platform network control.
 * Next it calls ReCalCreditBG, and once the control has started, a finally block commits it.
 * ReCalCreditBG takes a second lock, a row in T_SCM_NETLOCKINFO inserted by IsCreditReCalNetLock,
 * and deletes it in its own finally block; in between it builds the recalculation arguments from
 * the credit settings and drives CreditService. The other public helpers look up or create
 * network-control objects and mutex pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Resource;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.NetworkCtrl;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.Core.SCM.CRE;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using System.Transactions;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Log;
using IxbeNo.SCM.Common.BusinessEntity.Credit;



namespace IxbeNo.SCM.App.Credit.Core.ScheduleService
{
    /// <summary>
    /// Each instance keeps the machine, IP and serial number of its latest Run in fields, which the
    /// lock methods below read.
    /// </summary>
    public class CreditRecalScheduleService: IScheduleService
    {
        #region 计划任务启用/禁用
        /// <summary>
        /// These three fields are set by Run and read only by IsCreditReCalNetLock, which writes
        /// them into the lock row and its log lines; if ReCalCreditBG is called without Run, they
        /// keep earlier values, or empty strings on a new instance.
        /// </summary>
        protected string machineName = "";
        protected string ipaddress = "";
        protected string logId = "";
        public void Run(Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            Context planctx = schedule.Context;

            // The recalculation works on ctx, so a schedule that belongs to another database is
            // refused: the mismatch is logged, the schedule is marked Failed and a KDException is
            // thrown before any lock is taken.
            if (ctx.DBId != planctx.DBId)
            {
                string msg = string.Format(ResManager.LoadKDString("后台执行信用重算的数据库与计划任务的不一样,执行的数据库：{0}【{1}】-- 计划的数据库：{2}【{3}】",
                    "0044139030008936", SubSystemType.SCM),

                    ctx.DBId, ctx.DataCenterName, planctx.DBId, planctx.DataCenterName);
                Logger.Info("CRE", msg);
                schedule.Status = ScheduleStatus.Failed;
                throw new KDException("", msg);
            }
            machineName = System.Environment.MachineName;
            // A blank client IP is stored as NONE, so the lock row and log text always carry a
            // value.
            ipaddress = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.IpAddress) ? "NONE" : ctx.IpAddress);
            //生成流水号
            logId = CreditUtils.GetNextGID(ctx);

            // If the network control cannot start, the schedule fails here and the try/finally
            // below is never entered, so nothing is committed for it.
            NetworkCtrlResult result = CreditNetControl(ctx);
            if (!result.StartSuccess)
            {
                Logger.Info("CRE", result.Message);
                schedule.Status = ScheduleStatus.Failed;
                throw new KDException("", result.Message);
            }

            // Errors from ReCalCreditBG are logged and written as a RECAL process log entry but
            // not rethrown, so Run returns normally with the schedule status set to Failed.
            try
            {
                this.ReCalCreditBG(ctx);
               
            }
            catch (Exception ex)
            {
                Logger.Error("CRE", ex.Source, ex);
                schedule.Status = ScheduleStatus.Failed;
                string s = ctx.DBId + ":" + ctx.UserName + ex.Message + ex.Source + ex.StackTrace;
                //写失败日志
                CreditUtils.WriteProcessLog(ctx, " ", s, "RECAL");
            }
            finally
            {
                //解除互斥，
                INetworkCtrlService ncService = ServiceHelper.GetService<INetworkCtrlService>();
                // Commits the network control started above, after a successful run and after a
                // failed one.
                ncService.CommitNetCtrl(ctx, result);
            }
        }
        /// <summary>
        /// Gets the network-control object by its fixed id and begins control on it, using the
        /// localized name "credit recalculation" for the bill and operation and "recalculate" for
        /// both descriptions; the caller must check StartSuccess and later pass the same result to
        /// CommitNetCtrl.
        /// </summary>
        private NetworkCtrlResult CreditNetControl(Context ctx)
        {
            INetworkCtrlService ncService = ServiceHelper.GetService<INetworkCtrlService>();
            LocaleValue Name = new LocaleValue(ResManager.LoadKDString("信用重算", "004088030002542", SubSystemType.SCM));
            LocaleValue Description = new LocaleValue(ResManager.LoadKDString("重算", "004088030002554", SubSystemType.SCM));
            //需要互斥控制的对象 
            NetworkCtrlObject netObj1 = ncService.GetNetCtrl(ctx, "a3e4b887-266b-4202-a3eb-6197438e2345");
            NetWorkRunTimeParam netWorkRunTime = new NetWorkRunTimeParam(); //执行存储过一些动态 信息 
            netWorkRunTime.BillName = Name;
            netWorkRunTime.OperationName = Name;
            netWorkRunTime.FuncDeatilName = Description;
            netWorkRunTime.OperationDesc = Description;

            return ncService.BeginNetCtrl(ctx, netObj1, netWorkRunTime);
        }

        /// <summary>
        /// 添加一个网络控制对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Name"></param>
        /// <param name="Number"></param>
        /// <param name="metaObject"></param>
        /// <param name="type"></param>
        /// <param name="description"></param>
        /// <param name="operation"></param>
        /// <param name="isStart"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public NetworkCtrlObject AddNetCtrlObj(Context ctx, 
                                                 LocaleValue Name, 
                                                 string Number, 
                                                 string metaObject, 
                                                 NetworkCtrlType type = NetworkCtrlType.AppLock, 
                                                 LocaleValue description = null, 
                                                 string operation = " ",
                                                 bool isStart = true,
                                                 bool isDefault = true)
        {
            // Rejects an identifier longer than 36 characters before any lookup is done.
            if (metaObject.Length > 36)
            {
                throw new Exception(ResManager.LoadKDString("参数metaObject的长度不能大于36个字符，请更正。", "002037030014449", SubSystemType.BASE));
            }
            INetworkCtrlService ncService = ServiceHelper.GetService<INetworkCtrlService>();
            // Only started objects with the same meta object, operation and type match, and a
            // match is returned unchanged, ignoring the name, number and other arguments; a
            // stopped object with the same keys is not found, so a new one is added.
            string filterString = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ",
                        EscapeSqlValue(metaObject), EscapeSqlValue(operation), (int)type);
            NetworkCtrlObject networkCtrlObject = ncService.GetNetCtrlList(ctx, filterString).FirstOrDefault();
            if (networkCtrlObject != null)
            {
                return networkCtrlObject;
            }

            networkCtrlObject = new NetworkCtrlObject();
            networkCtrlObject.NetCtrlName = Name;
            networkCtrlObject.Type = type;
            networkCtrlObject.NetCtrlNumber = Number;
            networkCtrlObject.OperationId = operation;
            networkCtrlObject.Description = description;
            networkCtrlObject.IsDefault = isDefault;
            networkCtrlObject.Start = isStart;
            networkCtrlObject.MetaObjectId = metaObject;
            return ncService.AddNetCtrlObj(ctx, networkCtrlObject);
        }

        /// <summary>
        /// 通过object来获取网络控制对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaObjectID"></param>
        /// <param name="netCtrlType"></param>
        /// <param name="objectOperationID"></param>
        /// <returns></returns>
        public NetworkCtrlObject GetNetCtrl(Context ctx, string metaObjectID, NetworkCtrlType netCtrlType, string objectOperationID = " ")
        {
            // Uses the same filter as AddNetCtrlObj, including the default operation of a single
            // space, so it finds what that method creates with default arguments; it returns null
            // when no started object matches.
            INetworkCtrlService ncService = ServiceHelper.GetService<INetworkCtrlService>();
            string filterString = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ",
                        EscapeSqlValue(metaObjectID), EscapeSqlValue(objectOperationID), (int)netCtrlType);

            return ncService.GetNetCtrlList(ctx, filterString).FirstOrDefault();
        }

        public NetworkCtrlMutexObject AddMutexNetCtrlObj(Context ctx, string netCtrlObj1, string netCtrlObj2)
        {
            INetworkCtrlService ncService = ServiceHelper.GetService<INetworkCtrlService>();
            // The pair is matched in the given order only: a record stored as netCtrlObj2 with
            // netCtrlObj1 does not match, so another record would be added for the reversed pair.
            string filterString = string.Format(" FNetCtrlID = '{0}' and FMutexObjID = '{1}'", EscapeSqlValue(netCtrlObj1), EscapeSqlValue(netCtrlObj2));
            //检查数据库里面是否已经有记录
            NetworkCtrlMutexObject netCtrlMutexObject = ncService.GetNetCtrlMutexList(ctx, filterString).FirstOrDefault();
            if (netCtrlMutexObject != null)
            {
                return netCtrlMutexObject;
            }
            netCtrlMutexObject = new NetworkCtrlMutexObject();
            netCtrlMutexObject.MutexObjId = netCtrlObj2;
            netCtrlMutexObject.NetCtrlId = netCtrlObj1;
            return ncService.AddMutexNetCtrlObj(ctx, netCtrlMutexObject);
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, for
            // example a'b becomes a''b; null is returned as null, which string.Format renders as
            // empty text.
            return value == null ? null : value.Replace("'", "''");
        }


        #endregion

        /// <summary>
        /// 信用后台重算
        /// </summary>
        /// <param name="ctx"></param>
        public void ReCalCreditBG(Context ctx)
        {
            #region 规划设计
            //信用模块启用判断，否：不执行任何代码
            //后台信用重算时检查互斥条件：
            //标志位1，是否有信用重算在前台重算，否：继续
            //标志位2，是否有信用报表在进行，否：继续执行
            //后台信用重算计划任务设置互斥标志位1
            //整体重算
            //写重算的命令行日志
            #endregion
            string ipAddress = Convert.ToString(ctx.IpAddress);
            // This local joins the machine name and IP and is used only in this method's log text;
            // it hides the field of the same name, which IsCreditReCalNetLock still reads.
            string machineName = string.Format("{0};{1}",Environment.MachineName, ipAddress);

            //读取系统参数
            CreditSystemParam creSystemParam = CreditUtils.LoadCreditSystemParamData(ctx);
            // When the system parameters are missing or credit control is switched off, nothing
            // runs and no lock is taken.
            if (ObjectUtils.IsNullOrEmpty(creSystemParam))
            {
                return;
            }
            //判断信用管理模块是否启用
            if (!creSystemParam.StartCreditCtrl)
            {
                return;//不启用，直接退出
            }
            //生成流水号 
            string id = CreditUtils.GetNextGID(ctx);

            // 1.判断是否有前台信用重算，后台信用重算和信用报表
            string netCtrlKey = "CREDITRECAL";
            // IsCreditReCalNetLock returns false only after it has inserted the lock row, so the
            // finally below deletes a lock this call owns; when it returns true, the method ends
            // without recalculating and without touching the lock.
            if (!IsCreditReCalNetLock(ctx, netCtrlKey))
            {
                try
                {
                    Logger.Info("CRE", ResManager.LoadKDString("信用后台重算开始",
                    "0044139030008224", SubSystemType.SCM) + ":" + ctx.DBId + ":" + ctx.DataCenterName + ":" + machineName);

                    CreditService service = new CreditService();
                    ReCalParam param = new ReCalParam();
                    // The recalculation starts at the credit start date from CreditService and has
                    // no end date; the object-id list stays empty, which the start log reports as
                    // COUNT:0.
                    param.ReCalDate = service.GetCreditStartDate(ctx); //重算日期
                    param.EndDate = DateTime.MaxValue;
                    param.IsRefreshTrack = true; //固定刷新
                    param.CreditObjectIds = new List<long>();
                    //写开始日志
                    WriteCreditReCalLog(ctx, param, "", machineName);

                    //删除临时表中多余数据
                    string sql = "DELETE T_CRE_CREDITBILLSET WHERE FBILLFORMID NOT IN (" +
                        "SELECT FID FROM T_META_OBJECTTYPE WHERE FDEVTYPE IN ('0','1'))";
                    // Removes bill settings whose form id is not among the metadata object types
                    // with FDEVTYPE 0 or 1; this runs before the settings are read below.
                    DBUtils.Execute(ctx, sql);
                    //批量处理单据数
                    string batchCount = service.GetCreBasSysProfile(ctx, "BatchDealRelationCount");
                    // The profile value overrides BatchDealRelationCount only when it is non-blank
                    // and an integer; otherwise the parameter keeps the value it was built with.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(batchCount) && StringUtils.IsInt(batchCount))
                    {
                        param.BatchDealRelationCount = Convert.ToInt32(batchCount);
                    }
                    //读取信用设置
                    List<CreditSetting> creditSettings = service.ReadCreditSetting(ctx);
                    //查询信用设置，单据设置必须同时成对存在
                    service.ValidateBillCreditSet(creditSettings);

                    //汇总信用详细表
                    service.SumCreditDetail(ctx, "RECAL");

                    //执行信用重算
                    #region 执行信用重算
                    CreditReCalArgs reCalArgs = new CreditReCalArgs();
                    // Track field names, form ids and track types all come from the creditSettings
                    // list that was validated above.
                    reCalArgs.ResetDate = param.ReCalDate; //设置以此日为基准重算
                    reCalArgs.TrackFieldNames = service.GetAllTrackFieldName(creditSettings); //设置需要重算单据头上有的跟踪字段
                    reCalArgs.CreditBillFormIds = service.GetAllCreditFormIds(creditSettings); //设置单据清单中需要参与重算的单据
                    reCalArgs.CreTrackObjectType = service.PrepareCreTrackType(creditSettings); ////准备跟踪类型
                    reCalArgs.Context = ctx;

                    // ComplexParam carries the filter, settings, system parameters and this run's
                    // serial number under fixed string keys for the recalculation calls below.
                    reCalArgs.ComplexParam = new Dictionary<string, object>();
                    //传入参数包括：重算条件（日期、对象类型等），重算时需要更新跟踪还是报表，重算表的表明
                    reCalArgs.ComplexParam.Add("ReCalFilter", param);
                    reCalArgs.ComplexParam.Add("CreditSettings", creditSettings);//信用设置
                    reCalArgs.ComplexParam.Add("CreditSysParam", creSystemParam);//系统参数

                    reCalArgs.ComplexParam.Add("RECALID", id);

                    // Reads the id of the default accounting system; 0 is the default value passed
                    // to ExecuteScalar.
                    long defAcctSystemId = Kingdee.BOS.App.Data.DBUtils.ExecuteScalar<long>(reCalArgs.Context, 
                        "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'", 0, null);
                    reCalArgs.DefAcctSystemId = defAcctSystemId;

                    int baseDataStgType = service.GetBaseDataStrategyType(ctx, "BD_Customer");
                    reCalArgs.ComplexParam.Add("CUSTBASEDATATYPE", baseDataStgType);
                    string trackTableName = "";
                    // IsRefreshTrack was set to true above, so this branch always runs here; the
                    // temp table name it gets is passed to DeleteTrackTempTableName after the end
                    // log.
                    if (param.IsRefreshTrack)
                    {
                        DynamicObjectCollection creditSetting = service.GetCreditSetting(ctx);
                        trackTableName = service.GetRebuildTrackTempTableName(ctx, creditSetting); //按重建跟踪建立临时表
                        reCalArgs.ComplexParam.Add("RECALTRACKTABLE", trackTableName);
                    }

                    // Creating the temp tables, running the recalculation SQL and deleting the
                    // tables happen in that order inside one SessionScope.
                    using (SessionScope session = new SessionScope())
                    {
                        service.CreateReCalTempTable(ctx, reCalArgs);//创建重算用到的临时表
                        service.ExecReCalSql(reCalArgs);//执行重算
                        service.DeleteReCalTempTable(ctx, reCalArgs);//删除临时表
                    }

                    #endregion
                    // The end log passes a non-empty message, so WriteCreditReCalLog records it as
                    // given and does not build the start-date summary.
                    string endMsg = ResManager.LoadKDString("信用后台重算结束",
                    "0044139030008225", SubSystemType.SCM);
                    //处理完毕，写日志
                    WriteCreditReCalLog(ctx, param, endMsg, machineName);
                    //删除数据操作员的表                
                    if (param.IsRefreshTrack)
                    {
                        //删除临时表
                        service.DeleteTrackTempTableName(ctx, trackTableName, false);
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged here and then rethrown, so Run's catch block sees them
                    // and the schedule is marked Failed.
                    Logger.Error("CRE", "BGRECAL:" + ex.Source, ex);
                    // Passes a null parameter because the message already holds the database,
                    // user, error message, source and stack trace.
                    string s = ctx.DBId + ":" + ctx.UserName +ex.Message + ex.Source + ex.StackTrace;

                    WriteCreditReCalLog(ctx, null, s, machineName);
                    throw;
                }
                finally
                {
                    //删除锁
                    DeleteBillNetLock(ctx, netCtrlKey);
                }

            }

        
        }


        /// <summary>
        /// 获取网络锁时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="netctrlobjId"></param>
        /// <param name="netctrlNumber"></param>
        /// <returns></returns>
        public DateTime GetNetCtrlDate(Context ctx, string netctrlobjId, string netctrlNumber)
        {
            // Reads FTIME from the network-control records of objects that match both the meta
            // object id and the number, passed as parameters; DateTime.MinValue is the default
            // passed to ExecuteScalar, and one scalar is returned even when several records match.
            string str = @"SELECT FTIME FROM T_BAS_NETWORKCTRLRECORDS WHERE FNETCTRLID IN (
 SELECT FID FROM T_BAS_NETWORKCTRLOBJECT WHERE FMETAOBJECTID  = @metaObjectId AND FNUMBER = @number) ";
            return DBUtils.ExecuteScalar(ctx, str, DateTime.MinValue,
                new SqlParam("@metaObjectId", KDDbType.String, netctrlobjId),
                new SqlParam("@number", KDDbType.String, netctrlNumber));
        }


        /// <summary>
        /// Writes one entry to the platform log service and one RECAL process log entry; with a
        /// blank message and a parameter object it first builds a summary, for example ids 5 and 7
        /// give OBJECTID:5,7 COUNT:2 followed by the refresh flag.
        /// </summary>
        private void WriteCreditReCalLog(Context ctx, ReCalParam recalparam, string endmsg, string machineName)
        {
            string logsn = " ";
            LogObject logObject = new LogObject();
            logObject.Environment = OperatingEnvironment.Service;
            logObject.OperateName = "ReCal Credit";
            logObject.ObjectTypeId = "CRE_ReCalCreditList";
            logObject.SubSystemId = "CRE";

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(endmsg) && !ObjectUtils.IsNullOrEmpty(recalparam))
            {
                #region 取值
                DateTime date = recalparam.ReCalDate;
                string opType = recalparam.IsRefreshTrack ? " RefreshTrack " : " NoRefreshTrack ";
                #endregion

                int count = 0;
                string idlist = "";

                if (!ObjectUtils.IsNullOrEmpty(recalparam.CreditObjectIds))
                {
                    count = recalparam.CreditObjectIds.Count;
                    if (count > 0)
                    {
                        idlist = string.Join<long>(","
                                                    , recalparam.CreditObjectIds);
                        // The id list is cut to its first 500 characters, which can split the last
                        // id, while count still reports the full number of ids.
                        if (idlist.Length > 500)
                        {
                            idlist = idlist.Substring(0, 500);
                        }
                    }
                }

                opType = string.Format("ORGID:{0},OBJECTTYPE:{1},OBJECTID:{2} COUNT:{3},{4}",
                    Convert.ToString(recalparam.StrMulOrgIds), Convert.ToString(recalparam.ObjectType), idlist, count, opType);

                endmsg = string.Format(ResManager.LoadKDString(
                    "{0}，起始日期：{1}", "004088030002557", SubSystemType.SCM),
 "CREDITRECAL", date.ToString("yyyy-MM-dd")) + opType;

            }
            // Only the platform log description is limited to 2000 characters, with a BGPlan
            // prefix and the machine name added; the process log below gets the full message.
            string s = endmsg.Length > 2000 ? endmsg.Substring(0, 2000) : endmsg;
            logObject.Description = string.Format("BGPlan:{0} MachineName:{1}", s,machineName);

            ILogService service = ServiceHelper.GetService<ILogService>();
            service.WriteLog(ctx, logObject);

            CreditUtils.WriteProcessLog(ctx, logsn, endmsg, "RECAL");

        }
        #region 信用重算锁
        /// <summary>
        /// 表头实现网络锁
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsCreditReCalNetLock(Context ctx, string key)
        {
            // Returns true when the recalculation must not start, and false once this call has
            // inserted the lock row under key.
            string sql = @"SELECT FORGID,FUSERID,FMACHINENAME,FIPADDRESS,FVALUE,FDATETIME FROM T_SCM_NETLOCKINFO WHERE FID = @fId";

            Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection lockCol = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                new SqlParam("@fId", KDDbType.String, key));

            ITimeService service = ServiceHelper.GetService<ITimeService>();
            // The server time is used both for the age check and as the FDATETIME of a new lock
            // row.
            DateTime now = service.GetSystemDateTime(ctx);

            if (!ObjectUtils.IsNullOrEmpty(lockCol) && lockCol.Count > 0)
            {
                DynamicObject obj = ((IEnumerable<DynamicObject>)lockCol).FirstOrDefault<DynamicObject>();
                string _machineName = Convert.ToString(obj["FMACHINENAME"]);
                string _ipaddress = Convert.ToString(obj["FIPADDRESS"]);

                DateTime _date = Convert.ToDateTime(obj["FDATETIME"]);

                //判断信用锁
                DateTime _lastdate = GetLastCreditReCalDate(ctx);
                // A lock counts from the later of its own timestamp and the newest RECAL start in
                // the process log, so a recent recalculation also keeps an old lock row in force.
                if (_date > _lastdate)
                { _lastdate = _date; }

                // For example, a lock row at 10:00 and a last RECAL start at 10:20 give a window
                // up to 11:20; at 11:10 this returns true, and at 11:30 the row is deleted and a
                // new one is inserted below.
                if (_lastdate.AddMinutes(60) > now)
                {
                    string s = string.Format("MACHINENAME:{0},IPADDRESS:{1},NETMACHINENAME:{2},NETIPADDRESS:{3},NETDATETIME:{4}",
                machineName, ipaddress, _machineName, _ipaddress, _date.ToString("yyyy-MM-dd HH:mm:ss"));

                    CreditUtils.WriteProcessLog(ctx, logId, s, "RECAL");
                    return true;
                }
                else
                {
                    // The old lock is removed and logged, and control then falls through to the
                    // insert below.
                    DeleteBillNetLock(ctx, key);
                    string s = string.Format("DELETE NETLOCKINFO MACHINENAME:{0},IPADDRESS:{1},NETMACHINENAME:{2},NETIPADDRESS:{3},NETDATETIME:{4}",
                machineName, ipaddress, _machineName, _ipaddress, _date.ToString("yyyy-MM-dd HH:mm:ss"));

                    CreditUtils.WriteProcessLog(ctx, logId, s, "RECAL");
                }
            }

            // This insert is also reached when no lock row exists; in that case the process log
            // date is not checked.
            try
            {
                sql = @"INSERT INTO T_SCM_NETLOCKINFO (FID,FORGID,FUSERID,FMACHINENAME,FIPADDRESS,FVALUE,FDATETIME,FNETTYPE)
VALUES(@fId,@orgId,@userId,@machineName,@ipaddr,@val,@fdate,@fnettype)";

                SqlParam[] paramsql = new SqlParam[]
                    {
                        new SqlParam("@fId", KDDbType.String, key),
                        new SqlParam("@orgId", KDDbType.Int64, 0),
                        new SqlParam("@userId", KDDbType.Int64, ctx.UserId),
                        new SqlParam("@machineName", KDDbType.String, machineName),
                        new SqlParam("@ipaddr", KDDbType.String, ipaddress),
                        new SqlParam("@val", KDDbType.String, "1"),
                        new SqlParam("@fdate", KDDbType.DateTime, now),
                        new SqlParam("@fnettype", KDDbType.String, key)
                    };

                // Inserting the row is what takes the lock; it must later be removed through
                // DeleteBillNetLock.
                DBUtils.Execute(ctx, sql, paramsql.ToList());
                return false;
            }
            catch (Exception ex)
            {
                string s = string.Format("MACHINENAME:{0},IPADDRESS:{1},MESSAGE:{2}",
              machineName, ipaddress, ex.Message);

                CreditUtils.WriteProcessLog(ctx, logId, s, "RECAL");
                // Any failure of the insert is logged and treated as the lock being held, so the
                // caller skips the recalculation.
                return true;
            }
        }

        public int DeleteBillNetLock(Context ctx, string key)
        {

            // Deletes by the fixed FNETTYPE value CREDITRECAL, which is the key ReCalCreditBG uses
            // and the value the insert stores as FNETTYPE; the key argument does not enter the
            // statement, and the method returns the number of rows deleted.
            string sql = string.Format(@"DELETE T_SCM_NETLOCKINFO WHERE FNETTYPE = '{0}'", "CREDITRECAL");

            return DBUtils.Execute(ctx, sql);
        }

        public DateTime GetLastCreditReCalDate(Context ctx)
        {
            // Gets the newest start time of any RECAL entry in T_CRE_RECALPROCLOG, with
            // DateTime.MinValue as the default passed to ExecuteScalar; IsCreditReCalNetLock uses
            // it to extend a lock's 60-minute window.
            string sql = @"SELECT MAX(FEXECSTARTDATE) AS FDATE FROM T_CRE_RECALPROCLOG WHERE FTYPE = 'RECAL' ";
            return DBUtils.ExecuteScalar(ctx, sql, DateTime.MinValue);
        }

        #endregion
    }
}
