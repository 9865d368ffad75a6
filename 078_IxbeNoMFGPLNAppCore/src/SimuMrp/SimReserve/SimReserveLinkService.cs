/*
 * A reserve link service for simulated MRP. Its constructor takes the simulation link metadata and
 * the MRP link metadata from the provider's MrpGlobalDataContext. Each overridden release, display
 * and grab operation first marks its OperateOption as a simulation and attaches both metadata
 * objects, then calls the base implementation. The table-name properties use the same guard
 * against live table names as the other simulation reserve services.
 */
using System;

using Kingdee.BOS; //Context
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm; //OperateOption
using IxbeNo.Core.MFG; //IExtendServiceProvider
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve
{
    public class SimReserveLinkService : ReserveLinkService
    {
        public BusinessInfo SimReserveLinkBusinessInfo { get; private set; }
        public FormMetadata SimReserveLinkFormMetadata { get; private set; }
        public FormMetadata SimMrpReserveLinkFormMetadata { get; private set; }
        /// <summary>
        /// The GetService result and its MrpDynamicMetaContainer are used without null checks, so
        /// the provider must supply a context whose container already holds both link metadata
        /// objects.
        /// </summary>
        public SimReserveLinkService(IExtendServiceProvider mrpServiceProvider)
        {
            var sCtx = mrpServiceProvider.GetService<MrpGlobalDataContext>();
            this.SimReserveLinkFormMetadata = sCtx.MrpDynamicMetaContainer.ReserveLinkMeta;
            this.SimReserveLinkBusinessInfo = SimReserveLinkFormMetadata.BusinessInfo;
            this.SimMrpReserveLinkFormMetadata = sCtx.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP;
        }
        /// <summary>
        /// Throws when the simulation head entity still maps to T_PLN_RESERVELINK; the entry
        /// property below checks T_PLN_RESERVELINKENTRY the same way.
        /// </summary>
        public override string TABLE_PLN_RESERVELINK { get
            {
                string tableName = SimReserveLinkBusinessInfo.GetEntity("FBillHead").TableName;
                if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINK"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINK");
                }
                return tableName;
            } }
        public override string TABLE_PLN_RESERVELINKENTRY { get
            {
                string tableName = SimReserveLinkBusinessInfo.GetEntity("FEntity").TableName;
                if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINKENTRY"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINKENTRY");
                }
                return tableName;
            } }
        /// <summary>
        /// The option is prepared before the base call, so a caller passing null still gets the
        /// simulation values; a caller's own option object has the values written into it.
        /// </summary>
        public override ReserveOperationResult ReleaseReserveLink(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option)
        {
            SetSimReserveOption(ctx, ref option);
            return base.ReleaseReserveLink(ctx, releaseLinkArg, option);
        }
        public override ReserveOperationResult GetDSBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            SetSimReserveOption(ctx, ref option);
            return base.GetDSBySelBill(ctx, releaseLinkArg, option);
        }
        public override ReserveOperationResult ReleaseForwardBySelBill(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            SetSimReserveOption(ctx, ref option);
            return base.ReleaseForwardBySelBill(ctx, releaseLinkArg, option);
        }
        public override ReserveOperationResult ReleaseForward(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            SetSimReserveOption(ctx, ref option);
            return base.ReleaseForward(ctx, releaseLinkArg, option);
        }
        /// <summary>
        /// Grab requests carry SupplySplitRow arguments instead of ReleaseRowInfo, but their option
        /// is prepared the same way.
        /// </summary>
        public override ReserveOperationResult CallGrabpReserveLink(Context ctx, ReserveArgs<SupplySplitRow> grabpArgs, OperateOption option = null)
        {
            SetSimReserveOption(ctx, ref option);
            return base.CallGrabpReserveLink(ctx, grabpArgs, option);
        }
        /// <summary>
        /// Takes option by ref so that an option created here replaces the caller's null and
        /// reaches the base call. The three values are set on every call, even if the option
        /// already holds them.
        /// </summary>
        private void SetSimReserveOption(Context ctx, ref OperateOption option)
        {
            if (option==null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("SimReserveLinkService", true);
            option.SetVariableValue("SimLinkFormMetadata", this.SimReserveLinkFormMetadata);
            option.SetVariableValue("SimMrpLinkFormMetadata", this.SimMrpReserveLinkFormMetadata);
        }
    }
}
