/*
 * Maps the first character of a string to a single upper-case initial. ASCII letters come back
 * upper-cased and a leading digit gives "#". A character that encodes to two or more bytes is
 * looked up by its combined first two byte values in a chain of ranges, each tied to one letter.
 * Everything rests on the bytes Encoding.Default produces, so results depend on that encoding, and
 * a value outside every range yields "*".
 */
using Kingdee.BOS.Util;
using System;
using System.Text;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 编码转换星系
    /// </summary>
    public static class CharacterEncodingUtils
    {
        /// <summary>
        /// Only the first one or two bytes are examined, except that a string encoding to exactly
        /// one byte is returned whole after ToUpper. For example "a" gives "A", "ab" gives "A"
        /// through the letter branch, "5" gives "5", and "56" gives "#".
        /// </summary>
        public static String GetCharSpellCode(String cnChar)
        {
            #region 如果传入空字符返回空字符
            if (ObjectUtils.IsNullOrEmpty(cnChar))
            {
                return "";
            }
            #endregion
            long iCnChar; //记录汉字编码
            // The byte count covers the whole string, not just its first character. The last
            // branch reads cnCharSet[1] as the second byte paired with cnCharSet[0].
            Byte[] cnCharSet = Encoding.Default.GetBytes(cnChar); //将字符转换成字节
            if (cnCharSet.Length <= 0)
            {
                return "*";
            }
            else if (cnCharSet.Length == 1) //如果是字母或数字，直接返回，一个汉字占两个字节
            {
                return cnChar.ToUpper();
            }
            else
            {
                int iFirst = cnCharSet[0]; //取区位码
                if ((iFirst >= 65 && iFirst <= 90) || (iFirst >= 97 && iFirst <= 122)) //判断是否为26字母(字母不区分大小写)
                {
                    // Decodes the single byte back through ASCII, so only the first character of a
                    // longer string is kept.
                    var asciiEncoding = new System.Text.ASCIIEncoding();
                    byte[] byteArray = new byte[] { (byte)iFirst };
                    string first = asciiEncoding.GetString(byteArray);
                    return first.ToUpper();
                }
                else if (iFirst >= 48 && iFirst <= 57) //判断是否为数字
                {
                    return "#";
                }
                else
                {
                    int iSecond = cnCharSet[1]; //取位码偏Unicode值
                    // Combines the two bytes high byte first: bytes 176 and 161 give 176*256+161 =
                    // 45217, the lowest value of the "A" range. A leading ASCII byte that is
                    // neither letter nor digit also reaches here; " a" gives 32*256+97 = 8289,
                    // which falls outside every range and returns "*".
                    iCnChar = (iFirst * 256) + iSecond;
                    // The ranges are contiguous and ascending from 45217 to 55289, so each value
                    // matches at most one letter. No range returns I, U or V.
                    if (45217 <= iCnChar && iCnChar <= 45252)
                    {
                        return "A";
                    }
                    else if (45253 <= iCnChar && iCnChar <= 45760)
                    {
                        return "B";
                    }
                    else if (45761 <= iCnChar && iCnChar <= 46317)
                    {
                        return "C";
                    }
                    else if (46318 <= iCnChar && iCnChar <= 46825)
                    {
                        return "D";
                    }
                    else if (46826 <= iCnChar && iCnChar <= 47009)
                    {
                        return "E";
                    }
                    else if (47010 <= iCnChar && iCnChar <= 47296)
                    {
                        return "F";
                    }
                    else if (47297 <= iCnChar && iCnChar <= 47613)
                    {
                        return "G";
                    }
                    else if (47614 <= iCnChar && iCnChar <= 48118)
                    {
                        return "H";
                    }
                    else if (48119 <= iCnChar && iCnChar <= 49061)
                    {
                        return "J";
                    }
                    else if (49062 <= iCnChar && iCnChar <= 49323)
                    {
                        return "K";
                    }
                    else if (49324 <= iCnChar && iCnChar <= 49895)
                    {
                        return "L";
                    }
                    else if (49896 <= iCnChar && iCnChar <= 50370)
                    {
                        return "M";
                    }
                    else if (50371 <= iCnChar && iCnChar <= 50613)
                    {
                        return "N";
                    }
                    else if (50614 <= iCnChar && iCnChar <= 50621)
                    {
                        return "O";
                    }
                    else if (50622 <= iCnChar && iCnChar <= 50905)
                    {
                        return "P";
                    }
                    else if (50906 <= iCnChar && iCnChar <= 51386)
                    {
                        return "Q";
                    }
                    else if (51387 <= iCnChar && iCnChar <= 51445)
                    {
                        return "R";
                    }
                    else if (51446 <= iCnChar && iCnChar <= 52217)
                    {
                        return "S";
                    }
                    else if (52218 <= iCnChar && iCnChar <= 52697)
                    {
                        return "T";
                    }
                    else if (52698 <= iCnChar && iCnChar <= 52979)
                    {
                        return "W";
                    }
                    else if (52980 <= iCnChar && iCnChar <= 53688)
                    {
                        return "X";
                    }
                    else if (53689 <= iCnChar && iCnChar <= 54480)
                    {
                        return "Y";
                    }
                    else if (54481 <= iCnChar && iCnChar <= 55289)
                    {
                        return "Z";
                    }
                    else
                        return ("*");
                }
            }
        }
    }
}
