/*
 * Serializable settings object holding one enabled flag, false by default.
 */
using System;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
	[Serializable]
	public class BaseDataApplyListSetting
	{
		public bool IsEnabled { get; set; }
	}
}
