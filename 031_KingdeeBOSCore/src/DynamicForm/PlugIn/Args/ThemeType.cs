namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 生成界面时的界面风格
    /// </summary>
    public enum ThemeType
    {
        /// <summary>
        /// 银色风格
        /// </summary>
        silver,
        /// <summary>
        /// 天蓝色风格
        /// </summary>
        blueopal,
        /// <summary>
        /// 黑色风格
        /// </summary>
        black,
        /// <summary>
        /// 其它风格
        /// </summary>
        other
    }
}
