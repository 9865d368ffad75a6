using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 移动端列表界面控件插件
    /// </summary>
    public interface IMobileListViewPlugin : IDynamicFormViewPlugIn
    {
        /// <summary>
        /// 列表初始化事件
        /// </summary>
        /// <param name="e"></param>
        void ListInitialize(ListInitializeEventArgs e);

        /// <summary>
        /// 移动端列表格式化事件
        /// </summary>
        /// <param name="Args"></param>
        void CellFormat(CellEventArgs Args);

        /// <summary>
        /// 移动端列表菜单事件
        /// </summary>
        /// <param name="Args"></param>
        void BeforeButtonClick(MenuArgs Args);

        /// <summary>
        /// 移动端列表菜单事件
        /// </summary>
        /// <param name="Args"></param>
        void AfterButtonClick(MenuArgs Args);

        /// <summary>
        /// 移动端列表双击事件
        /// </summary>
        /// <param name="e"></param>
        void ListRowDoubleClick(ListRowDoubleClickArgs e);

        /// <summary>
        /// 移动端单据加载完成后
        /// </summary>
        void AfterGetData();

        /// <summary>
        /// 修改列表值时触发
        /// </summary>
        /// <param name="args"></param>
        void FormatCellValue(FormatCellValueArgs args);

        /// <summary>
        /// 列表点击超链接
        /// </summary>
        /// <param name="e"></param>
        void EntryHyperlinkButtonClick(HyperlinkButtonClickArgs e);

        /// <summary>
        /// 创建列表动态列
        /// </summary>
        /// <param name="e"></param>
        void ListCreateColumns(ListCreateColumnsEventArgs e);
    }
}
