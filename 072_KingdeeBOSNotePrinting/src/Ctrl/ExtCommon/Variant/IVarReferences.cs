namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /// <summary>
    /// The value of a reference variant (type code 0x12): something that stands for another
    /// variant, which getVariant and the reference operations (VarReferences) work on.
    /// </summary>
    public interface IVarReferences
    {
        Variant getActualValue();
    }
}
