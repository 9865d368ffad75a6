/*
 * Serializable bill-row record that extends OriBillInfo with a base quantity, an entity key and
 * customer, department and employee IDs, with the row itself named by form, header and entry IDs
 * passed to the base.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class ReleaseRowInfo : OriBillInfo
    {
        /// <summary>
        /// Backing fields start at 0 and change only through their matching property setters.
        /// </summary>
        private long _customerId = 0;

        private long _departmentId = 0;

        /// <summary>
        /// Backs EmployeesId, despite the shorter field name.
        /// </summary>
        private long _employees = 0;

        /// <summary>
        /// Leaves this class's own values at defaults: BaseQty 0, EntityKey null, IDs 0.
        /// </summary>
        public ReleaseRowInfo()
        {
        }

        /// <summary>
        /// EntityKey stays null with this overload unless set afterwards.
        /// </summary>
        public ReleaseRowInfo(string billFormId, string billInterId, string billEntryId)
            : base(billFormId, billInterId, billEntryId)
        {
        }

        /// <summary>
        /// The entity key goes to the base constructor and to this class's own EntityKey property.
        /// </summary>
        public ReleaseRowInfo(string billFormId, string billInterId, string billEntryId, string entityKey)
            : base(billFormId, billInterId, billEntryId, entityKey)
        {
            this.EntityKey = entityKey;
        }

        public decimal BaseQty { get; set; }

        /// <summary>
        /// Only the four-argument constructor or this setter assigns it.
        /// </summary>
        public string EntityKey { get; set; }

        public long CustomerId
        {
            get
            {
                return this._customerId;
            }
            set
            {
                this._customerId = value;
            }
        }

        public long DepartmentId
        {
            get
            {
                return this._departmentId;
            }
            set
            {
                this._departmentId = value;
            }
        }

        public long EmployeesId
        {
            get
            {
                return this._employees;
            }
            set
            {
                this._employees = value;
            }
        }
    }
}
