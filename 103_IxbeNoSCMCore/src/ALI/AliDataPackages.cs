// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them
// (058 AliService: the purchase requisitions published to / priced on the Ali purchasing platform).
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.ALI
{
    /// <summary>The purchase organisations bound to the platform, by organisation id.</summary>
    public class AliOrgDataPackage
    {
        public Dictionary<long, AliOrgDataEntry> DataEntrys = new Dictionary<long, AliOrgDataEntry>();
    }

    public class AliOrgDataEntry
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string PlatformOrgId { get; set; }
        public bool HasImport { get; set; }
        public bool HasImportPermission { get; set; }
    }

    /// <summary>The requisition lines to publish, by entry id.</summary>
    public class AliPostDataPackage
    {
        public Dictionary<long, AliPostDataEntry> DataEntrys = new Dictionary<long, AliPostDataEntry>();
    }

    public class AliPostDataEntry
    {
        public long MaterialId { get; set; }
        public string MaterialNumber { get; set; }
        public string MaterialName { get; set; }
        public string MaterialSpec { get; set; }
        public long UnitId { get; set; }
        public string UnitName { get; set; }
        public int Precision { get; set; }
        public decimal Qty { get; set; }
        public DateTime ArrivalDate { get; set; }
        public long ContactId { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public long PublishUserId { get; set; }
        public string PublishUserName { get; set; }
        public long EntryId { get; set; }
        public int Seq { get; set; }
        public string SourceBillNumber { get; set; }
        public long PurchaseOrgId { get; set; }
        public bool HasPermission { get; set; }
        public string CloseStatus { get; set; }
        public string CancelStatus { get; set; }
        public string DocumentStatus { get; set; }
        public string EntryCloseStatus { get; set; }
        public string EntryTerminateStatus { get; set; }
        /// <summary>A field: AliService fills it with Int64.TryParse(..., out QueryPriceBillId).</summary>
        public long QueryPriceBillId;
    }

    /// <summary>The quoted requisition lines, by entry id.</summary>
    public class AliPriceDataPackage
    {
        public Dictionary<long, AliPriceDataEntry> DataEntrys = new Dictionary<long, AliPriceDataEntry>();
    }

    public class AliPriceDataEntry
    {
        public long PurReqEntryId { get; set; }
        public long QueryPriceBillId { get; set; }
        public long MaterialId { get; set; }
        public long CurrencyId { get; set; }
        public long ReceiveOrgId { get; set; }
        public long RequireOrgId { get; set; }
        public char PlanConfirm { get; set; }
        public long PurReqBillId { get; set; }
        public string PurReqBillNo { get; set; }
        public long OrderQty { get; set; }
        public long OrderJoinQty { get; set; }
        public string BillTypeId { get; set; }
        public long PurchaseOrgId { get; set; }
        public bool HasPermission { get; set; }
        public bool HasGenerateOrderPermission { get; set; }
        public List<string> PurchaseOrderBillNos { get; set; }
        public List<long> PurchaseOrderIds { get; set; }
    }

    /// <summary>The order state of quoted requisition lines, by entry id.</summary>
    public class AliPriceUpdateDataPackage
    {
        public Dictionary<long, AliPriceUpdataDataEntry> DataEntrys = new Dictionary<long, AliPriceUpdataDataEntry>();
    }

    public class AliPriceUpdataDataEntry
    {
        public long PurReqEntryId { get; set; }
        public long OrderJoinQty { get; set; }
        public List<string> PurchaseOrderBillNos { get; set; }
        public List<long> PurchaseOrderIds { get; set; }
    }

    /// <summary>
    /// The requisition's status columns as the package carries them. The platform's own status codes are
    /// not in the tree, so the bill's codes are passed on as text ('A'/'B' flags; document status A-D/Z).
    /// </summary>
    public static class AliConst
    {
        public static string ConvertToAorBStatus(object value)
        {
            return (value == null || value == DBNull.Value) ? string.Empty : Convert.ToString(value).Trim();
        }

        public static string ConvertToDocumentStatus(object value)
        {
            return (value == null || value == DBNull.Value) ? string.Empty : Convert.ToString(value).Trim();
        }
    }
}
