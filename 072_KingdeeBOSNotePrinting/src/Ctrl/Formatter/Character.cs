using System;
namespace Kingdee.BOS.NotePrinting.Ctrl.Formatter
{
    /// <summary>
    /// Digit helper used by NumberTranslate.
    /// </summary>
    public class Character
	{
        //
        // 摘要:
        //     Returns the numeric value of the specified Unicode character
        //     in the specified radix.
        //
        // 参数:
        //   ch:
        //     The character to convert.
        //
        //   radix:
        //     The radix.
        //
        // 返回结果:
        //     The numeric value represented by the character.
        public static int Digit(char ch, int radix)
        {
            // Returns -1 for a character that is not a digit.
            int num = -1;
            bool isDigit = char.IsDigit(ch);
            if (isDigit)
            {
                 // Convert.ToInt32 accepts only radix 2, 8, 10 or 16. It throws FormatException
                 // for Unicode digits that char.IsDigit accepts but that are not ASCII.
                 num = Convert.ToInt32(ch.ToString(), radix);
            }
            return num;
        }

      
	}
}
