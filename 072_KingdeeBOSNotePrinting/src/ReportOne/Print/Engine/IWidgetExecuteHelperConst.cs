/*
 * Holds the two integer codes that tell a pre-run script from a post-run script.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
	public class IWidgetExecuteHelperConst
	{
		private IWidgetExecuteHelperConst() { }

		public static int ScriptType_Pre = 1;
		public static int ScriptType_Post = 2;
	}
}
