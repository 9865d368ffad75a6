namespace IxbeNo.FIN.Core.IntForConfig
{
    /// <summary>
    /// 重点配置常量
    /// </summary>
    public class ConfigConst
    {
        /// <summary>
        /// 组织业务汇率表的表名
        /// </summary>
        public const string BUSSINESS_RATE = "FCOUNT";
    }
}
