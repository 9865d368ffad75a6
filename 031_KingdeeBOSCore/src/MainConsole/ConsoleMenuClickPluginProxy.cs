/*
 * Wraps one click plugin behind a single entry point. BeforeMenu_Click turns the front-end detail
 * menu item into a ConsoleMenuItem and passes it, together with the event object, to the plugin
 * hook that matches the click source.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using System.Linq;

namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台菜单插件执行代理
    /// </summary>
    public class ConsoleMenuClickPluginProxy
    {
        private IConsoleMenuClickPlugin _menuPlugin;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="mainConsoleMenuPlugin">菜单点击插件</param>
        public ConsoleMenuClickPluginProxy(IConsoleMenuClickPlugin mainConsoleMenuPlugin)
        {
            _menuPlugin = mainConsoleMenuPlugin;
        }

        /// <summary>
        /// 菜单点击事件（打开前事件）
        /// </summary>
        /// <param name="detailMenuItem">菜单项</param>
        /// <param name="e">点击事件参数</param>
        /// <param name="menuClickSourceType">菜单点击来源</param>
        public void BeforeMenu_Click(ConsoleDetailMenuItem detailMenuItem, ConsoleMenuClickEvent e,MenuClickSourceType menuClickSourceType)
        {
            // Only the id and a copy of the custom parameter dictionary are passed on. A null
            // dictionary stays null, and the plugin cannot alter the detail item's own dictionary
            // through this object.
            ConsoleMenuItem menuItem = new ConsoleMenuItem()
            {
                Id = detailMenuItem.FuncDetailId,
                CustomerParameters = detailMenuItem.CustomParamDicts == null ? null : detailMenuItem.CustomParamDicts.ToDictionary(c=>c.Key,c=>c.Value)
            };
            switch (menuClickSourceType)
            {
                case MenuClickSourceType.Search:
                    _menuPlugin.BeforeSearch_Click(menuItem, e);
                    break;
                case MenuClickSourceType.CommonFunc:
                    _menuPlugin.BeforeCommonFunc_Click(menuItem, e);
                    break;
                case MenuClickSourceType.CommonFuncGroup:
                    _menuPlugin.BeforeCommonFuncGroup_Click(menuItem, e);
                    break;
                case MenuClickSourceType.MainSystemMenu:
                    _menuPlugin.BeforeMainSystemMenu_Click(menuItem, e);
                    break;
                // Any other source type calls no plugin hook, so the event object is left
                // untouched.
                default:
                    break;
            }
        }
    }
}
