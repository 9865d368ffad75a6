/*
 * Wraps a callable function as a formula node, either a reflected MethodInfo on an instance or an
 * IFormula object known by name. Action pops the arguments from the operand stack, converts them
 * to the declared parameter types unless the call is batched, invokes the target and pushes the
 * result as a Variant. A trailing NeedRangeParams parameter marks methods that receive the NRP
 * marker in that slot, and a first parameter of object[] marks methods that take the whole
 * argument set as one value. Any exception from the call itself becomes a BadFunction error.
 */
using System;  
using System.Reflection;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.SyveDor.Util;
using static Kingdee.BOS.SyveDor.Model.Dependents;

namespace Kingdee.BOS.SyveDor.Expr
{
    public class ExprMethod : IExprNode
    {
        /// <summary>
        /// One shared marker is passed in every NeedRangeParams slot; the internal constructor
        /// keeps other assemblies from creating more.
        /// </summary>
        public static readonly NeedRangeParams NRP = new NeedRangeParams();
        public class NeedRangeParams
        {
            internal NeedRangeParams()
            {
            }
        }
        /// <summary>
        /// Shared result pushed whenever a batched call returns null.
        /// </summary>
        private static readonly Variant PEND_RESULT = new Variant(new SyntaxErrorException(ExprErr.PendMethod, ""), 13);

        private bool _batch;
        private MethodInfo _method;
        private object _thisInst;
        private Type[] _paramTypes;
        private bool _bVarietyParams;
        private bool _bNeedRangeParams;
        private string _name;

        /// <summary>
        /// Formula form: there is no MethodInfo, and the whole argument set is passed as a single
        /// object[] to Calcaute. The name is the one the function is registered under.
        /// </summary>
        public ExprMethod(IFormula formula, string name)
        {
            _thisInst = formula;
            _name = name;
            _paramTypes = new Type[1];
            _paramTypes[0] = typeof(object[]);
            _bVarietyParams = true;
        }

        public ExprMethod(object thisInst, MethodInfo method, bool batch)
        {
            _thisInst = thisInst;
            _method = method;
            _batch = batch;
            _bVarietyParams = false;

            // Parameter types are cached once, so Action and GetProperArgs need no reflection per
            // call.
            ParameterInfo[] paramInfos = method.GetParameters();
            _paramTypes = new Type[paramInfos.Length];
            int argIndex = 0;
            foreach (ParameterInfo info in paramInfos)
            {
                _paramTypes[argIndex] = info.ParameterType;
                argIndex++;
            }

            int length = _paramTypes.Length;
            // The variety flag needs a first parameter of object[] that is either the only
            // parameter or followed at the end by NeedRangeParams. Example: M(object[] a,
            // NeedRangeParams p) sets both flags with ParamCount 1, while M(double x,
            // NeedRangeParams p) sets only the range flag.
            if (length == 1 || (length > 1 && _paramTypes[length - 1].Equals(typeof(NeedRangeParams))))
            {
                Type paramType = _paramTypes[0];
                if (paramType.IsArray && paramType.GetElementType() == typeof(object))
                {
                    _bVarietyParams = true;
                }
                if (_paramTypes[length - 1].Equals(typeof(NeedRangeParams)))
                {
                    _bNeedRangeParams = true;
                }
            }
        }

        public string GetName()
        {
            return _method != null ? _method.Name : _name;
        }

        public MethodInfo GetMethod()
        {
            return _method;
        }

        public Object GetThisInstance()
        {
            return _thisInst;
        }

        public int ParamCount
        {
            get
            {
                // The marker parameter is left out, so the count is what the formula itself must
                // supply.
                if (!_bNeedRangeParams)
                {
                    return _paramTypes.Length;
                }
                else
                {
                    return _paramTypes.Length - 1;
                }
            }
        }

        public bool IsBatchMethod
        {
            get { return _batch; }
        }
        public bool IsVarietyParams
        {
            get { return _bVarietyParams; }
        }
        public bool IsNeedRangeParams
        {
            get { return _bNeedRangeParams; }
        }
        public object[] GetProperArgs(object[] args)
        {
            // Every element must be a Variant; a count mismatch goes to ExprErr.goError.
            if (ParamCount != args.Length)
            {
                ExprErr.goError(ExprErr.ParamCount, "");
            }
            object[] aProperArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                aProperArgs[i] = GetProperArg((Variant)args[i], _paramTypes[i]);
            }
            return aProperArgs;
        }

        public override String ToString()
        {
            return _method.Name;
        }

