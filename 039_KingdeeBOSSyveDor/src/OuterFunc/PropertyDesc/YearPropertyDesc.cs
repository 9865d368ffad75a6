/*
 * Validates a year parameter in three steps: it rejects null or empty input, then rejects input
 * that Convert.ToInt32 cannot read or that Tools.IsValidYear turns down, and passes everything
 * else to the base class's positive-integer check.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
	public class YearPropertyDesc : AboveZeroIntegerPropertyDesc
	{
		public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
		{
			Tuple<bool, string> result;
			if (ObjectUtils.IsNullOrEmpty(value))
			{
				result = new Tuple<bool, string>(false, ResManager.LoadKDString("请输入有效年度！", "002410030020922", SubSystemType.REPORT, new object[0]));
			}
			else
			{
				int year;
				if (!TryToYearNumber(value, out year) || !Tools.IsValidYear(year.ToString()))
				{
					result = new Tuple<bool, string>(false, ResManager.LoadKDString("输入值必须为有效年度,如：2001！", "002410030020923", SubSystemType.REPORT, new object[0]));
				}
				else
				{
					result = base.Validate(adpter, value);
				}
			}
			return result;
		}

		/// <summary>
		/// Catches only the three conversion errors Convert.ToInt32 raises for bad input and
		/// returns false with year 0. For example, "abc" gives FormatException and "99999999999"
		/// gives OverflowException.
		/// </summary>
		private static bool TryToYearNumber(object value, out int year)
		{
			try
			{
				year = Convert.ToInt32(value);
				return true;
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (InvalidCastException)
			{
			}
			year = 0;
			return false;
		}
	}
}
