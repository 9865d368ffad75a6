/*
 * A list of org-role entries that also indexes them by OrgId in a concurrent dictionary. The
 * hiding Add and AddRange write each entry to both stores; a later entry with the same OrgId
 * replaces the earlier one in OrgRoles, but both stay in the list. Calls made through a
 * List<OrgRoleSimpleInfo> reference, and other List methods such as Remove, reach only the list
 * and leave OrgRoles unchanged.
 */
using Kingdee.BOS.Core.Permission;
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 组织角色集合
    /// </summary>
    [Serializable]
    public class ConcurrentOrgRoleCollection : List<OrgRoleSimpleInfo> 
    {

        private ConcurrentDictionaryExtend<long, OrgRoleSimpleInfo> _orgRoles;

        /// <summary>
        /// 调用方为了方便操作set
        /// </summary>
        public ConcurrentDictionaryExtend<long, OrgRoleSimpleInfo> OrgRoles
        {
            get { return _orgRoles; }
            set { _orgRoles = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConcurrentOrgRoleCollection()
        {
            _orgRoles = new ConcurrentDictionaryExtend<long, OrgRoleSimpleInfo>();
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="orgRoleSimpleInfo"></param>
        public new void Add(OrgRoleSimpleInfo orgRoleSimpleInfo)
        {
            // A null entry is ignored and reaches neither store.
            if (orgRoleSimpleInfo == null)
            {
                return;
            }
            _orgRoles.Set(orgRoleSimpleInfo.OrgId, orgRoleSimpleInfo);
            base.Add(orgRoleSimpleInfo);
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="orgRoleSimpleInfos"></param>
        public new void AddRange(IEnumerable<OrgRoleSimpleInfo> orgRoleSimpleInfos)
        {
            // A null sequence is ignored; otherwise each element is written to the dictionary
            // before it is appended to the list.
            if (orgRoleSimpleInfos == null)
            {
                return;
            }
            foreach (OrgRoleSimpleInfo orgRoleSimpleInfo in orgRoleSimpleInfos)
            {
                _orgRoles.Set(orgRoleSimpleInfo.OrgId, orgRoleSimpleInfo);
                base.Add(orgRoleSimpleInfo);
            }
        }
    }
}
