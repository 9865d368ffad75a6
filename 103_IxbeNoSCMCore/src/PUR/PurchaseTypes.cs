// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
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

    /// <summary>The valid lines of a purchase discount list (058 PurchaseService/PurchaseNewService.GetDiscountListPackage).</summary>
    public class DiscountListPackage
    {
        public List<DiscountListEntry> DataEntrys { get; set; } = new List<DiscountListEntry>();

        public int DataCount { get { return DataEntrys.Count; } }

        /// <summary>The first line of the material with the auxiliary property, or null.</summary>
        public DiscountListEntry FindEntry(long materialId, long auxPropId)
        {
            foreach (DiscountListEntry entry in DataEntrys)
            {
                if (entry.MaterialId == materialId && entry.AuxProId == auxPropId)
                    return entry;
            }
            return null;
        }
    }

    /// <summary>One line of a discount list (T_PUR_DISCOUNTLISTENTRY).</summary>
    public class DiscountListEntry
    {
        public long MaterialId { get; set; }
        public long AuxProId { get; set; }
        public long UnitId { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountRate { get; set; }
        public decimal LimitFrom { get; set; }
        public decimal LimitTo { get; set; }
        public DiscountBasis DiscountBasis { get; set; }
        public DiscountCountType DiscountCountType { get; set; }
        public DiscountDirection DiscountDirection { get; set; }
    }

    // The three enums below are read from the list's codes by two versions of 058's code under different
    // names (PurchaseService.9 / PurchaseNewService.4 as readers, PurchaseService.8 / PurchaseNewService.3
    // as users); each name stands for the code its reader gives it.

    /// <summary>FDISCOUNTACCORDING: "A" (quantity) or else (amount).</summary>
    public enum DiscountBasis
    {
        Account = 0,
        Goods = 1,
        ByNumberOfSheets = Account,
        BySheetAmount = Goods
    }

    /// <summary>FCOMPUTEMODE: "A" (computed forwards from the rate) or else (reverse, from the amount).</summary>
    public enum DiscountCountType
    {
        ByAmount = 0,
        ByQty = 1,
        DiscountForwards = ByAmount,
        ReverseDiscounting = ByQty,
        Rate = DiscountForwards,
        BYRATE = DiscountForwards
    }

    /// <summary>FDISCOUNTDIRECTION: "1" or else ("2").</summary>
    public enum DiscountDirection
    {
        PositiveRate = 1,
        NegativeRate = 2,
        AdditionalCharges = PositiveRate,
        Deduction = NegativeRate,
        UP = AdditionalCharges,
        Down = Deduction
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
