/*
 * Leaf of the H-expression tree holding a fixed decimal; computing only wraps it in a fresh
 * Variant, and it has no state to clear.
 */
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	/// <summary>
	/// 常量
	/// </summary>
	public class ConstantHExpr : AbstractHExpr
	{
		private decimal _value;

		/// <summary>
		/// Creates a new instance of ConstantHExpr
		/// </summary>
		public ConstantHExpr(decimal value)
		{
			_value = value;
		}

		public decimal getValue()
		{
			return _value;
		}

		public void setValue(decimal value)
		{
			_value = value;
		}

		public override string getExprString()
		{
			// decimal.ToString uses the current culture, so 1.5 may print as 1,5 where the comma
			// is the decimal separator.
			return _value.ToString();
		}

		public override string ToString()
		{
			return getExprString();
		}

		public override void computing(IWidgetExecuteHelper helper, string ds)
		{
			_returnValue = new Variant(_value);
		}

		public override AbstractExpr runtimeClone()
		{
			// The clone carries over the last computed Variant reference together with the value.
			return new ConstantHExpr(_value) { _returnValue = _returnValue };
		}

		public override void clearStat(int level)
		{
			// 常数表达式，啥也不用做
		}

		public override bool Equals(object obj)
		{
			if (obj is ConstantHExpr)
			{
				// decimal equality is numeric, so 1.0 and 1.00 compare equal even though
				// getExprString prints them differently.
				return _value.Equals(((ConstantHExpr)obj).getValue());
			}

			return false;
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}
	}
}
