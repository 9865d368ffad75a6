using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 配置
    /// </summary>
    [Serializable]
    public class GWBConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GWBConfig()
        {
            // Defaults give an empty Eid, no blanket permission and an empty, non-null allow list,
            // so a new config permits no FormId until one is added.
            Eid = string.Empty;
            AllowAllFormId = false;
            AllowFormIds = new List<string>();
        }

        /// <summary>
        /// 移动应用入口标识
        /// </summary>
        public string Eid { get; set; }

        /// <summary>
        /// 是否允许全部FormId
        /// </summary>
        public bool AllowAllFormId { get; set; }

        /// <summary>
        /// 允许的FormId
        /// </summary>
        public List<string> AllowFormIds { get; set; }
    }
}
