/*
 * Implements binary arithmetic, remainder and bitwise operators for a dynamically typed Variant
 * value, along with conversions between booleans, numbers, strings and dates. Each VarBase
 * subclass handles one left-operand type. It reads the left value, checks the right operand's type
 * code, converts the right value and passes both to a typed Util overload. That overload writes
 * the result into the caller's Variant, widening to a larger type when the exact result no longer
 * fits the operand type. Unsupported operand pairs are reported through ExprErr.goError with a
 * localized message, and day-count offsets are turned into dates by AddCalendar.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// Static helpers with no instance state. The integer overloads of Add, Subtract and Multiply
    /// choose the stored type from the exact value, so callers must read the type back from the
    /// Variant rather than assume it matches the operands.
    /// </summary>
    public sealed class Util
    {
        public static readonly int MAX_PRECISION = 15;
        public static readonly long TEN = 10L;
        /// <summary>
        /// 86,400,000 is 24 × 60 × 60 × 1000, the number of milliseconds in one day.
        /// </summary>
        public static readonly decimal MINI_SECS_OF_DAY = new decimal(86400000);
        /// <summary>
        /// Origin used by the single-argument AddCalendar. It is a mutable static field, so
        /// reassigning it changes the result of every later call on every thread.
        /// </summary>
        public static DateTime baseDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
        /// <summary>
        /// Assigned in the static constructor below, not by an inline initializer.
        /// </summary>
        public static Calendar baseCalendar;
        /// <summary>
        /// FALSE and TRUE are the integer forms returned by BooleanToInt, so booleans count as 0
        /// and 1 in the arithmetic done by VarBoolean and VarByte.
        /// </summary>
        public static readonly int FALSE = 0;
        public static readonly int TRUE = 1;
        public static readonly int QUICKPARSE = 0;
        public static readonly int FULLAFTERQUICK = 2;
        public static readonly int LOCALESNUMINQUICKPARSE = 4;
        public static readonly string[] weekFields = new string[] { "EEE", "EEEE" };
        public static readonly string[] yearFields = new string[] { "yy", "yyyy", "yyyy" };
        public static readonly string[] monthFields = new string[] { "MM", "MMM", "MMMM" };
        public static readonly string timeInAmpmFields = "K:m:s";
        public static readonly string timeInDayFields = "H:m:s";
        public static readonly string ampmFields = "aa";
        public static readonly string dayFields = "dd";
        public static readonly string defaultPattern = "EEE yy MM dd HH:mm:ss";
        /// <summary>
        /// Six rows of three, one row for each ordering of the indices 0, 1 and 2, so every
        /// permutation of three positions appears exactly once.
        /// </summary>
        public static readonly int[,] mix
            = new int[,] { { 0, 1, 2 }, { 0, 2, 1 }, { 1, 2, 0 }, { 2, 1, 0 }, { 1, 0, 2 }, { 2, 0, 1 } };
        static Util()
        {
            // The invariant culture's calendar is the Gregorian calendar, so this value does not
            // depend on the machine's regional settings.
            baseCalendar = CultureInfo.InvariantCulture.Calendar;
        }
        /// <summary>
        /// Same as AddCalendar(baseDate, bd): bd is read as a count of days, possibly fractional,
        /// measured from baseDate.
        /// </summary>
        public static DateTime AddCalendar(decimal bd)
        {
            return AddCalendar(baseDate, bd);
        }
        /// <summary>
        /// Splits bd into whole days and a fraction, then turns the fraction into whole hours,
        /// minutes and seconds, truncating at each step. For example, bd = 1.75 gives 1 day plus
        /// 0.75 × 24 = 18 hours, with no minutes or seconds. Any remainder below one second is
        /// dropped, and a double fraction just under a whole unit is cut down rather than rounded
        /// up.
        /// </summary>
        public static DateTime AddCalendar(DateTime srcCal, decimal bd)
        {
            // Rebuilding from the components drops milliseconds and sub-second ticks of srcCal,
            // and the rebuilt value has DateTimeKind.Unspecified.
            DateTime cal = new System.DateTime(srcCal.Year, srcCal.Month, srcCal.Day, srcCal.Hour, srcCal.Minute, srcCal.Second);
            double datenumber = decimal.ToDouble(bd);
            // The int cast truncates toward zero. For bd = -1.25, days is -1 and the fraction
            // -0.25 becomes -6 hours, so every part carries the same sign as bd.
            int days = (int)datenumber;
            double offsetNum = (datenumber - days) * 24d;
            int offsetHour = (int)offsetNum;
            double offsetMinNum = (offsetNum - offsetHour) * 60d;
            int offsetMin = (int)offsetMinNum;
            int offsetSec = (int)((offsetMinNum - offsetMin) * 60d);
            // All four parts are fixed-length offsets on the same instant, so their order does not
            // change the sum. Each Add call throws ArgumentOutOfRangeException if its step leaves
            // the DateTime range.
            cal = cal.AddDays(days);
            cal = cal.AddHours(offsetHour);
            cal = cal.AddMinutes(offsetMin);
            cal = cal.AddSeconds(offsetSec);
            return cal;
        }
        /// <summary>
        /// Returns TRUE (1) for true and FALSE (0) for false; VarBoolean and VarByte use it before
        /// integer arithmetic.
        /// </summary>
        public static int BooleanToInt(bool val)
        {
            if (val) return Util.TRUE;
            return Util.FALSE;
        }
        public static char BooleanToChar(bool val)
        {
            if (val) return 'T';
            return 'F';
        }
        /// <summary>
        /// Lower-case text, unlike bool.ToString, which produces "True" and "False".
        /// </summary>
        public static string BooleanToString(bool val)
        {
            if (val)
                return "true";
            return "false";
        }
        /// <summary>
        /// First parses val with NumberStyles.Number and the current culture, which accepts a sign,
        /// surrounding spaces, a decimal point and group separators. If that fails, the string is
        /// rebuilt without the commas that sit exactly at three-digit group positions left of the
        /// '.', and then parsed again. When both attempts fail, the result is 0, the value TryParse
        /// leaves in its out argument on failure.
        /// </summary>
        public static decimal StringToNumber(string val)
        {
            decimal ret = new decimal(0);
            bool success
                = decimal.TryParse(val, NumberStyles.Number, null, out ret);
            if (!success)
            {
                // Only the first '.' is taken as the decimal point. Everything from the last
                // character down to and including that '.' is copied in reverse, and the whole
                // buffer is reversed again at the end.
                int decimalPosition = val.IndexOf('.');
                StringBuilder numberBuffer = new StringBuilder(val.Length);
                if (decimalPosition >= 0)
                {
                    for (int i = val.Length - 1; i >= decimalPosition; i--)
                    {
                        numberBuffer.Append(val[i]);
                    }
                }
                // With no '.', the whole string is treated as the integer part and the fraction
                // loop above has copied nothing.
                if (decimalPosition < 0)
                    decimalPosition = val.Length;
                // groupPosition is the index where a ',' is expected: four characters left of the
                // decimal point, which leaves three integer digits after it.
                int groupPosition = decimalPosition - 4;
                for (int i = (decimalPosition - 1); i >= 0; i--)
                {
                    if (i == groupPosition)
                    {
                        char c = val[i];
                        // A comma at the expected index is skipped. The next comma is then
                        // expected four characters further left, three digits plus the comma
                        // itself.
                        if (c == ',')
                        {
                            groupPosition = groupPosition - 4;
                        }
                        else
                        {
                            // A non-comma at the expected index is kept and the expectation moves
                            // three characters left. A string with no commas, such as "1234567",
                            // is therefore copied through unchanged.
                            groupPosition = groupPosition - 3;
                            numberBuffer.Append(c);
                        }
                    }
                    else
                        numberBuffer.Append(val[i]);
                }
                // Trace for "12,345.6": the fraction pass gives "6.", the integer pass appends 5,
                // 4 and 3, skips the comma at index 2, then appends 2 and 1. The buffer "6.54321"
                // reverses to "12345.6".
                char[] numberChars = numberBuffer.ToString().ToCharArray();
                Array.Reverse(numberChars);
                string numberString = new string(numberChars);
                success
                = decimal.TryParse(numberString, NumberStyles.Number, null, out ret);
            }
            return ret;
        }
        /// <summary>
        /// The comparison is case-sensitive (ignoreCase is false), so only exactly "true" yields
        /// true. "True", "false", null and any other text all yield false.
        /// </summary>
        public static bool StringToBoolean(string val)
        {
            if (string.Compare(val, "true", false) == 0)
                return true;
            else if (string.Compare(val, "false", false) == 0)
                return false;
            return false;
        }
        /// <summary>
        /// Parses with the current culture. A null or unparsable string yields DateTime.MinValue,
        /// the value TryParse writes to its out argument on failure.
        /// </summary>
        public static DateTime StringToDate(string src)
        {
            DateTime ret;
            DateTime.TryParse(src, out ret);
            return ret;
        }
        /// <summary>
        /// The sum is computed in int, so it is exact. It stays a byte when it lies in 0–255 and is
        /// widened otherwise; for example, 200 + 100 = 300 is stored with SetShort.
        /// </summary>
        public static void Add(byte left, byte right, Variant result)
        {
            int ret = left + right;
            // (byte)ret keeps only the low eight bits, so the comparison holds exactly when ret is
            // in 0..255.
            if (ret == (byte)ret)
            {
                result.SetByte((byte)ret);
            }
            else
            {
                result.SetShort((short)ret);
            }
        }
        /// <summary>
        /// Two shorts sum to at most 65534 in magnitude, which is exact in int. Sums outside
        /// -32768..32767 are stored as int; for example, 30000 + 30000 = 60000 goes through SetInt.
        /// </summary>
        public static void Add(short left, short right, Variant result)
        {
            int ret = left + right;
            if (ret == (short)ret)
            {
                result.SetShort((short)ret);
            }
            else
            {
                result.SetInt(ret);
            }
        }
        /// <summary>
        /// Both operands are widened to long before adding, so the sum cannot wrap. int.MaxValue +
        /// 1 = 2147483648 fails the (int) round trip and is stored with SetLong.
        /// </summary>
        public static void Add(int left, int right, Variant result)
        {
            long ret = (long)left + (long)right;
            if (ret == (int)ret)
            {
                result.SetInt((int)ret);
            }
            else
            {
                result.SetLong(ret);
            }
        }
        /// <summary>
        /// This sum can wrap in long, which is possible only when both operands have the same sign.
        /// Wrapped sums are replaced by the exact decimal sum stored as TYPE_NUMBER.
        /// </summary>
        public static void Add(long left, long right, Variant result)
        {
            long ret = left + right;
            // (left ^ right) >= 0 holds exactly when the sign bits agree. Operands of mixed sign
            // can never overflow, so the else branch stores the long sum directly.
            if (((left ^ right) >= 0))
            {
                // Positive overflow: the exact sum is stored as a number through SetObject
                // instead of SetLong.
                if (left > 0 && ret < 0)
                {
                    byte[] buf = new byte[9];
                    buf[8] = (byte)(ret);
                    for (int i = 7; i > 0; i--)
                    {
                        buf[i] = (byte)(ret >>= 8);
                    }
                    buf[0] = 0;
                    result.SetObject(decimal.Add(new decimal(left), new decimal(right)), Variant.TYPE_NUMBER);
                }
                else if (left < 0 && ret >= 0)
                {
                    byte[] buf = new byte[9];
                    buf[8] = (byte)(ret);
                    for (int i = 7; i > 0; i--)
                    {
                        buf[i] = (byte)(ret >>= 8);
                    }
                    buf[0] = 0xff;
                    // Both operands are negative but the wrapped sum is non-negative, which
                    // signals negative overflow. For example, long.MinValue + (-1) wraps to
                    // long.MaxValue, so the exact sum -9223372036854775809 is computed in decimal
                    // instead.
                    result.SetObject(decimal.Add(new decimal(left), new decimal(right)), Variant.TYPE_NUMBER);
                }
                else
                {
                    // The signs agree and the sum kept the operands' sign, so the long sum is
                    // exact.
                    result.SetLong(ret);
                }
            }
            else
            {
                result.SetLong(ret);
            }
        }
        public static void Add(float left, float right, Variant result)
        {
            float ret = left + right;
            // A float sum that reaches negative infinity is recomputed in double, where the
            // operands' sum is still finite, and is stored with SetDouble.
            if (ret == float.NaN
                || ret == float.NegativeInfinity)
            {
                Add((double)left, (double)right, result);
            }
            else
            {
                // Every other float sum, including positive infinity, is stored as a float.
                result.SetFloat(ret);
            }
        }
        /// <summary>
        /// No widening: the double result, including infinity or NaN, is stored as is.
        /// </summary>
        public static void Add(double left, double right, Variant result)
        {
            double ret = left + right;
            result.SetDouble(ret);
        }
        /// <summary>
        /// Widens in the same way as Add(byte). For example, 3 - 5 = -2, and (byte)-2 is 254, so
        /// the round trip fails and -2 is stored as a short.
        /// </summary>
        public static void Subtract(byte left, byte right, Variant result)
        {
            int ret = left - right;
            if (ret == (byte)ret)
            {
                result.SetByte((byte)ret);
            }
            else
            {
                result.SetShort((short)ret);
            }
        }
        /// <summary>
        /// This overload is lower-case, so a call to Subtract with two short arguments does not
        /// reach it. That call resolves to Subtract(int, int) through implicit widening and stores
        /// an int.
        /// </summary>
        public static void subtract(short left, short right, Variant result)
        {
            int ret = left - right;
            if (ret == (short)ret)
            {
                result.SetShort((short)ret);
            }
            else
            {
                result.SetInt(ret);
            }
        }
        /// <summary>
        /// The difference of two ints is exact in long, for example int.MinValue - 1 = -2147483649,
        /// which is stored with SetLong.
        /// </summary>
        public static void Subtract(int left, int right, Variant result)
        {
            long ret = (long)left - (long)right;
            if (ret == (int)ret)
            {
                result.SetInt((int)ret);
            }
            else
            {
                result.SetLong(ret);
            }
        }
        /// <summary>
        /// Negates right and then uses the same sign test as Add(long). For example, 5 - 3 becomes
        /// 5 + (-3), which has mixed signs and goes straight to SetLong.
        /// </summary>
        public static void Subtract(long left, long right, Variant result)
        {
            right = -right;
            long ret = left + right;
            if (((left ^ right) >= 0))
            {
                if (left > 0 && ret < 0)
                {
                    byte[] buf = new byte[9];
                    buf[8] = (byte)(ret);
                    for (int i = 7; i > 0; i--)
                    {
                        buf[i] = (byte)(ret >>= 8);
                    }
                    buf[0] = 0;
                    // left is positive, the negated right is positive, yet the sum wrapped
                    // negative. The exact difference is computed as the decimal sum of left and
                    // the negated right.
                    result.SetObject(decimal.Add(new decimal(left), new decimal(right)), Variant.TYPE_NUMBER);
                }
                else if (left < 0 && ret >= 0)
                {
                    byte[] buf = new byte[9];
                    buf[8] = (byte)(ret);
                    for (int i = 7; i > 0; i--)
                    {
                        buf[i] = (byte)(ret >>= 8);
                    }
                    buf[0] = 0xff;
                    // Negative-overflow counterpart: both are negative after negation but the sum
                    // wrapped non-negative, so the decimal result replaces the wrapped long.
                    result.SetObject(decimal.Add(new decimal(left), new decimal(right)), Variant.TYPE_NUMBER);
                }
                else
                {
                    result.SetLong(ret);
                }
            }
            else
            {
                result.SetLong(ret);
            }
        }
        public static void Subtract(float left, float right, Variant result)
        {
            float ret = left - right;
            // Same negative-infinity fallback as Add(float): the difference is recomputed in
            // double when the float result reaches negative infinity.
            if (ret == float.NaN
                || ret == float.NegativeInfinity)
            {
                Subtract((double)left, (double)right, result);
            }
            else
            {
                result.SetFloat(ret);
            }
        }
        public static void Subtract(double left, double right, Variant result)
        {
            double ret = left - right;
            result.SetDouble(ret);
        }
        /// <summary>
        /// The product is exact in int and is widened past 255; for example, 16 × 16 = 256 fails
        /// the byte round trip and is stored with SetShort.
        /// </summary>
        public static void Multiply(byte left, byte right, Variant result)
        {
            int ret = left * right;
            if (ret == (byte)ret)
            {
                result.SetByte((byte)ret);
            }
            else
            {
                result.SetShort((short)ret);
            }
        }
        /// <summary>
        /// Two shorts multiply to at most 2^30 in magnitude, which int holds exactly, so the
        /// round-trip test alone decides between short and int.
        /// </summary>
        public static void Multiply(short left, short right, Variant result)
        {
            int ret = left * right;
            if (ret == (short)ret)
            {
                result.SetShort((short)ret);
            }
            else
            {
                result.SetInt(ret);
            }
        }
        /// <summary>
        /// Two ints multiply to at most 2^62 in magnitude, which long holds exactly; for example,
        /// 100000 × 100000 = 10000000000 is stored with SetLong.
        /// </summary>
        public static void Multiply(int left, int right, Variant result)
        {
            long ret = (long)left * (long)right;
            if (ret == (int)ret)
            {
                result.SetInt((int)ret);
            }
            else
            {
                result.SetLong(ret);
            }
        }
        /// <summary>
        /// Multiplying by 1 is answered directly with the other operand, so that case skips both
        /// products below.
        /// </summary>
        public static void Multiply(long left, long right, Variant result)
        {
            if (left == 1)
            {
                result.SetLong(right);
                return;
            }
            if (right == 1)
            {
                result.SetLong(left);
                return;
            }
            // The product is computed twice: in double, which is approximate but cannot wrap, and
            // in long, which can wrap. For example, 4000000000 × 4000000000 is 1.6e19 in double,
            // while the long product wraps to about -2.45e18. The larger double magnitude selects
            // SetDouble.
            double dresult = (double)left * (double)right;
            long lresult = left * right;
            // Only a strictly larger double magnitude selects the double. Equal magnitudes keep
            // the long product.
            if (Math.Abs(dresult) > Math.Abs(lresult))
            {
                result.SetDouble(dresult);
            }
            else
            {
                result.SetLong(lresult);
            }
        }
        /// <summary>
        /// Float and double products are stored without widening; overflow becomes infinity in the
        /// same type.
        /// </summary>
        public static void Multiply(float left, float right, Variant result)
        {
            float ret = left * right;
            result.SetFloat(ret);
        }
        public static void Multiply(double left, double right, Variant result)
        {
            double ret = left * right;
            result.SetDouble(ret);
        }
        /// <summary>
        /// Integer division truncates toward zero, for example 7 / 2 = 3. A zero right throws
        /// DivideByZeroException, as C# integer division always does.
        /// </summary>
        public static void Divide(byte left, byte right, Variant result)
        {
            int ret = left / right;
            result.SetByte((byte)ret);
        }
        public static void Divide(short left, short right, Variant result)
        {
            int ret = left / right;
            result.SetShort((short)ret);
        }
        public static void Divide(int left, int right, Variant result)
        {
            int ret = left / right;
            result.SetInt(ret);
        }
        public static void Divide(long left, long right, Variant result)
        {
            long ret = left / right;
            result.SetLong(ret);
        }
        /// <summary>
        /// Floating-point division by zero does not throw; it yields positive or negative infinity,
        /// or NaN for 0 / 0.
        /// </summary>
        public static void Divide(float left, float right, Variant result)
        {
            float ret = left / right;
            result.SetFloat(ret);
        }
        public static void Divide(double left, double right, Variant result)
        {
            double ret = left / right;
            result.SetDouble(ret);
        }
        /// <summary>
        /// The remainder takes the sign of the dividend, for example -7 % 3 = -1 and 7 % -3 = 1.
        /// The integral overloads throw DivideByZeroException for a zero right, while the float and
        /// double overloads return NaN.
        /// </summary>
        public static void Mod(byte left, byte right, Variant result)
        {
            result.SetByte((byte)(left % right));
        }
        public static void Mod(short left, short right, Variant result)
        {
            result.SetShort((short)(left % right));
        }
        public static void Mod(int left, int right, Variant result)
        {
            result.SetInt(left % right);
        }
        public static void Mod(long left, long right, Variant result)
        {
            result.SetLong(left % right);
        }
        public static void Mod(float left, float right, Variant result)
        {
            result.SetFloat((float)(left % right));
        }
        public static void Mod(double left, double right, Variant result)
        {
            result.SetDouble(left % right);
        }
        /// <summary>
        /// Bitwise AND on the operand type itself; the byte and short results cannot exceed their
        /// operands' range, so the casts lose nothing.
        /// </summary>
        public static void And(byte left, byte right, Variant result)
        {
            result.SetByte((byte)(left & right));
        }
        public static void And(short left, short right, Variant result)
        {
            result.SetShort((short)(left & right));
        }
        public static void And(int left, int right, Variant result)
        {
            result.SetInt(left & right);
        }
        public static void And(long left, long right, Variant result)
        {
            result.SetLong(left & right);
        }
        /// <summary>
        /// Floating operands are truncated toward zero to long before the bitwise step, and the
        /// result is always stored as a long. For example, 5.9 &amp; 3.2 becomes 5 &amp; 3 = 1.
        /// </summary>
        public static void And(float left, float right, Variant result)
        {
            result.SetLong((long)left & (long)right);
        }
        public static void And(double left, double right, Variant result)
        {
            result.SetLong((long)left & (long)right);
        }
        public static void Or(byte left, byte right, Variant result)
        {
            result.SetByte((byte)(left | right));
        }
        public static void Or(short left, short right, Variant result)
        {
            result.SetShort((short)(left | right));
        }
        public static void Or(int left, int right, Variant result)
        {
            result.SetInt(left | right);
        }
        public static void Or(long left, long right, Variant result)
        {
            result.SetLong(left | right);
        }
        /// <summary>
        /// Uses the same truncation to long as And(float); for example, 4.7 | 1.2 becomes 4 | 1 =
        /// 5.
        /// </summary>
        public static void Or(float left, float right, Variant result)
        {
            result.SetLong((long)left | (long)right);
        }
        public static void Or(double left, double right, Variant result)
        {
            result.SetLong((long)left | (long)right);
        }
        public static void Xor(byte left, byte right, Variant result)
        {
            result.SetByte((byte)(left ^ right));
        }
        public static void Xor(short left, short right, Variant result)
        {
            result.SetShort((short)(left ^ right));
        }
        public static void Xor(int left, int right, Variant result)
        {
            result.SetInt(left ^ right);
        }
        public static void Xor(long left, long right, Variant result)
        {
            result.SetLong(left ^ right);
        }
        /// <summary>
        /// Uses the same truncation to long as And(float); for example, 6.5 ^ 3.9 becomes 6 ^ 3 =
        /// 5.
        /// </summary>
        public static void Xor(float left, float right, Variant result)
        {
            result.SetLong((long)left ^ (long)right);
        }
        public static void Xor(double left, double right, Variant result)
        {
            result.SetLong((long)left ^ (long)right);
        }
        /// <summary>
        /// Each thread has its own copy of this field. The initializer runs once, during static
        /// initialization, so only that thread starts with the StringBuilder; other threads see
        /// null until they assign one.
        /// </summary>
        [ThreadStatic]
        public static StringBuilder tempBuffer = new StringBuilder("1");
    }
    /// <summary>
    /// One subclass per left-operand type. Each operator reads left's value, combines it with right
    /// and writes into result rather than returning a value, so operand order matters for Subtract,
    /// Divide and Mod.
    /// </summary>
    abstract class VarBase
    {
        protected internal abstract void Add(
            Variant left, Variant right, Variant result);
        protected internal abstract void Subtract(
            Variant left, Variant right, Variant result);
        protected internal abstract void Multiply(
            Variant left, Variant right, Variant result);
        protected internal abstract void Divide(
            Variant left, Variant right, Variant result);
        protected internal abstract void Mod(
            Variant left, Variant right, Variant result);
        protected internal abstract void And(
            Variant left, Variant right, Variant result);
        protected internal abstract void Or(
            Variant left, Variant right, Variant result);
        protected internal abstract void Xor(
            Variant left, Variant right, Variant result);
    }
    /// <summary>
    /// Booleans on the left count as 1 or 0 for arithmetic and stay bool for And, Or and Xor. A
    /// right operand with type code 512 or above is skipped and result is not written. Other
    /// non-boolean right operands are converted through right.BooleanValue().
    /// </summary>
    class VarBoolean : VarBase
    {
        protected internal override void Add(
            Variant left, Variant right, Variant result)
        {
            int l = Util.BooleanToInt((bool)left.GetValue());
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                // Results are ints, for example true + true = 2.
                result.SetInt(l + Util.BooleanToInt(r));
            }
        }
        protected internal override void Subtract(Variant left, Variant right,
            Variant result)
        {
            int l = Util.BooleanToInt((bool)left.GetValue());
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                // For example, false - true = -1, stored as an int.
                result.SetInt(l - Util.BooleanToInt(r));
            }
        }
        protected internal override void Multiply(Variant left, Variant right,
            Variant result)
        {
            int l = Util.BooleanToInt((bool)left.GetValue());
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                result.SetInt(l * Util.BooleanToInt(r));
            }
        }
        protected internal override void Divide(Variant left, Variant right,
            Variant result)
        {
            int l = Util.BooleanToInt((bool)left.GetValue());
            if (right.GetVt() < 512)
            {
                int r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = Util.BooleanToInt((bool)right.GetValue());
                }
                else
                {
                    r = Util.BooleanToInt(right.BooleanValue());
                }
                // The divisor can only be 0 or 1. true / true = 1 and false / true = 0, while a
                // false divisor reports Div0 through ExprErr.goError and writes nothing to result.
                if (r != 0)
                {
                    result.SetInt(l / r);
                }
                else
                {
                    ExprErr.goError(ExprErr.Div0, null);
                }
            }
        }
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            int l = Util.BooleanToInt((bool)left.GetValue());
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            // The char code is widened to int and goes through Util.Mod(int, int),
                            // so a char with code 0 throws DivideByZeroException there.
                            Util.Mod(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Mod(l, r, result);
                            break;
                        }
                    case Variant.TYPE_NUMBER:
                        {
                            // An int and a double resolve to Util.Mod(double, double), so the
                            // remainder is stored as a double; for example, true % 0.3 is about
                            // 0.1.
                            Util.Mod(l, right.DoubleValue(), result);
                            break;
                        }
                    case Variant.TYPE_STRING:
                        {
                            Variant number = new Variant();
                            // IsNumeric fills number from the string. Mod is then re-entered with
                            // that Variant, so the numeric cases above handle the converted value.
                            if (right.IsNumeric(number))
                            {
                                Mod(left, number, result);
                                break;
                            }
                            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            // The date Variant's value is itself cast to Variant, and the
                            // operation is dispatched again through left.Mod with that inner
                            // Variant as the right operand.
                            left.Mod((Variant)right.GetValue(), result);
                            break;
                        }
                default:
                    ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                    break;
                }
            }
        }
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            bool l = (bool)left.GetValue();
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                // l ? r : false gives the same result as l && r, but r has already been read, so
                // BooleanValue runs even when l is false.
                result.setBoolean(l ? r : false);
            }
        }
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            bool l = (bool)left.GetValue();
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                // l ? true : r gives the same result as l || r; as in And, the right operand is
                // always converted first.
                result.setBoolean(l ? true : r);
            }
        }
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            bool l = (bool)left.GetValue();
            if (right.GetVt() < 512)
            {
                bool r;
                if (right.GetVt() == Variant.TYPE_BOOLEAN)
                {
                    r = (bool)right.GetValue();
                }
                else
                {
                    r = right.BooleanValue();
                }
                result.setBoolean(l ^ r);
            }
        }
    }
    /// <summary>
    /// The byte on the left is widened to int, so the char and boolean cases use Util's int
    /// overloads and store an int or long, never a byte. Number and string operands are combined in
    /// decimal and stored as TYPE_NUMBER.
    /// </summary>
    class VarByte : VarBase
    {
        protected internal override void Add(Variant left, Variant right,
            Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            // For example, byte 200 + 'A' (code 65) = 265 through Util.Add(int,
                            // int), stored with SetInt.
                            Util.Add(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Add(l, r, result);
                            break;
                        }
                    case Variant.TYPE_NUMBER:
                        {
                            // The right value must be a boxed decimal for this cast; the decimal
                            // sum is stored as TYPE_NUMBER.
                            result.SetObject(
                                decimal.Add((decimal)right.GetValue(), new decimal(l)),
                                Variant.TYPE_NUMBER);
                            break;
                        }
                    case Variant.TYPE_STRING:
                        {
                            decimal v;
                            // The string is parsed with decimal.TryParse in the current culture.
                            // An unparsable string breaks out of the switch without writing result
                            // and without reporting an error.
                            if (!decimal.TryParse((string)right.GetValue(), out v))
                                break;
                            result.SetObject(decimal.Add(v, new decimal(l)), Variant.TYPE_NUMBER);
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Add((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void Subtract(Variant left, Variant right,
            Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.Subtract(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Subtract(l, r, result);
                            break;
                        }
                    case Variant.TYPE_NUMBER:
                        {
                            result.SetObject(
                                decimal.Subtract(new decimal(l), (decimal)right.GetValue()),
                                Variant.TYPE_NUMBER);
                            break;
                        }
                    case Variant.TYPE_STRING:
                        {
                            decimal v;
                            // The TryParse result is not used. An unparsable string leaves v at 0,
                            // so the result is the byte itself as a number; for example, 7 - "abc"
                            // gives 7.
                            decimal.TryParse((string)right.GetValue(), out v);
                            result.SetObject(
                                decimal.Subtract(new decimal(l), v),
                                Variant.TYPE_NUMBER);
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Subtract((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void Multiply(Variant left, Variant right,
            Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                // Multiply has no string case, so a string right operand falls to the default
                // branch and reports BadValue.
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.Multiply(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Multiply(l, r, result);
                            break;
                        }
                    case Variant.TYPE_NUMBER:
                        {
                            result.SetObject(
                                decimal.Multiply(new decimal(l), (decimal)right.GetValue()),
                                Variant.TYPE_NUMBER);
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Multiply((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void Divide(Variant left, Variant right,
            Variant result)
        {
            // Reports BadFunction for every right operand, whatever its type code, including codes
            // of 512 or above.
            ExprErr.goError(ExprErr.BadFunction,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("错误调用", "002410030020925", SubSystemType.SL));
        }
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.Mod(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Mod(l, r, result);
                            break;
                        }
                    case Variant.TYPE_NUMBER:
                        {
                            // An int and a double resolve to Util.Mod(double, double), so the
                            // remainder is stored as a double.
                            Util.Mod(l, right.DoubleValue(), result);
                            break;
                        }
                    case Variant.TYPE_STRING:
                        {
                            Variant number = new Variant();
                            if (right.IsNumeric(number))
                            {
                                Mod(left, number, result);
                                break;
                            }
                            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Mod((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                // Only char, boolean and date right operands are accepted; number and string fall
                // to the default branch and report BadValue.
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.And(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.And(l, r, result);
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.And((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                // Accepts the same cases as And: number and string report BadValue through the
                // default branch.
                switch (right.GetVt())
                {
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.Or(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Or(l, r, result);

                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Or((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            int l = (byte)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    // Unlike And and Or, number and string right operands end the switch here,
                    // with no result written and no error reported.
                    case Variant.TYPE_NUMBER:
                    case Variant.TYPE_STRING:
                        break;
                    case Variant.TYPE_CHARACTER:
                        {
                            Util.Xor(l, (int)(char)right.GetValue(), result);
                            break;
                        }
                    case Variant.TYPE_BOOLEAN:
                        {
                            int r = Util.BooleanToInt(
                                (bool)right.GetValue());
                            Util.Xor(l, r, result);
                            break;
                        }
                    case Variant.TYPE_DATE:
                        {
                            left.Xor((Variant)right.GetValue(), result);
                            break;
                        }
                    default:
                        ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.SL));
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Every right operand with type code below 512 is converted through right.CharValue(). The
    /// operation runs in int by C# promotion and is cast back to char, so results wrap modulo
    /// 65536.
    /// </summary>
    class VarCharacter : VarBase
    {
        protected internal override void Add(Variant left, Variant right,
            Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // For example, 'a' (97) + 'b' (98) = 195, stored as the char with code 195.
                result.SetChar((char)(l + r));
            }
        }
        protected internal override void Subtract(Variant left, Variant right,
            Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // For example, 'a' - 'b' = -1, which wraps to char code 65535.
                result.SetChar((char)(l - r));
            }
        }
        protected internal override void Multiply(Variant left, Variant right,
                    Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // For example, codes 300 × 300 = 90000 wrap to 90000 - 65536 = 24464.
                result.SetChar((char)(l * r));
            }
        }
        protected internal override void Divide(
            Variant left, Variant right, Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // A divisor with code 0 is reported as Div0 through ExprErr.goError instead of
                // reaching int division, which would throw.
                if (r != 0)
                {
                    result.SetChar((char)(l / r));
                }
                else
                {
                    ExprErr.goError(ExprErr.Div0, null);
                }
            }
        }
        protected internal override void Mod(Variant left, Variant right,
            Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // Same zero check as Divide; otherwise the remainder of two non-negative codes is
                // below the divisor and fits a char.
                if (r != 0)
                {
                    result.SetChar((char)(l % r));
                }
                else
                {
                    ExprErr.goError(ExprErr.Div0, null);
                }
            }
        }
        protected internal override void And(Variant left, Variant right,
            Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                // Bitwise operations on two char codes stay within 0..65535, so the char casts in
                // And, Or and Xor lose nothing.
                result.SetChar((char)(l & r));
            }
        }
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                result.SetChar((char)(l | r));
            }
        }
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            char l = (char)left.GetValue();
            if (right.GetVt() < 512)
            {
                char r = right.CharValue();
                result.SetChar((char)(l ^ r));
            }
        }
    }
    /// <summary>
    /// Every operator reports BadValue with a localized message loaded through
    /// ResManager.LoadKDString. This happens for any right operand, and result is never written.
    /// </summary>
    class VarCurrency : VarBase
    {
        protected internal override void Add(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Subtract(Variant left, Variant right,
            Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Multiply(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Divide(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Mod(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void And(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Or(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
        protected internal override void Xor(Variant left, Variant right,
                        Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持Currency数据类型的运算", "002410030020926", SubSystemType.SL));
        }
    }
    class VarDate : VarBase
    {
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
        }
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
        }
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
        }
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
        }
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
        }
        /// <summary>
        /// A date on the left of And, Or or Xor reports BadValue through ExprErr.goError for any
        /// right operand, with a message loaded through ResManager.LoadKDString.
        /// </summary>
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.SL));
        }
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.SL));
        }
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue,
                                Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.SL));
        }
    }
}
