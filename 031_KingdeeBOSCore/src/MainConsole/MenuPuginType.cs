namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 菜单插件类型
    /// </summary>
    public enum MenuPuginType
    {
        /// <summary>
        /// 常规
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 点击
        /// </summary>
        Click = 1,

        /// <summary>
        /// 树加载
        /// </summary>
        TreeLoad = 2,

        /// <summary>
        /// 加载
        /// </summary>
        Load = 3
    }
}
