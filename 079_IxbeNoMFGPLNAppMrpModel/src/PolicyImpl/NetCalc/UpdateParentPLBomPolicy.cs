/*
 * Runs the delayed demand and supply strategies of net calculation. OnInitializeDataPolicy fills
 * an ordered list of built-in strategies and, when a plug-in proxy exists, raises an event
 * carrying that list for custom strategies. OnExecuteDataPolicy then runs every listed strategy,
 * in list order, against the current demand context.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.ServiceHelper;
using System.Collections.Generic;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 生成延期需求与延期供应
    /// </summary>
    [MrpProgressItem("P0041", "20")]
    public class UpdateParentPLBomPolicy : AbstractNetCalcPolicy
    {
        /// <summary>
        /// 策略集合
        /// </summary>
        protected List<AbstractDelayDemandStrategy> lstDelayDemandStrategy = new List<AbstractDelayDemandStrategy>();

        protected override void OnInitializeDataPolicy()
        {
            base.OnInitializeDataPolicy();
            // Strategies execute in the order they are added, with UpdatePLBomData last among the
            // built-in ones.
            lstDelayDemandStrategy.Add(new CreateDelayDemandByGrapDemand());
            lstDelayDemandStrategy.Add(new CreateDelayDemandBySubsMtrl());
            lstDelayDemandStrategy.Add(new CreateDelayDemandByPrdBomSub());
            lstDelayDemandStrategy.Add(new CreateDelayDemandBySubBomSub());
            lstDelayDemandStrategy.Add(new CreateDelayDemandByVirtualMtrl());
            lstDelayDemandStrategy.Add(new UpdatePLBomData());
            // The plug-in hook is raised only when PlugInProxy is set; otherwise the built-in list
            // runs unchanged.
            if (this.PlugInProxy != null)
            {
                //扩展点：自定义生成延期需求与供应的策略
                NCCustomDelayDemandPolicyEventArgs e = new NCCustomDelayDemandPolicyEventArgs(lstDelayDemandStrategy);
                //自定义生成延期需求与供应的策略
                this.PlugInProxy.FireOnCustomDelayDemandPolicy(e);
            }
        }

        public override AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode;
            }
        }

        protected override void OnExecuteDataPolicy()
        {
            // The current demand context is wrapped in a single-item list because
            // InitializeContext takes a list.
            List<MrpDemandContext> contexts = new List<MrpDemandContext>() { this.MrpDemandDimContext.MrpDemandContext };
            foreach (var strategy in lstDelayDemandStrategy)
            {
                // Each strategy is initialised and given the dimension context just before its
                // Execute, so every strategy sees the same context list and the current dimension.
                strategy.InitializeContext(contexts, ExtendServiceProvider);
                strategy.MrpDemandDimContext = this.MrpDemandDimContext;
                strategy.Execute();
            }
        }
    }
}
