/*
 * Plain property bag of message-sending settings: title settings, one with a LocaleValue form, and
 * two integer result limits.
 */
namespace Kingdee.BOS.Core.Warn.Message
{
    public class SendMessageRule
    {
        public string MergeTitleSetting { get; set; }

        public LocaleValue MergeTitleSetting_L { get; set; }

        public int ResultMaxNum { get; set; }

        public string OutOffTitleSetting { get; set; }

        public int TotalResultMaxNum { get; set; }
    }
}
