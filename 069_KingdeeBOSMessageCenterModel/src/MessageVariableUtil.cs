/*
 * Small helpers for message variables: a mapping from summary category to a number, and two
 * composite key formats.
 */
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.MessageCenter.Model
{
    public static class MessageVariableUtil
    {
        /// <summary>
        /// Maps a summary category to a numeric sum type (as WarnUtils.GetSumType: 1 sum, 2 count,
        /// 3 max, 4 min, 5 avg). Categories not listed give 1.
        /// </summary>
        public static int GetSumType(SummaryCategory summaryCategory)
        {
            switch (summaryCategory)
            {
                case SummaryCategory.Sum:
                    return 1;
                case SummaryCategory.Count:
                    return 2;
                case SummaryCategory.Max:
                    return 3;
                case SummaryCategory.Min:
                    return 4;
                case SummaryCategory.Avg:
                    return 5;
                default:
                    return 1;
            }
        }

        public static string GetFieldKey(this MessageVariable messageVariable)
        {
            // Joins the two keys with a dot, so Key "v" with FieldKey "f" gives "v.f".
            return string.Format("{0}.{1}", messageVariable.Key, messageVariable.FieldKey);
        }

        public static string GetDispalyFiledKey(this MessageVariableDisplayInfo messageVariableDisplayInfo)
        {
            // Joins with an underscore, so the same pair gives "v_f"; the two formats are not
            // interchangeable.
            return string.Format("{0}_{1}", messageVariableDisplayInfo.Key, messageVariableDisplayInfo.FieldKey);
        }
    }
}
