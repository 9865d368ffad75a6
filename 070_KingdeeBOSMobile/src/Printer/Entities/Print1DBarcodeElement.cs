/*
 * Print element for a one-dimensional barcode. It stores the text to encode in Value and names
 * itself "1dbc".
 */
namespace Kingdee.BOS.Mobile.Printer.Entities {
    /// <summary>
    /// 1维码实体
    /// </summary>
    public class Print1DBarcodeElement : PrintElementBase {
        public Print1DBarcodeElement(string str) {
            this.Value = str;
        }

        public override string Name {
            get { return "1dbc"; }
        }
    }
}
