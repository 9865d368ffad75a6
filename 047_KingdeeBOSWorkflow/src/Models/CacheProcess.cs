/*
 * Bundles a process definition id, a version id and the loaded Process object into one
 * serializable entry, with a shared key string for caching.
 */
using Kingdee.BOS.Workflow.Elements;
using System;

namespace Kingdee.BOS.Workflow.Models
{
    [Serializable]
    public class CacheProcess
    {
        
        public String ProcDefId { get; set; }

        public String VersionId { get; set; }

        /// <summary>
        /// 当前流程
        /// </summary>
        public Process Process { get; set; }

        public static readonly string CacheKey = "WF_CacheProcess";
    }
}
