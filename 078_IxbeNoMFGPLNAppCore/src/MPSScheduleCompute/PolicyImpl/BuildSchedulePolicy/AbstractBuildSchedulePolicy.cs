using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy
{
    /// <summary>
    /// Base for the policies BuildScheduleLogicUnit runs before scheduling: each one fills a part of
    /// the option (supply organisations, center loads, calendars, materials) from the compute data.
    /// </summary>
    public abstract class AbstractBuildSchedulePolicy : AbstractMPSDataPolicy
    {
        /// <summary>
        /// 本次运算的需求数据
        /// </summary>
        protected List<DynamicObject> computeDemand { get; private set; }

        /// <summary>
        /// 物料区域
        /// </summary>
        protected DynamicObjectCollection MaterialRegion { get; private set; }

        /// <summary>
        /// 组织区域
        /// </summary>
        protected DynamicObjectCollection orgRegion { get; private set; }

        public override void Init(Context ctx, MPSComputeOption option)
        {
            base.Init(ctx, option);
            computeDemand = option.ComputeDatas;
            MaterialRegion = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MaterialData", null);
            orgRegion = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("OrgEntrys", null);
        }
    }
}
