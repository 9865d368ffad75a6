namespace Kingdee.BOS.ServiceFacade.BrariRia
{
    /// <summary>
    /// 关联数据中心所属产品信息参数。
    /// </summary>
    [System.Serializable]
    public class DataCenterProductInfo
    {
        /// <summary>
        /// 关联数据中心的账户类型（云星空）
        /// </summary>
        public string AccountType { get; set; }

        /// <summary>
        /// 账套生产环境发布的BOS的版本信息。上述BOS版本1将用户选择发布的账套版本带过来，用于数据中心校验，即低版本账套不能提交数据到高版本或是平行版本BOS中。
        /// </summary>
        public System.Version DataCenterBasedBOSVersion { get; set; }

        /// <summary>
        /// 账套生产环境发布的BOS的版本信息。上述BOS版本2目前的产品版本，用于访问服务。
        /// </summary>
        public System.Version PublishedBOSVersion { get; set; }
    }
}
