// Assembly IxbeNo.FIN.CB.Common.BusinessEntity: the column and table names 051's put-in/output report (PutInOutPutRpt) writes
// through Seed.KEY_*; each value is the name after KEY_ (the convention of 048's CONST_* KEY_ constants).
namespace IxbeNo.FIN.CB.Common.BusinessEntity
{
    /// <summary>
    /// Holds names only: each value is spelled exactly as its constant's suffix, mixed case
    /// included (FAidPropertyField, FEntryIdKey), so a caller that compares names case-sensitively
    /// depends on that spelling. Because these are const, each value is copied into calling
    /// assemblies at compile time, so a changed value reaches a caller only after the caller is
    /// rebuilt.
    /// </summary>
    public static class Seed
    {
        /// <summary>
        /// Column names run from here through KEY_FYEAR. KEY_FBillFromId, KEY_FEntryIdKey,
        /// KEY_FQtyField, KEY_FAidPropertyField, KEY_FDEPTFIELD, KEY_FMTONO and
        /// KEY_FSTOCKSTATUSFIELD have the same text as role keys in AcctgBillData.RoleValues, which
        /// matches them ignoring case. Those roles therefore take their value straight from a
        /// costing sequence column.
        /// </summary>
        public const string KEY_FACCTGORGID = "FACCTGORGID";
        public const string KEY_FACCTGSYSTEMID = "FACCTGSYSTEMID";
        public const string KEY_FACCTPOLICYID = "FACCTPOLICYID";
        public const string KEY_FAUXPROPID = "FAUXPROPID";
        public const string KEY_FAUXPROPNAME = "FAUXPROPNAME";
        public const string KEY_FAidPropertyField = "FAidPropertyField";
        public const string KEY_FBASEUNITID = "FBASEUNITID";
        public const string KEY_FBASEUNITNAME = "FBASEUNITNAME";
        public const string KEY_FBIZORGID = "FBIZORGID";
        public const string KEY_FBOMID = "FBOMID";
        public const string KEY_FBOMNUMBER = "FBOMNUMBER";
        public const string KEY_FBillFromId = "FBillFromId";
        public const string KEY_FCOSTCENTERID = "FCOSTCENTERID";
        public const string KEY_FCOSTCENTERNAME = "FCOSTCENTERNAME";
        public const string KEY_FCOSTCENTERNUMBER = "FCOSTCENTERNUMBER";
        public const string KEY_FCURBAD = "FCURBAD";
        public const string KEY_FCURPUTINQTY = "FCURPUTINQTY";
        public const string KEY_FCURQUALIFIED = "FCURQUALIFIED";
        public const string KEY_FCURREJECT = "FCURREJECT";
        public const string KEY_FDEPTFIELD = "FDEPTFIELD";
        public const string KEY_FDIFFWIPQTY = "FDIFFWIPQTY";
        public const string KEY_FENDINITINPROQTY = "FENDINITINPROQTY";
        public const string KEY_FENDINITKEY = "FENDINITKEY";
        public const string KEY_FENDINITWIPQTY = "FENDINITWIPQTY";
        public const string KEY_FEntryIdKey = "FEntryIdKey";
        public const string KEY_FINITADJQTY = "FINITADJQTY";
        public const string KEY_FINITINPROQTY = "FINITINPROQTY";
        public const string KEY_FLOTID = "FLOTID";
        public const string KEY_FLOTNUMBER = "FLOTNUMBER";
        public const string KEY_FMTONO = "FMTONO";
        public const string KEY_FOWNERID = "FOWNERID";
        public const string KEY_FOWNERNAME = "FOWNERNAME";
        public const string KEY_FPERIOD = "FPERIOD";
        public const string KEY_FPRODUCTID = "FPRODUCTID";
        public const string KEY_FPRODUCTNAME = "FPRODUCTNAME";
        public const string KEY_FPRODUCTNUMBER = "FPRODUCTNUMBER";
        /// <summary>
        /// Neither this name nor KEY_FPROORDERNO is a key of AcctgBillData.RoleValues or RoleItems,
        /// so a column with either name is not filled from the costing sequence there.
        /// </summary>
        public const string KEY_FPRODUCTTYPE = "FPRODUCTTYPE";
        public const string KEY_FPROORDERENTRYID = "FPROORDERENTRYID";
        public const string KEY_FPROORDERNO = "FPROORDERNO";
        public const string KEY_FPROORDERSEQ = "FPROORDERSEQ";
        public const string KEY_FPROORDERTYPE = "FPROORDERTYPE";
        public const string KEY_FQtyField = "FQtyField";
        public const string KEY_FREALWIPQTY = "FREALWIPQTY";
        public const string KEY_FSPECIFICATION = "FSPECIFICATION";
        public const string KEY_FSTOCKSTATUSFIELD = "FSTOCKSTATUSFIELD";
        public const string KEY_FSUMCURPUTINQTY = "FSUMCURPUTINQTY";
        public const string KEY_FYEAR = "FYEAR";
        public const string KEY_T_BAS_BILLTYPE_L = "T_BAS_BILLTYPE_L";
        public const string KEY_T_BD_LOTMASTER = "T_BD_LOTMASTER";
        public const string KEY_T_BD_MATERIAL = "T_BD_MATERIAL";
        public const string KEY_T_BD_MATERIAL_L = "T_BD_MATERIAL_L";
        public const string KEY_T_BD_STOCKSTATUS = "T_BD_STOCKSTATUS";
        public const string KEY_T_BD_UNIT = "T_BD_UNIT";
        public const string KEY_T_BD_UNIT_L = "T_BD_UNIT_L";
        public const string KEY_T_CB_INPUTQTY = "T_CB_INPUTQTY";
        public const string KEY_T_CB_WIPDATA = "T_CB_WIPDATA";
        public const string KEY_T_ENG_BOM = "T_ENG_BOM";
        public const string KEY_T_HS_CALDIMENSIONS = "T_HS_CALDIMENSIONS";
        /// <summary>
        /// AcctgBillData inner-joins this table on FID = seq.FACCTGID, so only sequence lines that
        /// have an accounting record reach the report table.
        /// </summary>
        public const string KEY_T_HS_OUTACCTG = "T_HS_OUTACCTG";
        public const string KEY_T_HS_StockStateType = "T_HS_StockStateType";
        public const string KEY_T_ORG_ORGANIZATIONS_L = "T_ORG_ORGANIZATIONS_L";
        public const string KEY_T_PRD_MOENTRY = "T_PRD_MOENTRY";
        public const string KEY_T_SUB_REQORDERENTRY = "T_SUB_REQORDERENTRY";
    }
}
