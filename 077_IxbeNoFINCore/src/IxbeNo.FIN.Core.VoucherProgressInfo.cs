/*
 * Carries one progress update: the text shown to the user and the numeric value for a progress
 * bar.
 */
namespace IxbeNo.FIN.Core
{
    public class VoucherProgressInfo
    {
        /// 
        /// 显示在前台的那段提示文字
        /// 
        public string Message { get; set; }
        /// 
        /// 用于显示进度条进度的数值
        /// 
        public decimal Value { get; set; }
    }
}
