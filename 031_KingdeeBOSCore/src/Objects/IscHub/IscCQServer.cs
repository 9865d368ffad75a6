/*
 * Connection details for one integration server: its code, the hub address, the server URL and an
 * access key. They are set either through properties after the parameterless constructor or all at
 * once.
 */
using Kingdee.BOS.Core.Objects.IscHub;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Objects.IscHub
{
    public class IscCQServer
    {
        public IscCQServer()
        {
        }

        /// <summary>
        /// baseUrl is stored in SeverUrl exactly as given, without the slash trimming that
        /// EventHandleReqParam applies.
        /// </summary>
        public IscCQServer(string serverId, string ischub, string baseUrl, string accesskey)
        {
            this.Id = serverId;
            this.IscHub = ischub;
            this.SeverUrl = baseUrl;
            this.AccessKey = accesskey;
        }

        /// <summary>
        /// 服务器编码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 集成平台地址
        /// </summary>
        public string IscHub { get; set; }

        /// <summary>
        /// URL地址
        /// </summary>
        public string SeverUrl { get; set; }

        /// <summary>
        /// 授权码
        /// </summary>
        public string AccessKey { get; set; }
    }
}
