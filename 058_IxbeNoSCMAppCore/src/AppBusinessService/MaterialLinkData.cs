/*
 * Carries one entry row's upstream link, its resolved lock-bill entries, and the main, base and
 * secondary quantities to unlock.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    class MaterialLinkData
    {
        public long EntryId;


        public long LockBillDetailId;

        public long PreBillDetailID;

        public string PreTableName;
        public DynamicObjectCollection SrcCollection;
        public decimal unLockQty;
        public decimal unBaseLockQty;
        public decimal unSecLockQty;
    }
}
