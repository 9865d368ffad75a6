/*
 * Formats any non-null value as constant text by joining the texts of all format nodes in order.
 * Neither the value nor the flag arguments are read. The end of the last type-24 node is reported
 * as the decimal point.
 */
using System;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class ConstantFormat : SimpleFormat
    {
        public override FormatResult format(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isnotShowZero = false)
        {
            if (obj == null)
                return FormatResult.NullResult;

            StringBuilder retStr = new StringBuilder();
            int decimalPoint = -1;

            int size = _nodes == null ? 0 : _nodes.Count;

            for (int i = 0; i < size; i++)
            {
                Node node = (Node)_nodes[i];
                retStr.Append(node.getText());
                // Keeps the index of the last character written by the latest type-24 node; it
                // stays -1 when there is none.
                if (node.getType() == 24)
                    decimalPoint = retStr.Length - 1;
            }

            // An error-level log entry with the assembled text is written on every call, while the
            // result is still returned normally.
            Kingdee.BOS.Log.Logger.Error("NotePrint-Format", string.Format("ConstantFormat Error,NodeText:{0}", retStr.ToString()), (Exception)null);

            string result = retStr.ToString();

            return new FormatResult(result, decimalPoint);
        }
    }
}
