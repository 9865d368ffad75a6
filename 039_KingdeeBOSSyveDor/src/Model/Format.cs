/*
 * Base for formats that render through ToStringFormat, plus a static helper that turns typed text
 * into a Variant. The helper tries a decimal, then a boolean, then optionally a date, and falls
 * back to the text.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
	public abstract class Format
	{
		private const int TYPE_CONSTANT = -1;
		private const int TYPE_NUMBER = 1;
		private const int TYPE_DATETIME = 2;
		private const int TYPE_TEXT = 3;
		private const int TYPE_GENERAL = 4;
		private const int TYPE_FRACTION = 5;
		private const int TYPE_SCIENCE = 6;
		public abstract string ToStringFormat();
		/// <summary>
		/// Each failed attempt surfaces as SyntaxErrorException and moves on. The numeric try uses
		/// the trimmed text, while the later tries and the fallback reset the Variant to the
		/// untrimmed input.
		/// </summary>
		public static Variant ParseData(string data, bool parseDate)
		{
			Variant variant = new Variant(data.Trim(), 10);
			Variant result;
			try
			{
				decimal value = variant.ToDecimal();
				variant.SetObject(value, 9);
				result = variant;
				return result;
			}
			catch (SyntaxErrorException)
			{
			}
			variant.SetObject(data, 10);
			try
			{
				bool boolValue = variant.ToBoolean();
				variant.SetObject(boolValue, 8);
				result = variant;
			}
			catch (SyntaxErrorException)
			{
				if (parseDate)
				{
					try
					{
						DateTime dateValue = variant.ToDateTime();
						variant.SetObject(dateValue, 11);
					}
					catch (SyntaxErrorException)
					{
						variant.SetObject(data, 10);
					}
				}
				else
				{
					variant.SetObject(data, 10);
				}
				result = variant;
			}
			return result;
		}
	}
}
