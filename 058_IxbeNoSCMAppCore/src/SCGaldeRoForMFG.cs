/*
 * Implements ISCGaldeRoForMFG as a stateless bridge for manufacturing callers to exchange rates,
 * stock close and start dates, stock parameters, lock-stock updates and purchase prices, through
 * services resolved via ServiceHelper.GetService. Most methods forward their arguments unchanged.
 * A few adapt results: GetStockStartDate turns a missing date into KDTimeZone.MaxSystemDateTime,
 * IsUpdateStockPointApprove reduces the UpdateStockPoint profile to a boolean, and the two batch
 * date methods rebuild service results into dictionaries keyed by long organization id.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts.SCM;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.SCM.Core;
using static IxbeNo.Core.SCM.SCMEnums;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no fields; every method resolves its service on each call and keeps nothing between
    /// calls.
    /// </summary>
    public class SCGaldeRoForMFG : ISCGaldeRoForMFG
    {
        #region 根据源币种，目标币种，汇率表，日期 获取汇率
        /// <summary>
        /// 根据源币种，目标币种，汇率表，日期 获取汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="iCurrencyFromId"></param>
        /// <param name="iCurrencyToId"></param>
        /// <param name="iRateType"></param>
        /// <param name="dTime"></param>
        /// <returns></returns>
        public decimal GetExchangeRate(Context ctx, long iCurrencyFromId, long iCurrencyToId, long iRateType, DateTime dTime)
        {
            return ServiceHelper.GetService<ICommonService>().GetExchangeRate(ctx, iCurrencyFromId, iCurrencyToId, iRateType, dTime);
        }
        #endregion

        #region 获取组织关账日期
        /// <summary>
        /// 获取组织关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <returns></returns>
        public DateTime GetStkCloseDateByOrgId(Context ctx, long orgId)
        {
            return ServiceHelper.GetService<ICommonService>().GetStkCloseDateByOrgId(ctx, orgId);
        }
        #endregion

        #region 获取库存组织的最近关账日期
        /// <summary>
        /// 获取库存组织的最近关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">逗号分隔的库存组织Id列表</param>
        /// <returns>返回 库存组织Id、关账日期</returns>
        public DataTable GetStockOrgAcctLastCloseDate(Context ctx, string orgIds = "")
        {
            // orgIds is a single comma-separated string, empty by default, forwarded as is. The
            // caller reads the organization ids and close dates from the returned DataTable
            // columns.
            return ServiceHelper.GetService<ICommonService>().GetStockOrgAcctLastCloseDate(ctx, orgIds);
        }
        #endregion

        #region 获取库存组织财务最近关账日期
        /// <summary>
        /// 获取库存组织财务最近关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">库存组织Id</param>
        /// <returns>返回 该库存组织最大的财务关账日期</returns>
        public DateTime GetStockOrgMaxFinCloseDate(Context ctx, long orgId)
        {
            return ServiceHelper.GetService<ICommonService>().GetStockOrgMaxFinCloseDate(ctx, orgId);
        }
        #endregion

        #region 查询组织库存启用日期
        /// <summary>
        /// 查询组织库存启用日期
        /// </summary>
        /// <param name="lngOrgId">组织ID</param>
        /// <param name="objDefValue">该组织表未登记数据情况下的默认值</param>
        /// <returns></returns>
        public DateTime GetStockStartDate(Context ctx, long lngOrgId, object objDefValue = null)
        {
            object objStockData = ServiceHelper.GetService<IStartStockService>().GetUpdateStockDate(ctx, lngOrgId);
            // A null from the service becomes KDTimeZone.MaxSystemDateTime instead of a null date.
            if (objStockData == null)
                return KDTimeZone.MaxSystemDateTime;

            // Any non-null value goes through Convert.ToDateTime, so it must be a DateTime or a
            // date string that can be parsed.
            return Convert.ToDateTime(objStockData);
        }
        #endregion

        #region 查询组织库存启用参数
        /// <summary>
        /// 查询库存启用参数 == true 只记录不审核
        /// </summary>
        /// <param name="lngOrgId">组织ID</param>
        /// <param name="objDefValue">该组织表未登记数据情况下的默认值</param>
        /// <returns></returns>
        public bool IsUpdateStockPointApprove(Context ctx, long lngOrgId, long objDefValue = 2)
        {
            long longUpdateStockPoint = 2;

            // objDefValue is the fallback handed to GetSystemProfile, so with the default of 2 an
            // unset profile leads to a true result.
            object objStockParam = ServiceHelper.GetService<ICommonService>().GetSystemProfile(ctx, lngOrgId, "STK_StockParameter", "UpdateStockPoint", objDefValue);

            // Returns false only when the value's text parses as the integer 1. Null, non-numeric
            // text, 2 or any other number leaves the result true.
            if (objStockParam != null && long.TryParse(objStockParam.ToString(), out longUpdateStockPoint))
            {
                if (longUpdateStockPoint == 1)
                    return false;
            }

            return true;
        }
        #endregion

        #region 查询库存启用参数---调整年转年结月可以用ctx.OrgId替代，org可以传入0
        /// <summary>
        /// 查询库存启用参数
        /// </summary>
        /// <param name="orgId">组织ID</param>
        /// <returns></returns>
        public bool IsUseStock(Context ctx, long orgId)
        {
            return ServiceHelper.GetService<ICommonService>().IsUseStock(ctx, orgId);
        }
        #endregion

        #region 批量查询库存组织库存启用日期
        /// <summary>
        /// 批量查询库存组织库存启用日期
        /// </summary>
        /// <param name="ctx">账套的context</param>
        /// <param name="lstOrges">组织ID([{FOrgId="1"},...])</param>
        /// <returns>组织ID，库存启用日期</returns>  
        public Dictionary<long, DateTime> GetStockStartDates(Context ctx, List<long> lstOrges)
        {
            Dictionary<long, DateTime> result = new Dictionary<long, DateTime>();
            Dictionary<string, object> batchStockDates = ServiceHelper.GetService<IStartStockService>().GetBatchStockDate(ctx, lstOrges);

            // Service keys are organization ids as strings, parsed by Convert.ToInt32 and widened
            // to long. For example, "100" becomes 100; a key outside the Int32 range or not
            // numeric throws, and two keys that parse to the same id make Add throw.
            foreach (KeyValuePair<string, object> item in batchStockDates)
            {
                result.Add(Convert.ToInt32(item.Key), Convert.ToDateTime(item.Value));
            }
            return result;
        }
        #endregion

        #region 批量根据组织获取最大关账日期
        /// <summary>
        /// 批量根据组织获取最大关账日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public Dictionary<long, DateTime> GetMaxCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds, string category = "STK")
        {
            // category defaults to STK and is forwarded as is to choose which close dates are
            // read.
            Dictionary<long, DateTime> result = new Dictionary<long, DateTime>();
            // 获取最大关账日期
            IEnumerable<KeyValuePair<long, DateTime>> list = ServiceHelper.GetService<ICommonService>().GetMaxCloseDateByOrgId(ctx, orgIds, category);
            // A null result from the service gives an empty dictionary rather than null.
            if (list != null)
            {
                foreach (KeyValuePair<long, DateTime> item in list)
                {
                    // Each long id passes through Convert.ToInt32 before going back to long, so
                    // ids above Int32.MaxValue throw OverflowException. A repeated id in the list
                    // makes Add throw ArgumentException.
                    result.Add(Convert.ToInt32(item.Key), Convert.ToDateTime(item.Value));
                }
            }
            return result;
        }
        #endregion

        #region 更新即时库存汇总表
        /// <summary>
        /// 更新即时库存汇总表数量和可用量 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filters"></param>
        public void UpdateInvQueryQtyInfo(Context ctx, IEnumerable<string> filters)
        {
            ServiceHelper.GetService<IStockInvService>().UpdateInvQueryQtyInfo(ctx, filters);
        }
        #endregion

        #region 更新锁库库存
        /// <summary>
        /// 更新锁库的库存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <param name="lockQty"></param>
        public void UpdateLockOrManualReserveFlagAndQty(Context ctx, long entryId, decimal lockQty)
        {
            ServiceHelper.GetService<ISaleService>().UpdateLockOrManualReserveFlagAndQty(ctx, entryId, lockQty);
        }
        #endregion

        #region 更新锁库库存
        /// <summary>
        /// 更新锁库的库存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId"></param>
        /// <param name="lockQty"></param>
        public void UpdateLockOrManualReserveFlagAndQtyForMFG(Context ctx, long entryId, long baseUnitId, decimal lockQty)
        {
            // Same call as UpdateLockOrManualReserveFlagAndQty, but it also forwards baseUnitId
            // through a separate ISaleService method.
            ServiceHelper.GetService<ISaleService>().UpdateLockOrManualReserveFlagAndQtyForMFG(ctx, entryId, baseUnitId, lockQty);
        }
        #endregion

        #region 更新锁库存锁库标志
        /// <summary>
        /// 更新锁库存锁库标志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        public void BatchUpdateLockQtyAndLockFlag(Context ctx, List<long> entryIds)
        {
            ServiceHelper.GetService<ISaleService>().BatchUpdateLockQtyAndLockFlag(ctx, entryIds);
        }
        #endregion

        #region 清除所有锁库存数据
        /// <summary>
        /// 清除所有锁库存数据
        /// </summary>
        /// <param name="ctx"></param>
        public void ClearAllLockInfoToOrder(Context ctx)
        {
            // Only the context is passed, with no organization or entry filter, so the scope of
            // the clearing is whatever the service applies for that context.
            ServiceHelper.GetService<ISaleService>().ClearAllLockInfoToOrder(ctx);
        }
        #endregion

        #region 根据库存货主类型source动态的取得CustId/SupplierId
        /// <summary>
        /// 根据库存货主类型source动态的取得CustId/SupplierId
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ownobj">库存组织</param>
        /// <param name="ownInObj">货主是库存组织时的库存组织</param>
        /// <returns>客户和供应商key value</returns>
        public Dictionary<string, long> GetCustAndSupplierValue(Context ctx, DynamicObject ownobj, DynamicObject ownInObj)
        {
            return ServiceHelper.GetService<IStockInvService>().GetCustAndSupplierValue(ctx, ownobj, ownInObj);
        }
        #endregion

        #region 采购PMM
        /// <summary>
        /// 获取PMM采购本位币价格
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="priceArg">参数包</param>
        /// <returns>采购本位币价格</returns>
        public List<PurReferPriceResult> GetPurLocCurrReferPrice(Context ctx, PurReferPriceArg priceArg)
        {
            // The PMM and PUR price lookups use different argument and result types on
            // IPriceService and are not interchangeable.
            return ServiceHelper.GetService<IPriceService>().GetPurLocCurrReferPrice(ctx, priceArg);
        }
        #endregion

        #region 采购PUR
        /// <summary>
        /// 获取采购本位币价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        public List<PurPriceResult> GetPurchaseLocCurrPriceList(Context ctx, PurPriceArgsPackage priceArgsPackage)
        {
            return ServiceHelper.GetService<IPriceService>().GetPurchaseLocCurrPriceList(ctx, priceArgsPackage);
        }
        #endregion
    }
}
