/*
 * Carries the selected scheme's entity, taken from the list item's Tag, to OnSchemeSelected
 * handlers.
 */
using System;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.WinForm.CommonFilter
{
	/// <summary>
	/// 查询方案选择事件
	/// </summary>
	public class SchemeSelectedEventArgs : EventArgs
	{
		public SchemeEntity Scheme { get; set; }

		public SchemeSelectedEventArgs( SchemeEntity scheme )
		{
			this.Scheme = scheme;
		}
	}
}
