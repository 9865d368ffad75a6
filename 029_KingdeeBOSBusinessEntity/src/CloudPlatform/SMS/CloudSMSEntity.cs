namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// 云之家短信接口
    /// </summary>
    public class CloudSMSRequest
    {
        /// <summary>
        /// 昆仑短信开发商ID
        /// </summary>
        public string sms_dev_id { get; set; }
        /// <summary>
        /// 昆仑项目id
        /// </summary>
        public string sms_project_id { get; set; }
        /// <summary>
        /// 昆仑短信用户ID
        /// </summary>
        public string sms_user_id { get; set; }
        /// <summary>
        /// 短信接收方手机号
        /// </summary>
        public string receivePhone { get; set; }
        /// <summary>
        /// 产品实例ID
        /// </summary>
        public string prod_inst_code { get; set; }
        /// <summary>
        /// 客户端唯一能力ID
        /// </summary>
        public string identificationID { get; set; }
        /// <summary>
        /// 产品序列号
        /// </summary>
        public string prdSerialNo { get; set; }
        /// <summary>
        /// 服务状态 P-正式 D-调试
        /// </summary>
        public string state { get; set; }
    }

    /// <summary>
    /// 云之家短信 初始化信息传输实体
    /// </summary>
    public class CloudSmsSyncInitValueInfo: CloudSMSRequest
    {
        /// <summary>
        /// 已用短信数
        /// </summary>
        public int useSmsCount { get; set; }

        /// <summary>
        /// 客户的名称 公司名称
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 数据中心
        /// </summary>
        public string dataCenterId { get; set; }

        /// <summary>
        /// 手动同步链接
        /// </summary>
        public string url { get; set; }
    }
}
