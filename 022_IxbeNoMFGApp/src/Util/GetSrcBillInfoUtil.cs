/*
 * Provides two things for quality-inspection code that works with several source bill types.
 * First, per-bill keyword sets name the form, its main entry and table, its serial sub-entry, and
 * the inspection-result and quantity fields, so generic code can read and write each bill by field
 * name. Second, mapper methods turn an inspection use-policy, either an enum value or a letter
 * code, into the result code each source bill stores. The switch-based mappers return an empty
 * string for any input they do not list. The pass-through mappers return the input unchanged.
 */
using Kingdee.BOS;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.QM.ParamOption;

namespace IxbeNo.MFG.App.Util
{
    public class GetSrcBillInfoUtil
    {
        #region GetSrcBillKeyWords
        /// <summary>
        /// The purchase receipt set is the fullest. It includes lot, supplier lot, production and
        /// expiry date fields, plus both stock and return join base-quantity fields. Both serial
        /// keys point to SerialSubEntity. InspectResultFiledName names USEPOLICY, while the
        /// separate ResultFiledName names SRINSPECTRESULT.
        /// </summary>
        public static SrcBillKeyWords GetPRUReceiveBillKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "PUR_ReceiveBill",
                MainEntryKey = "FDetailEntity",
                MainEntryTableName = "T_PUR_ReceiveEntry",
                AuxPropSerialEntryKey = "SerialSubEntity",
                SerialEntryKey = "SerialSubEntity",
                SerialFieldName = "SerialId_Id",
                ResultFiledName = "SRINSPECTRESULT",
                InspectResultFiledName = "USEPOLICY",
                UnitIDFieldName = "UnitId",
                AuxPropFiledName = "SRAUXPROPID_Id",
                BaseQCQtyFieldName = "SRBASEQTY",
                QCQtyFieldName = "SRQTY",
                MaterialId = "SRMATERIALID_Id",
                EmergencyReleaseFieldName = "EmergencyRelease",
                BaseStockJoinQty = "SRJOINBASEQTY",
                BaseReturnJoinQty = "SRMRBJOINBASEQTY",
                LotFiledName = "SRLOT_Id",
                LotTextFiledName = "SRLOT_TEXT",
                ProduceDateFiledName = "SRPRODUCEDATE",
                SupplierLotFiledName = "SRSUPPLYLOT",
                ExpiryDateFiledName = "SREXPIRYDATE",
                BaseUnitFiledName = "BaseUnitId_Id",
                MaterialFiledName = "MaterialId"
            };

