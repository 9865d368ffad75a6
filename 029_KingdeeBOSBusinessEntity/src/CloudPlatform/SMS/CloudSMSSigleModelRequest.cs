namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// One request type serves query, cancel and destroy. Only smscode identifies the template.
    /// </summary>
    public class CloudSMSSigleModelRequest:CloudSMSRequest//查询 注销 销毁 模板信息
    {
        /// <summary>
        /// 模板编号
        /// </summary>
        public string smscode { get; set; }
    }
}
