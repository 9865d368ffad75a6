/*
 * Carries a related row and a basedata field, both fixed at construction, plus a Cancel flag and
 * an organization id list that starts empty and that handlers can fill.
 */
using Kingdee.BOS.Core.Import;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    public class BeforeGetBaseDataUseOrgArgs: EventArgs
    {
        public bool Cancel { get; set; }
        public List<long?> OrgIds { get; set; }
        public RelateRowData RelateRowData { get; private set; }
        public BaseDataField BaseDataField { get; private set; }
        public BeforeGetBaseDataUseOrgArgs(RelateRowData relateRowData, BaseDataField baseDataField) {
            OrgIds = new List<long?>();
            RelateRowData = relateRowData;
            BaseDataField = baseDataField;
        }
    }
}
