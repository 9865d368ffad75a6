/*
 * An internal hook that acts on a MessageSetting, plus the kinds of reminder a message can raise.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// Internal, so only code in this assembly can implement it. SetValue receives the
    /// MessageSetting to act on and returns nothing.
    /// </summary>
    internal interface IMessageSettingInitializer
    {
        void SetValue(MessageSetting messageSetting);
    }

    public enum MessageRemindType
    {
        None = 0,
        RedDotReminder = 1,
        PopupDialogReminder = 2,
        JitterReminder = 3,
        VoiceReminder = 4,
        /// <summary>
        /// 托盘：飞入提醒
        /// </summary>
        FlyIntoRemind = 5,
        /// <summary>
        /// 托盘：窗口提醒
        /// </summary>
        WindowRemind = 6,
        /// <summary>
        /// 托盘：闪烁提醒
        /// </summary>
        BlinkRemind = 7
    }
}
