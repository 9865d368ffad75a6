using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体插件打印注入接口
	/// </summary>
	/// <remarks>
	/// <para class="a">在打印时注入插件方法</para>
	/// </remarks>
	public interface INotePrintPlugIn
	{
		/// <summary>
		/// 执行打印前
		/// </summary>
		/// <param name="e"></param>
		void OnPrepareNotePrintData(PreparePrintDataEventArgs e);
		/// <summary>
		/// 构造打印数据前
		/// </summary>
		/// <param name="e"></param>
		void OnPrepareNotePrintQueryParam(PrepareNotePrintQueryParamEventArgs e);
		/// <summary>
		/// 查询动态列
		/// </summary>
		/// <param name="e"></param>
		void OnQueryDynamicColumns(QueryDynamicColumnsEventArgs e);
		/// <summary>
		/// 打印动作后
		/// </summary>
		/// <param name="e"></param>
		void OnAfterPrint(AfterPrintEventArgs e);
		/// <summary>
		/// 执行打印前
		/// </summary>
		/// <param name="e"></param>
		void OnPrepareDevPrintData(PreparePrintDevDataEventArgs e);
		/// <summary>
		/// 获取有效的套打模板
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
        List<EnumItem> GetValidNoteTemplates(ValidNoteTemplatesEventArgs e);

        /// <summary>
        /// 获取全部有效的套打模板
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        List<EnumItem> GetValidNoteTemplatesAll(ValidNoteTemplatesEventArgs e);

		/// <summary>
		/// 点击打印前
		/// </summary>
		/// <param name="e"></param>
		void OnBeforePrintValidate(BeforePrintValidateEventArgs e);
		/// <summary>
		/// 点击导出前
		/// </summary>
		/// <param name="e"></param>
		void BeforePrintExport(BeforePrintExportEventArgs e);
		/// <summary>
		/// 执行导出后
		/// </summary>
		/// <param name="e"></param>
		void OnAfterPrintExport(AfterPrintExportEventArgs e);

        /// <summary>
        /// Runs before the note print command executes, ahead of the printing hooks that follow.
        /// </summary>
        void BeforeNotePrintCommand(BeforeNotePrintEventArgs e);
      /// <summary>
      /// 直接打印前
      /// </summary>
      /// <param name="e"></param>
        void OnBeforePrintFromPreview(BeforePrintFromPreviewEventArgs e);
	}
}
