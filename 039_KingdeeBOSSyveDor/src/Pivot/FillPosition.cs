/*
 * Six fill positions; Head is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum FillPosition
    {
        Head,
        Column,
        Row,
        Title,
        Data,
        DataTotal
    }
}
