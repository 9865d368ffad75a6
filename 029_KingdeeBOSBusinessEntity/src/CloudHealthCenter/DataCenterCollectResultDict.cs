/*
 * Holds one result per data center, with keys compared using invariant culture and ignoring case.
 * Lookups for an unknown id return null rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// DataCenterCollectResult List的集合
    /// </summary>
    [Serializable]
    public class DataCenterCollectResultDict<T> : Dictionary<string, T> where T: DataCenterCollectResult
    {
        public DataCenterCollectResultDict():base(StringComparer.InvariantCultureIgnoreCase)
        {

        }
        /// <summary>
        /// 获取数据中心数据列表
        /// </summary>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns></returns>
        public T GetDataCenterResultById(string dataCenterId)
        {
            T dcItem = null;
            if (this.TryGetValue(dataCenterId, out dcItem))
            {
                return dcItem;
            }
            // T is constrained to a class, so default(T) is null. Callers must check for null.
            return default(T);
        }
    }
}
