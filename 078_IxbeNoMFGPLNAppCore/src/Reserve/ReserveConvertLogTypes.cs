// 078's own convert-log type names that stand in no part (written from their callers): the numbers a
// reserve-link convert log (ReserveLinkConvertLogView.ConvertType, stored as the number's text) carries.
// 048's Enums.PLN_ReserveModel.Enu_ReserveLinkConverType holds 0-3 (KdSupply, KdRelativeDemand,
// KdIndependDemand, KdOriginalConvert); the values below are chosen clear of those.
namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留转换日志类型（隔离转换）
    /// </summary>
    public enum ReserveConvertType
    {
        /// <summary>
        /// 隔离转换：ReserveLinkExtend.CreateConvertLogRow 为需求供应转换写的日志
        /// </summary>
        Region = 4, // value without evidence: the next number after Enu_ReserveLinkConverType's 0-3
    }

    /// <summary>
    /// 预留供应转换日志类型（级联调整读取）
    /// </summary>
    public enum ENU_ReserveSupplyType
    {
        /// <summary>
        /// 用料清单投入：级联调整按此类型读取用料清单子项的转换日志
        /// </summary>
        Enu_PPBomInput = 9, // value without evidence: the number 048 gives Enu_ReserveBuildType.Enu_PPBomInput, the link type the same cascade writes
        /// <summary>
        /// 采购申请数量变更：级联调整按此类型读取采购申请的转换日志
        /// </summary>
        Enu_ModifyPurMRQTY = 17, // value without evidence: the next number after Enu_ReserveBuildType's 0-16
    }
}
