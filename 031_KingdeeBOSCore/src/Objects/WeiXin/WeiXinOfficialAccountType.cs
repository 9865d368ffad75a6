/*
 * Account kinds for a WeChat official account, numbered 0 to 3.
 */
namespace Kingdee.BOS.Core.Objects.WeiXin
{
    /// <summary>
    /// 微信公众号类型
    /// </summary>
    public enum WeiXinOfficialAccountType
    {
        Work = 0,
        Enterprise = 1,
        Service = 2,
        Subscription = 3
    }
}
