/*
 * Holds the field keys and ORM names of a form whose fields mostly come in begin/end pairs. The
 * pairs cover convey date, plan start date, plan finish date, RO number and material. Alongside
 * them are single keys for the sub and purchase organizations, supplier, RO bill type and status.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_SUB_ROEDF
    {
        public const string Key_FBillHead = "FBillHead";
        public const string Key_FSubOrgId = "FSubOrgId";
        public const string Key_FPurOrgId = "FPurOrgId";
        public const string Key_FBeginConveyDate = "FBeginConveyDate";
        public const string Key_FEndConveyDate = "FEndConveyDate";
        public const string Key_FBeginPlanStartDate = "FBeginPlanStartDate";
        public const string Key_FEndPlanStartDate = "FEndPlanStartDate";
        public const string Key_FBeginPlanFinishDate = "FBeginPlanFinishDate";
        public const string Key_FEndPlanFinishDate = "FEndPlanFinishDate";
        /// <summary>
        /// Both Key_FSupplierId and Orm_SupplierId end in a capital S (FSupplierIdS, SupplierIdS),
        /// unlike the picking bill's FSupplierId.
        /// </summary>
        public const string Key_FSupplierId = "FSupplierIdS";
        public const string Key_FROBillType = "FROBillType";
        public const string Key_FStatus = "FStatus";
        /// <summary>
        /// Each begin key pairs with an end key to bound a range. Most Key_ constants have an Orm_
        /// twin with the leading F removed.
        /// </summary>
        public const string Key_FBeginRONumber = "FBeginRONumber";
        public const string Key_FEndRONumber = "FEndRONumber";
        public const string Key_FBeginMaterialId = "FBeginMaterialId";
        public const string Key_FEndMaterialId = "FEndMaterialId";

        /// <summary>
        /// There is no Orm_ name for the convey dates. Orm_BillHead, Orm_RODocumentStatus and
        /// Orm_SummaryBasis have no Key_ counterpart.
        /// </summary>
        public const string Orm_BillHead = "BillHead";
        public const string Orm_SubOrgId = "SubOrgId";
        public const string Orm_PurOrgId = "PurOrgId";
        public const string Orm_BeginPlanStartDate = "BeginPlanStartDate";
        public const string Orm_EndPlanStartDate = "EndPlanStartDate";
        public const string Orm_BeginPlanFinishDate = "BeginPlanFinishDate";
        public const string Orm_EndPlanFinishDate = "EndPlanFinishDate";
        public const string Orm_SupplierId = "SupplierIdS";
        public const string Orm_ROBillType = "ROBillType";
        public const string Orm_Status = "Status";
        public const string Orm_BeginRONumber = "BeginRONumber";
        public const string Orm_EndRONumber = "EndRONumber";
        public const string Orm_BeginMaterialId = "BeginMaterialId";
        public const string Orm_EndMaterialId = "EndMaterialId";
        public const string Orm_RODocumentStatus = "RODocumentStatus";
        public const string Orm_SummaryBasis = "SummaryBasis";
    }

}
