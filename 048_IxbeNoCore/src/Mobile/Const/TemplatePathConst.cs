/*
 * Maps each front-end mobile component to the relative path of its HTML template under
 * ../mobile/template/JdyComponent, and keeps library dependencies such as the day.js bundle and
 * the cvp library in its lib subfolder. Most template stems match the component prefix of an
 * action name in JSActionConst, so jdy.toast.html pairs with jdy.toast.show, while the loading
 * template has no matching action constant.
 */
using Kingdee.BOS;

namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// All members are compile-time constants, so code that references them gets the path copied in
    /// at build time. The paths begin with ../, so they resolve against the location of the page
    /// that loads them, not against the site root.
    /// </summary>
    public class TemplatePathConst
    {
        /// <summary>
        /// 轻提示
        /// </summary>
        public const string Jdy_Toast_html = "../mobile/template/JdyComponent/jdy.toast.html";

        /// <summary>
        /// 底部状态栏
        /// </summary>
        public const string Jdy_NavBar_html = "../mobile/template/JdyComponent/jdy.navbar.html";

        /// <summary>
        /// 日历
        /// </summary>
        public const string Jdy_Calendar_html = "../mobile/template/JdyComponent/jdy.calendar.html";

        /// <summary>
        /// 加载框
        /// </summary>
        public const string Jdy_Loading_html = "../mobile/template/JdyComponent/jdy.loading.html";

        /// <summary>
        /// 过滤标签视图
        /// </summary>
        public const string Jdy_Label_html = "../mobile/template/JdyComponent/jdy.label.html";

        /// <summary>
        /// 筛选视图
        /// </summary>
        public const string Jdy_Screening_html = "../mobile/template/JdyComponent/jdy.screening.html";

        /// <summary>
        /// 日历JS依赖
        /// </summary>
        public const string Jdy_Dayjs_html = "../mobile/template/JdyComponent/lib/dayjs.min.html";

        /// <summary>
        /// 工具类
        /// </summary>
        public const string Jdy_Util_html = "../mobile/template/JdyComponent/jdy.util.html";

        /// <summary>
        /// 列表视图
        /// </summary>
        public const string Jdy_ScrollView_html = "../mobile/template/JdyComponent/jdy.scrollView.html";

        /// <summary>
        /// 单据分录视图
        /// </summary>
        public const string Jdy_EntryView_html = "../mobile/template/JdyComponent/jdy.entryView.html";

        /// <summary>
        /// Cell视图
        /// </summary>
        public const string Jdy_CellList_html = "../mobile/template/JdyComponent/jdy.cellList.html";

        /// <summary>
        /// 地图视图
        /// </summary>
        public const string Jdy_Area_html = "../mobile/template/JdyComponent/jdy.area.html";

        /// <summary>
        /// 参图库模板
        /// </summary>
        public const string Jdy_Cvp_html = "../mobile/template/JdyComponent/lib/jdy.lib.cvp.html";
        /// <summary>
        /// 汇总表格模板
        /// </summary>
        public const string Jdy_Summary_TableTable_html = "../mobile/template/JdyComponent/jdy.summaryTable.html";
    }
}
