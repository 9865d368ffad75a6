namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    /// <summary>
    /// Approval record for an SMS template. app_id is a string here but an int in
    /// CloudSMSModelInfo, so the two need conversion. The key is spelled limitd here rather than
    /// limit. ctime is an int, not a DateTime. cmytid is an int, so a value too large for int or
    /// one with letters fails to deserialize.
    /// </summary>
    public class CloudSMSModelApproveInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int uid { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public int project_id { get; set; }

        /// <summary>
        /// 开发商ID
        /// </summary>
        public int dev_id { get; set; }

        /// <summary>
        /// 短信申请类型
        /// </summary>
        public string app_id { get; set; }

        /// <summary>
        /// 短信模板编号
        /// </summary>
        public int smscode { get; set; }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string subject { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 限额
        /// </summary>
        public int limitd { get; set; }

        /// <summary>
        /// 频率
        /// </summary>
        public int rate { get; set; }

        /// <summary>
        /// 短信签名编号
        /// </summary>
        public int sign_id { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int state { get; set; }


        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public int ctime { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }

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