            return srcBillKeyWords;
        }

        /// <summary>
        /// The production report set has no lot, date, return-join or ResultFiledName entries. Its
        /// emergency-release key points to QAIP, and its stock join quantity is
        /// BaseQCStockInSelQty.
        /// </summary>
        public static SrcBillKeyWords GetMORPTBillKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "PRD_MORPT",
                MainEntryKey = "FEntity",
                MainEntryTableName = "T_PRD_MORPTENTRY",
                AuxPropSerialEntryKey = "SerialSubEntity",
                SerialEntryKey = "SerialSubEntity",
                SerialFieldName = "SerialId_Id",
                InspectResultFiledName = "InspectResult",
                UnitIDFieldName = "UnitID",
                AuxPropFiledName = "QcAuxPropId_Id",
                BaseQCQtyFieldName = "BaseQCQty",
                QCQtyFieldName = "QCQty",
                MaterialId = "QCMaterialId_Id",
                EmergencyReleaseFieldName = "QAIP",
                BaseStockJoinQty = "BaseQCStockInSelQty",
                BaseUnitFiledName = "BaseUnitId_Id",
                MaterialFiledName = "MaterialId"
            };

            return srcBillKeyWords;
        }

        /// <summary>
        /// This set carries only form, entry, serial and inspection-result keys, plus ResStkFlag as
        /// the conversion-flag field. Every other keyword property is left unset.
        /// </summary>
        public static SrcBillKeyWords GetReturnMtrlStkAppBillKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "QM_ReturnMtrAppQc",
                MainEntryKey = "FEntity",
                MainEntryTableName = "T_QM_REMTRAPPQCENTRY",
                AuxPropSerialEntryKey = "QM_ReturnMtrlAppSerial",
                SerialEntryKey = "QM_ReturnMtrlAppSerial",
                SerialFieldName = "SerialId_Id",
                InspectResultFiledName = "InspectResult",
                ConvertFlagFiledName = "ResStkFlag"
            };

            return srcBillKeyWords;
        }

        /// <summary>
        /// This set has the same shape as the return-material set, but its conversion-flag field is
        /// ConvertionFlag.
        /// </summary>
        public static SrcBillKeyWords GetStkAppBillKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "QM_STKAPPInspect",
                MainEntryKey = "FEntity",
                MainEntryTableName = "T_QM_STKAPPINSPECTENTRY",
                AuxPropSerialEntryKey = "QM_STKAPPMtrlSerial",
                SerialEntryKey = "QM_STKAPPMtrlSerial",
                SerialFieldName = "SerialId_Id",
                InspectResultFiledName = "InspectResult",
                ConvertFlagFiledName = "ConvertionFlag"
            };

            return srcBillKeyWords;
        }

        /// <summary>
        /// This set has the same shape again, with RtnMtrlAppFlag as the conversion-flag field.
        /// </summary>
        public static SrcBillKeyWords GetSubRtnMtrlAppBillKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "QM_SubRtnMtrlAppQc",
                MainEntryKey = "FEntity",
                MainEntryTableName = "T_QM_SUBRMAPPQCENTRY",
                AuxPropSerialEntryKey = "QM_SubRmAppQcSerial",
                SerialEntryKey = "QM_SubRmAppQcSerial",
                SerialFieldName = "SerialId_Id",
                InspectResultFiledName = "InspectResult",
                ConvertFlagFiledName = "RtnMtrlAppFlag"
            };

            return srcBillKeyWords;
        }

        /// <summary>
        /// The sales return notice sets IsConvertFiledName (PushReturn) instead of
        /// ConvertFlagFiledName. Code reading the flag must pick the property that matches the
        /// bill.
        /// </summary>
        public static SrcBillKeyWords GetSalReturnNoticeKeyWords()
        {
            SrcBillKeyWords srcBillKeyWords = new SrcBillKeyWords()
            {
                FormId = "SAL_RETURNNOTICE",
                MainEntryKey = "FEntity",
                MainEntryTableName = "T_SAL_RETURNNOTICEENTRY",
                AuxPropSerialEntryKey = "SerialSubEntry",
                SerialEntryKey = "SerialSubEntry",
                SerialFieldName = "SerialId_Id",
                InspectResultFiledName = "InspectResult",
                IsConvertFiledName = "PushReturn"
            };

            return srcBillKeyWords;
        }
        #endregion
        #region GetInspectResult
        /// <summary>
        /// Most policies map to their own letter, for example D gives "D". E maps to "0" instead.
        /// C, and any value not listed, leaves the result as an empty string.
        /// </summary>
        public static string GetPRUReceiveInspectResult(Enu_QM_UsePolicy usePolicy)
        {
            string inspectResult = string.Empty;
            switch (usePolicy)
            {
                case Enu_QM_UsePolicy.A:
                    inspectResult = "A";
                    break;
                case Enu_QM_UsePolicy.B:
                    inspectResult = "B";
                    break;
                case Enu_QM_UsePolicy.E:
                    inspectResult = "0";
                    break;
                case Enu_QM_UsePolicy.F:
                    inspectResult = "F";
                    break;
                case Enu_QM_UsePolicy.D:
                    inspectResult = "D";
                    break;
                case Enu_QM_UsePolicy.H:
                    inspectResult = "H";
                    break;
                case Enu_QM_UsePolicy.I:
                    inspectResult = "I";
                    break;
                case Enu_QM_UsePolicy.G:
                    inspectResult = "G";
                    break;
                case Enu_QM_UsePolicy.J:
                    inspectResult = "J";
                    break;
            }

            return inspectResult;
        }

        /// <summary>
        /// The mapping is A→"1", G→"2", D→"3", C→"4", J→"5". B, E, F and any other value fall to
        /// the empty break and return an empty string.
        /// </summary>
        public static string GetMORPTInspectResult(Enu_QM_UsePolicy usePolicy)
        {
            string inspectResult = string.Empty;
            switch (usePolicy)
            {
                case Enu_QM_UsePolicy.A:
                    inspectResult = "1";
                    break;
                case Enu_QM_UsePolicy.G:
                    inspectResult = "2";
                    break;
                case Enu_QM_UsePolicy.C:
                    inspectResult = "4";
                    break;
                case Enu_QM_UsePolicy.D:
                    inspectResult = "3";
                    break;
                case Enu_QM_UsePolicy.J:
                    inspectResult = "5";
                    break;
                case Enu_QM_UsePolicy.B:
                case Enu_QM_UsePolicy.E:
                case Enu_QM_UsePolicy.F:
                default:
                    break;
            }

            return inspectResult;
        }

        /// <summary>
        /// The letters A, M and N map to "1", "2" and "3". Any other letter, or null, matches no
        /// case and returns an empty string.
        /// </summary>
        public static string GetReturnMtrlStkAppInspectResult(string usePolicy)
        {
            string inspectResult = string.Empty;
            switch (usePolicy)
            {
                case "A":
                    inspectResult = "1";
                    break;
                case "M":
                    inspectResult = "2";
                    break;
                case "N":
                    inspectResult = "3";
                    break;
            }

            return inspectResult;
        }

        /// <summary>
        /// This uses the same A/M/N→1/2/3 mapping as GetReturnMtrlStkAppInspectResult, with an
        /// empty string for anything else.
        /// </summary>
        public static string GetSubRtnMtrlAppInspectResult(string usePolicy)
        {
            string inspectResult = string.Empty;
            switch (usePolicy)
            {
                case "A":
                    inspectResult = "1";
                    break;
                case "M":
                    inspectResult = "2";
                    break;
                case "N":
                    inspectResult = "3";
                    break;
            }

            return inspectResult;
        }

        /// <summary>
        /// Pass-through: the sales return notice stores the use-policy value as given, including
        /// null.
        /// </summary>
        public static string GetSalReturnNoticeInspectResult(string usePolicy)
        {
            string inspectResult = usePolicy;

            return inspectResult;
        }

        /// <summary>
        /// Pass-through: the value is returned unchanged.
        /// </summary>
        public static string GetStkAppInspectResult(string usePolicy)
        {
            string inspectResult = usePolicy;

            return inspectResult;
        }

        /// <summary>
        /// Unlike the enum overload, this string overload does no translation. For example, "E"
        /// returns "E", while Enu_QM_UsePolicy.E returns "0".
        /// </summary>
        public static string GetPRUReceiveInspectResult(string usePolicy)
        {
            string inspectResult = usePolicy;

            return inspectResult;
        }

        /// <summary>
        /// The letter codes give the same results as the enum overload GetMORPTInspectResult.
        /// Unlisted letters and null return an empty string.
        /// </summary>
        public static string GetMORPTInspectResult(string usePolicy)
        {
            string inspectResult = string.Empty;

            switch (usePolicy)
            {
                case "A"://A-合格
                    inspectResult = "1";
                    break;
                case "G"://G-合格-让步接收
                    inspectResult = "2";
                    break;
                case "C"://C-合格-降级使用
                    inspectResult = "4";
                    break;
                case "D"://D-不合格-拒收
                    inspectResult = "3";
                    break;
                case "J"://J-挑选
                    inspectResult = "5";
                    break;
            }

            return inspectResult;
        }


        #endregion
    }
}
