// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.SCM.Core
{
    public class PurReqMergeOrSplitResult
    {
        public bool IsSuccess { get; set; }
        public string ErrorMsg { get; set; }
        public DynamicObject[] ResultEntity { get; set; }
    }
}
