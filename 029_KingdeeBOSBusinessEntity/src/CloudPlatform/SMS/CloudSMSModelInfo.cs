using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// Template as returned by a query. sign_id and sign describe the signature as a number and as
    /// text. cdate is a string, while approval records use an int ctime. approve_info is null when
    /// the payload omits it. smscode is an int here but a string in the request classes.
    /// </summary>
    public class CloudSMSModelInfo //查询 模板信息
    {
        /// <summary>
        /// 模板名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 模板编号
        /// </summary>
        public int smscode { get; set; }

        /// <summary>
        /// 申请短信类型
        /// </summary>
        public int app_id { get; set; }

        /// <summary>
        /// 应用名称
        /// </summary>
        public string app_name { get; set; }

        /// <summary>
        /// 监管平台审核结果状态
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 短信签名
        /// </summary>
        public int sign_id { get; set; }

        /// <summary>
        /// 短信签名
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int state { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 限额
        /// </summary>
        public int limit { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string cdate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string uname { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string cmyname { get; set; }

        /// <summary>
        /// 企业营业执照编
        /// </summary>
        public int cmytid { get; set; }

        /// <summary>
        /// 审核信息
        /// </summary>
        public List<SMSApproveInfo> approve_info { get; set; }
    }
}
