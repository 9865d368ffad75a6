/*
 * Formats any non-null value as text by joining its format nodes in order. Each type-21 node is
 * replaced by the value's own string, and every other node contributes its literal text. The end
 * of the last type-24 node is reported as the decimal point.
 */
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class TextFormat : SimpleFormat
    {
        public TextFormat()
        {
            digitCondition = false;
        }
        public override FormatResult format(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
        {
            if (obj == null)
                return FormatResult.NullResult;

            StringBuilder retStr = new StringBuilder();
            int decimalPoint = -1;

            // The value is converted to text once, so several type-21 nodes repeat the same
            // string.
            string text = obj.toString();
            int size = _nodes.Count;

            for (int i = 0; i < size; i++)
            {
                Node node = (Node)_nodes[i];
                if (node.getType() == 21)
                    retStr.Append(text);
                else
                    retStr.Append(node.getText());
                if (node.getType() == 24)
                    decimalPoint = retStr.Length - 1;
            }

            string result = retStr.ToString();

            return new FormatResult(result, decimalPoint);
        }
    }
}
