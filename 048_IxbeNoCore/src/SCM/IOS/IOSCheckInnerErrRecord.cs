namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 关账单检查检验记录类
    /// </summary>
    public class IOSCheckInnerErrRecord
    {
        /// <summary>
        /// 校验单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 校验单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 校验错误信息
        /// </summary>
        public string ErrMessage { get; set; }
    }
}
