namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// Bill numbers of the preset data-map definitions that the MFG code loads by number: field links (T_MFG_BILLLINK, form
    /// MFG_BILLFIELDLINK) and MRP business models (T_MRP_BIZMODEL, form MRP_BUSINESSMODEL). The preset rows are not in the
    /// tree, so a number is its definition's name (as 022 writes them): a preset row carries the number given here.
    /// Values without evidence. Callers: 057 MrpComputeWizardPlugIn.Load.cs, 078 PlanOrderService.cs, 079 MrpModelUtil.cs,
    /// MrpTransferDSBomExpandServicePlugIn.cs, 022 MFGBillFieldLinkUtil.cs.
    /// </summary>
    public static class MFGDataMapIdConst
    {
        public static class T_MFG_BILLLINK
        {
            /// <summary>Subcontract order to its PPBOM: synchronising the BOM rows.</summary>
            public const string BillId_SUB_PPBOM_SYN = "SUB_PPBOM_SYN";
            /// <summary>Production order to its PPBOM: synchronising the BOM rows.</summary>
            public const string BillId_PRD_PPBOM_SYN = "PRD_PPBOM_SYN";
            /// <summary>Plan order to its plan BOM rows on save.</summary>
            public const string BillId_PLN_PLBOM_SAVE = "PLN_PLBOM_SAVE";
            public const string BillId_ENG_BomExpandBill_S_R = "ENG_BomExpandBill_S_R";
            public const string BillId_ENG_BomExpandBill_B_R = "ENG_BomExpandBill_B_R";
        }

        public static class T_MRP_BIZMODEL
        {
            /// <summary>The standard MRP algorithm model.</summary>
            public const string BillId_STD_MRP_ALG = "STD_MRP_ALG";
            /// <summary>The standard demand/supply data algorithm model.</summary>
            public const string BillId_STD_DS_ALG = "STD_DS_ALG";
            /// <summary>The standard simulation algorithm model (a simulated MRP run is forced onto it).</summary>
            public const string BillId_STD_SIM_ALG_ID = "STD_SIM_ALG_ID";
        }
    }
}
