using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    /// <summary>
    /// 巡检结果对象
    /// </summary>
    [System.Serializable]
    public class HostDetectionResult
    {
        /// <summary>
        /// Items starts empty, so callers can add items without a null check.
        /// </summary>
        public HostDetectionResult()
        {
            this.Items = new List<ItemDetectionResult>();
        }
        /// <summary>
        /// 巡检类型
        /// </summary>
        public Int32 Type { get; set; }
        /// <summary>
        /// hostname
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// hostid
        /// </summary>
        public string HostId { get; set; }
        /// <summary>
        /// 服务器评分
        /// </summary>
        public int Scoring { get; set; }

        /// <summary>
        /// 检测描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 资产巡检结果项
        /// </summary>
        public List<ItemDetectionResult> Items { get; set; }
    }
}
