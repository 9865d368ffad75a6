/*
 * Collections that bucket health items by host and, for BaseItemInfo-derived items, also by item
 * Id. HealthIndicatorHostCollection keeps one list per host key; HealthIndicatorItemCollection
 * overrides Add and AddRange to also file each item with a non-empty Id in a second index, so both
 * indexes hold the same instances. HealthAssessmentNodeResultGroupCollection buckets node results
 * per HealthIndicatorGroup, and HealthAssessmentResult adds lists for group, host and data-center
 * nodes on top of a node result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class HealthIndicatorHostCollection<T> where T : class 
    {
        protected Dictionary<string, List<T>> _values;

        public HealthIndicatorHostCollection()
        {
            
            // Host keys ignore case under the invariant culture, so "HostA" and "hosta" share one
            // list; a null hostId makes the dictionary throw ArgumentNullException.
            _values = new Dictionary<string, List<T>>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Creates the host's list on first use and then appends; duplicates are kept, so adding
        /// one item twice stores it twice.
        /// </summary>
        public virtual void Add(string hostId,T item)
        {
            List<T> itemList;
            if (!_values.TryGetValue(hostId, out itemList))
            {
                itemList = new List<T>();
                _values.Add(hostId, itemList);
            }
            itemList.Add(item);
        }

        /// <summary>
        /// Same as Add for a sequence; the host entry is created even when items is empty, so
        /// ContainsHostId then returns true.
        /// </summary>
        public virtual void AddRange(string hostId, IEnumerable<T> items)
        {
            List<T> itemList;
            if (!_values.TryGetValue(hostId, out itemList))
            {
                itemList = new List<T>();
                _values.Add(hostId, itemList);
            }
            itemList.AddRange(items);
        }

        public bool ContainsHostId(string hostId)
        {
            return _values.ContainsKey(hostId);
        }

        /// <summary>
        /// Returns the stored list itself for a known host, so adding to it changes the collection;
        /// for an unknown host it returns a new empty list that is not stored.
        /// </summary>
        public List<T> GetHostValues(string hostId)
        {
            List<T> itemList;
            if (!_values.TryGetValue(hostId, out itemList))
            {
                itemList = new List<T>();
            }
            return itemList;
        }

        /// <summary>
        /// Copies the dictionary but not the lists: values are the same List instances, and the
        /// copy uses the default case-sensitive key comparison.
        /// </summary>
        public Dictionary<string, List<T>> GetKeyValues()
        {
            return _values.ToDictionary(c => c.Key, c => c.Value);
        }

        public List<T> GetAllValues()
        {
            List<T> list = new List<T>();
            foreach(KeyValuePair<string, List<T>> pair in _values)
            {
                list.AddRange(pair.Value);
            }
            return list;
        }
    }

    public class HealthIndicatorItemCollection<T> : HealthIndicatorHostCollection<T> where T : BaseItemInfo
    {
        /// <summary>
        /// Second index by item Id over the same item instances as the host index; it uses the
        /// default case-sensitive comparer, unlike host keys.
        /// </summary>
        private Dictionary<string, List<BaseItemInfo>> _groupIdItems;

        public HealthIndicatorItemCollection()
        {
            _groupIdItems = new Dictionary<string, List<BaseItemInfo>>();
        }

        public List<BaseItemInfo> GetBaseItemsById(string id)
        {
            List<BaseItemInfo> list=null;
            if(!_groupIdItems.TryGetValue(id, out list))
            {
                list = new List<BaseItemInfo>();
            }
            return list;
        }

        public List<T> GetItemsById(string Id)
        {
            List<BaseItemInfo> list = null;
            if (!_groupIdItems.TryGetValue(Id, out list))
            {
                list = new List<BaseItemInfo>();
            }
            List<T> newItems = new List<T>();
            foreach(var item in list)
            {
                // Builds a new list; the as cast keeps every entry because Add and AddRange only
                // store T instances in the Id index.
                newItems.Add(item as T);
            }
            return newItems;
        }

        public BaseItemInfo GetBaseItemByCode(string hostId, string id)
        {
            List<T> itemList = GetHostValues(hostId);
            // Matches on Code, ignoring case, despite the parameter name; returns the first match
            // in insertion order, or null when none matches or the host is unknown.
            var item = itemList.FirstOrDefault(c =>c.Code.EqualsIgnoreCase(id));
            return item;
        }

        public T GetItemById(string hostId,string id)
        {
            List<T> itemList = GetHostValues(hostId);
            var item = itemList.FirstOrDefault(c => c.Code.EqualsIgnoreCase(id));
            if(item == null)
            {
                return default(T);
            }

            return item;
        }

        public override void Add(string hostId, T item)
        {
            base.Add(hostId, item);

            List<BaseItemInfo> itemList = null;
            var Id = item.Id;
            // Items whose Id is empty stay in the host index only, so GetItemsById and
            // GetIdKeyValues never return them.
            if(Id.IsEmpty())
            {
                return;
            }

            if (!_groupIdItems.TryGetValue(Id, out itemList))
            {
                itemList = new List<BaseItemInfo>();
                _groupIdItems.Add(Id, itemList);
            }
            itemList.Add(item);
        }

        public override void AddRange(string hostId, IEnumerable<T> items)
        {
            // items is enumerated twice, once by the base call and once by the loop, so a lazily
            // computed sequence must yield the same objects both times or the two indexes
            // disagree.
            base.AddRange(hostId, items);
            foreach(var item in items)
            {
                List<BaseItemInfo> itemList = null;
                string Id = item.Id;
                if(!Id.IsEmpty())
                {
                    if (!_groupIdItems.TryGetValue(Id, out itemList))
                    {
                        itemList = new List<BaseItemInfo>();
                        _groupIdItems.Add(Id, itemList);
                    }
                    itemList.Add(item);
                }
            }
        }

        /// <summary>
        /// Unlike GetKeyValues, the value lists here are new copies; the items in them are shared.
        /// </summary>
        public Dictionary<string, List<T>> GetIdKeyValues()
        {
            return _groupIdItems.ToDictionary(
                c => c.Key,
                c => c.Value.Select(e => e as T).ToList());
        }
    }

    public class HealthAssessmentNodeResultCollection : HealthIndicatorItemCollection<HealthAssessmentNodeResult>
    {
        public HealthAssessmentNodeResultCollection()
        {

        }

    }

    public class HealthAssessmentNodeResultGroupCollection
    {
        private Dictionary<HealthIndicatorGroup, List<HealthAssessmentNodeResult>> _groupItems;

        public HealthAssessmentNodeResultGroupCollection()
        {
            _groupItems = new Dictionary<HealthIndicatorGroup, List<HealthAssessmentNodeResult>>();
        }

        public List<HealthAssessmentNodeResult> GetItems(HealthIndicatorGroup group)
        {
            List<HealthAssessmentNodeResult> items = null;
            if (!_groupItems.TryGetValue(group, out items))
            {
                items = new List<HealthAssessmentNodeResult>();
            }
            return items;
        }

        public void Add(HealthIndicatorGroup group, HealthAssessmentNodeResult item)
        {
            List<HealthAssessmentNodeResult> items = null;
            var itemCode = item.Code;
            if (!_groupItems.TryGetValue(group, out items))
            {
                items = new List<HealthAssessmentNodeResult>();
                _groupItems.Add(group, items);
            }
            items.Add(item);
        }

        /// <summary>
        /// Unlike the host AddRange, the group entry is only created when items has at least one
        /// element.
        /// </summary>
        public void AddRange(HealthIndicatorGroup group, IEnumerable<HealthAssessmentNodeResult> items)
        {
            foreach (var item in items)
            {
                List<HealthAssessmentNodeResult> itemList = null;
                var itemCode = item.Code;
                if (!_groupItems.TryGetValue(group, out itemList))
                {
                    itemList = new List<HealthAssessmentNodeResult>();
                    _groupItems.Add(group, itemList);
                }
                itemList.Add(item);
            }
        }

        /// <summary>
        /// Copies both the dictionary and each list, so callers can add or remove without changing
        /// this collection; the node objects are still shared.
        /// </summary>
        public Dictionary<HealthIndicatorGroup, List<HealthAssessmentNodeResult>> GetKeyValues()
        {
            return _groupItems.ToDictionary(c => c.Key, c => c.Value.ToList());
        }
    }

    public class HealthAssessmentNodeResultInfo
    {
        public HealthIndicatorItemScoreResult ItemScoreResult { get; set; }

        public HealthAssessmentNodeResult AssessmentNodeResult { get; set; }
    }

    [Serializable]
    public class HealthAssessmentResult: HealthAssessmentNodeResult
    {
        /// <summary>
        /// The base constructor runs first, so AssessmentNodeType stays Nomal; all three lists
        /// start empty.
        /// </summary>
        public HealthAssessmentResult()
        {
            GroupNodeResults = new List<HealthAssessmentNodeResult>();
            HostNodeResults = new List<HealthAssessmentNodeResult>(); 
            DataCenterNodeResults = new List<HealthAssessmentNodeResult>();
        }

        public List<HealthAssessmentNodeResult> GroupNodeResults { get; set; }

        public List<HealthAssessmentNodeResult> HostNodeResults { get; set; }

        public List<HealthAssessmentNodeResult> DataCenterNodeResults { get; set; }
    }
}
