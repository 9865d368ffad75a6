// MFGServiceHelper members whose call form differs from the 056 contract method they wrap.
using Kingdee.BOS;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.ServiceHelper
{
    public static partial class MFGServiceHelper
    {
        /// <summary>两个数的最简整数比（ICommonService.GetDecimalGcb）</summary>
        public static void GetDecimalGcb(Context ctx, decimal dec1, decimal dec2, out long num1, out long num2)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                // ctx only selects the service; the computation itself receives just the two
                // decimals. num1 and num2 are written by the service call, because the out
                // arguments are forwarded directly.
                service.GetDecimalGcb(dec1, dec2, out num1, out num2);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
