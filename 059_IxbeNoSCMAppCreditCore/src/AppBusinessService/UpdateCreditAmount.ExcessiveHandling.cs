/*
 * Decides and carries out what happens when a bill's credit check finds an excess, as one part of
 * the partial UpdateCreditAmount service. ProcessExcessive takes the strongest alarm code from
 * GetStrongAlarmType and routes to a warning, special-approval, cancel or freeze path. Each path
 * writes exception records through CreditService in a suppressed transaction scope. Each path also
 * queues UpdateCheckResult to stamp a result code on the bill unless IsOrderChangeBillStart is
 * set. Every path except the warning ends by throwing a KDInteractionException that carries form
 * parameters back to the client. MockUpdateCreditAmount separately adds bill amounts into the
 * cached checkRuleDycol rows in memory.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Data;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // IxbeNo.SCM.Contracts has a ServiceFactory too

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 更新所占信用额度
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// 处理超标
        /// </summary>
        private void ProcessExcessive(Context ctx, BillCreditInfo billInfo, CreditExcessive excessiveObj, string billNo, string billTypeId)
        {
            // The alarm code picks the response. In codes 2 to 4, a batch of more than one bill
            // stops with an error naming this bill's number before any stopping handler runs.
            string alarmType = this.GetStrongAlarmType(excessiveObj);
            switch (alarmType)
            {
                // A warning does not throw, so processing of the bill continues after the warning
                // is recorded.
                case "1":
                    {
                        // 预警
                        this.ShowWarningTipsForm(billInfo, excessiveObj);
                    }
                    break;
                // Code 2 splits on whether only special-approval items exceeded. If so, a password
                // approval may be offered; otherwise the bill goes to SpecialCancelTransaction.
                case "2":
                    {
                        if (excessiveObj.IsOnlySpecialApproveItemExcessive)
                        {
                            if (!IsOrderChangeBillStart)
                            {
                                // Result code 3 is queued before the permission check, so it is
                                // written even when the current user may approve and no form
                                // follows.
                                MainWorker.QuequeTask(ctx, () => { this.UpdateCheckResult(billInfo, "3"); }, (result) => { });
                            }
                            // 提示特批
                            if (!this.IsCurrUserCanPrev(ctx, billInfo))
                            {
                                // 批量只特批最后一张失败的单据，因为需求是“信用额度特批失败，则中断后续单据的信用额度检查并保存已完成的数据”
                                if (lstBillCreditInfo.Count > 1)
                                {
                                    // The check counts lstBillCreditInfo, while the count shown in
                                    // the message comes from DataEntitys.
                                    throw new KDBusinessException("", string.Format(ResManager.LoadKDString("您所提交的{0}张单据中，从【{1}】开始信用超标，不能批量提交。",
                                        "004001030001735", SubSystemType.SCM, new object[0]), DataEntitys.Count(), billNo));
                                }
                                // ShowSpecialApproveForm always ends by throwing. When
                                // IsCurrUserCanPrev returns true, this branch is skipped and
                                // ProcessExcessive returns normally.
                                this.ShowSpecialApproveForm(billInfo, excessiveObj);
                            }
                        }
                        else
                        {
                            // 只要非特批项有超标，就走异常交易方案的配置
                            if (lstBillCreditInfo.Count > 1)
                            {
                                // 批量只特批最后一张失败的单据，因为需求是“信用额度特批失败，则中断后续单据的信用额度检查并保存已完成的数据”
                                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("您所提交的{0}张单据中，从【{1}】开始信用超标，不能批量提交。",
                                    "004001030001735", SubSystemType.SCM, new object[0]), DataEntitys.Count(), billNo));
                            }
                            // Reached when any non-special-approval item exceeded, even though the
                            // alarm code is 2.
                            this.SpecialCancelTransaction(billInfo, excessiveObj);
                        }
                    }
                    break;
                case "3":
                    {
                        // 取消交易
                        if (lstBillCreditInfo.Count > 1)
                        {
                            // 批量只特批最后一张失败的单据，因为需求是“信用额度特批失败，则中断后续单据的信用额度检查并保存已完成的数据”
                            throw new KDBusinessException("", string.Format(ResManager.LoadKDString("您所提交的{0}张单据中，从【{1}】开始信用超标，不能批量提交。",
                              "004001030001735", SubSystemType.SCM, new object[0]), DataEntitys.Count(), billNo));
                        }
                        // Logs every exception record, queues result code 4 and ends by throwing
                        // the cancel interaction.
                        this.CancelTransaction(billInfo, excessiveObj);
                    }
                    break;
                case "4":
                    {
                        // 冻结客户
                        if (lstBillCreditInfo.Count > 1)
                        {
                            // 批量只特批最后一张失败的单据，因为需求是“信用额度特批失败，则中断后续单据的信用额度检查并保存已完成的数据”
                            throw new KDBusinessException("", string.Format(ResManager.LoadKDString("您所提交的{0}张单据中，从【{1}】开始信用超标，不能批量提交。",
                              "004001030001735", SubSystemType.SCM, new object[0]), DataEntitys.Count(), billNo));
                        }
                        // Freezes the archive entry of each exception record, then throws the
                        // freeze interaction.
                        this.FreezeCreditObject(billInfo, excessiveObj);
                    }
                    break;
                case "5":
                    {
                        // 工作流审批
                        throw new NotImplementedException(ResManager.LoadKDString("工作流审批情况暂不处理", "004001030001738", SubSystemType.SCM, new object[0]));
                    }
            }
        }

        // 获取强度最大的警告类型:1预警,2特批,3取消交易,4冻结客户,5工作流审批
        private string GetStrongAlarmType(CreditExcessive excessiveObj)
        {
            // The rank is the numeric value of the code, and a higher rank is stronger. A
            // non-numeric code ranks as 1.
            string alarmType = excessiveObj.AlarmType;
            int early = StringUtils.IsInt(alarmType) ? Convert.ToInt32(alarmType) : 1;

            // 非数字的报警类型按预警处理
            if (early == 1)
            {
                // Normalizes a rank-1 code to the string "1", so a non-numeric bill-level code
                // becomes the warning code.
                alarmType = "1";
            }

            // Without scope details, the bill-level code is returned as it stands.
            if (ObjectUtils.IsNullOrEmpty(excessiveObj.DictCreditCtrlScope))
            {
                return alarmType;
            }

            // 获取超标情况下报警强度最强的
            foreach (var creditCtrlScope in excessiveObj.DictCreditCtrlScope.Values)
            {
                // Only scopes that actually exceeded can raise the result; non-excessive scopes
                // are ignored whatever their code.
                if (creditCtrlScope.IsExcessive)
                {
                    int curr = StringUtils.IsInt(creditCtrlScope.AlarmType) ? Convert.ToInt32(creditCtrlScope.AlarmType) : 1;
                    // Using >= lets a later scope with the same rank replace the string. Example:
                    // a bill code "2" with excessive scopes "3" and "1" and a non-excessive scope
                    // "4" gives ranks 2 then 3. The "1" is below 3 and the "4" is skipped, so "3"
                    // is returned.
                    if (curr >= early)
                    {
                        alarmType = creditCtrlScope.AlarmType;
                        early = curr;
                    }
                }
            }
            return alarmType;
        }

        /// <summary>
        /// 显示预警提示面板
        /// </summary>
        /// <param name="excessiveObj"></param>
        private void ShowWarningTipsForm(BillCreditInfo billInfo, CreditExcessive excessiveObj)
        {
            // 预警类型，要记录调用记录
            CreditService creditService = new CreditService();
            // Every record from the empty filter is logged with the note for its own control
            // level, taken from getControlLevelOperationNote.
            List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo(string.Empty);
            // The Suppress option keeps these inserts out of any ambient transaction, so a
            // rollback of the surrounding operation does not undo them.
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                foreach (var excessObj in lstExceptionInfo)
                {
                    creditService.InsertCreditExceptionInfo(Context, excessObj, Context.UserId, ServiceFactory.GetTimeService(Context).GetSystemDateTime(Context), this.getControlLevelOperationNote(excessObj.ControlLevel));
                }
                transactionScope.Complete();
            }

            if (!IsOrderChangeBillStart)
            {
                // Result code 2 marks the bill as warned. The completion callback is empty, so
                // nothing here waits for the update.
                MainWorker.QuequeTask(this.Context, () => { this.UpdateCheckResult(billInfo, "2"); }, (result) => { });
            }

            // 防止，预警后点击特批交易失败，提示框在显示
            bool isBefore = base.Option.HasInteractionFlag(CreditExceptionInteractionSponsor);
            // IsCreditNeedTip is decided from the option flag alone: it is cleared when the option
            // already carries the CreditExceptionInteractionSponsor flag, and set otherwise.
            if (isBefore)
            {
                this.IsCreditNeedTip = false;
            }
            else
            {
                this.IsCreditNeedTip = true;
            }
        }

        /// <summary>
        /// 显示特批申请面板
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="excessiveObj"></param>
        private void ShowSpecialApproveForm(BillCreditInfo billInfo, CreditExcessive excessiveObj)
        {
            // 记录特批异常
            CreditService creditService = new CreditService();
            // Filter "2" selects the special-approval records. Records whose ControlLevel is "2"
            // are left out of the log but still go into the ExcessObject parameter below.
            List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo("2");
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                foreach (var exceptionObj in lstExceptionInfo)
                {
                    if (exceptionObj.ControlLevel != "2")
                    {
                        creditService.InsertCreditExceptionInfo(Context, exceptionObj, Context.UserId, ServiceFactory.GetTimeService(Context).GetSystemDateTime(Context), this.getControlLevelOperationNote(exceptionObj.ControlLevel));
                    }
                }
                transactionScope.Complete();
            }

            // 弹出特批面板：先记录异常，再弹出特批界面
            StringBuilder sb = new StringBuilder();
            foreach (CreditExceptionInfo excessObj in lstExceptionInfo)
            {
                // Each record becomes five comma-separated fields ended by a semicolon. For
                // example, org 100, type X, id 7, approval amount 300 and 0 overdue days give
                // "100,X,7,300,0;".
                sb.Append(string.Format("{0},{1},{2},{3},{4};",
                    excessObj.OrgId, excessObj.ObjectType, excessObj.ObjectId, excessObj.BillSpecialApproveAmount, excessObj.OverDays));
            }

            // Built from base.Option with the CreditInteractionSponsor key. The custom parameters
            // set below travel with the exception when it is thrown.
            KDInteractionException kdie = new KDInteractionException(base.Option, CreditInteractionSponsor);
            List<CreditExcessive> listCreditExcessive = new List<CreditExcessive>();
            listCreditExcessive.Add(excessiveObj);
            kdie.InteractionContext.Context = this.Context;
            kdie.InteractionContext.InteractionFormId = CreditInteractionSponsor;
            kdie.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
            kdie.InteractionContext.IsInteractive = true;
            kdie.InteractionContext.SupportMobile = false;
            kdie.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用超标,需要进行密码特批处理。", "004114030008062", SubSystemType.SCM, new object[0]);
            // Bill identity is passed as strings; dates and IDs use the default ToString format.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("BillFormId", excessiveObj.BillFormId);
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("BillTypeId", excessiveObj.BillTypeId);
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("BillNo", excessiveObj.BillNo);
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("BillDate", excessiveObj.BillDate.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("BillOrgId", excessiveObj.BillOrgId.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ExcessObject", sb.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("OverDays", excessiveObj.CreditOverDays.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("CurrencyId", excessiveObj.BillCurrencyId.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("CurrencyPercision", excessiveObj.BillCurrencyPercision.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("StartCreditAmountCtrl", this.creditSysParam.StartCreditAmountCtrl.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ParentOrgId", billInfo.ParentOrgId.ToString());
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("TmpCreditAmount", excessiveObj.TmpCreditAmount.ToString());

            List<CreditAmountPermitReturnInfo> lstReturnInfo = new List<CreditAmountPermitReturnInfo>();

            foreach (var obj in billInfo.LstObjectAmount)
            {
                // Creates one return row per object amount, seeded with the settlement currency
                // and the bill amount. Credit and over-limit amounts start at zero and stay zero
                // for objects that match no check item.
                lstReturnInfo.Add(new CreditAmountPermitReturnInfo(billInfo.SettleCurrId, 0, new decimal(0), new decimal(0), 0, obj.FBillAmount, obj.FObjectType, obj.FObjectId));
            }

            long currentCurrencyId = 0;

            // 本期发生金额对比的是可用额度
            foreach (CreditAmountPermitReturnInfo obj in lstReturnInfo)
            {
                // The break leaves only the check-item loop, so the scope loop goes on, and a
                // match in a later scope overwrites the amounts set from an earlier one.
                foreach (string key in excessiveObj.DictCreditCtrlScope.Keys)
                {
                    CreditCtrlScopeExcessive excessive = excessiveObj.DictCreditCtrlScope[key];
                    foreach (CreditObjectCheckItemExcessive balanceObj in excessive.LstCheckItemObject)
                    {
                        if (StringUtils.EqualsIgnoreCase(balanceObj.ObjectType, obj.ObjectType) && balanceObj.ObjectId == obj.ObjectId)
                        {
                            // currentCurrencyId keeps the currency of the last match across all
                            // objects and scopes. It is used after the loops for the overdue
                            // amount and stays 0 if nothing matched.
                            currentCurrencyId = balanceObj.CurrencyId;
                            // 汇率换成对应对象的本位币 ----汇率转换暂时需要确定使用的参数组织为 1、销售业务组织 2、核算组织 2表示的核算组织是超标类型是客户的时候，采购购销一体的核算组织
                            decimal exchangeRate = this.GetCreditExchangeRate(this.Context, billInfo.SaleOrgId, billInfo.SettleCurrId, balanceObj.CurrencyId);

                            // Converts the check item's credit amount with the rate from
                            // GetCreditExchangeRate; for example, 1000 at rate 0.5 gives 500.
                            obj.CreditAmount = balanceObj.CreditAmount * exchangeRate;
                            // A negative over-limit amount becomes 0 instead of being converted.
                            // For example, -20 gives 0, while 40 at rate 0.5 gives 20.
                            obj.OverCreditAmount = balanceObj.CreditOverAmount < new decimal(0) ? new decimal(0) : balanceObj.CreditOverAmount * exchangeRate;
                            break;
                        }
                    }
                }
            }

            // 计算汇率相关
            decimal creditOverDueAmount = excessiveObj.CreditOverDueAmount * this.GetCreditExchangeRate(this.Context, billInfo.SaleOrgId, billInfo.SettleCurrId, currentCurrencyId);

            // The overdue amount is converted with the rate for the last matched currency only,
            // even when check items carry several currencies.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("OverDueCreditAmount", creditOverDueAmount.ToString());
            kdie.InteractionContext.FormShowParameter.CustomComplexParams.Add("LstReturnInfo", lstReturnInfo);
            kdie.InteractionContext.FormShowParameter.CustomComplexParams.Add("CreditExcessive", listCreditExcessive);
            // The form gets a fixed control level "3" and alarm type "2", whatever the records'
            // own levels.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", "3");
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("AlarmType", "2");

            // 注意表单标识是在业务程序里指定的
            kdie.InteractionContext.FormShowParameter.FormId = CreditInteractionSponsor;// 本函数的执行文件中指定,不是动态表单编写时指定
            // Always throws, so this method never returns normally. The exception logging above
            // has already been completed in its own scope.
            throw kdie;
        }

        /// <summary>
        /// 信用检查不通过，取消交易
        /// </summary>
        /// <param name="excessiveObj"></param>
        private void CancelTransaction(BillCreditInfo billInfo, CreditExcessive excessiveObj)
        {
            CreditService creditService = new CreditService();
            // Logs every record, in the same suppressed-scope pattern as the warning path.
            List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo(string.Empty);
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                // 1、记录异常
                foreach (var excessObj in lstExceptionInfo)
                {
                    creditService.InsertCreditExceptionInfo(Context, excessObj, Context.UserId, ServiceFactory.GetTimeService(Context).GetSystemDateTime(Context), this.getControlLevelOperationNote(excessObj.ControlLevel));
                }
                transactionScope.Complete();
            }

            if (!IsOrderChangeBillStart)
            {
                // Result code 4 is the code written by all three stopping handlers: cancel,
                // special cancel and freeze.
                MainWorker.QuequeTask(this.Context, () => { this.UpdateCheckResult(billInfo, "4"); }, (result) => { });
            }

            // 2、弹出异常提示
            List<CreditExcessive> lstCreditExcessive = new List<CreditExcessive>()
            {
                excessiveObj
            };
            // Named CreditCancelException but shown through the CreditExceptionInteractionSponsor
            // form. Unlike the special-approval exception, it is marked non-interactive.
            KDInteractionException kdie = new KDInteractionException("CreditCancelException");
            kdie.InteractionContext.Context = this.Context;
            kdie.InteractionContext.InteractionFormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
            kdie.InteractionContext.FormShowParameter.CustomComplexParams.Add("CreditExcessive", lstCreditExcessive);
            // ControlLevel "3" is what separates this plain cancel from SpecialCancelTransaction,
            // which sends "s3" with the same alarm type.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", "3");
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("AlarmType", "3");
            kdie.InteractionContext.FormShowParameter.FormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.IsInteractive = false;
            kdie.InteractionContext.SupportMobile = true;
            kdie.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用检查不通过，取消交易", "004001030001750", SubSystemType.SCM, new object[0]);
            // Always throws after logging and queuing the result update.
            throw kdie;
        }

        /// <summary>
        /// 特批状态
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="excessiveObj"></param>
        private void SpecialCancelTransaction(BillCreditInfo billInfo, CreditExcessive excessiveObj)
        {
            CreditService creditService = new CreditService();
            List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo(string.Empty);
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                // 1、记录异常
                foreach (var excessObj in lstExceptionInfo)
                {
                    creditService.InsertCreditExceptionInfo(Context, excessObj, Context.UserId, ServiceFactory.GetTimeService(Context).GetSystemDateTime(Context), this.getControlLevelOperationNote(excessObj.ControlLevel));
                }
                transactionScope.Complete();
            }

            if (!IsOrderChangeBillStart)
            {
                MainWorker.QuequeTask(this.Context, () => { this.UpdateCheckResult(billInfo, "4"); }, (result) => { });
            }

            // 2、弹出异常提示
            List<CreditExcessive> lstCreditExcessive = new List<CreditExcessive>()
            {
                excessiveObj
            };
            KDInteractionException kdie = new KDInteractionException("CreditCancelException");
            kdie.InteractionContext.Context = this.Context;
            kdie.InteractionContext.InteractionFormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
            kdie.InteractionContext.FormShowParameter.CustomComplexParams.Add("CreditExcessive", lstCreditExcessive);
            // The "s3" level is the only parameter value that differs from CancelTransaction; the
            // alarm type, form and message are the same.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", "s3");
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("AlarmType", "3");
            kdie.InteractionContext.FormShowParameter.FormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.SupportMobile = true;
            kdie.InteractionContext.IsInteractive = false;
            kdie.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用检查不通过，取消交易", "004001030001750", SubSystemType.SCM, new object[0]);
            throw kdie;
        }

        /// <summary>
        /// 冻结客户
        /// </summary>
        /// <param name="excessiveObj"></param>
        private void FreezeCreditObject(BillCreditInfo billInfo, CreditExcessive excessiveObj)
        {
            CreditService creditService = new CreditService();
            List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo(string.Empty);
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                // 1、记录异常
                foreach (var excessObj in lstExceptionInfo)
                {
                    creditService.InsertCreditExceptionInfo(Context, excessObj, Context.UserId, ServiceFactory.GetTimeService(Context).GetSystemDateTime(Context), this.getControlLevelOperationNote(excessObj.ControlLevel));
                    // The freeze runs right after each record's log insert inside the same
                    // suppressed scope. Records sharing an ArchiveEntryId trigger one freeze call
                    // each.
                    creditService.FreezeObject(Context, "B", excessObj.ArchiveEntryId); // B客户
                }
                transactionScope.Complete();
            }

            if (!IsOrderChangeBillStart)
            {
                MainWorker.QuequeTask(this.Context, () => { this.UpdateCheckResult(billInfo, "4"); }, (result) => { });
            }

            // 2、弹出异常提示
            List<CreditExcessive> lstCreditExcessive = new List<CreditExcessive>()
            {
                excessiveObj
            };
            KDInteractionException kdie = new KDInteractionException("CreditFreezeObject");
            kdie.InteractionContext.Context = this.Context;
            kdie.InteractionContext.InteractionFormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
            kdie.InteractionContext.FormShowParameter.CustomComplexParams.Add("CreditExcessive", lstCreditExcessive);
            // Level "4" and alarm type "4" together mark the freeze for the exception form.
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", "4");
            kdie.InteractionContext.FormShowParameter.CustomParams.Add("AlarmType", "4");
            kdie.InteractionContext.FormShowParameter.FormId = CreditExceptionInteractionSponsor;
            kdie.InteractionContext.IsInteractive = false;// 改为false，前台提示已冻结客户
            kdie.InteractionContext.SupportMobile = true;
            kdie.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用检查不通过，冻结客户", "004001030001756", SubSystemType.SCM, new object[0]);
            throw kdie;
        }

        // 获取信控级别的备注
        private string getControlLevelOperationNote(string controlLevel)
        {
            // Levels "2" and "3" share the cancel note. Any other value, including null, falls
            // through to an empty note.
            switch (controlLevel)
            {
                case "1":
                    return ResManager.LoadKDString("预警提示", "004001030001741", SubSystemType.SCM, new object[0]);
                case "2":
                    return ResManager.LoadKDString("取消交易", "004001030001747", SubSystemType.SCM, new object[0]);
                case "3":
                    return ResManager.LoadKDString("取消交易", "004001030001747", SubSystemType.SCM, new object[0]);
                case "4":
                    return ResManager.LoadKDString("冻结对象", "004001030001753", SubSystemType.SCM, new object[0]);
            };
            return "";
        }

        /// <summary>
        /// 对单据尽心批量更新信控结果
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="result"></param>
        private void UpdateCheckResult(BillCreditInfo billInfo, string result)
        {
            // 批量更新
            if (this.ServerConfig.UpdateType == "0" || this.ServerConfig.UpdateType == "3")
            {
                // Writes only when UpdateType is "0" or "3", OperatingRow is empty, and both names
                // are plain identifiers, because they are put straight into the SQL text. A plain
                // identifier is a letter or underscore followed by letters, digits or underscores.
                // For example, T_SAL_ORDER passes, while dbo.T_X fails and nothing is updated.
                if (OperatingRow.Count == 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billInfo.CreditCheckResultTableName)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billInfo.CreditCheckResultFieldName)
                    && Regex.IsMatch(billInfo.CreditCheckResultTableName, @"^[A-Za-z_][A-Za-z0-9_]*$")
                    && Regex.IsMatch(billInfo.CreditCheckResultFieldName, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    // Only the result value and FID are parameters, and the row is selected by the
                    // bill's BillFId.
                    string str = $@"UPDATE {billInfo.CreditCheckResultTableName} SET {billInfo.CreditCheckResultFieldName}=@CreditResult 
                                        where FID=@FID ";
                    List<SqlParam> nameParams = new List<SqlParam>();
                    nameParams.Add(new SqlParam("@CreditResult", KDDbType.String, result));
                    nameParams.Add(new SqlParam("@FID", KDDbType.Int64, billInfo.BillFId));
                    // Receives result codes 2, 3 or 4 from the queued tasks of the handlers, or
                    // code 3 from ProcessExcessive.
                    DBUtils.Execute(this.Context, str, nameParams);
                }
            }
        }


        /// <summary>
        /// 模拟已占用额度，拿前后占用金额做对比
        /// </summary>
        private void MockUpdateCreditAmount(CreditExcessive excessiveObj)
        {
            IEnumerable<DynamicObject> result;
            foreach (var obj in excessiveObj.DictCreditCtrlScope.Values)
            {
                foreach (var otObj in obj.LstCheckItemObject)
                {
                    if (otObj.IsCheckPoint && otObj.UpdateCredit) // 更新已占额度的检查点
                    {
                        // Rows are matched on FARCHIVEENTRYID. Only check points that update
                        // credit are touched, so other items leave the cached rows unchanged.
                        result = this.checkRuleDycol.Where(p => Convert.ToInt64(p["FARCHIVEENTRYID"]) == otObj.ArchiveEntryId);

                        // 将计算过程中的已占金额加入计算，不去查库中的金额
                        foreach (var item in result)
                        {
                            // Adds the bill amount, converted by the item's rate, to the occupied
                            // amount in the cached row without reading the database. For example,
                            // occupied 1000, bill 200 and rate 6.5 give 2300. Calling this twice
                            // for the same excess adds the amount twice.
                            decimal currencyValue = Convert.ToDecimal(item["FOCCUPYCREDIT"]); // alias name
                            // 更新后已占金额=已占金额+交易单据金额*汇率
                            currencyValue = currencyValue + (otObj.BillAmount * otObj.ExchangeRate);
                            item["FOCCUPYCREDIT"] = currencyValue; // alias name
                        }
                    }
                }
            }
        }

        public void StartUpdateCreditAmount(Context ctx)
        {
            // Public entry that runs the credit update through UpdateCredit with the given ctx;
            // the handlers above mostly use this.Context instead.
            this.UpdateCredit(ctx);
        }
    }
}
