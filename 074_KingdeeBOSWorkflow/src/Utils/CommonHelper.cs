/*
 * Formats a row count for display: negatives show as "0", 0 to 999 as the number itself, and 1000
 * or more as "999+".
 */
namespace Kingdee.BOS.Workflow.Utils
{
    public class CommonHelper
    {
        /// <summary>
        /// 返回行数的显示字符串
        /// </summary>
        public static string GetRowCountString(int count)
        {
            if (count < 0)
            {
                return "0";
            }

            if (count < 1000)
            {
                return count.ToString();
            }

            return "999+";
        }
    }
}
