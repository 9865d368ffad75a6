/*
 * Base class for MPS net-demand policies. It exposes three overridable hooks with pass-through
 * defaults: sorting the demands, choosing the supplies that match a demand, and splitting a demand
 * into net demand. Run is sealed and only calls the base implementation, so subclasses can change
 * behaviour only through these hooks.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.NetDemandDataPolicy
{
    /// <summary>
    /// mps净需求计算策略
    /// </summary>
    public class AbstractMPSNetCalcPolicy : AbstractMPSDataPolicy
    {
        /// <summary>
        /// 净需求计算内核
        /// </summary>
        public sealed override void Run()
        {
            base.Run();
        }

        /// <summary>
        /// 对计算排序（对需求对象先排序）
        /// </summary>
        public virtual void OnSortComputeDatas(DynamicObjectCollection computeDatas)
        {
        }

        /// <summary>
        /// 获取需求匹配的供应（允许做后续二次校验）
        /// </summary>
        /// <param name="computeData"></param>
        /// <param name="supplyDatas"></param>
        /// <returns></returns>
        public virtual List<DynamicObject> OnMappingSupplyDatas(DynamicObject computeData, List<DynamicObject> supplyDatas)
        {
            // By default every offered supply counts as a match, and the list is returned as is.
            return supplyDatas;
        }

        /// <summary>
        /// 净需求拆解
        /// </summary>
        /// <param name="computeData">毛需求</param>
        /// <param name="r">毛需求的保留量</param>
        /// <param name="supplyDatas">供应信息（包含可用量、直供的计划订单、授权供方单、授权客户预投放）</param>
        public virtual void OnSplitNetDemand(DynamicObject computeData, ReserveLinkView r, List<DynamicObject> supplyDatas)
        {
        }
    }
}
