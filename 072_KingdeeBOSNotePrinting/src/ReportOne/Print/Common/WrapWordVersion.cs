/*
 * Names word-wrap variants: Default is 0, Version1 1, Version2 2 and Microsoft 3.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
	public enum WrapWordVersion { Default = 0, Version1, Version2, Microsoft, }
}
