// (written for 048 IxbeNo.Core, namespace IxbeNo.Core.MFG.EnumConst; 057 asked the same class) The form ids the MFG planning
// parts name through FormIdConst (057, 078, 079, 080: every member they use). A form id is its own name (as 031's
// MainConsole FormIdConst writes them), e.g. 079 DefaultNetCalc compares SupplyFormID_Id with FormIdConst.PLN_PLANORDER.
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class FormIdConst
    {
        public const string BD_FLEXSITEMDETAILV = "BD_FLEXSITEMDETAILV";
        public const string ENG_BOM = "ENG_BOM";
        public const string PLN_FORECAST = "PLN_FORECAST";
        public const string PLN_MRPDELPLORECORD = "PLN_MRPDELPLORECORD";
        public const string PLN_MRPDELRORECORD = "PLN_MRPDELRORECORD";
        public const string PLN_MRPOrderDSQuery = "PLN_MRPOrderDSQuery";
        public const string PLN_MTOINVConvert = "PLN_MTOINVConvert";
        public const string PLN_PLANORDER = "PLN_PLANORDER";
        public const string PLN_REQUIREMENTORDER = "PLN_REQUIREMENTORDER";
        public const string PLN_RESERVELINK = "PLN_RESERVELINK";
        public const string PRD_MO = "PRD_MO";
        public const string PRD_MatchAnalyseBill = "PRD_MatchAnalyseBill";
        public const string PRD_PPBOM = "PRD_PPBOM";
        public const string PUR_PurchaseOrder = "PUR_PurchaseOrder";
        public const string SAL_SaleOrder = "SAL_SaleOrder";
        public const string STK_InStock = "STK_InStock";
        public const string STK_Inventory = "STK_Inventory";
        public const string SUB_PPBOM = "SUB_PPBOM";
        public const string SUB_SUBREQORDER = "SUB_SUBREQORDER";
    }
}
