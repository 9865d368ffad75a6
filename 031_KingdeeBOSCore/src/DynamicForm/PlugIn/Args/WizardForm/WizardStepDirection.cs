namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm
{
    // The direction of a wizard step change, as WizardStepChangingEventArgs/WizardStepChangedEventArgs.UpDownEnum (an int)
    // gives it: 1 = forward (next step), 2 = back (previous step). Callers compare that int with these names, so they are
    // int constants, not enums. Evidence: 050 AutoWriteOffWizardEdit (`UpDownEnum != 1` leaves the step backwards, `== 2`
    // "going back from the result step") and AutoStencilWizardEdit (UpDownEnum.Up for the same "going back"); the event
    // args read any value below 2 as 1.

    /// <summary>向导步骤切换方向</summary>
    public static class UpDownEnum
    {
        /// <summary>下一步</summary>
        public const int Down = 1;

        /// <summary>下一步（同 Down）</summary>
        public const int Next = Down;

        /// <summary>上一步</summary>
        public const int Up = 2;

        /// <summary>上一步（同 Up）</summary>
        public const int Previous = Up;
    }

    /// <summary>向导步骤切换方向（同 UpDownEnum）</summary>
    public static class NextOrPrevious
    {
        public const int Next = UpDownEnum.Next;

        public const int Previous = UpDownEnum.Previous;
    }

    /// <summary>向导步骤切换方向（同 UpDownEnum）</summary>
    public static class StepUpDownEnum
    {
        public const int Down = UpDownEnum.Down;
    }

    /// <summary>向导步骤切换方向（同 UpDownEnum）</summary>
    public static class WizardPageUpDown
    {
        public const int Next = UpDownEnum.Next;
    }
}
