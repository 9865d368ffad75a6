// IxbeNo.FIN.HS.Common: view over the stock-accounting wizard's data object (accounting system, accounting orgs and
// policies chosen (multi-select FFinOrgID / FACCTPOLICYID), the single org/policy, the schedule switch and rows (FEntity)).
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    /// <summary>
    /// Each scalar property reads and writes the data-entity field whose name matches the property,
    /// so renaming a field means changing both string literals; the three list properties wrap
    /// entry collections in typed row views.
    /// </summary>
    [Serializable]
    public class StorageAccountObject : HSObjectView
    {
        /// <summary>
        /// Caches for the list wrappers, filled on first access to FFinOrgIDList, FACCTPOLICYIDList
        /// and ScheduleInfoList; once set they are reused, so a collection swapped into the data
        /// entity later is not seen through these properties.
        /// </summary>
        private DynamicObjectViewCollection4Model<RefEntity> _finOrgs;
        private DynamicObjectViewCollection4Model<PolicyRefEntity> _policies;
        private DynamicObjectViewCollection4Model<ScheduleInfo> _schedules;

        public StorageAccountObject(DynamicObject dataEntity) : base(dataEntity) { }

        public StorageAccountObject(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

        public long FAcctgSysId_Id
        {
            get { return this.GetLong("FAcctgSysId_Id"); }
            set { this.Set("FAcctgSysId_Id", value); }
        }

        /// <summary>
        /// The single-value org and policy are fields separate from the multi-select rows in
        /// FFinOrgIDList and FACCTPOLICYIDList; nothing in this class keeps the two in step.
        /// </summary>
        public long FSingleFinOrgId_Id
        {
            get { return this.GetLong("FSingleFinOrgId_Id"); }
            set { this.Set("FSingleFinOrgId_Id", value); }
        }

        public long FSingleAcctPolicyId_Id
        {
            get { return this.GetLong("FSingleAcctPolicyId_Id"); }
            set { this.Set("FSingleAcctPolicyId_Id", value); }
        }

        public bool FCHKSCHEDULE
        {
            get { return this.GetBool("FCHKSCHEDULE"); }
            set { this.Set("FCHKSCHEDULE", value); }
        }

        public DynamicObjectViewCollection4Model<RefEntity> FFinOrgIDList
        {
            // When the data entity has no FFinOrgID collection, the wrapper is built over a new
            // empty collection created here; this code never puts that collection into the data
            // entity, and the wrapper is cached like any other.
            get { return this._finOrgs ?? (this._finOrgs = new DynamicObjectViewCollection4Model<RefEntity>(this.Rows("FFinOrgID") ?? new DynamicObjectCollection(null))); }
        }

        public DynamicObjectViewCollection4Model<PolicyRefEntity> FACCTPOLICYIDList
        {
            get { return this._policies ?? (this._policies = new DynamicObjectViewCollection4Model<PolicyRefEntity>(this.Rows("FACCTPOLICYID") ?? new DynamicObjectCollection(null))); }
        }

        public DynamicObjectViewCollection4Model<ScheduleInfo> ScheduleInfoList
        {
            // Unlike the two multi-select lists, the schedule wrapper also gets the form model and
            // the entity key FEntity; the same empty-collection fallback and caching apply.
            get { return this._schedules ?? (this._schedules = new DynamicObjectViewCollection4Model<ScheduleInfo>(this.Model, "FEntity", this.Rows("FEntity") ?? new DynamicObjectCollection(null))); }
        }

        /// <summary>A row of the accounting-org multi-select.</summary>
        [Serializable]
        public class RefEntity : HSObjectView
        {
            public RefEntity(DynamicObject dataEntity) : base(dataEntity) { }

            public long FFinOrgID_Id
            {
                get { return this.GetLong("FFinOrgID_Id"); }
                set { this.Set("FFinOrgID_Id", value); }
            }
        }

        /// <summary>A row of the accounting-policy multi-select.</summary>
        [Serializable]
        public class PolicyRefEntity : HSObjectView
        {
            public PolicyRefEntity(DynamicObject dataEntity) : base(dataEntity) { }

            public long FACCTPOLICYID_Id
            {
                get { return this.GetLong("FACCTPOLICYID_Id"); }
                set { this.Set("FACCTPOLICYID_Id", value); }
            }
        }

        /// <summary>A schedule row (FEntity).</summary>
        [Serializable]
        public class ScheduleInfo : HSObjectView
        {
            public ScheduleInfo(DynamicObject dataEntity) : base(dataEntity) { }

            public bool FCHECK
            {
                get { return this.GetBool("FCHECK"); }
                set { this.Set("FCHECK", value); }
            }

            /// <summary>
            /// The schedule id is held as a string, unlike the long org, policy and
            /// accounting-system ids.
            /// </summary>
            public string FScheduleId
            {
                get { return this.GetString("FScheduleId"); }
                set { this.Set("FScheduleId", value); }
            }
        }
    }
}
