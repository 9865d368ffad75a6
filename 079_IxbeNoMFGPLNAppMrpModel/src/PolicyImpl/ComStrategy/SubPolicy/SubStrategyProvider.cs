/*
 * Routes substitution data lookups for a demand row by its relation form id: PRD_PPBOM goes to the
 * production material list strategy, SUB_PPBOM to the outsourcing one, and any other form to the
 * plan BOM strategy. The three child strategies are built in the constructor from the same service
 * provider and owned here. Dispose releases the base resources and then each child.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// Derives from the same base class as the plan BOM strategy, so it can be used wherever that
    /// base type is expected.
    /// </summary>
    public class SubStrategyProvider : AbstractSusDemandStrategy
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serviceProvider"></param>
        public SubStrategyProvider(Core.MFG.IExtendServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.PLBomSubStrategy = new PLbomSubDemandStrategy(serviceProvider);
            this.PrdPPBomSubStrategy = new PrdPPBomSubDemandStrategy(serviceProvider);
            this.SubPPBomSubStrategy = new SubPPBomSubDemandStrategy(serviceProvider);
        }

        public PLbomSubDemandStrategy PLBomSubStrategy { get; private set; }

        public PrdPPBomSubDemandStrategy PrdPPBomSubStrategy { get; private set; }

        public SubPPBomSubDemandStrategy SubPPBomSubStrategy { get; private set; }

        /// <summary>
        /// 获取需求替代数据对象
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public override Dictionary<string, Dictionary<string, DynamicObject>> GetDemandSubstitutionDataObjects(DemandData demandRowView)
        {
            // Form ids are compared case-insensitively.
            if (demandRowView.RelationFormId_Id.EqualsIgnoreCase("PRD_PPBOM"))
            {
                return this.PrdPPBomSubStrategy.GetDemandSubstitutionDataObjects(demandRowView);
            }
            else if (demandRowView.RelationFormId_Id.EqualsIgnoreCase("SUB_PPBOM"))
            {
                return this.SubPPBomSubStrategy.GetDemandSubstitutionDataObjects(demandRowView);
            }
            else
            {
                // Any form id other than the two material lists falls back to the plan BOM
                // strategy.
                return this.PLBomSubStrategy.GetDemandSubstitutionDataObjects(demandRowView);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Base resources are released first, then each child once. Nulling the properties
            // makes a repeated Dispose skip the children.
            base.Dispose();

            if (this.PLBomSubStrategy != null)
            {
                this.PLBomSubStrategy.Dispose();
                this.PLBomSubStrategy = null;
            }
            if (this.PrdPPBomSubStrategy != null)
            {
                this.PrdPPBomSubStrategy.Dispose();
                this.PrdPPBomSubStrategy = null;
            }
            if (this.SubPPBomSubStrategy != null)
            {
                this.SubPPBomSubStrategy.Dispose();
                this.SubPPBomSubStrategy = null;
            }
        }
    }
}
