using Kingdee.BOS;
namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// Account details of an enterprise, grouped with the token key and secret used for sign-in.
    /// </summary>
    public interface IEnterpriseMBInfo
    {
        /// <summary>
        /// 企业号
        /// </summary>
        string CompanyNetworkID { get; set; }

        /// <summary>
        /// 登录认证
        /// </summary>
        string TokenKey { get; set; }

        /// <summary>
        /// Secret paired with TokenKey; the two are used together.
        /// </summary>
        string TokenSecret { get; set; }

        /// <summary>
        /// 企业邮箱
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// 企业微博
        /// </summary>
        string MicroBlogUrl { get; set; }
    }
}
