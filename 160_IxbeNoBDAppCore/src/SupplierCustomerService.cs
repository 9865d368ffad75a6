// IxbeNo.BD.App.Core (part 160, new): the base-data supplier/customer service behind 105's ISupplierCustomerService, as
// 058's PurchaseNewService calls it. The contacts a supplier's locations point to are the common contacts
// (T_BD_COMMONCONTACT, FCONTACTID / FFORBIDSTATUS, as 058 and 061 read it).
using System;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.BD.Contracts;

namespace IxbeNo.BD.App.Core
{
    public class SupplierCustomerService : ISupplierCustomerService
    {
        /// <summary>Whether the contact is forbidden (FFORBIDSTATUS 'B'); a contact not found is not.</summary>
        public bool IsForbidedSuppContact(Context ctx, long contactId)
        {
            string status = DBUtils.ExecuteScalar<string>(ctx, "SELECT FFORBIDSTATUS FROM T_BD_COMMONCONTACT WHERE FCONTACTID = @ContactId", string.Empty,
                new SqlParam("@ContactId", KDDbType.Int64, contactId));
            return string.Equals((status ?? string.Empty).Trim(), "B", StringComparison.OrdinalIgnoreCase);
        }
    }
}
