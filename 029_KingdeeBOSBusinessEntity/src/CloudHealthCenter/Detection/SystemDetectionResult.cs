/*
 * Serializable summary of a system check: an integer score with its text description, an
 * auto-repair flag and per-host results in Hosts, which the constructor creates empty.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    [Serializable]
    public class SystemDetectionResult
    {
        public SystemDetectionResult()
        {
            // Starts empty so hosts can be added to a new result without a null check.
            Hosts = new List<HostDetectionResult>();
        }
        public int Scoring { get; set; }

        /// <summary>
        /// 诊断分数
        /// </summary>
        public string ScroingDesc { get; set; }

        /// <summary>
        /// 自动修复
        /// </summary>
        public bool IsAutoRepair { get; set; }

        /// <summary>
        /// 诊断子项
        /// </summary>
        public List<HostDetectionResult> Hosts { get; set; }
    }
}
