/*
 * Arguments for a reserve-link query: the selected bills as OriBillInfo rows, the kind of query,
 * and the reserve-link metadata.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    /// <summary>
    /// 预留查询参数
    /// </summary>
    public class ReserveQueryArgs : ReserveArgs<OriBillInfo>
    {
        /// <summary>
        /// Starts as KdAll, so a query whose type is never set uses that value.
        /// </summary>
        PLN_ReserveModel.Enu_ReserveQueryType _queryType = PLN_ReserveModel.Enu_ReserveQueryType.KdAll;

        /// <summary>
        /// 查询类型
        /// </summary>
        public PLN_ReserveModel.Enu_ReserveQueryType QueryType { get { return _queryType; } set { _queryType = value; } }

        /// <summary>
        /// 预留单据关系的元数据
        /// </summary>
        public BusinessInfo ReserveLinkBusinessInfo { get; set; }
    }
}
