/*
 * Holds a cell's formula text, its parsed expression and its last value. The text is kept only
 * while the expression is missing or has a syntax error. Otherwise it is rebuilt on demand from
 * the expression, prefixed with "=", and cached until the expression changes.
 */
using System;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
	public class ExprData
	{
		private string _formula;
		private Expr.Expr _expr;
		private Variant _value;
		public Expr.Expr Expr
		{
			get
			{
				return this._expr;
			}
			set
			{
				this._expr = value;
				this._formula = null;
			}
		}
		public ExprData(string formula, Expr.Expr expr, Variant value)
		{
			if (expr != null && !expr.IsSyntaxError)
			{
				this._formula = null;
			}
			else
			{
				this._formula = formula;
			}
			this._expr = expr;
			this.Value = value;
		}
		/// <summary>
		/// The expression and text are replaced only when expr differs by Equals, so an unchanged
		/// expression keeps its cached text; the value is always replaced.
		/// </summary>
		public void SetContent(string formula, Expr.Expr expr, Variant value)
		{
			if ((this._expr == null && expr != null) || (this._expr != null && !this._expr.Equals(expr)))
			{
				if (expr != null && !expr.IsSyntaxError)
				{
					this._formula = null;
				}
				else
				{
					this._formula = formula;
				}
				this._expr = expr;
			}
			this.Value = value;
		}
		public string GetFormula(KDSheet sheet, KDCell cll)
		{
			if (this._formula == null && !this._expr.IsSyntaxError)
			{
				this._formula = "=" + this._expr.Decode(sheet, cll);
			}
			return this._formula;
		}
		public void SetFormula(string formula)
		{
			this._formula = formula;
		}
		public Variant Value
		{
			get
			{
				return this._value;
			}
			set
			{
				if (value != null)
				{
					value = Variant.GetBufferedValue(value);
				}
				this._value = value;
			}
		}
		public string ToString()
		{
			return this.Value.ToString();
		}
	}
}
