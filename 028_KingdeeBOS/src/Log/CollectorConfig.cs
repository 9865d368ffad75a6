/*
 * Carries one information-collection setting: which collector it applies to, a Lic string, its
 * JSON configuration array and when it was last modified.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 信息收集配置类
    /// </summary>
    public class CollectorConfig
    {
        public InfoCollectorEnum InfoCollector { get; set; }

        public string Lic { get; set; }

        public JSONArray Config { get; set; }

        public DateTime ModifyTime { get; set; }
    }
}
