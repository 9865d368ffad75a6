/*
 * Seven item data kinds; Money is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum ItemDataProperty
    {
        Money,
        Quantity,
        Price,
        Percentage,
        Date,
        Text,
        Count
    }
}
