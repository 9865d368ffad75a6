using System;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 重复报表项目数据信息
    /// </summary>
    [Serializable]
    public class RepeatItemData
    {
        /// <summary>
        /// 合报数据项ID
        /// </summary>
        public long crItemDataId { get; set; }

        /// <summary>
        /// 个报数据项ID
        /// </summary>
        public long gartedorItemDataId { get; set; }

        /// <summary>
        /// 报表编码
        /// </summary>
        public string rptNumber { get; set; }

        /// <summary>
        /// 报表名字
        /// </summary>
        public string rptName { get; set; }

        /// <summary>
        /// 页签名字
        /// </summary>
        public string sheetName { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int row { get; set; }

        /// <summary>
        /// 列号
        /// </summary>
        public int column { get; set; }
    }
}
