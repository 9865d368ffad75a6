using Kingdee.BOS.VersionInfor;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// Only the team id is used for lookup elsewhere; names are for display.
    /// </summary>
    public class CloudStorageTeamInfo
    {
        /// <summary>
        /// 团队名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 云空间简称
        /// </summary>
        public string SimpleName { get; set; }
        /// <summary>
        /// 团队ID
        /// </summary>
        public string TeamId { get; set; }
        /// <summary>
        /// 是否为管理员
        /// </summary>
        public bool IsAdmin { get; set; }
    }
}
