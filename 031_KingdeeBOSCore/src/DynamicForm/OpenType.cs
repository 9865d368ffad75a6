namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 打开类型
    /// </summary>
    public enum OpenType
    {
        /// <summary>
        /// 默认
        /// </summary>
        DefaultOpen = 0,
        /// <summary>
        /// 高级查询打开
        /// </summary>
        SearchOpen = 1,
        /// <summary>
        /// 主控制台打开
        /// </summary>
        MainConsoleOpen = 2,
        /// <summary>
        /// 主菜单打开
        /// </summary>
        MainMenuOpen = 3
    }
}
