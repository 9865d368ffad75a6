using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.BarElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体插件Form注入接口
	/// </summary>
	/// <remarks>
	/// <para class="a">在Form层注入插件的方法</para>
	/// </remarks>
	public interface IDynamicWebFormBuilderPlugIn
	{
		/// <summary>
		/// Create Control by codes.
		/// </summary>
		/// <param name="e"></param>
		void CreateControl(CreateControlEventArgs e);

		/// <summary>
		/// Create Main Menu
		/// </summary>
		/// <param name="bar"></param>
		void CreateMainMenu(BarDataManager bar);

		/// <summary>
		/// Layout Info Initialize event.
		/// </summary>
		/// <param name="e"></param>
		void OnInitializeLayoutInfo(OnInitializeLayoutInfoEventArgs e);

		/// <summary>
		/// 在创建表单控件之前
		/// </summary>
		/// <param name="e"></param>
		void BeforeCreateControls(BeforeCreateControlsEventArgs e);


		/// <summary>
		/// 在创建表单控件之后
		/// </summary>
		/// <param name="e"></param>
		void AfterCreateControls(AfterCreateControlsEventArgs e);

		/// <summary>
		/// 在创建菜单之后
		/// </summary>
		/// <param name="e"></param>
		void AfterCreateMainMenu(CreateControlEventArgs e);
	}
}
