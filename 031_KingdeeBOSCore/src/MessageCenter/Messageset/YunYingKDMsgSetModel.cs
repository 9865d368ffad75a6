/*
 * Plain data models for a message setting: its id, number, name, level and object, its trigger
 * actions and their names, a model id, publish and available times, and two receiver flags held as
 * strings. It also includes a wrapper for an array of setting guids.
 */
using System;

namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    public class YunYingKDMsgSetModel
    {
        public string MsgSetId { get; set; }
        public string MsgSetNumber { get; set; }
        public string MsgSetName { get; set; }

        public int Level { get; set; }
        public string ObjectId { get; set; }

        public string[] TriggerAction { get; set; }

        public string[] TriggerActName { get; set; }
        public string MsgModelId { get; set; }
        public DateTime PublishTime { get; set; }
        public DateTime AvailableTime { get; set; }
        public string IsOperatorReceive { get; set; }
        public string IsAdminReceive { get; set; }
    }

    /// <summary>
    /// Holds only an array of setting guid strings under Msg_guids.
    /// </summary>
    public class YunYingMsgSetIds
    {
        public string[] Msg_guids { get; set; }
    }
}
