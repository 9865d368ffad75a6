/*
 * User details for a password reset: name, database id, Guid, phone, mail, user id and a time.
 * Both contact fields are plain strings with no format check.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class ForgetPwdUserInfo
    {
        public string UserName { get; set; }
        public string Dbid { get; set; }
        
        public string Guid { get; set; }
        
        public string PhoneNumber { get; set; }

        public string MailAddress { get; set; }

        public DateTime Time { get; set; }
        public long UserID { get; set; }
    }
}
