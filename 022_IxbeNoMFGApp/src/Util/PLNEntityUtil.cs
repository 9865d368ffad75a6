using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.App
{
    /// <summary>The extend-control flags (bits of ExtendControl) of a planned order's BOM row (Add: also called as an extension, 078).</summary>
    public static class PLNEntityUtil
    {
        public static long AddPlBomExtendAttribute(this PlanOrderBillView.PLBOMENTRY plBomRow, Enu_PlanBomRowExtendControl attr)
        {
            if (!HasPlBomExtendAttribute(plBomRow, attr))
            {
                plBomRow.ExtendControl |= (long)attr;
            }
            return plBomRow.ExtendControl;
        }

        public static bool HasPlBomExtendAttribute(PlanOrderBillView.PLBOMENTRY plBomRow, Enu_PlanBomRowExtendControl attr)
        {
            return (plBomRow.ExtendControl & (long)attr) == (long)attr;
        }
    }
}
