/*
 * Builds child-item delayed demand from subcontract material lists by overriding members of
 * CreateDelayDemandByPPBomSub. It names the demand form "SUB_PPBOM" and gets its strategy from the
 * provider's SubPPBomSubStrategy on first use. Both metadata properties are read from that
 * strategy. The head demand organization comes from the subcontract organization field rather than
 * the production one.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// 通过委外用料清单创建子项需求
    /// </summary>
    public class CreateDelayDemandBySubBomSub : CreateDelayDemandByPPBomSub
    {
        /// <summary>
        /// Stays null until PPBomSubStrategy is first read, then holds the subcontract strategy for
        /// this instance.
        /// </summary>
        private AbstractPPBomSubStrategy subStratety;

        /// <summary>
        /// 需求单据ID
        /// </summary>
        public override string DemandFormId { get { return "SUB_PPBOM"; } }

        /// <summary>
        /// 需求单据对象
        /// </summary>
        public override FormMetadata DemandFormMetadata { get { return this.PPBomSubStrategy.PPBomMetaData; } }

        /// <summary>
        /// 委外用料清单策略实现
        /// </summary>
        public override AbstractPPBomSubStrategy PPBomSubStrategy
        {
            get
            {
                // The provider is looked up only on the first read; later reads return the stored
                // strategy.
                if (subStratety == null)
                {
                    SubStrategyProvider provider = ExtendServiceProvider.GetService<SubStrategyProvider>();
                    subStratety = provider.SubPPBomSubStrategy;
                }
                return subStratety;
            }
        }

        /// <summary>
        /// 子项需求单据体
        /// </summary>
        public override Entity PPBomEntryMetaData { get { return this.PPBomSubStrategy.PPBomEntryMetaData; } }
        /// <summary>
        /// 需求单据头委外组织
        /// </summary>
        public override long GetHeadDemandOrgId(DynamicObject ppbomData)
        {
            // Reads the subcontract organization ID, passing 0L as the default value.
            return ppbomData.GetDynamicValue<long>("SubOrgId_Id", 0L);
        }
    }
}
