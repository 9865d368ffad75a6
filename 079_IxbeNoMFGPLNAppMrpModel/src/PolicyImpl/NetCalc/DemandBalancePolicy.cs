/*
 * Runs demand balancing for one demand dimension by choosing a netting algorithm and executing it.
 * OnInitializeDataPolicy fills a cache with one algorithm instance per balance type. On each run,
 * CreateAlgorithmStrategy reads the first calculation option to choose the cached instance, binds
 * it to the current demand context and returns it for OnExecuteDataPolicy to execute. Because the
 * cached instances are reused across calls, each run re-initializes the chosen instance before it
 * executes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BalanceStrategy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DemandQueue;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// Description : 需求平衡处理业务策略（确定需求）
    /// </summary>
    [Core.MFG.MrpProgressItem("P0038", "20")]
    public class DemandBalancePolicy : AbstractNetCalcPolicy
    {
        /// <summary>
        /// Keys are Enu_DemandBalanceType names, such as "KdDefault", and each maps to a shared
        /// algorithm instance.
        /// </summary>
        protected Dictionary<string, AbstractAlgorithmStrategy> dctAlgorithmCache = new Dictionary<string, AbstractAlgorithmStrategy>();

        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get { return Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode; }
        }
        protected override void OnExecuteDataPolicy()
        {
            var algorithm = CreateAlgorithmStrategy();
             
            if (algorithm != null)
                algorithm.Execute();
        }

        protected override void OnInitializeDataPolicy()
        {
            dctAlgorithmCache = new Dictionary<string, AbstractAlgorithmStrategy>();

            // Keys come from Enum.GetName, so the lookup in CreateAlgorithmStrategy must build its
            // key the same way to find the entry.
            dctAlgorithmCache[Enum.GetName(typeof(Enu_DemandBalanceType), Enu_DemandBalanceType.KdDefault)]
                 = new DefaultNetCalc();

            dctAlgorithmCache[Enum.GetName(typeof(Enu_DemandBalanceType), Enu_DemandBalanceType.KdCsdSubsItem)]
                 = new NetCalcCsdSubsItem();  
        }

         protected virtual AbstractAlgorithmStrategy CreateAlgorithmStrategy()
        {
            var strCacheKey = Enum.GetName(typeof(Enu_DemandBalanceType), GetAlgorithmCacheKey());
            AbstractAlgorithmStrategy iAlgorithm = null;
            dctAlgorithmCache.TryGetValue(strCacheKey, out iAlgorithm);
            // If no entry matches the key, the code falls back to the first entry the dictionary
            // enumerates.
            if (iAlgorithm == null)
                iAlgorithm = dctAlgorithmCache.First().Value;

            // The algorithm receives a one-element list holding only this dimension's demand
            // context.
            var demandRows = new List<MrpDemandContext>() { this.MrpDemandDimContext.MrpDemandContext };
            iAlgorithm.InitializeContext(demandRows, ExtendServiceProvider);
            iAlgorithm.MrpDemandDimContext = this.MrpDemandDimContext;
            return iAlgorithm;
        }

        private Enu_DemandBalanceType GetAlgorithmCacheKey()
        {
            // Only the first calculation option is read; when its CsdSubsMtrl flag is set, the
            // customer-supplied substitute algorithm is chosen.
            var csdSubs = this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl;
            if (!csdSubs)
                return Enu_DemandBalanceType.KdDefault;
            return Enu_DemandBalanceType.KdCsdSubsItem;
        }

        /// <summary>
        /// 需求平衡类型
        /// </summary>
        public enum Enu_DemandBalanceType
        {
            /// <summary>
            /// 默认
            /// </summary>
            KdDefault = 0,
            /// <summary>
            /// 客供料替代子项
            /// </summary>
            KdCsdSubsItem = 1,
        }
    }
}
