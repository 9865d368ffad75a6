/*
 * Event data for a finished wizard step change. The reached step is fixed at construction, and
 * UpDownEnum's stored value is normalized when it is read.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormWizard;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm
{
	public class WizardStepChangedEventArgs : EventArgs
	{
		public WizardStepAppearance WizardStep
		{
			get;
			private set;
		}

		public int UpDownEnum
		{
			get
			{
				// The test reduces to a value below 2. So 0, 1 or -5 read as 1, and the 1 is
				// written back, while 2 or 3 are returned unchanged.
				if (this._upDownEnum < 1 || this._upDownEnum < 2)
				{
					this._upDownEnum = 1;
				}
				return this._upDownEnum;
			}
			private set
			{
				this._upDownEnum = value;
			}
		}

		private int _upDownEnum = 1;

		public WizardStepChangedEventArgs(WizardStepAppearance wizardStep)
		{
			this.WizardStep = wizardStep;
		}

		public WizardStepChangedEventArgs(WizardStepAppearance wizardStep, int upDownEnum)
		{
			this.WizardStep = wizardStep;
			this.UpDownEnum = upDownEnum;
		}
	}
}
