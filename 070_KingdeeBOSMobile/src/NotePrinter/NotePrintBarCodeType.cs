/*
 * Barcode formats for note printing; by declaration order EAN_8 is 0 and EAN_13 is 1.
 */
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 条形码码格式
    /// </summary>
    public enum NotePrintBarCodeType
    {
        EAN_8,
        EAN_13,
    }
}
