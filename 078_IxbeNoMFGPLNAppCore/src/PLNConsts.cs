namespace IxbeNo.MFG.PLN.App.Core
{
    // Key constants of PLN that 078's own files name (MOExpMsgEditViewAction, PriorityCalcService) and that stand in no
    // part; each value is the literal its sibling writes for the same key (MOExpMsgAdjustAction, POExpMsgEditViewAction)
    // or the form id the name is.

    /// <summary>
    /// Common property and entity names of PLN bills.
    /// </summary>
    public static class PLNCommonConst_Str
    {
        public const string FDOCUMENTSTATUS = "FDocumentStatus";
        public const string PROPERTYNAME_ID = "Id";
        public const string PROPERTYNAME_DOCUMENTSTATUS = "DocumentStatus";
        public const string PROPERTYNAME_DOCUMENTSTATUS_C = "C";
        public const string PROPERTYNAME_MATERIALID = "MaterialId";
        public const string PROPERTYNAME_MSTERID = "msterID";
        public const string PROPERTYNAME_BASEUNITID_ID = "BaseUnitId_Id";
        public const string PROPERTYNAME_UNITID_ID = "UnitId_Id";
        public const string ENTRYNAME_TREEENTITY = "TreeEntity";
    }

    /// <summary>
    /// Names of the plan work bench rows and of the bill fields they update.
    /// </summary>
    public static class PLNWorkBenchConst
    {
        public const string BILLID = "BillId";
        public const string BILLEID = "BillEId";
        public const string MATERIALID = "MaterialId";
        public const string BASEBUSINESSQTY = "BaseBusinessQty";
        public const string FBILLTYPE = "FBillType";
        public const string FQTY = "FQty";
    }

    /// <summary>
    /// Names of the exception-message adjust list rows.
    /// </summary>
    public static class PLNExpMsgAdjustLISTConst
    {
        public const string BASESUGGESTQTY = "BaseSuggestQty";
        public const string ADJPLANSTARTDATE = "AdjPlanStartDate";
        public const string ADJPLANFINISHDATE = "AdjPlanFinishDate";
    }

    /// <summary>
    /// Form ids of the model groups (bill types are read per form).
    /// </summary>
    public static class PLNModelGroupConst
    {
        public const string PRD_MO = "PRD_MO";
    }

    /// <summary>
    /// Form ids of the bills a plan source (demand or supply) comes from.
    /// </summary>
    public static class PlanSourceBillConst
    {
        public const string PLN_FORECAST = "PLN_FORECAST";
        public const string PLN_PLANORDER = "PLN_PLANORDER";
        public const string PLN_REQUIREMENTORDER = "PLN_REQUIREMENTORDER";
        public const string PRD_MO = "PRD_MO";
        public const string PRD_PPBOM = "PRD_PPBOM";
        public const string SAL_SaleOrder = "SAL_SaleOrder";
        public const string SUB_PPBOM = "SUB_PPBOM";
    }

    /// <summary>
    /// Form ids of the demand bills whose supply rate the reserve links read (ReserveLinkService.ParentDemandQty.cs writes the same
    /// literals).
    /// </summary>
    public static class ReserveLinkConst
    {
        public const string PlanOrder_Form = "PLN_PLANORDER";
        public const string MrpPlanOrder_Form = "MRP_PLANORDER";
        public const string ReqOrder_Form = "PLN_REQUIREMENTORDER";
        public const string MrpReqOrder_Form = "MRP_REQUIREMENTORDER";
    }
}
