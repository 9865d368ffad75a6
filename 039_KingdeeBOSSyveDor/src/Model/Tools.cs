/*
 * Static conversion helpers. The Get methods map null to a default and otherwise hand the object
 * to System.Convert. The Parse overloads change the ref variable only when text is supplied.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{

    public class Tools
    {

        public static String GetString(object oData)
        {
            if (oData == null)
                return "";
            // A non-string object gives null through as, not its ToString text.
            return oData as string;
        }

        public static int GetInt(object oData)
        {
            if (oData == null)
                return 0;
            // Convert.ToInt32 rounds fractional numbers to even on ties, so 2.5 gives 2, and it
            // throws on text or objects it cannot convert.
            return System.Convert.ToInt32(oData);
        }

        public static bool GetBool(object oData)
        {
            if (oData == null)
                return false;
            return System.Convert.ToBoolean(oData);
        }

        public static double GetDouble(object oData)
        {
            if (oData == null)
                return 0;
            return System.Convert.ToDouble(oData);
        }

        #region 解析字符串值为相应类型

        /**
         * 将字符串值解析为布尔值
         * <pre>
         * 如果str为null则将bValue保持原有值不变
         * </pre>
         * @param str 布尔型字符串
         * @param bvalue [in/out]布尔值
         */
        public static void Parse(String str, ref bool bvalue)
        {
            // bool.Parse accepts "true" or "false" in any case, with surrounding spaces; any other
            // text throws FormatException.
            if (str != null)
                bvalue = bool.Parse(str);
        }

        /**
         * 将字符串值解析为浮点值
         * <pre>
         * 如果str为null则将dfValue保持原有值不变
         * </pre>
         * @param str 浮点型字符串
         * @param dfValue [in/out]浮点值
         */
        public static void Parse(String str, ref double dfValue)
        {
            // Double.Parse reads text with the current culture, so the decimal separator it
            // expects depends on that culture.
            if (str != null)
                dfValue = Double.Parse(str);
        }

        /**
         * 将字符串值解析为整型
         * <pre>
         * 如果str为null则将lValue保持原有值不变
         * </pre>
         * @param str 整型字符串
         * @param lValue [in/out]整型值
         */
        public static void Parse(String str, ref int lValue)
        {
            if (str != null)
                lValue = int.Parse(str);
        }
        #endregion

        public static bool isEmptyString(string str)
        {
            // Text with only whitespace does not count as empty.
            return str == null || str.Length == 0;
        }

    }

}
