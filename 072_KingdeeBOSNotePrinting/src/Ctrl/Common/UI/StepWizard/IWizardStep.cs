using System;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.UI.StepWizard
{
    /// <summary>
    /// A step of a wizard dialog: initialised once, shown through its content control, entered and
    /// left (leaving names the next or previous step), and destroyed when the wizard closes.
    /// </summary>
    public interface IWizardStep
    {
        void initStep(StepsManager stepsManager);

        Control getContent();

        void intoThisStep(IWizardStep prev, bool isOppose);

        IWizardStep outThisStep(bool isOppose);

        bool isReturnable();

        void destroy(bool isFinished);
    }
}
