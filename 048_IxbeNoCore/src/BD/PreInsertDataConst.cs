namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 预置数据常量
    /// </summary>
    public class PreInsertDataConst
    {
        #region 客户分类
        /// <summary>
        /// 客户分类：寄售客户
        /// </summary>
        public const string KHFL_Consignment = "b837ca0d31314c32b46661bfa06f8175";
        /// <summary>
        /// 客户分类：正常客户
        /// </summary>
        public const string KHFL_Normal = "673cb7c55ea24626ae639ff2ec5adf0e";
        /// <summary>
        /// 客户分类：内部结算客户
        /// </summary>
        public const string KHFL_InternalSettlement = "81f12c96310b47b0b9e1b5f7298250b8";
        #endregion

        #region 供应商分类
        /// <summary>
        /// 供应商分类：国内供应商
        /// </summary>
        public const string SFL01_SYS = "386b5ca3155c492fbfcb7e8bd7861295";
        /// <summary>
        /// 供应商分类：国外供应商
        /// </summary>
        public const string SFL02_SYS = "9e855eb97bec43e7b50c3e0e0bf51210";
        #endregion

        #region 库存状态
        /// <summary>
        /// 库存状态：可用
        /// </summary>
        public const long StockStatus_KCZT01_SYS = 10000L;
        #endregion
    }
}
