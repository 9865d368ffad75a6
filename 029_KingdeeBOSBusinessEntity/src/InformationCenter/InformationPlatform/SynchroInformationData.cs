/*
 * Payload of a sync reply: an updated flag, the information items, recipient groups, and a list of
 * reserved information ids.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.InformationPlatform
{
    public class SynchroInformationData
    {
        public Boolean IsUpdated { get; set; }

        public List<Information> CloudInformations { get; set; }

        public List<SourceRecipient> Recipients { get; set; }

        public List<int> ReservedInfoIds { get; set; }
    }
}
