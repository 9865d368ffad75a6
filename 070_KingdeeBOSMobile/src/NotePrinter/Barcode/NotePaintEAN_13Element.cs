/*
 * Barcode element whose type is written as EAN_13; everything else comes from the barcode base.
 */
namespace Kingdee.BOS.Mobile.NotePrinter.Barcode
{
    public class NotePaintEAN_13Element : NotePaintBarcodeBase
    {
        public override NotePrintBarCodeType BarCodeType
        {
            get
            {
                return NotePrintBarCodeType.EAN_13;
            }
        }
    }
}
