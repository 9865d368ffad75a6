/*
 * Supplies safety-stock data from BD_SAFESTOCKBILL to AbstractOrderDataPolicy, using the plan
 * fields for auxiliary property, BOM and MTO number, and adds no join or filter hooks of its own.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 安全库存订单数据提供
    /// </summary>
    public class SSDataPolicy : AbstractOrderDataPolicy
    {
        #region 抽象属性实现

        protected override string _TargetFormId => "BD_SAFESTOCKBILL";

        /// <summary>
        /// Overrides _TargetFId with FMATERIALID instead of giving an entry-id key.
        /// </summary>
        protected override string _TargetFId => "FMATERIALID";

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FUseOrgId");

        /// <summary>
        /// Customer, saler, date and bill number are null here and the sequence key is empty, so
        /// any code that reads them from this policy must allow for their absence.
        /// </summary>
        protected override Field CustField => null;

        protected override Field SalerField => null;

        protected override Field DateField => null;

        protected override Field BillNoField => null;

        protected override string BillSeqKey => string.Empty;

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialIdKey");

        protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FPlanAuxPty");

        protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FPlanBomId");

        protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FPlanMtoNo");

        protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitId");

        protected override string BusinessQtyField => "FBaseQty";

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        protected override List<string> FilterFields => new List<string>() { "FBaseQty" };

        protected override string MrpMdlNumber => "MRP_DP_SS_D";

        #endregion 抽象属性实现
    }
}
