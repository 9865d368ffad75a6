/*
 * A reserve data service for simulation that reads the link table names from the BusinessInfo
 * given to its constructor. It refuses the live table names and turns the sales-order lock-flag
 * update into a no-op.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS; //Context
using IxbeNo.MFG.PLN.App.Core.Reserve; //ReserveDataService

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve
{
    public class SimReserveDataService : ReserveDataService
    {
        public BusinessInfo SimReserveLinkBusinessInfo { get; private set; }
        public SimReserveDataService(Context ctx, BusinessInfo simReserveLinkBusinessInfo) : base(ctx)
        {
            this.SimReserveLinkBusinessInfo = simReserveLinkBusinessInfo;
        }
        /// <summary>
        /// Throws when the simulation metadata still names T_PLN_RESERVELINK, so this service never
        /// hands out the live table name.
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
        /// <summary>
        /// Same guard for the entry table, checked against T_PLN_RESERVELINKENTRY.
        /// </summary>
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
        /// Empty on purpose here, so simulated reservations leave sales-order lock flags untouched.
        /// </summary>
        public override void UpdateSalOrderLockFlag(List<long> lstSoEntryId)
        {
        }
    }
}
