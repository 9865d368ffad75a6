/*
 * Runs MRP and MPS planning computations and keeps track of them while they run. RunMrp takes a
 * computation bill and gives it a key. It builds one BizServiceContainer for the run, holding the
 * context, the log service, the global data context and the progress objects. It then cleans
 * reserve exceptions, writes off demand and supply bills, and runs the ordered logic units. It
 * records success or failure on the log and in t_mrp_computebill, and always clears its runtime
 * data at the end. It is entered directly, through Run for scheduled jobs (which parses the
 * schedule parameters and copies stored bills through CreateDiffProcess), or through Execute for
 * compute tasks. Static dictionaries keyed by compute id let GetMrpProgressRate and Cancel reach a
 * run from other calls. A per-database conflict list can abort new runs. The remaining methods
 * look up bills, delete stored snapshots through a session temp table, and clear metadata caches.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.WriteOff;
using IxbeNo.MFG.Contracts.REM;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.Core.SchSelPolicy;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;
using MrpCalcBillStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpCalcBillStatus;
using MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Mrp计算服务
    /// </summary>
    public class MrpComputeService : IMrpComputeService, IScheduleService, IComputeTaskExecutor
    {
        #region IS4的调度器未复合达梦和X官方标准，如果绕开序列化问题，解决方式为根据所选调度的条件获取信息
        /// <summary>
        /// 是否在执行MRP
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public bool IsRunning(Context ctx)
        {
            // The status value is formatted with "D", which writes the enum's numeric value as
            // text. Only bills whose number starts with MRP or MPS are counted, and the check is
            // not limited to the current user or organization.
            var dyRstList = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
               string.Format("select fid from t_mrp_computebill where fstatus='{0}' and (fbillno like 'MRP%' or fbillno like 'MPS%') ", MrpCalcBillStatus.KdRunning.ToString("D")));
            // A null result and an empty result both count as "not running". One matching row
            // anywhere in the database is enough to return true.
            return dyRstList != null && dyRstList.Count > 0; // MRP在计算
        }
        #endregion

        #region 执行计算

        /// <summary>
        /// 执行计算
        /// MPS和MRP规划计算统一调用该方法，可做MRP和MPS的扩展
        /// </summary>
        /// <params name="ctx">上下文</params>
        /// <param name="mrpDataObject">MRP计算数据包</param>
        /// <returns></returns>
        public virtual IOperationResult RunMrp(Context ctx, DynamicObject mrpDataObject, OperateOption option)
        {
            // Every later step reads fields of the bill, so a missing bill is rejected before any
            // service or database work starts.
            if (mrpDataObject == null)
            {
                throw new ArgumentNullException("mrpDataObject");
            }

            // 是否正式开启运算，标志用于最后一次异常抛出
            bool mrpRuning = false;
            // When no exception is thrown, this object is returned. ClearMrpRunTime fills its
            // FuncResult with the progress context removed from the cache.
            IOperationResult result = new OperationResult();
            // One container is shared by every step of this run. The Context is registered first
            // so that SetMrpErrorStatus can still find it if a later initialization step throws.
            BizServiceContainer provider = new BizServiceContainer();
            provider.AddService(typeof(Context), ctx);
            try
            {
                mrpDataObject.SetDynamicObjectItemValue("CreatorId_Id", ctx.UserId);

                // The bill gets its primary key here. This must happen before InitMrpLogService
                // reads mrpDataObject["Id"] and before InitializeMrpRuntime uses that id as the
                // key of the static caches.
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, new DynamicObject[] { mrpDataObject }, mrpDataObject.DynamicObjectType);

                // 获取数据库最新的系统时间  
                DateTime dtSysDate = AppServiceContext.GetSysDate(ctx);

                // 3:初始化日志记录器---必须在初始化MRP计算环境前初始化，因为初始化环境会切换日志记录器
                this.InitMrpLogService(ctx, mrpDataObject, dtSysDate, provider, option);

                ///初始化运算单的日期信息
                MrpModelUtil.InitMrpDateField(ctx, mrpDataObject, dtSysDate);

                // 5:初始化环境，需求数据、供应数据、计算结果数据等的准备，环境处理完毕，即可初始化逻辑处理单元运行
                MrpGlobalDataContext mrpGDContext = new MrpGlobalDataContext(ctx, mrpDataObject, dtSysDate, option);
                // SetMrpErrorStatus and ClearMrpRunTime look this context up from the container.
                // If the constructor above throws, it is never registered, and both methods skip
                // their work that depends on it.
                provider.AddService(typeof(MrpGlobalDataContext), mrpGDContext);

                // This is the log service registered by InitMrpLogService. It is fetched here so
                // that the success path below can update and flush it.
                var mrpLog = provider.GetService<IMrpLogService>();
                mrpLog.SetLogInfoByMRPContext(OperateOption.Create());

                // Reserve-exception cleanup and write-off need the global context (EnabledReserve,
                // TableIndex). WriteOff also appends rows to the bill's ComputeData entries. Both
                // run before the data environment and the logic units are built, and those
                // builders receive the bill afterwards.
                ClearRLExceptionData(ctx, mrpDataObject, mrpGDContext);
                //规划前回写
                WriteOff(ctx, mrpDataObject, dtSysDate);

                // The later GetService calls for the plug-in proxy and the MrpMetadataContext read
                // from this same container, after these two registration and initialization calls.
                MrpModelUtil.RegisterMrpService(ctx, option, provider);
                MrpModelUtil.InitMrpDataEnv(ctx, mrpDataObject, option, provider);


                // 5.2:初始化一个进度对象
                InitializeMrpRuntime(provider, mrpDataObject);

                // 6 创建MRP逻辑单元输出逻辑单元序列;
                IList<IMrpLogicUnit> units = MrpModelUtil.CreateMrpLogicUnit(ctx, mrpDataObject, option, provider);
                // mrpRuning is still false at this point. Any exception raised by the conflict
                // check, or by the steps before it, is therefore logged and rethrown unchanged by
                // the catch block rather than wrapped as an unknown error.
                this.CheckMrpConflictPoint(ctx, provider);
                // 下面的逻辑可能会产生异常，异常将会捕获处理，
                // 正式开启MRP计算
                mrpRuning = true;
                //计算前刷新BOM子项物料信息缓存及BOM缓存  关联bom变更后会刷新，这里做预先刷新
                MFGBomHelperUtil.RefreshDefBomCache(ctx, null);

                // CreateRemPPbom turns its own failures into KDBusinessException. So even though
                // mrpRuning is now true, the catch block rethrows them as they are.
                CreateRemPPbom(ctx, mrpDataObject);

                // 7 执行算法逻辑-------在执行算法逻辑前必须保证环境能返回正确的结果
                MrpComputePlugInProxy plugInProxy = provider.GetService<MrpComputePlugInProxy>();
                // Plug-ins receive the same list object that is iterated just below. This is their
                // only chance to see the units before any of them executes.
                if (plugInProxy != null)
                {
                    plugInProxy.FireInitializeLogicUnit(new InitializeLogicUnitEventArgs(units));
                }

                // Units run one after another in list order, and each is bracketed by start and
                // end log entries. An exception in any unit skips the rest of the list and the
                // success update, and goes straight to the catch block.
                foreach (IMrpLogicUnit unit in units)
                {
                    // 数据库中的进度，作为最外层的Task节点
                    if (unit is IMrpProgressObject)
                    {
                        (unit as IMrpProgressObject).ProgressMessage = (unit as IMrpProgressObject).ProgressMessage;
                    }

                    // 记录算法阶段开始日志
                    MrpLogUtil.WriteClassStartLog(provider, unit.GetType());
                    // Progress value 100 is set only after Execute returns normally. A unit that
                    // throws therefore keeps whatever progress it had reported.
                    unit.Execute();
                    // 记录算法阶段结束日志
                    MrpLogUtil.WriteClassEndLog(provider, unit.GetType());

                    // 数据库中的进度，作为最外层的Task节点
                    if (unit is IMrpProgressObject)
                    {
                        (unit as IMrpProgressObject).ProgressValue = 100;
                    }
                }

                //规划结果更新到数据库
                if (mrpLog != null)
                {
                    // The success status is written only after every unit has finished. Flush then
                    // persists the buffered log.
                    mrpLog.UpdateLogStatus(MrpCalcBillStatus.KdSuccess);
                    mrpLog.Flush();
                }

                // Reserve links are deleted only when reserve is disabled for this run and the
                // metadata setting IsDelRlWhenNoEnabled is anything other than "0".
                MrpMetadataContext metaDta = provider.GetService<MrpMetadataContext>();
                if (!mrpGDContext.EnabledReserve && !metaDta.IsDelRlWhenNoEnabled.Equals("0"))
                {
                    MrpServiceContainerUtil.DeleteLinkByUnEnableReserve(provider);
                }
            }
            catch (Exception ex)
            {
                // The log service is fetched again because the variable in the try block is out of
                // scope here. It is null when the failure happened before InitMrpLogService
                // registered it.
                var mrpLog = provider.GetService<IMrpLogService>();

                if (mrpLog != null)
                {
                    // The log is marked failed and the formatted exception is written as an
                    // ERROREND entry before flushing. The bill row is updated separately by
                    // SetMrpErrorStatus.
                    mrpLog.UpdateLogStatus(MrpCalcBillStatus.KdFailed);
                    mrpLog.WriteLog(
                        MFGExceptionUtil.FormatException(ex),
                        MrpLogClass.Error,
                        MrpLogDetailClass.ERROREND);
                    mrpLog.Flush();
                }
                SetMrpErrorStatus(provider);

                // Business exceptions, and any exception raised before the computation started,
                // are logged to the system log and rethrown with their original stack. Other
                // exceptions thrown during the computation are replaced by an MrpUnknownError that
                // carries the formatted message.
                if (ex is KDBusinessException || !mrpRuning)
                {
                    LoggerWithContext.Error(ctx, "MFG-RUNMRP", MFGExceptionUtil.FormatException(ex), ex);
                    throw;
                }
                else
                {
                    ErrorIdUtil.ThrowError(MFGErrorIdConst.PLNErrorId.MrpUnknownError,
                        ResManager.LoadKDString("金蝶提示", "015094000003094", SubSystemType.MFG),
                        MFGExceptionUtil.FormatException(ex));
                }
            }
            finally
            {

                // The finally block runs on success and on failure. It removes this compute id
                // from the static caches, so GetMrpProgressRate and Cancel stop seeing the run,
                // and it disposes the global data context.
                ClearMrpRunTime(mrpDataObject, result, provider);
            }

            return result;
        }

        /// <summary>
        /// Builds the option passed to MrpLogToDbService.Initialize. That option carries the
        /// container, the compute id, the bill number, the computation time and the bill's
        /// selection flags.
        /// </summary>
        private void InitMrpLogService(Context ctx, DynamicObject mrpDataObject,
            DateTime dtSysDate, BizServiceContainer provider, OperateOption option)
        {
            IMrpLogService mrpLog = new MrpLogToDbService();
            OperateOption first10000 = OperateOption.Create();
            first10000.SetVariableValue(typeof(IExtendServiceProvider).AssemblyQualifiedName, provider);

            // This relies on the Id already being set by RunMrp's AutoSetPrimaryKey call; a null
            // Id would make ToString throw.
            string MRPCompute_Id = mrpDataObject["Id"].ToString();
            object MRPCOMPUTEBILLNO = mrpDataObject["BillNo"];
            first10000.SetVariableValue("MrpComputeId", MRPCompute_Id);
            first10000.SetVariableValue("MrpComputeBillNo", MRPCOMPUTEBILLNO);
            first10000.SetVariableValue("MrpComputeDateTime", dtSysDate);
            first10000.SetVariableValue("IsPreciseSelBill", mrpDataObject["IsPreciseSelBill"]);
            first10000.SetVariableValue("ClearRLException", mrpDataObject["ClearRLException"]);
            List<string> sSelectBillFilter = null;
            // The selection filters are joined with ";" and cut to 255 characters. For example,
            // three 100-character entries join to 302 characters, and only the first 255 are
            // stored.
            if (option.TryGetVariableValue("FSelectBillFilter", out sSelectBillFilter))
            {
                string sValue = string.Join(";", sSelectBillFilter);
                if (sValue.Length > 255)
                {
                    sValue = sValue.Substring(0, 255);
                }
                first10000.SetVariableValue("FSelectBillFilter", sValue);
            }
            DynamicObjectCollection InputDataList = mrpDataObject.GetDynamicValue<DynamicObjectCollection>("ComputeData");
            //是否全局运算
            bool isFullCal = ListUtils.IsEmpty(InputDataList);
            first10000.SetVariableValue("IsFullCal", isFullCal);
            mrpLog.Initialize(first10000);

            // The log is registered only after Initialize, so every later GetService call gets an
            // initialized log.
            provider.AddService(typeof(IMrpLogService), mrpLog);
        }

        #endregion

        #region 创建实时物料

        /// <summary>
        /// 创建实时物料
        /// 1、筛选数据
        /// 2、调用App的BOM运算接口计算，异常直接抛出打日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        public void CreateRemPPbom(Context ctx, DynamicObject mrpDataObject)
        {
            // Convert.ToInt64 returns 0 for a null value, so a bill without a plan scheme, or with
            // a key of zero or less, skips this step.
            long scheme = Convert.ToInt64(mrpDataObject["PlanSchemaId_Id"]);
            if (scheme <= 0L)
            {
                return;
            }
            // Only schemes flagged as product line plans continue. All others return without
            // calling the REM service.
            PlanSchemaDataView model = (PlanSchemaDataView)(DynamicObject)AppServiceContext.GetService<IPlanSchemaService>().LoadSchemaData(ctx, scheme);
            if (!model.IsProductLinePlan)
            {
                return;
            }

            //取所选计划区域的需求组织
            List<long> lstDemandOrgs = (from p in model.PlanAreaOptionList select p.DemandOrgId_Id).ToList<long>();
            //计算范围数据中的物料，该分录没有选择物料的话，物料id取0
            List<long> lstMaterial = new List<long>();
            var MrpData = (MrpCalcBillView)mrpDataObject;
            // When the bill has no ComputeData rows, an empty material list is passed on.
            // Otherwise one id is passed per row, duplicates included.
            if (!ListUtils.IsEmpty(MrpData.ComputeDataList))
            {
                lstMaterial = (from p in MrpData.ComputeDataList select p.RelationMaterialId_Id).ToList<long>();
            }
            try
            {
                //创建实时委外子项用料
                AppServiceContext.GetService<IREMCommonService>().GenRemPPBom(ctx, lstDemandOrgs,lstMaterial);
            }
            catch (Exception ex)
            {
                // Any failure from the REM service is wrapped into a KDBusinessException with code
                // GenRemPPbom, so RunMrp rethrows it unchanged instead of reporting an unknown
                // error.
                string msg = ResManager.LoadKDString("实时创建重复生产所需用料清单需求时产生错误: /n", "015094000018181", SubSystemType.MFG) +
                    MFGExceptionUtil.FormatException(ex);
                KDBusinessException e = new KDBusinessException("GenRemPPbom", msg);
                throw e;
            }
        }

        #endregion

        #region 重算 Run
        /// <summary>
        /// 获取最后一次运算成功的单据信息
        /// </summary>
        public Dictionary<string, string> GetLatestMrpResultId(Context ctx)
        {

            // 最新一次运算成功的单据ID  （用ID做搜索条件的话，把id取出来，搜索）
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // Selects the newest successful, non-simulation bill whose plan scheme has an area
            // where the current organization is the demand org or the supply org. "top 1" together
            // with the descending fcomputedate gives the latest one.
            string sql = @" 
select top 1 T1.FID, T1.FBILLNO 
from t_mrp_computebill T1 
INNER JOIN T_PLN_MRPPLANAREAOPTION T2 on T1.FPLANSCHEMAID = T2.FID 
WHERE T1.FISSIMCAL='0' AND T1.FSTATUS = @Fstatus AND (T2.FDEMANDORGID = @fuseOrgId or T2.FSUPPLYORGID = @fcurUseOrgId ) 
order by T1.fcomputedate desc";

            // The same organization id is bound to two parameters, one for each side of the OR
            // condition.
            List<SqlParam> para = new List<SqlParam>()
            {
                new SqlParam("@Fstatus", KDDbType.String, MrpCalcBillStatus.KdSuccess.ToString("D")),
                // 增加用组织过滤
                new SqlParam("@fuseOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID),
                new SqlParam("@fcurUseOrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID)
            };
            var mrpResult = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para.ToArray()).FirstOrDefault();
            if (mrpResult != null)
            {
                // The dictionary maps the bill id to the bill number. It holds at most one pair,
                // and it is empty when no successful bill matches.
                dic.Add(mrpResult["fid"] as string, mrpResult["fbillno"] as string);
            }
            return dic;
        }

        /// <summary>
        /// 根据计算单号获取计算ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpBillNo"></param>
        /// <returns></returns>
        public string GetMrpComputeIdByBillNo(Context ctx, string mrpBillNo)
        {
            // A null, empty or blank bill number returns an empty string without querying the
            // database.
            if (string.IsNullOrWhiteSpace(mrpBillNo))
            {
                return string.Empty;
            }

            string mrpComputeId = string.Empty;

            // "top 1" guards against repeated bill numbers. When nothing matches, the empty string
            // set above is returned.
            string sql = "select top 1 fid  from t_mrp_computebill where fbillno=@mrpBillNo";

            SqlParam sqlparam = new SqlParam("@mrpBillNo", KDDbType.String, mrpBillNo);

            DynamicObject mrpResult = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null,
            CommandType.Text, sqlparam).FirstOrDefault();
            if (mrpResult != null)
            {
                mrpComputeId = mrpResult["fid"] as string;
            }
            return mrpComputeId;
        }

        /// <summary>
        /// 根据运算单单号查询运算单ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpBillNos">运算单单号列表</param>
        /// <returns></returns>
        public List<string> GetMrpComputeIdByBillNo(Context ctx, List<string> mrpBillNos)
        {
            // An empty list returns null rather than an empty list, and a null list makes Any
            // throw. Callers must handle both cases.
            if (!mrpBillNos.Any())
            {
                return null;
            }

            string sql = "SELECT P.FID FROM t_mrp_computebill P INNER JOIN TABLE(fn_StrSplit(@FID,',',2)) T ON P.fbillno=T.FID ";

            var resultList = new List<string>();
            // Bill numbers are de-duplicated and sent as one table-valued parameter, which
            // fn_StrSplit expands for the join. Numbers with no bill are simply absent from the
            // result, so its order and length need not match the input.
            var para = new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_varchartable, mrpBillNos.Distinct().ToArray()) };
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, para))
            {
                while (reader.Read())
                {
                    resultList.Add(reader["FID"].ToString());
                }
            }
            return resultList;
        }

        /// <summary>
        /// 获取MRP或者MPS计算过程中的进度
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpComputeId">运算ID</param>
        /// <returns></returns>
        public IOperationResult GetMrpProgressRate(Context ctx, string mrpComputeId)
        {
            IOperationResult result = new OperationResult();
            MrpProgressContext mrpProgress = null;
            IExtendServiceProvider provider;
            // A run is found only between InitializeMrpRuntime and ClearMrpRunTime. Outside that
            // window FuncResult stays null, which callers can read as "not running".
            if (dctMrpServiceProviderCache.TryGetValue(mrpComputeId, out provider))
            {
                // 进度信息
                mrpProgress = provider.GetService<MrpProgressContext>();
                var mrpProgressObject = provider.GetService<IMrpProgressObject>();
                // The current message and value are copied from the unit-facing progress object
                // into the shared progress context. That same context instance is returned to the
                // caller.
                mrpProgress.ProgressMessage = mrpProgressObject.ProgressMessage;
                mrpProgress.ProgressValue = mrpProgressObject.ProgressValue;
            }

            result.FuncResult = mrpProgress;
            return result;
        }

        public void Cancel(string mrpComputeId)
        {
            IExtendServiceProvider provider;
            // Nothing happens when the id is not running or when no CancellationTokenSource was
            // put in the container. Cancel only signals the token; nothing in the code shown here
            // stops the run.
            if (dctMrpServiceProviderCache.TryGetValue(mrpComputeId, out provider))
            {
                CancellationTokenSource tokenSource = provider.GetService<CancellationTokenSource>();
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                }
            }
        }

        #endregion

        #region AP独有处理方式
        /// <summary>
        /// 运算冲突点的集合
        /// 进行运算的账套id：该账套本次运算产生的数据冲突集合
        /// 增加运算进度，在运算过程中，注册运算的冲突点
        /// </summary>
        private static Dictionary<string, List<MrpConflictData>> dctMrpConflictDataCache = new Dictionary<string, List<MrpConflictData>>();

        /// <summary>
        /// 记录运算进度信息
        /// Key=运算ID，value = MRP运算进度上下文
        /// </summary>
        private static ConcurrentDictionary<string, MrpProgressContext> dctMrpProgressCache = new ConcurrentDictionary<string, MrpProgressContext>();

        /// <summary>
        /// 记录运算中的服务容器，方便外部取消运算时，获取容器中id，统一释放
        /// 为提高并行运算性能考虑，这里使用ConcurrentDictionary
        /// Key=运算ID，value = MRP运算服务容器
        /// </summary>
        private static ConcurrentDictionary<string, IExtendServiceProvider> dctMrpServiceProviderCache = new ConcurrentDictionary<string, IExtendServiceProvider>();

        /// <summary>
        /// 移除运算冲突点
        /// AP方案的独有实现
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="conflictData">计算冲突数据</param>
        public void DeregisterMrpConflictPoint(Context ctx, MrpConflictData conflictData)
        {
            List<MrpConflictData> conflictDatas = null;
            // Every entry whose Id matches is removed. The loop walks backwards so that RemoveAt
            // does not shift entries it has not visited yet. An emptied list stays in the
            // dictionary, and HasMrpConflictPoint then reports false.
            if (dctMrpConflictDataCache.TryGetValue(ctx.DBId, out conflictDatas))
            {
                for (int i = conflictDatas.Count - 1; i >= 0; i--)
                {
                    if (conflictDatas[i].Id == conflictData.Id)
                    {
                        conflictDatas.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 注册运算冲突点
        /// AP方案的独有实现
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="conflictData">计算冲突数据</param>
        public void RegisterMrpConflictPoint(Context ctx, MrpConflictData conflictData)
        {
            List<MrpConflictData> conflictDatas = null;
            // A database gets its list on the first registration. Duplicates are not checked, so
            // registering the same data twice needs two deregistrations of that Id, or one, since
            // Deregister removes all matches.
            if (!dctMrpConflictDataCache.TryGetValue(ctx.DBId, out conflictDatas))
            {
                // 没有则初始化
                conflictDatas = new List<MrpConflictData>();
                dctMrpConflictDataCache[ctx.DBId] = conflictDatas;
            }

            conflictDatas.Add(conflictData);
        }

        /// <summary>
        /// 是否存在MRP冲突点
        /// AP方案的独有实现
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>true=有，false=没有</returns>
        public bool HasMrpConflictPoint(Context ctx)
        {
            List<MrpConflictData> conflictDatas = null;
            // The result is true only when the list for ctx.DBId exists and holds at least one
            // entry. In that case CheckMrpConflictPoint aborts new runs on that database.
            dctMrpConflictDataCache.TryGetValue(ctx.DBId, out conflictDatas);
            return conflictDatas != null && conflictDatas.Count > 0;
        }
        #endregion

        /// <summary>
        /// 调度执行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public void Run(Context ctx, Schedule schedule)
        {
            // A schedule without parameters does nothing.
            if (schedule == null || schedule.Parameters == null)
            {
                return;
            }

            // Parameters are comma-separated groups of the form "id?formId#filterId#third?…". For
            // example, "1001?SAL_SaleOrder#F1#x?PRD_MO#F2#y" produces key "1001" with two tuples.
            // The first segment is later loaded as the primary key of a stored computation bill.
            string[] arraySchedulPm = schedule.Parameters.Split(',');
            Dictionary<string, List<Tuple<string, string, string>>> schedulePlanFilterDics = new Dictionary<string, List<Tuple<string, string, string>>>();
            Dictionary<string, DynamicObject> filterPolicyDics = new Dictionary<string, DynamicObject>();
            List<string> filterIds = new List<string>();

            foreach (string schedulePm in arraySchedulPm)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(schedulePm))
                {
                    continue;
                }
                string[] planFilterSchedulePM = schedulePm.Split('?');
                // A group with an empty first segment is skipped.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(planFilterSchedulePM[0]))
                {
                    // 不是正确的参数，可能是旧调度参数，需要跳过
                    continue;
                }

                string planSchemaId = planFilterSchedulePM[0];
                // A key that appears in a later group replaces the tuple list built for it
                // earlier.
                schedulePlanFilterDics[planSchemaId] = new List<Tuple<string, string, string>>();
                for (int i = 1; i < planFilterSchedulePM.Length; i++)
                {
                    string[] reqBillTypeArr = planFilterSchedulePM[i].Split('#');
                    string filterId = reqBillTypeArr.Length > 1 ? reqBillTypeArr[1] : string.Empty;
                    // A segment needs at least three '#' parts, a non-empty form id and a
                    // non-empty filter id. Anything shorter is ignored, and the group can still
                    // run with the remaining tuples.
                    if (reqBillTypeArr.Length < 3 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reqBillTypeArr[0])
                        || ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterId))
                    {
                        // 少于3个是不完整的调度
                        continue;
                    }
                    // Filter ids are collected once across all groups, so the filter schemes can
                    // be read in one query below.
                    if (!filterIds.Contains(filterId))
                    {
                        filterIds.Add(filterId);
                    }
                    schedulePlanFilterDics[planSchemaId].Add(new Tuple<string, string, string>(reqBillTypeArr[0], reqBillTypeArr[1], reqBillTypeArr[2]));
                }
            }

            // 批量获取需求过滤方案，减少请求
            if (!ListUtils.IsEmpty(filterIds))
            {
                // The filter ids are passed as a table-valued parameter and joined to
                // T_BAS_FILTERSCHEME. The result is keyed by scheme id as a string so the tuples'
                // filter ids can look it up.
                string sqlFilter = @" SELECT T1.FSCHEMEID,T1.FSCHEMENAME FROM T_BAS_FILTERSCHEME T1 
INNER JOIN " + StringUtils.GetSqlWithCardinality(filterIds.Count, "@filterIds", 2, true) + @" TT ON TT.FID=T1.FSCHEMEID 
";
                List<SqlParam> pars = new List<SqlParam>()
                {
                    new SqlParam("@filterIds", KDDbType.udt_varchartable, filterIds.ToArray())
                };
                var filterPolicys = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlFilter, null, null, CommandType.Text, pars.ToArray())
                    .ToList();
                if (!ListUtils.IsEmpty(filterPolicys))
                {
                    filterPolicyDics = filterPolicys.ToDictionary(x => ((object)x["FSCHEMEID"]).ToString());
                }
            }


            // 计算方案
            FormMetadata form = AppServiceContext.MetadataService.Load(ctx, "PLN_MRPCALCBILL", true) as FormMetadata;
            // SchSelService is resolved from its assembly-qualified type name and built through
            // MFGCommonUtil, then reused for every bill in the loop.
            Type schSelType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.SchSelPolicy.SchSelService,IxbeNo.MFG.PLN.App.Core");
            SchSelService schServ = MFGCommonUtil.CreateInstanceByApm<SchSelService>(schSelType);

            // 多组需求单据类型
            foreach (var kv in schedulePlanFilterDics)
            {
                // Each key is loaded as a PLN_MRPCALCBILL object and keys with no data are
                // skipped. Bills run one after another, and an exception from RunMrp is not caught
                // here, so it ends the remaining bills of this schedule.
                DynamicObject mrpDataObject = MFGDataManagerUtil.LoadData(ctx, new object[] { kv.Key }, form.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().FirstOrDefault();
                // 防止脏数据
                if (ObjectUtils.IsNullOrEmpty(mrpDataObject))
                {
                    continue;
                }
                // 由于调度执行可能切换ctx，所以这里需要构建ctx，ctx至少应该保证 账套id，数据中心 后续存储中存入了过多信息无法反序列化
                Context scheduleCtx = KDObjectConverter.DeserializeObject<Context>(Encoding.Default.GetString(((MrpCalcBillView)(DynamicObject)mrpDataObject).ContextXml));
                // The Context is restored from the ContextXml stored on the bill (bytes decoded
                // with Encoding.Default). The database id, data center name and database type are
                // then taken from the scheduler's ctx.
                scheduleCtx.DBId = ctx.DBId;
                scheduleCtx.DataCenterName = ctx.DataCenterName;
                scheduleCtx.DatabaseType = ctx.DatabaseType;
                bool isPreciseSelBill = mrpDataObject.GetDynamicValue<bool>("IsPreciseSelBill", false);
                OperateOption option = OperateOption.Create();
                // These flags tell the later steps that the run comes from a scheduler and whether
                // precise bill selection is on.
                option.SetVariableValue("IsSchedule", true); // 由调度执行的情况
                option.SetVariableValue("FIsPreciseSelBill", isPreciseSelBill);//精确选单

                // 把旧的的数据清了
                mrpDataObject.SetDynamicObjectItemValue("EndDate", null);

                // The run works on a copy with a new id and bill number. The stored bill is only
                // the template for each scheduled run.
                DynamicObject diff = CreateDiffProcess(scheduleCtx, mrpDataObject);
                //如果调度名称不为空则refix到备注字段
                if (!ObjectUtils.IsNullOrEmpty(schedule.Name))
                {
                    string descr = string.Empty;
                    // The schedule name is taken in the context user's locale and cut to 255
                    // characters before being written to Description.
                    schedule.Name.TryGetValue(scheduleCtx.UserLocale.LCID, out descr);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(descr) && descr.Length > 255)
                    {
                        descr = descr.Substring(0, 255);
                    }
                    diff.SetDynamicObjectItemValue("Description", descr);
                }

                // 单据类型 - 过滤方件关系 - 一对多
                if (!ListUtils.IsEmpty(kv.Value))
                {
                    // 生成计算单的需求单据范围
                    schServ.GetMrpSchSelData(scheduleCtx, diff, kv.Value, null);

                    // With precise selection, a schedule whose filters produce no ComputeData rows
                    // adds a note to schedule.Notes and skips this bill instead of running a full
                    // computation.
                    if (isPreciseSelBill)
                    {
                        //是否取到需求单据
                        DynamicObjectCollection dyns = diff.GetDynamicValue<DynamicObjectCollection>("ComputeData");

                        if (ListUtils.IsEmpty(dyns))
                        {
                            string note = ResManager.LoadKDString("精确选单的调度计算没有获取到需求单据，请检查过滤方案", "015099000029443",
                                SubSystemType.MFG);
                            schedule.Notes = schedule.Notes + note;
                            continue;
                        }
                    }

                    // Each entry reads "orderName#filterSchemeName". It is produced only for form
                    // ids that GetOrderName knows and for filters found in the batch query above.
                    List<string> sSelectBillFilter = new List<string>();
                    // 记录选单的过滤条件
                    if (!ListUtils.IsEmpty(filterPolicyDics))
                    {
                        foreach (Tuple<string, string, string> reqType in kv.Value)
                        {
                            string filterId = reqType.Item2;
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterId))
                            {
                                continue;
                            }
                            DynamicObject filterDy = null;
                            if (filterPolicyDics.TryGetValue(filterId, out filterDy))
                            {
                                string orderNum = GetOrderName(reqType.Item1);
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(orderNum))
                                {
                                    sSelectBillFilter.Add(string.Format("{0}#{1}", orderNum, ((object)filterDy["FSCHEMENAME"]).ToString()));
                                }
                            }
                        }
                        if (!ListUtils.IsEmpty(sSelectBillFilter))
                        {
                            option.SetVariableValue("FSelectBillFilter", sSelectBillFilter);
                        }
                    }

                }

                // 执行计算
                RunMrp(scheduleCtx, diff, option);
            }
        }


        /// <summary>
        /// The form id is upper-cased before matching, so case does not matter. Unknown ids return
        /// an empty string, which makes Run leave that filter out of FSelectBillFilter. A null id
        /// would throw.
        /// </summary>
        private string GetOrderName(string p)
        {
            string name = string.Empty;
            switch (p.ToUpper())
            {
                case "PLN_REQUIREMENTORDER": // 需求单
                    name = "组织间需求单";
                    break;
                case "PLN_PLANORDER": // 记划订单
                    name = "计划订单";
                    break;
                case "SAL_SALEORDER": //销售
                    name = "销售订单";
                    break;
                case "PLN_FORECAST": // 预测
                    name = "预测单";
                    break;
                case "PRD_MO": // 生产
                    name = "生产订单";
                    break;
                case "SUB_SUBREQORDER": //委外
                    name = "委外订单";
                    break;
                default:
                    break;
            }
            return name;
        }
        #region 提计算

        public void Execute(ComputeContext computerCtx)
        {
            // The task must carry a "MrpRunParameters" dictionary with "mrpDataObject" and
            // "mrpOption" entries. A missing bill reaches RunMrp as null and is rejected there.
            var mrpRunPrmt = computerCtx.Task.Properties["MrpRunParameters"] as Dictionary<string, object>;
            Context ctx = computerCtx.Task.BOSContext;
            DynamicObject mrpDataObject = mrpRunPrmt["mrpDataObject"] as DynamicObject;
            OperateOption option = mrpRunPrmt["mrpOption"] as OperateOption;

            // The IOperationResult returned by RunMrp is not passed back to the compute context.
            RunMrp(ctx, mrpDataObject, option);
        }
        #endregion

        #region 系统函数
        /// <summary>
        /// 清空Mrp元数据缓存
        /// </summary>
        /// <param name="ctx"></param>
        public void CleareMrpMetaDataCache(Context ctx)
        {
            // Three caches are cleared: the MRP metadata cache for this context, the application
            // metadata cache, and the bill field link cache.
            MrpMetadataContext.ClearMetadataCache(ctx);
            AppMetadataContext.ClearMetadataCache();//清空基础资料元数据缓存
            MFGBillFieldLinkUtil.ClearDataMapObjectCache(ctx);
        }

        /// <summary>
        /// 清除MRP快照 ，帮助仓库主机用于释放库存物理空间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstComputerid"></param>
        public void CleareMrpSnapshot(Context ctx, List<string> lstComputerid, bool isNeedDeleteMrpLog)
        {
            // A null or empty list returns without opening a session scope.
            if (ListUtils.IsEmpty(lstComputerid))
            {
                return;
            }
            string[] fstrIds = lstComputerid.Distinct().ToArray();
            int count = fstrIds.Length;
            if (count <= 0)
            {
                return;
            }
            // The ids are written to a session temp table that the delete statements join against,
            // so any number of ids goes through the same SQL.
            using (var scope = new SessionScope())
            {
                // Child data is deleted first: option history, optional logs and the listed
                // related tables. The bills themselves are deleted next through the data manager,
                // and the temp table is dropped last, inside the scope.
                string tempId = AppServiceContext.DbUtils.CreateScopeTempTableForIndex(ctx, fstrIds, "TM_MFG_FSTRID");

                //先删除子对象数据
                DeleteMrpOption(ctx, tempId, isNeedDeleteMrpLog);
                // false selects the plain DELETE … WHERE EXISTS statements in DeleteMrpOtherData.
                DeleteMrpOtherData(ctx, tempId, false);

                //删除运算单
                FormMetadata fmmd = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
                MFGDataManagerUtil.DeleteDataNoCache(ctx, fstrIds, fmmd.BusinessInfo.GetDynamicObjectType());

                DBUtils.DropSessionTemplateTable(ctx, tempId);
            }
        }

        /// <summary>
        /// 批量清除大数据MRP快照 ，帮助仓库主机用于释放库存物理空间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstComputerid"></param>
        public void CleareBigDataMrpSnapshot(Context ctx, List<string> lstComputerid, bool isNeedDeleteMrpLog)
        {
            // Same flow as CleareMrpSnapshot, but deletes go through GetDeleteBigDataSql, and the
            // bill's entity tables are emptied by SQL instead of the data manager.
            if (ListUtils.IsEmpty(lstComputerid))
            {
                return;
            }

            string tempId;
            string[] fstrIds = lstComputerid.Distinct().ToArray();
            int count = fstrIds.Length;
            if (count <= 0)
            {
                return;
            }
            using (var scope = new SessionScope())
            {
                tempId = AppServiceContext.DbUtils.CreateScopeTempTableForIndex(ctx, fstrIds, "TM_MFG_FSTRID");

                //先删除子对象数据
                DeleteMrpOption(ctx, tempId, isNeedDeleteMrpLog);

                // true makes DeleteMrpOtherData build big-data delete statements as well.
                DeleteMrpOtherData(ctx, tempId, true);

                FormMetadata fmmd = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
                List<string> sqls = new List<string>();
                // Entities without a table, and T_MRP_DEMANDDATA_SRC, are skipped. Each remaining
                // entity deletes its own table and each split table, named table plus "_" plus
                // suffix. For example, T_X with suffixes A and B gives T_X, T_X_A and T_X_B.
                foreach (Entity entityValue in fmmd.BusinessInfo.Entrys)
                {
                    string tableName = entityValue.TableName;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tableName) || StringUtils.EqualsIgnoreCase(tableName, "T_MRP_DEMANDDATA_SRC"))
                    {
                        continue;
                    }
                    sqls.Add(AppServiceContext.DbUtils.GetDeleteBigDataSql(ctx, tableName, string.Format(" WHERE {1}.FID IN (SELECT B.FID FROM {0} B) ", tempId, tableName)));
                    foreach (SplitTable item in entityValue.SplitTables)
                    {
                        string spsql = string.Format("{0}_{1}", tableName, item.Suffix);
                        sqls.Add(AppServiceContext.DbUtils.GetDeleteBigDataSql(ctx, spsql, string.Format(" WHERE {1}.FID IN (SELECT B.FID FROM {0} B) ", tempId, spsql)));
                    }
                    if (ListUtils.IsEmpty(sqls))
                    {
                        continue;
                    }
                    // Statements run one entity at a time, and the list is cleared after each
                    // batch so the next entity starts empty.
                    DBUtils.ExecuteBatch(ctx, sqls, sqls.Count);
                    sqls.Clear();
                }
                DBUtils.DropSessionTemplateTable(ctx, tempId);

            }
        }

        private void DeleteMrpOtherData(Context ctx, string tempTableName, bool isBatch)
        {
            // 需要删除的表
            Dictionary<string, string> tables = new Dictionary<string, string>();
            // Each entry pairs a table with the column that holds the compute id. The reserve link
            // tables use FGENERATEID, all others a compute-id column.
            tables.Add("T_PLN_BomIntegrityCheck", "FComputeId"); //BOM子项完整性检查子对象
            tables.Add("T_PLN_MTRLDSDETAILDATA", "FComputeId"); // 物料委外转出金额分析明细子对象
            tables.Add("T_PLN_MTRLDSSUMMARYDATA", "FComputeId");// 物料委外转出金额分析子对象
            tables.Add("T_PLN_MTRLDSAUXPROPDATA", "FComputeId");// 物料委外转出金额分析辅助属性明细子表
            tables.Add("T_PLN_MTRLSUBSUGRPT", "FCOMPUTEID"); // 虚库领料需求分析报表
            tables.Add("T_PLN_EXPMSGADJUSTRECORD", "FCOMPUTEID"); // MRP异常消息调整记录
            tables.Add("T_PLN_MRPDELPLORECORD", "FCOMPUTEID"); // 运算单序列化信息
            tables.Add("T_MRP_RESERVELINK", "FGENERATEID"); // 预留
            tables.Add("T_MRP_RESERVELINKENTRY", "FGENERATEID"); // 预留
            List<string> deleteSqlList = new List<string>();

            foreach (var kvp in tables)
            {
                string sqlText = string.Empty;
                // In batch mode only the WHERE clause is built and GetDeleteBigDataSql produces
                // the statement. Otherwise, for T_MRP_RESERVELINK the text is "DELETE FROM
                // T_MRP_RESERVELINK WHERE EXISTS (SELECT 1 FROM <temp> B WHERE
                // T_MRP_RESERVELINK.FGENERATEID = B.FID);".
                if (isBatch)
                {
                    sqlText = string.Format("WHERE {1}.{2} IN (SELECT B.FID FROM {0} B) ", tempTableName, kvp.Key, kvp.Value);
                    sqlText = AppServiceContext.DbUtils.GetDeleteBigDataSql(ctx, kvp.Key, sqlText);
                }
                else
                {
                    sqlText = string.Format("DELETE FROM {1} WHERE EXISTS (SELECT 1 FROM {0} B WHERE {1}.{2} = B.FID);", tempTableName, kvp.Key, kvp.Value);
                }
                
                deleteSqlList.Add(sqlText);
            }
            // All nine statements are sent in one batch.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, deleteSqlList, deleteSqlList.Count);


            //删除硬预留SNAPSHOT运算时快照数据子表
            ReserveDataService dataServ = new ReserveDataService(ctx);
            // CleanConverLog takes no compute ids, so it runs once per cleanup call, whatever ids
            // were passed.
            dataServ.CleanConverLog();
        }

        private void DeleteMrpOption(Context ctx, string tempTableName, bool isNeedDeleteMrpLog)
        {
            List<long> ids = new List<long>();
            List<long> logIds = new List<long>();
            string sql = string.Empty;
            // Option rows are found through FComputeId and then deleted as PLN_PLANSCHEME_HIS
            // objects, after the reader has been closed.
            sql = string.Format("SELECT A.FID FROM T_PLN_MRPOPTION A INNER JOIN  {0} B ON A.FComputeId = B.FID ;", tempTableName);
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    ids.Add(Convert.ToInt64(reader[0]));
                }
            }

            // Log rows are collected, and later deleted as PLN_MRPLOG objects, only when the
            // caller asks for it.
            if (isNeedDeleteMrpLog)
            {
                //t_pln_mrplog
                string sqlLog = string.Format("SELECT A.FID from T_PLN_MRPLOG  A INNER JOIN  {0} B ON A.FCOMPUTEID = B.FID ;", tempTableName);
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlLog))
                {
                    while (reader.Read())
                    {
                        logIds.Add(Convert.ToInt64(reader[0]));
                    }
                }
            }
            if (!ListUtils.IsEmpty(ids))
            {
                FormMetadata fmmdhis = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME_HIS");
                // Ids are de-duplicated before deletion. Empty id lists skip loading the metadata.
                MFGDataManagerUtil.DeleteDataNoCache(ctx, ids.Distinct().ToArray(), fmmdhis.BusinessInfo.GetDynamicObjectType());
            }
            if (!ListUtils.IsEmpty(logIds))
            {
                FormMetadata fmmdlog = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPLOG");
                MFGDataManagerUtil.DeleteDataNoCache(ctx, logIds.Distinct().ToArray(), fmmdlog.BusinessInfo.GetDynamicObjectType());
            }
        }

        /// <summary>
        /// 创建差异化过程数据（请忽略真实意思）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        /// <returns></returns>
        private DynamicObject CreateDiffProcess(Context ctx, DynamicObject mrpDataObject)
        {
            // schedul_diff_002，调度易出现差异问题，首先通过选计方案生成计算单，然后更新数据
            string id = Convert.ToString(mrpDataObject["Id"]);
            // The query finds the template bill only when it exists and its status is not '0'.
            // This decides whether its result entries must be emptied in the copy.
            string sql = "select FID from T_MRP_COMPUTEBILL where FID=@FID  and FSTATUS<>'0' ";
            DynamicObjectCollection lastResults = null;
            try
            {
                // A database failure is written to the system log together with the database id
                // and then thrown on.
                lastResults = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@FID", KDDbType.String, id));
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "MrpPlanRun",
                string.Format("DBId:{0}", ctx == null ? "0" : ctx.DBId), ex);
                throw ex;
            }
            // The copy gets a fresh identity in both branches, so the template bill is never
            // overwritten by the run.
            DynamicObject diff = OrmUtils.Clone(mrpDataObject, mrpDataObject.DynamicObjectType, false, true) as DynamicObject;
            // When no row matched (status '0' or no bill), only the Id is cleared and the copied
            // entries stay. Otherwise status is reset to "0" and the material, demand, supply,
            // exception, progress and ComputeData entries are emptied.
            if (lastResults == null || lastResults.Count < 1) // 原单据已经完成，或者删除
            {
                diff["Id"] = "";
            }
            else
            {
                // 需要根据之前运算的记录检查是否可以重算
                MrpCalcBillView diffView = (MrpCalcBillView)diff;
                diffView.Id = "";
                diffView.Status = "0";
                diffView.MaterialDataList.Clear();
                diffView.DemandDataList.Clear();
                diffView.SupplyDataList.Clear();
                diffView.ExceptionDataList.Clear();
                diffView.MrpProgressDataList.Clear();
                diffView.PlanAreaDataList.Select(c => c.Id = "");
                diffView.ComputeDataList.Clear();
            }
            // 取单据号时，是否为计算单
            bool isMrpBill = Convert.ToBoolean(diff["IsMrpPlan"]);
            bool isMpsBill = Convert.ToBoolean(diff["IsMpsPlan"]);

            Dictionary<string, object> optParams = new Dictionary<string, object>();
            optParams["CodeTime"] = 0;
            optParams["UpdateMaxNum"] = 1;
            if (isMrpBill)
            {
                diff["BillNo"] = AppServiceContext.BusinessDataService.GetBillNo(ctx, "PLN_MRPCALCBILL", new DynamicObject[] { diff }, optParams, "7d6831e4597e4e5aaaabb590145c6dce").First().BillNo;
            }
            if (!isMrpBill)
            {// 不是MRP是MPS,都不是，则跳过加载
                if (isMpsBill)
                {
                    diff["BillNo"] = AppServiceContext.BusinessDataService.GetBillNo(ctx, "PLN_MRPCALCBILL", new DynamicObject[] { diff }, optParams, "a31d096c902a4fc3b8c19784b40f7f52").First().BillNo;
                }
            }
            // 转换为差异化过程单据后持久化
            AppServiceContext.DBService.AutoSetPrimaryKey(ctx, new DynamicObject[] { diff }, diff.DynamicObjectType);
            // The log line records the template id, the new id assigned by AutoSetPrimaryKey just
            // above, and the number of ComputeData rows carried over.
            LoggerWithContext.Info(ctx, "MrpScheduleRun_Begin",
                string.Format("SchBillId:{0},CalBillId:{1},CalDataCount:{2}", id, ((object)diff["Id"]).ToString(), ((MrpCalcBillView)diff).ComputeDataList.Count));

            return diff;
        }

        #endregion

        #region 运算过程

        /// <summary>
        /// 初始化该次MRP运算需要的一些数据，如进度缓存，在结果中返回等
        /// </summary>
        /// <param name="provider">服务提供者容器</param>
        /// <param name="mrpDataObject">MRP计算数据包</param>
        private void InitializeMrpRuntime(BizServiceContainer provider, DynamicObject mrpDataObject)
        {
            // The bill id is the key for both static caches, and ClearMrpRunTime removes it again.
            string mrpComputeId = ((MrpCalcBillView)(DynamicObject)mrpDataObject).Id;

            MrpProgressContext mrpProgress = new MrpProgressContext();

            // 1 缓存当次运算的进度
            dctMrpProgressCache.AddOrUpdate(mrpComputeId, mrpProgress, (k, v) => { return v; });
            // If the id is already cached, AddOrUpdate keeps the existing value, while the
            // container still receives the new progress context.
            provider.AddService(typeof(MrpProgressContext), mrpProgress);

            // 2 进度单元准备一个初始值
            MrpProgressObject progressObject = new MrpProgressObject();
            progressObject.ProgressMessage = ResManager.LoadKDString("正在初始化MRP计算环境...", "015094000003095", SubSystemType.MFG);
            // Logic units and GetMrpProgressRate read this object. The container is then cached
            // under the compute id, which makes the run visible to GetMrpProgressRate and Cancel.
            provider.AddService(typeof(IMrpProgressObject), progressObject);

            // 3 缓存运算Id及其服务容器
            dctMrpServiceProviderCache.AddOrUpdate(mrpComputeId, provider, (k, v) => { return v; });
        }

        /// <summary>
        /// 清理缓存资源，释放服务
        /// </summary>
        /// <param name="mrpDataObject">MRP数据包</param>
        /// <param name="result">执行运算的结果</param>
        /// <param name="provider">服务提供者容器</param>
        private void ClearMrpRunTime(DynamicObject mrpDataObject, IOperationResult result, BizServiceContainer provider)
        {
            // RunMrp always passes a container. The check only matters for other callers.
            if (provider == null)
            { return; }

            // 销毁临时数据
            MrpServiceContainerUtil.ClearMrpTemporaryData(provider);

            // 销毁全局数据上下文，临时表清理 
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            // The global context is missing when its constructor failed. Otherwise its metadata
            // table is reset before Dispose.
            if (mrpGlobalDataContext != null)
            {
                mrpGlobalDataContext.ResetMetadataTable();
                mrpGlobalDataContext.Dispose();
            }

            // 2015-3-17 上次忘了加if导致dyRootBill变空，下面赋值报错，把整个计算中断
            if (mrpDataObject != null)
            {
                // 清除运算服务容器
                IExtendServiceProvider tempProvider;
                // The container and the progress context are removed under the same id that
                // InitializeMrpRuntime used to add them.
                dctMrpServiceProviderCache.TryRemove(((MrpCalcBillView)(DynamicObject)mrpDataObject).Id, out tempProvider);

                // 清除运算进度上下文
                MrpProgressContext removedProgress = null;
                dctMrpProgressCache.TryRemove(((MrpCalcBillView)(DynamicObject)mrpDataObject).Id, out removedProgress);

                // The removed progress context is the run's result. It is null if the id had not
                // reached the cache.
                result.FuncResult = removedProgress;
            }
        }

        /// <summary>
        /// 替代(2.0以前)存储过程
        /// 修改MRP计算单【计算状态=计算中断】
        /// 存储过程名称：PRC_PLN_UPDATEMRPCALCBILLST
        /// </summary>
        /// <param name="provider">当次运算服务提供者</param>
        private void SetMrpErrorStatus(IExtendServiceProvider provider)
        {
            if (provider == null)
            { return; }
            MrpGlobalDataContext globalDataContext = provider.GetService<MrpGlobalDataContext>();
            Context ctx = provider.GetService<Context>();
            // Both the global context (for ComputeId) and the Context are required. Without
            // either, the bill row keeps its current status.
            if (globalDataContext == null || ctx == null)
            {
                // 无法获取账套上下问及环境上下文无法修改异常状态
                return;
            }

            // This marks the bill row itself as failed, apart from the log status, and runs from
            // RunMrp's catch block.
            DBUtils.Execute(ctx,
                string.Format("update t_mrp_computebill set fstatus='{0}' where fid=@FID",
                    MrpCalcBillStatus.KdFailed.ToString("D")),
                new List<SqlParam>() { new SqlParam("@FID", KDDbType.String, globalDataContext.ComputeId) }); // MRP计算【计算中断】
        }

        /// <summary>
        /// 检查与MRP运算冲突的要点（账套级）
        /// </summary>
        /// <param name="ctx">上下文</param>
        private void CheckMrpConflictPoint(Context ctx, BizServiceContainer provider)
        {
            // Conflict points registered for this database through RegisterMrpConflictPoint block
            // the new run.
            if (HasMrpConflictPoint(ctx))
            {
                // 取出这个账套产生的运算冲突点，这些冲突会阻止这次运算
                List<MrpConflictData> conflictDatas = null;
                dctMrpConflictDataCache.TryGetValue(ctx.DBId, out conflictDatas);
                if (conflictDatas == null)
                {
                    conflictDatas = new List<MrpConflictData>();
                }
                StringBuilder strConflict = new StringBuilder();
                int i = 1;
                foreach (MrpConflictData item in conflictDatas)
                {
                    // Each conflict becomes a numbered line, for example "1、first" then
                    // "2、second", using its ToString text.
                    strConflict.AppendFormat("{0}、{1}{2}", i, item.ToString(), Environment.NewLine);
                    i++;
                }

                if (strConflict.Length > 0)
                {
                    // The abort is raised through the container with the MrpConflictPointError id.
                    // RunMrp calls this before mrpRuning is set.
                    MrpServiceContainerUtil.ThrowAbortedException(provider, MFGErrorIdConst.PLNErrorId.MrpConflictPointError, strConflict.ToString());
                }
            }
        }

        /// <summary>
        /// 如果启用预留则清理异常预留信息
        /// </summary>
        /// <param name="mrpDataObject"></param>
        /// <param name="mrpGlobalDataContext"></param>
        private void ClearRLExceptionData(Context ctx, DynamicObject mrpDataObject, MrpGlobalDataContext mrpGlobalDataContext)
        {
            // Cleanup happens only when reserve is enabled, no other MRP table slot is in use, and
            // the bill's ClearRLException flag is set.
            if (!mrpGlobalDataContext.EnabledReserve)
            {
                return;
            }

            // 如果有其他运算在运行则不允许进行清理
            string sql = string.Format(" SELECT TOP 1 1 FROM T_MRP_MRPTABLEMANAGE WHERE FISUSED='1' AND FID<>{0} ", mrpGlobalDataContext.TableIndex);
            // Any used row in T_MRP_MRPTABLEMANAGE other than this run's TableIndex means another
            // computation is active, so the cleanup is skipped. ExecuteScalar falls back to 0 when
            // no row is returned.
            int count = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            if (count > 0)
            {
                return;
            }

            // 取清理的参数
            if (!mrpDataObject.GetDynamicValue<bool>("ClearRLException", false))
            {
                return;
            }

            // 得到清理的数据
            IReserveDataAnalysisService serv = AppServiceContext.GetService<IReserveDataAnalysisService>();
            ReserveDataAnalysisOption reserveOption = new ReserveDataAnalysisOption();
            OperateOption queryOpt = OperateOption.Create();
            // The exception data is queried with a default analysis option, not limited by the
            // bill.
            IOperationResult result = serv.GetReserveExceptData(ctx, reserveOption, queryOpt);

            //重新格式化查询出来的数据 为清理需要的养料
            List<Tuple<DynamicObject, DynamicObjectCollection>> datasource = result.FuncResult as List<Tuple<DynamicObject, DynamicObjectCollection>>;

            if (ListUtils.IsEmpty(datasource))
            {
                return;
            }

            List<DynamicObject> reserveExceptDatas = new List<DynamicObject>();

            // Only the header object of each pair is collected. The detail collections are not
            // passed to the clearing call.
            foreach (Tuple<DynamicObject, DynamicObjectCollection> item in datasource)
            {
                reserveExceptDatas.Add(item.Item1);
            }

            // The same option object used for the query carries the collected data into
            // ClearReserveExceptData.
            queryOpt.SetVariableValue("ReserveExceptDatas", reserveExceptDatas);

            //清理
            serv.ClearReserveExceptData(ctx, queryOpt);
        }

        /// <summary>
        /// 规划前自动回写逻辑处理（自动回写需求和供给单据）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpDataObject">数据模型</param>
        /// <param name="dtSysDate">系统时间</param>
        private void WriteOff(Context ctx, DynamicObject mrpDataObject, DateTime dtSysDate)
        {
            //根据方案设置确定是否自动回写需求和供应单据
            MrpCalcBillView view = (MrpCalcBillView)mrpDataObject;
            // The plan scheme is reloaded from the database by the bill's scheme id, so the
            // current scheme settings apply.
            long planSchemeId = view.PlanSchemaId_Id;
            FormMetadata plansSchemeMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            var planScheme = AppServiceContext.ViewService.LoadSingle(ctx, planSchemeId, plansSchemeMetadata.BusinessInfo.GetDynamicObjectType());
            PlanSchemaDataView schemeView = (PlanSchemaDataView)(DynamicObject)planScheme;
            DynamicObject planSchemeObject = (DynamicObject)schemeView;
            // Without at least one selected DSOption row of FormType "3", the method returns
            // early. Neither write-off nor the appending of ComputeData rows happens.
            int planSchemeDSOptionRow = schemeView.DSOptionList.Where(c => c.IsSelect == true && c.FormType == "3").Count();
            if (planSchemeDSOptionRow <= 0)
            {
                return;
            }
            DynamicObject otherOptions = planSchemeObject.GetDynamicObjectItemValue<DynamicObjectCollection>("OtherOption", null).FirstOrDefault();
            //先规划前回写开关打开，才执行回写操作
            bool isWriteOff = otherOptions.GetDynamicObjectItemValue<bool>("AutoWriteOff", false);
            //是否开启多组织回写
            bool isEnableMultiOrgWriteOff = Convert.ToBoolean(AppServiceContext.CommonService.GetSystemProfile<int>(ctx, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));

            // Write-off runs only when the system parameter enables multi-org write-off, the
            // scheme's AutoWriteOff is set, and a write-off scheme is configured.
            if (isEnableMultiOrgWriteOff)
            {
                if (isWriteOff)
                {
                    DynamicObject scheme = GetWriteOffScheme(ctx, schemeView);

                    if (scheme != null)
                    {
                        //计算起始时间(计划方案的日期及范围值)往前推N天的数据倒冲领料
                        int backTraceRange = 0;
                        // With unit "M", CsdWillDays is multiplied by 30. For example, 2 months
                        // give 60 days, and endDate is midnight of the system date minus 60 days.
                        if (schemeView.CalcOptionList.First().DateUnit.EqualsIgnoreCase("M"))
                        {
                            backTraceRange = (int)schemeView.CalcOptionList.First().CsdWillDays * 30;
                        }
                        else
                        {
                            backTraceRange = (int)schemeView.CalcOptionList.First().CsdWillDays;
                        }
                        DateTime tmpEndDate = dtSysDate;
                        var endDate = tmpEndDate.Date.AddDays(-backTraceRange);

                        long defaultDays = scheme.GetDynamicObjectItemValue<DynamicObjectCollection>("WriteOffParam", null)
                            .Select(d => d.GetDynamicObjectItemValue<long>("DefaultDays", 0L)).FirstOrDefault();
                        // DefaultDays moves forward from the system date, and the time is set to
                        // 23:59:59. For example, 10:00 with DefaultDays 5 gives 23:59:59 five days
                        // later.
                        var tmpStartDate = tmpEndDate.AddDays(defaultDays);
                        DateTime startDate = Convert.ToDateTime(tmpStartDate.ToString("yyyy/MM/dd") + " 23:59:59");
                        bool isUnshippedQtyOnly = scheme.GetDynamicObjectItemValue<DynamicObjectCollection>("WriteOffParam", null)
                            .Select(d => d.GetDynamicObjectItemValue<bool>("UnshippedQtyOnly", false)).FirstOrDefault();
                        // With UnshippedQtyOnly, an extra date is passed: the first day of the
                        // current month from the local clock. For example, day 17 minus 16 days
                        // gives day 1, at the same time of day.
                        if (isUnshippedQtyOnly)
                        {
                            //暂时只修正老入口开启多组织逻辑
                            Kingdee.BOS.App.ServiceHelper.GetService<INewWriteOffService>().AutoWriteOff(ctx, scheme, endDate, startDate,
                                DateTime.Now.AddDays(-(DateTime.Now.Day - 1)));
                        }
                        else
                        {
                            Kingdee.BOS.App.ServiceHelper.GetService<INewWriteOffService>().AutoWriteOff(ctx, scheme, endDate, startDate);
                        }

                    }
                }
            }
            //获取需要参与云图自动回写需求和供应单据的单据行数据（回写后的数据需重新获取 后面虚拟交货要用）
            var result = GetDataByWriteOffResult(ctx, schemeView, view, isEnableMultiOrgWriteOff);
            // Every returned line becomes a new ComputeData row on the bill, appended to any
            // existing rows. This happens even when no write-off ran, and after InitMrpLogService
            // has already recorded IsFullCal.
            foreach (DynamicObject item in result)
            {
                MrpCalcBillView.ComputeData model = ((MrpCalcBillView)mrpDataObject).ComputeDataList.AddNew();
                model.RelationBillNo = item.GetDynamicObjectItemValue<string>("FBillNo", null);
                model.RelationEntryId = item.GetDynamicObjectItemValue<string>("FEntryId", null);
                model.RelationEntrySeq = item.GetDynamicObjectItemValue<long>("FSeq", 0);
                model.RelationFormId_Id = item.GetDynamicObjectItemValue<string>("FFormId", null);
                model.RelationInterId = item.GetDynamicObjectItemValue<string>("FId", null);
                model.RelationMaterialId_Id = item.GetDynamicObjectItemValue<long>("FMaterialId", 0);
                model.BomId_Id = item.GetDynamicObjectItemValue<long>("FBomId", 0);
                model.DemandOrgId_Id = item.GetDynamicObjectItemValue<long>("FDemandOrgId", 0);
            }
        }

        private List<DynamicObject> GetDataByWriteOffResult(Context ctx, PlanSchemaDataView planSchemeDataView, MrpCalcBillView mrpCalcBillView, bool isEnableMultiOrgWriteOff)
        {
            // Selected DSOption rows are split by FormType: "2" goes to GetSoEntryIdByFilter, "1"
            // to GetFoEntryIdByFilter and "6" to GetRoEntryIdByFilter.
            List<object> lstSo = (from c in planSchemeDataView.DSOptionList
                                  where c.IsSelect == true
                                     && c.FormType == "2"
                                  select c as object).ToList();
            List<object> lstFo = (from c in planSchemeDataView.DSOptionList
                                  where c.IsSelect == true
                                     && c.FormType == "1"
                                  select c as object).ToList();
            List<object> lstRo = (from c in planSchemeDataView.DSOptionList
                                  where c.IsSelect == true
                                     && c.FormType == "6"
                                  select c as object).ToList();

            //获取所选计划区域的供给、需求组织
            List<long> lstDemandOrg = (from c in planSchemeDataView.PlanAreaOptionList select c.DemandOrgId_Id).ToList<long>();
            List<long> lstSupplyOrg = (from c in planSchemeDataView.PlanAreaOptionList select c.SupplyOrgId_Id).ToList<long>();

            // 如果是MPS，则不参与运算的数据为：MPS确认需求，销售订单（MPS）

            bool isMpsBill = false;
            // The MPS flag is set only for a bill that is MPS and not MRP, so a bill flagged as
            // both is filtered as MRP.
            if (!mrpCalcBillView.IsMrpPlan && mrpCalcBillView.IsMpsPlan)
            {
                isMpsBill = true;
            }

            DynamicObjectCollection soIdEntry;
            DynamicObjectCollection foIdEntry;
            DynamicObjectCollection roIdEntry = null;
            long wirteOffSchemeId = planSchemeDataView.DataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>("OtherOption", null).FirstOrDefault().GetDynamicObjectItemValue<long>("WriteOffScheme_Id", 0);
            // With multi-org write-off, the write-off scheme id is passed and requirement orders
            // are also queried. Otherwise roIdEntry stays null and no PLN_REQUIREMENTORDER lines
            // are returned.
            if (isEnableMultiOrgWriteOff)
            {
                soIdEntry = Kingdee.BOS.App.ServiceHelper.GetService<IMrpWizardService>().GetSoEntryIdByFilter(ctx, lstSo, lstDemandOrg, lstSupplyOrg, isMpsBill, true, true, wirteOffSchemeId);
                foIdEntry = Kingdee.BOS.App.ServiceHelper.GetService<IMrpWizardService>().GetFoEntryIdByFilter(ctx, lstFo, lstDemandOrg, isMpsBill, true,true, wirteOffSchemeId);
                roIdEntry = Kingdee.BOS.App.ServiceHelper.GetService<IMrpWizardService>().GetRoEntryIdByFilter(ctx, lstRo, lstDemandOrg, isMpsBill, true,true, wirteOffSchemeId);
            }
            else
            {
                soIdEntry = Kingdee.BOS.App.ServiceHelper.GetService<IMrpWizardService>().GetSoEntryIdByFilter(ctx, lstSo, lstDemandOrg, lstSupplyOrg, isMpsBill, true, false, 0);
                foIdEntry = Kingdee.BOS.App.ServiceHelper.GetService<IMrpWizardService>().GetFoEntryIdByFilter(ctx, lstFo, lstDemandOrg, isMpsBill, true,false, 0);
            }
            
            List<long> soEntryIds = new List<long>();
            List<long> foEntryIds = new List<long>();
            List<long> roEntryIds = new List<long>();
            // The first two results are read by "fentryid". The requirement order result is read
            // by "fid", which is joined below against the bill's FId.
            if (soIdEntry != null) { soEntryIds = soIdEntry.Select(c => Convert.ToInt64(c["fentryid"])).ToList(); }
            if (foIdEntry != null) { foEntryIds = foIdEntry.Select(c => Convert.ToInt64(c["fentryid"])).ToList(); }
            if (roIdEntry != null) { roEntryIds = roIdEntry.Select(c => Convert.ToInt64(c["fid"])).ToList(); }
            List<DynamicObject> dataSourceLine = new List<DynamicObject>();
            if (soEntryIds != null && soEntryIds.Count > 0)
            {
                // Each query joins the id list, expanded by fn_StrSplit, to the entry key and
                // aliases its columns to the shared names (FId, FFormId, FBillNo, FMaterialId,
                // FEntryId, FSeq, FBomId, FDemandOrgId) that WriteOff reads.
                QueryBuilderParemeter soLine = new QueryBuilderParemeter();
                soLine.FormId = "SAL_SaleOrder";
                soLine.SelectItems = SelectorItemInfo.CreateItems("FID as FId", "FOBJECTTYPEID as FFormId", "FBillNo as FBillNo", "FMaterialId as FMaterialId", "FSaleOrderEntry_FEntryId as FEntryId", "FSaleOrderEntry_FSeq as FSeq", "FBomId as FBomId", "FSaleOrgId as FDemandOrgId");
                ExtJoinTableDescription extSoLine = new ExtJoinTableDescription();
                extSoLine.TableName = "table(fn_StrSplit(@spPKValue,',',1))";
                extSoLine.TableNameAs = "sp";
                extSoLine.FieldName = "FId";
                extSoLine.ScourceKey = "FSaleOrderEntry_FEntryId";
                soLine.ExtJoinTables.Add(extSoLine);
                soLine.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, soEntryIds.Distinct().ToArray()));
                dataSourceLine.AddRange(AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, soLine).Select(c => c).ToList());
            }
            if (foEntryIds != null && foEntryIds.Count > 0)
            {
                QueryBuilderParemeter foLine = new QueryBuilderParemeter();
                foLine.FormId = "PLN_FORECAST";
                foLine.SelectItems = SelectorItemInfo.CreateItems("FID as FId", "FFORMID as FFormId", "FBillNo as FBillNo", "FMaterialID as FMaterialId", "FEntity_FEntryId as FEntryId", "FEntity_FSeq as FSeq", "FBomID as FBomId", "FForeOrgId as FDemandOrgId");
                ExtJoinTableDescription extFoLine = new ExtJoinTableDescription();
                extFoLine.TableName = "table(fn_StrSplit(@spPKValue,',',1))";
                extFoLine.TableNameAs = "sp";
                extFoLine.FieldName = "FId";
                extFoLine.ScourceKey = "FEntity_FEntryId";
                foLine.ExtJoinTables.Add(extFoLine);
                foLine.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, foEntryIds.Distinct().ToArray()));
                dataSourceLine.AddRange(AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, foLine).Select(c => c).ToList());
            }

            if (roEntryIds != null && roEntryIds.Count > 0)
            {
                QueryBuilderParemeter roLine = new QueryBuilderParemeter();
                roLine.FormId = "PLN_REQUIREMENTORDER";
                // The requirement order query takes the material and the demand org from its
                // supply fields. It selects no FEntryId or FSeq column.
                roLine.SelectItems = SelectorItemInfo.CreateItems("FID as FId", "FFORMID as FFormId", "FBillNo as FBillNo", "FSupplyMaterialId as FMaterialId",  "FBomId as FBomId", "FSupplyOrgId as FDemandOrgId");
                ExtJoinTableDescription extRoLine = new ExtJoinTableDescription();
                extRoLine.TableName = "table(fn_StrSplit(@spPKValue,',',1))";
                extRoLine.TableNameAs = "sp";
                extRoLine.FieldName = "FId";
                extRoLine.ScourceKey = "FId";
                roLine.ExtJoinTables.Add(extRoLine);
                roLine.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, roEntryIds.Distinct().ToArray()));
                dataSourceLine.AddRange(AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, roLine).Select(c => c).ToList());
            }
            // Lines come back in query order: SAL_SaleOrder first, then PLN_FORECAST, then
            // PLN_REQUIREMENTORDER.
            return dataSourceLine;
        }

        private DynamicObject GetWriteOffScheme(Context ctx, PlanSchemaDataView planSchemeDataView)
        {
            // The write-off scheme id comes from the first OtherOption row. A value of 0 or less
            // means no scheme, so WriteOff skips the write-off service.
            long writeOffSchemeId = planSchemeDataView.DataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>("OtherOption", null).FirstOrDefault().GetDynamicObjectItemValue<long>("WriteOffScheme_Id", 0);
            if (writeOffSchemeId <= 0)
            {
                return null;
            }
            FormMetadata plansSchemeMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "REQ_WRITEOFFSCHEME", true);
            // The scheme is loaded as a REQ_WRITEOFFSCHEME object. Its WriteOffParam entries
            // supply DefaultDays and UnshippedQtyOnly.
            return AppServiceContext.ViewService.LoadSingle(ctx, writeOffSchemeId, plansSchemeMetadata.BusinessInfo.GetDynamicObjectType());
        }
        #endregion
    
        /// <summary>
        /// Builds the MRP metadata context (forms, parameters) ahead of the first computation; the
        /// filters of the plan work bench queue it when they open.
        /// </summary>
        public void AccelerateMrpCompute(Context ctx)
        {
            // The returned context is discarded. The call is made only for what Instance does with
            // ctx.
            MrpMetadataContext.Instance(ctx);
        }
}
}
