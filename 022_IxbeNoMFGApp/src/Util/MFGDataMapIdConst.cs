namespace IxbeNo.MFG.App
{
    /// <summary>
    /// Bill numbers of the preset field-link definitions (table T_MFG_BILLLINK, form MFG_BILLFIELDLINK) that the
    /// MFG code loads by number. The preset rows are not in the tree, so the numbers are the definitions' names:
    /// a preset row carries the number given here.
    /// </summary>
    public static class MFGDataMapIdConst
    {
        public static class T_MFG_BILLLINK
        {
            /// <summary>Subcontract order to its PPBOM: synchronising the BOM rows.</summary>
            public const string BillId_SUB_PPBOM_SYN = "SUB_PPBOM_SYN";
            /// <summary>Production order to its PPBOM: synchronising the BOM rows.</summary>
            public const string BillId_PRD_PPBOM_SYN = "PRD_PPBOM_SYN";
        }
    }
}
