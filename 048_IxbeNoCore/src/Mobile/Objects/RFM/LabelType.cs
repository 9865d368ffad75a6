namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// Kind of an RFM label setting (RFMConfig.Type, read from the json "type" as a number);
    /// nothing in the tree names a member.
    /// </summary>
    public enum LabelType
    {
    }
}
