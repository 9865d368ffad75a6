/*
 * Carries an entry id, bill type id and bill id, all held as strings.
 */
namespace IxbeNo.Core.SCM.PUR
{
    public class ScpOrderPushInfo
    {
        public string EntryId;
        public string BilltypeId;
        public string BillId;
    }
}
