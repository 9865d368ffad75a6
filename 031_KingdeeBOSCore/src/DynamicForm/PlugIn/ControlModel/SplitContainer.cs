/*
 * Controls the two panes of a split container on the client: the first and second panels map to
 * the client methods hideLeftPanel and hideRightPanel, while the split button is a plain property.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class SplitContainer : Control
	{
		public void HideFirstPanel(bool hide)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "hideLeftPanel", new object[]
			{
				hide
			});
		}
		public void HideSecondPanel(bool hide)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "hideRightPanel", new object[]
			{
				hide
			});
		}
		public void SetSplitButtonVisible(bool visible)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "SplitButtonVisible", visible);
		}
	}
}
