/*
 * Serializable result of a check: a score, its text, an auto-repair flag and item results, each
 * adding a title flag, an icon code and a self-typed child list to the generic detection item.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    [Serializable]
    public class ITLightAppDetectionResult
    {

        public ITLightAppDetectionResult()
        {
            Items = new List<ITLAppItemResult>();
        }

        /// <summary>
        /// 诊断分数
        /// </summary>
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
        public List<ITLAppItemResult> Items { get; set; }
    }


    /// <summary>
    /// 智慧IT客户端检测项结果
    /// </summary>
    [Serializable]
    public class ITLAppItemResult: ItemDetectionResult
    {
        public bool IsTitle { get; set; } = false;

        /// <summary>
        /// 图标代码
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Not initialized, so null until assigned; it sits beside the inherited Children list,
        /// which is typed to the base class.
        /// </summary>
        public List<ITLAppItemResult> ChildList { get; set; }
    }
}
