/*
 * An organisation node linked to its parent by the parentId string, plus a separate pair of id and
 * job used in UserInfo.orgJobs.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 组织实体对象
    /// </summary>
    public class OrgInfo
    {
        public string id { get; set; }
        public string name { get; set; }
        public string parentId { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// 组织岗位关系对象
    /// </summary>
    public class OrgJobInfo
    {
        public string id { get; set; }


        public string job { get; set; }
    }
}