        public int GetCustomType()
        {
            // Methods declared on ExcelFuncProvider report 5 and all others, the IFormula form
            // included, report 4; Expr.GetMethodState turns these into INNERMETHOD and
            // EXTERNMETHOD.
            if (_method != null && _method.DeclaringType == typeof(ExcelFuncProvider))
            {
                return 5;
            }
            return 4;
        }

        public void Action(ExprOPStack stack, object exprOwner)
        {
            object[] args = null;
            // With no parameters args stays null and nothing is popped.
            if (_paramTypes.Length > 0)
            {
                args = new Object[_paramTypes.Length];

                if (IsVarietyParams)
                {
                    // The variety form takes exactly one value off the stack and passes its
                    // underlying object as the first argument; for an IFormula, Calcaute receives
                    // this one-element args array.
                    args[0] = stack.Pop().GetValue();
                    if (IsNeedRangeParams)
                    {
                        args[1] = NRP;
                    }
                }
                else
                {
                    if (_bNeedRangeParams)
                    {
                        args[args.Length - 1] = NRP;
                    }
                    // Filled from the last parameter down because the last argument is on top of
                    // the stack. Batched calls keep the raw Variants, others go through
                    // GetProperArg. These pops and conversions run before the try, so their errors
                    // do not become BadFunction.
                    for (int i = ParamCount - 1; i >= 0; i--)
                    {
                        if (_batch)
                        {
                            args[i] = stack.Pop();
                        }
                        else
                        {
                            args[i] = GetProperArg(stack.Pop(), _paramTypes[i]);
                        }
                    }
                }

            }
            try
            {
                object ret;
                if (_method == null && _thisInst is IFormula)
                {
                    ret = ((IFormula)_thisInst).Calcaute(args);
                }
                else if (_batch)
                {
                    // Batched calls go through the stack's parameter buffer with exprOwner cast to
                    // IComparable; an owner of any other type throws here and is reported as
                    // BadFunction.
                    ret = stack.getParameterBuffer().getValue(this, args, (IComparable)exprOwner);
                }
                else
                {
                    ret = _method.Invoke(_thisInst, args);
                }
                // A null from a batched call yields the shared PEND_RESULT error value, while a
                // null from any other call is wrapped in a new Variant.
                if (_batch && ret == null)
                {
                    stack.Push(PEND_RESULT);
                }
                else if (ret is Variant)
                {
                    stack.Push((Variant)ret);
                }
                else
                {
                    Variant result = new Variant(ret);
                    stack.Push(result);
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
                // Every exception from the call or from wrapping its result is reported as
                // BadFunction, carrying the exception's message.
                ExprErr.goError(ExprErr.BadFunction, msg);
            }
        }

        public string Decode(object exprDomain, object owner)
        {
            return _method != null ? _method.Name : _name;
        }

        /**
         * 获取合适的参数
         */
        private object GetProperArg(Variant var, Type cls)
        {
            object rc = null;
            // Variant parameters get the Variant itself; numeric values are converted to the
            // requested primitive type, and any other parameter type receives the raw value.
            if (cls == typeof(Variant))
            {
                rc = var;
            }
            else if (var.IsNumber())
            {
                if (cls == typeof(int))
                {
                    rc = var.IntValue();
                }
                else if (cls == typeof(long))
                {
                    rc = var.LongValue();
                }
                else if (cls == typeof(float))
                {
                    rc = var.FloatValue();
                }
                else if (cls == typeof(double))
                {
                    rc = var.DoubleValue();
                }
                else if (cls == typeof(char))
                {
                    rc = var.CharValue();
                }
                else if (cls == typeof(byte))
                {
                    rc = var.ByteValue();
                }
                else if (cls == typeof(short))
                {
                    rc = var.ShortValue();
                }
                else
                {
                    rc = var.GetValue();
                }
            }
            else if (var.GetVt() == 10)
            {
                // A type code 10 value bound for a numeric parameter is first parsed with
                // IsNumeric; on success the parsed Variant runs through this method again in place
                // of the text, so text such as 12 for an int parameter is retried as the parsed
                // value. Text that does not parse is passed as its raw value.
                if (IsNumericClsType(cls))
                {
                    Variant varNum = Variant.GetNewEmptyVariant();

                    if (var.IsNumeric(varNum))
                    {
                        return GetProperArg(varNum, cls);
                    }
                }
                rc = var.GetValue();
            }
            else
            {
                rc = var.GetValue();
            }
            return rc;
        }

        private bool IsNumericClsType(Type cls)
        {
            return (cls == typeof(short) || cls == typeof(int) || cls == typeof(long)
                || cls == typeof(float) || cls == typeof(double) || cls == typeof(byte)
                || cls == typeof(Variant) || cls == typeof(char));
        }
    }
}
