/*
 * Passes each MRP compute event on to every registered AbstractMrpComputeServicePlugIn. Each Fire
 * method walks PlugIns in enumeration order and calls the matching hook with the same argument
 * object. Changes one plug-in makes to that object are therefore visible to the plug-ins after it,
 * and to the caller once the loop ends. There is no early exit between plug-ins. An exception
 * thrown by one propagates out of the loop, and the remaining plug-ins are not called.
 */
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn
{
    /// <summary>
    /// Mrp运算插件代理类
    /// </summary>
    public class MrpComputePlugInProxy : AbstractPlugInProxy<AbstractMrpComputeServicePlugIn>
    {
        /// <summary>
        /// 激发初始化数据策略服务事件
        /// </summary>
        /// <param name="e">初始化数据策略事件参数</param>
        public void FireInitializeDataPolicy(InitializeDataPolicyEventArgs e)
        {
            // Every plug-in receives this exact args instance. If several plug-ins set the same
            // property, the value from the one later in PlugIns is what the caller reads back.
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.InitializeDataPolicy(e);
            }
        }

        /// <summary>
        /// 激发初始化逻辑单元服务事件
        /// </summary>
        /// <param name="e">初始化逻辑单元事件参数</param>
        public void FireInitializeLogicUnit(InitializeLogicUnitEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.InitializeLogicUnit(e);
            }
        }

        /// <summary>
        /// 激发执行数据策略前服务事件
        /// </summary>
        /// <param name="e">执行数据策略前事件参数</param>
        public void FireBeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.BeforeExecuteDataPolicy(e);
            }
        }

        /// <summary>
        /// 激发执行数据策略后服务事件
        /// </summary>
        /// <param name="e">执行数据策略后事件参数</param>
        public void FireAfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.AfterExecuteDataPolicy(e);
            }
        }

        /// <summary>
        /// 激发执行逻辑单元前服务事件
        /// </summary>
        /// <param name="e">执行逻辑单元前事件参数</param>
        public void FireBeforeExecuteLogicUnit(BeforeExecuteLogicUnitEventArgs e)
        {
            // The Before and After logic-unit hooks are separate loops. A plug-in that wants to
            // compare state across a unit's execution has to keep that state itself, because
            // nothing in this proxy carries data from one Fire call to the next.
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.BeforeExecuteLogicUnit(e);
            }
        }

        /// <summary>
        /// 激发执行逻辑单元后服务事件
        /// </summary>
        /// <param name="e">执行逻辑单元后事件参数</param>
        public void FireAfterExecuteLogicUnit(AfterExecuteLogicUnitEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.AfterExecuteLogicUnit(e);
            }
        }

        /// <summary>
        /// 激发准备内存数据策略服务事件
        /// </summary>
        /// <param name="e">准备内存数据策略事件参数</param>
        public void FireOnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnPrepareMemDataPolicy(e);
            }
        }

        /// <summary>
        /// 激发准备查询对象服务事件
        /// </summary>
        /// <param name="e">准备查询对象事件参数</param>
        public void FireOnPrepareQueryObject(PrepareQueryObjectEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnPrepareQueryObject(e);
            }
        }

        /// <summary>
        /// 激发查询逻辑单元状态服务事件
        /// </summary>
        /// <param name="e">查询逻辑单元状态事件参数</param>
        public void FireOnQueryLogicUnitState(OnQueryLogicUnitStateArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnQueryLogicUnitState(e);
            }
        }

        /// <summary>
        /// 激发自定义需求队列分组规则服务事件
        /// </summary>
        /// <param name="e">自定义需求队列分组规则事件参数</param>
        public void FireOnCustomDemandQueueMergeRule(NCCustomMergeRuleEventArgs e)
        {
            // Plug-ins are called one after another on the shared merge-rule args. A rule set by
            // an earlier plug-in can be read, extended or overwritten by a later one.
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnCustomDemandQueueMergeRule(e);
            }
        }

        /// <summary>
        /// 激发创建净算上下文服务事件
        /// </summary>
        /// <param name="e">创建净算上下文事件参数</param>
        public void FireOnCreateMrpNetCalcContext(NCContextCreatedEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnCreateMrpNetCalcContext(e);
            }
        }

        /// <summary>
        /// 激发自定义延期需求单据服务事件
        /// </summary>
        /// <param name="e">自定义延期需求单据事件参数</param>
        public void FireOnCustomDelayDemandPolicy(NCCustomDelayDemandPolicyEventArgs e)
        {
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnCustomDelayDemandPolicy(e);
            }
        }

        /// <summary>
        /// 激发供应来源排序服务事件
        /// </summary>
        /// <param name="e">供应来源排序事件参数</param>
        public void FireOnSupplyDataSorting(NCSupplyDataSortingEventArgs e)
        {
            // If plug-ins reorder data held by the shared sorting args, each one starts from the
            // order left by the plug-ins before it.
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnSupplyDataSorting(e);
            }
        }

        /// <summary>
        /// 激发供应来源排序成功服务事件
        /// </summary>
        /// <param name="e">供应来源排序成功事件参数</param>
        public void FireOnSupplyDataSorted(NCSupplyDataSortedEventArgs e)
        {
            // Raised separately from the sorting event, so plug-ins here see the result produced
            // after all sorting hooks have returned.
            foreach (AbstractMrpComputeServicePlugIn item in this.PlugIns)
            {
                item.OnSupplyDataSorted(e);
            }
        }
    }
}
