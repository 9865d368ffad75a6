/*
 * Request shape with an access token, referer URL, target id and action type. The two-argument
 * constructor fills only the token and URL and leaves the other two null.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class AuthCodeRequest
    {
        public AuthCodeRequest()
        { }

        public AuthCodeRequest(string access_token, string refer_url)
        {
            this.access_token = access_token;
            this.refer_url = refer_url;
        }
        public string access_token { get; set; }
        public string refer_url { get; set; }
        public string target_id { get; set; }
        public string action_type { get; set; }
    }
}
