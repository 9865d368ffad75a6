/*
 * Runs a sequence of pluggable MRP data-analysis policies over one shared data object and reports
 * progress on a task. The constructor stores the context, task id and data object, then builds a
 * service container holding the context, the analysis data context and the policy register. It
 * then creates each registered policy by type name in Seq order and hands it that container. Run
 * calls each policy's Analysis and AfterAnalysis in turn, advances the task's progress, and
 * returns the shared data object whether or not a step failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts;
using System.ComponentModel.Design;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis
{
    /// <summary>
    /// MRPCalDataAnalysis 运算数据分析 引擎（适用所有分析项目）
    /// </summary>
    public class MRPCalDataAnalysisEngine
    {
        /// <summary>
        /// MF自定义扩展服务提供者对象
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        protected Context Context { get; private set; }

        protected AnalysisDataContext AnalysisDataContext { get; private set; }

        /// <summary>
        /// 所有的计算对象
        /// </summary>
        protected List<IMrpCalDataAnalysisPolicy> AnalysisPolicys { get; private set; }

        protected string TaskId { get; private set; }
        

        /// <summary>
        /// 计算策略注册
        /// </summary>
        protected AnalysisPolicyRegister Register { get; private set; }


        /// <summary>
        /// Initialize must run before RegisterAnalysisPolicys, because each policy's Initialize
        /// receives the ExtendServiceProvider that Initialize creates.
        /// </summary>
        public MRPCalDataAnalysisEngine(Context ctx,DynamicObject mrpCalDataAnalysisData, string taskId)
        {
            Context = ctx;
            TaskId = taskId;
            Register = new AnalysisPolicyRegister();
            AnalysisDataContext = new AnalysisDataContext();
            AnalysisDataContext.MRPCalDataAnalysisData = mrpCalDataAnalysisData;
            Initialize();
            RegisterAnalysisPolicys();
        }

        public void Initialize()
        {
            ExtendServiceProvider = new BizServiceContainer();
            IServiceContainer extSvcContainer = ExtendServiceProvider.GetService<IServiceContainer>();
            // Policies look these objects up by type through the provider. The AnalysisDataContext
            // registered here wraps the same data object that Run returns, which is how policies
            // share values.
            extSvcContainer.AddService(typeof(Context), Context);
            extSvcContainer.AddService(typeof(AnalysisDataContext), AnalysisDataContext);
            // The constructor has already set Register, so a new one is created here only when
            // Initialize is reached with Register null.
            if (Register == null)
            {
                Register = new AnalysisPolicyRegister();
            }
            extSvcContainer.AddService(typeof(AnalysisPolicyRegister), Register);
        }

        /// <summary>
        /// 注册分析策略
        /// </summary>
        private void RegisterAnalysisPolicys()
        {
            AnalysisPolicys = new List<IMrpCalDataAnalysisPolicy>();
            // Sorting by Seq fixes the run order. A policy that reads values another writes needs
            // the higher Seq, for example OutCtrlDataAnalysisPolicy after UsedSpaceAnalysisPolicy.
            Register.AnalysisPolicys = Register.AnalysisPolicys.OrderBy(o => o.Seq).ToList();
            foreach (AnalysisPolicyRegister.AnalysisPolicy p in Register.AnalysisPolicys)
            {
                try
                {
                    // The type is resolved from an assembly-qualified name of the form
                    // "FullName,AssemblyName".
                    Type type = TypesContainer.GetOrRegister(string.Format("{0},{1}", p.ImplClassFullName, p.AssemblyName));
                    IMrpCalDataAnalysisPolicy instance = (System.Activator.CreateInstance(type)) as IMrpCalDataAnalysisPolicy;
                    // The instance is added before its Initialize runs, so a policy whose
                    // Initialize throws still stays in the list.
                    AnalysisPolicys.Add(instance);
                    instance.Initialize(ExtendServiceProvider);
                }
                catch (Exception ex)
                {
                    // Any failure is logged under PLN with the class name, and the loop goes on
                    // with the next registration.
                    string message = string.Format("{0}: {1}", p.ImplClassFullName, ex.Message);
                    LoggerWithContext.Error(Context, "PLN", message, ex);
                }
            }
        }


        /// <summary>
        /// 执行运算数据分析计算逻辑
        /// </summary>
        public IOperationResult Run()
        {
            IOperationResult res = new OperationResult();
            try
            {
                // If the task service has no progress item for this task id, a fresh item is used
                // instead.
                TaskProgressItem item = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(this.Context,this.TaskId);
                if (ObjectUtils.IsNullOrEmpty(item))
                    item = new TaskProgressItem();
                item.Message = ResManager.LoadKDString("正在分析MRP运算数据","015094000021701",SubSystemType.PLN);
                item.ProgressValue = 10;
               
                // The 80 points between 10 and 90 are shared out by integer division. For example,
                // 3 policies get 26 each and reach 88 before the final 99. With no policies, the
                // division throws and the catch below reports it.
                int perSeq = 80/(AnalysisPolicys.Count);
                int index = 0;
                foreach (IMrpCalDataAnalysisPolicy policy in AnalysisPolicys)
                {
                    // IsBreak lets a policy stop the run before its own analysis, and every later
                    // policy is skipped too.
                    if (policy.IsBreak())
                    {
                        break;
                    }
                    item.ProgressValue += perSeq;
                    // The message is taken by position from the sorted registration list, which
                    // lines up with AnalysisPolicys only while every registration produced an
                    // instance.
                    if (Register.AnalysisPolicys.Count > index)
                    {
                        item.Message = Register.AnalysisPolicys[index].ToString();
                    }
                    index++;
                    policy.Analysis();
                    policy.AfterAnalysis();
                }
                item.ProgressValue = 99;
            }
            catch (Exception ex)
            {
                // Any exception replaces the result with a single failed OperateResult carrying
                // the exception message.
                res = new OperationResult();
                res.IsSuccess = false;
                res.OperateResult.Add(new OperateResult());
                res.OperateResult[0].Name = "MRPCalDataAnalysis Error!";
                res.OperateResult[0].SuccessStatus = false;
                res.OperateResult[0].Message = ex.Message;
            }
            // FuncResult is set on both paths, so a failed run still returns the data object with
            // whatever fields the earlier policies wrote.
            res.FuncResult = AnalysisDataContext.MRPCalDataAnalysisData;
            return res;
        }
    }
}
