/*
 * Carries one third-party login's UserId, IpAddr, Mac and AppId.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem.SimplePassport
{
    public class ThirdLoginInfo
    {
        public long UserId { get; set; }
        public string IpAddr { get; set; }
        public string Mac { get; set; }
        public string AppId { get; set; }
    }
}
