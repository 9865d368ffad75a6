/*
 * Barcode element fixed to EAN_8, the same type the base already returns. Its second constructor
 * presets the message to encode.
 */
namespace Kingdee.BOS.Mobile.NotePrinter.Barcode
{
    public class NotePaintEAN_8Element : NotePaintBarcodeBase
    {
        public NotePaintEAN_8Element()
        {

        }

        public NotePaintEAN_8Element(string msg)
        {
            this.Msg = msg;
        }

        public override NotePrintBarCodeType BarCodeType
        {
            get
            {
                return NotePrintBarCodeType.EAN_8;
            }
        }
    }
}
