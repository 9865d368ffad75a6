/*
 * Declares the scan-login QR contract: two calls return QRResult of QRCoderResult, and the
 * callback takes a ticket and token, returning bool.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity.VelvaLia;

namespace Kingdee.BOS.Contracts.VelvaliaAccess
{
    /// <summary> 扫码授权登录二维码接口 </summary>
    public interface IQRCodeService
    {
        QRResult<QRCoderResult> GetQRCode(Context ctx, QRCodeInfo msg);

        bool QRCodeCallback(Context ctx, string ticket, string token);

        QRResult<QRCoderResult> GetQRCodeTicket(Context ctx, string token);

    }
}
