/*
 * Builds the table of taking-type codes that select which account figure is fetched, mapping each
 * short code to a localized label that begins with the code itself. The figures cover opening and
 * closing balances, debit and credit amounts for the period and for the year to date,
 * profit-and-loss actual amounts, quantities and budget limits. Most of them also have a
 * T-prefixed twin expressed in base currency. Every label is produced by ResManager.LoadKDString
 * with its own resource key under SubSystemType.GARTEDOR.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.MeldaRo
{
    /// <summary>
    /// 取数类型工具类
    /// </summary>
    public class TakingTypeUtil
    {
        /// <summary>
        /// Returns a new Dictionary on every call, so a caller may add or remove entries without
        /// affecting later calls, and every call loads all labels again. Keys use the default
        /// ordinal, case-sensitive comparer, so "JC" is found but "jc" is not. The collection
        /// initializer calls Add for each pair, so a repeated code would throw ArgumentException
        /// while the table is built; every code listed is distinct. Dictionary does not promise an
        /// enumeration order, so showing the entries in the listed order relies on behaviour
        /// outside its contract.
        /// </summary>
        public static Dictionary<string, string> GetAcctTakingType()
        {
            // Codes follow a pattern. C and Y are the opening and closing balances, with J marking
            // the debit side, D the credit side and A the absolute value, as in JC, DC, AC, JY, DY
            // and AY. JF and DF are the period debit and credit amounts, JL and DL the
            // year-to-date ones, and SY and SL the profit-and-loss actual amounts for the period
            // and for the year. A leading T gives the base-currency equivalent, so TJY is the
            // base-currency debit closing balance. Q codes are quantities, with QJF received and
            // QDF issued this period. B codes are the highest and lowest budget figures.
            return new Dictionary<string, string>
            {
                {
                    "C",
                    ResManager.LoadKDString("C     期初余额", "002410030021606", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "JC",
                    ResManager.LoadKDString("JC   借方期初余额", "002410030021607", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "DC",
                    ResManager.LoadKDString("DC   贷方期初余额", "002410030021608", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "AC",
                    ResManager.LoadKDString("AC   期初绝对余额", "002410030021609", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "Y",
                    ResManager.LoadKDString("Y     期末余额", "002410030021610", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "JY",
                    ResManager.LoadKDString("JY   借方期末余额", "002410030021611", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "DY",
                    ResManager.LoadKDString("DY   贷方期末余额", "002410030021612", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "AY",
                    ResManager.LoadKDString("AY   期末绝对余额", "002410030021613", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "JF",
                    ResManager.LoadKDString("JF   借方发生额", "002410030021614", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "DF",
                    ResManager.LoadKDString("DF   贷方发生额", "002410030021615", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "JL",
                    ResManager.LoadKDString("JL   借方本年累计发生额", "002410030021616", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "DL",
                    ResManager.LoadKDString("DL   贷方本年累计发生额", "002410030021617", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "SY",
                    ResManager.LoadKDString("SY   损益表本期实际发生额", "002410030021618", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "SL",
                    ResManager.LoadKDString("SL   损益表本年实际发生额", "002410030021619", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TC",
                    ResManager.LoadKDString("TC    折合本位币期初余额", "00215202030034844", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TJC",
                    ResManager.LoadKDString("TJC    折合本位币借方期初余额", "00215202030034845", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TDC",
                    ResManager.LoadKDString("TDC    折合本位币贷方期初余额", "00215202030034846", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TAC",
                    ResManager.LoadKDString("TAC    折合本位币期初绝对余额", "00215202030034847", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TY",
                    ResManager.LoadKDString("TY    折合本位币期末余额", "00215202030034848", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TJY",
                    ResManager.LoadKDString("TJY    折合本位币借方期末余额", "00215202030034849", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TDY",
                    ResManager.LoadKDString("TDY    折合本位币贷方期末余额", "00215202030034850", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TAY",
                    ResManager.LoadKDString("TAY    折合本位币期末绝对余额", "00215202030034851", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TJF",
                    ResManager.LoadKDString("TJF    折合本位币借方发生额", "00215202030034852", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TDF",
                    ResManager.LoadKDString("TDF    折合本位币贷方发生额", "00215202030034853", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TJL",
                    ResManager.LoadKDString("TJL    折合本位币借方本年累计发生额", "00215202030034854", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TDL",
                    ResManager.LoadKDString("TDL    折合本位币贷方本年累计发生额", "00215202030034855", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TSY",
                    ResManager.LoadKDString("TSY    折合本位币损益表本期实际发生额", "00215202030034856", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TSL",
                    ResManager.LoadKDString("TSL    折合本位币损益表本年实际发生额", "00215202030034857", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QC",
                    ResManager.LoadKDString("QC   期初结存数量", "002410000001132", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QY",
                    ResManager.LoadKDString("QY   期末结存数量", "002410000001133", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QJF",
                    ResManager.LoadKDString("QJF   当期收入数量", "002410000001134", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QDF",
                    ResManager.LoadKDString("QDF   当期发出数量", "002410000001135", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QJL",
                    ResManager.LoadKDString("QJL   本年累计收入数量", "002410000001136", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "QDL",
                    ResManager.LoadKDString("QDL   本年累计发出数量", "002410000001137", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "BG",
                    ResManager.LoadKDString("BG   最高预算余额", "002410000004244", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "BD",
                    ResManager.LoadKDString("BD   最低预算余额", "002410000004245", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "BJG",
                    ResManager.LoadKDString("BJG   本期最高预算借方发生额", "002410000004246", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "BDG",
                    ResManager.LoadKDString("BDG   本期最高预算贷方发生额", "002410000004247", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TBG",
                    ResManager.LoadKDString("TBG   折合本位币最高预算余额", "00215202030034858", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TBD",
                    ResManager.LoadKDString("TBD   折合本位币最低预算余额", "00215202030034859", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TBJG",
                    ResManager.LoadKDString("TBJG   折合本位币本期最高预算借方发生额", "00215202030034860", SubSystemType.GARTEDOR, new object[0])
                },
                {
                    "TBDG",
                    ResManager.LoadKDString("TBDG   折合本位币本期最高预算贷方发生额", "00215202030034861", SubSystemType.GARTEDOR, new object[0])
                }
            };
        }
    }
}
