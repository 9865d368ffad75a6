using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// Nothing here is initialised. The id lists and Inventorys stay null until set, every is* flag
    /// and ZeroQtyNotReCheck default to false, and CurrDateTime defaults to DateTime.MinValue.
    /// stockStatusTypes is a single string rather than a list. Because the class is Serializable,
    /// whatever is placed in these members must itself be serializable whenever the option is
    /// serialized.
    /// </summary>
    [Serializable]
    public class InventoryQueryOption
    {
        /// <summary>
        /// 调用来源
        /// </summary>
        public string CallSource { get; set; }

        /// <summary>
        /// 库存组织Id
        /// </summary>
        public long StockOrgId { get; set; }

        /// <summary>
        /// 物料Id列表
        /// </summary>
        public List<long> mtrlIds { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public List<long> stockIds { get; set; }

        /// <summary>
        /// 批次Id列表
        /// </summary>
        public List<long> lotIds { get; set; }

        /// <summary>
        /// 当前日期时间
        /// </summary>
        public DateTime CurrDateTime { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public DynamicObjectType EntityDynamicObjectType { get; set; }

        /// <summary>
        /// 存货数据源
        /// </summary>
        public IEnumerable<DynamicObject> Inventorys { get; set; }

        /// <summary>
        /// 库存状态列表
        /// </summary>
        public string stockStatusTypes { get; set; }

        /// <summary>
        /// 是否查询仓库
        /// </summary>
        public bool isStock { get; set; }

        /// <summary>
        /// 是否查询仓位
        /// </summary>
        public bool isStockLoc { get; set; }

        /// <summary>
        /// 是否查询组织
        /// </summary>
        public bool isOrg { get; set; }

        /// <summary>
        /// 是否查询库存状态
        /// </summary>
        public bool isStockStatus { get; set; }

        /// <summary>
        /// 是否查询货主类型
        /// </summary>
        public bool isOwnerType { get; set; }

        /// <summary>
        /// 是否查询货主
        /// </summary>
        public bool isOwner { get; set; }

        /// <summary>
        /// 是否查询保管者类型
        /// </summary>
        public bool isKeeperType { get; set; }

        /// <summary>
        /// 是否查询保管者
        /// </summary>
        public bool isKeeper { get; set; }

        /// <summary>
        /// 是否查询物料复检截止时间
        /// </summary>
        public bool isInspectEndTime { set; get; }

        /// <summary>
        /// 零库存的不需求重新检验
        /// </summary>
        public bool ZeroQtyNotReCheck { set; get; } = false;
    }
}
