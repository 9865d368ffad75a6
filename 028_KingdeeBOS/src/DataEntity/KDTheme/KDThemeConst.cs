namespace Kingdee.BOS.DataEntity.KDTheme
{
    /// <summary>
    /// 皮肤配置项标识常量
    /// </summary>
    public class KDThemeConst
    {
        #region 分类定义

        /// <summary>
        /// 积木台相关区域
        /// </summary>
        public const string Categroy_MainConsle = "MainConsle";
        /// <summary>
        /// 界面工具条
        /// </summary>
        public const string Categroy_MainToolBar = "MainToolBar";
        /// <summary>
        /// "BillList" is also the value of Categroy_Table, so the two constants always compare
        /// equal, just as Categroy_OperationBar equals Categroy_MainToolBar. Const values are
        /// copied into the assemblies that reference them, so changing one takes effect there only
        /// after they are recompiled.
        /// </summary>
        public const string Categroy_BillList = "BillList";
        /// <summary>
        /// Category for normal forms. No other constant in this class shares this value.
        /// </summary>
        public const string Categroy_NormalForm = "NormalForm";
        /// <summary>
        /// 样式全局唯一标识 
        /// </summary>
        public const string Categroy_WholeSys = "WholeSys";

        /// <summary>
        /// 导航条
        /// </summary>
        public const string Categroy_MainNavigationBar = "NavigationBar";

        /// <summary>
        /// 列表工具条/菜单
        /// </summary>
        public const string Categroy_OperationBar = "MainToolBar";
        /// <summary>
        /// 标签
        /// </summary>
        public const string Categroy_MainTabControl = "MainTabControl";
        /// <summary>
        /// 表格
        /// </summary>
        public const string Categroy_Table = "BillList";
        /// <summary>
        /// 控件
        /// </summary>
        public const string Categroy_Control = "Control";
        /// <summary>
        /// 页签
        /// </summary>
        public const string Categroy_TabControl = "TabControl";
        #endregion

        #region 「导航条」配置项

        /// <summary>
        /// 导航条背景色 
        /// </summary>
        public const string ThemeTargetKey_NavigationBack = "NavigationBack";
        /// <summary>
        /// 导航条字体色 
        /// </summary>
        public const string ThemeTargetKey_NavigationFont = "NavigationFont";
        /// <summary>
        /// 主标签默认字体色
        /// </summary>
        public const string ThemeTargetKey_MainTabFontNormal = "MainTabFontNormal";
        /// <summary>
        /// 主标签选中字体色 
        /// </summary>
        public const string ThemeTargetKey_MainTabFontSelect = "MainTabFontSelect";
        /// <summary>
        /// 主标签标题区背景色 
        /// </summary>
        public const string ThemeTargetKey_MainTabHeaderBack = "MainTabHeaderBack";
        /// <summary>
        /// 主标签页签区背景色 
        /// </summary>
        public const string ThemeTargetKey_MainTabPageBack = "MainTabPageBack";

        /// <summary>
        /// 主菜单字体默认色
        /// </summary>
        public const string ThemeTargetKey_MenuFontNormal = "MenuFontNormal";
        /// <summary>
        /// 主菜单悬停字体色
        /// </summary>
        public const string ThemeTargetKey_MenuFontHover = "MenuFontHover";
        /// <summary>
        /// 主菜单项悬停背景色
        /// </summary>
        public const string ThemeTargetKey_MenuItemBackHover = "MenuItemBackHover";
        /// <summary>
        /// 主菜单背景色
        /// </summary>
        public const string ThemeTargetKey_MenuBack = "MenuBack";
        #endregion

        #region 「列表界面」配置项

        /// <summary>
        /// 列表界面表头字体 
        /// </summary>
        public const string ThemeTargetKey_HeadFont = "HeadFont";
        /// <summary>
        /// 列表界面列头背景色
        /// </summary>
        public const string ThemeTargetKey_HeadBack = "HeadBack";
        /// <summary>
        /// 列表界面列头分割线
        /// </summary>
        public const string ThemeTargetKey_HeadSplitLine = "HeadSplitLine";
        /// <summary>
        /// 列表界面表格背景色
        /// </summary>
        public const string ThemeTargetKey_TableBack = "TableBack";
        /// <summary>
        /// 列表界面表格行、列分割线
        /// </summary>
        public const string ThemeTargetKey_TableSplitLine = "TableSplitLine";
        /// <summary>
        /// 列表界面表格选中的单元格边框颜色
        /// </summary>
        public const string ThemeTargetKey_TableCellSelectedBorder = "TableCellSelectedBorder";
        /// <summary>
        /// 列表界面表格选中高亮行背景方式
        /// </summary>
        public const string ThemeTargetKey_TableRowSelectedBack = "TableRowSelectedBack";

        #endregion

        #region 通用单据表体/表头
        #region 通用单据表头

        /// <summary>
        /// 单据表头标签颜色
        /// </summary>
        public const string ThemeTargetKey_BillHeadLable = "BillHeadLable";
        /// <summary>
        /// 单据禁用背景 - 表头字段背景色
        /// </summary>
        public const string ThemeTargetKey_BillHeadDisabledBack = "BillHeadDisabledBack";
        #endregion

        #region 通用单据表体

        /// <summary>
        /// 单据表体单元格边线颜色
        /// </summary>
        public const string ThemeTargetKey_TableCellDisabledBorder = "TableCellDisabledBorder";

        #endregion
        #region 独立控件

        /// <summary>
        /// 链接控件字体色
        /// </summary>
        public const string ThemeTargetKey_LinkControlFont = "LinkControlFont";
        /// <summary>
        /// 按钮控件背景色
        /// </summary>
        public const string ThemeTargetKey_ButtonControlBack = "ButtonControlBack";
        /// <summary>
        /// 按钮控件字体色
        /// </summary>
        public const string ThemeTargetKey_ButtonControlFont = "ButtonControlFont";
        /// <summary>
        /// 标签控件背景色
        /// </summary>
        public const string ThemeTargetKey_TabControlBack = "TabControlBack";
        /// <summary>
        /// 标签控件标题区背景色
        /// </summary>
        public const string ThemeTargetKey_TabControlHeaderBack = "TabControlHeaderBack";
        /// <summary>
        /// 标签项默认字体色
        /// </summary>
        public const string ThemeTargetKey_TabItemNormalFore = "TabItemNormalFore";
        /// <summary>
        /// 标签项被选中字体色
        /// </summary>
        public const string ThemeTargetKey_TabItemSelectFore = "TabItemSelectFore";
        /// <summary>
        /// 标签项悬停字体色
        /// </summary>
        public const string ThemeTargetKey_TabItemHoverFore = "TabItemHoverFore";
        /// <summary>
        /// 标签项默认背景色
        /// </summary>
        public const string ThemeTargetKey_TabItemNormalBack = "TabItemNormalBack";
        /// <summary>
        /// 标签项悬停背景色
        /// </summary>
        public const string ThemeTargetKey_TabItemHoverBack = "TabItemHoverBack";
        /// <summary>
        /// 标签项选中背景色
        /// </summary>
        public const string ThemeTargetKey_TabItemSelectBack = "TabItemSelectBack";
        #endregion
        #endregion

        #region 积木台相关
        /// <summary>
        /// 积木台卡片背景色
        /// </summary>
        public const string ThemeTargetKey_MainConsleCardBack = "MainConsleCardBack";
        #endregion
    }
}
