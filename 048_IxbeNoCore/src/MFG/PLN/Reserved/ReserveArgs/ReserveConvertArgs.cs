namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    using System;
    using System.Collections.Generic;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;

    /// <summary>
    /// 转换参数
    /// </summary>
    [Serializable]
    public class ReserveConvertArgs : ReserveArgs<ConvertSelectRow>
    {
        /// <summary>
        /// 转换后的字段信息
        /// </summary>
        public IEnumerable<ParmValue> MapFields { get; set; }
        /// <summary>
        /// 目的单据主子节唯一标识
        /// </summary>
        public string TargetEntryKey { get; set; }
        /// <summary>
        /// 目的单据的元数据信息
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; set; }
    }
}
