using System;

namespace Kingdee.BOS.BusinessEntity.Mobile
{
    /// <summary>
    /// Result of an SMS check; SendResultId 0 means success and negative values are errors.
    /// </summary>
    [Serializable]
    public class SMSCheckResultInfo
    {
        /// <summary>
        /// 短彿发送平台余额
        /// </summary>
        public int Balance { get; set; }

        /// <summary>
        /// 短彿校验结果 0,发送成功，－1，系统异常,-2当前产品未开通
        /// </summary>
        public int SendResultId { get; set; }

        /// <summary>
        /// 短彿校验结果
        /// </summary>
        public string SendResultMessage { get; set; }

        /// <summary>
        /// Company name returned with the check result.
        /// </summary>
        public string CompanyName {get;set;}
    }

    /// <summary>
    /// SMS result for a password change; -2 here means the verification code was wrong.
    /// </summary>
    [Serializable]
    public class SMSModifyPWReturnInfo
    {
        /// <summary>
        /// 短彿发送结果  0,发送成功，－1，系统异常,-2验证码错误
        /// </summary>
        public int SendResultId { get; set; }

        /// <summary>
        /// 短彿发送结果提示
        /// </summary>
        public string SendResultMessage { get; set; }
    }
}
