/*
 * Keeps two case-insensitive maps of substitute display columns: a default set and a set for the
 * current dynamic-filter read. Entries are added to the dynamic set one at a time, and the first
 * value for a key wins. MergeDefaultDspInsteadColumnsToDynamicFilterDspInsteadColumns then copies
 * in each default entry whose key the dynamic set lacks, so a dynamic entry overrides the default
 * for the same key.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public sealed class DspInsteadColumnsInfo
    {
        public DspInsteadColumnsInfo()
        {
            this.DefaultDspInsteadColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);//忽略大小写写的Dictionary
            this.DynamicFilterDspInsteadColumns=new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 初始创建的控制
        /// </summary>
        public Dictionary<string, string> DefaultDspInsteadColumns { get; set; }

        /// <summary>
        /// 动态过滤的替代列，存储的是匹配本次读取的字段
        /// </summary>
        public Dictionary<string, string> DynamicFilterDspInsteadColumns { get; set; }

        /// <summary>
        /// 添加动态过滤的替代字段信息，动态过滤的替代字段信息最优先级高于缺省且以一次性过滤为主
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDynamicFilterDspInsteadColumns(string key,string value)
        {
            // An existing key keeps its value and the new value is dropped, so adding ("FQty","A")
            // and then ("fqty","B") leaves "A", because the comparer ignores case.
            if (DynamicFilterDspInsteadColumns.ContainsKey(key))
            {
                return;
            }
            DynamicFilterDspInsteadColumns.Add(key, value);

        }       

        public void MergeDefaultDspInsteadColumnsToDynamicFilterDspInsteadColumns()
        {
            // Does nothing when there are no defaults; the null check on the dynamic map covers a
            // caller having set that property to null.
            if (DefaultDspInsteadColumns != null && DefaultDspInsteadColumns.Count > 0)//设置默认,以及第一次以默认形式过滤
            {
                if (DynamicFilterDspInsteadColumns == null)
                {
                    DynamicFilterDspInsteadColumns = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                }
                
                foreach (KeyValuePair<string,string> kvp in DefaultDspInsteadColumns)
                {
                    string  key = kvp.Key;
                    string value = kvp.Value;                    
                    if (!DynamicFilterDspInsteadColumns.ContainsKey(key))
                    {
                        DynamicFilterDspInsteadColumns.Add(key, value);
                    }
                }                
            }    

        }

    }
}
