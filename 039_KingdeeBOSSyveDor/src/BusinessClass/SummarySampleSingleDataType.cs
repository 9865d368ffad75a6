using System;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// One cell entry of a batch fill, pairing an item data type and item type with the row and
    /// column it fills. Serializable because it travels inside SummarySampleFillInfo.
    /// </summary>
    [Serializable]
    public class SummarySampleSingleDataType
    {
        /// <summary>
        /// 单号编码
        /// </summary>
        public string ItemDataTypeNumber { get; set; }

        /// <summary>
        /// 单号名称
        /// </summary>
        public string ItemDataTypeName { get; set; }

        /// <summary>
        /// 项目类型编码
        /// </summary>
        public string ItemTypeNumber { get; set; }

        /// <summary>
        /// 项目类型名称
        /// </summary>
        public string ItemTypeName { get; set; }

        /// <summary>
        /// 行
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public int Column { get; set; }
    }
}
