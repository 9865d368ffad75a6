using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 预留关联信息
    /// </summary>
    [Serializable]
    public class MrpReserveLinkInfo
    {
        /// <summary>
        /// 关联主项数量（基本单位）
        /// </summary>
        public decimal BaseLinkMainQty { get; set; }

        /// <summary>
        /// 供给数量（基本单位）
        /// </summary>
        public decimal BaseSupplyQty { get; set; }

        /// <summary>
        /// 供给数据对象
        /// </summary>
        public DynamicObject SupplyDataEntity { get; set; }
    }
}
