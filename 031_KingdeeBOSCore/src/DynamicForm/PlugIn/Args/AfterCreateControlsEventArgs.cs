/*
 * Hands handlers the ExtUIBuilder that was passed in, once controls have been created.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class AfterCreateControlsEventArgs
	{
		public ExtUIBuilder UiBuilder
		{
			get;
			private set;
		}

		public AfterCreateControlsEventArgs(ExtUIBuilder uiBuilder)
		{
			this.UiBuilder = uiBuilder;
		}
	}
}
