/*
 * Gives wizard steps a narrow handle on their WizardDialog. It offers navigation queries that look
 * up neighbours in the dialog's step list, switches for the previous, next and finish buttons, and
 * a way to branch to a new step. It also holds one shared user object, so steps can pass data to
 * each other. This works because the dialog creates a single manager and passes it to each step's
 * initStep.
 */
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.UI.StepWizard
{
    public class StepsManager
    {
        private WizardDialog dialog;

        /// <summary>
        /// Shared by all steps of one dialog; null until a step sets it.
        /// </summary>
        private object userObj;

        public StepsManager(WizardDialog dialog)
        {
            this.dialog = dialog;
        }

        public object getUserObject()
        {
            return userObj;
        }

        public void setUserObject(object obj)
        {
            userObj = obj;
        }

        /// <summary>
        /// Returns the step after the given one in the dialog's current list. Returns null when the
        /// step is last, is not in the list, or the lookup throws.
        /// </summary>
        public IWizardStep getNextStep(IWizardStep step)
        {
            try
            {
                return dialog.getNextStepInList(step);
            }
            catch
            {
                return null;
            }
        }

        public IWizardStep getPreviousStep(IWizardStep step)
        {
            try
            {
                return dialog.getPrevStepInList(step);
            }
            catch
            {
                return null;
            }
        }

        public void setNextStepEnabled(bool enabled)
        {
            dialog.getNextStepButton().Enabled = enabled;
        }

        public bool isNextStepEnabled()
        {
            return dialog.getNextStepButton().Enabled;
        }

        /// <summary>
        /// Enabling only takes effect when the dialog reports a returnable previous step in the
        /// list; otherwise the button is forced off whatever the argument.
        /// </summary>
        public void setPreviousStepEnabled(bool enabled)
        {
            if (dialog.defaultPrevStepEnabled())
                dialog.getPrevStepButton().Enabled = enabled;
            else
                dialog.getPrevStepButton().Enabled = false;
        }

        public bool isPreviousStepEnabled()
        {
            return dialog.getPrevStepButton().Enabled;
        }

        public void setFinishEnabled(bool enabled)
        {
            dialog.getFinishButton().Enabled = enabled;
        }

        public bool isFinishEnabled()
        {
            return dialog.getFinishButton().Enabled;
        }

        /// <summary>
        /// Branches the wizard: every step after the current one is dropped from the list, and
        /// nextStep is appended and becomes current. It is then entered with the old step as its
        /// predecessor, and isOppose is passed through to intoThisStep. The current step's
        /// outThisStep is not called on this path.
        /// </summary>
        public void setNextStep(IWizardStep nextStep, bool isOppose)
        {
            dialog.addNewStepIntoList(dialog.currentStep, nextStep);
            IWizardStep prev = dialog.currentStep;
            dialog.currentStep = nextStep;
            dialog.intoStep(dialog.currentStep, prev, isOppose);
        }

        public Button getNextStepButton()
        {
            return dialog.getNextStepButton();
        }

        public Button getPrevStepButton()
        {
            return dialog.getPrevStepButton();
        }

        public Button getFinishButton()
        {
            return dialog.getFinishButton();
        }

        public WizardDialog getWizardDialog()
        {
            return dialog;
        }
    }
}
