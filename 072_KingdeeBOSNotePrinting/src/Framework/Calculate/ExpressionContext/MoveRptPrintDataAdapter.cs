/*
 * Lets expressions read MoveRptPrintData properties by name through ReflectionAdapter. Its text
 * form is always the empty string, so printing the object itself shows nothing.
 */
#region Codegen
using Kingdee.BOS.Core.NotePrint;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class MoveRptPrintDataAdapter:ReflectionAdapter<MoveRptPrintData>
    {
        public MoveRptPrintDataAdapter(MoveRptPrintData adpaterObj):base(adpaterObj)
        {
        }
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
