/*
 * Static string helpers: split a delimited list into floats, compare and test strings with null
 * handled, and check whether a decimal string has a zero integer part.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util
{
	/// <summary>
	/// Summary description for StringUtil.
	/// </summary>
	public class StringUtil
	{
		public static string RETURN = "\r\n";
		#region FloatArrayHelper
		/// <summary>
		/// Each piece is trimmed and then parsed with Single.Parse under the current culture, so
		/// "1.5, 2" split on ',' gives {1.5, 2}. An empty or unparsable piece, as in "1,,2", throws
		/// rather than being skipped. Null or whitespace-only input returns an empty array.
		/// </summary>
		public static float [] str2FloatArray(string str, char split)
		{
			if ( str != null && str.Trim().Length > 0 )
			{
				string [] values = str.Split(split);
				float [] result = new float[values.Length];
				for ( int i=0; i<values.Length; i++)
				{
					result[i] = Single.Parse(values[i].Trim());
				}
				return result;
			}
			return new float [0];
		}
		#endregion

		#region Compare String
		public static Boolean Equals(String str, String str2) 
		{
			// Two nulls are equal, a null and a non-null are unequal, and two non-null strings are
			// compared by string.Equals, which is ordinal.
			if( null == str) return null == str2;
			else return str.Equals( str2);
		}
		/// <summary>
		/// 判读字符串是否为Null或者空字符串("")
		/// </summary>
		/// <param name="str">需要判断的字符串</param>
		/// <returns>如果为Null或者""返回true; 否则返回false</returns>
		public static Boolean IsEmpty( String str) 
		{
			return str == null || str.Length == 0;
		}
		#endregion

		/// <summary>
		/// 判断小数的整数部分是否为0或-0
		/// </summary>
		public static bool IsLessThan1(string str)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return false;
			}
			bool isLTE1 = false;
			// Only the text before the first '.' is checked, and it must be exactly "0" or "-0".
			// So "0.5" and "-0.25" give true, while ".5" (index 0), "5", "00.5" and "1.0" give
			// false.
			int index= str.IndexOf(".");
			if (index > 0)
			{
				string strInt = str.Substring(0,index);
				if (strInt.Equals("0") || strInt.Equals("-0"))
				{
					isLTE1 = true;
				}
			}
			return isLTE1;
		}
	}
}
