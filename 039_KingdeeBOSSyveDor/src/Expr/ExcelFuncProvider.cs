/*
 * Implements spreadsheet-style worksheet functions (logic, date parts, math, text, statistics and
 * conditional sums) as public methods that take and return Variant values. Most math functions
 * check their arguments with ValidNumericParam, compute in double, and wrap the result as a
 * VT_BIGDECIMAL Variant through DecimalValue. The statistical functions share one engine: a caller
 * allocates a Variant array indexed by the sSum..sStdev slots, seeds only the slots it wants, and
 * Stat walks every argument (cell blocks over one or more sheets, nested arrays, plain numbers),
 * passing numbers to StatOne, which updates each non-null slot. SUMIF and COUNTIF go through
 * Statif, which builds a comparison formula per cell and evaluates it with the sheet's
 * CalcFormula.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr {
    public class ExcelFuncProvider {

        /// <summary>
        /// Shared instance; the methods keep no per-instance state, and the only mutable static
        /// state is the shared _rand.
        /// </summary>
        public static ExcelFuncProvider Excel_Function = new ExcelFuncProvider();
        /// <summary>
        /// Seeded from the millisecond part of the current time, so the seed is one of 1000 values
        /// (0..999), and the generator is shared by every caller of RAND.
        /// </summary>
        private static Random _rand = new Random(DateTime.Now.Millisecond);

        /* Statistic */

        private static int sSum = 0;
        /// <summary>
        /// Slot indexes into the stats arrays built by the statistics helpers; a slot left null
        /// means that statistic is not gathered, and a seeded slot is the accumulator that the
        /// caller later returns.
        /// </summary>
        private static int sCount = 1;
        private static int sMax = 2;
        private static int sMin = 3;
        private static int sProduct = 4;
        private static int sStdev = 5;
        /// <summary>
        /// Length of each stats array, one past the last slot index, so slots 0..5 exist.
        /// </summary>
        private static int sStats = 6;

        /// <summary>
        /// Returns true at the first argument whose BooleanValue is true and skips the rest; an
        /// empty argument list yields false. Every element must be a Variant, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public Variant OR(Object[] args) {
            Variant result = new Variant(false);

            for (int i = 0; i < args.Length; i++) {
                if (((Variant)args[i]).BooleanValue()) {
                    result.setBoolean(true);
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirror of OR: an empty list yields true, and the first false argument ends the scan with
        /// false.
        /// </summary>
        public Variant AND(Object[] args) {
            Variant result = new Variant(true);

            for (int i = 0; i < args.Length; i++) {
                if (!((Variant)args[i]).BooleanValue()) {
                    result.setBoolean(false);
                    return result;
                }
            }

            return result;
        }

        public Variant NOT(Variant arg) {
            return new Variant(!arg.BooleanValue());
        }

        public Variant TRUE() {
            return new Variant(true);
        }

        public Variant FALSE() {
            return new Variant(false);
        }

        /// <summary>
        /// Takes two or three arguments: condition, then-value, optional else-value. When the
        /// condition is false and no else-value is given, nullVariant is chosen, and any null
        /// result is replaced by 0, so IF(false, x) gives 0. A SyntaxErrorException raised inside
        /// the try is returned as a VT_ERROR Variant instead of propagating to the caller.
        /// </summary>
        public Variant IF(Object[] args) {
            int argLen = args.Length;
            if ((argLen < 2) || (argLen > 3)) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }

            Variant result = null;
            try {
                Variant condition = (Variant)args[0];
                result = ((condition.BooleanValue())
                    ? ((Variant)args[1])
                    : ((argLen == 3) ? (Variant)args[2] : Variant.nullVariant));

                // A null branch value, chosen or defaulted, becomes the integer 0 rather than
                // staying null.
                if (result.IsNull()) {
                    result = new Variant(0);
                }
            } catch (SyntaxErrorException e) {
                result = new Variant(e, Variant.VT_ERROR);
            }

            return result;
        }

        /* date, time */

        public Variant NOW() {
            // Uses the local clock, so the value changes on every evaluation.
            return new Variant(DateTime.Now, Variant.VT_DATE);
        }

        /// <summary>
        /// Converts the Variant to a DateTime and picks one component by index; an index outside
        /// 0..7 leaves the value at 0. The result is a plain integer Variant, not a decimal one.
        /// </summary>
        private static Variant TimeGet(Variant time, int index) {
            DateTime dateTime = time.ToDateTime();

            int value = 0;
            switch (index) {
                case 0: value = dateTime.Year; break;
                case 1: value = dateTime.Month; break;
                case 2: value = dateTime.Day; break;
                case 3: value = dateTime.Hour; break;
                case 4: value = dateTime.Minute; break;
                case 5: value = dateTime.Second; break;
                case 6: value = dateTime.DayOfYear; break;
                // DayOfWeek numbers Sunday as 0 through Saturday as 6, so WEEKDAY of a Monday
                // returns 1.
                case 7: value = (Int32)dateTime.DayOfWeek; break;
            }

            return new Variant(value);
        }

        public Variant YEAR(Variant time) {
            return TimeGet(time, 0);
        }

        public Variant MONTH(Variant time) {
            Variant result = TimeGet(time, 1);

            return result;
        }

        public Variant DAY(Variant time) {
            return TimeGet(time, 2);
        }

        public Variant HOUR(Variant time) {
            return TimeGet(time, 3);
        }

        public Variant MINUTE(Variant time) {
            return TimeGet(time, 4);
        }

        public Variant SECOND(Variant time) {
            return TimeGet(time, 5);
        }

        public Variant YEARDAY(Variant time) {
            return TimeGet(time, 6);
        }

        public Variant WEEKDAY(Variant time) {
            return TimeGet(time, 7);
        }

        /* math */

        private static void ValidNumericParam(string varName, Variant value) {
            // Non-numeric values are reported as ParamType with a tip naming the parameter. The
            // one exception is an error Variant carrying a Div0 SyntaxErrorException, which is
            // rethrown unchanged so that a division by zero inside an argument surfaces with its
            // own error code. Error Variants with any other code fall through to ParamType.
            if (!value.IsNumeric()) {
                if (value.IsError()) {
                    SyntaxErrorException e = (SyntaxErrorException)value.GetValue();
                    if (e.getErrorCode() == ExprErr.Div0) {
                        throw e;
                    }
                }
                string tip = "Parameter [" + varName + "] = " + value.ToString() + " NOT NUMBER";
                ExprErr.goError(ExprErr.ParamType, tip);
            }
        }

        /// <summary>
        /// No numeric check here: the sign comes from comparing zero against the value, so the
        /// comparison result is reversed. For value 5, zero.CompareTo(5) is negative and the result
        /// becomes 1; any positive or negative comparison result is normalized to ±1.
        /// </summary>
        public Variant SIGN(Variant value) {
            Variant zero = new Variant(0);
            int sign = zero.CompareTo(value);

            if (sign > 0) {
                sign = -1;
            } else if (sign < 0) {
                sign = 1;
            }

            return new Variant(sign);
        }

        public Variant ABS(Variant value) {
            ValidNumericParam("value", value);
            // The absolute value is taken in double, so the decimal result carries only double
            // precision.
            return DecimalValue(Math.Abs(value.DoubleValue()));
        }

        /// <summary>
        /// new Decimal(double) throws OverflowException for NaN, infinities and values outside the
        /// decimal range, so functions such as LN(0) or ASIN(2) end with that exception rather than
        /// an ExprErr error.
        /// </summary>
        private Variant DecimalValue(double value) {
            return new Variant(new Decimal(value), Variant.VT_BIGDECIMAL);
        }

        /// <summary>
        /// If the Variant cannot be turned into a decimal and a SyntaxErrorException results, the
        /// value quietly becomes decimal 0.
        /// </summary>
        private Variant DecimalValue(Variant value) {
            try {
                return new Variant(value.ToDecimal(), Variant.VT_BIGDECIMAL);
            } catch (SyntaxErrorException) {
                return DecimalValue(0);
            }
        }

        /// <summary>
        /// Rounds half away from zero by rounding the magnitude and reapplying the sign. Worked
        /// example ROUND(-1234, -2): sign -1, left 1234, round_idx -2, multiplier 100, 1234/100 =
        /// 12.34, Floor(12.84) = 12, 12*100 = 1200, result -1200. A digit of 0 takes the else
        /// branches with a multiplier of 1.
        /// </summary>
        public Variant ROUND(Variant value, Variant digit) {
            ValidNumericParam("value", value);

            // 这一段和ABS()一样
            var left = value.DoubleValue();
            // A zero value gets sign -1, but its magnitude is 0, so the product stays zero.
            double sign = (left > 0 ? 1 : -1);
            left = Math.Abs(left);

            // 正确性检查
            ValidNumericParam("digit", digit);
            // The cast truncates toward zero, so a digit of 2.7 means 2 and -2.7 means -2.
            int round_idx = (int)digit.DoubleValue();
            if (round_idx > 0) {
                // Digits are limited to ±23 so that 10^digit stays a finite double.
                round_idx = Math.Min(round_idx, 23);
            }
            else {
                round_idx = Math.Max(round_idx, -23);
            }

            // 开始爲真四舍五入
            // 1.按digit的符号计算digit次幂, 得到multiplier
            double multipler = Math.Pow(10, ((round_idx>0) ? round_idx : -round_idx));

            // 2.left * multiplier (如果digit为正，否则 / multiplier)
            if (round_idx > 0) {
                // Positive digits shift the decimal point right, e.g. 2.345 becomes about 234.5
                // for digit 2.
                left *= multipler;
            } else {
                left /= multipler;
            }

            // 3.取整
            left = Math.Floor(left + 0.5);

            // 4.left / multiplier (如果digit为正，否则 * multiplier)
            if (round_idx > 0) {
                left /= multipler;
            } else {
                left *= multipler;
            }

            return DecimalValue(left * sign);
        }

        /// <summary>
        /// Decimal.ToInt64 truncates toward zero, so FIX(-3.7) is -3 and FIX(3.7) is 3; values
        /// outside the long range raise OverflowException. The integer is then wrapped back as a
        /// decimal through double.
        /// </summary>
        public Variant FIX(Variant value) {
            ValidNumericParam("value", value);

            long ivalue = Decimal.ToInt64(value.ToDecimal());

            return DecimalValue((double)ivalue);
        }

        /// <summary>
        /// Digits are clamped to ±15. A positive digit returns the value unchanged as a decimal.
        /// Zero or a negative digit floors at that power of ten: FIX(1234.5, -2) scales to 12.345,
        /// floors to 12 and scales back to 1200. Because Math.Floor is used, FIX(-3.7, 0) gives -4,
        /// unlike the one-argument FIX.
        /// </summary>
        public Variant FIX(Variant value, Variant digit) {
            ValidNumericParam("value", value);
            ValidNumericParam("digit", digit);

            int idigit = digit.IntValue();

            if (idigit < -15) {
                idigit = -15;
            } else if (idigit > 15) {
                idigit = 15;
            }

            Decimal newValue;

            if (idigit > 0) {
                newValue = value.ToDecimal();
            } else {
                double dvalue = value.DoubleValue();
                // Math.Pow(10f, idigit) with idigit ≤ 0 divides by the power of ten; the float
                // literal 10f widens to exactly 10.0.
                dvalue *= Math.Pow(10f, idigit);

                // The scaled value is formatted and parsed back before flooring, so Floor works on
                // the value as its text shows it. Both calls use the current culture, which keeps
                // the two consistent.
                string strTmp = dvalue.ToString();

                dvalue = Math.Floor(Double.Parse(strTmp));
                dvalue *= Math.Pow(10f, -idigit);

                newValue = new Decimal(dvalue);
            }

            return new Variant(newValue, Variant.VT_BIGDECIMAL);
        }

        public Variant SQRT(Variant value) {
            ValidNumericParam("value", value);

            double dvalue = value.DoubleValue();

            // Negative input is reported as ParamNeg; zero is allowed and gives 0.
            if (dvalue < 0) {
                ExprErr.goError(ExprErr.ParamNeg, "value");
            }

            return DecimalValue(Math.Sqrt(dvalue));
        }

        public Variant INT(Variant value) {
            ValidNumericParam("value", value);

            // IntPart is applied to a fresh Variant built from the double, so the caller's
            // argument is not changed.
            Variant result = new Variant(value.DoubleValue());

            result.IntPart();

            return DecimalValue(result);
        }

        public Variant LN(Variant value) {
            ValidNumericParam("value", value);

            // Natural logarithm; input 0 or below yields -Infinity or NaN, which DecimalValue
            // cannot convert.
            return DecimalValue(Math.Log(value.DoubleValue()));
        }

        /// <summary>
        /// Change of base: ln(value) / ln(base). A base of 1 divides by ln(1) = 0 and yields an
        /// infinity or NaN.
        /// </summary>
        public static double Log(double value, double basevalue) {
            return Math.Log(value) / Math.Log(basevalue);
        }

        /// <summary>
        /// The base comes first: LOG(2, 8) is the base-2 logarithm of 8.
        /// </summary>
        public Variant LOG(Variant basevalue, Variant value) {
            ValidNumericParam("base", basevalue);
            ValidNumericParam("value", value);

            return DecimalValue(ExcelFuncProvider.Log(value.DoubleValue(), basevalue.DoubleValue()));
        }

        public Variant LOG10(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(ExcelFuncProvider.Log(value.DoubleValue(), 10));
        }

        public Variant EXP(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(Math.Exp(value.DoubleValue()));
        }

        public Variant POWER(Variant x, Variant y) {
            // Both operands are checked under the name "value", so a type error does not say which
            // operand failed.
            ValidNumericParam("value", x);
            ValidNumericParam("value", y);

            return DecimalValue(Math.Pow(x.DoubleValue(), y.DoubleValue()));
        }

        /// <summary>
        /// Computes n - d * IntPart(n / d) with Variant arithmetic instead of double %. For MOD(7,
        /// 3): 7/3 ≈ 2.333, IntPart gives 2, 2*3 = 6, 7 - 6 = 1. temp is a new Variant built from
        /// n, so the in-place Divide, IntPart and Multiply do not touch the argument.
        /// </summary>
        public Variant MOD(Variant n, Variant d) {
            ValidNumericParam("value", n);
            ValidNumericParam("value", d);

            Variant value = new Variant(n.DoubleValue());
            Variant temp = new Variant(n);

            temp.Divide(d);
            temp.IntPart();
            temp.Multiply(d);
            value.Subtract(temp);

            return DecimalValue(value);
        }

        public Variant PI() {
            return DecimalValue(Math.PI);
        }

        public Variant RAND() {
            // NextDouble returns a value in [0, 1), so RAND never returns 1.
            return DecimalValue(_rand.NextDouble());
        }

        public Variant DEGREES(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(value.DoubleValue() * 180.0 / Math.PI);
        }

        public Variant RADIANS(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(value.DoubleValue() * Math.PI / 180.0);
        }

        public Variant SIN(Variant value) {
            ValidNumericParam("value", value);

            // Trigonometric functions take and return radians; use RADIANS and DEGREES to convert.
            return DecimalValue(Math.Sin(value.DoubleValue()));
        }

        public Variant ASIN(Variant value) {
            ValidNumericParam("value", value);

            // Math.Asin and Math.Acos return NaN outside [-1, 1], which DecimalValue cannot
            // convert.
            return DecimalValue(Math.Asin(value.DoubleValue()));
        }

        public Variant COS(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(Math.Cos(value.DoubleValue()));
        }

        public Variant ACOS(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(Math.Acos(value.DoubleValue()));
        }

        public Variant TAN(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(Math.Tan(value.DoubleValue()));
        }

        public Variant ATAN(Variant value) {
            ValidNumericParam("value", value);

            return DecimalValue(Math.Atan(value.DoubleValue()));
        }

        /* string */

        public Variant LEN(Variant value) {
            // Counts UTF-16 code units of the Variant's string form and returns the count as a
            // decimal; the value is not checked as text.
            return DecimalValue(value.ToString().Length);
        }

        public Variant LOWER(Variant value) {
            // The invariant culture makes case mapping the same under every thread culture.
            return new Variant(value.ToString().ToLowerInvariant(), Variant.VT_STRING);
        }

        public Variant UPPER(Variant value) {
            return new Variant(value.ToString().ToUpperInvariant(), Variant.VT_STRING);
        }

        public Variant TRIM(Variant value) {
            return new Variant(value.ToString().Trim(), Variant.VT_STRING);
        }

        /// <summary>
        /// Shared body of LEFT, RIGHT and REPT; any strOP other than "left" or "right" repeats. The
        /// count is truncated to an int, and a negative count is reported as ParamNeg. Examples:
        /// LEFT("abcdef", 2) gives "ab", RIGHT("abcdef", 2) takes start 4 and gives "ef",
        /// REPT("ab", 3) gives "ababab".
        /// </summary>
        private static Variant StringOP(Variant varStr, Variant varCount, string strOP) {
            string str = varStr.ToString();
            Variant varResult = Variant.GetNewEmptyVariant();

            ValidNumericParam("count", varCount);
            int count = (int)varCount.DoubleValue();
            if (count < 0) {
                ExprErr.goError(ExprErr.ParamNeg, "count");
            }

            if (strOP == "left") {
                // Counts longer than the string are cut to its length, so LEFT("ab", 5) returns
                // "ab".
                count = Math.Min(count, str.Length);
                varResult.SetObject(str.Substring(0, count), Variant.VT_STRING);
            } else if (strOP == "right") {
                count = Math.Min(count, str.Length);
                int start = 0;
                // The start index places the last count characters at the end; when count equals
                // the length, the whole string is taken from 0.
                if (str.Length > count) {
                    start = str.Length - count;
                } else {
                    count = str.Length;
                }
                varResult.SetObject(str.Substring(start, count), Variant.VT_STRING);
            } else {
                int nResultLen = str.Length * count;
                // Repeated results are capped at Int16.MaxValue (32767) characters; longer ones
                // are reported as ShouldBe along with the computed length.
                if (nResultLen > Int16.MaxValue) {
                    ExprErr.goError(ExprErr.ShouldBe, "String Length: " + nResultLen.ToString());
                }

                StringBuilder sb = new StringBuilder(nResultLen);
                for (int i = 0; i < count; i++) {
                    sb.Append(str);
                }
                varResult.SetObject(sb.ToString(), Variant.VT_STRING);
            }

            return varResult;
        }

        public Variant LEFT(Variant value, Variant count) {
            return StringOP(value, count, "left");
        }

        public Variant RIGHT(Variant value, Variant count) {
            return StringOP(value, count, "right");
        }

        public Variant REPT(Variant value, Variant count) {
            return StringOP(value, count, "repeat");
        }

        /// <summary>
        /// Needs at least one argument. A cell block argument must be a single cell; its first cell
        /// is read without being created, and an absent cell adds nothing. Every other argument
        /// adds the ToString of its underlying value. The builder starts with room for about ten
        /// characters per argument.
        /// </summary>
        public Variant CONCATENATE(Object[] args) {
            if (args.Length == 0) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }

            StringBuilder sb = new StringBuilder(args.Length*10);
            for (int i = 0; i < args.Length; i++) {
                object value = ((Variant)args[i]).GetValue();
                if (value is CellBlockNode) {
                    CellBlockNode cb = (CellBlockNode)value;
                    if (!cb.IsSingleCell()) {
                        ExprErr.goError(ExprErr.BadValue, null);
                    }

                    KDCell cell = cb.Sheet.GetFirstCell(cb, KDSheet.NOT_CREATE);
                    if (cell != null) {
                        sb.Append(cell.getValue().ToString());
                    }
                }
                else {
                    sb.Append(value.ToString());
                }
            }

            return new Variant(sb.ToString(), Variant.VT_STRING);
        }

        public Variant TEXT(Variant value, Variant format) {
            string str = format.ToString();
            if (str == "") {
                return Variant.GetNewEmptyVariant();
            } else {
                return new Variant("", Variant.VT_STRING);
            }
        }

        /// <summary>
        /// Takes key, target and an optional 1-based start. An empty key returns 1 at once, before
        /// the target is checked. An empty target, a bad start or a key that is not found is
        /// reported as BadValue. The result is the 1-based position: FIND("c", "abcabc", 4)
        /// searches from index 3, finds index 5 and returns 6.
        /// </summary>
        public Variant FIND(Object[] args) {
            if (args.Length < 2 || args.Length > 3) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }

            string strKey, strTarget;
            // Arguments are converted with Object.ToString, not cast to Variant, so the text comes
            // from the argument's own ToString.
            strKey = args[0].ToString();
            if (strKey == "") {
                return new Variant(1);
            }

            strTarget = args[1].ToString();
            if (strTarget == "") {
                ExprErr.goError(ExprErr.BadValue, null);
            }

            int begin;

            begin = 0;
            if (args.Length == 3) {
                Variant varBegin, vBegin;
                varBegin = (Variant)args[2];
                vBegin = Variant.GetNewEmptyVariant();
                // The IsNumeric overload that takes a Variant is relied on to fill vBegin with the
                // numeric value; a start below 1 gives begin < 0 and is rejected.
                if (!varBegin.IsNumeric(vBegin) || (begin = vBegin.IntValue() - 1) < 0) {
                    ExprErr.goError(ExprErr.BadValue, null);
                }
            }

            int pos;
            // String.IndexOf(string, int) compares using the current culture.
            pos = strTarget.IndexOf(strKey, begin);
            if (pos < 0) {
                ExprErr.goError(ExprErr.BadValue, null);
            }

            return DecimalValue(pos + 1);
        }

        public Variant DEC2HEX(Variant value) {
            ValidNumericParam("value", value);

            double dv = value.DoubleValue();
            // Subtracting the truncated value leaves any fractional part; a nonzero remainder
            // means the value is not an integer and is rejected.
            if (dv - (long)dv != 0) {
                ExprErr.goError(ExprErr.ParamType, "VALUE SHOULD BE INTEGER");
            }

            // The X format prints an int in uppercase hex, e.g. 255 gives "FF"; negative values
            // print their 32-bit two's complement, so -1 gives "FFFFFFFF".
            string result = string.Format("{0:X}", (int)dv);
            return new Variant(result, Variant.VT_STRING);
        }

        /// <summary>
        /// Same conversion as DEC2HEX(value), padded on the left with zeros to len characters:
        /// (255, 4) gives "00FF". A result already longer than len is not cut, since the loop count
        /// is then zero or negative; len 0 is allowed.
        /// </summary>
        public Variant DEC2HEX(Variant value, Variant len) {
            ValidNumericParam("value", value);

            double dv = value.DoubleValue();
            if (dv - (long)dv != 0) {
                ExprErr.goError(ExprErr.ParamType, "VALUE SHOULD BE INTEGER");
            }

            ValidNumericParam("len", len);

            int ilen = (int)len.DoubleValue();
            if (ilen < 0) {
                ExprErr.goError(ExprErr.ParamNeg, "LEN");
            }

            string s = string.Format("{0:X}", (int)dv);
            StringBuilder sb = new StringBuilder(s);

            for (int i = ilen - s.Length, j = 0; j < i; j++) {
                sb.Insert(0, '0');
            }

            return new Variant(sb.ToString(), Variant.VT_STRING);
        }

        /// <summary>
        /// Core accumulator loop. Error arguments are rethrown as their SyntaxErrorException. A 3D
        /// block covers every sheet index from its Sheet to getSheet2 inclusive, and a plain block
        /// covers only its own sheet; the same block coordinates are then iterated on each sheet.
        /// Arrays are expanded through StatArray, and any other argument counts only if it tests
        /// numeric, whatever onlyNumber says.
        /// </summary>
        private void Stat(Object[] objs, Variant[] stats, bool excludeHidden, bool onlyNumber) {
            if (objs.Length == 0) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }
            // Counting is enabled only when the caller seeded the sCount slot; `one` is then the
            // decimal 1 that is added per counted item.
            bool f_count = (stats[sCount] != null);

            // varTemp is reused for every numeric test; IsNumeric fills it, and StatOne reads it
            // right away, before the next test overwrites it.
            Variant varTemp = Variant.GetNewEmptyVariant();
            Variant one = f_count ? DecimalValue(1) : null;

            for (int i = 0; i < objs.Length;) {
                Variant var = (Variant)objs[i++];

                if (var.IsError()) {
                    throw (SyntaxErrorException)var.GetValue();
                }

                object target = var.GetValue();

                GARTEDORWorkBook book = null;
                int start = 0;
                // end = -1 with start = 0 marks "no block", and book stays null, so the sheet loop
                // is not entered.
                int end = -1;

                if (target is CellBlock3DNode) {
                    CellBlock3DNode cbn3d = (CellBlock3DNode)target;
                    book = cbn3d.Sheet.Book;
                    start = cbn3d.Sheet.SheetIndex;
                    end = (cbn3d.getSheet2()).SheetIndex;
                } else if (target is CellBlockNode) {
                    CellBlockNode cbn = (CellBlockNode)target;
                    book = cbn.Sheet.Book;
                    start = end = cbn.Sheet.SheetIndex; ;
                }

                // Slots are read once per argument, and null slots pass through so that StatOne
                // skips those statistics.
                Variant sum = stats[sSum];
                Variant count = stats[sCount];
                Variant max = stats[sMax];
                Variant min = stats[sMin];
                Variant product = stats[sProduct];
                Variant stdev = stats[sStdev];
                if (book != null) { //sheet range
                    while (start <= end) {
                        KDSheet sht = book.GetSheet(start);
                        // Both node kinds are cast to CellBlock so their coordinates select the
                        // cells on each sheet in the range, iterated with the ASCENT and CONTENT
                        // flags.
                        ICellsIterator it = sht.GetCellsIterator((CellBlock)target, KDSheet.ASCENT, KDSheet.CONTENT);
                        while (it.MoveNext()) {
                            KDCell c = (KDCell)it.Current;
                            if (!excludeHidden) {
                                // In number mode, a cell holding an error value aborts the whole
                                // statistic by rethrowing its exception; non-numeric cells are
                                // skipped.
                                if (onlyNumber) {
                                    Variant v = c.getValue();
                                    if (v.IsError()) {
                                        throw (SyntaxErrorException)v.GetValue();
                                    }

                                    if (v.IsNumeric(varTemp)) {
                                        StatOne(varTemp, sum, count, max, min, product, stdev, one);
                                    }
                                } else {
                                    // In non-number mode (COUNTA), each cell the iterator yields
                                    // adds one to the count, and no other statistic is updated.
                                    if (f_count) {
                                        stats[sCount].Add(one);
                                    }
                                }
                            }
                        }

                        start++;
                    }
                } else if (var.IsArray()) { //array
                    StatArray(var, stats, excludeHidden, onlyNumber);
                } else if (var.IsNumeric(varTemp)) {//a number
                    StatOne(varTemp, sum, count, max, min, product, stdev, one);
                }
            }
        }

        /// <summary>
        /// Sends each array element back through Stat as a one-element array, so nested arrays
        /// recurse and error elements rethrow. Reusing dummy works because Stat reads its element
        /// before any nested call, and each nested StatArray makes its own array.
        /// </summary>
        private void StatArray(Variant var, Variant[] stats, bool excludeHidden, bool onlyNumber) {
            Object[] vars = (Object[])var.GetValue();
            Object[] dummy = new Object[1];
            for (int i = 0; i < vars.Length; i++) {
                dummy[0] = vars[i];
                Stat(dummy, stats, excludeHidden, onlyNumber);
            }
        }

        /// <summary>
        /// Updates every seeded accumulator with one number: sum adds, product multiplies, count
        /// adds one, and max and min take the value when it compares higher or lower. The stdev
        /// slot collects the sum of squares, which Var uses later.
        /// </summary>
        private void StatOne(Variant var, Variant sum, Variant count, Variant max, Variant min, Variant product, Variant stdev, Variant one) {
            if (sum != null) {
                sum.Add(var);
            }
            if (product != null) {
                product.Multiply(var);
            }
            if (count != null) {
                count.Add(one);
            }
            if (max != null && var.CompareTo(max) > 0) {
                max.SetVariant(var);
            }
            if (min != null && var.CompareTo(min) < 0) {
                min.SetVariant(var);
            }
            if (stdev != null) {
                Variant sqrt = Variant.GetNewEmptyVariant();
                // The three-argument Multiply is used so the square lands in a scratch Variant and
                // var itself keeps the original value for the other slots.
                var.Multiply(var, sqrt);
                stdev.Add(sqrt);
            }
        }

        /// <summary>
        /// Only the sSum slot is seeded, so the decimal 0 passed in is the Variant that comes back
        /// after Stat has added into it.
        /// </summary>
        private Variant Sum(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant result = DecimalValue(0);
            stats[sSum] = result;

            Stat(args, stats, hidden, true);

            return result;
        }

        public Variant SUM(Object[] args) {
            return Sum(args, false);
        }

        /// <summary>
        /// MAX routes through this method and SUBTOTAL through Max below; both seed the maximum
        /// with Decimal.MinValue, so any real number replaces the seed.
        /// </summary>
        private Variant max(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant varMax = new Variant(Decimal.MinValue);
            stats[sMax] = varMax;

            Stat(args, stats, hidden, true);

            // Decimal.MinValue left unchanged means no numeric value was seen, so the result is
            // reported as 0.
            if (varMax.ToDecimal() == Decimal.MinValue) {
                // A range whose largest value is exactly Decimal.MinValue also reads as empty and
                // returns 0.
                varMax.SetDouble(0);
            }

            return DecimalValue(varMax);
        }

        private Variant Max(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant varMax = new Variant(Decimal.MinValue);
            stats[sMax] = varMax;

            Stat(args, stats, hidden, true);

            if (varMax.ToDecimal() == Decimal.MinValue) { //empty range when excludeHidden
                varMax.SetDouble(0);
            }

            return DecimalValue(varMax);
        }

        public Variant MAX(Object[] args) {
            return max(args, false);
        }

        /// <summary>
        /// Seeded with Decimal.MaxValue so the first number always replaces it; only the sMin slot
        /// is gathered.
        /// </summary>
        private Variant Min(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant varMin = new Variant(Decimal.MaxValue);
            stats[sMin] = varMin;

            Stat(args, stats, hidden, true);

            // Decimal.MaxValue left unchanged means no numeric value was seen, so the result is
            // reported as 0.
            if (varMin.ToDecimal() == Decimal.MaxValue) {
                varMin.SetDouble(0);
            }

            return DecimalValue(varMin);
        }

        public Variant MIN(Object[] args) {
            return Min(args, false);
        }

        /// <summary>
        /// With onlyNumber true this is COUNT, counting numeric cells; with it false this is
        /// COUNTA, counting every cell the block iterator yields, and outside blocks only numeric
        /// arguments.
        /// </summary>
        private Variant count(Object[] args, bool hidden, bool onlyNumber) {
            Variant[] stats = new Variant[sStats];
            Variant result = DecimalValue(0);
            stats[sCount] = result;

            Stat(args, stats, hidden, onlyNumber);

            return result;
        }

        public Variant COUNT(Object[] args) {
            return count(args, false, true);
        }

        public Variant COUNTA(Object[] args) {
            return count(args, false, false);
        }

        /// <summary>
        /// Seeds both count and sum; for values 2 and 4, sum 6 is divided by count 2 to give 3.
        /// </summary>
        private Variant Average(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant count = DecimalValue(0);
            Variant sum = DecimalValue(0);
            stats[sCount] = count;
            stats[sSum] = sum;

            Stat(args, stats, hidden, true);

            if (count.ToDecimal() == new Decimal(0)) {
                // With no numeric values the count Variant, which is decimal 0, is returned
                // instead of dividing by zero.
                return count;
            } else {
                sum.Divide(count);
            }

            return sum;
        }

        public Variant AVERAGE(Object[] args) {
            return Average(args, false);
        }

        /// <summary>
        /// The count slot is gathered only to detect empty input: with no numbers the result is 0,
        /// not the product seed of 1. For 2 and 3 the result is 6.
        /// </summary>
        private Variant Product(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant cnt = DecimalValue(0);
            Variant product = DecimalValue(1);
            stats[sCount] = cnt;
            stats[sProduct] = product;

            Stat(args, stats, hidden, true);

            if (cnt.ToDecimal() == new Decimal(0)) {
                return cnt;
            }

            return product;
        }

        public Variant PRODUCT(Object[] args) {
            return Product(args, false);
        }

        public Variant STDEV(Object[] args) {
            Variant result = Var(args, false);

            // Takes the square root of the sample variance from Var, through double.
            return DecimalValue(Math.Sqrt(result.DoubleValue()));
        }

        /// <summary>
        /// Sample variance from one pass: (n·Σx² − (Σx)²) / n / (n − 1). For 2, 4, 4, 4, 5, 5, 7,
        /// 9: n = 8, Σx = 40, Σx² = 232, 8·232 − 1600 = 256, 256/8 = 32, 32/7 ≈ 4.571.
        /// </summary>
        private Variant Var(Object[] args, bool hidden) {
            Variant[] stats = new Variant[sStats];
            Variant count = DecimalValue(0);
            Variant sum = DecimalValue(0);
            Variant stdev = DecimalValue(0);
            stats[sCount] = count;
            stats[sSum] = sum;
            stats[sStdev] = stdev;

            Stat(args, stats, hidden, true);

            // The order matters: stdev is multiplied by count before count is decremented, and sum
            // is squared in place, so after this point sum no longer holds the total.
            stdev.Multiply(count);
            sum.Multiply(sum);
            stdev.Subtract(sum);
            stdev.Divide(count);
            count.Subtract(DecimalValue(1));
            stdev.Divide(count);

            return stdev;
        }

        public Variant VAR(Object[] args) {
            return Var(args, false);
        }

        /// <summary>
        /// The first argument selects the function: 1 to 11, or 101 to 111, which set hidden and
        /// map down by 100. 1 AVERAGE, 2 COUNT, 3 COUNTA, 4 MAX, 5 MIN, 6 PRODUCT, 7 and 8 the
        /// square root of Var, 9 SUM, 10 and 11 Var. SUBTOTAL(109, A1:A3) therefore runs Sum with
        /// hidden set.
        /// </summary>
        public Variant SUBTOTAL(Object[] args, ExprMethod.NeedRangeParams nrp) {
            if (args.Length < 2) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }

            int function;
            bool hidden = false;
            Variant varFunctionCode = (Variant)args[0];
            Variant temp = Variant.GetNewEmptyVariant();
            if (!varFunctionCode.IsNumeric(temp)) {
                ExprErr.goError(ExprErr.ParamType, "Function Number");
            }
            function = temp.IntValue();

            if (function < 1 || (function > 11 && function < 101) || (function > 111)) {
                ExprErr.goError(ExprErr.ParamType, "Function Number");
            }

            // After the range check, any code above 11 lies in 101..111, so subtracting 100 maps
            // it onto 1..11.
            if (function > 11) {
                hidden = true;
                function -= 100;
            }

            for (int i = 1; i < args.Length; i++) {
                object arg = ((Variant)args[i]).GetValue();
                // Each remaining argument must be a single-sheet block; CellBlock3DNode values are
                // rejected even though they are CellBlockNodes.
                if (!(arg is CellBlockNode) || arg is CellBlock3DNode) {
                    ExprErr.goError(ExprErr.ParamType, "Not Range");
                }
            }

            object[] vars = new object[args.Length - 1];
            // Copying from index 1 drops the function code, so only the ranges reach the statistic
            // helpers.
            System.Array.Copy(args, 1, vars, 0, vars.Length);

            Variant result;

            switch (function) {
                case 1: result = Average(vars, hidden); break;
                case 2: result = count(vars, hidden, true); break;
                case 3: result = count(vars, hidden, false); break;
                case 4: result = Max(vars, hidden); break;
                case 5: result = Min(vars, hidden); break;
                case 6: result = Product(vars, hidden); break;
                case 7:
                case 8:
                    result = Var(vars, hidden);
                    double dvalue = result.DoubleValue();
                    result.SetObject(new Decimal(Math.Sqrt(dvalue)), Variant.VT_BIGDECIMAL);
                    break;
                case 9: result = Sum(vars, hidden); break;
                // Only codes 10 and 11 can reach the default, because the range check rejects
                // every other code.
                default: result = Var(vars, hidden); break;
            }

            return result;
        }

        /// <summary>
        /// Splits off a leading run of '=', '&lt;' and '&gt;' as the operator, defaulting to "=",
        /// and quotes the operand unless it already starts with a quote or parses as a double.
        /// Examples: "&gt;=10" stays "&gt;=10", "abc" becomes "=\"abc\"", "&lt;&gt;x" becomes
        /// "&lt;&gt;\"x\"". Double.TryParse uses the current culture.
        /// </summary>
        private static string TextCriteria(string criteria) {
            int n = 0;
            while (n < criteria.Length && (criteria[n] == '=' || criteria[n] == '<' || criteria[n] == '>')) {
                n++;
            }
            string op = (n == 0) ? "=" : criteria.Substring(0, n);
            string operand = criteria.Substring(n);
            double d;
            if (operand.StartsWith("\"") || Double.TryParse(operand, out d)) {
                return op + operand;
            }
            return op + "\"" + operand + "\"";
        }

        /// <summary>
        /// Arguments are range, criteria and an optional sum range; only the sum accumulator is
        /// passed, so Statif does no counting.
        /// </summary>
        public Variant SUMIF(Object[] args, ExprMethod.NeedRangeParams nrp) {
            Variant result = DecimalValue(0);

            Statif(args, result, null);

            return result;
        }

        public Variant COUNTIF(Variant range, Variant criteria, ExprMethod.NeedRangeParams nrp) {
            Variant count = DecimalValue(0);

            // The two arguments are packed into an array so COUNTIF shares Statif's argument
            // handling, with only the count accumulator set.
            Statif(new Object[] { range, criteria }, null, count);

            return count;
        }

        /// <summary>
        /// Parses the criteria, then walks the sum range (or the range itself) and, for each cell
        /// whose partner in the range exists, evaluates a formula such as "A2&gt;=10" on the
        /// range's sheet; when it is true, the sum cell's number is added and/or one is counted.
        /// When the criteria reference is not a single cell, the cell is absent, or the criteria
        /// text is empty, the method returns early and the accumulators keep their seeds of 0.
        /// </summary>
        private void Statif(Object[] objs, Variant sum, Variant count) {
            if (objs.Length < 2 || objs.Length > 3) {
                ExprErr.goError(ExprErr.ParamCount, null);
            }

            object target = ((Variant)objs[0]).GetValue();
            if (!(target is CellBlockNode)) {
                ExprErr.goError(ExprErr.ParamType, "range");
            }

            CellBlockNode cb = (CellBlockNode)target;
            KDSheet sheet = cb.Sheet;
            int col = cb.Col;
            int row = cb.Row;

            string criteria;
            bool quote = false;
            object varTerms = ((Variant)objs[1]).GetValue();
            bool isText = false;
            if (varTerms is CellBlockNode) {
                CellBlockNode cbTerms = (CellBlockNode)varTerms;
                if (!cbTerms.IsSingleCell()) {
                    return;
                }

                KDCell cell = cbTerms.Sheet.GetFirstCell(cbTerms, KDSheet.NOT_CREATE);
                if (cell == null) {
                    return;
                }

                // A criteria cell contributes its formula text, not its computed value.
                criteria = cell.GetFormula();
            } else {
                if (varTerms is String) {
                    isText = true;
                    criteria = (String)varTerms;
                    if (criteria.Length > 0) {
                        char o = criteria[0];
                        // Plain text criteria with no leading operator or sign become an equality
                        // test against a quoted literal, and quote is set so that cells are
                        // compared through LOWER(cellname) below.
                        if (!(o == '=' || o == '>' || o == '<' || o == '-' || o == '+')) {
                            quote = true;
                            criteria = "=\"" + criteria.ToUpperInvariant() + '"';
                        }
                    }
                 } else {
                    criteria = varTerms.ToString();
                }
            }

            if (!isText) {
                if (criteria == null || criteria == "") {
                    return; 
                }
                
                char first = criteria[0];
                // Criteria without a leading operator or sign get "=" prepended, so a criterion of
                // 5 becomes "=5".
                if (first != '=' && first != '>' && first != '<' && first != '-' && first != '+') {
                    criteria = '=' + criteria;
                }
            }

            ICellsIterator sum_it;
            int roffset, coffset;

            //the dimension of sum_range should be same as the range 
            if (objs.Length == 3) {
                object sum_range = ((Variant)objs[2]).GetValue();
                if (!(sum_range is CellBlockNode)) {
                    ExprErr.goError(ExprErr.ParamType, "Sum range");
                }

                // The sum range keeps its own top-left cell but is resized to the range's height
                // and width, so both blocks cover the same number of cells.
                CellBlockNode cbSum = CellBlockNode.GetNewBlock((CellBlockNode)sum_range);
                cbSum.Row2 = cbSum.Row + cb.Height - 1;
                cbSum.Col2 = cbSum.Col + cb.Width - 1;
                // roffset is added to column numbers and coffset to row numbers, mapping each sum
                // cell onto its partner in the range. With range A1:A3 and sum range C1, the
                // column shift is A − C = −2, so C2 is matched with A2.
                roffset = cb.Col - cbSum.Col;
                coffset = cb.Row - cbSum.Row;

                sum_it = cbSum.Sheet.GetCellsIterator(cbSum, KDSheet.ASCENT, KDSheet.CONTENT);
            } else {
                // Without a sum range, each cell iterated is its own criteria cell, so the offsets
                // are zero.
                roffset = 0;
                coffset = 0;
                sum_it = cb.Sheet.GetCellsIterator(cb, KDSheet.ASCENT, KDSheet.CONTENT);
            }
            
            KDCell evalcell;
            Variant val = Variant.GetNewEmptyVariant();
            Variant one = DecimalValue(1);
            while (sum_it.MoveNext()) {
                KDCell cell = (KDCell)sum_it.Current;
                int r = cell.Row + coffset;
                int c = cell.Col + roffset;

                // Cells of the sum range whose partner falls outside the range are skipped; the
                // criteria cell is read without being created, and absent ones are skipped.
                if (cb.Contains(r,c)) {
                    evalcell = sheet.GetCell(r, c, KDSheet.NOT_CREATE);
                    if (evalcell == null) {
                        continue;
                    }

                    // Summing needs a numeric sum cell, whose value IsNumeric places in val;
                    // counting needs no value at all.
                    bool f_vsum = ((sum != null) && cell.getValue().IsNumeric(val));
                    bool f_count = (count != null);

                    if (!(f_vsum || f_count)) {
                        continue;
                    }

                    string about;
                    if (quote) {
                        about = "LOWER(" + evalcell.GetName(true, false) + ")" + criteria;
                    } else {
                        Variant v = evalcell.getValue();
                        if (v.IsString() && (!v.IsNumeric())) {
                            // Non-numeric text cells are compared as quoted literals, their quotes
                            // escaped, with the criteria operand quoted so that the text itself is
                            // not read as a cell reference.
                            about = "\"" + v.ToString().Replace("\"", "\\\"") + "\"" + TextCriteria(criteria);
                        } else {
                            // Other cells are compared by reference, e.g. cell name "A2" with
                            // criteria ">=10" gives "A2>=10".
                            about = evalcell.GetName(true, false) + criteria;
                        }
                    }

                    Variant result = sheet.CalcFormula(about);
                    // CalcFormula evaluates the built expression on the range's sheet, and a true
                    // result adds the sum cell's value and/or one to the count.
                    if (result.BooleanValue()) {
                        if (f_vsum) {
                            sum.Add(val);
                        }
                        if (f_count) {
                            count.Add(one);
                        }
                    }
                }
            }

        }

    }
}
