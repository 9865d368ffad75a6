/*
 * Collects allocated rows in list order and also indexes them by source id, then by using
 * organization, for direct lookup. AddAllocatedData is the only path that fills the index; rows
 * added through the inherited List methods appear in scans such as GetAllocatedDatas and
 * GetAllCreateOrgIdList but not in GetAllocatedData or GetAllSourceIds.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedDataCollection : List<AllocatedData>
    {
        /// <summary>
        /// Maps each source id to its rows keyed by using organization; each inner dictionary keeps
        /// the first row added for an organization.
        /// </summary>
        private KDDictionaryIgnoreCase<AllocatedDataOrgDict> _sourceIduUseOrgDicts;
        
        /// <summary>
        /// 组装
        /// </summary>
        public AllocatedDataCollection()
        {
            _sourceIduUseOrgDicts = new KDDictionaryIgnoreCase<AllocatedDataOrgDict>();
        }

        /// <summary>
        /// 增加分配数据
        /// </summary>
        /// <param name="allocatedData"></param>
        public void AddAllocatedData(AllocatedData allocatedData)
        {
            // Rows with an empty source id or with using organization 0 are dropped from both the
            // list and the index.
            if (StringUtils.IsEmpty(allocatedData.SourceId))
            {
                return;
            }
            if (allocatedData.UseOrgId == 0)
            {
                return;
            }
            // Because the row is listed before indexing, a repeated source and organization pair
            // stays in the list while the index keeps the earlier row.
            Add(allocatedData);

            AllocatedDataOrgDict orgDict;
            if (!_sourceIduUseOrgDicts.TryGetValue(allocatedData.SourceId, out orgDict))
            {
                orgDict = new AllocatedDataOrgDict();
                _sourceIduUseOrgDicts.Add(allocatedData.SourceId, orgDict);
            }
            orgDict.AddOrgAllocatedData(allocatedData.UseOrgId, allocatedData);
        }
        
        /// <summary>
        /// 根据上游id+下游组织id获取
        /// </summary>
        /// <param name="sourceId"></param>
        /// <param name="useOrgId"></param>
        /// <returns></returns>
        public AllocatedData GetAllocatedData(string sourceId, long useOrgId)
        {
            AllocatedDataOrgDict orgDict;
            // Returns null when the source id or the organization is unknown; with repeats, the
            // first row added is returned.
            if (_sourceIduUseOrgDicts.TryGetValue(sourceId, out orgDict))
            {
                return orgDict.Get(useOrgId);
            }
            return null;
        }

        /// <summary>
        /// 根据上游id+下游组织id获取
        /// </summary>
        /// <param name="sourceId"></param>
        /// <param name="useOrgId"></param>
        /// <returns></returns>
        public List<AllocatedData> GetAllocatedDatas(string sourceId, long useOrgId)
        {
            // Returns every row with that source id, ignoring case, and that using organization.
            return this.Where(x => string.Equals(x.SourceId, sourceId, StringComparison.OrdinalIgnoreCase) && x.UseOrgId == useOrgId).ToList();
        }

        /// <summary>
        /// 获取所有上游id
        /// </summary>
        /// <returns></returns>
        public string[] GetAllSourceIds()
        {
            return _sourceIduUseOrgDicts.Keys.ToArray();
        }

        /// <summary>
        /// 获取所有的创建组织
        /// </summary>
        /// <returns></returns>
        public List<long> GetAllCreateOrgIdList()
        {
            // The set collapses repeats: creating organizations 100, 100 and 200 give two ids, in
            // no defined order.
            HashSet<long> orgIdList = new HashSet<long>();
            foreach (var item in this)
            {
                if (!orgIdList.Contains(item.CreateOrgId))
                {
                    orgIdList.Add(item.CreateOrgId);
                }
            }
            return orgIdList.ToList();
        }
    }
}
