/*
 * Groups the data rules of one organization, identified by OrgId, and forwards every add and query
 * to the GroupDataRuleIdList it owns.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 每一个组织的数据规则
    /// </summary>
    public class OrgGroupDataRule
    {
        public long OrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 每个组织包含的分组数据规则集合
        /// </summary>
        public GroupDataRuleIdList GroupDataRuleIdList
        {
            get;
            set;
        }

        public OrgGroupDataRule()
        {
            // Created in the constructor so the forwarding methods can use it without a null
            // check; setting the property to null afterwards would make them throw.
            this.GroupDataRuleIdList = new GroupDataRuleIdList();
        }

        /// <summary>
        /// 根据dataRuleId获取对应的组合规则，一般有一个规则，如果复杂规则则有多条，如null,'','',0
        /// 每个集合项之间用逗号隔开
        /// </summary>
        /// <param name="dataRuleId"></param>
        /// <returns></returns>
        public List<GroupDataRule> GetGroupFiledRules(string dataRuleId)
        {
            // The lookup is delegated entirely, and this class applies no filtering by OrgId.
            return this.GroupDataRuleIdList.GetGroupRuleList(dataRuleId);
        }

        /// <summary>
        /// 添加数据规则
        /// </summary>
        /// <param name="groupDataRule"></param>
        public void AddGroupDataRule(GroupDataRule groupDataRule)
        {
            // A null single rule is ignored here, while the list overload below passes its
            // argument straight through without this check.
            if (groupDataRule == null)
            {
                return;
            }
            this.GroupDataRuleIdList.AddGroupDataRule(groupDataRule);
        }

        /// <summary>
        /// 批量添加数据规则
        /// </summary>
        /// <param name="groupDataRules"></param>
        public void AddGroupDataRule(List<GroupDataRule> groupDataRules)
        {
            this.GroupDataRuleIdList.AddGroupDataRules(groupDataRules);
        }

        /// <summary>
        /// 获取所有的分组数据规则对象
        /// </summary>
        /// <returns></returns>
        public List<GroupDataRule> GetAllRuleList()
        {
            return this.GroupDataRuleIdList.GetAllRuleList();
        }
    }
}
