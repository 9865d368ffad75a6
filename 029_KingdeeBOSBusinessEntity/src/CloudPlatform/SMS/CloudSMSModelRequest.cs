namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// Body for creating or editing a template. The int fields type, sign_id, limit and cmytid go
    /// out as 0 when unset, so an unset value looks the same as zero.
    /// </summary>
    public class CloudSMSModelRequest : CloudSMSRequest//创建模板 编辑模板
    {

        /// <summary>
        /// 模板编号
        /// </summary>
        public string smscode { get; set; }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 申请短信类型
        /// </summary>
        public string app_id { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 短信签名
        /// </summary>
        public int sign_id { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 限额
        /// </summary>
        public int limit { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string cmyname { get; set; }

        /// <summary>
        /// 企业营业执照编
        /// </summary>
        public int cmytid { get; set; }
    }
}
