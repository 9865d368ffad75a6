using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    /// <summary>
    /// Result of repairing one item; IsSccussful starts false, so a result that is never filled in
    /// reads as failed.
    /// </summary>
    [Serializable]
    public class ItemRepairResult
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 修正状态（成功，失败）
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSccussful { get; set; } = false;

        /// <summary>
        /// 原因描述
        /// </summary>
        public string Desc { get; set; }

    }
}
