/*
 * Holds a user's id, name and email address for mail warnings. Three constructors set none, id and
 * address, or all three; the three-argument form takes the email before the name.
 */
namespace Kingdee.BOS.BusinessEntity.Warn
{
    public class MailInfo
    {
        public MailInfo()
        {
        }
        public MailInfo(long userid,string userEmail)
        {
            this.UserID = userid;
            this.UserEMail = userEmail;
        }

        public MailInfo(long userid, string userEmail, string userName)
        {
            this.UserID = userid;
            this.UserName = userName;
            this.UserEMail = userEmail;
        }
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string UserEMail { get; set; }
    }
}
