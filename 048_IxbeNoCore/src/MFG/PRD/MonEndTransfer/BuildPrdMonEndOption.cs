/*
 * Gathers in settable properties the inputs of a bill conversion: batch parameter entries, dates,
 * two row lists, a convert rule key, target form id, selected rows and an operate option.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.MonEndTransfer
{
    public class BuildPrdMonEndOption
    {
        /// <summary>
        /// Each entry carries its own in and out dates alongside the two dates held at this level.
        /// </summary>
        public List<BatchPRDBuildBillParam> batchPRDBuildBillParam { get; set; }

        public DateTime transInDate { get; set; }

        public DateTime transOutDate { get; set; }
       
        public List<DynamicObject> moEntryLst { get; set; }

        public List<DynamicObject> ppbomEntryLst { get; set; }
        
        public string ConvertRuleKey { get; set; }

        public string targetFormId { get; set; }

        public List<ListSelectedRow> BizSelectRows { get; set; }

        public OperateOption Option { get; set; }
    }
}
