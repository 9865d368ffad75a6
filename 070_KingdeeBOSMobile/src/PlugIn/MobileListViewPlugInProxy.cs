/*
 * View plug-in proxy for mobile lists. It suppresses the after-operation event for the view
 * operation and adds fire methods for app button clicks, page activation, entity refresh and
 * entity page changes. Each fire method loops over PlugIns in order and calls only the plug-ins
 * that are AbstractMobileListPlugin instances, skipping the rest.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.PlugIn
{
	public class MobileListViewPlugInProxy : ListViewPlugInProxy
	{
		#region 触发插件的事件
		public override void FireAfterDoOperation(AfterDoOperationEventArgs e)
		{
			// The match ignores case, so "view" and "VIEW" both skip the after-operation event,
			// while the before-operation event still fires for them.
			if (CheckISViewOperation(e.Operation.Id))
			{
				// 【查看】操作不触发操作后的插件事件
				return;
			}
			base.FireAfterDoOperation(e);

		}

		/// <summary>
		/// Only delegates to the base; the view operation is not filtered on this side.
		/// </summary>
		public override void FireBeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.FireBeforeDoOperation(e);
		}
		/// <summary>
		/// 检验是否是【查看】操作
		/// </summary>
		/// <param name="opName"></param>
		/// <returns></returns>
		private bool CheckISViewOperation(string opName)
		{
			return opName.Equals("VIEW", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// APP按钮事件
		/// </summary>
		public void FireAppButtonClick(AppButtonClickEventArgs e)
		{
			// The loop checks for AbstractMobileListPlugin but casts to AbstractMobilePlugin, so
			// it relies on every list plug-in also being an AbstractMobilePlugin.
			for (int i = 0; i < PlugIns.Count; i++)
			{
				if (PlugIns[i] is AbstractMobileListPlugin)
				{
					AbstractMobilePlugin plugin = (AbstractMobilePlugin)PlugIns[i];
					plugin.AppButtonClick(e);
				}
			}
		}

		/// <summary>
		/// Same filter and order as the app button loop; this and the two methods below call the
		/// list plug-in type directly.
		/// </summary>
		public void FireMobilePageActive(MobilePageActiveEventArgs e)
		{
			for (int i = 0; i < PlugIns.Count; i++)
			{
				if (PlugIns[i] is AbstractMobileListPlugin)
				{
					AbstractMobileListPlugin plugin = (AbstractMobileListPlugin)PlugIns[i];
					plugin.OnMobilePageActive(e);
				}
			}
		}
		public void FireEntityRefresh(EntityRefreshEventArgs e)
		{
			for (int i = 0; i < PlugIns.Count; i++)
			{
				if (PlugIns[i] is AbstractMobileListPlugin)
				{
					AbstractMobileListPlugin plugin = (AbstractMobileListPlugin)PlugIns[i];
					plugin.OnEntityRefresh(e);
				}
			}
		}
		public void FireEntityPageChange(PageChangeEventArgs e)
		{
			for (int i = 0; i < PlugIns.Count; i++)
			{
				if (PlugIns[i] is AbstractMobileListPlugin)
				{
					AbstractMobileListPlugin plugin = (AbstractMobileListPlugin)PlugIns[i];
					plugin.OnEntityPageChange(e);
				}
			}
		}
		#endregion 触发插件的事件
	}
}
