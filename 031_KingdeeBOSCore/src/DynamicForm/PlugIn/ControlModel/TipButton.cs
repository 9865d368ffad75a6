/*
 * Updates a tip button on the client by queuing SetCaption and SetContent calls on the control.
 * The caption goes as one string, and the content goes as the list object that was passed in.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using System.Text;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class TipButton : Control
	{
		public void SetCaption(string caption)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "SetCaption", new object[]
			{
				caption
			});
		}
		public void SetContent(List<string> list)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string arg in list)
			{
				stringBuilder.AppendFormat("{0},", arg);
			}
			this.FormState.InvokeControlMethod(this.ControlAppearance, "SetContent", new object[]
			{
				list
			});
		}
	}
}
