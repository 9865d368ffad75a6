/*
 * Holds five separate string settings for an enterprise account and its token; each is null until
 * set.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
	public class EnterpriseMB
	{
		public string Email { get; set; }

		public string TokenKey { get; set; }

		public string TokenSecret { get; set; }

		public string MicroBlogUrl { get; set; }

		public string CompanyNetworkID { get; set; }
	}
}
