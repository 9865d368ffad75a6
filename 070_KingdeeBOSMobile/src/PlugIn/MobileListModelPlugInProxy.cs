/*
 * Model plug-in proxy for mobile lists that forwards filter preparation only to plug-ins
 * implementing IMobileListModelPlugin, in plug-in order.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
	public class MobileListModelPlugInProxy : DynamicFormModelPlugInProxy
	{
		IEnumerable<IMobileListModelPlugin> _listModelPlugIns;
		public IEnumerable<IMobileListModelPlugin> ListModelPlugIns
		{
			get
			{
				// The filtered array is built once on first read and cached, so plug-ins added to
				// PlugIns afterwards are not included.
				if (this._listModelPlugIns == null)
				{
					//只将实现IMobileListModelPlugin的插件挑出来
					_listModelPlugIns = this.PlugIns.Where(p => p is IMobileListModelPlugin).Select(p => (IMobileListModelPlugin)p).ToArray();
				}

				return this._listModelPlugIns;
			}
		}

		#region 触发插件的事件
		public void FirePrepareFilterParameter(FilterArgs e)
		{
			// Called in PlugIns order with the same arguments; with no matching plug-in nothing
			// happens.
			foreach (IMobileListModelPlugin plugin in this.ListModelPlugIns)
			{
				plugin.PrepareFilterParameter(e);
			}
		}
		#endregion 触发插件的事件
	}
}
