namespace Kingdee.BOS.WinForm.Ctrl
{

    /// <summary>
    /// Values are ordinals. Inserting a member shifts every later value, including those used by
    /// Enu_BarStyle.
    /// </summary>
    public enum Enu_BarItemStyle
    {

        BarButtonItem,

        BarSubItem,

        BarCheckItem,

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
    }
}
