/*
 * Marker attribute for properties or fields, with a NeedUpdate flag that defaults to false.
 */
using System;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 缓存特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SFSCacheAttribute : Attribute
    {
        /// <summary>
        /// 需要更新
        /// </summary>
        public bool NeedUpdate { get; set; }

        public SFSCacheAttribute()
        {
        }
    }
}
