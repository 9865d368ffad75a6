using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 单据列表界面展示配置
    /// </summary>
    public class ListDisplayConfig
    {
        /// <summary>
        /// 单据FormId
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 分录标识，默认为分组界面
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 字段
        /// </summary>
        public Dictionary<string, FieldInListConfig> FieldConfigs { get; set; }
    }
}
