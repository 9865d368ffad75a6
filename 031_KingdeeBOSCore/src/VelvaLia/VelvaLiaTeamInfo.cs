/*
 * Holds gateway app and client credentials as strings: an app id and secret for each, plus a
 * client id.
 */
namespace Kingdee.BOS.Core.VelvaLia
{
    public class VelvaLiaTeamInfo
    {
        public string GateWayAppId { get; set; }

        public string GateWayAppSecret { get; set; }

        public string ClientAppKey { get; set; }

        public string ClientAppSecret { get; set; }

        public string ClientId { get; set; }
    }
}
