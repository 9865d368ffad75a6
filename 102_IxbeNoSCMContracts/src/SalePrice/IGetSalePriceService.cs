// Assembly IxbeNo.SCM.Contracts (part 102): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Contracts.SalePrice
{
    public interface IGetSalePriceService
    {
    }

}
