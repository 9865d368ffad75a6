using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using static IxbeNo.SCM.App.Core.CommonService;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
    }
    
    /// <summary>
    /// 单据信息
    /// </summary>
    internal class BillInfo
    {
        /// <summary>
        /// 单据编码
        /// </summary>
        internal string BillNo { get; set; }
        
        /// <summary>
        /// 单据行序列
        /// </summary>
        internal int Seq { get; set; }
    }
    
    /// <summary>
    /// 流程信息
    /// </summary>
    internal class ProcessInfo
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 源单单据行内码
        /// </summary>
        public long SourceEntryId { get; set; }

        /// <summary>
        /// 源单单据体对应表
        /// </summary>
        public string SourceTableName { get; set; }

        /// <summary>
        /// 下游单据行内码
        /// </summary>
        public long TargetEntryId { get; set; }

        /// <summary>
        /// 下游单据体对应表
        /// </summary>
        public string TargetTableName { get; set; }

        /// <summary>
        /// 是否首节点
        /// </summary>
        public bool IsFirstNode { get; set; }

        /// <summary>
        /// 关联调拨数量
        /// </summary>
        public decimal TransferQty { get; set; }

        /// <summary>
        /// 关联出库数量
        /// </summary>
        public decimal OutStockQty { get; set; }

        /// <summary>
        /// 关联发货数量
        /// </summary>
        public decimal DeliveryQty { get; set; }

        /// <summary>
        /// 关联调拨单行内码
        /// </summary>
        public long TransferEntryId { get; set; }

        /// <summary>
        /// 关联出库单行内码
        /// </summary>
        public long OutStockEntryId { get; set; }

        /// <summary>
        /// 是否已存在调拨
        /// </summary>
        public bool HasTransfered
        {
            get
            {
                // A zero row id means no linked transfer row exists; any non-zero id counts as
                // transferred, whatever TransferQty holds.
                return this.TransferEntryId != 0;
            }
        }

        /// <summary>
        /// 是否已存在出库
        /// </summary>
        public bool HasOutStock
        {
            get
            {
                // Same rule as HasTransfered: only a non-zero outbound row id marks an existing
                // outbound, independent of OutStockQty.
                return this.OutStockEntryId != 0;
            }
        }

        /// <summary>
        /// 是否已存在发货
        /// </summary>
        public bool HasDelivery
        {
            get
            {
                // Same rule again: a non-zero delivery notice row id marks an existing delivery,
                // independent of DeliveryQty.
                return this.DeliveryEntryId != 0;
            }
        }

        /// <summary>
        /// 关联发货通知单行内码
        /// </summary>
        public long DeliveryEntryId { get; set; }

        public string FlowChart { get; set; }
    }
}
