/*
 * Result of posting a registered user; a new instance starts with ErrorCode OK, while message and
 * count stay unset.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //提交注册用户返回
    public class PostRegUserResult
    {
        public PostRegUserResult()
        {
            this.ErrorCode = RegUserErrorCode.OK;
        }

        public RegUserErrorCode ErrorCode { get; set; }

        public string ErrorMsg { get; set; }

        public int PostRegUserErrorCount { get; set; }
    }
}
