/*
 * Serializable cache update entry: area, region, key and value strings, an optional time span that
 * may be null, and a version.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [Serializable]
    public class McUpdateCacheItem
    {
        public string Area { get; set; }
        public string Region { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public TimeSpan? Timespan { get; set; }
        public string Version { get; set; }
    }
}
