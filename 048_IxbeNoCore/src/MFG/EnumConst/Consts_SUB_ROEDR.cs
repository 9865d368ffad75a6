/*
 * Holds upper-case field keys of a form with a header and one key per scope field: FSUBORGSCOPE,
 * FPURORGSCOPE, FPLANSTARTDATESCOPE, FPLANFINISHDATESCOPE, FCONVEYDATESCOPE, FMATERIALSCOPE,
 * FSUPPLIERSCOPE and FROBILLSCOPE.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_SUB_ROEDR
    {
        public const string Key_FBillHead = "FBillHead";
        public const string Key_FSUBORGSCOPE = "FSUBORGSCOPE";
        public const string Key_FPURORGSCOPE = "FPURORGSCOPE";
        public const string Key_FPLANSTARTDATESCOPE = "FPLANSTARTDATESCOPE";
        public const string Key_FPLANFINISHDATESCOPE = "FPLANFINISHDATESCOPE";
        public const string Key_FCONVEYDATESCOPE = "FCONVEYDATESCOPE";
        public const string Key_FMATERIALSCOPE = "FMATERIALSCOPE";
        public const string Key_FSUPPLIERSCOPE = "FSUPPLIERSCOPE";
        public const string Key_FROBILLSCOPE = "FROBILLSCOPE";

    }
}
