/*
 * A query service for simulation that takes its link table names from the simulation form
 * metadata, with the same guard against the live names. Lookups of low-level-code demands go to a
 * SimReserveDataService built on that same metadata.
 */
using Kingdee.BOS; //Context
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic; //OriBillInfo
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve
{
    public class SimReserveLinkQueryService : ReserveLinkQueryService
    {
        public FormMetadata SimReserveLinkFormMetadata { get; private set; }
        public SimReserveLinkQueryService(FormMetadata simReserveLinkFormMetadata)
        {
            this.SimReserveLinkFormMetadata = simReserveLinkFormMetadata;
        }
        /// <summary>
        /// Throws when the head entity maps to T_PLN_RESERVELINK; the entry property below does the
        /// same for T_PLN_RESERVELINKENTRY.
        /// </summary>
        public override string TABLE_PLN_RESERVELINK { get
            {
                string tableName = SimReserveLinkFormMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
                if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINK"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINK");
                }
                return tableName;
            } }
        public override string TABLE_PLN_RESERVELINKENTRY { get
            {
                string tableName = SimReserveLinkFormMetadata.BusinessInfo.GetEntity("FEntity").TableName;
                if (StringUtils.EqualsIgnoreCase(tableName, "T_PLN_RESERVELINKENTRY"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINKENTRY");
                }
                return tableName;
            } }
        /// <summary>
        /// The linkBusinessInfo argument is not used; the lookup always uses this instance's
        /// simulation BusinessInfo, through a new SimReserveDataService made on each call.
        /// </summary>
        public override DynamicObject[] GetReserveLinkByLLCDemand(Context ctx, IEnumerable<OriBillInfo> demandBillInfo, BusinessInfo linkBusinessInfo)
        {
            SimReserveDataService simReserveDataService = new SimReserveDataService(ctx, this.SimReserveLinkFormMetadata.BusinessInfo);
            return simReserveDataService.GetReserveLinkByLLCDemand(demandBillInfo, this.SimReserveLinkFormMetadata.BusinessInfo);
        }
        /// <summary>
        /// Empty override, so no sales-order lock flag, manual reserve flag or quantity is updated
        /// from simulation.
        /// </summary>
        public override void UpdateSoLockOrManualReserveFlagAndQty(Context ctx, List<long> lsSoEntryId)
        {
        }
    }
}
