/*
 * Horizontal alignment options; General is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum HorizontalAlignment
    {
        General,
        Left,
        Center, 
        Right
    }
}
