using Kingdee.BOS;

namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// The expected-quantity query service (058 ExpectQtyCheckService reaches it through the SCM
    /// service factory).
    /// </summary>
    public interface IExpectQtyQueryService
    {
        ExpectQtyQueryParameter BuildDefaultQueryParameter(Context ctx);

        /// <summary>Name of the temporary table holding the expected-quantity detail for the check.</summary>
        string GetExpectQtyForCheck(Context ctx, ExpectQtyQueryParameter queryParameter);
    }
}
