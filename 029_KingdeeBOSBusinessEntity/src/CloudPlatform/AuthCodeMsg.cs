/*
 * Request shape with a product instance code, user id, referer URL and target id. The
 * three-argument constructor leaves target_id null, so set it separately when needed.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class AuthCodeMsg
    {
        public AuthCodeMsg()
        { }

        public AuthCodeMsg(string prod_inst_code, string uid, string refer_url)
        {
            this.prod_inst_code = prod_inst_code;
            this.uid = uid;
            this.refer_url = refer_url;
        }
        public string prod_inst_code { get; set; }
        public string uid { get; set; }
        public string refer_url { get; set; }
        public string target_id { get; set; }
    }
}
