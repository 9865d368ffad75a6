// (079) The supply total of one plan dimension of a substitute group, as NetCalcCsdSubsItem.cs:800 builds it
// (material plan key, summed base supply quantity) and reads it back (MaterialPlanKey, BaseTotalSupplyQty).
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BalanceStrategy
{
    public class PriorityKey<TKey, TValue>
    {
        public PriorityKey(TKey materialPlanKey, TValue baseTotalSupplyQty)
        {
            this.MaterialPlanKey = materialPlanKey;
            this.BaseTotalSupplyQty = baseTotalSupplyQty;
        }

        public TKey MaterialPlanKey { get; private set; }

        public TValue BaseTotalSupplyQty { get; private set; }
    }
}
