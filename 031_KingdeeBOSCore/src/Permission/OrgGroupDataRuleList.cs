/*
 * Indexes data rules by organization: each GroupDataRule is routed by its OrgId to an
 * OrgGroupDataRule, which is created on first use and stored in a dictionary. Rules can be added
 * singly, in bulk, or as whole per-organization objects. GetGroupDataRuleIdAllRules merges the
 * rules of every organization into a fresh GroupDataRuleIdList. Remove empties one organization's
 * rules but keeps its entry, while Clear empties every entry and then the dictionary.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 组织+分组数据规则，实体：表单+字段对应的规则集合
    /// </summary>
    public class OrgGroupDataRuleList
    {
        /// <summary>
        /// 一个组织可能对应多个数据规则，可以存储在缓存中
        /// </summary>
        private Dictionary<long, OrgGroupDataRule> _keyValues;  //每个组织和组织对应的分组数据规则集合

        public OrgGroupDataRuleList()
        {
            _keyValues = new Dictionary<long,OrgGroupDataRule>();
        }

        /// <summary>
        /// 返回组织和其对应的GroupDataRuleIdList
        /// 根据orgId进行二次路由计算，获取GroupDataRuleIdList
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, OrgGroupDataRule> GetKeyValues()
        {
            // Returns the live dictionary rather than a copy, so callers that change it change
            // this object's state.
            return _keyValues;
        }

        /// <summary>
        /// 添加数据规则
        ///     如果orgGroupDataRule不存在于keyvalue中则直接添加
        /// </summary>
        /// <param name="orgGroupDataRule"></param>
        public void AddOrgGroupDataRule(OrgGroupDataRule orgGroupDataRule)
        {
            OrgGroupDataRule orgGroupDataRule1 = null;
            // If an entry for this OrgId already exists, the incoming object is dropped without
            // merging its rules; for example, adding two objects for org 100 keeps only the first.
            if (!_keyValues.TryGetValue(orgGroupDataRule.OrgId, out orgGroupDataRule1))
            {
                _keyValues.Add(orgGroupDataRule.OrgId, orgGroupDataRule);
            }
        }

        public void AddGroupDataRules(IEnumerable<GroupDataRule> groupDataRules)
        {
            if (groupDataRules == null)
            {
                return;
            }
            foreach (GroupDataRule groupDataRule in groupDataRules)
            {
                AddGroupDataRule(groupDataRule);
            }
        }

        /// <summary>
        /// 添加单条分组数据规则
        /// </summary>
        /// <param name="groupDataRule"></param>
        public void AddGroupDataRule(GroupDataRule groupDataRule)
        {
            if (groupDataRule == null)
            {
                return;
            }
            OrgGroupDataRule orgGroupDataRule = null;
            // Example: rules for orgs 100, 100 and 200 produce two entries, and the second rule
            // for 100 reuses the entry created by the first.
            if (!_keyValues.TryGetValue(groupDataRule.OrgId, out orgGroupDataRule))  //如果当前的分组数据规则不存在
            {
                orgGroupDataRule = new OrgGroupDataRule(); //那就创建一个组织分组数据规则集合
                _keyValues.Add(groupDataRule.OrgId, orgGroupDataRule);  //并且将其加入keyvalues
            }
            orgGroupDataRule.AddGroupDataRule(groupDataRule);
        }

        /// <summary>
        /// 获取包含所有规则的DataRuleIdList
        /// </summary>
        public GroupDataRuleIdList GetGroupDataRuleIdAllRules()
        {
            GroupDataRuleIdList groupDataRuleIdList = new GroupDataRuleIdList();
            foreach (var item in _keyValues)
            {
                OrgGroupDataRule orgGroupDataRule = item.Value;
                var dataRules = orgGroupDataRule.GetAllRuleList();
                groupDataRuleIdList.AddGroupDataRules(dataRules);
            }
            return groupDataRuleIdList;
        }

        /// <summary>
        /// 清除指定组织的分组数据规则
        /// </summary>
        /// <param name="orgId"></param>
        public void Remove(long orgId)
        {
            OrgGroupDataRule orgGroupDataRule = null;
            if (_keyValues.TryGetValue(orgId, out orgGroupDataRule))
            {
                // The key stays in the dictionary, so a later AddGroupDataRule for this org reuses
                // the emptied entry; an unknown orgId is ignored.
                orgGroupDataRule.GroupDataRuleIdList.Clear();
            }
        }

        /// <summary>
        /// ********此方法慎用，清除掉了所有组织的数据********
        /// 清除此对象下的所有的组织数据
        /// </summary>
        public void Clear()
        {
            foreach (var item in _keyValues)
            {
                // Each entry's rules are emptied before the dictionary is cleared, so
                // OrgGroupDataRule objects that callers still hold from GetKeyValues end up empty
                // too.
                item.Value.GroupDataRuleIdList.Clear();
            }
            _keyValues.Clear();
        }
    }
}
