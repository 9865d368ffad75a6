/*
 * Enums for the quantity-accounting state, the difference-bill merge mode, and the sort order of
 * generated vouchers and their entries. Every value is explicit, and several are declared out of
 * numeric order.
 */
namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    using System;

    public enum AccountQtyEnum
    {
        BothNotStart = 0,
        OnlyTemplateConfig = 1,
        /// <summary>
        /// BothStartAndUnitSame is 3 and BothStartButUnitNotSame is 2, even though they are
        /// declared the other way round.
        /// </summary>
        BothStartAndUnitSame = 3,
        BothStartButUnitNotSame = 2,
        OnlyAcctStart = 4
    }


    public enum DiffBillMergeMode
    {
        All = 0,
        YSSKHXRelation = 1,
        YFFKHXRelation = 2,
        YSKPHXRelation = 3,
        YFKPHXRelation = 4,
        FYBXHXRelation = 5,
        /// <summary>
        /// Values 6 and 7 are not assigned, so Articulation jumps to 8.
        /// </summary>
        Articulation = 8,
        Custom = 9
    }

    public enum VchBuildSortEmun
    {
        Default = 0,
        SourceBillAndDate = 1,
        SourceBillAndNo = 2,
        AllSourceBillDate = 3,
        SourceBillAndTplSortField = 4
    }

    public enum VchEntrySortEnum
    {
        BizVoucherSort = 3,
        DebitAndCredit = 2,
        /// <summary>
        /// Default is 0, so an unset field of this type reads as Default.
        /// </summary>
        Default = 0,
        NoSort = 1
    }
}
