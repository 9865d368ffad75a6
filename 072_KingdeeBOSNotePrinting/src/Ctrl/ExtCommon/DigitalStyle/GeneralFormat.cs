/*
 * Turns a Variant into display text for the general number style. format walks the node list and
 * puts the value text from getLikelyValue wherever a number node stands. Every other node
 * contributes its own text, and format logs those texts. getLikelyValue limits floats to
 * MAX_PRECISION decimals, writes dates as yyyy-mm-dd and otherwise uses the Variant's own text.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class GeneralFormat : SimpleFormat
    {
        private const int VT_FLOAT = 10;
        private const int NODE_TYPE_DECIMAL_POINT = 24;
        private const int NODE_TYPE_NUMBER = 26;

        /// <summary>
        /// Built once by the static constructor with a single Node.General node.
        /// </summary>
        public  static readonly GeneralFormat defaultInstance;
        static GeneralFormat()
        {
            GeneralFormat.defaultInstance = new GeneralFormat();
            GeneralFormat.defaultInstance._nodes = new System.Collections.ArrayList();
            GeneralFormat.defaultInstance._nodes.Add(Node.General);
        }
        public override FormatResult format(Variant.Variant var, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
        {
            if (var == null)
                return FormatResult.NullResult;
            String s = getLikelyValue(var);
            StringBuilder result = new StringBuilder();
            // Index in the node list of the last decimal-point node, not a character position; it
            // stays -1 when there is no such node.
            int decimalIndex = -1;
            int count = _nodes.Count;
            StringBuilder errorMsg = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                Node node = (Node)_nodes[i];

                if (node.getType() == NODE_TYPE_NUMBER)
                    result.Append(s);
                else
                {
                    result.Append(node.getText());
                    errorMsg.Append(string.Format("Node{0}.Text:{1};", i, node.getText()));
                }

                if (node.getType() == NODE_TYPE_DECIMAL_POINT)
                    decimalIndex = i;
            }
            // Only non-number nodes add to errorMsg, so the log is written whenever the list holds
            // anything other than number nodes.
            if (errorMsg.Length > 0)
            {
                Log.Logger.Error("NotePrint-Format", string.Format("GeneralFormat Error,LikelyValue:{0},{1}", s, errorMsg.ToString()), null);
            }
            string str = result.ToString();
            return new FormatResult(str, decimalIndex);
        }

        private string getLikelyValue(Variant.Variant var)
        {
            var vt = var.getVt();
            if (vt == VT_FLOAT)// 10 表示变量是Float类型
            {
                //首先获得数值
                decimal value = (decimal)var.getValue();
                //判断是否是小数
                int tail = 0;
                // The count of digits after the point decides whether rounding is needed; for
                // example, 12.345 gives a tail of 3.
                if ((value.ToString()).Contains('.'))
                {
                    //取小数位数
                    var strList = (value.ToString()).Split('.');
                    tail = strList[1].Length;
                }
                else
                {
                    //如果是整数那么选择win默认格式中位置小数
                    tail = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalDigits;
                }
                // Rounding away from zero moves a midpoint outward, so 2.5 becomes 3 rather than
                // the banker's 2. reduceScale then works on the new Variant, and that Variant's
                // text is returned.
                if (tail > Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.Util.MAX_PRECISION)
                {
                    //四舍五入使用VB方式
                    Variant.Variant v = new Variant.Variant(
                        decimal.Round(
                    value, Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.Util.MAX_PRECISION, MidpointRounding.AwayFromZero),
                    VT_FLOAT);
                    Variant.Util.reduceScale(v);
                    return v.toString();
                }
            }
            else if (var.isDate())
            {
                return Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.Formats.getFormat("yyyy-mm-dd").format(var).toString();
            }
            // Floats within MAX_PRECISION also fall through to here and keep the Variant's own
            // text.
            return var.toString();
        }
    }
}
