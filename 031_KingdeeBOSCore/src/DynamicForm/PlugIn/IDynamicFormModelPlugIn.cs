using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体插件注入接口
	/// </summary>
	/// <remarks>
	/// <para class="a">在Model层注入插件的方法</para>
	/// </remarks>
	public interface IDynamicFormModelPlugIn
	{
		/// <summary>
		/// 创建新单据
		/// </summary>
		void CreateNewData(BizDataEventArgs e);

		/// <summary>
		/// 创建新单据后
		/// </summary>
		/// <param name="e"></param>
		void AfterCreateNewData(EventArgs e);

		/// <summary>
		/// 批量填充前
		/// </summary>
		/// <param name="e"></param>
		void BeforeEntryBatchFill(BeforeBatchFillEventArgs e);

		/// <summary>
		/// 批量填充后
		/// </summary>
		/// <param name="e"></param>
		void AfterEntryBatchFill(AfterBatchFillEventArgs e);

		/// <summary>
		/// 绑定字段 PropertyObject 事件
		/// </summary>
		/// <param name="e"></param>
		void BeforeControlDataBinder(BeforeControlDataBinder e);

		/// <summary>
		/// 绑定数据到新行前
		/// </summary>
		/// <param name="e"></param>
		void BeforeEntryRowDataBinder(BeforeEntryRowDataBinderArgs e);

		/// <summary>
		/// 将要创建新分录
		/// </summary>
		/// <param name="e"></param>
		void BeforeCreateNewEntryRow(BeforeCreateNewEntryEventArgs e);
		/// <summary>
		/// 创建新分录后
		/// </summary>
		/// <param name="e"></param>
		void AfterCreateNewEntryRow(CreateNewEntryEventArgs e);

		/// <summary>
		/// 删除分录行前
		/// </summary>
		/// <param name="e"></param>
		void BeforeDeleteRow(BeforeDeleteRowEventArgs e);

		/// <summary>
		/// 删除分录行后
		/// </summary>
		/// <param name="e"></param>
		void AfterDeleteRow(AfterDeleteRowEventArgs e);

		/// <summary>
		/// 更新值之前
		/// </summary>
		/// <param name="e"></param>
		void BeforeUpdateValue(BeforeUpdateValueEventArgs e);

		/// <summary>
		/// 更新相关字段的动态窗体模型数据源
		/// </summary>
		/// <param name="e"></param>
		void DataChanged(DataChangedEventArgs e);

		/// <summary>
		/// 复制行后
		/// </summary>
		/// <param name="e"></param>
		void AfterCopyRow(AfterCopyRowEventArgs e);
        /// <summary>
        /// 将要删除分录前
        /// </summary>
        /// <param name="e"></param>
        void BeforeDeleteEntry(BeforeDeleteEntryEventArgs e);
        /// <summary>
        /// 删除分录后
        /// </summary>
        /// <param name="e"></param>
        void AfterDeleteEntry(AfterDeleteEntryEventArgs e);

        /// <summary>
        /// 填充节点集合
        /// </summary>
        /// <param name="treeNodeArgs">树节点参数</param>
        /// <returns>树节点集合</returns>
        List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs);

		/// <summary>
		/// 填充基础资料ITEMID前
		/// </summary>
		void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e);

		/// <summary>
		/// 从导入窗口点击导入按钮触发，页面的导入接口
		/// </summary>
		/// <param name="e"></param>
		void BeforeImportData(BeforeImportDataArgs e);

        /// <summary>
        /// 图表模型组织数据后触发
        /// </summary>
        /// <param name="e"></param>
        void UpdateChartData(UpdateChartDataArg e);

        /// <summary>
        /// 执行正式导入前触发
        /// </summary>
        /// <param name="e"></param>
        void BeforeSaveImportData(BeforeSaveImportDataArgs e);

        /// <summary>
        /// 导入后显示导入消息前触发
        /// </summary>
        /// <param name="e"></param>
        void BeforeShowImportResultMessage(BeforeShowImportResultMessageArgs e);

		/// <summary>
		/// 从列表界面导出时触发，导出之前可带入自己的导出视图，确定要导出哪些字段
		/// 自己可以按需要导出
		/// </summary>
		/// <param name="e"></param>
		void BeforeExportData(BeforeExportDataArgs e);

		/// <summary>
		/// 从列表界面导出时触发，导出之前可带入自己的导出视图，确定要导出哪些字段
		/// 自己可以按需要导出
		/// </summary>
		/// <param name="e"></param>
		void BeforeExportDataNew(BeforeExportDataNewArgs e);

		/// <summary>
		/// 导出实体时触发
		/// </summary>
		/// <param name="e"></param>
		void BeforeEntityExport(BeforeEntityExportArgs e);


		/// <summary>
		/// 导入时触发，收集失败信息之前
		/// </summary>
		/// <param name="e"></param>
		void ImportDataCollectFailInfo(ImportDataBeforeCollectFailInfoArgs e);

		/// <summary>
		/// 导入时触发，绑定匹配字段之前
		/// </summary>
		/// <param name="e"></param>
		void ImportDataBeforeBindMatchFields(ImportDataBeforeBindMatchFieldsArgs e);

		/// <summary>
		/// 导出单据Excel文件标题前
		/// </summary>
		/// <param name="e"></param>
		void FireBeforeExportTitle(BeforeExportTitleArg e);

	}

}
