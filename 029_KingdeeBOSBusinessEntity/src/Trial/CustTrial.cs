/*
 * Holds a customer trial record: CustName, ProdInstCode, Token, a start and end time, a
 * description and status, and the FormId, Number, Name, TopClassId and PtNumber of the trial item.
 */
namespace Kingdee.BOS.BusinessEntity.Trial
{
    public class CustTrial
    {
        public string CustName { get; set; }

        public string ProdInstCode { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// StartTime and EndTime are plain strings here, unlike the DateTime pair in TrialInfo, so
        /// no date format is checked.
        /// </summary>
        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string Description { get; set; }

        public string Status { get; set; }

        public string FormId { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public string TopClassId { get; set; }

        public string PtNumber { get; set; }
    }
}
