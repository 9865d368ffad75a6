using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.MessageCenter.Model
{
    public static class MessageVariableUtil
    {
        /// <summary>
        /// Maps a summary category to a numeric sum type. Categories not listed, the same as
        /// SummationRow, give 1.
        /// </summary>
        public static int GetSumType(SummaryCategory summaryCategory)
        {
            switch (summaryCategory)
            {
                case SummaryCategory.SummationRow:
                    return 1;
                case SummaryCategory.PageCount:
                    return 2;
                case SummaryCategory.PageTotal:
                    return 3;
                case SummaryCategory.GroupTotal:
                    return 4;
                case SummaryCategory.AbsoluteTotal:
                    return 5;
                default:
                    return 1;
            }
        }

        public static string GetFieldKey(this MessageVariable messageVariable)
        {
            // Builds a dotted key, for example key "a" and field "b" give "a.b".
            return string.Format("{0}.{1}", messageVariable.Key, messageVariable.FieldKey);
        }

        public static string GetDispalyFiledKey(this MessageVariableDisplayInfo messageVariableDisplayInfo)
        {
            // Display key uses an underscore instead of a dot: "a" and "b" give "a_b".
            return string.Format("{0}_{1}", messageVariableDisplayInfo.Key, messageVariableDisplayInfo.FieldKey);
        }
    }
}
