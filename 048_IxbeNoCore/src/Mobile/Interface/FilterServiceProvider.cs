/*
 * Looks up filter services by class name and returns bill FID lists, so mobile callers can narrow
 * bills by common filter, organization, signature, stock, delivery, receipt, order type,
 * settlement and customer sale control. Every method follows the same path: check the class name,
 * ask FilterServiceFactory for an implementation of the interface that method needs, and pass the
 * call through with the stored Context. A blank name or an implementation that cannot be created
 * is only logged, and the method returns an empty result. Any exception raised during the lookup
 * or the delegated call is logged and then rethrown. The only shared state is the Context set in
 * the constructor. Several methods take an optional fids list, so the FIDs returned by one call
 * can be handed to the next.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.Mobile.Objects;
using IxbeNo.Core.SCM.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.Mobile.Interface
{
    /// <summary>
    /// 过滤服务提供者
    /// </summary>
    public class FilterServiceProvider
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context">上下文</param>
        public FilterServiceProvider(Context context)
        {
            // The constructor rejects a null context because each method later passes this.Context
            // both to the factory lookup and to the resolved implementation.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // The setter stays public, so the constructor check only covers the value given at
            // construction.
            this.Context = context;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 通过通用过滤参数过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="formid">单据标识</param>
        /// <param name="filterParas">过滤参数实体</param>
        /// <returns></returns>
        public List<long> GetFidsByCommonFilter(String className, String formid, MobCommonFilterParams filterParas, int top = 0)
        {
            // Starting from an empty list means the paths that only log still return a list, not
            // null; whatever the implementation returns replaces it.
            var result = new List<long>();
            try
            {
                // A class name that ObjectUtils treats as null, empty or whitespace skips the
                // factory lookup entirely and falls to the logged branch below.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The factory builds the class named by className as an ICommonFilterProvider;
                    // a null return is handled as a failed creation rather than an error.
                    var classInterface = FilterServiceFactory.GetService<ICommonFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // top is passed through unchanged, and its default of 0 is interpreted
                        // only by the implementation, not here.
                        result = classInterface.GetFidsByCommonFilter(this.Context, formid, filterParas, top);
                    } else
                    {
                        // The KDUserFriendlyException is created only as the logger's exception
                        // argument and is never thrown, so the caller gets the empty list with no
                        // error.
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                // The error is logged with this provider's name as the source and a message
                // describing the query that failed.
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "通用过滤查询失败", e);
                // A bare throw keeps the original stack trace, so failures inside the factory or
                // the implementation still reach the caller after being logged.
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过通用过滤参数过滤数据
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="filterParas">过滤参数实体</param>
        /// <param name="orderType">排序类型</param>
        /// <param name="firstIndex">开始下标位置</param>
        /// <param name="pageSize">页行数</param>
        /// <returns>第一个返回参数表示单据FID集合，第二个返回参数表示FID集合总行数</returns>
        public Tuple<List<long>, int> GetFidsByCommonFilter(String className, MobCommonFilterParams filterParas, SCMMobEnums.OrderType orderType, int firstIndex, int pageSize)
        {
            // This paging overload returns both the page of FIDs and the total count, so a mobile
            // list can page without making a second count query.
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    var classInterface = FilterServiceFactory.GetService<ICommonFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // The implementation receives the sort order and paging window and returns
                        // rows, each of which is read by the indexer keys "Fid" and "TotalCount".
                        var dynamicCollection = classInterface.GetFidsByCommonFilter(this.Context, filterParas, orderType, firstIndex, pageSize);
                        // A null or empty row collection falls through to the final return, giving
                        // an empty FID list with a total of 0.
                        if (dynamicCollection != null && dynamicCollection.Any())
                        {
                            // FIDs keep the row order returned by the implementation, so the sort
                            // applied by orderType is preserved in the list.
                            var fids = dynamicCollection.Select(x => Convert.ToInt64(x["Fid"])).ToList();
                            // The total is read from the first row only, so every row is expected
                            // to carry the same overall count. For example, if the page holds 20
                            // rows and the first row's TotalCount is 57, the tuple is (20 FIDs,
                            // 57).
                            var totalCounts = Convert.ToInt32(dynamicCollection[0]["TotalCount"]);
                            return new Tuple<List<long>, int>(fids, totalCounts);
                        }
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "通用过滤查询失败", e);
                throw;
            }
            // This return is reached for a blank class name, a failed creation or an empty row
            // set, and the caller cannot tell these cases apart.
            return new Tuple<List<long>, int>(new List<long>(), 0);
        }

        /// <summary>
        /// 通过组织ID过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="formid">单据标识</param>
        /// <param name="orgIds">组织ID</param>
        /// <param name="fids">单据主键</param>
        /// <returns></returns>
        public List<long> GetFidsByOrgIds(String className, String formid, List<long> orgIds = null, List<long> fids = null)
        {
            // orgIds and fids default to null and are passed through unchanged, so it is the
            // implementation that decides what a null list means.
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // This reuses ICommonFilterProvider, so the same class name given to
                    // GetFidsByCommonFilter also serves the organization filter.
                    var classInterface = FilterServiceFactory.GetService<ICommonFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        result = classInterface.GetFidsByOrgIds(Context, formid, orgIds, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                // The log message here names the organization filter, which tells its failures
                // apart from those of the common-filter methods.
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "通过组织ID过滤查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过签收状态过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="fids">单据主键</param>
        /// <param name="siguatureStatus">签收状态(0：未签收 1：已签收)</param>
        /// <returns></returns>
        public List<long> GetFidsBySignatureStatus(String className, SCMMobEnums.SignatureStatus siguatureStatus, List<long> fids = null)
        {
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The className must name a class that the factory can return as
                    // ISignatureStatusFilterProvider, not as ICommonFilterProvider.
                    var classInterface = FilterServiceFactory.GetService<ISignatureStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // siguatureStatus and the optional fids are forwarded as given, with no
                        // check of their values here.
                        result = classInterface.GetFidsBySignatureStatus(Context, siguatureStatus, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ISignatureStatusFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ISignatureStatusFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "签收状态过滤查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过出库状态过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="fids">单据主键</param>
        /// <param name="outStockStatus">出库状态(0：全部 1：未出库 2：部分出库 3：完全出库)</param>
        /// <returns></returns>
        public List<long> GetFidsByStockStatus(String className, SCMMobEnums.OutStockStatus outStockStatus, List<long> fids = null)
        {
            // As in the other single-filter methods, the result stays empty unless a resolved
            // implementation returns its own list.
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // GetFidsByStockStatus and GetFidsByStockBaseCanoutQty both resolve
                    // IStockStatusFilterProvider, so one implementing class can serve both
                    // outbound and delivery status.
                    var classInterface = FilterServiceFactory.GetService<IStockStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        result = classInterface.GetFidsByStockStatus(Context, outStockStatus, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "出库状态过滤查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过发货状态过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="fids">单据主键</param>
        /// <param name="deliveryStatus">发货状态(0：全部 1：未发货 2：部分发货 3：完成发货)</param>
        /// <returns></returns>
        public List<long> GetFidsByStockBaseCanoutQty(String className, SCMMobEnums.DeliveryStatus deliveryStatus, List<long> fids = null)
        {
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    var classInterface = FilterServiceFactory.GetService<IStockStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // deliveryStatus goes to GetFidsByStockBaseCanoutQty on the same interface
                        // used for outbound status, not to a separate delivery provider.
                        result = classInterface.GetFidsByStockBaseCanoutQty(Context, deliveryStatus, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "发货状态过滤查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过收款状态过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="fids">单据主键</param>
        /// <param name="receiveStatus">收款状态(0：全部 1：未收款 2：部分收款 3：全部收款)</param>
        /// <returns></returns>
        public List<long> GetFidsByReceiveStatus(String className, SCMMobEnums.ReceiveStatus receiveStatus, List<long> fids = null)
        {
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The class must be returnable as IReceiveStatusStatusFilterProvider;
                    // receiveStatus and fids pass through unchanged.
                    var classInterface = FilterServiceFactory.GetService<IReceiveStatusStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        result = classInterface.GetFidsByReceiveStatus(Context, receiveStatus, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ICommonFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ICommonFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "收款收款过滤查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 通过订单类型过滤数据(获取单据FID)
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="fids">单据主键</param>
        /// <param name="orderType">订单类型(0：客户订单 1：供应商订单)</param>
        /// <returns></returns>
        public List<long> GetFidsByOrderType(String className, SCMMobEnums.OrderType orderType, List<long> fids = null)
        {
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The order type filter resolves its own interface, IOrderTypeFilterProvider,
                    // which is separate from the paging overload that also takes an OrderType.
                    var classInterface = FilterServiceFactory.GetService<IOrderTypeFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        result = classInterface.GetFidsByOrderType(Context, orderType, fids);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口IOrderTypeFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口IOrderTypeFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "订单类型查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 获取待结算订单FID
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="totalFid">单据主键</param>
        /// <returns></returns>
        public List<long> GetToSettleOrderIds(String className, out Decimal toSettleAmount, List<long> totalFid = null)
        {
            // The out parameter is set to 0 first because C# requires it to be assigned on every
            // path, so a blank name or failed creation reports a zero amount along with an empty
            // list.
            toSettleAmount = 0;
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // ISettleStatusFilterProvider is shared with GetSettleOrderIds, so one class
                    // name serves both the to-be-settled and the settled queries.
                    var classInterface = FilterServiceFactory.GetService<ISettleStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // The implementation takes totalFid before the out argument and writes the
                        // amount straight into the caller's toSettleAmount.
                        result = classInterface.GetToSettleOrderIds(Context, totalFid, out toSettleAmount);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ISettleStatusFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ISettleStatusFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                // If an exception is rethrown from here, the caller receives no return value and
                // no assigned out value.
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "待结算订单查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 获取已结算订单FID
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="totalFid">单据主键</param>
        /// <returns></returns>
        public List<long> GetSettleOrderIds(String className, List<long> totalFid = null)
        {
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // Unlike GetToSettleOrderIds, this call returns only FIDs and reports no
                    // amount.
                    var classInterface = FilterServiceFactory.GetService<ISettleStatusFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        result = classInterface.GetSettleOrderIds(Context, totalFid);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ISettleStatusFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ISettleStatusFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "已结算订单查询失败", e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// 可销控制后过滤订单
        /// </summary>
        /// <param name="className">过滤服务实现类</param>
        /// <param name="context">上下文</param>
        /// <param name="totalFid">单据主键全集</param>
        /// <param name="ctrlCustIds">被控制客户ID</param>
        /// <returns></returns>
        public List<long> GetSaleCustCtrlFids(String className, Context context, List<long> totalFid, List<long> ctrlCustIds)
        {
            // Both totalFid and ctrlCustIds are required parameters here, unlike the optional
            // lists in the other methods.
            var result = new List<long>();
            try
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(className))
                {
                    // The lookup and the delegated call both use the Context property that was
                    // fixed in the constructor.
                    var classInterface = FilterServiceFactory.GetService<ISaleCustCtrlFilterProvider>(this.Context, className);
                    if (classInterface != null)
                    {
                        // totalFid and ctrlCustIds are handed to ISaleCustCtrlFilterProvider
                        // unchanged, and the filtering against the controlled customers happens
                        // there.
                        result = classInterface.GetSaleCustCtrlFids(Context, totalFid, ctrlCustIds);
                    } else
                    {
                        LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "创建接口ISaleCustCtrlFilterProvider实例的失败", new KDUserFriendlyException());
                    }
                } else
                {
                    LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "接口ISaleCustCtrlFilterProvider实现类为空", new KDUserFriendlyException());
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(this.Context, "IxbeNo.Core.Mobile.Interface.FilterServiceProvider", "可销控制过滤查询失败", e);
                throw;
            }
            return result;
        }
    }
}
