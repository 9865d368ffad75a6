/*
 * Event data raised before a wizard moves between steps. The old and new steps are fixed at
 * construction, and Cancel is reset to false by both constructors. It also has a
 * JumpWizardStepKey, null until set, and UpDownEnum.
 */
using System;
using Kingdee.BOS.Core.Metadata.FormWizard;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm
{
	public class WizardStepChangingEventArgs : EventArgs
	{
		public WizardStepAppearance OldWizardStep
		{
			get;
			private set;
		}

		public WizardStepAppearance NewWizardStep
		{
			get;
			private set;
		}

		public string JumpWizardStepKey
		{
			get;
			set;
		}

		public int UpDownEnum
		{
			get
			{
				// Any stored value below 2 is replaced by 1 on read, so only 1 or values of 2 and
				// up are returned. For example, a constructor argument of 0 reads as 1 and 2 reads
				// as 2.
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

		public bool Cancel
		{
			get;
			set;
		}

		private int _upDownEnum = 1;

		public WizardStepChangingEventArgs(WizardStepAppearance oldWizardStep, WizardStepAppearance newWizardStep)
		{
			this.OldWizardStep = oldWizardStep;
			this.NewWizardStep = newWizardStep;
			// Set explicitly so a handler starts from a non-cancelled change.
			this.Cancel = false;
		}

		public WizardStepChangingEventArgs(WizardStepAppearance oldWizardStep, WizardStepAppearance newWizardStep, int upDownEnum)
		{
			this.OldWizardStep = oldWizardStep;
			this.NewWizardStep = newWizardStep;
			this.UpDownEnum = upDownEnum;
			this.Cancel = false;
		}
	}
}
