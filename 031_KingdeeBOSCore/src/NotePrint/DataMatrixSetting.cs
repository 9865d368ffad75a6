/*
 * Options for DataMatrix barcodes: format, rectangular shape, forced binary encoding and symbol
 * size.
 */
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// DefaultValue("Default") is metadata only, so a new instance has null DataMatrixFormat and
    /// Size until something assigns them.
    /// </summary>
    [Serializable]
    public class DataMatrixSetting
    {
        /// <summary>
        /// 相似性条码
        /// </summary>
        [DefaultValue("Default")]
        public string DataMatrixFormat { get; set; }

        /// <summary>
        /// 条码形式
        /// </summary>
        [DefaultValue(false)]
        public bool IsRectangular { get; set; }
        /// <summary>
        /// 强制编码
        /// </summary>
        [DefaultValue(false)]
        public bool ShallEnForceBinaryEncoding { get; set; }
        /// <summary>
        /// 码样式设置
        /// </summary>
        [DefaultValue("Default")]
        public string Size { get; set; }
    }
}
