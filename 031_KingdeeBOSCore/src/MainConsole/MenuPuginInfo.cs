namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 菜单插件信息
    /// </summary>
    public class MenuPuginInfo
    {
        /// <summary>
        /// 菜单插件Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 菜单插件编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 菜单插件类型
        /// </summary>
        public string ClassType { get; set; }

        /// <summary>
        /// 菜单插件类型
        /// </summary>
        public MenuPuginType MenuPuginType { get; set; }
    }
}
