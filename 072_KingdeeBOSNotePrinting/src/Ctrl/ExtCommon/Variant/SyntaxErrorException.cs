using System;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
	/// <summary>
	/// Any syntax error when compiling the formula and calculating the result 
	/// value of the formula can throw such Excetpion. it also describes the error
	/// type.
	/// </summary>
	public class SyntaxErrorException : Exception , IComparable
    {
		/// <summary>
		/// Empty <code>SyntaxErrorException</code> static object represents lookup formula query error.
		/// </summary>
		public static readonly SyntaxErrorException BAD_QUERY = new SyntaxErrorException(ExprErr.BadFunction, "#BAD QUERY");
		/// <summary>
		/// Empty <code>SyntaxErrorException</code> static object represents the need for the next calculation.
		/// </summary>
		public static readonly SyntaxErrorException CALC_LAST = new SyntaxErrorException(ExprErr.CalcLast, "Calc Last");

		private static readonly long serialVersionUID = 1347299259451100706L;
	
		private long _errCode;
		private Object _extErrData;

		public SyntaxErrorException(long errCode) {
			_errCode = errCode;
		}

		public SyntaxErrorException(long errCode, Object extErrData)
        {
			_errCode = errCode;
			_extErrData = extErrData;
		}

		public long getErrorCode() {
			return _errCode;
		}

		public Object getExtData(){
			return _extErrData;
		}

		public void setExtData(Object errData) {
			_extErrData = errData;
		}

		public string getMessage() {
			// The message is the code's text from ExprErr, and then " :" with the extra data, or
			// with the base Message when there is no extra data.
			StringBuilder sb = new StringBuilder(ExprErr.getString(_errCode));
            string s;
            if (_extErrData != null)
                s = _extErrData.ToString();
            else
                s = Message;
			if (! string.IsNullOrEmpty(s)) 
            {
				sb.Append(" :");
				sb.Append(s);
			}
			return sb.ToString();
		}

		public string toString(){
			return getMessage();
		}

		public bool equals(Object obj)
        {
			if (obj is SyntaxErrorException)
            {
				SyntaxErrorException see = (SyntaxErrorException)obj;
				if (_errCode != see.getErrorCode())
					return false;

				Object s = see.getExtData();

				if(_extErrData == null)
					return s == null;

				// With the same code, two exceptions are equal only when their extra data are
				// equal; both null counts as equal.
				return _extErrData.Equals(see.getExtData());
			}
			return false;
		}

		public int CompareTo(Object obj)
        {
			if(this == obj) return 0;
			int res = -1;
			if(obj is SyntaxErrorException)
            {
				SyntaxErrorException se = (SyntaxErrorException) obj;
				// Orders first by error code, then by extra data. Null data sorts before non-null,
				// and non-null data must implement IComparable.
				res = _errCode == se._errCode ? 0 : 
					(_errCode > se._errCode ? 1 : -1);
                if (res == 0)
                    res = _extErrData == null ? (se._extErrData == null ? 0 : -1) :
                        ((IComparable)_extErrData).CompareTo(se._extErrData);
			}
			return res;
		}
    }
}
