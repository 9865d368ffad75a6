/*
 * Generic holder of six values, one per type parameter. They are set once through the constructor,
 * and the private setters stop outside code from changing a row after it is built.
 */
namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// One row of the old expected-quantity control settings, read when ExpectQtySystemParameter
    /// moves them to the control entry tables.
    /// </summary>
    internal sealed class n<TOrgId, TControlBillName, TControlLevel, TControlTime, TCountBill, TCountBillStatus>
    {
        /// <summary>
        /// Arguments are stored as given, with no null checks or conversion, so each property has
        /// whatever type the caller chose for its type parameter.
        /// </summary>
        public n(TOrgId orgId, TControlBillName controlBillName, TControlLevel controlLevel, TControlTime controlTime, TCountBill countBill, TCountBillStatus countBillStatus)
        {
            this.OrgId = orgId;
            this.ControlBillName = controlBillName;
            this.ControlLevel = controlLevel;
            this.ControlTime = controlTime;
            this.CountBill = countBill;
            this.CountBillStatus = countBillStatus;
        }

        public TOrgId OrgId { get; private set; }

        public TControlBillName ControlBillName { get; private set; }

        public TControlLevel ControlLevel { get; private set; }

        public TControlTime ControlTime { get; private set; }

        public TCountBill CountBill { get; private set; }

        public TCountBillStatus CountBillStatus { get; private set; }
    }
}
