using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    /// <summary>
    /// Result of one detection item; Children nests sub-items of the same shape, and the list is
    /// left null until set.
    /// </summary>
    [Serializable]
    public class ItemDetectionResult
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
        /// 诊断结果
        /// </summary>
        public string Advice { get; set; }

        /// <summary>
        /// 诊断状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 诊断分数
        /// </summary>
        public int Socring { get; set; }

        /// <summary>
        /// 诊断描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 诊断顺序
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 检测前数值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 相关标签
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// 检测子项
        /// </summary>
        public List<ItemDetectionResult> Children { get; set; }

    }
}
