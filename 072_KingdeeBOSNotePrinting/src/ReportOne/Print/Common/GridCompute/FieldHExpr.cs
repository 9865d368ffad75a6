/*
 * Leaf of the H-expression tree that reads one named field from the data source ds through
 * helper.DataHelper. It stores the field as a Variant for the operators and aggregates above it,
 * and normalises empty and numeric values on the way.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	public class FieldHExpr : AbstractHExpr
	{
		private string _field;

		public FieldHExpr(string field)
		{
			_field = field;
		}

		public string getFiledName()
		{
			return _field;
		}

		public override string getExprString()
		{
			StringBuilder expr = new StringBuilder();
			// E.g. field qty renders as getFieldValue("qty").
			expr.Append("getFieldValue");
			expr.Append("(\"");
			expr.Append(_field);
			expr.Append("\")");
			return expr.ToString();
		}

		public override AbstractExpr runtimeClone()
		{
			return new FieldHExpr(_field) { _returnValue = _returnValue };
		}

		public override void computing(IWidgetExecuteHelper helper, string ds)
		{
			var resultVariant = new Variant(helper.DataHelper.GetFieldValue(ds, _field));
			// Empty or null field values become decimal 0, so a missing value adds nothing to a
			// sum and later arithmetic stays numeric.
			if (resultVariant == null || resultVariant.isEmpty() || resultVariant.isNull() || resultVariant.getValue() == null)
			{
				_returnValue = new Variant(0m);
			}
			else
			{
				// A Variant whose getVt() is 10 is passed through unchanged; other numerics are
				// normalised with toBigDecimal, and non-numeric values are kept as they are, which
				// makes Oper.computing return its left operand.
				if (resultVariant.getVt() == 10)
				{
					_returnValue = resultVariant;
				}
				else if (resultVariant.isNumeric())
				{
					_returnValue = new Variant(resultVariant.toBigDecimal());
				}
				else
				{
					_returnValue = resultVariant;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (obj is FieldHExpr)
			{
				FieldHExpr expr = (FieldHExpr)obj;
				return StringUtil.Equals(_field, expr.getFiledName());
			}

			return false;
		}

		public override int GetHashCode()
		{
			return _field.GetHashCode();
		}

		public override void clearStat(int level)
		{
			// Drops the read value at any level, leaving _returnValue null until the next
			// computing call.
			_returnValue = null;
		}
	}
}
