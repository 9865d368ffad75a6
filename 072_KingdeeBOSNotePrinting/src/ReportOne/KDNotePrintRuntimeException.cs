/*
 * An internal exception type that passes a code, a message and an optional inner exception to
 * KDException.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne
{
    internal class KDNotePrintRuntimeException : KDException
    {
        public KDNotePrintRuntimeException(string code, string message, System.Exception e = null) : base(code, message, e) { }
    }
}
