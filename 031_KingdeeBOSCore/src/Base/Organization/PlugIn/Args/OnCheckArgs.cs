/*
 * Collects the ChangeOrgResult entries that validation produces. The list is created with the
 * object and has no setter, so it is never null and callers add to it.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn.Args
{
	/// <summary>
	/// 校验结果参数
	/// </summary>
	public class OnCheckArgs : EventArgs
	{
		/// <summary>
		/// 校验返回内容
		/// </summary>
		public List<ChangeOrgResult> ChangeOrgResult
		{
			get
			{
				return _changeOrgResult;
			}
		}

		private List<ChangeOrgResult> _changeOrgResult = new List<ChangeOrgResult>();
	}
}
