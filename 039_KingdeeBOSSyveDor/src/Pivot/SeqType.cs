/*
 * Three sequence options; None is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum SeqType
    {
        None,
        Ahead,
        Behind
    }
}
