/*
 * Builds child-item delayed demand from production material lists by overriding members of
 * CreateDelayDemandByPPBomSub. It names the demand form "PRD_PPBOM" and gets a strategy object
 * from ExtendServiceProvider on first use. Both the form metadata and the entry metadata are taken
 * from that strategy, so reading either one also resolves it. The head demand organization comes
 * from the production organization field.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// 通过生产用料清单创建子项需求
    /// </summary>
    public class CreateDelayDemandByPrdBomSub : CreateDelayDemandByPPBomSub
    {
        /// <summary>
        /// Stays null until PPBomSubStrategy is first read, then holds the resolved strategy for
        /// this instance.
        /// </summary>
        private AbstractPPBomSubStrategy subStratety;

        /// <summary>
        /// 需求单据ID
        /// </summary>
        public override string DemandFormId { get { return "PRD_PPBOM"; } }

        /// <summary>
        /// 需求单据对象
        /// </summary>
        public override FormMetadata DemandFormMetadata { get { return this.PPBomSubStrategy.PPBomMetaData; } }

        /// <summary>
        /// 生产用料清单策略实现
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
                    subStratety = provider.PrdPPBomSubStrategy;
                }
                return subStratety;
            }
        }

        /// <summary>
        /// 子项需求单据体
        /// </summary>
        public override Entity PPBomEntryMetaData { get { return this.PPBomSubStrategy.PPBomEntryMetaData; } }

        /// <summary>
        /// 需求单据头生产组织
        /// </summary>
        public override long GetHeadDemandOrgId(DynamicObject ppbomData)
        {
            // Reads the production organization ID, passing 0L as the default value.
            return ppbomData.GetDynamicValue<long>("PrdOrgId_Id", 0L);
        }
    }
}
