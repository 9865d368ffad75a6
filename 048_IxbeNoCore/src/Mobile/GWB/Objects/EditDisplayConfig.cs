using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 单据编辑界面展示配置
    /// </summary>
    public class EditDisplayConfig
    {
        /// <summary>
        /// 单据FormId
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 分录标识
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 是否启用附件
        /// </summary>
        public bool EnableAttachMent { get; set; }

        /// <summary>
        /// 操作列表
        /// </summary>
        public List<GWBOperation> Operations { get; set; }

        /// <summary>
        /// 单据编辑界面表头字段配置
        /// </summary>
        public Dictionary<string, FieldInEditConfig> BillHeadFieldConfigs { get; set; }

        /// <summary>
        /// 单据编辑界面分录字段配置
        /// </summary>
        public Dictionary<string, FieldInEditConfig> BillEntryFieldConfigs { get; set; }
    }
}
