/*
 * Holds the string constants for the production material issue bill, grouped into one nested
 * static class per part of the bill: the head, the controls, the inventory entry, the
 * issue-material entry, the toolbar and the summary entry. In the data groups, each field usually
 * has a KEY_ string starting with F and an ORM_ string for the same field. Some fields also have
 * an ORM_..._Id string. The ENTITY_ constants name the group itself in both spellings. Every
 * member is a const, so callers compile the literal into their own code, and a changed value here
 * only takes effect in code rebuilt against it.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 生产领料单 常量定义
    /// </summary>
    public static class CONST_PRD_IssueMtrl
    {
        #region FBillHead

        /// <summary>
        /// The head defines only two fields. Each KEY_ value equals its ORM_ value with a leading
        /// F, as in KEY_FPickMtrlDate "FPickMtrlDate" and ORM_PickMtrlDate "PickMtrlDate". The
        /// entity pair follows the same rule: FBillHead and BillHead.
        /// </summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";
            public const string ENTITY_ORM_BillHead = "BillHead";

            /// <summary>
            /// Both constants spell the value InvetoryFilter, so a lookup written with any other
            /// spelling will not match.
            /// </summary>
            public const string KEY_FInvetoryFilter = "FInvetoryFilter";
            public const string ORM_InvetoryFilter = "InvetoryFilter";
            public const string KEY_FPickMtrlDate = "FPickMtrlDate";
            public const string ORM_PickMtrlDate = "PickMtrlDate";
        }
        #endregion
        #region FControl

        /// <summary>
        /// Keys only, with no ORM_ or ENTITY_ partners. KEY__Bill is the one value here that starts
        /// with an underscore rather than F.
        /// </summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";
            public const string KEY_FSpliteContainer = "FSpliteContainer";
            public const string KEY_FPanelTitle = "FPanelTitle";
            public const string KEY_FPanelList = "FPanelList";
            public const string KEY_FTab = "FTab";
            public const string KEY_FTabInv = "FTabInv";
            public const string KEY_FTab_P = "FTab_P";
            public const string KEY_FPanel = "FPanel";
        }

        #endregion

        #region FEntity

        /// <summary>
        /// The entity key and the ORM entity name differ by more than the F prefix: FEntity against
        /// InvEntity. One cannot be derived from the other by adding or removing a letter.
        /// </summary>
        public static class CONST_FEntity
        {
            public const string ENTITY_FEntity = "FEntity";
            public const string ENTITY_ORM_InvEntity = "InvEntity";


            public const string KEY_FSeq = "FSeq";
            /// <summary>
            /// StockOrgId shows the three-spelling pattern: the key "FStockOrgId", the ORM name
            /// "StockOrgId" and "StockOrgId_Id", which is the ORM name with _Id appended.
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";
            public const string ORM_StockOrgId = "StockOrgId";
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";
            public const string KEY_FMaterialID = "FMaterialID";
            public const string ORM_MaterialID = "MaterialID";
            public const string ORM_MaterialID_Id = "MaterialID_Id";
            /// <summary>
            /// The key and the ORM value both spell MateialName this way, so the constant must be
            /// used as written.
            /// </summary>
            public const string KEY_FMateialName = "FMateialName";
            public const string ORM_MateialName = "MateialName";
            /// <summary>
            /// The upper-case fields FMATERIALMODEL and FAUXPROPID keep that case in their ORM
            /// values, giving MATERIALMODEL rather than MaterialModel.
            /// </summary>
            public const string KEY_FMATERIALMODEL = "FMATERIALMODEL";
            public const string ORM_MATERIALMODEL = "MATERIALMODEL";
            public const string KEY_FAUXPROPID = "FAUXPROPID";
            public const string ORM_AUXPROPID = "AUXPROPID";
            public const string KEY_FBOMID = "FBOMID";
            public const string ORM_BOMID = "BOMID";
            public const string ORM_BOMID_Id = "BOMID_Id";
            public const string KEY_FInvStockId = "FInvStockId";
            public const string ORM_InvStockId = "InvStockId";
            public const string ORM_InvStockId_Id = "InvStockId_Id";
            /// <summary>
            /// StockLocId has no _Id constant, and neither do AUXPROPID, ProduceDate, OwnerTypeId
            /// or KeeperTypeId. Code must not assume that every ORM_ name has an _Id partner.
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";
            public const string ORM_StockLocId = "StockLocId";
            public const string KEY_FLot = "FLot";
            public const string ORM_Lot = "Lot";
            public const string ORM_Lot_Id = "Lot_Id";
            public const string KEY_FProduceDate = "FProduceDate";
            public const string ORM_ProduceDate = "ProduceDate";
            public const string KEY_FExpiryDate = "FExpiryDate";
            public const string ORM_ExpiryDate = "ExpiryDate";
            public const string KEY_FStockUnitId = "FStockUnitId";
            public const string ORM_StockUnitId = "StockUnitId";
            public const string ORM_StockUnitId_Id = "StockUnitId_Id";
            /// <summary>
            /// Four quantity fields are paired here. Further down, only three of them have a Base
            /// form (FBaseQty, FBaseAVBQty, FBaseIssueQty); FAllocateQty has none.
            /// </summary>
            public const string KEY_FQty = "FQty";
            public const string ORM_Qty = "Qty";
            public const string KEY_FAVBQty = "FAVBQty";
            public const string ORM_AVBQty = "AVBQty";
            public const string KEY_FAllocateQty = "FAllocateQty";
            public const string ORM_AllocateQty = "AllocateQty";
            public const string KEY_FIssueQty = "FIssueQty";
            public const string ORM_IssueQty = "IssueQty";
            public const string KEY_FOwnerId = "FOwnerId";
            public const string ORM_OwnerId = "OwnerId";
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            public const string KEY_FStockStatusId = "FStockStatusId";
            public const string ORM_StockStatusId = "StockStatusId";
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";
            public const string KEY_FKeeperId = "FKeeperId";
            public const string ORM_KeeperId = "KeeperId";
            public const string ORM_KeeperId_Id = "KeeperId_Id";
            public const string KEY_FKeeperTypeId = "FKeeperTypeId";
            public const string ORM_KeeperTypeId = "KeeperTypeId";
            public const string KEY_FMtoNo = "FMtoNo";
            public const string ORM_MtoNo = "MtoNo";
            public const string KEY_FInventoryId = "FInventoryId";
            public const string ORM_InventoryId = "InventoryId";
            /// <summary>
            /// FBasInvUnitID ends in upper-case ID, so its _Id constant mixes both cases:
            /// BasInvUnitID_Id.
            /// </summary>
            public const string KEY_FBasInvUnitID = "FBasInvUnitID";
            public const string ORM_BasInvUnitID = "BasInvUnitID";
            public const string ORM_BasInvUnitID_Id = "BasInvUnitID_Id";
            public const string KEY_FBaseQty = "FBaseQty";
            public const string ORM_BaseQty = "BaseQty";
            public const string KEY_FBaseAVBQty = "FBaseAVBQty";
            public const string ORM_BaseAVBQty = "BaseAVBQty";
            public const string KEY_FBaseIssueQty = "FBaseIssueQty";
            public const string ORM_BaseIssueQty = "BaseIssueQty";
            public const string KEY_FStockStatusType = "FStockStatusType";
            public const string ORM_StockStatusType = "StockStatusType";
        }

        #endregion

        #region FIssueMtlEntity

        /// <summary>
        /// Here the entity key and the ORM entity name differ only by the F prefix: FIssueMtlEntity
        /// and IssueMtlEntity.
        /// </summary>
        public static class CONST_FIssueMtlEntity
        {
            public const string ENTITY_FIssueMtlEntity = "FIssueMtlEntity";
            public const string ENTITY_ORM_IssueMtlEntity = "IssueMtlEntity";

            public const string KEY_FMoBillNo = "FMoBillNo";
            public const string ORM_MoBillNo = "MoBillNo";
            public const string KEY_FMoEntrySeq = "FMoEntrySeq";
            public const string ORM_MoEntrySeq = "MoEntrySeq";
            /// <summary>
            /// Many fields in this group have names parallel to CONST_FEntity fields but with Issue
            /// in them, such as FIssueLot against FLot and FIssueStockId against FInvStockId. The
            /// strings differ, so use the constant from the class of the entity being read or
            /// written.
            /// </summary>
            public const string KEY_FIssueMaterialId = "FIssueMaterialId";
            public const string ORM_IssueMaterialId = "IssueMaterialId";
            public const string ORM_IssueMaterialId_Id = "IssueMaterialId_Id";
            public const string KEY_FMtrlNumber = "FMtrlNumber";
            public const string ORM_MtrlNumber = "MtrlNumber";
            /// <summary>
            /// FMtrlModel here and FMATERIALMODEL in CONST_FEntity use different spelling and case,
            /// so neither can be used for the other.
            /// </summary>
            public const string KEY_FMtrlModel = "FMtrlModel";
            public const string ORM_MtrlModel = "MtrlModel";
            public const string KEY_FOverControlMode = "FOverControlMode";
            public const string ORM_OverControlMode = "OverControlMode";
            public const string KEY_FIssueBomId = "FIssueBomId";
            public const string ORM_IssueBomId = "IssueBomId";
            public const string ORM_IssueBomId_Id = "IssueBomId_Id";
            public const string KEY_FIssueAuxPropId = "FIssueAuxPropId";
            public const string ORM_IssueAuxPropId = "IssueAuxPropId";
            public const string KEY_FUnitID = "FUnitID";
            public const string ORM_UnitID = "UnitID";
            public const string ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// AppQty and ActualQty each have a Base form further down, FBaseAppQty and
            /// FBaseActualQty. UnitID and BaseUnitID both have _Id constants.
            /// </summary>
            public const string KEY_FAppQty = "FAppQty";
            public const string ORM_AppQty = "AppQty";
            public const string KEY_FActualQty = "FActualQty";
            public const string ORM_ActualQty = "ActualQty";
            public const string KEY_FIssueStockId = "FIssueStockId";
            public const string ORM_IssueStockId = "IssueStockId";
            public const string ORM_IssueStockId_Id = "IssueStockId_Id";
            public const string KEY_FIssueStockLocId = "FIssueStockLocId";
            public const string ORM_IssueStockLocId = "IssueStockLocId";
            public const string KEY_FIssueLot = "FIssueLot";
            public const string ORM_IssueLot = "IssueLot";
            public const string ORM_IssueLot_Id = "IssueLot_Id";
            public const string KEY_FIssueProduceDate = "FIssueProduceDate";
            public const string ORM_IssueProduceDate = "IssueProduceDate";
            public const string KEY_FIssueExpiryDate = "FIssueExpiryDate";
            public const string ORM_IssueExpiryDate = "IssueExpiryDate";
            public const string KEY_FIssueOwnerTypeId = "FIssueOwnerTypeId";
            public const string ORM_IssueOwnerTypeId = "IssueOwnerTypeId";
            public const string KEY_FIssueOwnerId = "FIssueOwnerId";
            public const string ORM_IssueOwnerId = "IssueOwnerId";
            public const string ORM_IssueOwnerId_Id = "IssueOwnerId_Id";
            public const string KEY_FIssueKeeperTypeId = "FIssueKeeperTypeId";
            public const string ORM_IssueKeeperTypeId = "IssueKeeperTypeId";
            public const string KEY_FIssueKeeperId = "FIssueKeeperId";
            public const string ORM_IssueKeeperId = "IssueKeeperId";
            public const string ORM_IssueKeeperId_Id = "IssueKeeperId_Id";
            /// <summary>
            /// FIssueMtono uses a lower-case no. FMtoNo in CONST_FEntity and FSumMTONO in
            /// CONST_FSUMEntity each use a different casing, so an exact match needs the right
            /// constant.
            /// </summary>
            public const string KEY_FIssueMtono = "FIssueMtono";
            public const string ORM_IssueMtono = "IssueMtono";
            public const string KEY_FMoEntryId = "FMoEntryId";
            public const string ORM_MoEntryId = "MoEntryId";
            public const string KEY_FPPBOMEntryId = "FPPBOMEntryId";
            public const string ORM_PPBOMEntryId = "PPBOMEntryId";
            public const string KEY_FBaseUnitID = "FBaseUnitID";
            public const string ORM_BaseUnitID = "BaseUnitID";
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";
            public const string KEY_FBaseActualQty = "FBaseActualQty";
            public const string ORM_BaseActualQty = "BaseActualQty";
            /// <summary>
            /// The key starts with FIS, and the ORM value keeps the IS: ISMinIssueQty.
            /// </summary>
            public const string KEY_FISMinIssueQty = "FISMinIssueQty";
            public const string ORM_ISMinIssueQty = "ISMinIssueQty";
            public const string KEY_FBaseAppQty = "FBaseAppQty";
            public const string ORM_BaseAppQty = "BaseAppQty";
            public const string KEY_FTargetFormType = "FTargetFormType";
            public const string ORM_TargetFormType = "TargetFormType";
            public const string KEY_FGroupRowId = "FGroupRowId";
            public const string ORM_GroupRowId = "GroupRowId";
            public const string KEY_FSrcEntryId = "FSrcEntryId";
            public const string ORM_SrcEntryId = "SrcEntryId";
            public const string KEY_FSupplyOrgId = "FSupplyOrgId";
            public const string ORM_SupplyOrgId = "SupplyOrgId";
            public const string ORM_SupplyOrgId_Id = "SupplyOrgId_Id";
            public const string KEY_FIssueStockStatusId = "FIssueStockStatusId";
            public const string ORM_IssueStockStatusId = "IssueStockStatusId";
            public const string ORM_IssueStockStatusId_Id = "IssueStockStatusId_Id";
        }

        #endregion
        #region FMenuBill
        /// <summary>
        /// Keys only, with no ORM_ partners. None of these values carries the F prefix used in the
        /// data groups.
        /// </summary>
        public static class CONST_FMenuBill
        {
            public const string KEY_ToolBar = "ToolBar";
            public const string KEY_tbRefresh = "tbRefresh";
            public const string KEY_tbPickMtrl = "tbPickMtrl";
            public const string KEY_tbFilter = "tbFilter";
        }
        #endregion

        #region FSUMEntity

        /// <summary>
        /// The only group with a table name: ENTITY_TABLE_T_PRD_ISSUEMTRNOTICESUMINFO holds
        /// T_PRD_ISSUEMTRNOTICESUMINFO, alongside the entity key FSUMEntity and the ORM name
        /// SUMEntity.
        /// </summary>
        public static class CONST_FSUMEntity
        {
            public const string ENTITY_FSUMEntity = "FSUMEntity";
            public const string ENTITY_ORM_SUMEntity = "SUMEntity";
            public const string ENTITY_TABLE_T_PRD_ISSUEMTRNOTICESUMINFO = "T_PRD_ISSUEMTRNOTICESUMINFO";

            /// <summary>
            /// KEY_FEntryID and KEY_FSeq have no ORM_ partner. KEY_FSeq has the same value as
            /// CONST_FEntity.KEY_FSeq, so the value alone does not tell which entity a field
            /// belongs to.
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";
            public const string KEY_FSeq = "FSeq";
            public const string KEY_FIsSelected = "FIsSelected";
            public const string ORM_IsSelected = "IsSelected";
            public const string KEY_FChildMtr = "FChildMtr";
            public const string ORM_ChildMtr = "ChildMtr";
            public const string ORM_ChildMtr_Id = "ChildMtr_Id";
            public const string KEY_FChildMtrName = "FChildMtrName";
            public const string ORM_ChildMtrName = "ChildMtrName";
            public const string KEY_FChildMtrModel = "FChildMtrModel";
            public const string ORM_ChildMtrModel = "ChildMtrModel";
            /// <summary>
            /// ORM names in this group are not always the key without its F. KEY_FChildAuxPropId
            /// pairs with ORM_FAuxPropId "FAuxPropId", which keeps an F and drops Child.
            /// </summary>
            public const string KEY_FChildAuxPropId = "FChildAuxPropId";
            public const string ORM_FAuxPropId = "FAuxPropId";
            public const string KEY_FSumUnitID = "FSumUnitID";
            public const string ORM_SumUnitID = "SumUnitID";
            public const string ORM_SumUnitID_Id = "SumUnitID_Id";
            public const string KEY_FPlanIssueQty = "FPlanIssueQty";
            public const string ORM_PlanIssueQty = "PlanIssueQty";
            public const string KEY_FActIssueQty = "FActIssueQty";
            public const string ORM_ActIssueQty = "ActIssueQty";
            /// <summary>
            /// Several Sum-prefixed keys map to ORM names without Sum: FSumBomId to BomId,
            /// FSUMStockId to StockId and FSumLot to FLot. FSUMStockId also writes SUM in capitals.
            /// </summary>
            public const string KEY_FSumBomId = "FSumBomId";
            public const string ORM_BomId = "BomId";
            public const string ORM_BomId_Id = "BomId_Id";
            public const string KEY_FSUMStockId = "FSUMStockId";
            public const string ORM_StockId = "StockId";
            public const string ORM_StockId_Id = "StockId_Id";
            public const string KEY_FSumStockLocId = "FSumStockLocId";
            public const string ORM_StockLocId = "StockLocId";
            public const string KEY_FSumStockStatusId = "FSumStockStatusId";
            public const string ORM_StockStatusId = "StockStatusId";
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";
            /// <summary>
            /// ORM_FLot has the value FLot, the same string as CONST_FEntity.KEY_FLot, so an ORM
            /// name in one group can equal a key in another.
            /// </summary>
            public const string KEY_FSumLot = "FSumLot";
            public const string ORM_FLot = "FLot";
            public const string ORM_FLot_Id = "FLot_Id";
            /// <summary>
            /// The owner and keeper fields follow the Sum-dropping pattern: FSumOwnerId maps to
            /// OwnerId and FSumKeeperTypeId to KeeperTypeId. Only the Id fields, not the TypeId
            /// fields, add an _Id constant.
            /// </summary>
            public const string KEY_FSumOwnerTypeId = "FSumOwnerTypeId";
            public const string ORM_OwnerTypeId = "OwnerTypeId";
            public const string KEY_FSumOwnerId = "FSumOwnerId";
            public const string ORM_OwnerId = "OwnerId";
            public const string ORM_OwnerId_Id = "OwnerId_Id";
            public const string KEY_FSumKeeperTypeId = "FSumKeeperTypeId";
            public const string ORM_KeeperTypeId = "KeeperTypeId";
            public const string KEY_FSumKeeperId = "FSumKeeperId";
            public const string ORM_KeeperId = "KeeperId";
            public const string ORM_KeeperId_Id = "KeeperId_Id";
            public const string KEY_FSumMTONO = "FSumMTONO";
            public const string ORM_MTONO = "MTONO";
            public const string KEY_FBasePlanIssueQty = "FBasePlanIssueQty";
            public const string ORM_BasePlanIssueQty = "BasePlanIssueQty";
            public const string KEY_FBaseActIssueQty = "FBaseActIssueQty";
            public const string ORM_BaseActIssueQty = "BaseActIssueQty";
            public const string KEY_FBaseSumUnitId = "FBaseSumUnitId";
            public const string ORM_BaseSumUnitId = "BaseSumUnitId";
            public const string ORM_BaseSumUnitId_Id = "BaseSumUnitId_Id";
            /// <summary>
            /// FSumGroupRowId and FSumSupplyOrgId keep Sum in their ORM names, SumGroupRowId and
            /// SumSupplyOrgId, unlike the stock and owner fields above.
            /// </summary>
            public const string KEY_FSumGroupRowId = "FSumGroupRowId";
            public const string ORM_SumGroupRowId = "SumGroupRowId";
            public const string KEY_FSumSupplyOrgId = "FSumSupplyOrgId";
            public const string ORM_SumSupplyOrgId = "SumSupplyOrgId";
            public const string ORM_SumSupplyOrgId_Id = "SumSupplyOrgId_Id";
            /// <summary>
            /// FNoIssueQty and FNoBaseIssueQty put No first and Base after it. FBasePlanIssueQty
            /// and FBaseActIssueQty start with Base instead.
            /// </summary>
            public const string KEY_FNoIssueQty = "FNoIssueQty";
            public const string ORM_NoIssueQty = "NoIssueQty";
            public const string KEY_FNoBaseIssueQty = "FNoBaseIssueQty";
            public const string ORM_NoBaseIssueQty = "NoBaseIssueQty";
        }

        #endregion
    }
}
