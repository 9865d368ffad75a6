/*
 * Declares tree-menu load hooks, one before and two after, each given the node and a load event
 * argument.
 */
namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台,目录菜单载入之后
    /// </summary>
    public interface IConsoleTreeMenuLoadPlugin
    {
        void BeforeTreeMenuLoad(MenuItemTreeNode menuItemNode, ConsoleMenuLoadEvent e);

        void AfterTreeMenuLoad(MenuItemTreeNode menuItemNode, ConsoleMenuLoadEvent e);

        void AfterDetailMenu_Load(MenuItemTreeNode menuItemNode, ConsoleMenuLoadEvent e);
    }
}
