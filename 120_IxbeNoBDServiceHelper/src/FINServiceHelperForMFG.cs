// FINServiceHelperForMFG over 105's IFINServiceForMFG, in the form 080 and 057 read
// (organisation id, last closed date as text; they parse it back with ConvertTo<DateTime>).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;

namespace IxbeNo.BD.ServiceHelper
{
    /// <summary>财务为制造提供的服务</summary>
    public static partial class FINServiceHelperForMFG
    {
}
}
