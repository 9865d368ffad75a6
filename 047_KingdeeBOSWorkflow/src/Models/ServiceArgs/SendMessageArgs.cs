/*
 * Options for sending workflow messages. The constructor turns on the basic-platform, broadcast
 * and workflow to-do flags, while mail, SMS and XunTong stay false until set.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class SendMessageArgs
    {
        public SendMessageArgs()
        {
            this.IsSendBasicPlatformMsg = true;
            this.IsSendBroadCastMsg = true;
            this.IsSendWFMsg = true;
        }

        public bool SendMail { set; get; }

        public bool SendSMS { set; get; }

        public bool SendXunTong { set; get; }

        public bool IsSendBasicPlatformMsg { set; get; }
        public bool IsSendBroadCastMsg { set; get; }

        /// <summary>
        /// 流程待办消息
        /// </summary>
        public bool IsSendWFMsg { set; get; }

        public BPMsgSourceNumber BPSourceNumber { set; get; }

        /// <summary>
        /// 消息场景
        /// </summary>
        public Kingdee.BOS.Workflow.Models.Msg.MsgScene MsgScene { set; get; }

        /// <summary>
        /// True when at least one of mail, SMS or XunTong is on. The three Is* flags set by the
        /// constructor do not affect it.
        /// </summary>
        public bool IsSend
        {
            get
            {
                return this.SendMail || this.SendSMS || this.SendXunTong;
            }
        }

    }
}
