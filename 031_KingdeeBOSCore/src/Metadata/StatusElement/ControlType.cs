namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// Values of StatusItem.ControlType: in locked mode the listed fields are locked; in enabled mode the listed fields
    /// stay editable and all others lock.
    /// </summary>
    public static class ControlType
    {
        public const int LockedMode = 0;

        public const int EnabledMode = 1;
    }
}
