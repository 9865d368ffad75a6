namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 生成图片缩放状态类型
    /// </summary>
    public enum CompressImageType
    {
        /// <summary>
        /// 根据长宽自动选择缩放策略
        /// </summary>
        Auto = -1,

        /// <summary>
        /// 长宽比例保持缩放
        /// </summary>
        WH = 0,

        /// <summary>
        /// 宽度优先缩放
        /// </summary>
        W = 1,

        /// <summary>
        /// 高度优先缩放
        /// </summary>
        H = 2,

        /// <summary>
        /// 截取缩放，该缩放类型不保证压缩到固定大小
        /// </summary>
        Cut = 3,
        /// <summary>按质量压缩. 4 is the next free number, chosen without evidence.</summary>
        Quality = 4,
        /// <summary>尺寸与质量都压缩. 5 is the next free number, chosen without evidence.</summary>
        All = 5
    }
}
