/*
 * Holds a tracker's state links keyed by each link's Id, and is created with its owning tracker,
 * which it passes on as the collection's parent.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
    /// <summary>
    /// 状态连接集合
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StateLinkElementCollection : LazyKeyedCollection<string, StateLinkElement>
    {

    /// <summary>
    /// 创建状态连接集合
    /// </summary>
    /// <param name="parent"></param>
        internal StateLinkElementCollection(StateTrackerElement parent)
      : base(null, new List<StateLinkElement>(), parent) {
    }

    /// <summary>
    /// 根据Item获取Key
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    protected override string GetKeyForItem(StateLinkElement item)
    {
      // Keys are the element Id, not the source or target state keys.
      return item.Id;
    }
    }
}
