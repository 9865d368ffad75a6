/*
 * Maps a single character to its digit value, or -1 for non-digits, for NumberTranslate's loops.
 */
using System;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// Character类的模拟
    /// </summary>
    public class Character
    {
        /// <summary>
        /// Character.digit(sc[i], 10
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static Int32 Digit(char ch, int radix)
        {
            int result = -1;
            bool isNumber = Char.IsDigit(ch);
            if (isNumber)
            {
                // Parses the one-character text in the given radix; for example '7' gives 7, while
                // 'x' stays -1.
                result = Convert.ToInt32(ch.ToString(),radix);
            }
            return result;
        }
    }
}
