/*
 * Three weight levels; Normal is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum IsBold
    {
        Normal,
        Bold,
        MoreBold
    }
}
