/*
 * Groups shared finance string constants: purchase business-type codes, form-related keys and a
 * data-relation key. Being const, each value is copied into the assemblies that use it, so
 * changing one needs those callers rebuilt.
 */
namespace IxbeNo.Core.FIN
{
    /// <summary>财务公共常量  定义常量用
    /// 注意:标准的表,表单常量应加在对应的表常量类中
    /// </summary>
    public class FINComConst
    {
        //采购类型
        #region 采购类型

        /// <summary>通用采购</summary>
        public const string BussinessType_CommonPurchase = "CG";
        /// <summary>委外采购</summary>
        public const string BussinessType_OutsourcingPurchase = "WW";
        /// <summary>费用采购</summary>
        public const string BussinessType_FeePurchase = "FY";
        #endregion

        // 表单
        #region 表单
        public const string FSourceFormIdKey = "FSourceFormId";
        public const string FSourceFormNameKey = "FSourceFormName";

        /// <summary>弹性域常量Key</summary>
        public const string FlexLookupInfoKey = "FlexLookupInfoKey";
        #endregion

        // 数据关系
        #region 数据关系
        /// <summary>表体PKID查询表头ID（KeyString）</summary>
        public const string PKID2MasterID = "PKID2MasterID";
        #endregion
    }
}
