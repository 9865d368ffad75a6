/*
 * Base class for the formula's operator nodes, each offered as a shared static instance.
 * Subclasses override Action to pop their operands and push a result, and Decode to give their
 * symbol, with the static Compact flag choosing between the bare symbol and a form padded with
 * spaces. ParameterCount tells Expr.GetDecodeList how many operand lists an operator joins when
 * infix text is rebuilt.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    public abstract class ExprOperator : IExprNode
    {
        /// <summary>
        /// While true, Decode returns symbols without surrounding spaces; being static, it switches
        /// every operator at once.
        /// </summary>
        protected static bool Compact = true;
        public static readonly ExprOperator PLUS = new Operator_Plus();
        public static readonly ExprOperator MINUS = new Operator_Subtract();
        public static readonly ExprOperator MULTIPLY = new Operator_Multiply();
        public static readonly ExprOperator DIVIDE = new Operator_Divide();
        public static readonly ExprOperator PERCENT = new Operator_Percent();
        public static readonly ExprOperator POWER = new Operator_Power();
        public static readonly ExprOperator STRCAT = new Operator_Strcat();
        public static readonly ExprOperator NEG = new Operator_Neg();
        public static readonly ExprOperator EQUAL = new Operator_Equal();
        public static readonly ExprOperator G = new Operator_G();
        public static readonly ExprOperator GE = new Operator_GE();
        public static readonly ExprOperator L = new Operator_L();
        public static readonly ExprOperator LE = new Operator_LE();
        public static readonly ExprOperator NE = new Operator_NE();
        public static readonly ExprOperator LP = new Operator_LP();
        public static readonly ExprOperator RP = new Operator_RP();
        public static readonly ExprOperator COMMA = new Operator_Comma();
        public static readonly ExprOperator COLON = new Operator_Colon();
        public static readonly ExprOperator PARAMETERMARK = new Operator_ParameterMark();
        protected int _parameterCount;
        protected ExprOperator()
        {
            // Binary by default; a unary operator such as NEG sets 1 in its own constructor.
            _parameterCount = 2;
        }

        public abstract string Decode(object exprDomain, object owner);
        /// <summary>
        /// Type 1 is what Expr.GetDecodeList handles as an operator; subclasses may return other
        /// types.
        /// </summary>
        public virtual int GetCustomType()
        {
            return 1;
        }

        /// <summary>
        /// The base Action leaves the stack untouched.
        /// </summary>
        public virtual void Action(ExprOPStack stack, object exprOwner)
        {
        }

        public int ParameterCount
        {
            get { return _parameterCount; }
        }

        public override String ToString()
        {
            // Gives the symbol with no domain or owner.
            return Decode(null, null);
        }
    }
}
