namespace Kingdee.BOS.DataEntity.KDPrint
{
    /// <summary>
    /// 纸张方向（保存的整数值：1纵向，2横向）
    /// </summary>
    public enum PaperOrientationWay
    {
        /// <summary>
        /// 纵向
        /// </summary>
        Portrait = 1,

        /// <summary>
        /// 横向
        /// </summary>
        Landscape = 2
    }

    /// <summary>
    /// 打印时的自动排版策略
    /// </summary>
    public enum LayoutWay
    {
        /// <summary>
        /// 固定单元格大小
        /// </summary>
        FixedCellSize = 0,

        /// <summary>
        /// 适应页宽
        /// </summary>
        FitPageWidth = 1
    }
}
