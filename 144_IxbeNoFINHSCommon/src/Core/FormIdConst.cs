// IxbeNo.FIN.HS.Common: form ids the stock-costing plug-ins name (the HS forms and the stock bills they cost).
namespace IxbeNo.FIN.HS.Common.Core
{
    public static class FormIdConst
    {
        public const string HS_EndOrAntiInit = "HS_EndOrAntiInit";
        public const string HS_INITCALCULATE = "HS_INITCALCULATE";
        public const string STK_AssembledApp = "STK_AssembledApp";
        public const string STK_LOTADJUST = "STK_LOTADJUST";
        public const string STK_StatusConvert = "STK_StatusConvert";
        public const string STK_StockConvert = "STK_StockConvert";
    }
}
