// Assembly IxbeNo.SCM.Core (part 103; from the 058 helper's draft): types 058 names, members as 058 calls them.
using System;
using IxbeNo.Core.SCM.PUR;
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.PUR
{
    /// <summary>A source line of an assortment requisition history.</summary>
    public class AssortReqHistoryEntry
    {
        public string SourceBillNO { get; set; }
        public long SourceEntryId { get; set; }
        public int SourceRowNo { get; set; }
    }

    public class AssortReqHistoryArg
    {
        public string SourceBill { get; set; }
        public DateTime CreateDate { get; set; }
        public long CreateId { get; set; }
        public List<AssortReqHistoryEntry> Entrys { get; set; }
    }

    public class DiscountListPackage
    {
    }

    public class PriceListLimitDataItem
    {
        public long PriceListEntryId { get; set; }
        public decimal DownPrice { get; set; }
        public decimal UpPrice { get; set; }
    }

    /// <summary>The enabled lines of a purchase price list valid at a date (058 PurchaseService.GetPriceListPackage).</summary>
    public class PriceListPackage
    {
        public List<PriceListEntry> DataEntrys { get; set; } = new List<PriceListEntry>();
    }

    /// <summary>A purchase price list line (T_PUR_PRICELISTENTRY).</summary>
    public class PriceListEntry
    {
        public long MaterialId { get; set; }
        public long AuxProId { get; set; }
        public long UnitId { get; set; }
        public decimal Price { get; set; }
        public decimal TaxPrice { get; set; }
        public decimal Tax { get; set; }
        public decimal Coefficient { get; set; }
        public decimal UpPrice { get; set; }
        public decimal DownPrice { get; set; }
    }

    public class PurQuotaOrderInfo
    {
        public Dictionary<string, PurQuotaReqDataInfo> DicPurQuotaReqData { get; set; }
        public List<long> LstSupplierIds { get; set; }
        public List<QuotaCustomFields> QuotaCustomMapFields { get; set; }
    }

    public class PurQuotaResult
    {
        public bool HasException { get; set; }
        public string ExceptionCode { get; set; }
        public string ExceptionMessage { get; set; }
        public IOperationResult DraftResult { get; set; }
        public IOperationResult SaveResult { get; set; }
    }

    public class PurReqAllocateSupplierParam
    {
        public bool SourceControl { get; set; }
        public List<long> SuppliersList { get; set; } = new List<long>();
    }

}
