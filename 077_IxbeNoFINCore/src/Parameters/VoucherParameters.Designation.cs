/*
 * Voucher posting scope, with explicit values 0 to 3, and PostFrom, whose post, repair and unpost
 * members take the implicit values 0 to 2.
 */
namespace IxbeNo.FIN.Core.Parameters
{
    public enum GlVoucherPostType
    {
        None = 0,
        Detail = 1,
        DateScope = 2,
        PeriodScope = 3
    }

    public enum PostFrom
    {
        Post,
        Repair,
        UnPost
    }
}
