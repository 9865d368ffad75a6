/*
 * Maps a message level to fixed reminder settings, chosen in the constructor and read-only
 * afterwards.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息级别的提醒方式：弹出窗口停留秒数（0为不自动关闭）、托盘闪烁秒数、前景色、级别名称
    /// </summary>
    public class MessageLevelSwitch
    {
        public MessageLevelSwitch(MessageLevel level)
        {
            switch (level)
            {
                // Urgent uses 0 for both intervals, which by the class summary means the popup
                // does not close by itself.
                case MessageLevel.Urgent:
                    this.LevelAutocloseinterval = 0;
                    this.LevelTwinkleAutocloseinterval = 0;
                    this.LevelForegroundColor = "#FF0000";
                    this.LevelTitle = "紧急";
                    break;
                // Waring stays up for 15 seconds, the longest timed interval of the three named
                // levels.
                case MessageLevel.Waring:
                    this.LevelAutocloseinterval = 15;
                    this.LevelTwinkleAutocloseinterval = 15;
                    this.LevelForegroundColor = "#FF9900";
                    this.LevelTitle = "警告";
                    break;
                case MessageLevel.Normal:
                    this.LevelAutocloseinterval = 8;
                    this.LevelTwinkleAutocloseinterval = 8;
                    this.LevelForegroundColor = "#333333";
                    this.LevelTitle = "普通";
                    break;
                // Any other level value keeps the 8-second intervals of Normal but gets an empty
                // color and an empty title.
                default:
                    this.LevelAutocloseinterval = 8;
                    this.LevelTwinkleAutocloseinterval = 8;
                    this.LevelForegroundColor = string.Empty;
                    this.LevelTitle = string.Empty;
                    break;
            }
        }

        public int LevelAutocloseinterval { get; private set; }

        public int LevelTwinkleAutocloseinterval { get; private set; }

        public string LevelForegroundColor { get; private set; }

        public string LevelTitle { get; private set; }
    }
}
