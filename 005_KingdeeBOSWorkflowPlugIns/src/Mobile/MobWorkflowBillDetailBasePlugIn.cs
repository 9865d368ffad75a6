/*
 * Base detail-page plug-in for mobile workflow bills. The provider it creates is flagged for tab
 * menu initialization, tab menus are loaded into the FTABMENUFIELD control, and the bill status
 * stamp is loaded with all three arguments null.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	/// <summary>
	/// 移动工作流单据详情基础插件
	/// </summary>
	[Description("移动工作流单据详情基础插件")]
	public class MobWorkflowBillDetailBasePlugIn : BillDetailBasePlugIn
	{
		/// <summary>
		/// 创建单据详情Provider
		/// </summary>
		/// <returns></returns>
		protected override MobWorkflowBillDetailProvider CreateBillDetailProvider()
		{
			MobWorkflowBillDetailProvider provider = base.CreateBillDetailProvider();
			// Derived plug-ins can change this flag later. XWFPassRoundDetail clears it in
			// InitBillDetailData before base initialization runs.
			provider.IsInitTabMenuList = true;
			return provider;
		}

		/// <summary>
		/// Tab菜单页面内加载
		/// </summary>
		protected override void LoadTabMenuInPage()
		{
			this.BillDetailProvider.LoadTabMenuInPage("FTABMENUFIELD");
		}

		/// <summary>
		/// 单据状态流转在页面内加载
		/// </summary>
		protected override void LoadBillStatusStmapInPage()
		{
			this.BillDetailProvider.LoadBillStatusStmapInPage(null, null, null);
		}
	}
}
