/*
 * Defines the expression error codes as distinct single-bit long values and maps each one to the
 * error text shown for it. getString turns a code into that text, and goError raises a
 * SyntaxErrorException carrying the code. The static constructor assigns the codes before it fills
 * the table, because the table is keyed by those values.
 */
using System.Collections;

namespace Kingdee.BOS.SyveDor.Util
{
    public class ExprErr
    {
        /// <summary>
        /// Maps a code, boxed as long, to its error string. It has one entry for each code except
        /// UserDefined.
        /// </summary>
        private static System.Collections.Hashtable _htMessage;

        public static readonly long Syntax;
        public static readonly long Div0;
        public static readonly long OverFlow;
        public static readonly long ParamCount;
        public static readonly long ParamType;
        public static readonly long ParamNeg;
        public static readonly long BadValue;
        public static readonly long BadFunction;
        public static readonly long BadSymbol;
        public static readonly long BadReference;
        public static readonly long TooMore;
        public static readonly long ShouldBe;
        public static readonly long OverEnd;
        public static readonly long NoOperand;
        public static readonly long Need;
        public static readonly long Circle;
        public static readonly long StackFull;
        public static readonly long BadID;
        public static readonly long BadCellRef;
        public static readonly long NA;
        public static readonly long PendMethod;
        public static readonly long UserDefined;

        /// <summary>
        /// Each code is the one before it shifted left by one bit. Syntax is 1, Div0 is 2, OverFlow
        /// is 4, and so on up to UserDefined at 2^21 = 2097152, so the codes can be combined as
        /// flags without overlap.
        /// </summary>
        static ExprErr()
        {
            Syntax = (long)1;
            Div0 = (long)(Syntax << 1);
            OverFlow = (long)(Div0 << 1);
            ParamCount = (long)(OverFlow << 1);
            ParamType = (long)(ParamCount << 1);
            ParamNeg = (long)(ParamType << 1);
            BadValue = (long)(ParamNeg << 1);
            BadFunction = (long)(BadValue << 1);
            BadSymbol = (long)(BadFunction << 1);
            BadReference = (long)(BadSymbol << 1);
            TooMore = (long)(BadReference << 1);
            ShouldBe = (long)(TooMore << 1);
            OverEnd = (long)(ShouldBe << 1);
            NoOperand = (long)(OverEnd << 1);
            Need = (long)(NoOperand << 1);
            Circle = (long)(Need << 1);
            StackFull = (long)(Circle << 1);
            BadID = (long)(StackFull << 1);
            BadCellRef = (long)(BadID << 1);
            NA = (long)(BadCellRef << 1);
            PendMethod = (long)(NA << 1);
            // UserDefined has no message entry, so getString returns an empty string for it.
            UserDefined = PendMethod << 1;
            _htMessage = new Hashtable();
            _htMessage[ExprErr.Syntax] = "#SYNTAX";
            _htMessage[ExprErr.Div0] = "#DIV/0!";
            _htMessage[ExprErr.OverFlow] = "#NUM!";
            _htMessage[ExprErr.ParamCount] = "#PARAMETER COUNT";
            _htMessage[ExprErr.ParamType] = "#PARAMETER TYPE";
            _htMessage[ExprErr.ParamNeg] = "#PARAMETER NEGATIVE";
            _htMessage[ExprErr.BadValue] = "#VALUE!";
            _htMessage[ExprErr.BadFunction] = "#BAD FUNCTION";
            _htMessage[ExprErr.BadSymbol] = "#BAD SYMBOL";
            _htMessage[ExprErr.BadReference] = "#REF!";
            _htMessage[ExprErr.TooMore] = "#TOO MORE";
            _htMessage[ExprErr.ShouldBe] = "#SHOULD BE";
            _htMessage[ExprErr.OverEnd] = "#OVER END";
            _htMessage[ExprErr.NoOperand] = "#NO OPERAND WITH";
            _htMessage[ExprErr.Need] = "#NEED";
            _htMessage[ExprErr.Circle] = "#CIRCLE REFERENCE";
            _htMessage[ExprErr.StackFull] = "#STACK OVERFLOW";
            // BadID shows as "#NAME?", while BadReference and BadCellRef both map to "#REF!", so
            // the text alone cannot tell those two apart.
            _htMessage[ExprErr.BadID] = "#NAME?";
            _htMessage[ExprErr.NA] = "#N/A";
            _htMessage[ExprErr.BadCellRef] = "#REF!";
            _htMessage[ExprErr.PendMethod] = "#BATREF!";
        }
        /// <summary>
        /// The lookup needs an exact single code. A combined value such as Syntax | Div0 = 3, or
        /// any code with no entry, returns an empty string instead of null.
        /// </summary>
        public static string getString(long index)
        {
            object errorMessage = _htMessage[index];
            if (errorMessage != null)
                return (string)errorMessage;
            return "";
        }

        /// <summary>
        /// Always throws, so callers never get control back. extErrData travels with the exception
        /// along with the code.
        /// </summary>
        public static void goError(long errCode, object extErrData)
        {
            throw new SyntaxErrorException(errCode, extErrData);
        }

    }
}
