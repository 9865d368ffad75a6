// IxbeNo.FIN.HS.Common: the close/re-open request of one accounting org's stock owners (AccountOpenClose) handed to
// AccountOpenCloseServiceHelper: the org and system, the checks asked for and each owner's close date.
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class AccountClosePara
    {
        public AccountClosePara()
        {
            this.OwnerCloseDate = new Dictionary<long, DateTime>();
        }

        [NonSerialized]
        private Context _context;

        public Context Context
        {
            get { return this._context; }
            set { this._context = value; }
        }

        public long AcctOrgId { get; set; }

        public long AcctSysId { get; set; }

        /// <summary>True to close, false to re-open.</summary>
        public bool IsClose { get; set; }

        /// <summary>Stock owner id -> its close date.</summary>
        public Dictionary<long, DateTime> OwnerCloseDate { get; set; }

        public bool IsCheckMinStock { get; set; }

        public bool StkDraftBillCheck { get; set; }

        public bool CheckStkCountBillAudit { get; set; }

        public bool CheckAPClose { get; set; }

        public bool CheckUnAuditPayBill { get; set; }

        public bool CheckNptAcctMinus { get; set; }
    }
}
