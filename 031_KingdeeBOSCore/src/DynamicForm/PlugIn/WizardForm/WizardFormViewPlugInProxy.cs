/*
 * Extends the dynamic form plug-in proxy with two dispatchers. They forward wizard step events, in
 * PlugIns order, to each registered plug-in deriving from AbstractWizardFormPlugIn, and all of
 * them share one event args object.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm
{
    public class WizardFormViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        public void FireWizardStepChanging(WizardStepChangingEventArgs e)
        {
            foreach (var formViewPlugIn in this.PlugIns)
            {
                // Plug-ins of other types are skipped. Each matching one receives the same args
                // instance, so a change one plug-in makes to e is visible to the plug-ins after
                // it.
                if (formViewPlugIn is AbstractWizardFormPlugIn)
                {
                    (formViewPlugIn as AbstractWizardFormPlugIn).WizardStepChanging(e);
                }
            }
        }

        public void FireWizardStepChanged(WizardStepChangedEventArgs e)
        {
            foreach (var formViewPlugIn in this.PlugIns)
            {
                // Same filter and order as FireWizardStepChanging, but for the after-change event.
                if (formViewPlugIn is AbstractWizardFormPlugIn)
                {
                    (formViewPlugIn as AbstractWizardFormPlugIn).WizardStepChanged(e);
                }
            }
        }
    }
}
