// Kingdee.BOS.Web (own logic, written from its caller 005 Mobile/MobileWFProvider.cs): the bill view a server-side
// process (import, workflow approval) opens without a client page: initialised with a bill open parameter and the
// form's provider, it loads the bill, its model saves it, and Close() ends it. Everything it does is BillView's.
using Kingdee.BOS.Web.Bill;

namespace Kingdee.BOS.Web.Import
{
    public class ImportBillView : BillView
    {
    }
}
