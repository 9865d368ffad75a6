/*
 * State of one deployed node: flags for the MC and master roles, its URL, id and name, the online
 * user count, the host status and a status description.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    public class DeployNodeStateInfo
    {
        public bool IsMc { get; set; }
        public bool IsMaster { get; set; }
        public string Url { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }

        public int OnlineUserCount { get; set; }
        public HostStatus HostStatus { get; set; }
        public string StatusDesc { get; set; }
    }
}
