// Assembly IxbeNo.SCM.Contracts (part 102): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Contracts.SP
{
    public interface ISPCommonService
    {
    }

    public interface ISpInStockService
    {
    }

    public interface ISpPickMtrlService
    {
    }

    public interface ISpReturnMtrlService
    {
    }

}
