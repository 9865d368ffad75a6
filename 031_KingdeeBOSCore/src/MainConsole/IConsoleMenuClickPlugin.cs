/*
 * Declares hooks run before a main-console menu click, one per menu kind, each given the clicked
 * item and a click event argument.
 */
namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台,菜单点击之前
    /// </summary>
    public interface IConsoleMenuClickPlugin
    {
        void BeforeSearch_Click(ConsoleMenuItem menuItem, ConsoleMenuClickEvent e);

        void BeforeCommonFunc_Click(ConsoleMenuItem menuItem, ConsoleMenuClickEvent e);

        void BeforeMainSystemMenu_Click(ConsoleMenuItem menuItem, ConsoleMenuClickEvent e);

        void BeforeCommonFuncGroup_Click(ConsoleMenuItem menuItem, ConsoleMenuClickEvent e);
    }
}
