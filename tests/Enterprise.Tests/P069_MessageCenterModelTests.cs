/*
 * Builds a user's MessageSetting through MessageSettingSetValueHelper and checks what the
 * collections derived from it answer for each message source. Setting switches every key on for
 * six info-centre categories and then turns the named keys off for MonitorMessage only.
 * GetInfoCenterSettingCollection answers the receive questions, and
 * GetInfoCenterRemindSettingCollection lists the active reminder types. A last test checks that
 * mail and mobile receivers accept only their own channel.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Xunit;

namespace Enterprise.Tests
{
    public class P069_MessageCenterModelTests
    {
        /// <summary>
        /// Source id the tests expect to belong to MonitorMessage, the only category whose keys
        /// Setting can switch off.
        /// </summary>
        private const string WarnSource = "62985c34fb8f60";

        /// <summary>
        /// The seven switches written for every category: three receive switches followed by four
        /// reminder switches.
        /// </summary>
        private static readonly string[] Keys =
        {
            "IsCanReceive", "IsCanReceiveForPC", "IsCanReceiveForApp",
            "IsRedDotReminder", "IsPopupDialogReminder", "IsJitterReminder", "IsVoiceReminder"
        };

        /// <summary>A user's stored setting: every key of every category on, then the given warn keys off.</summary>
        private static MessageSetting Setting(params string[] warnKeysOff)
        {
            MessageSetting setting = new MessageSetting();
            MessageCenterInfoCenterType[] types =
            {
                MessageCenterInfoCenterType.BusNotice, MessageCenterInfoCenterType.NormalMessage, MessageCenterInfoCenterType.MonitorMessage,
                MessageCenterInfoCenterType.Operate, MessageCenterInfoCenterType.LightApp, MessageCenterInfoCenterType.Check
            };
            foreach (MessageCenterInfoCenterType type in types)
            {
                foreach (string key in Keys)
                {
                    // A key goes off only for MonitorMessage and only when it is named; IndexOf
                    // returns -1 for an absent key, so calling Setting with no arguments leaves
                    // every switch on.
                    bool off = type == MessageCenterInfoCenterType.MonitorMessage && System.Array.IndexOf(warnKeysOff, key) >= 0;
                    MessageSettingSetValueHelper.SetInfoCenterTypeValue(setting, (int)type, key, !off);
                }
            }
            return setting;
        }

        [Fact]
        public void InfoCenterSettingDecidesReceivingPerMessageSource()
        {
            // Receiving in general and on the app are switched off for the monitored source, while
            // PC receiving stays on and must still answer true.
            InfoCenterSettingCollection settings = Setting("IsCanReceive", "IsCanReceiveForApp").GetInfoCenterSettingCollection();

            // Source ids match ignoring case; an unmapped source is always received.
            Assert.False(settings.IsCanReceive(WarnSource.ToUpperInvariant()));
            Assert.True(settings.IsCanReceiveForPC(WarnSource));
            Assert.False(settings.IsCanReceiveForApp(WarnSource));
            // A different source id; since only MonitorMessage keys were turned off, it is
            // expected to be received.
            Assert.True(settings.IsCanReceive("62985cbcfb8f68"));
            Assert.True(settings.IsCanReceive("no-such-source"));
        }

        [Fact]
        public void RemindSettingListsOnlyTheSwitchedOnReminders()
        {
            InfoCenterRemindSettingCollection reminds = Setting("IsJitterReminder", "IsVoiceReminder").GetInfoCenterRemindSettingCollection();

            // With jitter and voice off, only popup and red dot remain; Assert.Equal compares the
            // lists element by element, so popup must come first.
            Assert.Equal(new List<MessageRemindType> { MessageRemindType.PopupDialogReminder, MessageRemindType.RedDotReminder },
                reminds.GetRemindTypes(WarnSource));
            // A source outside MonitorMessage keeps all four reminder switches on, so four types
            // come back.
            Assert.Equal(4, reminds.GetRemindTypes("62985cbcfb8f64").Count);
            // Unlike IsCanReceive, which receives an unknown source, the remind lookup returns
            // null for a source it has no entry for.
            Assert.Null(reminds.GetRemindTypes("no-such-source"));
        }

        [Fact]
        public void ReceiversTakeTheirOwnChannel()
        {
            // IsSendedOnMessageChannel takes the channel as an int, hence the casts from
            // MessageChannelType.
            Assert.True(new MailMessageReceiver().IsSendedOnMessageChannel((int)MessageChannelType.Mail));
            Assert.False(new MailMessageReceiver().IsSendedOnMessageChannel((int)MessageChannelType.Mobile));
            Assert.True(new MobileMessageReceiver().IsSendedOnMessageChannel((int)MessageChannelType.Mobile));
            Assert.False(new MobileMessageReceiver().IsSendedOnMessageChannel((int)MessageChannelType.Mail));
        }
    }
}
