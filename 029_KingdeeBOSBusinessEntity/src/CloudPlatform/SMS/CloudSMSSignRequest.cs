/*
 * Request bodies for SMS signature and template calls. Three classes derive from CloudSMSRequest
 * and so carry its shared fields; SignInfo does not, and holds only an sid.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// Carries both signature fields (sign, approve) and template fields (name, app_id, type,
    /// content, limit) in one body.
    /// </summary>
    public class CloudSMSCreateRequest : CloudSMSRequest
    {
        public string sign { get; set; }

        public string approve { get; set; }

        public string name { get; set; }

        public string app_id { get; set; }

        public int type { get; set; }

        public string content { get; set; }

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

    /// <summary>
    /// sid is a string here, unlike the int sid in CloudSMSSignApproveInfo.
    /// </summary>
    public class CloudSMSSignRequest : CloudSMSRequest //短信签名申请 编辑短信签名
    {
        public string signature { get; set; }

        public string approve { get; set; }

        public string sid { get; set; }
    }

    public class CloudSMSSigleSignRequest : CloudSMSRequest//签名查询 注销短信签名 删除短信签名
    {
        public string sid { get; set; }
    }

    public class SignInfo //删除签名 请求实体
    {
        public string sid { get; set; }
    }
}
