/*
 * Parses a comparison text such as ">=0" or "<>5" into an operator bit mask and a decimal
 * threshold, then tests values against it. The constructor runs applyCondition, which first calls
 * applySymbol to set the mask and find where the number starts, then calls applyValue to parse the
 * rest. inCondition compares a value with the threshold and checks the bit for less, more or
 * equal. A text that fails to parse leaves the mask at 0, so inCondition then returns false for
 * every value.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    /// <summary>
    /// 数字装饰条件，主要是判断数字值是否满足条件
    /// 
    /// </summary>
    public class DigitDecorateCondition
    {
        //判断是否为数字条件
        private const string regex1 = @"(>|=|<|>=|<=|<>){1}[0-9|.|-]{0,1}[0-9|.]*";

        /// <summary>
        /// Threshold parsed from the text after the operator; it stays 0 when parsing fails.
        /// </summary>
        private decimal _limitValue;

        /// <summary>
        /// Bit mask of MORE, EQUAL and LESS; "&gt;=" stores 3, "&lt;=" stores 6 and "&lt;&gt;"
        /// stores 5.
        /// </summary>
        private byte _limitMode;

        private const byte MORE = 1;
        private const byte EQUAL = 2;
        private const byte LESS = 4;
        private const char CHAR_MORE = '>';
        private const char CHAR_EQUAL = '=';
        private const char CHAR_LESS = '<';
        /// <summary>
        /// Shared conditions for comparing with zero. inCondition only reads fields, so one
        /// instance can serve every caller, and getCopy gives a separate one.
        /// </summary>
        public static DigitDecorateCondition NO_FEWER_THAN_ZERO = new DigitDecorateCondition(">=0");

        public static DigitDecorateCondition MORE_THAN_ZERO = new DigitDecorateCondition(">0");

        public static DigitDecorateCondition FEWER_THAN_ZERO = new DigitDecorateCondition("<0");

        public static DigitDecorateCondition IS_ZERO = new DigitDecorateCondition("=0");

        public static DigitDecorateCondition NO_MORE_THAN_ZERO = new DigitDecorateCondition("<=0");

        public static bool isCondition(String condition)
        {
            if (string.IsNullOrEmpty(condition))
                return false;

            // Regex.IsMatch looks for the pattern anywhere in the text, and the digits after the
            // operator are optional, so this is a loose test; the constructor does the real
            // parsing.
            return Regex.IsMatch(condition, regex1);
        }

        public DigitDecorateCondition(String condition)
        {
            bool isApply = this.applyCondition(condition);

            if (!isApply)
            {
                return;
            }
        }

        /// <summary>
        /// CompareTo picks one of three outcomes and the matching bit decides. For "&lt;&gt;5",
        /// value 3 is less and bit 4 is set in 5, so the result is true; value 5 is equal and bit 2
        /// is not set in 5, so the result is false.
        /// </summary>
        public bool inCondition(decimal value)
        {
            int tmp = value.CompareTo(_limitValue);
            if (tmp < 0)
                return this.hasLess();

            if (tmp > 0)
                return this.hasMore();

            return this.hasEqual();
        }

        private bool applyCondition(String condition)
        {
            if (string.IsNullOrEmpty(condition))
                return false;
            // Saved so that a text whose operator parses but whose number does not leaves the
            // previous mask in place.
            var tmpMode = _limitMode;

            // Returns the index where the number begins, 1 or 2, or 0 when the first character is
            // no operator.
            int numPos = this.applySymbol(condition);
            if (numPos == 0)
                return false;

            bool isApply = this.applyValue(numPos, condition);
            if (isApply)
                return true;

            this._limitMode = tmpMode;
            return false;
        }
        /// <summary>
        /// 返回开始值所在的位置，0标识没有解析成功
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int applySymbol(String condition)
        {
            // Two-character operators are checked before their one-character forms, so ">=5" is
            // not read as ">" followed by "=5".
            char ch1 = condition[0];
            char ch2 = condition[1];
            if (ch1 == CHAR_MORE)
            {
                if (ch2 == CHAR_EQUAL)
                {
                    this._limitMode = Convert.ToByte(MORE + EQUAL);
                    return 2;
                }

                this._limitMode = MORE;
                return 1;
            }
            if (ch1 == CHAR_LESS)
            {
                if (ch2 == CHAR_EQUAL)
                {
                    this._limitMode = Convert.ToByte(LESS + EQUAL);
                    return 2;
                }
                if (ch2 == CHAR_MORE)
                {
                    this._limitMode = Convert.ToByte(LESS + MORE);
                    return 2;
                }

                this._limitMode = LESS;
                return 1;
            }
            if (ch1 == CHAR_EQUAL)
            {
                this._limitMode = EQUAL;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 解析阀值
        /// </summary>
        /// <param name="numPos"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private bool applyValue(int numPos, string condition)
        {
            // An operator with nothing after it, such as ">=", has no number and is rejected.
            if (condition.Length <= numPos)
                return false;
            try
            {
                // Any exception from parsing, for example for ">abc", is caught below and reported
                // as failure instead of escaping the constructor.
                this._limitValue = new Variant.Variant(condition.Substring(numPos)).toBigDecimal().Value;
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        private bool hasLess()
        {
            return (this._limitMode & LESS) != 0;
        }

        private bool hasMore()
        {
            return (this._limitMode & MORE) != 0;
        }

        private bool hasEqual()
        {
            return (this._limitMode & EQUAL) != 0;
        }

        /// <summary>
        /// Writes the operators in the order &lt; &gt; =, so "&lt;&gt;" comes out as "&lt;&gt;" and
        /// "&lt;=" as "&lt;=", but "&gt;=" comes out as "&gt;=" only because hasLess is false.
        /// The brackets keep this text from being parsed back into a condition.
        /// </summary>
        public string toString()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append('[');
            if (this.hasLess())
                buf.Append('<');
            if (this.hasMore())
                buf.Append('>');
            if (this.hasEqual())
                buf.Append('=');
            buf.Append(this._limitValue);
            buf.Append(']');
            return buf.ToString();
        }

        public DigitDecorateCondition getCopy()
        {
            // Passing null makes applyCondition return false at once, which gives a blank
            // instance; its mask and threshold are then copied from this one.
            DigitDecorateCondition copy = new DigitDecorateCondition(null);
            copy._limitMode = this._limitMode;
            copy._limitValue = this._limitValue;
            return copy;
        }

    }
}
