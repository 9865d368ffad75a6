/*
 * Base plug-in for the MRP compute service in which every hook, including the MRP enhancement
 * points, is an empty virtual method, so a derived plug-in overrides only the events it needs. The
 * hooks cover data-policy and logic-unit initialization and execution, logic-unit state queries,
 * memory data preparation, custom query objects, demand queue merging, calculation context
 * creation, demand delay and supply sorting. Context and ExtendServiceProvider are written only
 * through the private SetContext, which sets both together.
 */
using Kingdee.BOS;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn
{
    public class AbstractMrpComputeServicePlugIn : IMrpComputeServicePlugIn
    {
        /// <summary>
        /// Stays null until SetContext runs; derived plug-ins read it for the current session
        /// context.
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// Set only by SetContext, alongside Context, so derived plug-ins can resolve shared MRP
        /// services.
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        private void SetContext(Context ctx, IExtendServiceProvider provider)
        {
            Context = ctx;
            ExtendServiceProvider = provider;
        }

        /// <summary>
        /// Each default does nothing, so an override does not need to call the base method.
        /// </summary>
        public virtual void InitializeDataPolicy(InitializeDataPolicyEventArgs e)
        {
        }

        public virtual void InitializeLogicUnit(InitializeLogicUnitEventArgs e)
        {
        }

        public virtual void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
        }

        public virtual void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
        }

        public virtual void BeforeExecuteLogicUnit(BeforeExecuteLogicUnitEventArgs e)
        {
        }

        public virtual void AfterExecuteLogicUnit(AfterExecuteLogicUnitEventArgs e)
        {
        }

        /// <summary>
        /// Empty by default, so any state in the arguments is left exactly as the caller set it.
        /// </summary>
        public virtual void OnQueryLogicUnitState(OnQueryLogicUnitStateArgs e)
        {
        }

        #region MRP增强点

        /// <summary>
        /// MRP框架准备场景式数据主策略处理[调过度物料策略前]
        /// </summary>
        public virtual void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
        }

        /// <summary>
        /// 自定义SQL查询对象
        /// </summary>
        public virtual void OnPrepareQueryObject(PrepareQueryObjectEventArgs e)
        {
        }

        /// <summary>
        /// 自定义需求入队合并规则[调过度物料策略前]
        /// </summary>
        public virtual void OnCustomDemandQueueMergeRule(NCCustomMergeRuleEventArgs e)
        {
        }

        /// <summary>
        /// 计算上下文创建后事件
        /// </summary>        
        public virtual void OnCreateMrpNetCalcContext(NCContextCreatedEventArgs e)
        {
        }
        /// <summary>
        /// 自定义需求延后策略
        /// </summary>
        public virtual void OnCustomDelayDemandPolicy(NCCustomDelayDemandPolicyEventArgs e)
        {
        }

        /// <summary>
        /// 自定义供应排序规则前
        /// </summary>
        public virtual void OnSupplyDataSorting(NCSupplyDataSortingEventArgs e)
        {
        }

        /// <summary>
        /// 自定义供应排序规则后
        /// </summary>
        public virtual void OnSupplyDataSorted(NCSupplyDataSortedEventArgs e)
        {
        }
        #endregion MRP增强点
    }
}
