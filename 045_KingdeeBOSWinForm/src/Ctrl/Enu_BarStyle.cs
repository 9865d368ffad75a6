/*
 * Picks four whole-bar styles from Enu_BarItemStyle with the same numbers, so casting between the
 * two enums keeps them.
 */
namespace Kingdee.BOS.WinForm.Ctrl
{

    public enum Enu_BarStyle
    {

        MainMenu = Enu_BarItemStyle.MainMenu,

        ToolBar = Enu_BarItemStyle.ToolBar,

        StatusBar = Enu_BarItemStyle.StatusBar,

        PopupMenu = Enu_BarItemStyle.PopupMenu
    }
}
