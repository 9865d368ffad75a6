/*
 * Pairs a signData string with a content string.
 */
namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class VerificationCode
    {
        public string signData { get; set; }
        public string content { get; set; }
    }
}
