/*
 * Lists the styles a bar item or bar container can take, numbered from 0 in declaration order.
 */
namespace Kingdee.BOS.WinForm.Ctrl
{

    public enum Enu_BarItemStyle
    {

        BarButtonItem,

        BarSubItem,

        BarCheckItem,

        /// <summary>
        /// Enu_BarStyle copies ToolBar, PopupMenu, MainMenu and StatusBar, so inserting members
        /// above them shifts its values too.
        /// </summary>
        ToolBar,

        PopupMenu,

        MainMenu,

        StatusBar,

        MDIChildSubItem,

        BarTextBoxItem,

        BarComboxItem,

        BarDropDownButtonItem,

        BarSubDropDownButtonItem,

        Separator,

        BarSplitButton,

        // 未定风格的容器项（第一次挂入子项时转为 BarSubItem）；取 -1，不改变其余成员的序号
        Unknown = -1,
    }
}
