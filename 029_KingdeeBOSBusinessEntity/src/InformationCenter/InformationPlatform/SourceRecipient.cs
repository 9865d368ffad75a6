/*
 * Recipient group: id, name, an all-users flag, an admin flag, receiver and rejecter lists as
 * strings, and its update time.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.InformationPlatform
{
    public class SourceRecipient
    {
        public int ID { get; set; }
        
        public string Name { get; set; }

        public Boolean IsAll { get; set; }

        public Boolean HasAdmin { get; set; }

        public List<string> Receivers { get; set; }

        public List<string> Rejecters { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
