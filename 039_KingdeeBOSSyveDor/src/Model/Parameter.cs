/*
 * Pairs an expression method with its argument array and an owner, and carries a Value set by
 * callers. The owner is either a KDCell or an ICalculable, and GetSheet reaches the sheet through
 * whichever it is. ProperArgs is derived from the method on first read and cached. Parameters
 * order by their arguments element by element, then by argument count, then by owner.
 */
using Kingdee.BOS.SyveDor.Expr;
using System;

namespace Kingdee.BOS.SyveDor.Model
{
    public class Parameter : IComparable
    {
        private ExprMethod _em;
        private object[] _args;
        private object[] _properArgs;
        private System.IComparable _owner;
        private object _value;

        public Parameter(ExprMethod em, object[] args, IComparable owner)
        {
            this._em = em;
            // A null argument list becomes an empty array, so CompareTo can always read Length.
            this._args = (args == null) ? new object[0] : args;
            this._owner = owner;
        }

        public ExprMethod ExprMethod
        {
            get
            {
                return this._em;
            }
        }

        public object[] Args
        {
            get
            {
                return this._args;
            }
        }

        public object[] ProperArgs
        {
            get
            {
                // The result is cached after the first computation. Without a method, the value
                // stays null and the check runs again on each read.
                if (this._properArgs == null
                    // protect external functions itself
                    && this._em != null)
                {
                    this._properArgs = this._em.GetProperArgs(this._args);
                }
                return this._properArgs;
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        public object Owner
        {
            get
            {
                return this._owner;
            }
        }

        public KDSheet GetSheet()
        {
            KDSheet sheet = null;
            if (this._owner is KDCell)
            {
                sheet = ((KDCell)this._owner).getSheet();
            }
            else
            {
                // Any owner that is not a KDCell must implement ICalculable, otherwise this cast
                // throws InvalidCastException.
                sheet = ((Util.ICalculable)this._owner).GetSheet();
            }
            return sheet;
        }

        /// <summary>
        /// Args (1, 2) against (1, 3) gives the result of comparing 2 with 3. Args (1, 2) against
        /// (1, 2, 5) gives -1, because the shorter list sorts first. Equal args fall back to
        /// comparing owners. Any non-Parameter object makes this one sort first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this == obj)
            {
                return 0;
            }
            int ret = -1;
            if (obj is Parameter)
            {
                Parameter other = (Parameter)obj;
                ret = 0;
                int commLen = Math.Min(this._args.Length, other._args.Length);
                for (int i = 0; i < commLen; i++)
                {
                    // Each argument must implement IComparable, since it is cast before
                    // comparison.
                    if ((ret = ((IComparable)this._args[i]).CompareTo(other._args[i])) != 0)
                    {
                        break;
                    }
                }
                if (ret == 0)
                {
                    if (this._args.Length != other._args.Length)
                    {
                        ret = (commLen < this._args.Length) ? 1 : -1;
                    }
                    if (ret == 0)
                    {
                        ret = this._owner.CompareTo(other._owner);
                    }
                }
            }
            return ret;
        }
    }
}
