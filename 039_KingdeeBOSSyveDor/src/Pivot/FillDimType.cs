/*
 * Five fill modes; NotFillDim is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum FillDimType
    {
        NotFillDim,
        FirstFillDim,
        NormalFillDim,
        OverlapFillDim,
        NotOverlapFillDim
    }
}
