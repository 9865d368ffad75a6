// Stand-in for FarPoint's calculation-engine function descriptions: the FunctionInfo base that
// custom functions derive from (name, argument limits, evaluation) and the built-in SUM, MIN, MAX,
// AVERAGE, COUNT, NOW and DATE. Range arguments arrive as object[,] (or any non-string sequence) and
// are flattened; numbers, numeric text, booleans and dates count as numbers, other values are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace FarPoint.CalcEngine
{
	[Serializable]
	public abstract class FunctionInfo
	{
		public abstract string Name { get; }

		public abstract int MinArgs { get; }

		public abstract int MaxArgs { get; }

		public abstract object Evaluate(object[] args);

		internal static IEnumerable<double> Numbers(object[] args)
		{
			foreach (object arg in args)
			{
				foreach (object value in Flatten(arg))
				{
					double number;
					// Numeric text and booleans inside ranges are counted here, so SUM over cells
					// holding "5" and TRUE gives 6, while Excel, whose rules FarPoint's SUM,
					// COUNT, AVERAGE, MIN and MAX follow, skips text and logical values that come
					// from references.
					if (TryNumber(value, out number))
					{
						yield return number;
					}
				}
			}
		}

		internal static IEnumerable<object> Flatten(object arg)
		{
			if (arg is IEnumerable && !(arg is string))
			{
				foreach (object item in (IEnumerable)arg)
				{
					foreach (object inner in Flatten(item))
					{
						yield return inner;
					}
				}
			}
			else
			{
				yield return arg;
			}
		}

		internal static bool TryNumber(object value, out double number)
		{
			number = 0;
			if (value == null || value is DBNull)
			{
				return false;
			}
			if (value is bool)
			{
				number = (bool)value ? 1 : 0;
				return true;
			}
			if (value is DateTime)
			{
				number = ((DateTime)value).ToOADate();
				return true;
			}
			if (value is string)
			{
				return double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out number)
					|| double.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
			}
			if (value is IConvertible)
			{
				try
				{
					number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (FormatException)
				{
				}
				catch (InvalidCastException)
				{
				}
			}
			return false;
		}
	}

	[Serializable]
	public class SumFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "SUM"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 255; } }

		public override object Evaluate(object[] args)
		{
			double sum = 0;
			foreach (double number in Numbers(args))
			{
				sum += number;
			}
			return sum;
		}
	}

	[Serializable]
	public class MinFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "MIN"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 255; } }

		public override object Evaluate(object[] args)
		{
			double? min = null;
			foreach (double number in Numbers(args))
			{
				min = min.HasValue ? Math.Min(min.Value, number) : number;
			}
			return min ?? 0.0;
		}
	}

	[Serializable]
	public class MaxFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "MAX"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 255; } }

		public override object Evaluate(object[] args)
		{
			double? max = null;
			foreach (double number in Numbers(args))
			{
				max = max.HasValue ? Math.Max(max.Value, number) : number;
			}
			return max ?? 0.0;
		}
	}

	[Serializable]
	public class AverageFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "AVERAGE"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 255; } }

		/// <summary>Throws DivideByZeroException when no argument is a number.</summary>
		public override object Evaluate(object[] args)
		{
			double sum = 0;
			int count = 0;
			foreach (double number in Numbers(args))
			{
				sum += number;
				count++;
			}
			if (count == 0)
			{
				throw new DivideByZeroException("#DIV/0!");
			}
			return sum / count;
		}
	}

	[Serializable]
	public class CountFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "COUNT"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 255; } }

		public override object Evaluate(object[] args)
		{
			int count = 0;
			foreach (double number in Numbers(args))
			{
				count++;
			}
			return (double)count;
		}
	}

	[Serializable]
	public class NowFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "NOW"; } }

		public override int MinArgs { get { return 0; } }

		public override int MaxArgs { get { return 0; } }

		public override object Evaluate(object[] args)
		{
			return DateTime.Now;
		}
	}

	/// <summary>DATE(year, month, day); months and days past their range roll over into the next
	/// month or year.</summary>
	[Serializable]
	public class DateFunctionInfo : FunctionInfo
	{
		public override string Name { get { return "DATE"; } }

		public override int MinArgs { get { return 3; } }

		public override int MaxArgs { get { return 3; } }

		public override object Evaluate(object[] args)
		{
			double year, month, day;
			if (args.Length != 3 || !TryNumber(args[0], out year) || !TryNumber(args[1], out month) || !TryNumber(args[2], out day))
			{
				throw new ArgumentException("#VALUE!");
			}
			int y = (int)year;
			if (y < 1900)
			{
				y += 1900;
			}
			return new DateTime(y, 1, 1).AddMonths((int)month - 1).AddDays((int)day - 1);
		}
	}
}
