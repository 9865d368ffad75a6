/*
 * Turns a month number from 1 to 12 into a localized month name by looking up a resource string
 * through ResManager.LoadKDString. Each case passes the Chinese month name, a resource key unique
 * to that month, the BOS subsystem and an empty argument array. Any other number throws.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Util
{
    public class MonthUtil
    {
        public static string ConvertToMonth(int month)
        {
            // For example, 3 looks up the entry for 三月. Values of 0, 13 or below zero reach the
            // default branch and throw NotImplementedException with the message "Not Found!".
            switch (month)
            {
                case 1:
                    // The twelve keys run in sequence, and each must stay paired with its own
                    // month when cases are edited.
                    return ResManager.LoadKDString("一月", "002014030036837", SubSystemType.BOS, new object[0]);
                case 2:
                    return ResManager.LoadKDString("二月", "002014030036838", SubSystemType.BOS, new object[0]);
                case 3:
                    return ResManager.LoadKDString("三月", "002014030036839", SubSystemType.BOS, new object[0]);
                case 4:
                    return ResManager.LoadKDString("四月", "002014030036840", SubSystemType.BOS, new object[0]);
                case 5:
                    return ResManager.LoadKDString("五月", "002014030036841", SubSystemType.BOS, new object[0]);
                case 6:
                    return ResManager.LoadKDString("六月", "002014030036842", SubSystemType.BOS, new object[0]);
                case 7:
                    return ResManager.LoadKDString("七月", "002014030036843", SubSystemType.BOS, new object[0]);
                case 8:
                    return ResManager.LoadKDString("八月", "002014030036844", SubSystemType.BOS, new object[0]);
                case 9:
                    return ResManager.LoadKDString("九月", "002014030036845", SubSystemType.BOS, new object[0]);
                case 10:
                    return ResManager.LoadKDString("十月", "002014030036846", SubSystemType.BOS, new object[0]);
                case 11:
                    return ResManager.LoadKDString("十一月", "002014030036847", SubSystemType.BOS, new object[0]);
                case 12:
                    return ResManager.LoadKDString("十二月", "002014030036848", SubSystemType.BOS, new object[0]);
                default:
                    throw new NotImplementedException("Not Found!");
            }
        }
    }
}
