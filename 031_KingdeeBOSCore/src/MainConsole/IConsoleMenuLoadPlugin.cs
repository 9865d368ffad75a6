/*
 * Declares one hook taking the context and a menu node after it loads.
 */
namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台,菜单子节点载入之后
    /// </summary>
    public interface IConsoleMenuLoadPlugin
    {
        void AfterMenuItemNode_Load(Context ctx, MenuItemNode menuItemNode);
    }
}
