/*
 * Result object whose constructor starts it as a success with ErrorCode 0; callers set success,
 * code and message otherwise.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //同步用户余量Result
    public class XunTongUserResult
    {
        public XunTongUserResult()
        {
            this.success = true;
            this.ErrorCode = 0;
        }

        public bool success { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMsg { get; set; }
    }
}
