/*
 * Holds distribution constants: business-type keys as longs, a single order plan id, supply-mode
 * codes as one-character strings, and the names of default supply-mode fields. Callers compare
 * stored keys or codes against these values, so changing a value changes which stored records
 * match.
 */
namespace IxbeNo.Core.SCM.DRP
{
    /// <summary>
    /// 业务类型表中保存的是FPK,FORMID,需要将PK转换为formid，业务处理中使用本类
    /// </summary>
    public static class Consts_Organization
    {
        /// <summary>寄售业务</summary>
        public const long BrTypePk_ConsignSale = 101;
        /// <summary>领料业务</summary>
        public const long BrTypePk_PickMtrl = 102;
        /// <summary>调拨业务</summary>
        public const long BrTypePk_StockAllot = 103;
        /// <summary>寄售采购业务</summary>
        public const long BrTypePk_ConsignPurchase = 104;
        /// <summary>代销采购</summary>
        public const long BrTypePk_PayPurchase = 105;
        /// <summary>代销销售</summary>
        public const long BrTypePk_PaySale = 106;
        /// <summary>资金占用</summary>
        public const long BrTypePk_CapitalDeposit = 107;
        /// <summary>生产</summary>
        public const long BrTypePk_Product = 109;
        /// <summary>仓储配送业务</summary>
        public const long BrTypePk_Storage = 112;
    }

    /// <summary>
    /// Declared as long so it compares directly with 64-bit keys.
    /// </summary>
    public static class OrderPlanId
    {
        /// <summary>订货平台</summary>
        public const long OrderPlatform = 6045;
    }
    /// <summary>
    /// Codes run from "1" to "4". CGZS is the only one without a description.
    /// </summary>
    public static class SupplyModel
    {
        /// <summary>总部配送</summary>
        public const string ZJPS = "1";
        /// <summary>分销供应</summary>
        public const string GXPS = "2";
        public const string CGZS = "3";
        /// <summary>委托加工</summary>
        public const string TGTP = "4";

    }
    /// <summary>
    /// These values are lowercase field names, so comparisons must match that case exactly.
    /// </summary>
    public static class SupplyModelType
    {
        /// <summary>
        /// 默认供应模式字段-库存
        /// </summary>
        public const string STORE_REORDERMODE = "store_reordermode";

        /// <summary>
        /// 默认供应模式字段-国内采购
        /// </summary>
        public const string PURCHAR_REORDERMODE = "purchar_reordermode";
    }
}
