/*
 * Drives one material demand-supply collection run. Each constructor records the context and
 * compute id, tries to get the implementation register from an optional extension type by
 * reflection, builds the shared CalcDataContext, and calls Initialize. Initialize fills a service
 * container and creates the logic units in Seq order. Run calls Do and then AfterDo on each unit
 * in turn while updating a task progress item, and RunBS does the same without progress. Both end,
 * even on failure, by marking three dynamic tables as unused in T_PLN_PLNTABLEMANAGE and
 * truncating and dropping the seven temporary tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    /// <summary>
    /// 计算引擎
    /// </summary>
    public class CalcEngine
    {
        /// <summary>
        /// 物控核心扩展服务容器
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 元数据上下文
        /// </summary>
        protected MetaDataContext MetaDataContext { get; private set; }

        /// <summary>
        /// 计算数据上下文
        /// </summary>
        protected CalcDataContext CalcDataContext { get; private set; }

        /// <summary>
        /// 逻辑单元
        /// </summary>
        protected List<ICalcLogicUnit> LogicUnits { get; private set; }

        /// <summary>
        /// 计划方案内码
        /// </summary>
        protected string ComputeId { get; private set; }

        /// <summary>
        /// 任务内码
        /// </summary>
        protected string TaskId { get; private set; }

        /// <summary>
        /// 实现类注册管理
        /// </summary>
        protected CalcImplClassRegister Register { get; private set; }

        /// <summary>
        /// 物控核心计算引擎
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="strComputeId">方案ID</param>
        public CalcEngine(Context ctx, string strComputeId)
        {
            this.Context = ctx;
            this.ComputeId = strComputeId;

            try
            {
                // The extension type is looked up by name, and if it resolves, its parameterless
                // GetRegister method supplies the register.
                var classType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption,IxbeNo.MFG.PLN.App.Core.Ext");
                // If the type does not resolve, Register stays null here and Initialize creates a
                // default register.
                if (classType != null)
                {
                    var item = Activator.CreateInstance(classType);
                    var getRegisterMethod = classType.GetMethod("GetRegister");
                    this.Register = getRegisterMethod.Invoke(item, null) as CalcImplClassRegister;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or invoking the extension falls back to a default
                // register built from the context, and the error is logged.
                this.Register = new CalcImplClassRegister(this.Context);

                Kingdee.BOS.Log.LoggerWithContext.Error(ctx, "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption", ex.Message, ex);
            }
            // This overload never uses IsSimMrp mode, so the TS_ table names keep their fixed
            // defaults.
            this.CalcDataContext = new CalcDataContext(ctx, this.ComputeId, isSimMrp: false, Kingdee.BOS.Orm.OperateOption.Create());
            this.Initialize();
        }

        /// <summary>
        /// 物控核心计算引擎
        /// </summary>
        public CalcEngine(Context ctx, string strComputeId, string taskId)
        {
            this.Context = ctx;
            this.ComputeId = strComputeId;
            // TaskId is what Run uses to look up the progress item; the two-argument constructor
            // leaves it unset.
            this.TaskId = taskId;

            try
            {
                var classType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption,IxbeNo.MFG.PLN.App.Core.Ext");
                if (classType != null)
                {
                    var item = Activator.CreateInstance(classType);
                    var getRegisterMethod = classType.GetMethod("GetRegister");
                    this.Register = getRegisterMethod.Invoke(item, null) as CalcImplClassRegister;
                }
            }
            catch (Exception ex)
            {
                this.Register = new CalcImplClassRegister(this.Context);
                
                Kingdee.BOS.Log.LoggerWithContext.Error(ctx, "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption", ex.Message, ex);
            }
            this.CalcDataContext = new CalcDataContext(ctx, this.ComputeId, isSimMrp: false, Kingdee.BOS.Orm.OperateOption.Create());
            this.Initialize();
        }

        /// <summary>
        /// 物控核心计算引擎
        /// </summary>
        public CalcEngine(Context ctx, string strComputeId, string taskId, OperateOption option)
        {
            this.Context = ctx;
            this.ComputeId = strComputeId;
            this.TaskId = taskId;
            bool isSimMrp = false;
            // isSimMrp starts false and is read from the option's IsSimMrp variable. The same
            // option is passed on, so CalcDataContext can read the TS_ table names from it.
            option.TryGetVariableValue<bool>("IsSimMrp", out isSimMrp);

            try
            {
                var classType = TypesContainer.GetOrRegister("IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption,IxbeNo.MFG.PLN.App.Core.Ext");
                if (classType != null)
                {
                    var item = Activator.CreateInstance(classType);
                    var getRegisterMethod = classType.GetMethod("GetRegister");
                    this.Register = getRegisterMethod.Invoke(item, null) as CalcImplClassRegister;
                }
            }
            catch (Exception ex)
            {
                this.Register = new CalcImplClassRegister(this.Context);
                
                Kingdee.BOS.Log.LoggerWithContext.Error(ctx, "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcEngineConstructOption", ex.Message, ex);
            }
            this.CalcDataContext = new CalcDataContext(ctx, this.ComputeId, isSimMrp: isSimMrp, option);
            this.Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Order matters here. Context and CalcDataContext are added before the metadata
            // objects that receive the provider, and every service is in place before the logic
            // units are created. Each unit's Initialize reads Context, CalcDataContext,
            // MetaDataContext and CalcImplClassRegister from this provider.
            ExtendServiceProvider = new BizServiceContainer();
            var serviceContainer = ExtendServiceProvider.GetService<IServiceContainer>();
            serviceContainer.AddService(typeof(Context), Context);
            serviceContainer.AddService(typeof(CalcDataContext), CalcDataContext);
            
            var metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(Context);
            serviceContainer.AddService(typeof(IMetaDataService), metaDataService);

            var metaDataMgr = new DynamicMetaDataManager(ExtendServiceProvider);
            serviceContainer.AddService(typeof(DynamicMetaDataManager), metaDataMgr);

            MetaDataContext = new MetaDataContext(ExtendServiceProvider);
            serviceContainer.AddService(typeof(MetaDataContext), MetaDataContext);

            // Covers the path where the extension type did not resolve and no exception set a
            // fallback.
            if (Register == null)
            {
                Register = new CalcImplClassRegister(Context);
            }
            serviceContainer.AddService(typeof(CalcImplClassRegister), Register);

            RegisterLogicUnits();
        }

        /// <summary>
        /// 注册实现类信息
        /// </summary>
        private void RegisterLogicUnits()
        {
            LogicUnits = new List<ICalcLogicUnit>();
            // Sorting and reassigning keeps Register.LogicUnits in the same order as LogicUnits.
            // Run relies on this when it takes each step's Description by index.
            Register.LogicUnits = Register.LogicUnits.OrderBy(o => o.Seq).ToList();
            foreach (var tmp in Register.LogicUnits)
            {
                try
                {
                    var classType = TypesContainer.GetOrRegister(string.Format("{0},{1}", tmp.ImplClassFullName, tmp.AssemblyName));
                    var item = Activator.CreateInstance(classType) as ICalcLogicUnit;
                    // Unlike data policies, a unit is added before its Initialize, so a unit whose
                    // Initialize throws stays in the list and is still run.
                    this.LogicUnits.Add(item);
                    item.Initialize(ExtendServiceProvider);
                }
                catch (Exception ex)
                {
                    var errorMsg = string.Format("{0}: {1}", tmp.ImplClassFullName, ex.Message);
                    // A failing unit is logged with its class name, and the loop continues with
                    // the next one.
                    Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PLN", errorMsg, ex);
                }
            }
        }

        /// <summary>
        /// 执行计算任务
        /// </summary>
        /// <returns></returns>
        public void Run()
        {
            try
            {
                var progressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(Context, TaskId);
                // Without a stored progress item a fresh one is used, so the updates below still
                // have a target.
                if (ObjectUtils.IsNullOrEmpty(progressItem))
                {
                    progressItem = new TaskProgressItem();
                }
                progressItem.Message = ResManager.LoadKDString("正在收集物料供需数据", "015094000027953", SubSystemType.MFG);
                progressItem.ProgressValue = 10;
                // The 80 points between the starting 10 and the final 99 are split by integer
                // division. For example, 4 units give a step of 20, so progress goes 30, 50, 70,
                // 90 and then 99. With 3 units the step is 26, and progress reaches 88 before
                // jumping to 99.
                int step = 80 / this.LogicUnits.Count;
                int index = 0;
                //循环调用各逻辑单元
                foreach (var tmp in this.LogicUnits)
                {
                    progressItem.ProgressValue += step;
                    // The guard keeps the previous message when the register list has no entry at
                    // this index.
                    if (Register.LogicUnits.Count > index)
                    {
                        progressItem.Message = Register.LogicUnits[index].Description;
                    }
                    index++;
                    tmp.Do();
                    // AfterDo follows each Do directly, so a unit's statistics refresh happens
                    // before the next unit starts.
                    tmp.AfterDo();
                }
                progressItem.ProgressValue = 99;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs whether or not a unit threw. It releases the slots of the detail, summary
                // and aux-property dynamic tables by clearing FISUSED for each one's form id and
                // table index.
                var strSql = "UPDATE T_PLN_PLNTABLEMANAGE SET FISUSED = '0' WHERE FBIZFORMID = @FormId AND FINDEX = @TableIndex";
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSDetailData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSDetailData.DynamicTableIndex) });
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSSummaryData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSSummaryData.DynamicTableIndex) });
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSAuxPropData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSAuxPropData.DynamicTableIndex) });

                //批量清除临时表
                var arrTbl = new string[] 
                {
                    this.CalcDataContext.T_MRP_DEMANDDATA,
                    this.CalcDataContext.T_MRP_DEMANDDATA_F,
                    this.CalcDataContext.T_MRP_RESERVELINK,
                    this.CalcDataContext.T_MRP_RESERVELINKENTRY,
                    this.CalcDataContext.T_MRP_SUPPLYDATA,
                    this.CalcDataContext.T_MRP_MATERIALDATA,
                    this.CalcDataContext.T_MRP_MATERIALDATA_C
                };
                // All seven T_ temporary tables reserved by CalcDataContext are truncated and
                // dropped, while the TS_ tables are left alone.
                AppServiceContext.DbUtils.TruncateAndDropTmpTbl(Context, arrTbl.ToList());
            }
        }

        /// <summary>
        /// 执行计算任务
        /// </summary>
        /// <returns></returns>
        public void RunBS()
        {
            // Same unit loop as Run, without progress reporting, so TaskId is not needed.
            try
            {
                //循环调用各逻辑单元
                foreach (var tmp in this.LogicUnits)
                {
                    tmp.Do();
                    tmp.AfterDo();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Same cleanup as Run, so a run through either entry point releases the same slots
                // and temporary tables.
                var strSql = "UPDATE T_PLN_PLNTABLEMANAGE SET FISUSED = '0' WHERE FBIZFORMID = @FormId AND FINDEX = @TableIndex";
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSDetailData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSDetailData.DynamicTableIndex) });
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSSummaryData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSSummaryData.DynamicTableIndex) });
                DBUtils.Execute(this.Context, strSql, new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, MetaDataContext.PLN_MtrlDSAuxPropData.FormId), new SqlParam("@TableIndex", KDDbType.Int32, MetaDataContext.PLN_MtrlDSAuxPropData.DynamicTableIndex) });

                //批量清除临时表
                var arrTbl = new string[] {
                    this.CalcDataContext.T_MRP_DEMANDDATA,
                    this.CalcDataContext.T_MRP_DEMANDDATA_F,
                    this.CalcDataContext.T_MRP_RESERVELINK,
                    this.CalcDataContext.T_MRP_RESERVELINKENTRY,
                    this.CalcDataContext.T_MRP_SUPPLYDATA,
                    this.CalcDataContext.T_MRP_MATERIALDATA,
                    this.CalcDataContext.T_MRP_MATERIALDATA_C
                };
                AppServiceContext.DbUtils.TruncateAndDropTmpTbl(Context, arrTbl.ToList());

            }
        }
    }
}
