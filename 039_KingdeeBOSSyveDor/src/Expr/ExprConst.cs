/*
 * Wraps one fixed Variant as a formula operand: Action pushes it unchanged and Decode prints it
 * back as formula text. Equality compares the Variant's type code and then its value. The nested
 * Buffer keeps a table keyed by these constants, through which TRUE and FALSE are obtained.
 */
using System;
using System.Collections;
using Kingdee.BOS;
using Kingdee.BOS.SyveDor.Model;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    public class ExprConst : IExprNode
    {
        public static readonly ExprConst TRUE = ExprConst.Buffer.GetInstance(new ExprConst(Variant.trueVariant));
        public static readonly ExprConst FALSE = ExprConst.Buffer.GetInstance(new ExprConst(Variant.falseVariant));
        /// <summary>
        /// Unlike TRUE and FALSE, this constant is created directly and does not pass through
        /// Buffer.
        /// </summary>
        public static readonly ExprConst DEFAULT_PARAM = new ExprConst(Variant.nullVariant);

        private Variant _value;
        private int _hashCode;
        public ExprConst(Variant value)
        {
            _value = value;
            _hashCode = int.MaxValue;
        }

        public override int GetHashCode()
        {
            // When _hashCode holds int.MinValue, null or empty values get 0 and all others take
            // the Variant's hash; any other stored value is returned as it is.
            if (_hashCode == int.MinValue)
            {
                if (_value.IsNull() || _value.isEmpty())
                {
                    _hashCode = 0;
                }
                else
                {
                    _hashCode = _value.GetHashCode();
                }
            }
            return _hashCode;
        }

        public bool Equals(Object obj)
        {
            if (this == obj)
            {
                return true;
            }
            else if (obj is ExprConst)
            {
                Variant value = ((ExprConst)obj)._value;
                // Values with different type codes are unequal even where Variant.Equals alone
                // might match them.
                if (_value.GetVt() != value.GetVt())
                {
                    return false;
                }
                return _value.Equals(value);
            }
            return false;
        }

        /// <summary>
        ///返回值
        /// </summary>
        /// <returns></returns>
        public Variant GetValue()
        {
            return _value;
        }

        public String ToString()
        {
            return _value.ToString();
        }

        public int GetCustomType()
        {
            return 6;
        }

        public void Action(ExprOPStack stack, object exprOwner)
        {
            stack.Push(_value);

        }

        public string Decode(object exprDomain, object owner)
        {
            object o = _value.GetValue();
            // Cell objects print nothing, cell blocks print themselves, and values with type code
            // 10 (the code Operator_Strcat gives its string result) are wrapped in double quotes,
            // so a text constant abc decodes as "abc".
            if (o is KDCell)
            {
                return "";
            }
            else if (o is CellBlockNode)
            {
                return ((CellBlockNode)o).Decode(exprDomain, owner);
            }
            else
            {
                if (_value.GetVt() == 10)
                {
                    return "\"" + _value.ToString() + "\"";
                }
                else
                {
                    return _value.ToString();
                }
            }
        }
        public static class Buffer
        {
            /// <summary>
            /// Keyed by ExprConst, so lookups rely on its Equals and GetHashCode.
            /// </summary>
            private static readonly Hashtable _conts = new Hashtable(127);
            public static int Size
            {
                get
                {
                    return _conts.Count;
                }
            }

            public static ExprConst GetInstance(ExprConst inExpr)
            {
                ExprConst rc;
                // When the table holds a non-null value for an equal key, that instance is
                // returned; otherwise the key is recorded with a null value and the argument
                // itself is returned.
                object o = _conts[inExpr];
                if (o == null)
                {
                    _conts[inExpr] = null;
                    rc = inExpr;
                }
                else
                {
                    rc = (ExprConst)o;
                }
                return rc;
            }
        }
    }
}
