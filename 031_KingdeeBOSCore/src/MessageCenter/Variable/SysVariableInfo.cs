/*
 * Holds a system variable's key, its plain and localized names, and its value type.
 */
namespace Kingdee.BOS.Core.MessageCenter.Variable
{
	public class SysVariableInfo
	{
		public string Key { get; set; }

		public LocaleValue Name_L { get; set; }

		public string Name { get; set; }

		public string ValueType { get; set; }
	}
}
