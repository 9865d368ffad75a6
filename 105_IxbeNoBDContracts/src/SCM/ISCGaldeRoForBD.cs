// Contract operations that 080's helpers call (interfaces are partial), from 080's calls (types from 080's call sites).
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.BD.Contracts.SCM
{
    public partial interface ISCGaldeRoForBD
    {
        Dictionary<string, object> SaveSerialMain(Context ctx, long materialMasterId, List<long> orgIds, List<string> serialNos);
    }
}

