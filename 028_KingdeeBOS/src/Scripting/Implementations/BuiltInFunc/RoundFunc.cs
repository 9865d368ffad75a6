/*
 * Supplies the script engine's round builtin. The definition registers the key and points to a
 * single executor, which the engine calls through dynamic invocation. The executor picks a decimal
 * or a double path from the first argument, then a one- or two-argument form, and widens any
 * non-int digit count to a BigInteger. Every path rounds halves away from zero, and a negative
 * digit count rounds to tens, hundreds and so on.
 */
using System;
using System.Dynamic;
using IronPython.Modules;
using Kingdee.BOS.Scripting.Implementations;
using Microsoft.Scripting.Utils;
using Builtin = IronPython.Modules.Builtin;
using BigInteger = System.Numerics.BigInteger;

namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    /// <summary>
    /// round内建函数
    /// 
    /// BOS中的round函数四舍六入五成双存在问题。比如round(97915.185, 2)结果为97915.18，而正常结果应该是97915.19
    /// 所以这里特地优化round函数
    /// </summary>
    internal class RoundFuncDefine : IBuiltInFuncDefine
    {
        public string GetFuncKey()
        {
            return "round";
        }

        public BuiltInType GetBuiltInType()
        {
            return BuiltInType.DlrInvoke;
        }

        public BuiltInFuncExecutor GetFuncExecutor()
        {
            return RoundFunc.Instance;
        }

        public object GetFuncDelegate()
        {
            // No delegate is supplied; the executor returned above does all the work.
            return null;
        }
    }

    internal class RoundFunc : BuiltInFuncExecutor
    {
        /// <summary>
        /// One shared, stateless instance; the private constructor keeps it the only one.
        /// </summary>
        public static readonly RoundFunc Instance = new RoundFunc();

        private RoundFunc()
        {
        }

        public override bool TryInvoke(InvokeBinder binder, object[] args, out object result)
        {
            // Zero arguments, or more than two, fall through to a false return with a null result.
            if (args != null && args.Length > 0)
            {
                if (args[0] is decimal)
                {
                    decimal number = (decimal)args[0];

                    if (args.Length == 1)
                    {
                        result = Round(number);
                        return true;
                    }
                    else if (args.Length == 2)
                    {
                        if (args[1] is int)
                        {
                            result = Round(number, (int)args[1]);
                            return true;
                        }
                        else
                        {
                            // A digit count of another integer type, such as long or BigInteger,
                            // is widened before rounding.
                            result = Round(number, ImplicitToBigInteger(args[1]));
                            return true;
                        }
                    }
                }
                else
                {
                    double number = Convert.ToDouble(args[0]);
                    if (args.Length == 1)
                    {
                        result = Round(number);
                        return true;
                    }
                    else if (args.Length == 2)
                    {
                        if (args[1] is int)
                        {
                            result = Round(number, (int)args[1]);
                            return true;
                        }
                        else 
                        {
                            result = Round(number, ImplicitToBigInteger(args[1]));
                            return true;
                        }
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Widens any built-in integer type to BigInteger. Any other type, including float and
        /// decimal, throws. A null argument fails at GetType with a NullReferenceException.
        /// </summary>
        private BigInteger ImplicitToBigInteger(object srcVal)
        {
            if (srcVal is BigInteger)
            {
                return (BigInteger)srcVal;
            }

            BigInteger bigIntVal = BigInteger.Zero;
            if (srcVal is byte)
            {
                bigIntVal = (byte)srcVal;
            }
            else if (srcVal is int)
            {
                bigIntVal = (int)srcVal;
            }
            else if (srcVal is long)
            {
                bigIntVal = (long)srcVal;
            }
            else if (srcVal is sbyte)
            {
                bigIntVal = (sbyte)srcVal;
            }
            else if (srcVal is short)
            {
                bigIntVal = (short)srcVal;
            }
            else if (srcVal is uint)
            {
                bigIntVal = (uint)srcVal;
            }
            else if (srcVal is ulong)
            {
                bigIntVal = (ulong)srcVal;
            }
            else if (srcVal is ushort)
            {
                bigIntVal = (ushort)srcVal;
            }
            else
            {
                throw new Exception($"cannot ImplicitToBigInteger {srcVal.GetType()}");
            }
            return bigIntVal;
        }

        private static decimal Round(decimal number)
        {
            return Math.Round(number, 0, MidpointRounding.AwayFromZero);
        }

        private static decimal Round(decimal number, int ndigits)
        {
            if (ndigits < 0)
            {
                // Beyond 28 places left of the point every decimal rounds to zero, and 10^29 would
                // not fit in a decimal, so the factor loop is skipped.
                if (ndigits < -28)
                {
                    return new decimal(0);
                }
                decimal factor = 1m;
                // Builds 10^-ndigits exactly in decimal; for -2 the factor is 100.
                for (int i = 0; i < -ndigits; i++)
                {
                    factor *= 10m;
                }
                // Example: 1250m with -2 divides to 12.5, rounds away from zero to 13, and scales
                // back to 1300.
                return Math.Round(number / factor, 0, MidpointRounding.AwayFromZero) * factor;
            }
            return Math.Round(number, ndigits, MidpointRounding.AwayFromZero);
        }

        // Floats round half away from zero too, as the builtin round of the Python 2 engine did
        // (the Python 3 engine's builtin rounds half to even and needs a code context).
        private static double Round(double number)
        {
            return Math.Round(number, 0, MidpointRounding.AwayFromZero);
        }

        private static double Round(double number, int ndigits)
        {
            // Math.Round on a double accepts only 0 to 15 digits, so only that range is passed
            // straight through.
            if (ndigits >= 0 && ndigits <= 15)
            {
                return Math.Round(number, ndigits, MidpointRounding.AwayFromZero);
            }
            if (ndigits > 15)
            {
                // A count above 15 returns the value unchanged instead of calling Math.Round.
                return number;
            }
            // Example: 1250.0 with -2 gives a scale of 100, so 12.5 rounds to 13 and scales back
            // to 1300.0.
            double scale = Math.Pow(10, -ndigits);
            return Math.Round(number / scale, 0, MidpointRounding.AwayFromZero) * scale;
        }

        private static double Round(double number, BigInteger bigInt)
        {
            int ndigits;
            // A count that fits in an int takes the int overload.
            if (bigInt.AsInt32(out ndigits))
            {
                return Round(number, ndigits);
            }
            // A count too large for an int keeps every digit, and one too negative rounds
            // everything to zero.
            return bigInt > 0 ? number : 0.0;
        }

        private static decimal Round(decimal number, BigInteger bigInt)
        {
            int ndigits;
            if (bigInt.AsInt32(out ndigits))
            {
                return Round(number, ndigits);
            }

            // This follows the same rule as the double form: a huge positive count keeps the
            // value, and a huge negative count gives zero.
            if (bigInt > 0)
            {
                return number;
            }
            return new decimal(0);
        }
    }
}
