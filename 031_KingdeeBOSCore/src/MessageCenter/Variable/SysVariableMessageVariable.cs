/*
 * A message variable that reports MessageVariableType.SysVariable and adds an EntityKey string;
 * its key goes straight to the base constructor.
 */
using System;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
	[Serializable]
	public class SysVariableMessageVariable : MessageVariable
	{
		public override MessageVariableType MessageVariableType => MessageVariableType.SysVariable;

		public string EntityKey { get; set; }

		public SysVariableMessageVariable(string key)
			: base(key)
		{
		}
	}
}
