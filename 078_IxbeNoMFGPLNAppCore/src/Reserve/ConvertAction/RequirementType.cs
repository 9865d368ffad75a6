// 078's own name that stands in no part (written from its caller IndependDemandToInvAction.GetIndependDemand):
// the requirement type of a production order (PRD_MO FReqType, stored as the number's text).
namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 生产订单需求来源类型
    /// </summary>
    public enum RequirementType
    {
        /// <summary>
        /// 自制（MRP）：MRP 取为供应的生产订单
        /// </summary>
        SelfMRP = 1, // the FReqType='1' the MRP supply data policy MRP_DP_MO_S filters PRD_MO with (MrpModelService.StockAndOrderSupplyMappings.cs:270)
    }
}
