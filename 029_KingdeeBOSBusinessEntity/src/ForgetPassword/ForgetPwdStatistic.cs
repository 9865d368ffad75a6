/*
 * One record per forgot-password event: user, client type, send method, reset flag and time.
 * IsResetPwd is a string, not a bool.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class ForgetPwdStatistic
    {
        public long UserID { get; set; }
        public ClientType ClientType { get; set; }
        public string SendMethor { get; set; }
        public string IsResetPwd { get; set; }
        public DateTime STCTime { get; set; }
    }
}
