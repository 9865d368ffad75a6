using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.Mobile.Objects;
using IxbeNo.Core.SCM.Mobile;

namespace IxbeNo.Core.Mobile.Interface
{
    /// <summary>
    /// Filter services of the mobile bill lists. FilterServiceProvider creates the class named in
    /// the configuration through FilterServiceFactory and calls it; each method answers the bill
    /// ids (FID) that pass its filter, within fids when that list is given.
    /// </summary>
    public interface ICommonFilterProvider
    {
        List<long> GetFidsByCommonFilter(Context ctx, string formid, MobCommonFilterParams filterParas, int top);

        /// <summary>
        /// One page of rows, in the order of orderType; each row holds Fid, and TotalCount (the
        /// number of rows of all pages).
        /// </summary>
        DynamicObjectCollection GetFidsByCommonFilter(Context ctx, MobCommonFilterParams filterParas, SCMMobEnums.OrderType orderType, int firstIndex, int pageSize);

        List<long> GetFidsByOrgIds(Context ctx, string formid, List<long> orgIds, List<long> fids);
    }

    public interface ISignatureStatusFilterProvider
    {
        List<long> GetFidsBySignatureStatus(Context ctx, SCMMobEnums.SignatureStatus signatureStatus, List<long> fids);
    }

    public interface IStockStatusFilterProvider
    {
        List<long> GetFidsByStockStatus(Context ctx, SCMMobEnums.OutStockStatus outStockStatus, List<long> fids);

        List<long> GetFidsByStockBaseCanoutQty(Context ctx, SCMMobEnums.DeliveryStatus deliveryStatus, List<long> fids);
    }

    public interface IReceiveStatusStatusFilterProvider
    {
        List<long> GetFidsByReceiveStatus(Context ctx, SCMMobEnums.ReceiveStatus receiveStatus, List<long> fids);
    }

    public interface IOrderTypeFilterProvider
    {
        List<long> GetFidsByOrderType(Context ctx, SCMMobEnums.OrderType orderType, List<long> fids);
    }

    public interface ISettleStatusFilterProvider
    {
        /// <summary>
        /// The orders still to settle, and their amount to settle.
        /// </summary>
        List<long> GetToSettleOrderIds(Context ctx, List<long> totalFid, out decimal toSettleAmount);

        List<long> GetSettleOrderIds(Context ctx, List<long> totalFid);
    }

    public interface ISaleCustCtrlFilterProvider
    {
        List<long> GetSaleCustCtrlFids(Context ctx, List<long> totalFid, List<long> ctrlCustIds);
    }
}
