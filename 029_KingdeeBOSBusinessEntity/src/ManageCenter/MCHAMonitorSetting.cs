/*
 * Serializable monitoring settings: whether to send mail, the monitoring cycle as text, and the
 * mail address, subject and content.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [Serializable]
    public class MCHAMonitorSetting
    {
        public bool IsSendMail { get; set; }
        public string MonitoringCycle { get; set; }

        public string MailAddress { get; set; }
        public string MailSubject { get; set; }
        public string MailContent { get; set; }
    }
}
