using System;

namespace Kingdee.BOS.BusinessEntity.BillOcr
{
    /// <summary>
    /// Ocr单元格
    /// </summary>
    [Serializable]
    public class OcrCell
    {
        /// <summary>
        /// 文本标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 文本内容内部-可以为list
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// 区域类型
        /// </summary>
        public int CellType { get; set; }
    }
}
