/*
 * Loads supply data for MPS scheduling by subclass policy. Init reads the material, supply,
 * organization and warehouse detail collections off the compute bill. Run is sealed and only calls
 * GetData, which subclasses override to append rows to SupplyDatas. Init must run before Run,
 * because GetData in both shown subclasses reads these collections directly. A collection stays
 * null if the bill has no such property. SupplyBeginDate, SupplyEndDate and billTypeRegion are not
 * filled here.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetSupplyDataPolicy
{
    public abstract class AbstractMPSSupplyDataPolicy : AbstractMPSDataPolicy
    {
        /// <summary>
        /// 供应行缓存
        /// </summary>
        public DynamicObjectCollection SupplyDatas { get; private set; }

        /// <summary>
        /// 物料区域
        /// </summary>
        public DynamicObjectCollection MaterialRegion { get; private set; }

        /// <summary>
        /// 组织区域
        /// </summary>
        public DynamicObjectCollection orgRegion { get; private set; }

        /// <summary>
        /// 仓库区域
        /// </summary>
        public DynamicObjectCollection stockRegion { get; set; }

        /// <summary>
        /// 供应开始日期
        /// </summary>
        public DateTime SupplyBeginDate { get; set; }

        /// <summary>
        /// 供应截止日期
        /// </summary>
        public DateTime SupplyEndDate { get; set; }

        /// <summary>
        /// 选择业务类型
        /// </summary>
        public DynamicObjectCollection billTypeRegion { get; set; }

        public override void Init(Context ctx, MPSComputeOption option)
        {
            base.Init(ctx, option);
            MaterialRegion = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MaterialData", null);
            // SupplyDatas is the collection that every GetData override appends its mapped rows
            // to, and whose item type it uses to build them.
            SupplyDatas = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("SupplyData", null);
            // 加载组织明细
            orgRegion = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("OrgEntrys", null);
            // 加载仓库明细
            stockRegion = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("StockEntrys", null);
        }

        /// <summary>
        /// Sealed so a subclass cannot replace the Run entry point; its loading logic goes only
        /// through GetData.
        /// </summary>
        public sealed override void Run()
        {
            GetData();
        }

        /// <summary>
        /// The default does nothing, so a policy that doesn't override it adds no supply rows.
        /// </summary>
        public virtual void GetData() { }
    }
}
