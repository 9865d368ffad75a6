/*
 * Validation helpers for HR data. Both CheckIDCard overloads test an 18-character identity number
 * in the same order: format, two-digit region prefix, the birth date in characters 7 to 14, then a
 * weighted checksum. They return an empty string when all checks pass, or the localized message of
 * the first failure. The overload with out parameters also returns the birthday and a sex code.
 * CheckEmail matches a pattern, and CalcAge counts completed years.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using System;
using System.Text.RegularExpressions;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.HR
{
    public class CommonRule
    {
        public static string CheckIDCard(string IDCard)
        {
            string errorInfo = "";
            // The region test is a substring search for the first two digits plus a colon in this
            // localized list, so it relies on the loaded text keeping those "NN:" tokens.
            string address = ResManager.LoadKDString("11:北京,12:天津,13:河北,14:山西,15:内蒙古,21:辽宁,22:吉林,23:黑龙江,31:上海,32:江苏," +
                                "33:浙江,34:安徽,35:福建,36:江西,37:山东,41:河南,42:湖北,43:湖南,44:广东,45:广西,46:海南," +
                                "50:重庆,51:四川,52:贵州,53:云南,54:西藏,61:陕西,62:甘肃,63:青海,64:宁夏,65:新疆,71:台湾,81:香港,82:澳门,91:国外",
                                "002405030021146", SubSystemType.HR, new object[0]);
            // IgnoreCase lets a lowercase x pass as the last character, while 15-digit numbers
            // fail here. A null IDCard makes Match throw.
            string IdPattern = @"^\d{17}([\d|X]){1}$";//身份证号
            Regex regex = new Regex(IdPattern, RegexOptions.IgnoreCase);
            Match m = regex.Match(IDCard);
            if (!m.Success)
            {
                errorInfo = ResManager.LoadKDString("身份证号码位数不对！", "005009040000463");
                return errorInfo;
            }
            string province = IDCard.Substring(0, 2);
            if (address.IndexOf(province + ":") == -1)
            {
                errorInfo = ResManager.LoadKDString("身份证地区非法!", "005009040000466");
                return errorInfo;
            }
            //验证日期是否合法
            string strBirth = IDCard.Substring(6, 4) + "-" + IDCard.Substring(10, 2) + "-" + IDCard.Substring(12, 2);
            try
            {
                // Characters 7 to 14 become yyyy-MM-dd. An impossible day, such as day 30 of month
                // 02, makes Parse throw, which becomes the date error.
                DateTime.Parse(strBirth);
            }
            catch
            {
                errorInfo = ResManager.LoadKDString("身份证号码出生日期超出范围或含有非法字符!", "005009040000469");
                return errorInfo;
            }
            // Mapping x to a lets the hex parse read the check character X as 10.
            string ai = IDCard.ToLower().Replace("x", "a");
            double sum = 0;
            for (int i = 17; i >= 0; i--)
            {
                // The weights are 2^i mod 11: 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, and so on, down to 1
                // for the check character. These powers are exact in a double.
                sum += (Math.Pow(2, i) % 11) * int.Parse(ai[17 - i].ToString(), System.Globalization.NumberStyles.HexNumber);
            }
            // The number is valid when the total is 1 mod 11. Example: if the first 17 weighted
            // digits sum to 3 mod 11, the check character must be 9; if they sum to 2 mod 11, it
            // must be X.
            if (sum % 11 != 1)
            {
                errorInfo = ResManager.LoadKDString("身份证号码校验错误!", "005009040000472");
                return errorInfo;
            }
            return errorInfo;
        }

        /// <summary>
        /// 检查身份证号码的正确性,同时返回性别,生日
        /// </summary>
        /// <param name="IDCard">身份证号码</param>
        /// <param name="sexCode">性别,DB_SexList的Number</param>
        /// <param name="birthday">生日</param>
        /// <returns></returns>
        public static string CheckIDCard(string IDCard, out string sexCode, out DateTime birthday)
        {
            string errorInfo = "";
            sexCode = "";
            // On an early return, sexCode stays empty and birthday keeps the current time. If only
            // the checksum failed, birthday holds the parsed date.
            birthday = DateTime.Now;
            string address = ResManager.LoadKDString("11:北京,12:天津,13:河北,14:山西,15:内蒙古,21:辽宁,22:吉林,23:黑龙江,31:上海,32:江苏," +
                                "33:浙江,34:安徽,35:福建,36:江西,37:山东,41:河南,42:湖北,43:湖南,44:广东,45:广西,46:海南," +
                                "50:重庆,51:四川,52:贵州,53:云南,54:西藏,61:陕西,62:甘肃,63:青海,64:宁夏,65:新疆,71:台湾,81:香港,82:澳门,91:国外",
                                "002405030021146", SubSystemType.HR, new object[0]);
            string IdPattern = @"^\d{17}([\d|X]){1}$";//身份证号
            Regex regex = new Regex(IdPattern, RegexOptions.IgnoreCase);
            Match m = regex.Match(IDCard);
            if (!m.Success)
            {
                errorInfo = ResManager.LoadKDString("身份证号码位数不对！", "005009040000463");
                return errorInfo;
            }
            string province = IDCard.Substring(0, 2);
            if (address.IndexOf(province + ":") == -1)
            {
                errorInfo = ResManager.LoadKDString("身份证地区非法!", "005009040000466");
                return errorInfo;
            }
            //验证日期是否合法
            string strBirth = IDCard.Substring(6, 4) + "-" + IDCard.Substring(10, 2) + "-" + IDCard.Substring(12, 2);
            try
            {
                birthday = DateTime.Parse(strBirth);
            }
            catch
            {
                errorInfo = ResManager.LoadKDString("身份证号码出生日期超出范围或含有非法字符!", "005009040000469");
                return errorInfo;
            }
            string ai = IDCard.ToLower().Replace("x", "a");
            double sum = 0;
            for (int i = 17; i >= 0; i--)
            {
                sum += (Math.Pow(2, i) % 11) * int.Parse(ai[17 - i].ToString(), System.Globalization.NumberStyles.HexNumber);
            }
            if (sum % 11 != 1)
            {
                errorInfo = ResManager.LoadKDString("身份证号码校验错误!", "005009040000472");
                return errorInfo;
            }

            //获取性别
            string strForSex = IDCard.Substring(16, 1);
            // The parity of the 17th character picks the sex: odd means male, even means female.
            if (int.Parse(strForSex) % 2 == 0)
                sexCode = HRConsts.Assistant.SexCode_Female;
            else
                sexCode = HRConsts.Assistant.SexCode_Male;

            return errorInfo;
        }

        /// <summary>
        /// 验证电子邮件
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool CheckEmail(string email)
        {
            const string Parren = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
            Regex rEmail = new Regex(Parren);
            return rEmail.IsMatch(email);
        }

        /// <summary>
        /// 计算年龄
        /// </summary>
        /// <param name="birthDay"></param>
        /// <returns></returns>
        public static int CalcAge(DateTime currDate, DateTime birthDay)
        {
            int age = 0;
            int year = currDate.Year - birthDay.Year;
            int month = currDate.Month - birthDay.Month;
            int day = currDate.Day - birthDay.Day;
            // Subtracts one year while this year's birthday is still ahead. Example: someone born
            // on the 15th, checked on the 14th of the same month 24 years later, gets 23. A 29
            // February birthday counts only from 1 March in common years.
            if (month < 0)
            {
                age = year - 1;
            }
            else if (month == 0)
            {
                if (day < 0)
                {
                    age = year - 1;
                }
                else
                {
                    age = year;
                }
            }
            else
            {
                age = year;
            }
            return age;
        }
    }
}
