/*
 * Holds three lookup tables keyed by the same set of form IDs. Each table is built on the first
 * read of its property, and that same instance is returned afterwards. MakeTypeDic maps a form ID
 * to a one-character code, "0", "1" or "2". MatchingFieldDic maps it to a display label for its
 * matching fields, and MatchingFieldKeyDic maps it to the field keys behind that label, joined by
 * " + ". The three tables list the same IDs in the same order, so one form ID can be looked up in
 * each; two tables are static and shared, while MatchingFieldDic belongs to each instance.
 */
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.GL
{    
    /// <summary>
    /// The class has no constructor logic, so an instance is only needed to reach MatchingFieldDic;
    /// the other two properties are read through the type name. The Description attribute attaches
    /// a label that can be read through System.ComponentModel type metadata.
    /// </summary>
    [Description("凭证生成方案缺省方案")]
    public class SchemeDictionary
    {
        /// <summary>
        /// Backing store for MakeTypeDic. It is null until the first read, and after that the same
        /// Dictionary is reused by every caller in the process, so an entry a caller adds or
        /// removes is seen by all later readers.
        /// </summary>
        private static Dictionary<string, string> makeTypeDic;

        /// <summary>
        /// Returns the code for a form ID; for example "STK_StockCountGain" gives "1" and
        /// "AR_Match" gives "0". Lookups use the default ordinal, case-sensitive comparer, so
        /// "AR_receivable" must be passed with that exact casing. An unknown ID throws
        /// KeyNotFoundException through the indexer, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, string> MakeTypeDic
        {
            get
            {
                // The null check means the table is built once; later reads just return the field.
                if (makeTypeDic == null)
                {
                    // Entries are added with Add, which throws ArgumentException on a repeated
                    // key, so each form ID may appear only once in this list.
                    makeTypeDic = new Dictionary<string, string>();
                    // Every ID coded "2" has a non-empty entry in both matching tables. Every ID
                    // coded "0" or "1" has an empty string in both, so a new row should keep the
                    // same pairing.
                    makeTypeDic.Add("SAL_OUTSTOCK", "2");
                    makeTypeDic.Add("SAL_RETURNSTOCK", "2");
                    // Six IDs are coded "0": the two Match forms, CN_CASHBALINIT and three of the
                    // FA forms. Each of them maps to an empty string in both matching tables.
                    makeTypeDic.Add("AR_Match", "0");
                    makeTypeDic.Add("AR_OtherRecAble", "2");
                    makeTypeDic.Add("AR_receivable", "2");
                    makeTypeDic.Add("PUR_MRB", "2");
                    makeTypeDic.Add("STK_InStock", "2");
                    makeTypeDic.Add("PRD_FeedMtrl", "2");
                    makeTypeDic.Add("PRD_INSTOCK", "2");
                    makeTypeDic.Add("PRD_PickMtrl", "2");
                    makeTypeDic.Add("PRD_ReturnMtrl", "2");
                    makeTypeDic.Add("SP_InStock", "2");
                    makeTypeDic.Add("SP_PickMtrl", "2");
                    makeTypeDic.Add("SP_ReturnMtrl", "2");
                    makeTypeDic.Add("HS_AdjustmentBill", "2");
                    makeTypeDic.Add("STK_AssembledApp", "2");
                    makeTypeDic.Add("STK_MISCELLANEOUS", "2");
                    makeTypeDic.Add("STK_MisDelivery", "2");
                    // The two stock-count forms are the only IDs coded "1"; both have empty
                    // entries in the other two tables.
                    makeTypeDic.Add("STK_StockCountGain", "1");
                    makeTypeDic.Add("STK_StockCountLoss", "1");
                    makeTypeDic.Add("STK_TRANSFERIN", "2");
                    makeTypeDic.Add("STK_TRANSFEROUT", "2");
                    makeTypeDic.Add("STK_TransferDirect", "2");
                    makeTypeDic.Add("AP_Match", "0");
                    makeTypeDic.Add("AP_OtherPayable", "2");
                    makeTypeDic.Add("AP_Payable", "2");
                    makeTypeDic.Add("CN_BANKTRANSBILL", "2");
                    makeTypeDic.Add("CN_BILLPAYSETTLE", "2");
                    makeTypeDic.Add("CN_BILLRECSETTLE", "2");
                    makeTypeDic.Add("CN_CASHACCESSBILL", "2");
                    makeTypeDic.Add("CN_CASHBALINIT", "0");
                    makeTypeDic.Add("AP_PAYBILL", "2");
                    makeTypeDic.Add("AP_REFUNDBILL", "2");
                    makeTypeDic.Add("AR_RECEIVEBILL", "2");
                    makeTypeDic.Add("AR_REFUNDBILL", "2");
                    makeTypeDic.Add("FA_ADJUST", "0");
                    makeTypeDic.Add("FA_BALANCE", "0");
                    makeTypeDic.Add("FA_CARD", "2");
                    makeTypeDic.Add("FA_CHANGE", "2");
                    makeTypeDic.Add("FA_DISPOSAL", "0");
                    makeTypeDic.Add("SUB_FEEDMTRL", "2");
                    makeTypeDic.Add("SUB_PickMtrl", "2");
                    makeTypeDic.Add("SUB_RETURNMTRL", "2");
                    makeTypeDic.Add("IV_SALESIC", "2");
                    makeTypeDic.Add("IV_SALESOC", "2");
                    makeTypeDic.Add("IV_PURCHASEIC", "2");
                    makeTypeDic.Add("IV_PURCHASEOC", "2");
                    makeTypeDic.Add("IV_PUREXPINV", "2");
                }
                // Returns through the class name, which reads the same static field that was just
                // filled.
                return SchemeDictionary.makeTypeDic;
            }
        }
        /// <summary>
        /// Unlike the other two backing stores, this is an instance field. Each SchemeDictionary
        /// object builds and keeps its own copy of the labels, so two instances hold separate
        /// dictionaries and each one loads the label text again.
        /// </summary>
        private Dictionary<string, string> matchingFieldDic;

        /// <summary>
        /// Returns the display label for a form ID's matching fields, listed in the same order as
        /// the field keys in MatchingFieldKeyDic. For example, "SAL_OUTSTOCK" gives the customer +
        /// bill type + business type label, which lines up with "FCustomerID + FBillTypeID +
        /// FBussinessType". Forms with no matching fields map to an empty string rather than being
        /// left out.
        /// </summary>
        public Dictionary<string, string> MatchingFieldDic
        {
            get
            {
                if (matchingFieldDic == null)
                {
                    matchingFieldDic = new Dictionary<string, string>();
                    // Each label comes from ResManager.LoadKDString with a Chinese default text, a
                    // resource ID and the FIN subsystem. Rows with the same text reuse the same
                    // ID, such as 003198000003250 for the bill-type-only label.
                    matchingFieldDic.Add("SAL_OUTSTOCK", ResManager.LoadKDString("客户 + 单据类型 + 业务类型", "003198000003238", SubSystemType.FIN));
                    matchingFieldDic.Add("SAL_RETURNSTOCK", ResManager.LoadKDString("客户 + 单据类型 + 业务类型", "003198000003238", SubSystemType.FIN));
                    // Empty entries are plain literals that skip the resource lookup, in line with
                    // the "0" code AR_Match has in MakeTypeDic.
                    matchingFieldDic.Add("AR_Match", "");
                    matchingFieldDic.Add("AR_OtherRecAble", ResManager.LoadKDString("往来单位","003198000003241",SubSystemType.FIN));
                    matchingFieldDic.Add("AR_receivable", ResManager.LoadKDString("客户", "003198000003244", SubSystemType.FIN));
                    matchingFieldDic.Add("PUR_MRB", ResManager.LoadKDString("供应商 + 业务类型", "003198000003247", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_InStock", ResManager.LoadKDString("供应商 + 业务类型", "003198000003247", SubSystemType.FIN));
                    matchingFieldDic.Add("PRD_FeedMtrl", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("PRD_INSTOCK", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("PRD_PickMtrl", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("PRD_ReturnMtrl", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("SP_InStock", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("SP_PickMtrl", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("SP_ReturnMtrl", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("HS_AdjustmentBill", ResManager.LoadKDString("单据类型 + 业务类型", "003198000003253", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_AssembledApp", ResManager.LoadKDString("单据类型 + 事务类型", "003198000003256", SubSystemType.FIN));
                    // The two miscellaneous stock rows have the longest labels, with four and five
                    // parts. Each part lines up with the field key in the same position in
                    // MatchingFieldKeyDic.
                    matchingFieldDic.Add("STK_MISCELLANEOUS", ResManager.LoadKDString("单据类型 + 库存方向 + 供应商 + 部门", "003198000003259", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_MisDelivery", ResManager.LoadKDString("单据类型 + 库存方向 + 部门 + 客户 + 业务类型", "003198000003262", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_StockCountGain", "");
                    matchingFieldDic.Add("STK_StockCountLoss", "");
                    matchingFieldDic.Add("STK_TRANSFERIN", ResManager.LoadKDString("单据类型 + 调拨类型 + 调拨方向", "003198000003265", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_TRANSFEROUT", ResManager.LoadKDString("单据类型 + 调拨类型 + 调拨方向", "003198000003265", SubSystemType.FIN));
                    matchingFieldDic.Add("STK_TransferDirect", ResManager.LoadKDString("调拨方向 + 业务类型", "003198000003268", SubSystemType.FIN));
                    matchingFieldDic.Add("AP_Match", "");
                    matchingFieldDic.Add("AP_OtherPayable", ResManager.LoadKDString("往来单位", "003198000003241", SubSystemType.FIN));
                    matchingFieldDic.Add("AP_Payable", ResManager.LoadKDString("供应商", "003198000003271", SubSystemType.FIN));
                    matchingFieldDic.Add("CN_BANKTRANSBILL", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("CN_BILLPAYSETTLE", ResManager.LoadKDString("单据类型 + 供应商", "003198000003274", SubSystemType.FIN));
                    matchingFieldDic.Add("CN_BILLRECSETTLE", ResManager.LoadKDString("单据类型 + 客户", "003198000003277", SubSystemType.FIN));
                    matchingFieldDic.Add("CN_CASHACCESSBILL", ResManager.LoadKDString("单据类型", "003198000003250", SubSystemType.FIN));
                    matchingFieldDic.Add("CN_CASHBALINIT", "");
                    matchingFieldDic.Add("AP_PAYBILL", ResManager.LoadKDString("单据类型 + 往来单位", "003198000003280", SubSystemType.FIN));
                    matchingFieldDic.Add("AP_REFUNDBILL", ResManager.LoadKDString("单据类型 + 往来单位", "003198000003280", SubSystemType.FIN));
                    matchingFieldDic.Add("AR_RECEIVEBILL", ResManager.LoadKDString("单据类型 + 往来单位", "003198000003280", SubSystemType.FIN));
                    matchingFieldDic.Add("AR_REFUNDBILL", ResManager.LoadKDString("单据类型 + 往来单位", "003198000003280", SubSystemType.FIN));
                    matchingFieldDic.Add("FA_ADJUST", "");
                    matchingFieldDic.Add("FA_BALANCE", "");
                    matchingFieldDic.Add("FA_CARD", ResManager.LoadKDString("资产类别 + 卡片来源", "003198000003283", SubSystemType.FIN));
                    matchingFieldDic.Add("FA_CHANGE", ResManager.LoadKDString(" 资产类别", "003198000003286", SubSystemType.FIN));
                    matchingFieldDic.Add("FA_DISPOSAL", "");
                    matchingFieldDic.Add("SUB_FEEDMTRL", ResManager.LoadKDString("单据类型 + 供应商", "003198000003274", SubSystemType.FIN));
                    matchingFieldDic.Add("SUB_PickMtrl", ResManager.LoadKDString("单据类型 + 供应商", "003198000003274", SubSystemType.FIN));
                    matchingFieldDic.Add("SUB_RETURNMTRL", ResManager.LoadKDString("单据类型 + 供应商", "003198000003274", SubSystemType.FIN));
                    matchingFieldDic.Add("IV_SALESIC", ResManager.LoadKDString("客户", "003198000003244", SubSystemType.FIN));
                    matchingFieldDic.Add("IV_SALESOC", ResManager.LoadKDString("客户", "003198000003244", SubSystemType.FIN));
                    matchingFieldDic.Add("IV_PURCHASEIC", ResManager.LoadKDString("供应商", "003198000003271", SubSystemType.FIN));
                    matchingFieldDic.Add("IV_PURCHASEOC", ResManager.LoadKDString("供应商", "003198000003271", SubSystemType.FIN));
                    matchingFieldDic.Add("IV_PUREXPINV", ResManager.LoadKDString("供应商", "003198000003271", SubSystemType.FIN));
                }
                // Returns this instance's cached dictionary, so a change made by a caller shows up
                // only on later reads through the same object.
                return matchingFieldDic;
            }
        }

        /// <summary>
        /// Backing store for MatchingFieldKeyDic, shared by the whole process like makeTypeDic.
        /// </summary>
        private static Dictionary<string, string> matchingFieldKeyDic;
        /// <summary>
        /// Each value is a string of field keys joined by " + " with spaces, so getting the
        /// separate keys means splitting on that separator; an empty string means there are no
        /// keys. Key casing varies from row to row, for example FSupplierID for PUR_MRB,
        /// FSupplierId for STK_InStock and FSUPPLIERID for AP_Payable, so values are taken exactly
        /// as written.
        /// </summary>
        public static Dictionary<string, string> MatchingFieldKeyDic
        {
            get
            {
                if (matchingFieldKeyDic == null)
                {
                    matchingFieldKeyDic = new Dictionary<string, string>();
                    matchingFieldKeyDic.Add("SAL_OUTSTOCK", "FCustomerID + FBillTypeID + FBussinessType");
                    // SAL_RETURNSTOCK puts FRetcustId in the customer position where SAL_OUTSTOCK
                    // has FCustomerID, even though both rows share one label.
                    matchingFieldKeyDic.Add("SAL_RETURNSTOCK", "FRetcustId + FBillTypeID + FBussinessType");
                    matchingFieldKeyDic.Add("AR_Match", "");
                    matchingFieldKeyDic.Add("AR_OtherRecAble", "FCONTACTUNIT");
                    matchingFieldKeyDic.Add("AR_receivable", "FCUSTOMERID");
                    matchingFieldKeyDic.Add("PUR_MRB", "FSupplierID + FBusinessType");
                    matchingFieldKeyDic.Add("STK_InStock", "FSupplierId + FBusinessType"); 
                    matchingFieldKeyDic.Add("PRD_FeedMtrl", "FBillType");
                    matchingFieldKeyDic.Add("PRD_INSTOCK", "FBillType");
                    matchingFieldKeyDic.Add("PRD_PickMtrl", "FBillType");
                    matchingFieldKeyDic.Add("PRD_ReturnMtrl", "FBillType");
                    matchingFieldKeyDic.Add("SP_InStock", "FBillType");
                    matchingFieldKeyDic.Add("SP_PickMtrl", "FBillType");
                    matchingFieldKeyDic.Add("SP_ReturnMtrl", "FBillType");
                    matchingFieldKeyDic.Add("HS_AdjustmentBill", "FBillTypeID + FBusinessType"); 
                    matchingFieldKeyDic.Add("STK_AssembledApp", "FBillTypeID + FAffairType"); 
                    matchingFieldKeyDic.Add("STK_MISCELLANEOUS", "FBillTypeID + FStockDirect + FSUPPLIERID + FDEPTID"); 
                    matchingFieldKeyDic.Add("STK_MisDelivery", "FBillTypeID + FStockDirect + FDeptId + FCustId + FBizType");
                    matchingFieldKeyDic.Add("STK_StockCountGain", "");
                    matchingFieldKeyDic.Add("STK_StockCountLoss", "");
                    matchingFieldKeyDic.Add("STK_TRANSFERIN", "FBillTypeID + FTransferDirect");
                    matchingFieldKeyDic.Add("STK_TRANSFEROUT", "FBillTypeID + FTransferDirect"); 
                    matchingFieldKeyDic.Add("STK_TransferDirect", "FTransferDirect + FBizType");
                    matchingFieldKeyDic.Add("AP_Match", "");
                    matchingFieldKeyDic.Add("AP_OtherPayable", "FCONTACTUNIT");
                    matchingFieldKeyDic.Add("AP_Payable", "FSUPPLIERID");
                    matchingFieldKeyDic.Add("CN_BANKTRANSBILL", "FBillTypeID");
                    matchingFieldKeyDic.Add("CN_BILLPAYSETTLE", "FBillTypeID + FSUPPLIERID"); 
                    matchingFieldKeyDic.Add("CN_BILLRECSETTLE", "FBillTypeID + FCUSTOMERID");
                    matchingFieldKeyDic.Add("CN_CASHACCESSBILL", "FBillTypeID");
                    matchingFieldKeyDic.Add("CN_CASHBALINIT", "");
                    matchingFieldKeyDic.Add("AP_PAYBILL", "FBillTypeID + FCONTACTUNIT");
                    matchingFieldKeyDic.Add("AP_REFUNDBILL", "FBillTypeID + FCONTACTUNIT");
                    matchingFieldKeyDic.Add("AR_RECEIVEBILL", "FBillTypeID + FCONTACTUNIT");
                    matchingFieldKeyDic.Add("AR_REFUNDBILL", "FBillTypeID + FCONTACTUNIT");
                    matchingFieldKeyDic.Add("FA_ADJUST", "");
                    matchingFieldKeyDic.Add("FA_BALANCE", "");
                    matchingFieldKeyDic.Add("FA_CARD", "FAssetTypeID + FSource");
                    // FA_CHANGE is the only value written as a dotted path, FAlterId.FAssetTypeID,
                    // rather than a plain field key.
                    matchingFieldKeyDic.Add("FA_CHANGE", "FAlterId.FAssetTypeID"); 
                    matchingFieldKeyDic.Add("FA_DISPOSAL", "");
                    // SUB_FEEDMTRL and SUB_RETURNMTRL use FSubSupplierId, while SUB_PickMtrl uses
                    // FSupplierId, though all three share the bill type + supplier label.
                    matchingFieldKeyDic.Add("SUB_FEEDMTRL", "FBillType + FSubSupplierId");
                    matchingFieldKeyDic.Add("SUB_PickMtrl", "FBillType + FSupplierId");
                    matchingFieldKeyDic.Add("SUB_RETURNMTRL", "FBillType + FSubSupplierId");
                    matchingFieldKeyDic.Add("IV_SALESIC", "FCUSTOMERID");
                    matchingFieldKeyDic.Add("IV_SALESOC", "FCUSTOMERID");
                    matchingFieldKeyDic.Add("IV_PURCHASEIC", "FSUPPLIERID");
                    matchingFieldKeyDic.Add("IV_PURCHASEOC", "FSUPPLIERID");
                    matchingFieldKeyDic.Add("IV_PUREXPINV", "FSUPPLIERID");
                }
                // Returned through the class name like MakeTypeDic, so every caller gets the same
                // instance.
                return SchemeDictionary.matchingFieldKeyDic;
            }
        }
    }
}
