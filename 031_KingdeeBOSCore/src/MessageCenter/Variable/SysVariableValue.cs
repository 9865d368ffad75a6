/*
 * Pairs a system variable key with its value as a string.
 */
namespace Kingdee.BOS.Core.MessageCenter.Variable
{
	public class SysVariableValue
	{
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
