/*
 * Substitution demand strategy whose only own behaviour is to set its target form metadata to the
 * plan order metadata held by the shared MRP global data context.
 */
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;

using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// 生产BOM替代策略类
    /// </summary>
    public class PLbomSubDemandStrategy : AbstractSusDemandStrategy
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serviceProvider"></param>
        public PLbomSubDemandStrategy(Core.MFG.IExtendServiceProvider serviceProvider) : base(serviceProvider)
        {
            // Read once at construction, so the global context's metadata container must already
            // exist when this strategy is created.
            TargetFormMetaData = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata;
        }
    }
}
