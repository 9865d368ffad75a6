/*
 * Groups results into one list per data center. Keys are compared with invariant culture ignoring
 * case, so "DC01" and "dc01" share a list. AddItem creates the list on first use.
 * GetDataCenterItemList returns an empty list for unknown ids, and that list is not stored.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// DataCenterCollectResult List的集合
    /// </summary>
    [Serializable]
    public class DataCenterCollectResultCollection<T> : Dictionary<string, List<T>> where T: DataCenterCollectResult
    {
        public DataCenterCollectResultCollection():base(StringComparer.InvariantCultureIgnoreCase)
        {
        }
        /// <summary>
        /// 添加一个结果
        /// </summary>
        /// <param name="t"></param>
        public void AddItem(DataCenterCollectResult t)
        {
            List<T> dcList = null;
            // A null DataCenterId makes TryGetValue throw ArgumentNullException.
            if (!this.TryGetValue(t.DataCenterId, out dcList))
            {
                dcList = new List<T>();
                this.Add(t.DataCenterId, dcList);
            }
            // The argument's type is DataCenterCollectResult, so this cast throws
            // InvalidCastException when t is not actually a T.
            dcList.Add((T)t);
        }

        /// <summary>
        /// 获取数据中心数据列表
        /// </summary>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns></returns>
        public List<T> GetDataCenterItemList(string dataCenterId)
        {
            List<T> dcList = null;
            if (!this.TryGetValue(dataCenterId, out dcList))
            {
                // This empty list is not added to the dictionary, so items added to it by a caller
                // are lost.
                dcList = new List<T>();
            }
            return dcList;
        }
    }
}
