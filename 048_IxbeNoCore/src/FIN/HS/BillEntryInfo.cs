using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.FIN.HS
{
    /// <summary>收付款退款单据行信息</summary>
    public class BillEntryInfo
    {
        /// <summary>单据ID</summary>
        public long BillId { get; set; }

        /// <summary>分录ID</summary>
        public long EntryId { get; set; }

        /// <summary>单据类型</summary>
        public string FormId { get; set; }
    }
}
