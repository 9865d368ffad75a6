/*
 * Collects string constants that name the purchase requisition form and its fields, so code that
 * reads or writes requisition data can use them instead of repeating literals. Each field usually
 * appears twice: a KEY_ constant holds the F-prefixed form key, and an ORM_ constant holds the
 * data-entity property name. Fields that point to another record also get an ORM_..._Id constant
 * for the stored id. Header fields belong to the Requisition entity and entry fields to ReqEntry,
 * so a caller takes the entity name and the field names from the same region. Because these are
 * const, each value is copied into calling assemblies at compile time, and changing one needs
 * those callers rebuilt.
 */
namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购申请单单据标识及字段标识
    /// </summary>
    public static class PurchaseRequisitionInfo
    {
        // 采购申请单单据标识
        public const string KEY_FOBJECTTYPEID = "FOBJECTTYPEID";
        /// <summary>
        /// The object-type and form-id keys have only a KEY_ spelling, with no ORM_ counterpart in
        /// this class.
        /// </summary>
        public const string KEY_FFormId = "FFormId";


        // 采购申请单 ORM 对象
        #region 采购申请单单据头
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary>
        /// The header has names on three layers: FBillHead is the form entity key, Requisition is
        /// the ORM object name and T_PUR_Requisition is the database table. Pass the one that
        /// matches the layer being addressed, since the strings are not interchangeable.
        /// </summary>
        public const string ENTITY_ORM_Requisition = "Requisition";
        public const string ENTITY_TABLE_T_PUR_Requisition = "T_PUR_Requisition";

        // 采购申请单 ORM 数据实体的字段标识
        public const string KEY_FID = "FID";
        /// <summary>
        /// Worked example of the naming scheme: the form key is FBillTypeID, the ORM property is
        /// BillTypeID, and BillTypeID_Id names the id of the referenced record.
        /// </summary>
        public const string KEY_FBillTypeID = "FBillTypeID";
        public const string ORM_BillTypeID = "BillTypeID";
        public const string ORM_BillTypeID_Id = "BillTypeID_Id";
        /// <summary>
        /// Audit fields come as person and date pairs: creator with create date, modifier with
        /// modify date, approver with approve date, closer with close date, and canceller with
        /// cancel date. Each person field also has an _Id form.
        /// </summary>
        public const string KEY_FCreatorId = "FCreatorId";
        public const string ORM_CreatorId = "CreatorId";
        public const string ORM_CreatorId_Id = "CreatorId_Id";
        /// <summary>
        /// In the header, the _Id form appears only beside fields whose names end in Id. The bill
        /// number, dates, statuses, amounts, note and flags have just a key and an ORM name.
        /// </summary>
        public const string KEY_FBillNo = "FBillNo";
        public const string ORM_BillNo = "BillNo";
        public const string KEY_FCreateDate = "FCreateDate";
        public const string ORM_CreateDate = "CreateDate";
        public const string KEY_FModifierId = "FModifierId";
        public const string ORM_ModifierId = "ModifierId";
        public const string ORM_ModifierId_Id = "ModifierId_Id";
        public const string KEY_FApplicationDate = "FApplicationDate";
        public const string ORM_ApplicationDate = "ApplicationDate";
        public const string KEY_FModifyDate = "FModifyDate";
        public const string ORM_ModifyDate = "ModifyDate";
        public const string KEY_FRequestType = "FRequestType";
        public const string ORM_RequestType = "RequestType";
        public const string KEY_FDocumentStatus = "FDocumentStatus";
        public const string ORM_DocumentStatus = "DocumentStatus";
        public const string KEY_FApproverId = "FApproverId";
        public const string ORM_ApproverId = "ApproverId";
        public const string ORM_ApproverId_Id = "ApproverId_Id";
        public const string KEY_FApplicationOrgId = "FApplicationOrgId";
        public const string ORM_ApplicationOrgId = "ApplicationOrgId";
        public const string ORM_ApplicationOrgId_Id = "ApplicationOrgId_Id";
        public const string KEY_FApproveDate = "FApproveDate";
        public const string ORM_ApproveDate = "ApproveDate";
        public const string KEY_FApplicantId = "FApplicantId";
        public const string ORM_ApplicantId = "ApplicantId";
        public const string ORM_ApplicantId_Id = "ApplicantId_Id";
        public const string KEY_FCloserId = "FCloserId";
        public const string ORM_CloserId = "CloserId";
        public const string ORM_CloserId_Id = "CloserId_Id";
        public const string KEY_FApplicationDeptId = "FApplicationDeptId";
        public const string ORM_ApplicationDeptId = "ApplicationDeptId";
        public const string ORM_ApplicationDeptId_Id = "ApplicationDeptId_Id";
        public const string KEY_FCloseDate = "FCloseDate";
        public const string ORM_CloseDate = "CloseDate";
        public const string KEY_FCurrencyId = "FCurrencyId";
        public const string ORM_CurrencyId = "CurrencyId";
        public const string ORM_CurrencyId_Id = "CurrencyId_Id";
        public const string KEY_FCloseStatus = "FCloseStatus";
        public const string ORM_CloseStatus = "CloseStatus";
        public const string KEY_FTotalAmount = "FTotalAmount";
        public const string ORM_TotalAmount = "TotalAmount";
        public const string KEY_FCancellerId = "FCancellerId";
        public const string ORM_CancellerId = "CancellerId";
        public const string ORM_CancellerId_Id = "CancellerId_Id";
        public const string KEY_FCancelDate = "FCancelDate";
        public const string ORM_CancelDate = "CancelDate";
        public const string KEY_FExchangeTypeId = "FExchangeTypeId";
        public const string ORM_ExchangeTypeId = "ExchangeTypeId";
        public const string ORM_ExchangeTypeId_Id = "ExchangeTypeId_Id";
        public const string KEY_FNote = "FNote";
        public const string ORM_Note = "Note";
        public const string KEY_FIsConvert = "FIsConvert";
        public const string ORM_IsConvert = "IsConvert";
        public const string KEY_FIsMergeCancel = "FIsMergeCancel";
        public const string ORM_IsMergeCancel = "IsMergeCancel";
        public const string KEY_FSrcType = "FSrcType";
        public const string ORM_SrcType = "SrcType";
        public const string KEY_FCancelStatus = "FCancelStatus";
        public const string ORM_CancelStatus = "CancelStatus";
        /// <summary>
        /// This key is fully upper case, unlike the mixed-case keys around it.
        /// </summary>
        public const string KEY_FIsPriceExcludeTax = "FISPRICEEXCLUDETAX";
        /// <summary>
        /// The ORM name here is the same F-prefixed string as the key, not the key with F dropped,
        /// so it cannot be derived by the rule the other pairs follow.
        /// </summary>
        public const string ORM_IsPriceExcludeTax = "FISPRICEEXCLUDETAX";
        #endregion

        #region 申请单单据体
        /// <summary>
        /// Entry rows use the same three layers: FEntity is the form entity key, ReqEntry is the
        /// ORM object name and T_PUR_ReqEntry is the table. Use these with the entry field
        /// constants below, not the header names.
        /// </summary>
        public const string ENTITY_FEntity = "FEntity";
        public const string ENTITY_ORM_ReqEntry = "ReqEntry";
        public const string ENTITY_TABLE_T_PUR_ReqEntry = "T_PUR_ReqEntry";

        /// <summary>
        /// The entry id and row sequence keys have no ORM_ constant here.
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";
        public const string KEY_FSeq = "FSeq";
        /// <summary>
        /// Among the material fields, only FMaterialId has an _Id form. Name, description, model
        /// and type are plain ORM names.
        /// </summary>
        public const string KEY_FMaterialId = "FMaterialId";
        public const string ORM_MaterialId = "MaterialId";
        public const string ORM_MaterialId_Id = "MaterialId_Id";
        public const string KEY_FMaterialName = "FMaterialName";
        public const string ORM_MaterialName = "MaterialName";
        public const string KEY_FMaterialDesc = "FMaterialDesc";
        public const string ORM_MaterialDesc = "MaterialDesc";
        public const string KEY_FMaterialModel = "FMaterialModel";
        public const string ORM_MaterialModel = "MaterialModel";
        public const string KEY_FMaterialType = "FMaterialType";
        public const string ORM_MaterialType = "MaterialType";
        /// <summary>
        /// The entry carries several unit fields (FUnitId, FPriceUnitId, FBaseUnitId,
        /// FReqStockUnitId, FSalUnitID), each with its own ORM and _Id constant. Pick the unit that
        /// belongs to the quantity being read.
        /// </summary>
        public const string KEY_FUnitId = "FUnitId";
        /// <summary>
        /// The ORM spelling ends in ID while the key ends in Id, so this pair differs in more than
        /// the F prefix.
        /// </summary>
        public const string ORM_UnitID = "UnitID";
        public const string ORM_UnitID_Id = "UnitID_Id";
        public const string KEY_FAuxpropId = "FAuxpropId";
        /// <summary>
        /// Auxiliary property spellings differ by form: this entry uses AuxpropId,
        /// PurchaseOrderKeyConst uses AuxPropId and PurchaseCatalogKeyConst uses AuxpropID.
        /// Constants from one form do not carry over to another.
        /// </summary>
        public const string ORM_AuxpropId = "AuxpropId";
        public const string ORM_AuxpropId_Id = "AuxpropId_Id";
        public const string KEY_FReqQty = "FReqQty";
        public const string ORM_ReqQty = "ReqQty";
        public const string KEY_FApproveQty = "FApproveQty";
        public const string ORM_ApproveQty = "ApproveQty";
        public const string KEY_FArrivalDate = "FArrivalDate";
        public const string ORM_ArrivalDate = "ArrivalDate";
        public const string KEY_FEvaluatePrice = "FEvaluatePrice";
        public const string ORM_EvaluatePrice = "EvaluatePrice";
        public const string KEY_FReqAmount = "FReqAmount";
        public const string ORM_ReqAmount = "ReqAmount";
        public const string KEY_FLeadTime = "FLeadTime";
        public const string ORM_LeadTime = "LeadTime";
        public const string KEY_FSuggestPurDate = "FSuggestPurDate";
        public const string ORM_SuggestPurDate = "SuggestPurDate";
        public const string KEY_FSuggestSupplierId = "FSuggestSupplierId";
        public const string ORM_SuggestSupplierId = "SuggestSupplierId";
        public const string ORM_SuggestSupplierId_Id = "SuggestSupplierId_Id";
        public const string KEY_FPurchaseOrgId = "FPurchaseOrgId";
        public const string ORM_PurchaseOrgId = "PurchaseOrgId";
        public const string ORM_PurchaseOrgId_Id = "PurchaseOrgId_Id";
        public const string KEY_FSupplierId = "FSupplierId";
        public const string ORM_SupplierId = "SupplierId";
        public const string ORM_SupplierId_Id = "SupplierId_Id";
        public const string KEY_FPriceUnitQty = "FPriceUnitQty";
        public const string ORM_PriceUnitQty = "PriceUnitQty";
        public const string KEY_FEntryNote = "FEntryNote";
        public const string ORM_EntryNote = "EntryNote";
        public const string KEY_FPriceUnitId = "FPriceUnitId";
        public const string ORM_PriceUnitId = "PriceUnitId";
        public const string ORM_PriceUnitId_Id = "PriceUnitId_Id";
        public const string KEY_FSrcBillTypeId = "FSrcBillTypeId";
        public const string ORM_SrcBillTypeId = "SrcBillTypeId";
        public const string KEY_FSrcBillNo = "FSrcBillNo";
        public const string ORM_SrcBillNo = "SrcBillNo";
        public const string KEY_FBaseReceiveQty = "FBaseReceiveQty";
        public const string ORM_BaseReceiveQty = "BaseReceiveQty";
        public const string KEY_FOrderQty = "FOrderQty";
        public const string ORM_OrderQty = "OrderQty";
        public const string KEY_FPurchaseDeptId = "FPurchaseDeptId";
        public const string ORM_PurchaseDeptId = "PurchaseDeptId";
        public const string ORM_PurchaseDeptId_Id = "PurchaseDeptId_Id";
        public const string KEY_FReceiveAddress = "FReceiveAddress";
        public const string ORM_ReceiveAddress = "ReceiveAddress";
        public const string KEY_FBaseUnitId = "FBaseUnitId";
        public const string ORM_BaseUnitId = "BaseUnitId";
        public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";
        public const string KEY_FBaseStockQty = "FBaseStockQty";
        public const string ORM_BaseStockQty = "BaseStockQty";
        public const string KEY_FPurchaseGroupId = "FPurchaseGroupId";
        public const string ORM_PurchaseGroupId = "PurchaseGroupId";
        public const string ORM_PurchaseGroupId_Id = "PurchaseGroupId_Id";
        public const string KEY_FRemainQty = "FRemainQty";
        public const string ORM_RemainQty = "RemainQty";
        public const string KEY_FOrderJNBaseQty = "FOrderJNBaseQty";
        public const string ORM_OrderJNBaseQty = "OrderJNBaseQty";
        public const string KEY_FOrderBaseQty = "FOrderBaseQty";
        public const string ORM_OrderBaseQty = "OrderBaseQty";
        public const string KEY_FStockQty = "FStockQty";
        public const string ORM_StockQty = "StockQty";
        public const string KEY_FReceiveOrgId = "FReceiveOrgId";
        public const string ORM_ReceiveOrgId = "ReceiveOrgId";
        public const string ORM_ReceiveOrgId_Id = "ReceiveOrgId_Id";
        public const string KEY_FMRPTerminateStatus = "FMRPTerminateStatus";
        public const string ORM_MRPTerminateStatus = "MRPTerminateStatus";
        public const string KEY_FBOMNoId = "FBOMNoId";
        public const string ORM_BOMNoId = "BOMNoId";
        public const string ORM_BOMNoId_Id = "BOMNoId_Id";
        public const string KEY_FProviderId = "FProviderId";
        public const string ORM_ProviderId = "ProviderId";
        public const string ORM_ProviderId_Id = "ProviderId_Id";
        /// <summary>
        /// Terminator and terminate date form another person and date pair, this time on the entry
        /// rather than the header.
        /// </summary>
        public const string KEY_FTerminaterId = "FTerminaterId";
        public const string ORM_TerminaterId = "TerminaterId";
        public const string ORM_TerminaterId_Id = "TerminaterId_Id";
        public const string KEY_FOrderJoinQty = "FOrderJoinQty";
        public const string ORM_OrderJoinQty = "OrderJoinQty";
        public const string KEY_FReceiveQty = "FReceiveQty";
        public const string ORM_ReceiveQty = "ReceiveQty";
        public const string KEY_FStockId = "FStockId";
        public const string ORM_StockId = "StockId";
        public const string ORM_StockId_Id = "StockId_Id";
        public const string KEY_FTerminateDate = "FTerminateDate";
        public const string ORM_TerminateDate = "TerminateDate";
        public const string KEY_FBaseUnitQty = "FBaseUnitQty";
        /// <summary>
        /// The ORM name keeps the F prefix and matches the key, which breaks the drop-F rule. The
        /// same holds for FBFLowId below, including its _Id form.
        /// </summary>
        public const string ORM_FBaseUnitQty = "FBaseUnitQty";
        public const string KEY_FBFLowId = "FBFLowId";
        public const string ORM_FBFLowId = "FBFLowId";
        public const string ORM_FBFLowId_Id = "FBFLowId_Id";
        public const string KEY_FContractNo = "FContractNo";
        public const string ORM_ContractNo = "ContractNo";
        public const string KEY_FMRPCloseStatus = "FMRPCloseStatus";
        public const string ORM_MRPCloseStatus = "MRPCloseStatus";
        public const string KEY_FRequireOrgId = "FRequireOrgId";
        public const string ORM_RequireOrgId = "RequireOrgId";
        public const string ORM_RequireOrgId_Id = "RequireOrgId_Id";
        public const string KEY_FPlanConfirm = "FPlanConfirm";
        public const string ORM_PlanConfirm = "PlanConfirm";
        public const string KEY_FIsSplitCancel = "FIsSplitCancel";
        public const string ORM_IsSplitCancel = "IsSplitCancel";
        public const string KEY_FReqTraceNo = "FReqTraceNo";
        /// <summary>
        /// The ORM name is upper case while the key is mixed case.
        /// </summary>
        public const string ORM_REQTRACENO = "REQTRACENO";
        public const string KEY_FMtoNo = "FMtoNo";
        public const string ORM_MtoNo = "MtoNo";
        public const string KEY_FHasPublish = "FHasPublish";
        public const string ORM_HasPublish = "HasPublish";
        public const string KEY_FRowPublishStatus = "FRowPublishStatus";
        public const string ORM_RowPublishStatus = "RowPublishStatus";
        public const string KEY_FBaseReqQty = "FBaseReqQty";
        public const string ORM_BaseReqQty = "BaseReqQty";

        /// <summary>
        /// The requisition stock unit group pairs a unit reference with a quantity and a base
        /// quantity. The sales unit group below follows the same pattern.
        /// </summary>
        public const string KEY_FReqStockUnitId = "FReqStockUnitId";
        public const string ORM_ReqStockUnitId = "ReqStockUnitId";
        public const string ORM_ReqStockUnitId_Id = "ReqStockUnitId_Id";
        public const string KEY_FReqStockQty = "FReqStockQty";
        public const string ORM_ReqStockQty = "ReqStockQty";
        public const string KEY_FReqStockBaseQty = "FReqStockBaseQty";
        public const string ORM_ReqStockBaseQty = "ReqStockBaseQty";
        public const string KEY_FSalUnitID = "FSalUnitID";
        public const string ORM_SalUnitID = "SalUnitID";
        public const string ORM_SalUnitID_Id = "SalUnitID_Id";
        public const string KEY_FSalQty = "FSalQty";
        public const string ORM_SalQty = "SalQty";
        public const string KEY_FSalBaseQty = "FSalBaseQty";
        public const string ORM_SalBaseQty = "SalBaseQty";
        /// <summary>
        /// Both the key and the ORM name are upper case here, and the ORM name is the key with F
        /// dropped.
        /// </summary>
        public const string KEY_FPRICEBASEQTY = "FPRICEBASEQTY";
        public const string ORM_PRICEBASEQTY = "PRICEBASEQTY";

        /// <summary>
        /// This ORM name has no matching KEY_ constant in the class.
        /// </summary>
        public const string ORM_AssortBillNo = "AssortBillNo";
        #endregion
    }
}
