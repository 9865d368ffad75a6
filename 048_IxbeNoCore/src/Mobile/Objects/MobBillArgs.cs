/*
 * Names a bill for a mobile page by form id, primary key, bill type and entry row.
 */
namespace IxbeNo.Core.Mobile.Objects
{
    public class MobBillArgs
    {
        /// <summary>
        /// Form id and key start empty, not null; EntryRow -1 marks no row.
        /// </summary>
        public MobBillArgs()
        {
            BillFormId = string.Empty;
            PKValue = string.Empty;
            EntryRow = -1;
            AutoDraft = true;
        }

        public string BillFormId { get; set; }

        public string PKValue { get; set; }

        public string BillTypeID { get; set; }

        public string EntryKey { get; set; }

        public int EntryRow { get; set; }

        public bool AutoDraft { get; set; }
    }
}
