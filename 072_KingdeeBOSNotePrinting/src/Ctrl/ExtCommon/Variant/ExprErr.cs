/*
 * Defines formula error codes as distinct powers of two and maps most of them to display texts
 * such as #DIV/0!. It also keeps one prebuilt SyntaxErrorException per text, looked up by that
 * text. The static constructor fills the code-to-text table first and then derives the
 * text-to-exception table from it. getString turns a code into its text, getErrorObj returns the
 * shared exception for a text, and goError throws a new exception carrying a code and extra data.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /**
	 * define Formula exceptions types
	 * 
	 */
    public class ExprErr
    {		
		private static Dictionary<long,string> _htMessage = new Dictionary<long,string>();
		/// <summary>
		/// BadReference and BadCellRef both use #REF!, so that text holds a single exception here.
		/// </summary>
		private static Dictionary<string ,SyntaxErrorException> _htErrorObj;

        /// <summary>
        /// Each code doubles the previous one: Syntax is 1, Div0 2, OverFlow 4, and UserDefined,
        /// the 23rd, is 1 &lt;&lt; 22. Static initializers run in textual order, so each field must
        /// stay below the one it shifts.
        /// </summary>
        public static readonly long Syntax = 1;
		public static readonly long Div0 = Syntax << 1;
		public static readonly long OverFlow = Div0 << 1;
		public static readonly long ParamCount = OverFlow << 1;
		public static readonly long ParamType = ParamCount << 1;
		public static readonly long ParamNeg = ParamType << 1; 
		public static readonly long BadValue = ParamNeg << 1;
		public static readonly long BadFunction = BadValue << 1; 
		public static readonly long BadSymbol = BadFunction << 1; 
		public static readonly long BadReference = BadSymbol << 1;
		public static readonly long TooMore = BadReference << 1;
		public static readonly long ShouldBe = TooMore << 1;
		public static readonly long OverEnd = ShouldBe << 1;
		public static readonly long NoOperand = OverEnd << 1;
		public static readonly long Need = NoOperand << 1;
		public static readonly long Circle = Need << 1;
		public static readonly long StackFull = Circle << 1;
		public static readonly long BadID = StackFull << 1;
		public static readonly long BadCellRef = BadID << 1;
		public static readonly long NA = BadCellRef << 1;	
		public static readonly long PendMethod  = NA << 1;		
		/// <summary>
		/// CalcLast and UserDefined get no text in the static constructor, so getString gives an
		/// empty string for them.
		/// </summary>
		public static readonly long CalcLast = PendMethod << 1;
		public static readonly long UserDefined = CalcLast << 1;

        static ExprErr()
        {
			_htMessage.Add(Syntax, ("#SYNTAX!"));
			_htMessage.Add(Div0, ("#DIV/0!"));
			_htMessage.Add(OverFlow, ("#NUM!"));
			_htMessage.Add(ParamCount, ("#PARAMETER COUNT!")); 																 
			_htMessage.Add(ParamType, ("#PARAMETER TYPE!"));	 															 
			_htMessage.Add(ParamNeg, ("#PARAMETER NEGATIVE!"));	 														 
			_htMessage.Add(BadValue,  ("#VALUE!"));
			_htMessage.Add(BadFunction,  ("#BAD FUNCTION!"));
			_htMessage.Add(BadSymbol,  ("#BAD SYMBOL!"));
			_htMessage.Add(BadReference,  ("#REF!"));
			_htMessage.Add(TooMore,  ("#TOO MORE!"));
			_htMessage.Add(ShouldBe,  ("#SHOULD BE!"));
			_htMessage.Add(OverEnd,  ("#OVER END!"));
			_htMessage.Add(NoOperand,  ("#NO OPERAND WITH!"));
			_htMessage.Add(Need,  ("#NEED!"));
			_htMessage.Add(Circle,  ("#CIRCLE REFERENCE!"));
			_htMessage.Add(StackFull,  ("#STACK OVERFLOW!"));
			_htMessage.Add(BadID,  ("#NAME?"));
			_htMessage.Add(NA,  ("#N/A!"));	
			_htMessage.Add(BadCellRef,  ("#REF!"));
			_htMessage.Add(PendMethod,  ("#PENDING!"));		
            //生成快捷方式
            _htErrorObj = new Dictionary<string, SyntaxErrorException>();
            string key;
            SyntaxErrorException see;
            foreach (long i in _htMessage.Keys)
            {
                key = _htMessage[i];
                see = new SyntaxErrorException(i);
                _htErrorObj[key] = see;
            }


        }

        /**
         * find specified index describing error information
         *  
         * @param index
         * @return
         */
        public static string getString(long index)
        {
            string objString;
            // A code without text yields an empty string, never null.
            _htMessage.TryGetValue(index, out objString);
            return objString == null ? "" : objString;
        }

		public static SyntaxErrorException getErrorObj(String id) {
			// The indexer throws KeyNotFoundException for an unknown text, and every caller gets
			// the same instance.
			return _htErrorObj[id];
		}

		public static void goError(long errCode, Object extErrData)
		{
            // Always throws, so callers that need a value still write a return after the call.
            throw new SyntaxErrorException(errCode, extErrData);
		}
	}
}
