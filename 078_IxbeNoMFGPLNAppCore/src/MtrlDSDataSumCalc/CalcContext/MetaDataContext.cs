/*
 * Builds and holds the three temporary table metadata objects used by the material supply and
 * demand summary calculation. All three are created once, from the same service provider, when the
 * context is constructed, and their setters are private, so callers can read them but cannot
 * replace them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext
{
    /// <summary>
    /// 元数据上下文
    /// </summary>
    public class MetaDataContext
    {
        /// <summary>
        /// 物料供需明细临时表
        /// </summary>
        public MtrlDSDetailDataMetaData PLN_MtrlDSDetailData { get; private set; }

        /// <summary>
        /// 物供需汇总临时动态表
        /// </summary>
        public MtrlDSSummaryDataMetaData PLN_MtrlDSSummaryData { get; private set; }

        /// <summary>
        /// 物料供需辅助属性临时动态表
        /// </summary>
        public MtrlDSAuxPropDataMetaData PLN_MtrlDSAuxPropData { get; private set; }

        /// <summary>
        /// Kept so that Initialize can hand the same provider to every metadata object it creates.
        /// </summary>
        private IExtendServiceProvider ExtendServiceProvider { get; set; }

        public MetaDataContext(IExtendServiceProvider extendServiceProvider)
        {
            this.ExtendServiceProvider = extendServiceProvider;
            // Initialize needs the provider, so it must run after the field is assigned; otherwise
            // each constructor below would receive null.
            this.Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            Context ctx = this.ExtendServiceProvider.GetService<Context>();
            // Each metadata object gets the same provider, so they share one context and can
            // resolve the same services.
            this.PLN_MtrlDSDetailData = new MtrlDSDetailDataMetaData(this.ExtendServiceProvider);
            this.PLN_MtrlDSSummaryData = new MtrlDSSummaryDataMetaData(this.ExtendServiceProvider);
            this.PLN_MtrlDSAuxPropData = new MtrlDSAuxPropDataMetaData(this.ExtendServiceProvider);
        }
    }
}
