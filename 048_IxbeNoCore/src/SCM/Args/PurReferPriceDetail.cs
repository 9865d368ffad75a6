using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 采购参考价格获取明细
    /// </summary>
    [Serializable]
    public class PurReferPriceDetail
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierId { get; set; }

        /// <summary>
        /// 供应商主数据
        /// </summary>
        public long SupplierMasterId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主数据
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 是否是赠品
        /// </summary>
        public string IsGiveAway { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 是否匹配批号在供应价目表（含最新价）上
        /// </summary>
        public bool IsMatchLot = false;
    }
}
