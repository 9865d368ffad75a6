// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.Business.Args
{
    /// <summary>Arguments of a stock warning scheme run (058 Warn/*WarnDataService, StockWarnService).</summary>
    public class WarnSchemeArgs
    {
        /// <summary>The scheme's quick-filter values by field key (FStockOrgId, FIsAllOrg, ...), read as Dictionary&lt;string, object&gt;.</summary>
        public JSONObject QFilterData { get; set; }
        /// <summary>The scheme's own filter (SQL condition), may be empty.</summary>
        public string FilterString { get; set; }
        /// <summary>The field the warning is raised on, e.g. "FMATERIAL".</summary>
        public string WarnField { get; set; }
    }

}
