/*
 * Implements ISCGaldeRoForFIN as a stateless bridge from finance callers to supply-chain services
 * for stock data, stock account closing and opening, stock initialization, credit updates and
 * inter-organization settlement. GetStockData builds a StockBillDataService over the given
 * organizations and dates. The other methods resolve a service through ServiceHelper.GetService
 * and forward their arguments, in places adding fixed null or false values. The bool overload of
 * CheckCreateIOSInnerBill packs its scalar arguments into an IOSCheckInnerParam and keeps only the
 * IsPass flag of the result.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts.SCM;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.IOS;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.ConvertBusinessService;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using static IxbeNo.Core.SCM.SCMEnums;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields; each call resolves its service anew, so instances can be shared freely
    /// between callers.
    /// </summary>
    public class SCGaldeRoForFIN : ISCGaldeRoForFIN
    {
        #region 取库存数据
        /// <summary>
        /// 取库存数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">库存组织集合</param>
        /// <returns></returns>
        public string GetStockData(Context ctx, List<OrgDate> stockOrgDates)
        {
            // The organizations and dates are fixed when the service is constructed. The call
            // passes no GetStockDataParameter and false for both flags, so callers cannot change
            // them through this method.
            StockBillDataService svc = new StockBillDataService(ctx, stockOrgDates);
            return svc.GetStockData((GetStockDataParameter)null, false, false);
        }
        #endregion

        #region 库存关账
        /// <summary>
        /// 开关库存账
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">库存组织集合</param>
        /// <param name="closeDate">关闭账期</param>
        /// <param name="isOpenAccount">开账关账标识</param>
        /// <param name="minusCheck">强制关账时是否检查负库存</param>
        /// <param name="stkCountBillAuditCheck">强制关账时是否检查动态盘点表未审核</param>
        /// <param name="stkBillDraftCheck">强制关账时是否检查下列业务单据是否存在审核状态为暂存、创建中和重新审核中的单据 调拨单、退料单、即时库存调整单、盘点调整单</param>
        /// <returns></returns>
        public List<StockOrgOperateResult> InvAccountOnOff(Context ctx, List<long> stockOrgIds, DateTime closeDate,
               bool isOpenAccount = false, bool minusCheck = false, bool stkCountBillAuditCheck = false, bool stkBillDraftCheck = false)
        {
            // All three forced-close checks default to off here, and a trailing false is always
            // appended that callers cannot set.
            return ServiceHelper.GetService<IStockCloseService>().InvAccountOnOff(ctx, stockOrgIds, closeDate, isOpenAccount, minusCheck, stkCountBillAuditCheck, stkBillDraftCheck, false);
        }
        #endregion

        #region 库存初始化-反初始化-卸初始化
        /// <summary>
        /// 开启或关闭库存初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">库存组织集合</param>
        /// <param name="isOpen">初始化或反初始化标识</param>
        /// <returns></returns>
        public List<StockOrgOperateResult> InvInitOpenClose(Context ctx, List<long> stockOrgIds, bool isOpen = false)
        {
            return ServiceHelper.GetService<IStockInitService>().InvInitOpenClose(ctx, stockOrgIds, isOpen);
        }
        #endregion

        /// <summary>
        /// The same three checks default to on here, the opposite of InvAccountOnOff. tempTableName
        /// is passed through unchanged for the service to use.
        /// </summary>
        public List<StockOrgOperateResult> GetDateInvBalByOwner(Context ctx, List<OwnerRelateStockOrg> owners, DateTime endDate, string tempTableName,
               bool checkMinus = true, bool checkStkCountBillAudit = true, bool checkStkBillDraft = true)
        {
            return ServiceHelper.GetService<IStockCloseService>().GetDateInvBalByOwner(ctx, owners, endDate, tempTableName, checkMinus, checkStkCountBillAudit, checkStkBillDraft);
        }

        /// <summary>
        /// 获取存在负库存情况的业务组织及对应库存组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ownerOrgIds"></param>
        /// <returns></returns>
        public Dictionary<long, List<long>> GetAccountMinusForOrgs(Context ctx, List<long> ownerOrgIds, string trans)
        {
            return ServiceHelper.GetService<IStockCloseService>().GetAccountMinusForOrgs(ctx, ownerOrgIds, trans);
        }

        #region 更新客户(供应商)物料挂账额度
        public IOperationResult UpdateMATCKECredit(Context ctx, List<long> LogIds, string SubsysId, bool IsCheck)
        {
            return ServiceHelper.GetService<ICreditService>().UpdateMATCKECredit(ctx, LogIds, SubsysId, IsCheck);
        }
        #endregion

        #region 发货通知单关闭-超信用额度更新客户物料挂账额度
        /// <summary>
        /// 发货通知单关闭-超信用额度更新客户物料挂账额度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="pkIds"></param>
        /// <param name="isDelete"></param>
        public void UpdateBillCreditAmount(Context ctx, string formId, List<long> pkIds, bool isDelete)
        {
            ServiceHelper.GetService<ICreditService>().UpdateBillCreditAmount(ctx, formId, pkIds, isDelete);
        }
        #endregion

        #region 获取结算配置
        /// <summary>
        /// 获取结算配置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">常用</param>
        /// <returns></returns>
        public List<SettlementConfig> GetSourceConfig(Context ctx, string formID = "")
        {
            // The IOSSettleParams argument is always null here; only formID, which defaults to an
            // empty string, comes from the caller.
            return ServiceHelper.GetService<IOverOrgAccountService>().GetSourceConfig(ctx, (IOSSettleParams)null, formID);
        }
        #endregion

        #region 创建上级组织结算
        /// <summary>
        /// 创建上级组织结算
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="iosParams">集团结算参数包</param>
        /// <returns></returns>
        public IOSCreateResult CreateSettle(Context ctx, IOSSettleParams iosParams)
        {
            return ServiceHelper.GetService<IOverOrgAccountService>().CreateSettle(ctx, iosParams);
        }
        #endregion

        #region 组织间结算-业务流程类型(ProcessType):20、30、40(内部交易)
        /// <summary>
        /// 进行业务前置条件检查，获取符合业务条件的单据及结算组织等信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="args">参数包（业务组织+会计体系+时间范围，用户选择组织+核算体系的返回其下/上级、以及符合日期范围的进行组织的结算订单、收入结算单、成本结算单ID集合）</param>
        /// <returns>返回检查结果</returns>
        public IOSCheckInnerResult CheckCreateIOSInnerBill(Context ctx, IOSCheckInnerParam args)
        {
            return ServiceHelper.GetService<IOverOrgAccountService>().CheckCreateIOSInnerBill(ctx, args);
        }
        public IOSCreateInnerResult CreateIOSInnerBill(Context ctx, IOSCheckInnerParam args)
        {
            return ServiceHelper.GetService<IOverOrgAccountService>().CreateIOSInnerBill(ctx, args);
        }

        /// <summary>
        /// Fills only the organization, accounting system and date range, so other
        /// IOSCheckInnerParam members keep their initial values.
        /// </summary>
        public bool CheckCreateIOSInnerBill(Context ctx, long acctOrgId, long acctSysId, DateTime beginDate, DateTime endDate)
        {
            IOSCheckInnerParam args = new IOSCheckInnerParam();
            args.OrgId = acctOrgId;
            args.AcctSysId = acctSysId;
            args.BeginDate = beginDate;
            args.EndDate = endDate;
            IOSCheckInnerResult result = new IOSCheckInnerResult();
            result = ServiceHelper.GetService<IOverOrgAccountService>().CheckCreateIOSInnerBill(ctx, args);
            // Only IsPass is returned; any other detail in the check result is dropped.
            return result.IsPass;
        }
        #endregion
    }
}
