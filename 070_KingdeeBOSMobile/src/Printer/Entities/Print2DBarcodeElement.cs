/*
 * Print element for a two-dimensional barcode. It stores the text to encode in Value and names
 * itself "2dbc".
 */
namespace Kingdee.BOS.Mobile.Printer.Entities {
    /// <summary>
    /// 2维码实体
    /// </summary>
    public class Print2DBarcodeElement : PrintElementBase {
        public Print2DBarcodeElement(string str) {
            this.Value = str;
        }

        public override string Name {
            get { return "2dbc"; }
        }

    }
}
