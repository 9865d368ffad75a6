/*
 * Top level of a three-key lookup: source id string, then creation organization, then use
 * organization, with the two lower levels handled by AllocationCreateOrgDict. AddItem creates the
 * entry for a source id on demand and hands the other keys and the item down. The getters return
 * null or default(T) when the source id is absent, and otherwise return whatever the inner
 * dictionary gives.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationDataDict<T> : Dictionary<string, AllocationCreateOrgDict<T>>
    {
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="strSourceId"></param>
        /// <param name="createOrgId"></param>
        /// <param name="useOrgId"></param>
        /// <param name="item"></param>
        public void AddItem(string strSourceId, long createOrgId, long useOrgId, T item)
        {
            // Source ids use the dictionary's default string comparer, so ids that differ only in
            // letter case become separate entries.
            if (!base.ContainsKey(strSourceId))
                base.Add(strSourceId, new AllocationCreateOrgDict<T>());

            base[strSourceId].Add(createOrgId, useOrgId, item);
        }
        /// <summary>
        /// 得到数据
        /// </summary>
        /// <param name="strSourceId"></param>
        /// <param name="createOrgId"></param>
        /// <param name="useOrgId"></param>
        /// <returns></returns>
        public List<T> GetItems(string strSourceId, long createOrgId, long useOrgId)
        {
            // A missing source id returns null instead of throwing KeyNotFoundException, so an
            // empty result and an unknown source look the same to the caller.
            if (base.ContainsKey(strSourceId))
            {
                return base[strSourceId].GetItems(createOrgId, useOrgId);
            }
            return null;
        }
        /// <summary>
        /// 得到数据
        /// </summary>
        /// <param name="strSourceId"></param>
        /// <param name="createOrgId"></param>
        /// <param name="useOrgId"></param>
        /// <returns></returns>
        public T GetItem(string strSourceId, long createOrgId, long useOrgId)
        {
            if (base.ContainsKey(strSourceId))
            {
                return base[strSourceId].GetItem(createOrgId, useOrgId);
            }
            return default(T);
        }
    }
}
