namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// JSAction的ActionName常量
    /// </summary>
    public class JSActionConst
    {
        /// <summary>
        /// 轻提示
        /// </summary>
        public const string Jdy_Toast = "jdy.toast.show";

        /// <summary>
        /// 改变底部导航条状态
        /// </summary>
        public const string Jdy_NavBar_Init = "jdy.navbar.init";

        /// <summary>
        /// 改变底部导航条角标
        /// </summary>
        public const string Jdy_NavBar_SetBadge = "jdy.navbar.setBadge";

        /// <summary>
        /// 改变底部导航条高亮状态
        /// </summary>
        public const string Jdy_NavBar_SetLight = "jdy.navbar.setLight";

        /// <summary>
        /// 打开过滤标签视图
        /// </summary>
        public const string Jdy_Label_Init = "jdy.label.init";

        /// <summary>
        /// 打开筛选视图
        /// </summary>
        public const string Jdy_Screening_Init = "jdy.screening.init";

        // 兼容老页面
        public const string Jdy_Screening_Open = "jdy.screening.open";

        // 打开日历器
        public const string Jdy_Calendar_Init = "jdy.calendar.init";

        // 兼容老页面
        public const string Jdy_Calendar_Open = "jdy.calendar.open";

        /// <summary>
        /// 调用原生方法
        /// </summary>
        public const string Jdy_Util_invokeMobileClientRequest = "jdy.util.invokeMobileClientRequest";

        /// <summary>
        /// 本地存储
        /// </summary>
        public const string Jdy_Util_Store = "jdy.util.store";

        /// <summary>
        /// 缓存
        /// </summary>
        public const string Jdy_Util_Session = "jdy.util.session";

        /// <summary>
        /// 展示经营分析列表信息
        /// </summary>
        public const string Jdy_ScrollView_Init = "jdy.scrollView.init";

        /// <summary>
        /// 追加列表页数据
        /// </summary>
        public const string Jdy_ScrollView_AppendList = "jdy.scrollView.appendList";

        /// <summary>
        /// 追加分页结束
        /// </summary>
        public const string Jdy_ScrollView_AppendFinished = "jdy.scrollView.appendFinished";

        /// <summary>
        /// 展示错误信息
        /// </summary>
        public const string Jdy_ScrollView_ShowError = "jdy.scrollView.showError";

        /// <summary>
        /// 展示分录块信息
        /// </summary>
        public const string Jdy_EntryView_Init = "jdy.entryView.init";

        /// <summary>
        /// 刷新一行数据
        /// </summary>
        public const string Jdy_EntryView_UpdateRow = "jdy.entryView.updateRow";

        /// <summary>
        /// 移除一行数据
        /// </summary>
        public const string Jdy_EntryView_DeleteRow = "jdy.entryView.deleteRow";

        /// <summary>
        /// 插入一行数据
        /// </summary>
        public const string Jdy_EntryView_AddRow = "jdy.entryView.addRow";

        /// <summary>
        /// 清除所有数据
        /// </summary>
        public const string Jdy_EntryView_Clear = "jdy.entryView.clear";

        /// <summary>
        /// 更新强调数据
        /// </summary>
        public const string Jdy_EntryView_UpdateEmphasis = "jdy.entryView.updateEmphasis";

        /// <summary>
        /// 移除数据
        /// </summary>
        public const string Jdy_EntryView_DeleteEmphasis = "jdy.entryView.deleteEmphasis";


        /// <summary>
        /// 展示Cell列表信息
        /// </summary>
        public const string Jdy_CellList_Init = "jdy.cellList.init";

        /// <summary>
        /// 展示地图定位信息
        /// </summary>
        public const string Jdy_Area_Init = "jdy.area.init";

        // 兼容老页面
        public const string Jdy_Area_Open = "jdy.area.open";

        /// <summary>
        /// 通知历史参图显示控制
        /// </summary>
        public const string Jdy_Lib_Cvp_UpdateControlState = "jdy.lib.cvp.updateControlStates";

        /// <summary>
        /// 汇总表格
        /// </summary>
        public const string Jdy_SummaryTable_Init = "jdy.summaryTable.init";
    }
}
