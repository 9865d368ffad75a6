namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 基础常量类
    /// </summary>
    public class BankCheckCommonConst
    {
        /// <summary>
        /// 银行账号是否重复下载
        /// </summary>
        public const string IsRepeatDownload = "REPEATDOWNLOAD";

        /// <summary>
        /// 审核异常时、 异常回退状态值
        /// </summary>
        public const string SaveStatus = "SAVESTATUS";
    }
}
