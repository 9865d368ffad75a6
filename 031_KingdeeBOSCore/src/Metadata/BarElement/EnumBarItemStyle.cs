using System;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    /// <summary>
    /// 工具条样式
    /// </summary>
    [Flags]
    public enum EnumBarItemStyle
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 按钮
        /// </summary>
        BarButtonItem,
        /// <summary>
        /// 子菜单
        /// </summary>
        BarSubItem,
        /// <summary>
        /// 可选择按钮
        /// </summary>
        BarCheckItem,
        /// <summary>
        /// 下拉选择框 
        /// </summary>
        BarComboxItem,
        /// <summary>
        /// 带下拉菜单的按钮
        /// </summary>
        BarDropDownButtonItem,
        /// <summary>
        /// 带下拉二级菜单的按钮
        /// </summary>
        BarSubDropDownButtonItem,
        /// <summary>
        /// 文本输入框
        /// </summary>
        BarTextFieldItem,
        /// <summary>
        /// 主菜单
        /// </summary>
        MainMenu,
        /// <summary>
        /// MDI子菜单
        /// </summary>
        MDIChildSubMenu,
        /// <summary>
        /// 右键菜单
        /// </summary>
        PopupMenu = 11,
        /// <summary>
        /// 状态栏
        /// </summary>
        StatusBar = 12,
        /// <summary>
        /// 分隔符
        /// </summary>
        Seperator = 13,
        /// <summary>
        /// 工具栏
        /// </summary>
        ToolBar = 14,
        /// <summary>
        /// 子菜单分类
        /// </summary>
        BarSubCategory = 15,
        /// <summary>
        /// 分割式按钮
        /// </summary>
        BarSplitButton = 16
    }
}
