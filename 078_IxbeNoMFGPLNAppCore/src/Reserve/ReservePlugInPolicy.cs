/*
 * Extends the reserve policy so that most of its operation hooks add a PlugInCreateAction logical
 * unit to the collection they build. Each hook except OnReserveBillCreating first lets the base
 * policy fill the collection and then appends that unit, so it sits after whatever the base added.
 * OnReserveBillCreating only defers to the base and adds nothing of its own.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.PLN.App.Core.Reserve.PlugInPolicyAction;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// Policy bound to a ReservePlugInPolicyElement configuration, which is handed to the base
    /// unchanged.
    /// </summary>
    public class ReservePlugInPolicy : AbstractReservePolicy<ReservePlugInPolicyElement>
    {
        public ReservePlugInPolicy(ReservePlugInPolicyElement configuration) : base(configuration)
        {
        }

        /// <summary>
        /// Unlike every other override here, this hook adds no PlugInCreateAction unit, so reserve
        /// bill creation gets only the base policy's units.
        /// </summary>
        protected override void OnReserveBillCreating(LogicalUnitCollection units)
        {
            base.OnReserveBillCreating(units);
        }

        protected override void OnReserveViewCreating(LogicalUnitCollection units)
        {
            base.OnReserveViewCreating(units);
            // Calling base first keeps the base units ahead of the plug-in unit in the collection;
            // swapping the two lines would put the plug-in unit first.
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnEditing(LogicalUnitCollection units)
        {
            base.OnEditing(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnConverting(LogicalUnitCollection units)
        {
            base.OnConverting(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void Exchange(LogicalUnitCollection units)
        {
            base.Exchange(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnCreating(LogicalUnitCollection units)
        {
            base.OnCreating(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnGrabpReserveLink(LogicalUnitCollection units)
        {
            base.OnGrabpReserveLink(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnOutStock(LogicalUnitCollection units)
        {
            base.OnOutStock(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnReleasing(LogicalUnitCollection units)
        {
            base.OnReleasing(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnUnConverting(LogicalUnitCollection units)
        {
            base.OnUnConverting(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }

        protected override void OnUnLockByOutStock(LogicalUnitCollection units)
        {
            base.OnUnLockByOutStock(units);
            units.Add(this.CreateLogicalUnit<PlugInCreateAction>());
        }
    }
}
