/*
 * Binary arithmetic node over two AbstractHExpr children, the kind of expression that VExpr
 * aggregates. getExprString uses the same priority-based bracket rules as CompositeExpr. computing
 * evaluates the whole subtree eagerly on every call, with no check for settled values. Through
 * ICompositeExpr, either composite class can read this node's operator when deciding brackets.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	public class CompositeHExpr : AbstractHExpr, ICompositeExpr
	{
		private AbstractHExpr _leftExpr;
		private Oper _op;
		private AbstractHExpr _rightExpr;

		public CompositeHExpr(AbstractHExpr leftExpr, Oper op, AbstractHExpr rightExpr)
		{
			_leftExpr = leftExpr;
			_op = op;
			_rightExpr = rightExpr;
		}

		public override string getExprString()
		{
			char lbracket = '(';
			char rbracket = ')';
			char separator = ' ';

			StringBuilder expr = new StringBuilder();
			bool ifUseBracket = false;

			if (_leftExpr is ICompositeExpr)
			{
				if (((ICompositeExpr)_leftExpr).getOper().getPriority() < _op.getPriority())
				{// 当左边是复合表达式且优先级小于当前表达式，则用括号包起来
					ifUseBracket = true;
					expr.Append(lbracket);
				}
			}
			expr.Append(_leftExpr.getExprString());
			if (ifUseBracket)
			{
				expr.Append(rbracket);
			}
			expr.Append(separator);
			expr.Append(_op.ToString());
			expr.Append(separator);

			ifUseBracket = false;
			if (_rightExpr is ICompositeExpr)
			{
				if (((ICompositeExpr)_rightExpr).getOper().getPriority() <= _op.getPriority())
				{// 当右边是复合表达式且优先级不高于当前表达式，则用括号包起来
					ifUseBracket = true;
					expr.Append(lbracket);
				}
			}
			expr.Append(_rightExpr.getExprString());
			if (ifUseBracket)
			{
				expr.Append(rbracket);
			}

			return expr.ToString();
		}

		public override AbstractExpr runtimeClone()
		{
			// The casts require the clone of every AbstractHExpr to be an AbstractHExpr as well;
			// otherwise they throw InvalidCastException.
			AbstractHExpr leftExpr = (AbstractHExpr)_leftExpr.runtimeClone();
			AbstractHExpr rightExpr = (AbstractHExpr)_rightExpr.runtimeClone();
			return new CompositeHExpr(leftExpr, _op, rightExpr);
		}

		public override void computing(IWidgetExecuteHelper helper, string ds)
		{
			// Both children are re-evaluated against ds on every call, and the operator is always
			// applied, so _returnValue reflects the latest child values.
			_leftExpr.computing(helper, ds);
			_rightExpr.computing(helper, ds);
			_returnValue = _op.computing(_leftExpr.getReturnValue(), _rightExpr.getReturnValue());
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
			if (obj is CompositeHExpr)
			{
				CompositeHExpr expr = (CompositeHExpr)obj;
				return _leftExpr.Equals(expr.getLeftExpr()) && _op.Equals(expr.getOper()) && _rightExpr.Equals(expr.getRightExpr());
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Not cached; e.g. child hashes 3 and 5 with operator hash 7 give 3*1000 + 5 + 7 =
			// 3012.
			return (_leftExpr.GetHashCode() * 1000) + _rightExpr.GetHashCode() + _op.GetHashCode();
		}

		public override void clearStat(int level)
		{
			// Only the children hold state: FieldHExpr children drop their value here, while
			// constants keep theirs.
			_leftExpr.clearStat(level);
			_rightExpr.clearStat(level);
		}
	}
}
