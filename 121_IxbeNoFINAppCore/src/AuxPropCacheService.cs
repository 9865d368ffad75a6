// IxbeNo.FIN.App.Core.AuxPropCacheService (part 121): the implementation of 122's IAuxPropCacheService, which
// 051/052's reports ask before building the auxiliary property display data themselves (through 105's IBDFlexService).
// No part of the tree fills a shared cache table of those values, so it answers that none is in use.
using System;
using Kingdee.BOS;
using IxbeNo.FIN.Contracts;

namespace IxbeNo.FIN.App.Core
{
    public class AuxPropCacheService : IAuxPropCacheService
    {
        public Tuple<bool, string> GetAuxPropCacheTable(Context ctx)
        {
            return new Tuple<bool, string>(false, string.Empty);
        }
    }
}
