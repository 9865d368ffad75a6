using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Core.List.PlugIn
{
    /// <summary>
    /// 列表插件
    /// </summary>
    public interface IListViewPlugIn
    {
        /// <summary>
        /// 列表初始化事件
        /// </summary>
        void ListInitialize(ListInitializeEventArgs e);

        /// <summary>
        /// 显示前事件
        /// </summary>
        void CellFormat(CellEventArgs Args);

        /// <summary>
        /// 双击前事件
        /// </summary>
        void CellDbClick(CellEventArgs Args);

        /// <summary>
        /// 列表菜单被调用前事件
        /// </summary>
        void BeforeButtonClick(MenuArgs Args);

        /// <summary>
        /// 列表菜单被调用后事件
        /// </summary>
        void AfterButtonClick(MenuArgs Args);

        /// <summary>
        /// 列表行双击事件
        /// </summary>
        void ListRowDoubleClick(ListRowDoubleClickArgs e);

        /// <summary>
        /// 当列表的数据已经被获取但并未展示给用户时，允许插件修改列表中显示的数据
        /// </summary>
        void AfterGetData();

        /// <summary>
        /// 当指定格式的列表格数据将被显示之前，修改
        /// </summary>
        /// <param name="args">单据格式化事件参数</param>
        void FormatCellValue(FormatCellValueArgs args);

        /// <summary>
        /// 当单据需要将指定行显示为特定格式时
        /// </summary>
        /// <param name="args">单据格式化条件时间参数</param>
        void OnFormatRowConditions(ListFormatConditionArgs args);

        /// <summary>
        /// 转换生成功能将要打开目标单据列表时
        /// </summary>
        /// <param name="e">参数</param>
        void OnShowConvertOpForm(ShowConvertOpFormEventArgs e);

        /// <summary>
        /// 单据关联查询结果显示之前
        /// </summary>
        /// <param name="e">单据关联查询之前的参数</param>
        void OnShowTrackResult(ShowTrackResultEventArgs e);

        /// <summary>
        /// 转换生成获取转换规则的过程中
        /// </summary>
        /// <param name="e">获取转换规则的参数</param>
        void OnGetConvertRule(GetConvertRuleEventArgs e);

        /// <summary>
        /// 列表单据体超链接被点击的时候
        /// </summary>
        /// <param name="e">超链接点击参数</param>
        void EntryHyperlinkButtonClick(HyperlinkButtonClickArgs e);

        /// <summary>
        /// 创建列表的所有列时触发
        /// 为了让插件分析出自定义列表中有哪些列
        /// 这个方法可以在列表正式创建所有列之前使用，与PreOpenForm不同，那时列表列还没创建出来
        /// 由于列表组件目前不支持添加列后立即显示，故建议插件在该事件中分析并保存自定义列表包含的列信息，之后在PreOpenForm中执行加列操作
        /// </summary>
        void ListCreateColumns(ListCreateColumnsEventArgs e);

        /// <summary>
        /// 目标单据发生变更时的事件
        /// </summary>
        void OnTargetBillChanged(TargetBillChangedEventArgs e);

        /// <summary>
        /// 当前方案发生变更之前调用的方法
        /// </summary>
        void BeforeFilterSchemeChanged(BeforeFilterSchemeChangedArgs e);
    }
}
