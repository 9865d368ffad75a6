namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 制单参数常量
    /// </summary>
    public class BillTypeParaConst
    {
        /// <summary>
        /// 业务类型标识
        /// </summary>
        public const string AR_BUSINESSTYPE = "FBUSINESSTYPE";
        /// <summary>
        /// 应收单据类型
        /// </summary>
        public const string AR_RecableBillType = "AR_RecableBillType";

        //业务类型
        /// <summary>
        /// 业务类型标识
        /// </summary>
        public const string AP_BUSINESSTYPE = "BUSINESSTYPE";

        /// <summary>
        /// 应付单据类型
        /// </summary>
        public const string AP_PayableBillType = "AP_PayableBillType";

        //业务类型
        /// <summary>
        /// 业务类型标识
        /// </summary>
        public const string APKEY_BUSINESSTYPE = "FBUSINESSTYPE";

        /// <summary>
        /// 业务类型标识
        /// </summary>
        public const string CN_BUSINESSTYPE = "BUSINESSTYPE";

        /// <summary>
        /// 退款类型标识
        /// </summary>
        public const string CN_SETTLETYPE = "SETTLETYPE";

        /// <summary>
        /// Same text as AR_BUSINESSTYPE and APKEY_BUSINESSTYPE; BUSINESSTYPE matches
        /// AP_BUSINESSTYPE and CN_BUSINESSTYPE.
        /// </summary>
        public const string FBUSINESSTYPE = "FBUSINESSTYPE";
        public const string BUSINESSTYPE = "BUSINESSTYPE";

        //单据类型
        public const string STK_MisDelivery = "STK_MisDelivery";   //其他出库

        /// <summary>
        /// 其他入库标识
        /// </summary>
        public const string STK_MISCELLANEOUS = "STK_MISCELLANEOUS";    //其他入库
    }
}
