// Assembly IxbeNo.SCM.Core (part 103; from the 058 helper's draft): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.ALI
{
    public class AliOrgDataPackage
    {
    }

    public class AliPostDataPackage
    {
    }

    public class AliPriceDataPackage
    {
    }

    public class AliPriceUpdateDataPackage
    {
    }

}
