/*
 * Extends OriBillInfo with a ReserveStatus value, so a bill's identity and its reserve status
 * travel as one object.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class ReserveBillStatusInfo : OriBillInfo
    {
        public PLN_ReserveModel.Enu_ReserveStatus ReserveStatus { get; set; }
    }
}
