using System;

namespace Kingdee.BOS.Core.Objects.BillUserParameter
{
    /// <summary>
    /// 表单用户配置
    /// </summary>
    [Serializable]
    public class FormParaSetting
    {
        /// <summary>
        /// 表单标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double Heigth { get; set; }
    }
}
