/*
 * Holds one participant setting: an activity, an action event and a scheme, each with an id and a
 * localized name, plus a user and a replacement user.
 */
using System;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 参与者基本设置
    /// </summary>
    internal class ParticipantInfo
    {
        public ParticipantInfo()
        {
            // Each new instance gets a fresh GUID string as its id, which the public setter can
            // still overwrite.
            this.Id = Guid.NewGuid().ToString();
            // Replace starts as true unless a caller sets it otherwise.
            this.Replace = true;
        }

        public string Id { get; set; }

        public string ActivityId { get; set; }

        public LocaleValue ActivityName { get; set; }

        public string ActionEventId { get; set; }

        public LocaleValue ActionEventName { get; set; }

        public string SchemeId { get; set; }

        public LocaleValue SchemeName { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string ReplaceUserId { get; set; }
        public string ReplaceUserName { get; set; }

        public bool Replace { get; set; }
    }
}
