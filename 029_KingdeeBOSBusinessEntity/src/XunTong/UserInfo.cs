/*
 * Person record for synchronisation. Unlike UserDTOInfo, it links to organisations through a list
 * of OrgJobInfo id and job pairs rather than a single org id.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserInfo
    {
        public string id { get; set; } // Id
        public string personId { get; set; } // 人员Id
        public string gender { get; set; }//性别
        public string name { get; set; }//姓名
        public string picture { get; set; }//头像
        public string phone { get; set; }//手机
        public string email { get; set; }//邮箱
        public List<OrgJobInfo> orgJobs { get; set; }
    }
}
