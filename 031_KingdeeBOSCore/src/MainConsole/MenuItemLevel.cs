namespace Kingdee.BOS.Core.MainConsole
{
	/// <summary>
    /// 菜单级别
    /// </summary>
    public enum MenuItemLevel
    {
        /// <summary>
        /// 子系统下的一般菜单
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 子系统
        /// </summary>
        TopClass = 1,

        /// <summary>
        /// 系统
        /// </summary>
        SubsyStem = 2,

        /// <summary>
        /// 二级菜单父节点
        /// </summary>
        SubFunc = 3,

        /// <summary>
        /// 功能节点下的二级菜单
        /// </summary>
        Detail = 4
    }
}
