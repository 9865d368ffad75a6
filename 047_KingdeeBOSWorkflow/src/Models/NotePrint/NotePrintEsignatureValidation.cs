/*
 * Holds one settable dictionary that maps an integer key to a set of strings.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    public class NotePrintEsignatureValidation
    {
        public Dictionary<int, HashSet<string>> UseEsignatureActIdFowrad { get; set; }
    }
}
