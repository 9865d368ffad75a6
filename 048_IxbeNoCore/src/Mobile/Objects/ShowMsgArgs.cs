/*
 * Describes a message box to show: text, title, options, box and message type, plus a queue of
 * link-button messages.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    [Serializable]
    public class ShowMsgArgs
    {
        /// <summary>
        /// Callback receiving the user's MessageBoxResult; NonSerialized, so it is lost after
        /// serialization.
        /// </summary>
        [NonSerialized]
        public Action<MessageBoxResult> Action;
        /// <summary>
        /// Queue keeps link-button messages in insertion order.
        /// </summary>
        public Queue<MsgInnerInfo> QLinkButtonMsgInfo { get; set; }
        public string Msg { get; set; }

        public MessageBoxOptions Options { get; set; }

        public string Title { get; set; }

        public MessageBoxType MsgBoxType { get; set; }

        public MessageType MsgType { get; set; }

        public bool Cancel { get; set; }

        public FormOperation Operation { get; set; }

        public IOperationResult OperationResult { get; set; }
    }
}
