/*
 * Serializable types for a pass-round service call. The request carries a task id, a source
 * message id, and message details with receivers, title, content and per-channel send flags. The
 * result reports success or an error message.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    [Serializable]
    public class PassRoundServiceArgs
    {
        public string AssignId
        {
            get;
            set;
        }

        public string SrcMessageId
        {
            get;
            set;
        }

        public PassRoundMessageArgs PassRoundMessage { get; set; }
    }

    [Serializable]
    public class PassRoundMessageArgs
    {
        /// <summary>
        /// Nothing creates this list, so it is null until a caller assigns one.
        /// </summary>
        public List<long> ReceiverIds { set; get; }

        public string Title { set; get; }

        public string Content { set; get; }

        public bool SendMail { get; set; }

        public bool SendSMS { get; set; }

        public bool SendXunTong { get; set; }
    }

    [Serializable]
    public class PassRoundServiceResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }
    }
}
