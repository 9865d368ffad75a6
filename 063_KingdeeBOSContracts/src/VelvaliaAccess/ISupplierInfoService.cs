/*
 * Declares supplier lookup calls keyed by eid, each with an optional time that defaults to 0.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity.VelvaLia;

namespace Kingdee.BOS.Contracts.VelvaliaAccess
{
    /// <summary> 供应商接口回调接口 </summary>
    public interface ISupplierInfoService
    {
        /// <summary>
        /// Omitting begin and count passes 0 and 1000.
        /// </summary>
        SupplierResult GetAllSupplier(Context ctx, string eid, int begin = 0, long time = 0, int count = 1000);

        SupplierChargeResult GetSupplierCharge(Context ctx, string eid, string suppliersCode, long time = 0);

        SupplierContactResult GetSupplierContact(Context ctx, string eid, string suppliersCode, long time = 0);

    }
}
