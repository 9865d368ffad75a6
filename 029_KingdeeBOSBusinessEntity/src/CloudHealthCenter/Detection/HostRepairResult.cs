using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    /// <summary>
    /// 处置结果对象
    /// </summary>
    [System.Serializable]
    public class HostRepairResult
    {
        /// <summary>
        /// Items starts empty, so callers can add items without a null check.
        /// </summary>
        public HostRepairResult()
        {
            this.Items = new List<ItemRepairResult>();
        }
        /// <summary>
        /// 处置类型 0 APP节点  1 DB节点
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
        /// 处置状态
        /// </summary>
        public String Desc { get; set; }

        /// <summary>
        /// 处置状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 资产巡检结果项
        /// </summary>
        public List<ItemRepairResult> Items { get; set; }
    }
}
