namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// A field shown by the work bench (list or edit layout); FieldKeyWordComparer orders them
    /// key-word fields first, then by Seq.
    /// </summary>
    public interface IFieldConfig
    {
        int Seq { get; }

        bool KeyWord { get; }
    }
}
