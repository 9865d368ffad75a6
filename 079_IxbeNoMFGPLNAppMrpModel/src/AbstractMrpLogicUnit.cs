/*
 * Base class for an MRP logic unit, a step in the calculation chain that owns and runs a list of
 * data policies. InitializeContext must be called first. It fetches the shared services, builds
 * DataPolicies (loaded from the database by default when the id is positive), raises the plugin
 * event with that list, reads the progress message attribute, and calls OnInitializeLogicUnit.
 * Execute checks the before-hook, the global cancel flag and plugin cancellation, then runs
 * OnExecuteLogicUnit, which executes the policies either as parallel tasks or one after another
 * with logging and progress updates. AfterExecuteLogicUnit then refreshes table statistics for the
 * names given by GetOptimizationTableNames, unless a plugin's state query cancels it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 计算流逻辑单元
    /// <para>设计特点：支持运算逻辑链的前一个逻辑单元向当前逻辑单元 传递数据方法</para>
    /// </summary>
    public abstract class AbstractMrpLogicUnit : AbstractMrpProgressObject, IMrpLogicUnit
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// Mrp元数据存取接口
        /// </summary>
        public MrpMetadataContext MrpMetadataContext { get; private set; }
        /// <summary>
        /// Mrp全局数据上下文
        /// </summary>
        public MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        
        /// <summary>
        /// 服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        /// <summary>
        /// 是否是独立策略集
        /// <para>如果该逻辑单元的数据策略间相互独立，没有任何交叉，仅作为临时的工作数据存在，为了提高效率，可以开启多线程独立运行各个策略。</para>
        /// </summary>
        public virtual bool InDependentPolicy
        {
            // The default is false, so OnExecuteLogicUnit runs policies sequentially unless a
            // subclass returns true.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 执行插件的代理对象
        /// </summary>
        protected MrpComputePlugInProxy PlugInProxy { get; set; }

        /// <summary>
        /// 逻辑单元名称,唯一标示当前计算逻辑单元
        /// </summary>
        public virtual string Name
        {
            get { return this.GetType().AssemblyQualifiedName; }
        }

        /// <summary>
        /// 逻辑单元实例所依赖的数据策略列表，该列表是数据库配置的策略列表对象实例。
        /// </summary>
        internal IList<IMrpDataPolicy> DataPolicies { get; private set; }
        /// <summary>
        /// Passed as the Description of every plugin event argument this class raises.
        /// </summary>
        public abstract string Description { get; }

        #region public member
        /// <summary>
        /// 执行计算逻辑单元
        /// </summary>
        public void Execute()
        {
            // A true return skips the cancel check, the plugin events and all policy execution.
            if (BeforeExecuteLogicUnit())
            {
                return;
            }
            //用户取消运算
            if (MrpGlobalDataContext.IsMrpCancel)
            {
                // User cancellation becomes a KDBusinessException at the start of a unit. The
                // policy loops in OnExecuteLogicUnit do not check the flag.
                throw new KDBusinessException("MRP-OPCANCEL", ResManager.LoadKDString("用户取消本次MRP运算!", "0151515153518000016632", SubSystemType.PLN));
            }

            CultureInfoUtils.SetCurrentLanguage(Context, Context.UserLocale.LCID);

            if (PlugInProxy != null)
            {
                BeforeExecuteLogicUnitEventArgs e = new BeforeExecuteLogicUnitEventArgs() { Name = Name, Description = Description };
                PlugInProxy.FireBeforeExecuteLogicUnit(e);
                if (e.Cancel == true)
                {
                    return;
                }
            }

            OnExecuteLogicUnit();

            if (PlugInProxy != null)
            {
                // Plugins are queried at the AfterDataPolicyExecute point. CancelOperation
                // suppresses only AfterExecuteLogicUnit, which by default is the statistics
                // update; the after-event below is still raised.
                OnQueryLogicUnitStateArgs e = new OnQueryLogicUnitStateArgs() { Name = Name, Description = Description,
                    QueryTimepoint = Enums.Enu_MrpQueryTimepoint.AfterDataPolicyExecute };
                PlugInProxy.FireOnQueryLogicUnitState(e);
                if (!e.CancelOperation)
                {
                    AfterExecuteLogicUnit();
                }
            }
            else
            {
                // Without a proxy, the after-hook always runs.
                AfterExecuteLogicUnit();
            }

            if (PlugInProxy != null)
            {
                AfterExecuteLogicUnitEventArgs e = new AfterExecuteLogicUnitEventArgs() { Name = Name, Description = Description };
                PlugInProxy.FireAfterExecuteLogicUnit(e);
            }
        }

        /// <summary>
        /// 初始化逻辑单元的上下文关系
        /// </summary>
        /// <param name="lLogicId">逻辑单元主键标识</param>
        /// <param name="serviceProvider">服务工厂</param>
        public void InitializeContext(Int64 lLogicId, IExtendServiceProvider serviceProvider)
        {
            this.ExtendServiceProvider = serviceProvider;
            this.Context = serviceProvider.GetService<Context>();
            this.MrpMetadataContext = ExtendServiceProvider.GetService<MrpMetadataContext>();
            this.MrpGlobalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            this.PlugInProxy = ExtendServiceProvider.GetService<MrpComputePlugInProxy>();

            // Starts with an empty list, so DataPolicies is non-null when lLogicId is zero or
            // negative. OnCreateDataPolicy replaces it otherwise.
            DataPolicies = new List<IMrpDataPolicy>();
            if (lLogicId > 0)
            {
                DataPolicies = OnCreateDataPolicy(lLogicId);
            }
            if (PlugInProxy != null)
            {
                // Plugins receive the policy list after it is built and before
                // OnInitializeLogicUnit runs.
                PlugInProxy.FireInitializeDataPolicy(new InitializeDataPolicyEventArgs(DataPolicies) { Name = Name, Description = Description });
            }

            var message = GetType().GetCustomAttributes(typeof(MrpProgressItemAttribute), true).FirstOrDefault() as MrpProgressItemAttribute;
            if(message!=null)
            {
                //进度条描述
                this.ProgressMessage = message.Message;
            }
            OnInitializeLogicUnit();
        }
        #endregion

        #region protected virtual member

        /// <summary>
        /// 执行初始化逻辑单元的处理
        /// </summary>
        protected virtual void OnInitializeLogicUnit()
        {
        }

        /// <summary>
        /// 创建数据策略的实例
        /// <para>默认根据逻辑ID加载数据库中配置的数据策略</para>
        /// </summary>
        /// <returns>数据策略实例的列表</returns>
        protected virtual IList<IMrpDataPolicy> OnCreateDataPolicy(Int64 lLogicId) 
        {
            // Default creation passes the logic id and the service provider to MrpModelUtil, which
            // builds the policies configured for that unit.
            return MrpModelUtil.CreateLogicUnitPolicies(Context, lLogicId, ExtendServiceProvider);
        }

        /// <summary>
        /// 执行逻辑单元的处理
        /// </summary>
        protected virtual void OnExecuteLogicUnit() 
        {
            //开始执行逻辑单元中所依赖的数据策略
            if (DataPolicies != null && DataPolicies.Count>0)
            {
                // The parallel branch starts one task per policy. It does not write the start and
                // end logs or set ProgressValue to 100 the way the sequential branch does.
                if(InDependentPolicy)
                {
                    List<Task> taskList = new List<Task>();
                    foreach (IMrpDataPolicy dataPolicy in DataPolicies)
                    {
                        // The foreach variable is scoped to each iteration, so each task's closure
                        // runs its own policy.
                        var task = new Task(() =>
                            {
                                dataPolicy.Execute();
                            });
                        taskList.Add(task);
                        task.Start();
                    }

                    try
                    {
                        // WaitAll blocks until every task ends. If any task faulted, it throws an
                        // AggregateException holding all failures.
                        Task.WaitAll(taskList.ToArray());
                    }
                    catch (AggregateException aex)
                    {
                        // The error is logged, then the source, message and stack trace of each
                        // inner exception are joined into one text and passed to
                        // ThrowAbortedMessageException with the MrpUnknownError id.
                        LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.App.MrpModel.AbstractMrpLogicUnit,Call Method (OnExecuteLogicUnit)", aex);
                        StringBuilder messageBuilder = new StringBuilder();
                        foreach (var ex in aex.InnerExceptions)
                        {
                            messageBuilder.AppendFormat("source:{0}\r\n", ex.Source);
                            messageBuilder.AppendFormat("message:{0}\r\n", ex.Message);
                            messageBuilder.AppendFormat("stacktrace:{0}\r\n", ex.StackTrace);
                        }
                        MrpServiceContainerUtil.ThrowAbortedMessageException(ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpUnknownError, messageBuilder.ToString());
                    }
                }
                else
                {
                    // Policies run in list order. Before each one, its ProgressMessage is assigned
                    // to itself, which re-raises PropertyChanged so observers receive the message.
                    // After each one, ProgressValue is set to 100 to mark it complete.
                    foreach (IMrpDataPolicy dataPolicy in DataPolicies)
                    {
                        //执行前的进度条初始化
                        if (dataPolicy is IMrpProgressObject)
                        {
                            (dataPolicy as IMrpProgressObject).ProgressMessage = (dataPolicy as IMrpProgressObject).ProgressMessage;
                        }

                        MrpLogUtil.WriteClassStartLog(ExtendServiceProvider, dataPolicy.GetType());
                        dataPolicy.Execute();
                        // The end log is written only when Execute returns without throwing.
                        MrpLogUtil.WriteClassEndLog(ExtendServiceProvider, dataPolicy.GetType());

                        //执行完毕后把进度提高到100,说明该动作的策略执行完毕
                        if (dataPolicy is IMrpProgressObject)
                        {
                            (dataPolicy as IMrpProgressObject).ProgressValue = 100;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Mrp执行单元前的处理
        /// </summary>
        protected virtual bool BeforeExecuteLogicUnit()
        {
            return false;
        }

        /// <summary>
        /// Mrp执行逻辑单元后的处理
        /// </summary>
        protected virtual void AfterExecuteLogicUnit()
        {
            // The default after-hook only refreshes table statistics.
            SetTableOptimization();
        }

        /// <summary>
        /// 设置需要更新统计信息的表
        /// </summary>
        protected void SetTableOptimization()
        {
            HashSet<string> tableNameList = GetOptimizationTableNames();
            // An empty set means no database work at all.
            if (tableNameList.IsEmpty())
            {
                return;
            }
            // Builds optimization SQL for the named tables, but only its StatisticsSql part is
            // executed, as one batch.
            DbOptimization optsettings = AppServiceContext.DBService.GetTableOptimizationSql(Context, tableNameList, true, true, false);
            AppServiceContext.DBService.ExecuteBatch(Context, optsettings.StatisticsSql);
        }

        /// <summary>
        /// 获取需要统计信息的表
        /// </summary>
        protected virtual HashSet<string> GetOptimizationTableNames()
        {
            // The default empty set makes SetTableOptimization do nothing until a subclass names
            // tables.
            return new HashSet<string>();
        }
        #endregion


    }
}
