/*
 * Serializable description of an organization, whose Clone copies only its scalar values.
 */
using System;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
namespace Kingdee.BOS
{
    [global::System.Serializable]
    public class OrganizationInfo
    {
        /// <summary>
        /// 组织ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 组织类型
        /// </summary>
        public string AcctOrgType { get; set; }

        /// <summary>
        /// 组织名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 启用功能集
        /// </summary>
        public List<long> FunctionIds { get; set; }

        /// <summary>
        /// 浅拷贝
        /// </summary>
        /// <returns></returns>
        public OrganizationInfo Clone()
        {
            // FunctionIds is not copied, so the clone's list is null and later changes to the
            // original's list never reach it.
            OrganizationInfo value = new OrganizationInfo();
            value.ID = ID;
            value.Name = Name;
            value.AcctOrgType = AcctOrgType;
            return value;
        }
    }
}
