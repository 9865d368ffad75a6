/*
 * Special approval of credit limit exceptions is handled here, along with write-once logging of
 * the outcome, currency conversion of approver limits into the bill currency, staleness checks on
 * credit recalculation locks and release of a bill's remaining occupied credit.
 * GetSpecialApproveResult picks one of two approver sources depending on startCreditAmountCtrl. It
 * checks the password and the limits, logs the exception outcome through InsertExceptionInfo and
 * builds the reply returned to the interaction form. The lock methods share one rule: if the
 * latest RECAL start in T_CRE_RECALPROCLOG is more than 60 minutes before server time, the lock
 * rows are deleted and treated as absent. ReleaseBillCreditAmount writes negative release rows and
 * then marks the entries closed, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // IxbeNo.SCM.Contracts has a ServiceFactory too

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// Validates or cancels a credit special approval and returns a SpecialApproveResult. Its
        /// first argument is true on every early return that carries an error message, and false on
        /// the final success or cancel return. When isCTPCancle is false, either the amount-permit
        /// approver path or the T_CRE_PRIPERMISSION path checks the approver's password and limits.
        /// The exception log is then written and the reply is built. When it is true, the log
        /// records a rejection and the reply carries false.
        /// </summary>
        public SpecialApproveResult GetSpecialApproveResult(Context ctx, bool isCTPCancle, SpecialApproveArgs specialApproveArgs)
        {
            // Stays null on every error return; it is only filled once approval or cancellation
            // has gone through.
            InteractionFormResult resultObj = null;
            if (!isCTPCancle)
            {
                // Amount-control path: limits come from the object's amount-permit record via
                // GetCreditAmountPermitInfo, and the approval is recorded with
                // InsertAmountPermitDetail.
                if (specialApproveArgs.startCreditAmountCtrl)
                {
                    //更新授信人信息
                    CreditAmountPermitBillInfo billInfo = new CreditAmountPermitBillInfo();
                    billInfo.BillOrgId = specialApproveArgs.orgId;
                    billInfo.ParentOrgId = specialApproveArgs.parentOrgId;
                    //更新信用特批的单据信息 
                    billInfo.BillDate = specialApproveArgs.billDate;
                    // Bill id, form and number are taken from the first exceeding object only;
                    // with an empty list they stay unset.
                    CreditExcessive cxce = specialApproveArgs.lstExcessiveObj.FirstOrDefault();
                    if (!cxce.IsNullOrEmpty())
                    {
                        billInfo.BillId = cxce.BillFId;
                        billInfo.BillFormId = cxce.BillFormId;
                        billInfo.BillNo = cxce.BillNo;
                    }
                    CreditAmountPermitReturnInfo creditAmountPermitReturnInfo = new CreditAmountPermitReturnInfo();
                    creditAmountPermitReturnInfo.SpecialApproveId = specialApproveArgs.userId;
                    // In the loop below, billInfo's ObjectType/ObjectId, and the currency held in
                    // minUpdateAmount, end up holding the last item's values. The return info's
                    // object is the one that last set a new maximum for any of the three measures.
                    decimal maxOverCreditAmount = 0;
                    decimal maxOverDueCreditAmount = 0;
                    int maxOverDays = 0;
                    long minUpdateAmount = 0;
                    decimal UpdateAmount = 0;

                    foreach (var item in specialApproveArgs.lstReturnInfo)
                    {
                        billInfo.ObjectType = item.ObjectType;
                        billInfo.ObjectId = item.ObjectId;
                        // minUpdateAmount holds a currency id despite its name, and is later
                        // copied to creditAmountPermitReturnInfo.BillCurrencyId.
                        minUpdateAmount = item.BillCurrencyId;
                        // Only positive values can become a maximum, so if every item is zero or
                        // negative the maximum stays 0 and the return info's object stays unset.
                        if (item.OverCreditAmount > 0 && item.OverCreditAmount > maxOverCreditAmount)
                        {
                            maxOverCreditAmount = item.OverCreditAmount;
                            creditAmountPermitReturnInfo.ObjectType = item.ObjectType;
                            creditAmountPermitReturnInfo.ObjectId = item.ObjectId;

                        }
                        if (item.OverDays > 0 && item.OverDays > maxOverDays)
                        {
                            maxOverDays = item.OverDays;
                            creditAmountPermitReturnInfo.ObjectType = item.ObjectType;
                            creditAmountPermitReturnInfo.ObjectId = item.ObjectId;
                        }
                        if (item.OverDueCreditAmount > 0 && item.OverDueCreditAmount > maxOverDueCreditAmount)
                        {
                            maxOverDueCreditAmount = item.OverDueCreditAmount;
                            creditAmountPermitReturnInfo.ObjectType = item.ObjectType;
                            creditAmountPermitReturnInfo.ObjectId = item.ObjectId;
                        }
                        // Keeps the last positive UpdateAmount, not the largest one.
                        if (item.UpdateAmount > 0)
                        {
                            UpdateAmount = item.UpdateAmount;
                        }
                    }
                    // Caps the requested over-credit amount at the update amount. Example: items
                    // over by 500 and 800, last positive UpdateAmount 600, gives 800 capped to
                    // 600. If no item has a positive UpdateAmount the value is 0, so any positive
                    // maximum becomes 0.
                    if (UpdateAmount < maxOverCreditAmount)
                    {
                        maxOverCreditAmount = UpdateAmount;
                    }
                    creditAmountPermitReturnInfo.BillCurrencyId = minUpdateAmount;
                    //授信金额
                    creditAmountPermitReturnInfo.OverCreditAmount = maxOverCreditAmount;
                    creditAmountPermitReturnInfo.OverDueCreditAmount = maxOverDueCreditAmount;
                    creditAmountPermitReturnInfo.OverDays = maxOverDays;
                    //获取对象最高授信人信息
                    AmountPermitInfo info = GetCreditAmountPermitInfo(ctx, billInfo, creditAmountPermitReturnInfo);
                    // A null or empty permit info means no approver was found for the object, and
                    // this ends with an error before any password check.
                    if (info.IsNullOrEmpty())
                    {
                        //弹出错误提示框
                        string errorInfomation = ResManager.LoadKDString("没有找到该信用特批授信人", "004088030002674", SubSystemType.SCM);
                        return new SpecialApproveResult(true, errorInfomation, resultObj);
                    }
                    var details = info.AmountPermitDetail;
                    if (details != null)
                    {
                        // A password is required when the approver's detail demands it, or when
                        // the approving user is not the logged-in user.
                        if (details.IsNeedInputMM || ctx.UserId != specialApproveArgs.userId)
                        {
                            if (string.IsNullOrEmpty(specialApproveArgs.password))
                            {
                                string errorInfomation = ResManager.LoadKDString("请输入授信密码", "004088030002662", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }

                            // The typed password is salted and hashed the same way as the stored
                            // value, then compared case-insensitively with the stored hash.
                            string psw = ConfidentialDataSecurityUtil.GenVSecurityPW(specialApproveArgs.password, details.Salt);
                            if (!StringUtils.EqualsIgnoreCase(details.StrJmmm, psw))
                            {
                                //密码错误
                                string errorInfomation = ResManager.LoadKDString("授信人密码错误", "004088030002665", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                        }

                        // Each item's over-credit amount is cut to its own UpdateAmount, and a
                        // negative UpdateAmount clamps it to 0. Example: OverCreditAmount 800 with
                        // UpdateAmount -5 becomes 0. These mutated items later go back in the
                        // reply.
                        foreach (var item in specialApproveArgs.lstReturnInfo)
                        {
                            if (item.UpdateAmount < item.OverCreditAmount)
                            {
                                //如果特批额度大于0，但是允许幅度小于0，则允许特批额度为0
                                if (item.UpdateAmount >= 0)
                                {
                                    item.OverCreditAmount = item.UpdateAmount;
                                }
                                else
                                {
                                    item.OverCreditAmount = 0;
                                }
                            }
                        }

                        // Max throws on an empty sequence, so lstReturnInfo must hold at least one
                        // item here.
                        decimal maxCA = specialApproveArgs.lstReturnInfo.Select(p => p.OverCreditAmount).Max();
                        //授权额度
                        var restDetailsInfo = info.RestPermitDetail;
                        // When detail data exists, the approver's remaining amounts are used;
                        // otherwise the full permission amounts are used. Both are converted from
                        // the approver's currency into the bill currency.
                        var totalOverAmount = info.ExistsDetailData ?
GetBillCurrencyAmount(ctx, specialApproveArgs, details.CurrencyId, restDetailsInfo.RestAmount) :
GetBillCurrencyAmount(ctx, specialApproveArgs, details.CurrencyId, details.PermissionOverAmount);
                        //逾期授信额度
                        var overDueAmount = info.ExistsDetailData ?
GetBillCurrencyAmount(ctx, specialApproveArgs, details.CurrencyId, restDetailsInfo.RestDueAmount) :
GetBillCurrencyAmount(ctx, specialApproveArgs, details.CurrencyId, details.PermissionOverDueAmount);
                        //授权天数
                        var overDays = details.PermissionOverDays;

                        // A negative limit skips its check, and only a non-negative limit below
                        // the request fails. Example: remaining 1000 against a largest item of
                        // 1200 fails, while a limit of -1 passes. After all three checks pass, the
                        // permit detail is written.
                        if (totalOverAmount >= 0 && totalOverAmount < maxCA)
                        {
                            //弹出错误提示框
                            string errorInfomation = ResManager.LoadKDString("授信人允许特批额度不足", "004088030002668", SubSystemType.SCM);
                            return new SpecialApproveResult(true, errorInfomation, resultObj);
                        }
                        if (overDueAmount >= 0 && overDueAmount < specialApproveArgs.overDueCreditAmount)
                        {
                            //弹出错误提示框
                            string errorInfomation = ResManager.LoadKDString("授信人允许特批逾期额度不足", "004088030002668", SubSystemType.SCM);
                            return new SpecialApproveResult(true, errorInfomation, resultObj);
                        }
                        if (overDays >= 0 && overDays < specialApproveArgs.overDays)
                        {
                            //弹出错误提示框
                            string errorInfomation = ResManager.LoadKDString("授信人允许特批天数不足", "004088030002671", SubSystemType.SCM);
                            return new SpecialApproveResult(true, errorInfomation, resultObj);
                        }
                    }
                    else
                    {
                        //弹出错误提示框
                        string errorInfomation = ResManager.LoadKDString("没有找到该信用特批授信人", "004088030002674", SubSystemType.SCM);
                        return new SpecialApproveResult(true, errorInfomation, resultObj);
                    }
                    //写入特批信息
                    InsertAmountPermitDetail(ctx, creditAmountPermitReturnInfo, info, billInfo);
                }
                else
                {
                    // Plain path: the approver's permission is the first audited
                    // T_CRE_PRIPERMISSION row for the bill's org and the approving user.
                    DynamicObjectCollection specialPermissionInfos = GetSpecPermissions(ctx, specialApproveArgs);
                    if (specialPermissionInfos != null && specialPermissionInfos.Count > 0)
                    {
                        DynamicObject specialPermissionInfo = specialPermissionInfos[0];

                        var isNeedInput = false;
                        // FNeedInputPass is read as a number, and only the value 1 requires a
                        // password.
                        isNeedInput = Convert.ToInt16(specialPermissionInfo["FNeedInputPass"]) == 1 ? true : false;

                        if (isNeedInput || ctx.UserId != specialApproveArgs.userId)
                        {
                            if (string.IsNullOrEmpty(specialApproveArgs.password))
                            {
                                string errorInfomation = ResManager.LoadKDString("请输入授信密码", "004088030002662", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                            string psw = ConfidentialDataSecurityUtil.GenVSecurityPW(specialApproveArgs.password, specialPermissionInfo["FSalt"].ToString());
                            if (!StringUtils.EqualsIgnoreCase(specialPermissionInfo["FPassWord"].ToString(), psw))
                            {
                                //密码错误
                                string errorInfomation = ResManager.LoadKDString("授信人密码错误", "004088030002665", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                        }

                        // Both amount limits are converted from the permission row's FCurrencyId
                        // into the bill currency. The day limit is used as stored.
                        decimal totalOverAmount = GetBillCurrencyAmount(ctx, specialApproveArgs, Convert.ToInt64(specialPermissionInfo["FCurrencyId"]), Convert.ToDecimal(specialPermissionInfo["FOverAmount"]));
                        decimal overDueAmount = GetBillCurrencyAmount(ctx, specialApproveArgs, Convert.ToInt64(specialPermissionInfo["FCurrencyId"]), Convert.ToDecimal(specialPermissionInfo["FOverDueAmount"]));
                        int overDays = Convert.ToInt32(specialPermissionInfo["FOverDays"]);
                        // Unlike the amount-control path, each item's over-credit amount is
                        // checked against the whole limit on its own. If lstReturnInfo is empty,
                        // none of these checks run and approval proceeds.
                        foreach (var item in specialApproveArgs.lstReturnInfo)
                        {
                            if (totalOverAmount >= 0 && totalOverAmount < item.OverCreditAmount)
                            {
                                //弹出错误提示框
                                string errorInfomation = ResManager.LoadKDString("授信人允许特批额度不足", "004088030002668", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                            // This check and the days check do not depend on the item, so they
                            // give the same answer on every iteration.
                            if (overDueAmount >= 0 && overDueAmount < specialApproveArgs.overDueCreditAmount)
                            {
                                //弹出错误提示框
                                string errorInfomation = ResManager.LoadKDString("授信人允许特批逾期额度不足", "004088030002668", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                            if (overDays >= 0 && overDays < specialApproveArgs.overDays)
                            {
                                //弹出错误提示框  
                                string errorInfomation = ResManager.LoadKDString("授信人允许特批天数不足", "004088030002671", SubSystemType.SCM);
                                return new SpecialApproveResult(true, errorInfomation, resultObj);
                            }
                        }
                    }
                    else
                    {
                        //弹出错误提示框
                        string errorInfomation = ResManager.LoadKDString("没有找到该信用特批授信人", "004088030002674", SubSystemType.SCM);
                        return new SpecialApproveResult(true, errorInfomation, resultObj);
                    }
                }

                //写入特批日志  
                InsertExceptionInfo(ctx, true, specialApproveArgs);
                //特批完成后更新对象异常信息
                if (specialApproveArgs.startCreditAmountCtrl)
                {
                    // At this point the exception log has been written, once per args object. The
                    // reply now keeps only items that still have something approved, and stamps
                    // them with the request's overdue amount, days and approver.
                    List<CreditAmountPermitReturnInfo> replyList = new List<CreditAmountPermitReturnInfo>();
                    foreach (var item in specialApproveArgs.lstReturnInfo)
                    {
                        // An item whose over-credit amount was reduced to 0 is still kept when the
                        // request has a non-zero overdue amount or overdue days.
                        if (item.OverCreditAmount != 0 || specialApproveArgs.overDueCreditAmount != 0 || specialApproveArgs.overDays != 0)
                        {
                            item.OverDueCreditAmount = specialApproveArgs.overDueCreditAmount;
                            item.OverDays = specialApproveArgs.overDays;
                            item.SpecialApproveId = specialApproveArgs.userId;
                            replyList.Add(item);
                        }
                    }
                    // With amount control the reply carries the approved item list; otherwise it
                    // carries only the approver's user id.
                    resultObj = new InteractionFormResult(true, replyList);
                }
                else
                {
                    resultObj = new InteractionFormResult(true, specialApproveArgs.userId);
                }
            }
            else
            {
                //特批取消后更新特批单信息
                InsertExceptionInfo(ctx, false, specialApproveArgs);
                // A cancel still writes the rejection log and returns false with the approver id,
                // and the outer result reports no error.
                resultObj = new InteractionFormResult(false, specialApproveArgs.userId);
            }
            // The empty message pairs with false to signal that approval or cancellation
            // completed.
            return new SpecialApproveResult(false, "", resultObj);
        }
        /// <summary>
        /// Writes the exception log at most once per SpecialApproveArgs instance, so repeated calls
        /// with the same args object do not duplicate rows.
        /// </summary>
        private void InsertExceptionInfo(Context ctx, bool approveStatus, SpecialApproveArgs specialApproveArgs)
        {
            if (specialApproveArgs.haveBeenWritten == true) { return; }
            //写入特批日志  
            InsertExceptionInfoBatch(ctx, approveStatus, specialApproveArgs);
            // The flag is set only after the batch returns, so if the batch throws, a later call
            // will try to write again.
            specialApproveArgs.haveBeenWritten = true;
        }
        /// <summary>
        /// Writes one log entry per exception of every exceeding object, all stamped with one
        /// server time and the logged-in user as operator.
        /// </summary>
        private void InsertExceptionInfoBatch(Context ctx, bool approveStatus, SpecialApproveArgs specialApproveArgs)
        {
            DateTime serverTime = ServiceFactory.GetTimeService(ctx).GetSystemDateTime(ctx);
            foreach (CreditExcessive excessiveObj in specialApproveArgs.lstExcessiveObj)
            {
                // The empty string is passed to GetExceptionInfo as it stands.
                List<CreditExceptionInfo> lstExceptionInfo = excessiveObj.GetExceptionInfo("");
                foreach (var exceptionInfo in lstExceptionInfo)
                {

                    if (approveStatus)
                    {
                        // Builds the approval text from the positive measures only. Example:
                        // precision 2, amount 1234.5 and 10 days give the amount text with 1234.50
                        // followed by the term text with 10.
                        var moneyPrecision = GetCurrencyPercisionString(specialApproveArgs.currencyPercision);
                        string percisionString = "";
                        if (exceptionInfo.OverCreditAmount > 0)
                        {
                            percisionString += string.Format(ResManager.LoadKDString("特批额度：{0}   ", "004088030002677", SubSystemType.SCM), exceptionInfo.OverCreditAmount.ToString(moneyPrecision));
                        }
                        if (exceptionInfo.OverDays > 0)
                        {
                            percisionString += string.Format(ResManager.LoadKDString("特批期限：{0}天  ", "004088030002680", SubSystemType.SCM), exceptionInfo.OverDays.ToString("0"));
                        }
                        if (exceptionInfo.OverDueCreditAmount > 0)
                        {
                            percisionString += string.Format(ResManager.LoadKDString("特批逾期额度：{0}  ", "004088000015587", SubSystemType.SCM), exceptionInfo.OverDueCreditAmount.ToString(moneyPrecision));
                        }
                        // The approving user is recorded as processor, separately from the
                        // logged-in operator passed below.
                        exceptionInfo.Processor = specialApproveArgs.userId;
                        InsertCreditExceptionInfo(ctx, exceptionInfo, ctx.UserId, serverTime, percisionString);
                    }
                    else
                    {
                        // A rejection logs a fixed localized text and leaves Processor unchanged.
                        InsertCreditExceptionInfo(ctx, exceptionInfo, ctx.UserId, serverTime, ResManager.LoadKDString("特批不通过", "004088030002683", SubSystemType.SCM));
                    }
                }
            }
        }

        /// <summary>
        /// 查询授信人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="specialApproveArgs"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetSpecPermissions(Context ctx, SpecialApproveArgs specialApproveArgs)
        {
            // FMEMO is read as the salt that is later used to hash the typed password. Only rows
            // with document status 'C' are returned.
            var sql = string.Format(@"SELECT FCreateOrgId,FUserId,FPassWord,FCurrencyId,FOverAmount,FOverDays,FNEEDINPUTPASS,FOverDueAmount,FMEMO as FSalt from T_CRE_PRIPERMISSION
where FCreateOrgId=@FCreateOrgId and FUserId=@FUserId and FDocumentStatus='C'");
            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FCreateOrgId", KDDbType.Int64, specialApproveArgs.orgId));
            parameter.Add(new SqlParam("@FUserId", KDDbType.Int64, specialApproveArgs.userId));
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameter.ToArray());
        }

        /// <summary>
        /// Builds a numeric format string with the given number of decimal places. Example: 3 gives
        /// "0.000", while 0 or a negative value gives "0.".
        /// </summary>
        public string GetCurrencyPercisionString(int currencyPercision)
        {
            StringBuilder res = new StringBuilder("0.");
            for (int i = 0; i < currencyPercision; i++)
            {
                res.Append("0");
            }
            return res.ToString();
        }

        /// <summary>
        /// 获取授信币种金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="specialApproveArgs"></param>
        /// <param name="toCurrencyId"></param>
        /// <param name="Amount"></param>
        /// <returns></returns>
        private decimal GetBillCurrencyAmount(Context ctx, SpecialApproveArgs specialApproveArgs, long toCurrencyId, decimal Amount)
        {
            // Multiplies by the rate from the bill currency (args.currencyId) to the given
            // currency. Example: 1000 at rate 7 gives 7000, and the same currency gives 1000
            // unchanged.
            return Amount * GetExchangeRate(ctx, specialApproveArgs.orgId, specialApproveArgs.currencyId, toCurrencyId);
        }

        /// <summary>
        /// 获得汇率转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accMainOrgId"></param>
        /// <param name="tocyId"></param>
        /// <param name="fromcyId"></param>
        /// <returns></returns>
        private decimal GetExchangeRate(Context ctx, long accMainOrgId, long tocyId, long fromcyId)
        {
            // Equal currencies return 1 without any database lookup; otherwise each call reads the
            // org's main account book exchange table at current server time.
            if (tocyId == fromcyId)
            {
                return 1;
            }
            Dictionary<long, DynamicObjectCollection> dic = new Dictionary<long, DynamicObjectCollection>();
            DynamicObjectCollection txchangeTable = null;
            var serverTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            txchangeTable = GetMainAcctBookForOrgBatchExchange(ctx, accMainOrgId, serverTime);
            dic.Add(accMainOrgId, txchangeTable);
            return GetRateFromExchangeTable(txchangeTable, tocyId, fromcyId);
        }

        /// <summary>
        /// Returns true when a credit recalculation, clean or unclean, is still recorded in the
        /// network control records and the latest RECAL run started within the last 60 minutes.
        /// </summary>
        public bool IsCreditReCal(Context ctx)
        {
            //查询事件表是否限制了对象
            string sql = @"SELECT 1 FROM T_BAS_NETWORKCTRLRECORDS T1
JOIN T_BAS_NETWORKCTRLOBJECT T2 ON T1.FNETCTRLID = T2.FID
WHERE  T2.FMETAOBJECTID  IN  ('Cre_NewUnCleanCredit','Cre_NewCleanCredit','CRE_NewReCalCredit') ";
            // SELECT 1 yields 1 when any matching record exists, and the default 0 when none does.
            var count = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            if (count == 1)
            {
                sql = @"SELECT MAX(FEXECSTARTDATE) AS FDATE FROM T_CRE_RECALPROCLOG WHERE FTYPE = 'RECAL' ";
                // If the log has no RECAL row and the default DateTime.MinValue comes back, the
                // stale branch below is taken.
                var maxExeTime = DBUtils.ExecuteScalar<DateTime>(ctx, sql, DateTime.MinValue);
                var serverTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                // Example: last RECAL started at 09:00 and server time is 10:05, so 10:00 < 10:05
                // and the records are treated as stale. They are deleted and recalculation is
                // allowed.
                if (maxExeTime.AddMinutes(60) < serverTime)
                {
                    //事件表超过1个小时还有数据出异常
                    sql = @"DELETE T_BAS_NETWORKCTRLRECORDS WHERE FID IN (SELECT T1.FID FROM T_BAS_NETWORKCTRLRECORDS T1
JOIN T_BAS_NETWORKCTRLOBJECT T2 ON T1.FNETCTRLID = T2.FID
WHERE  T2.FMETAOBJECTID  IN  ('Cre_NewUnCleanCredit','Cre_NewCleanCredit','CRE_NewReCalCredit') ) ";
                    DBUtils.Execute(ctx, sql);
                    return false; //当前可以重算
                }
                return true;//当前不能重算
            }
            return false; //当前可以重算
        }
        /// <summary>
        /// Returns true while a whole-range recalculation lock (FBILLID -1) exists and the latest
        /// RECAL run is under 60 minutes old.
        /// </summary>
        public bool IsCreditReCalAllLock(Context ctx)
        {
            //针对对象重算加锁
            string sql = @"SELECT FDATETIME FROM T_SCM_NETLOCKINFO WHERE FNETTYPE = 'CREDITRECAL' AND FBILLID = -1 ORDER BY FDATETIME DESC ";
            // Staleness is judged from the recalculation log's start time, not from the lock row's
            // own FDATETIME.
            DynamicObjectCollection results = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (!results.IsNullOrEmpty() && results.Count > 0)
            {
                var glocktime = Convert.ToDateTime(results[0]["FDATETIME"]);
                var serverTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

                sql = @"SELECT MAX(FEXECSTARTDATE) AS FDATE FROM T_CRE_RECALPROCLOG WHERE FTYPE = 'RECAL' ";
                var maxExeTime = DBUtils.ExecuteScalar<DateTime>(ctx, sql, DateTime.MinValue);
                if (maxExeTime.AddMinutes(60) < serverTime)
                {
                    //事件表超过1个小时还有数据出异常
                    sql = @"DELETE T_SCM_NETLOCKINFO WHERE FNETTYPE = 'CREDITRECAL' ";
                    // Clearing a stale lock deletes every CREDITRECAL lock row, including per-bill
                    // locks, not only the -1 row.
                    DBUtils.Execute(ctx, sql);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the current per-object recalculation lock rows, newest first, or null when there
        /// are none or when they are stale and have just been deleted. Rows with FBILLID -1 are
        /// included because only 0 is excluded.
        /// </summary>
        public DynamicObjectCollection GetCreditReCalNetLockData(Context ctx)
        {
            //针对对象重算加锁
            string sql = @"SELECT FBILLID,FDATETIME,FUSERID FROM T_SCM_NETLOCKINFO WHERE FNETTYPE = 'CREDITRECAL' AND FBILLID <> 0  ORDER BY FDATETIME DESC  ";
            DynamicObjectCollection results = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (!results.IsNullOrEmpty() && results.Count > 0)
            {
                var glocktime = Convert.ToDateTime(results[0]["FDATETIME"]);
                var serverTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

                sql = @"SELECT MAX(FEXECSTARTDATE) AS FDATE FROM T_CRE_RECALPROCLOG WHERE FTYPE = 'RECAL' ";
                var maxExeTime = DBUtils.ExecuteScalar<DateTime>(ctx, sql, DateTime.MinValue);
                if (maxExeTime.AddMinutes(60) < serverTime)
                {
                    //事件表超过1个小时还有数据出异常
                    sql = @"DELETE T_SCM_NETLOCKINFO WHERE FNETTYPE = 'CREDITRECAL' ";
                    DBUtils.Execute(ctx, sql);
                    return null;
                }
                return results;
            }
            return null;
        }

        /// <summary>
        /// Releases the unexecuted, unclosed credit still occupied by the given detail entries of a
        /// form, then logs the entry ids. Nothing happens for an empty list, or when no credit bill
        /// setting exists for the form.
        /// </summary>
        public void ReleaseBillCreditAmount(Context ctx, string formId, List<long> lstEntryId)
        {
            //注意点：1、一次占用可能会分录行一起处理，排重是按分录+档案行，头部可能被删除
            if (lstEntryId.IsNullOrEmpty() || lstEntryId.Count == 0) { return; }
            // The first entry id is written into the FBILLID column of every release row.
            long billId = lstEntryId[0];
            // The credit bill setting for the form supplies the name of the detail table that
            // holds the per-entry credit amounts.
            var creditBillSet = GetCreditBillSetByFormId(ctx, formId);
            if (creditBillSet.IsNullOrEmpty()) { return; }
            var detailTableName = Convert.ToString(creditBillSet["FCREDETAILTABLENAME"]);
            int length = lstEntryId.Count;
            // The entry ids arrive as one table-valued parameter and are joined through
            // fn_StrSplit. The cardinality hint uses the list count before duplicates are removed.
            var strSplitSql = $"(select /*+ cardinality(ss {length.ToString()})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)";

            // One release row per archive entry, currency and object, holding the negated
            // remaining amount. Example: bill 1000, executed 300, closed 100 gives -600. This must
            // run before the merge below, because the merge sets the remaining amount to zero.
            var sql = $@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,
	FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,T2.FOBJECTID,T1.FCURRENCYID,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID ,TH.FCUSTOMERID,TH.FDEPTID, 
	'ReleaseAmount',@FFORMID,{billId},-1* SUM(T1.FBILLCREDITAMOUNT-T1.FEXECCREDITAMOUNT-T1.FCLOSECREDITAMOUNT) AS FNEEDCLOSEAMOUNT ,GETDATE()
FROM {detailTableName} T1
JOIN {strSplitSql} TS ON T1.FENTRYID = TS.FID
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FARCHIVEENTRYID = T2.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON T2.FID = TH.FID
GROUP BY TH.FORGID,TH.FOBJECTTYPE,T2.FOBJECTID,T1.FCURRENCYID,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID ,TH.FCUSTOMERID,TH.FDEPTID";
            // Duplicates are removed before the ids are bound, so a repeated entry id is not
            // joined twice.
            SqlParam parameter = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryId.Distinct().ToArray());
            List<SqlParam> insertParameters = new List<SqlParam>();
            insertParameters.Add(parameter);
            insertParameters.Add(new SqlParam("@FFORMID", KDDbType.String, formId));
            DBUtils.Execute(ctx, sql, insertParameters);

            // Marks each entry closed by setting its closed amount to bill minus executed. Rows
            // whose remaining amount is within 0.1 of zero are left as they are.
            sql = $@"MERGE INTO {detailTableName} LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,T1.FBILLCREDITAMOUNT-T1.FEXECCREDITAMOUNT AS FCLOSECREDITAMOUNT 
FROM {detailTableName} T1
JOIN {strSplitSql} TS ON T1.FENTRYID = TS.FID
WHERE ABS(T1.FBILLCREDITAMOUNT - T1.FEXECCREDITAMOUNT - T1.FCLOSECREDITAMOUNT) > 0.1
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = TT.FCLOSECREDITAMOUNT ";
            // Only the entry-id parameter is needed here, because the merge does not reference the
            // form id.
            DBUtils.Execute(ctx, sql, parameter);


			/*增加日志信息,主要是分录ID信息*/
			string msg = "";
			// Appending stops once the text passes 1800 characters. The message begins with a
			// comma, for example ",101,102".
			foreach (var item in lstEntryId)
			{
                if(msg.Length > 1800) 
                { 
                    break;
                }
				msg = $"{msg},{item.ToString()}";
			}
			string logMsg = string.Format("Update Release Credit Amount,EntryId:{0}", msg);
			WriteLog(ctx, formId, "ReleaseAmount", logMsg);
		}



		/// <summary>
		/// Writes a server-side operation log entry keyed by form id through the platform log
		/// service.
		/// </summary>
		public void WriteLog(Context ctx, string formId, string operName, string msg)
		{
			ILogService logService = ServiceHelper.GetService<ILogService>();
			LogObject logObject = new LogObject
			{
				Description = msg,
				Environment = OperatingEnvironment.Server,
				OperateName = operName,
				ObjectTypeId = formId
			};
			logService.WriteLog(ctx, logObject);
		}
	}
}
