/*
 * Creates validation plug-ins for an organization change from a list of names, gives each one the
 * org list and the context, then runs their OnValidate hooks. InitProxy must run before
 * FireOnValidate; until then the plug-in list is null.
 */
using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using System.Collections.Generic;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
	/// <summary>
	/// 变更组织插件代理
	/// </summary>
	public class ChangeOrgPlugInProxy
	{
		List<AbstractChangeOrgPlugIn> _plugIns;

		public ChangeOrgPlugInProxy()
		{
		}

		public void InitProxy(List<long> orgList, List<string> plugIns, Context context)
		{
			this._plugIns = PlugInUtil<AbstractChangeOrgPlugIn>.CreatePlugIns(plugIns);
			foreach (AbstractChangeOrgPlugIn plugIn in this._plugIns)
			{
				// The same list object goes to every plug-in as both OrgList and Orgs, so a change
				// made through one reference is seen through all of them.
				plugIn.OrgList = orgList;
				plugIn.Orgs = orgList;
				plugIn.Context = context;
			}
		}

		/// <summary>
		/// 引发校验前的插件
		/// </summary>
		/// <param name="e"></param>
		public void FireOnValidate(OnCheckArgs e, BeforeValidationDelegate bValidateDelegate, AfterValidationDelegate aValidateDelegate)
		{
			// The before-delegate receives 20.0 in total. With no plug-ins it gets all of it in
			// one call; otherwise each plug-in gets 20.0/count, so 4 plug-ins get 5.0 each.
			double count = this._plugIns.Count;
			if (count == 0)
			{
				bValidateDelegate.Invoke(20.0, string.Empty);
			}
			foreach (AbstractChangeOrgPlugIn plugIn in _plugIns)
			{
				string currTip = string.Format("{0},{1}", plugIn.ToString(), plugIn.GetType().Module.Name.Replace(".dll", ""));
				bValidateDelegate.Invoke(20.0 / count, currTip);
				// A fresh args object per plug-in lets aValidateDelegate report only that
				// plug-in's results, while e gathers the results of all of them.
				OnCheckArgs args = new OnCheckArgs();
				plugIn.OnValidate(args);
				e.ChangeOrgResult.AddRange(args.ChangeOrgResult);
				aValidateDelegate.Invoke(args.ChangeOrgResult, currTip);
			}
		}

	}
}
