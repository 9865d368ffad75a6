/*
 * Controls a client progress bar. Start passes the interval to the control's Start method, and
 * SetFoldingStyle sets its IsFolding property.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class ProgressBar : Control
    {
        public void Start(int interval)
        {
            this.FormState.InvokeControlMethod(ControlAppearance, "Start", new object[] { interval });
        }

        public void SetFoldingStyle(bool isfolding)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "IsFolding", isfolding);
        }
    }
}
