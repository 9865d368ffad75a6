/*
 * Evaluates comparison and postfix operators on a Variant operand stack and renders each operator
 * back to text. Each Action pops its operands with the right operand first, computes a new Variant
 * and pushes it back. A SyntaxErrorException is stored in the pushed value under type 13 instead
 * of being thrown. Decode adds spaces around the symbol unless Compact is set.
 */
using System;
using Kingdee.BOS.SyveDor.Util;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Model;
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_LE : ExprOperator
	{
		public override void Action(ExprOPStack stack, object exprOwner)
		{
			// The right operand sits on top of the stack, so it is popped first and v is the left
			// side, giving v <= v2.
			Variant v2 = stack.Pop();
			Variant v = stack.Pop();
			Variant vResult = Variant.GetNewEmptyVariant();
			try
			{
				v.NotGreaterThan(v2, vResult);
			}
			catch (SyntaxErrorException ex)
			{
				// The failure becomes the pushed result, so evaluation goes on with an error value
				// rather than an exception.
				vResult.SetObject(ex, 13);
			}
			stack.Push(vResult);
		}
		public override string Decode(object exprDomain, object owner)
		{
			if (!Compact)
			{
				return " <= ";
			}
			return "<=";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_NE : ExprOperator
	{
		public override void Action(ExprOPStack stack, object exprOwner)
		{
			Variant v2 = stack.Pop();
			Variant v = stack.Pop();
			Variant vResult = Variant.GetNewEmptyVariant();
			try
			{
				// Not-equal is computed as equality followed by negation.
				v.Equals(v2, vResult);
				// An error result is left unnegated so the stored error is not overwritten.
				if (!vResult.IsError())
				{
					vResult.Not();
				}
			}
			catch (SyntaxErrorException ex)
			{
				vResult.SetObject(ex, 13);
			}
			stack.Push(vResult);
		}
		public override string Decode(object exprDomain, object owner)
		{
			if (!Compact)
			{
				return " <> ";
			}
			return "<>";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_Postfix : ExprOperator
	{
		protected Operator_Postfix()
		{
			// Postfix operators take no stack parameters unless a subclass sets its own count, as
			// the comma does.
			base._parameterCount = 0;
		}
		public override int GetCustomType()
		{
			return 2;
		}
		public override string Decode(object exprDomain, object owner)
		{
			return "";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_Percent : Operator_Postfix
	{
		public override void Action(ExprOPStack stack, object exprOwner)
		{
			Variant v = stack.Pop();
			Variant vResult;
			try
			{
				// For example, 50 gives 0.5.
				vResult = new Variant(v.DoubleValue() * 0.01);
			}
			catch (SyntaxErrorException ex)
			{
				vResult = new Variant(ex, 13);
			}
			stack.Push(vResult);
		}
		public override string Decode(object exprDomain, object owner)
		{
			return "%";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_Comma : Operator_Postfix
	{
		protected internal Operator_Comma()
		{
			// The comma sets two parameters, unlike the zero of its base.
			base._parameterCount = 2;
		}
		public override string Decode(object exprDomain, object owner)
		{
			if (!Compact)
			{
				return ", ";
			}
			return ",";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_Colon : Operator_Postfix
	{
		public override string Decode(object exprDomain, object owner)
		{
			return ":";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_LP : ExprOperator
	{
		/// <summary>
		/// Parentheses report custom type 3 and define no Action of their own.
		/// </summary>
		public override int GetCustomType()
		{
			return 3;
		}
		public override string Decode(object exprDomain, object owner)
		{
			if (!Compact)
			{
				return "( ";
			}
			return "(";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_RP : ExprOperator
	{
		public override int GetCustomType()
		{
			return 3;
		}
		public override string Decode(object exprDomain, object owner)
		{
			if (!Compact)
			{
				return " )";
			}
			return ")";
		}
	}
}
namespace Kingdee.BOS.SyveDor.Expr
{
	internal class Operator_ParameterMark : ExprOperator
	{
		public override int GetCustomType()
		{
			return 9;
		}
		public override string Decode(object exprDomain, object owner)
		{
			return "";
		}
	}
}
