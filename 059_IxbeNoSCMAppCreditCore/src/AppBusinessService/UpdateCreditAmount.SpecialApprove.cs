/*
 * Decides whether a credit overrun on a bill may pass by special approval.
 * GetBillInfoExcessiveObjList builds a BillCreditInfo for each bill, fills a temporary table with
 * credit archive rows and returns the excess objects it finds. The other methods fill the instance
 * fields permissonOverAmount, permissonOverDueAmount, permissonOverDays and permissonCurrencyId,
 * either from the current user or from an interaction result held in Option.
 * creditSysParam.StartCreditAmountCtrl picks the mode: off reads a per-user special permission
 * row, on goes through CreditAmountPermit and its remaining-amount detail. Exception records are
 * written in a suppressed transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 更新信用金额服务
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// UpdateCreditAmount 控制器
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="formId">单据Id</param>
        /// <param name="dataObjs">数据</param>
        /// <param name="updateMeta">配置</param>
        /// <returns>结果集</returns>
        internal CreditExcessive[] GetBillInfoExcessiveObjList(Context ctx, string formId, DynamicObject[] dataObjs, UpdateCreditBusinessServiceMeta updateMeta, bool isListCall)
        {
            // Writes the configuration, data and flags into instance fields. The helper calls that
            // follow read these fields, so the fields must be set before those calls.
            IsCallByQuery = true;
            IsOptimizationMode = false;
            ServerConfig = updateMeta;
            DataEntitys = dataObjs;
            // Loads the system parameters before the form id, the credit bill setting and the
            // plug-ins are resolved from this instance's state.
            this.LoadSystemParamData();
            var form = this.FullBusinessInfo.GetForm();

            BillFormId = form.Id;

            // The credit bill setting is fetched only when none is held yet, so a setting already
            // on the instance is reused. InitialzationPlugIns below reads it.
            if (ObjectUtils.IsNullOrEmpty(BillCreditSet))
            {
                CreditService creditService = new CreditService();
                this.BillCreditSet = creditService.GetCreditBillSetByFormId(base.Context, this.BillFormId);
            }
            this.InitialzationPlugIns();
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            var metadata = metaService.Load(ctx, formId, true);
            FormMetadata hroMetadata = (FormMetadata)metadata;

            // On a list call, the passed objects are replaced by the result of ReLoadData before
            // any credit info is built from them.
            if (isListCall)
                DataEntitys = ReLoadData();

            // The first bill that is not an activated credit bill aborts the whole call, and its
            // reason becomes the exception message. No partial array is returned.
            foreach (var item in DataEntitys)
            {
                BillCreditInfoArgs args = this.GetBillCreditInfoArgs(item);
                BillCreditInfo billCreditInfo = new BillCreditInfo(base.Context, args);
                if (!billCreditInfo.IsActivationCreditBill)
                {
                    throw new KDBusinessException(string.Empty, billCreditInfo.IsnotActivationCreditBillReason.ToString());
                }
                this.lstBillCreditInfo.Add(billCreditInfo);
            }
            // Gathers the type, customer, sales and material ids from all collected bill infos
            // into instance fields before the temporary table is created and filled.
            this.lstBillTypeId = this.GetBillTypeIdList(this.lstBillCreditInfo);
            this.lstCustId = this.GetCustIdList(this.lstBillCreditInfo);
            this.lstGroupCustId = this.GetGroupCustIdList(this.lstBillCreditInfo);
            this.lstSalerOperEntryId = this.GetSalerOperEntryIdList(this.lstBillCreditInfo);
            this.lstSalerId = this.GetSalerIdList(this.lstBillCreditInfo);
            this.lstSaleGroupId = this.GetSaleGroupIdList(this.lstBillCreditInfo);
            this.lstSaleDeptId = this.GetSaleDeptIdList(this.lstBillCreditInfo);
            this.lstSaleOrgId = this.GetSaleOrgIdList(this.lstBillCreditInfo);
            this.lstBillMaterialEntryId = this.GetBillMaterialEntryIdList(this.lstBillCreditInfo);

            List<CreditExcessive> resultLst = new List<CreditExcessive>();
            // Creates, fills and drops the temporary table inside one SessionScope.
            using (SessionScope scope = new SessionScope())
            {
                this.CreateTemplateTable(this.Context);
                // Excess objects are built only when at least one archive row was inserted. With
                // zero rows the method returns an empty array.
                int influenceRowsCount = InsertCreditArchivesDataToTmpTable(this.Context, this.creditArcheiveTmpTable, formId, false);
                if (influenceRowsCount > 0)
                {
                    // Loads the check rules once and hands them to every bill's
                    // LoadCreditEntryData before any excess object is initialised.
                    this.checkRuleDycol = this.GetCreditCheckInfo(this.Context);
                    foreach (BillCreditInfo billInfo in this.lstBillCreditInfo)
                    {
                        billInfo.LoadCreditEntryData(this.checkRuleDycol);
                    }

                    foreach (var info in lstBillCreditInfo)
                    {
                        // Only bills whose CreditExcessiveObj is non-empty after
                        // NewInitializeCreditExcessive add to the result.
                        this.NewInitializeCreditExcessive(info);
                        if (!ObjectUtils.IsNullOrEmpty(info.CreditExcessiveObj))
                        {
                            resultLst.Add(info.CreditExcessiveObj);
                        }
                    }
                }

                // Drops the temporary table whether or not any archive rows were inserted.
                this.DeleteTemplateTable(this.Context);
            }

            return resultLst.ToArray();
        }

        /// <summary>
        /// Builds the plug-in proxy only when none exists and a credit bill setting is present.
        /// FSERVICECLASSNAME holds type names separated by ";", so "A.X;B.Y" yields two plug-ins,
        /// and empty segments are dropped.
        /// </summary>
        private void InitialzationPlugIns()
        {
            if (ObjectUtils.IsNullOrEmpty(PlugInProxy) && !ObjectUtils.IsNullOrEmpty(BillCreditSet))
            {
                PlugInProxy = new CreditServicePlugInProxy();

                // 信控单据设置中配置的服务插件
                string serviceClassNames = Convert.ToString(BillCreditSet["FSERVICECLASSNAME"]);
                string[] classNames = serviceClassNames.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string className in classNames)
                {
                    if (!string.IsNullOrWhiteSpace(className))
                    {
                        // Each name is resolved with Type.GetType and created with its
                        // parameterless constructor. The result is cast to
                        // ICreditUpdateAmountServicePlugIn before registration.
                        Type plugInType = Type.GetType(className);
                        ICreditUpdateAmountServicePlugIn plugIn = System.Activator.CreateInstance(plugInType) as ICreditUpdateAmountServicePlugIn;
                        PlugInProxy.RegisterUpdatePlugIn(plugIn);
                    }
                }
            }
        }

        /// <summary>
        /// 从查询数据库获取当前用户的权限信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        private DynamicObject GetCurrentUserPrev(Context ctx, long orgId)
        {
            // Queries CRE_SpecPermission for rows whose creating org is orgId and whose user is
            // the context user. Returns the first row, or null when there is none.
            var querySvr = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IQueryService>();
            List<SelectorItemInfo> fieldKeyList = new List<SelectorItemInfo>();
            fieldKeyList.Add(new SelectorItemInfo("FID"));
            fieldKeyList.Add(new SelectorItemInfo("FCurrencyId"));
            fieldKeyList.Add(new SelectorItemInfo("FOverAmount"));
            fieldKeyList.Add(new SelectorItemInfo("FOverDays"));
            fieldKeyList.Add(new SelectorItemInfo("FNeedInputPass"));
            fieldKeyList.Add(new SelectorItemInfo("FOverDueAmount"));
            QueryBuilderParemeter paramInfo = new QueryBuilderParemeter
            {
                FormId = "CRE_SpecPermission",
                SelectItems = fieldKeyList,
                FilterClauseWihtKey = string.Format(" FCreateOrgId = {0} and  FUserId={1} ", orgId.ToString(), ctx.UserId.ToString())
            };

            return querySvr.GetDynamicObjectCollection(ctx, paramInfo).FirstOrDefault();
        }

        /// <summary>
        /// 当前用户是否可以超过额度
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private bool IsCurrUserCanPrev(Context ctx, BillCreditInfo billInfo)
        {
            // With amount control off, the current user's own special permission row supplies the
            // limits. Otherwise the request goes through CreditAmountPermit in the else branch.
            if (!this.creditSysParam.StartCreditAmountCtrl)
            {
                // 信控权限
                var dyObj = this.GetCurrentUserPrev(ctx, billInfo.SaleOrgId);

                // A user without a permission row gets no automatic approval.
                if (ObjectUtils.IsNullOrEmpty(dyObj))
                {
                    return false;
                }

                decimal FOverAmount = Convert.ToDecimal(dyObj["FOverAmount"]);
                decimal FOverDays = Convert.ToDecimal(dyObj["FOverDays"]);
                decimal FOverDueAmount = Convert.ToDecimal(dyObj["FOverDueAmount"]);
                long fCurrencyId = Convert.ToInt64(dyObj["FCurrencyId"]);
                long fOrgId = billInfo.SaleOrgId;

                // 判断是否需要二次输入密码
                var fNeedInputPass = Convert.ToString(dyObj["FNeedInputPass"]);
                // A permission that demands a second password entry is never applied
                // automatically, so the method returns false before any limits are written.
                if (StringUtils.EqualsIgnoreCase(fNeedInputPass, "true"))
                {
                    return false;
                }

                // 如果是特批当前操作人特批
                foreach (var itemCtrlScope in billInfo.CreditExcessiveObj.DictCreditCtrlScope.Values)
                {
                    // Every check item in every control scope receives the permission limits. When
                    // the item currency differs from the permission currency, both amounts are
                    // multiplied by GetCreditExchangeRate, so a limit of 1,000 at rate 7 becomes
                    // 7,000. Days are never converted.
                    foreach (var item in itemCtrlScope.LstCheckItemObject)
                    {
                        decimal specAmount = FOverAmount;
                        decimal specDueAmount = FOverDueAmount;
                        if (item.CurrencyId != fCurrencyId)
                        {
                            // 特批额度转换
                            specAmount = FOverAmount * GetCreditExchangeRate(base.Context, fOrgId, item.CurrencyId, fCurrencyId);
                            specDueAmount = FOverDueAmount * GetCreditExchangeRate(base.Context, fOrgId, item.CurrencyId, fCurrencyId);
                        }

                        item.SpecialAmount = specAmount;
                        item.SpecialOverDays = FOverDays;
                        item.SpecialOverAmount = specDueAmount;
                    }
                }

                // Checked after the limits are written: if the bill still exceeds them, the user
                // cannot approve it and nothing is recorded.
                if (billInfo.CreditExcessiveObj.IsSpecialExcessive)
                {
                    return false;
                }

                var exceptionLst = billInfo.CreditExcessiveObj.GetExceptionInfo(String.Empty);

                CreditService creditService = new CreditService();
                // TransactionScopeOption.Suppress keeps these inserts out of any ambient
                // transaction, so the exception records do not depend on the caller's transaction
                // outcome.
                using (KDTransactionScope ts = new KDTransactionScope(TransactionScopeOption.Suppress))
                {
                    foreach (var item in exceptionLst)
                    {
                        // The remark starts with a localized prefix and adds only the positive
                        // values. For example, OverCreditAmount 250.5 with OverDays 0 adds just
                        // the amount part, written with the "f" format (250.50 under the usual
                        // two-digit setting).
                        var remark = ResManager.LoadKDString("当前操作员自动密码特批 ", "004114030008063", Kingdee.BOS.Resource.SubSystemType.SCM);
                        if (item.OverCreditAmount > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批额度：{0}   ", "004088030002677", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverCreditAmount.ToString("f"));
                        }

                        if (item.OverDays > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批期限：{0}天  ", "004088030002680", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverDays.ToString("0"));
                        }

                        if (item.OverDueCreditAmount > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批逾期额度：{0}  ", "004088000015587", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverDueCreditAmount.ToString("f"));
                        }
                        // Sets the current user as processor on each exception item before it is
                        // stored.
                        item.Processor = ctx.UserId;

                        creditService.InsertCreditExceptionInfo(base.Context, item, base.Context.UserId, ServiceFactory.GetTimeService(base.Context).GetSystemDateTime(base.Context), remark);
                    }
                    ts.Complete();
                }

                // Unless the order-change path is active, the check result is set to "3" by a task
                // queued on MainWorker. Its completion callback ignores the outcome.
                if (!IsOrderChangeBillStart)
                {
                    MainWorker.QuequeTask(base.Context, () =>
                    {
                        UpdateCheckResult(billInfo, "3");
                    }, (AsynResult result) => { });
                }

                return true;
            }
            else
            {

                // The amount-control branch builds a permit request from the exception rows. It
                // keeps the largest positive over amount, over days and overdue amount. The object
                // type and id come from the last row that raised any of these maximums. For
                // example, rows (amount 500, days 0) and (amount 300, days 10) give 500, 10 and
                // the second row's object.
                var existsPermit = new CreditAmountPermitReturnInfo();
                existsPermit.SpecialApproveId = ctx.UserId;

                var exceptionLst = billInfo.CreditExcessiveObj.GetExceptionInfo(String.Empty);
                var OverCreditAmount = new decimal(0);
                var OverCreditDueAmount = new decimal(0);
                int fOverDays = 0;
                var billCurrencyId = 0L;
                var fBillAmount = new decimal(0);

                foreach (var item in exceptionLst)
                {
                    // The bill currency comes from the last exception row, and the bill amount
                    // from the last row with a positive value.
                    billCurrencyId = item.CurrencyId;
                    if (item.OverCreditAmount > 0
                        && item.OverCreditAmount > OverCreditAmount)
                    {
                        OverCreditAmount = item.OverCreditAmount;
                        existsPermit.ObjectType = item.ObjectType;
                        existsPermit.ObjectId = item.ObjectId;
                    }
                    if (item.OverDays > 0
                        && item.OverDays > fOverDays)
                    {
                        fOverDays = Convert.ToInt32(item.OverDays);
                        existsPermit.ObjectType = item.ObjectType;
                        existsPermit.ObjectId = item.ObjectId;
                    }
                    if (item.OverDueCreditAmount > 0
                        && item.OverDueCreditAmount > OverCreditDueAmount)
                    {
                        OverCreditDueAmount = item.OverDueCreditAmount;
                        existsPermit.ObjectType = item.ObjectType;
                        existsPermit.ObjectId = item.ObjectId;

                    }
                    if (item.BillAmount > 0)
                    {
                        fBillAmount = item.BillAmount;
                    }
                }

                // Caps the over amount at the bill amount, so 800 against a bill amount of 600
                // becomes 600. If no row had a positive bill amount, fBillAmount stays 0 and any
                // positive over amount becomes 0.
                if (fBillAmount < OverCreditAmount)
                {
                    OverCreditAmount = fBillAmount;
                }

                existsPermit.BillCurrencyId = billCurrencyId;
                existsPermit.OverCreditAmount = OverCreditAmount;
                existsPermit.OverDueCreditAmount = OverCreditDueAmount;
                existsPermit.OverDays = fOverDays;

                var amountPermit = new CreditAmountPermit(base.Context, existsPermit, billInfo);

                // GetPermitDetail fills PermitInfo. When PermitInfo or its amount detail is empty,
                // there is no usable permit and the method returns false.
                amountPermit.GetPermitDetail();
                if (ObjectUtils.IsNullOrEmpty(amountPermit.PermitInfo))
                {
                    return false;
                }
                var amountPermitDetail = amountPermit.PermitInfo.AmountPermitDetail;
                var restAmountPermitDetail = amountPermit.PermitInfo.RestPermitDetail;
                if (ObjectUtils.IsNullOrEmpty(amountPermitDetail))
                {
                    return false;
                }

                // 需要二次输入密码，则用户特批不生效
                if (amountPermitDetail.IsNeedInputMM)
                {
                    return false;
                }

                // When detail data already exists, the remaining amounts (RestAmount,
                // RestDueAmount) are used instead of the full permitted amounts. Days and currency
                // always come from the permit detail. These fields are shared with the rest of the
                // class.
                permissonOverAmount = amountPermit.PermitInfo.ExistsDetailData
                                        ? restAmountPermitDetail.RestAmount
                                        : amountPermitDetail.PermissionOverAmount;
                permissonOverDueAmount = amountPermit.PermitInfo.ExistsDetailData
                                            ? restAmountPermitDetail.RestDueAmount
                                            : amountPermitDetail.PermissionOverDueAmount;
                permissonOverDays = amountPermitDetail.PermissionOverDays;
                permissonCurrencyId = amountPermitDetail.CurrencyId;

                // 如果是特批当前操作人特批
                foreach (var itemCtrlScope in billInfo.CreditExcessiveObj.DictCreditCtrlScope.Values)
                {
                    // Applies the same currency conversion as the first branch, using the permit
                    // currency and the bill's sale org.
                    foreach (var item in itemCtrlScope.LstCheckItemObject)
                    {
                        decimal specAmount = permissonOverAmount;
                        decimal specDueAmount = permissonOverDueAmount;
                        if (item.CurrencyId != permissonCurrencyId)
                        {
                            // 特批额度转换
                            specAmount = permissonOverAmount * GetCreditExchangeRate(base.Context, billInfo.SaleOrgId, item.CurrencyId, permissonCurrencyId);
                            specDueAmount = permissonOverDueAmount * GetCreditExchangeRate(base.Context, billInfo.SaleOrgId, item.CurrencyId, permissonCurrencyId);
                        }

                        item.SpecialAmount = specAmount;
                        item.SpecialOverDays = permissonOverDays;
                        item.SpecialOverAmount = specDueAmount;
                    }
                }

                // If the permitted limits still do not cover the excess, the method returns false
                // before any permit detail or exception record is written.
                if (billInfo.CreditExcessiveObj.IsSpecialExcessive)
                {
                    return false;
                }

                // Records the permit detail once the limits are known to cover the excess. This
                // call runs outside the suppressed scope below.
                amountPermit.InsertAmountPermitDetail();

                // Reads the system time once, so every exception record from this call carries the
                // same timestamp.
                DateTime systemDateTime = ServiceFactory.GetTimeService(base.Context).GetSystemDateTime(base.Context);
                CreditService creditService = new CreditService();
                using (KDTransactionScope ts = new KDTransactionScope(TransactionScopeOption.Suppress))
                {
                    foreach (var item in exceptionLst)
                    {
                        // Differs from the first branch's remark by an added localized
                        // total-approval label in parentheses.
                        var remark = ResManager.LoadKDString("当前操作员自动密码特批 ", "004114030008063", Kingdee.BOS.Resource.SubSystemType.SCM) + string.Format("({0})", ResManager.LoadKDString("总额特批", "004114030009723", Kingdee.BOS.Resource.SubSystemType.SCM));
                        if (item.OverCreditAmount > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批额度：{0}   ", "004088030002677", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverCreditAmount.ToString("f"));
                        }

                        if (item.OverDays > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批期限：{0}天  ", "004088030002680", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverDays.ToString("0"));
                        }

                        if (item.OverDueCreditAmount > 0)
                        {
                            remark += string.Format(ResManager.LoadKDString("特批逾期额度：{0}  ", "004088000015587", Kingdee.BOS.Resource.SubSystemType.SCM), item.OverDueCreditAmount.ToString("f"));
                        }
                        item.Processor = ctx.UserId;

                        creditService.InsertCreditExceptionInfo(base.Context, item, base.Context.UserId, systemDateTime, remark);
                    }
                    ts.Complete();
                }

                // Unlike the first branch, this branch queues no asynchronous check-result update.
                return true;
            }
        }



        /// <summary>
        /// 超额数据检查是否有效
        /// </summary>
        /// <param name="ruls"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> CheckRulesByInvalid(List<DynamicObject> ruls, BillCreditInfo info)
        {
            // For each rule j, finds every rule with the same object type, object id, org and
            // department and with fischeckdate "1", and splits them by whether their period covers
            // the bill day. Rule j itself counts only if its own fischeckdate is "1". The list is
            // changed in place and the same instance is returned.
            for (int j = 0; j < ruls.Count; j++)
            {
                //配置的方案有效期间
                List<int> vaildIndexs = new List<int>();
                List<int> invaildIndexs = new List<int>();
                int index = 0;
                foreach (var rul in ruls)
                {
                    //对象类型，对象ID，组织要一样,且要启用卡控
                    if (Convert.ToString(rul["fobjecttype"]) == Convert.ToString(ruls[j]["fobjecttype"])
                        && Convert.ToInt64(rul["fobjectid"]) == Convert.ToInt64(ruls[j]["fobjectid"])
                        && Convert.ToInt64(rul["forgid"]) == Convert.ToInt64(ruls[j]["forgid"])
                        && rul["fischeckdate"].ToString() == "1"
                        && Convert.ToInt64(rul["FDeptId"]) == Convert.ToInt64(ruls[j]["FDeptId"]))
                    {
                        // A rule is valid when its effective date is at or before the end of the
                        // bill day and the effective date plus fcheckperiod days is at or after
                        // the start of that day. For example, an effective day 1 with period 30
                        // covers bill days 1 through 31.
                        if (Convert.ToDateTime(rul["feffectivedate"]) <= DateTimeFormatUtils.EndDateTimeOfDay(info.Date)
                            && Convert.ToDateTime(rul["feffectivedate"]).AddDays(Convert.ToInt64(rul["fcheckperiod"])) >= DateTimeFormatUtils.BeginDateTimeOfDay(info.Date))
                        {
                            vaildIndexs.Add(index);
                        }
                        else
                        {
                            invaildIndexs.Add(index);
                        }
                    }
                    index++;
                }

                // If any matching rule is valid, every invalid match is removed.
                if (vaildIndexs.Count > 0)
                {
                    // Removes from the highest index down, so the indices still to be removed keep
                    // pointing at the same rows.
                    for (int i = invaildIndexs.Count - 1; i > -1; i--)
                    {
                        ruls.RemoveAt(invaildIndexs[i]);
                    }
                }
                else
                {
                    // With no valid match, the loop stops before position 0, so the first-recorded
                    // invalid rule is kept and the group is not removed entirely.
                    for (int i = invaildIndexs.Count - 1; i > 0; i--)
                    {
                        ruls.RemoveAt(invaildIndexs[i]);
                    }
                }
            }

            return ruls;
        }


        private void GetSpecialApproveDataByOrderChange()
        {
            // When an order-change approver id is set and bills exist, the limits are loaded for
            // the first bill only and the flag is set to true. With no approver id, the normal
            // interaction handlers run instead. An approver id with no bills leaves the flag
            // false.
            IsSpecialApproveReturn = false;
            if (this.OrderChangeSpecialApproveUserId > 0)
            {
                if (lstBillCreditInfo != null && lstBillCreditInfo.Count > 0)
                {
                    var item = lstBillCreditInfo[0];

                    // 额度模式
                    if (!this.creditSysParam.StartCreditAmountCtrl)
                    {
                        // In quota mode the approver's permission row supplies the limits
                        // directly.
                        SetSpecialApproveData(this.OrderChangeSpecialApproveUserId, item);
                    }
                    else
                    {
                        // 额度控制
                        InteractionFormResult interactionInfo = null;

                        // With amount control on, the approver id is not used. Limits come only
                        // from the special-approval interaction result, and if that result is
                        // absent the fields keep their values while the flag still becomes true.
                        if ((this.Option != null)
                            && this.Option.HasInteractionFlag(CreditInteractionSponsor))
                        {
                            interactionInfo = Option.GetInteractionFlag(CreditInteractionSponsor).FormResult;
                        }

                        if (!ObjectUtils.IsNullOrEmpty(interactionInfo)
                            && !ObjectUtils.IsNullOrEmpty(interactionInfo.ReturnData))
                        {
                            this.SetSpecialApproveDataByAmountPermit(interactionInfo, item);
                        }
                    }
                    IsSpecialApproveReturn = true;
                    return;
                }
            }
            else
            {
                GetSpecialApproveData();
                GetWarningTipsOkData();
            }

        }
        /// <summary>
        /// 特批数据
        /// </summary>
        private void GetSpecialApproveData()
        {
            // Acts only when the special-approval interaction returned data and at least one bill
            // exists. It then uses the first bill and sets the flag to true.
            IsSpecialApproveReturn = false;
            InteractionFormResult interactionInfo = null;
            if ((this.Option != null)
                && this.Option.HasInteractionFlag(CreditInteractionSponsor))
            {
                interactionInfo = Option.GetInteractionFlag(CreditInteractionSponsor).FormResult;
            }

            if (!ObjectUtils.IsNullOrEmpty(interactionInfo)
                && !ObjectUtils.IsNullOrEmpty(interactionInfo.ReturnData)
                && lstBillCreditInfo != null
                && lstBillCreditInfo.Count > 0)
            {
                var item = lstBillCreditInfo[0];

                // 额度控制
                if (this.creditSysParam.StartCreditAmountCtrl)
                {
                    this.SetSpecialApproveDataByAmountPermit(interactionInfo, item);
                }
                else
                {
                    // In quota mode the returned data is taken as the approver's user id.
                    var spApproveUserId = Convert.ToInt64(interactionInfo.ReturnData);
                    this.SetSpecialApproveData(spApproveUserId, item);
                }
                IsSpecialApproveReturn = true;
            }
        }

        //获取携带超额提示信息的异常交互数据
        private void GetWarningTipsOkData()
        {
            // The flag stays false when the interaction flag is absent. It becomes true when the
            // flag is present but its context or returned data is missing. Otherwise it becomes
            // the returned data passed through Convert.ToBoolean.
            IsWarningTipsReturn = false;
            InteractionFormResult interactionInfo = null;
            if ((this.Option != null)
                && this.Option.HasInteractionFlag(CreditExceptionInteractionSponsor))
            {
                RespondDataContext rdc = this.Option.GetInteractionFlag(CreditExceptionInteractionSponsor);
                //无交互环境不符合预期结果
                if (ObjectUtils.IsNullOrEmpty(rdc))
                {
                    this.IsWarningTipsReturn = true;
                    return;
                }

                interactionInfo = rdc.FormResult;
                if (!ObjectUtils.IsNullOrEmpty(interactionInfo)
                    && !ObjectUtils.IsNullOrEmpty(interactionInfo.ReturnData))
                {
                    this.IsWarningTipsReturn = Convert.ToBoolean(interactionInfo.ReturnData);
                    return;
                }

                //无交互对象不符合预期结果
                this.IsWarningTipsReturn = true;
            }
        }

        /// <summary>
        /// 未审批存在信控档案
        /// </summary>
        private void GetUnAuditNotHaveArchiveWarn()
        {
            // Only the presence of the interaction flag matters; no returned data is read.
            IsUnAuditNotHaveArchiveWarnReturn = false;
            if ((this.Option != null)
                && this.Option.HasInteractionFlag(CreditUnAuditNotHaveArchiveSponsor))
            {
                //二次交互中点击"继续", 则当成用户点击"是"
                IsUnAuditNotHaveArchiveWarnReturn = true;
            }
        }


        #region 获取权限 
        private void SetSpecialApproveData(long spApproveUserId, BillCreditInfo item)
        {
            // Fills the four permission fields from the approver's record for the bill's sale org.
            // When no record is found, the fields keep whatever values they held before.
            CreditService creditService = new CreditService();
            var permissonObj = creditService.GetCrediSpecPermissionObj(base.Context, item.SaleOrgId, spApproveUserId);
            if (!ObjectUtils.IsNullOrEmpty(permissonObj))
            {
                this.permissonCurrencyId = Convert.ToInt64(permissonObj["fcurrencyid"]);
                this.permissonOverAmount = Convert.ToDecimal(permissonObj["foveramount"]);
                this.permissonOverDays = Convert.ToDecimal(permissonObj["foverdays"]);
                this.permissonOverDueAmount = Convert.ToDecimal(permissonObj["foverdueamount"]);
            }
        }


        /// <summary>
        /// 特批交互, 依据额度权限控制配置
        /// </summary>
        /// <param name="interactionReturnData"></param>
        private void SetSpecialApproveDataByAmountPermit(InteractionFormResult interactionReturnData, BillCreditInfo item)
        {
            // Returned data of any type other than a list of CreditAmountPermitReturnInfo leaves
            // the permission fields unchanged.
            var existsPermit = interactionReturnData.ReturnData as List<CreditAmountPermitReturnInfo>;

            if (existsPermit == null)
            {
                return;
            }

            // Starts from the first row but switches to the last row whose ObjectType is
            // BD_Customer. That row is then overwritten with the largest positive amount, days and
            // overdue amount across all rows. For example, rows with amounts 200 and 450 leave 450
            // on the chosen row.
            var existsFisrtPermit = existsPermit.FirstOrDefault();
            var OverAmount = new decimal(0);
            var OverDays = 0;
            var OverDueAmount = new decimal(0);
            foreach (var permitRow in existsPermit)
            {
                if (permitRow.OverCreditAmount > 0
                    && permitRow.OverCreditAmount > OverAmount)
                {
                    OverAmount = permitRow.OverCreditAmount;
                }
                if (permitRow.OverDays > 0
                    && permitRow.OverDays > OverDays)
                {
                    OverDays = permitRow.OverDays;
                }
                if (permitRow.OverDueCreditAmount > 0
                    && permitRow.OverDueCreditAmount > OverDueAmount)
                {
                    OverDueAmount = permitRow.OverDueCreditAmount;
                }

                if (StringUtils.EqualsIgnoreCase(permitRow.ObjectType, "BD_Customer"))
                {
                    existsFisrtPermit = permitRow;
                }
            }


            if (!ObjectUtils.IsNullOrEmpty(existsFisrtPermit))
            {
                existsFisrtPermit.OverCreditAmount = OverAmount;
                existsFisrtPermit.OverDueCreditAmount = OverDueAmount;
                existsFisrtPermit.OverDays = OverDays;

                // Reads the limits as the automatic path does, using remaining amounts when detail
                // data exists. Here the permit detail is recorded as soon as the limits are read,
                // with no password or coverage check in this method.
                var amountPermit = new CreditAmountPermit(base.Context, existsFisrtPermit, item);

                amountPermit.GetPermitDetail();
                if (ObjectUtils.IsNullOrEmpty(amountPermit.PermitInfo))
                {
                    return;
                }
                var amountPermitDetail = amountPermit.PermitInfo.AmountPermitDetail;
                var restAmountPermitDetail = amountPermit.PermitInfo.RestPermitDetail;
                if (ObjectUtils.IsNullOrEmpty(amountPermitDetail))
                {
                    return;
                }
                permissonOverAmount = amountPermit.PermitInfo.ExistsDetailData
                                        ? restAmountPermitDetail.RestAmount
                                        : amountPermitDetail.PermissionOverAmount;
                permissonOverDueAmount = amountPermit.PermitInfo.ExistsDetailData
                                            ? restAmountPermitDetail.RestDueAmount
                                            : amountPermitDetail.PermissionOverDueAmount;
                permissonOverDays = amountPermitDetail.PermissionOverDays;
                permissonCurrencyId = amountPermitDetail.CurrencyId;
                amountPermit.InsertAmountPermitDetail();
            }
        }
        #endregion

    }
}
