/*
 * Binary node of the grid formula tree: it joins two AbstractExpr children with an Oper.
 * getExprString prints the node as text, adding only the brackets that operator priority needs.
 * computing and confirmReturnValue first pass work down to any child whose value is still unsure,
 * and combine the two child values only once both are settled. clearStat sends resets to both
 * children. Equality is structural, and the hash is cached.
 */
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	/// <summary>
	/// 复合表达式
	/// </summary>
	public class CompositeExpr : AbstractExpr, ICompositeExpr
	{
		/// <summary>
		/// Children and operator are set only by the constructor; runtimeClone builds a new node
		/// rather than changing them.
		/// </summary>
		private AbstractExpr _leftExpr;
		private Oper _op;
		private AbstractExpr _rightExpr;
		/// <summary>
		/// Filled lazily by GetHashCode, where zero means not yet computed; a hash that really
		/// comes out as zero is recomputed on each call.
		/// </summary>
		private int _hashCode;

		public CompositeExpr(AbstractExpr leftExpr, Oper op, AbstractExpr rightExpr)
		{
			_leftExpr = leftExpr;
			_op = op;
			_rightExpr = rightExpr;
		}

		/// <summary>
		/// Brackets are added only around a child whose operator binds less tightly than this one,
		/// e.g. (a + b) * c. A left child of equal priority is printed bare; a right one is bracketed.
		/// </summary>
		public override string getExprString()
		{
			StringBuilder expr = new StringBuilder();
			bool ifUseBracket = false;

			// The left child is bracketed only when its priority is strictly lower, so a - b under
			// + prints bare as a - b + c, which reads the same left to right.
			if (_leftExpr is ICompositeExpr)
			{
				if (((ICompositeExpr)_leftExpr).getOper().getPriority() < _op.getPriority())
				{// 当左边是复合表达式且优先级小于当前表达式，则用括号包起来
					ifUseBracket = true;
					expr.Append("(");
				}
			}
			expr.Append(_leftExpr.getExprString());
			if (ifUseBracket)
			{
				expr.Append(")");
			}
			expr.Append(' ');
			expr.Append(_op.ToString());
			expr.Append(' ');

			ifUseBracket = false;
			// The right side uses <= so equal priority is also bracketed: a - (b - c) keeps its
			// grouping, whereas printed bare it would read as (a - b) - c.
			if (_rightExpr is ICompositeExpr)
			{
				if (((ICompositeExpr)_rightExpr).getOper().getPriority() <= _op.getPriority())
				{// 当右边是复合表达式且优先级不高于当前表达式，则用括号包起来
					ifUseBracket = true;
					expr.Append("(");
				}
			}
			expr.Append(_rightExpr.getExprString());
			if (ifUseBracket)
			{
				expr.Append(")");
			}

			return expr.ToString();
		}

		public override AbstractExpr runtimeClone()
		{
			// Both children are cloned deeply while the Oper is shared, since the four Oper
			// objects are fixed singletons; _returnValue and _hashCode are not carried over.
			AbstractExpr leftExpr = _leftExpr.runtimeClone();
			AbstractExpr rightExpr = _rightExpr.runtimeClone();
			return new CompositeExpr(leftExpr, _op, rightExpr);
		}

		public override void computing(IWidgetExecuteHelper helper, string ds)
		{
			// Only children that are still unsure are asked to compute, so a child whose value was
			// settled earlier keeps it across calls.
			if (_leftExpr.isReturnValueUnsure())
			{// 如果返回值没确定，则把计算操作委托给左值表达式
				_leftExpr.computing(helper, ds);
			}
			if (_rightExpr.isReturnValueUnsure())
			{// 如果返回值没确定，则把计算操作委托给右值表达式
				_rightExpr.computing(helper, ds);
			}

			// 左表达式和右表达式返回值都确定后就可以做组合运算了，这里返回的都是确定值(isEmpty == false, represent text value)
			if (!_leftExpr.isReturnValueUnsure()
				&& !_rightExpr.isReturnValueUnsure())
			{// 如果左右值表达式的返回值都已经确定，则做组合运算
				// If either child is still unsure, _returnValue is left as it was; combining waits
				// for a later computing or confirmReturnValue call.
				_returnValue = _op.computing(_leftExpr.getReturnValue(), _rightExpr.getReturnValue());
			}
		}

		public override void clearStat(int level)
		{
			// The reset goes only to the children; this node keeps its last _returnValue until it
			// is combined again.
			_leftExpr.clearStat(level);
			_rightExpr.clearStat(level);
		}

		public override void confirmReturnValue(int level)
		{
			// Lets unsure children settle at the given level, for example an aggregate confirmed
			// at its group level, then combines them once both sides are settled.
			if (_leftExpr.isReturnValueUnsure())
			{// 如果返回值没确定，则把计算操作委托给左值表达式
				_leftExpr.confirmReturnValue(level);
			}
			if (_rightExpr.isReturnValueUnsure())
			{// 如果返回值没确定，则把计算操作委托给右值表达式
				_rightExpr.confirmReturnValue(level);
			}

			// 运算操作的结果跟表达式无关，而是跟左值表达式和右值表达式的返回值相关
			if (!_leftExpr.isReturnValueUnsure()
				&& !_rightExpr.isReturnValueUnsure())
			{// 如果左右值表达式的返回值都已经确定，则做组合运算
				_returnValue = _op.computing(_leftExpr.getReturnValue(), _rightExpr.getReturnValue());
			}
		}

		public AbstractExpr getLeftExpr()
		{
			return _leftExpr;
		}

		public AbstractExpr getRightExpr()
		{
			return _rightExpr;
		}

		public Oper getOper()
		{
			return _op;
		}

		public override bool Equals(object obj)
		{
			if (obj is CompositeExpr)
			{
				CompositeExpr expr = (CompositeExpr)obj;
				// Structural and order-sensitive, so a + b does not equal b + a; Oper is compared
				// by reference, which works because only four Oper objects exist.
				return _leftExpr.Equals(expr.getLeftExpr()) && _op.Equals(expr.getOper()) && _rightExpr.Equals(expr.getRightExpr());
			}
			return false;
		}

		public override int GetHashCode()
		{
			if (_hashCode == 0)
			{
				// Combines the left hash, right hash and operator hash in a fixed order with
				// multiplier 21, matching the order-sensitivity of Equals.
				_hashCode = _leftExpr.GetHashCode();
				_hashCode = _hashCode * 21 + _rightExpr.GetHashCode();
				_hashCode = _hashCode * 21 + _op.GetHashCode();
			}

			return _hashCode;
		}
	}
}
