/*
 * Runs the credit checks of the credit-update service over the bills in lstBillCreditInfo.
 * CreditChecking handles each bill in turn. It refreshes the bill's excess result and then uses
 * the update type, the operation and the warning and special-approval flags to choose between
 * processing an excess, queuing a no-excess result or throwing. After that it runs the
 * close-related checks for update types "2" and "1". If IsCreditNeedTip is set once all bills are
 * done, it throws one interactive prompt. CheckIsUsedFreezeObject turns the matches
 * GetUsedFreezeObjectLst finds in the shared checkRuleDycol rows into a blocking message table.
 * IsUnAuditNotHaveArchivesData and the entry-id helpers compare a bill's earlier credit detail
 * with the current archive to tell whether that archive still fits the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        #region 方法
        #region 判断是否有未用档案的情况，若有则提示用户重新审核单后再进行操作
        /// <summary>
        /// Returns true at the first bill whose earlier credit detail points to an archive entry
        /// that no longer fits it, and logs the bill number with the prompt text. Returns false
        /// when every bill passes or has no written credit. Only the first credit row of each bill
        /// is looked at, so a bill is judged by the archive that row was written against.
        /// </summary>
        bool IsUnAuditNotHaveArchivesData(List<BillCreditInfo> lstAllBillCreditInfo)
        {
            foreach (BillCreditInfo item in lstAllBillCreditInfo)
            {
                // A value of 0 means the amount field yields no rows, and such a bill is skipped.
                long firstEntryIds = GetFirstItemEntryIds(item);
                if (firstEntryIds > 0)
                {
                    // Finds the archive entry that the row's credit was written to, ignoring rows
                    // whose bill credit amount is 0. ExecuteScalar returns the default 0 when no
                    // row comes back, so a bill with no written credit is skipped.
                    string cont = @"select a.farchiveentryid from {0} a where a.fentryid={1} and fbillcreditamount <> 0 ";
                    cont = string.Format(cont, ServerConfig.CreditDetailsTableName, firstEntryIds.ToString());
                    long result = DBUtils.ExecuteScalar<long>(base.Context, cont, 0);
                    if (result != 0)
                    {
                        // Loads the archive entry only when its header has document status 'C' and
                        // the row's audit status is 'A'. If nothing comes back, the else branch
                        // below treats the archive as gone.
                        cont = @"select t1.fobjectid,t2.fdeptid,t2.fobjecttype from t_cre_custarchivesentry  t1 
join t_cre_custarchives t2 on t1.fid = t2.fid
where t1.fentryid={0} and t2.fdocumentstatus='C' and t1.FROWAUDITSTATUS='A' ";
                        cont = string.Format(cont, result.ToString());
                        DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(base.Context, cont);
                        if (!ObjectUtils.IsNullOrEmpty(dyc) && dyc.Count > 0)
                        {
                            // Only the first returned row is used.
                            DynamicObject record = dyc[0];
                            long fobjectid = Convert.ToInt64(record["fobjectid"]);
                            long fdeptid = Convert.ToInt64(record["fdeptid"]);
                            string fobjecttype = Convert.ToString(record["fobjecttype"]);
                            // The archive fits only if the bill carries the same object the
                            // archive holds for its object type. For example, an archive of type
                            // BD_Customer with fobjectid 1001 fails a bill whose CustId is 1002. A
                            // department set on the archive (fdeptid > 0) must also equal the
                            // bill's SaleDeptId, whatever the type.
                            if (((StringUtils.EqualsIgnoreCase(fobjecttype, "BD_Customer")) && item.CustId != fobjectid) ||
                                ((StringUtils.EqualsIgnoreCase(fobjecttype, "BD_Department")) && item.SaleDeptId != fobjectid) ||
                                ((StringUtils.EqualsIgnoreCase(fobjecttype, "BD_SaleGroup")) && item.SaleGroupId != fobjectid) ||
                                ((StringUtils.EqualsIgnoreCase(fobjecttype, "ORG_Organizations")) && item.SaleOrgId != fobjectid) ||
                                (fdeptid > 0 && fdeptid != item.SaleDeptId))
                            {
                                string suggestTip = ResManager.LoadKDString("该单据更新过信用，但现在找不到对应的信用档案，反审核修改重新审核后，请进行信用重算，是否继续？", "004114030008935", SubSystemType.SCM);
                                Logger.Info("CRE", item.BillNo + suggestTip);
                                return true;
                            }
                            else if (StringUtils.EqualsIgnoreCase(fobjecttype, "BD_Saler"))
                            {
                                cont = string.Format(@"SELECT T2.FPERSONID 
FROM T_BD_OPERATORENTRY  T1
JOIN T_BD_STAFF T2 ON T1.FSTAFFID = T2.FSTAFFID
WHERE T1.FENTRYID = {0} ", fobjectid);
                                long fpersonid = DBUtils.ExecuteScalar<long>(base.Context, cont, 0);
                                if (item.SalerId != fpersonid)
                                {
                                    string suggestTip = ResManager.LoadKDString("该单据更新过信用，但现在找不到对应的信用档案，反审核修改重新审核后，请进行信用重算，是否继续？", "004114030008935", SubSystemType.SCM);
                                    Logger.Info("CRE", item.BillNo + suggestTip);
                                    return true;
                                }
                            }
                        }

                        else
                        {
                            // No archive row with the required statuses exists for the recorded
                            // archive entry.
                            string suggestTip = ResManager.LoadKDString("该单据更新过信用，但现在找不到对应的信用档案，反审核修改重新审核后，请进行信用重算，是否继续？", "004114030008935", SubSystemType.SCM);
                            Logger.Info("CRE", item.BillNo + suggestTip);
                            return true;
                        }
                    }
                }
            }
            // Every bill passed, or none had a credit row with written credit.
            return false;
        }
        #endregion//判断是否有未用档案的情况，若有则提示用户重新审核单后再进行操作

        #region 获取第一行信用行ID
        /// <summary>
        /// 获取第一行信用行ID
        /// </summary>
        /// <param name="billdata"></param>
        /// <returns></returns>
        private long GetFirstItemEntryIds(BillCreditInfo billdata)
        {
            // Takes the data entities that hold the configured amount field and returns the Id of
            // the first one. The loop body returns at once, so only one entity is read.
            ExtendedDataEntity[] dataEntities = FormDataReadUtil.GetFieldDataEntities(billdata.info, billdata.dataEntitySet, billdata.updateSetting.Amount);
            foreach (ExtendedDataEntity dataEntity in dataEntities)
            {
                return Convert.ToInt64(dataEntity["Id"]);
            }
            return 0;

        }
        #endregion//获取第一行信用行ID
        #region 获取信用行ID
        /// <summary>
        /// 获取信用行ID
        /// </summary>
        /// <param name="billdata"></param>
        /// <returns></returns>
        private List<long> GetItemEntryIds(BillCreditInfo billdata)
        {
            // Reads the same rows as GetFirstItemEntryIds, but collects every distinct Id in
            // first-seen order. For example, Ids 5, 7, 5 give [5, 7].
            ExtendedDataEntity[] dataEntities = FormDataReadUtil.GetFieldDataEntities(billdata.info, billdata.dataEntitySet, billdata.updateSetting.Amount);
            List<long> entryIds = new List<long>();
            foreach (ExtendedDataEntity dataEntity in dataEntities)
            {
                long id = Convert.ToInt64(dataEntity["Id"]);
                if (!entryIds.Contains(id))
                {
                    entryIds.Add(id);
                }
            }
            return entryIds;

        }
        #endregion

        #region 检查信用不允许使用被冻结的对象
        /// <summary>
        /// Stops the operation with a message table when any bill uses a frozen credit object.
        /// Nothing is thrown when the list is empty.
        /// </summary>
        private void CheckIsUsedFreezeObject()
        {
            List<string> messages = GetUsedFreezeObjectLst();
            if (messages.Count > 0)
            {

                // The caption's two headings are split on ~|~, which matches the billno~|~message
                // rows that GetUsedFreezeObjectLst builds.
                string caption = ResManager.LoadKDString("单据编号~|~异常描述", "004001030001669", SubSystemType.SCM);
                K3DisplayerModel kddmodel = K3DisplayerModel.Create(base.Context, caption);
                kddmodel.SummaryMessage = ResManager.LoadKDString("信用检查不通过，单据中使用已冻结的信用对象", "004001030001672", SubSystemType.SCM);
                // Both buttons are hidden and IsInteractive is false, so the user can only read
                // the list and the operation does not go on.
                kddmodel.OKButton.Visible = false;
                kddmodel.CancelButton.Visible = false;
                messages.ForEach(p =>
                {
                    kddmodel.AddMessage(p);
                });
                throw new KDInteractionException("CreditFreezeObject")
                {
                    InteractionContext = {
                        InteractionFormId = "BOS_K3Displayer",
                        K3DisplayerModel = kddmodel,
                        IsInteractive = false,
                        SupportMobile = true,
                        SimpleMessage = ResManager.LoadKDString("信用检查不通过，单据中使用已冻结的信用对象", "004001030001672", SubSystemType.SCM)
                    }
                };
            }
        }

        /// <summary>
        /// Builds one row per rule hit. For each bill and each of its credit objects, it reads the
        /// checkRuleDycol rows with the same FARCHIVEENTRYID and fcreditstatus "B". Only rows with
        /// fcheckruleid 10147, or those IsCheckPointRule accepts, add a line. One object matched by
        /// two such rules gives two lines for the same bill.
        /// </summary>
        List<string> GetUsedFreezeObjectLst()
        {
            List<string> messages = new List<string>();
            foreach (BillCreditInfo head in lstBillCreditInfo)
            {
                string billno = head.BillNo;
                BillCreditObjectAmount creobj;
                foreach (var p in head.LstObjectAmount)
                {
                    // The Where query below is lazy and captures creobj, which is declared outside
                    // this loop. It is enumerated by the inner foreach before creobj changes.
                    creobj = p;
                    var drs = checkRuleDycol.Where(p1 => Convert.ToInt64(p1["FARCHIVEENTRYID"]) == creobj.FArchiveEntryId
                    && p1["fcreditstatus"].ToString() == "B");
                    foreach (DynamicObject dr in drs)
                    {
                        if (Convert.ToInt64(dr["fcheckruleid"]) == 10147 || IsCheckPointRule(dr))//仅判断额度校验以及点数校验规则
                        {
                            string message = "";
                            // fctrlscope 1, 2 and 3 add group, legal-entity and
                            // business-organisation scope wording. Any other value leaves the
                            // prefix empty.
                            if (dr["fctrlscope"].ToString() == "1")
                            {
                                message = ResManager.LoadKDString("集团范围内", "004001030001675", SubSystemType.SCM);
                            }
                            else if (dr["fctrlscope"].ToString() == "2")
                            {
                                message = ResManager.LoadKDString("法人范围内", "004001030001678", SubSystemType.SCM);

                            }
                            else if (dr["fctrlscope"].ToString() == "3")
                            {
                                message = ResManager.LoadKDString("业务组织范围内", "004001030001681", SubSystemType.SCM);
                            }
                            message += ResManager.LoadKDString("信用对象", "004001030001684", SubSystemType.SCM);
                            // The name comes from the bill's own header object for the archive's
                            // object type, in the user's locale. If that object or its Name is
                            // missing, the message has no name part. An object type not listed
                            // here also adds no name.
                            if (dr["fobjecttype"].ToString() == "BD_Customer")
                            {
                                if (head.CustIdObj != null)
                                {
                                    var cusobj = head.CustIdObj["Name"] as LocaleValue;
                                    if (cusobj != null)
                                        message += string.Format(ResManager.LoadKDString("客户【{0}】", "004001030001687", SubSystemType.SCM),
                                                                          cusobj[base.Context.UserLocale.LCID]);//名称                                                                        
                                }
                            }
                            else if (dr["fobjecttype"].ToString() == "BD_Saler")
                            {
                                if (head.SalerIdObj != null)
                                {
                                    var objectuser = head.SalerIdObj["Name"] as LocaleValue;
                                    if (objectuser != null)
                                        message += string.Format(ResManager.LoadKDString("销售员【{0}】", "004001030001690", SubSystemType.SCM),
                                                                          objectuser[base.Context.UserLocale.LCID]);//名称                                                                        
                                }
                            }
                            else if (dr["fobjecttype"].ToString() == "BD_SaleGroup")
                            {
                                if (head.SaleGroupIdObj != null)
                                {
                                    var objectgroup = head.SaleGroupIdObj["Name"] as LocaleValue;
                                    if (objectgroup != null)
                                        message += string.Format(ResManager.LoadKDString("销售组【{0}】", "004001030001717", SubSystemType.SCM), objectgroup[base.Context.UserLocale.LCID]);//名称                                                                        
                                }
                            }
                            else if (dr["fobjecttype"].ToString() == "BD_Department")
                            {
                                if (head.SaleDeptIdObj != null)
                                {
                                    var objectSaleDept = head.SaleDeptIdObj["Name"] as LocaleValue;
                                    if (objectSaleDept != null)
                                        message += string.Format(ResManager.LoadKDString("销售部门【{0}】", "004001030001720", SubSystemType.SCM), objectSaleDept[base.Context.UserLocale.LCID]);//名称                                                                        
                                }
                            }
                            else if (dr["fobjecttype"].ToString() == "ORG_Organizations")
                            {
                                if (head.SaleOrgIdObj != null)
                                {
                                    var objectSaleOrg = head.SaleOrgIdObj["Name"] as LocaleValue;
                                    if (objectSaleOrg != null)
                                        message += string.Format(ResManager.LoadKDString("销售组织【{0}】", "004001030001723", SubSystemType.SCM), objectSaleOrg[base.Context.UserLocale.LCID]);//名称                                                                        
                                }
                            }
                            message += ResManager.LoadKDString("为信用冻结对象", "004001030001726", SubSystemType.SCM);
                            // The bill number and text are joined with ~|~ so each row fills the
                            // two caption columns.
                            messages.Add(string.Format("{0}~|~{1}", billno, message));
                        }
                    }
                }

            }
            return messages;
        }
        #endregion//校验已使用冻结对象

        #region 信用校验
        /// <summary>
        /// 信用校验
        /// </summary>
        /// <param name="e"></param>
        private void CreditChecking(AppBusinessServiceArgs e)
        {
            #region 信用控制强度是否提示
            // Bills without an excess result are skipped entirely, including the
            // MockUpdateCreditAmount call at the end of the loop.
            foreach (BillCreditInfo billdata in lstBillCreditInfo)
            {
                CreditExcessive creditExcessive = billdata.CreditExcessiveObj;
                if (ObjectUtils.IsNullOrEmpty(creditExcessive)) continue;
                string BillFormId = billdata.BillTypeId;
                string BillNoId = billdata.BillNo;
                // Called before any of the checks below read creditExcessive.
                NewInitializeCreditExcessive(billdata);
                // When IsNeedValidation is false, every check in this block is skipped and only
                // MockUpdateCreditAmount runs for the bill.
                if (this.IsNeedValidation)//此处添加判断是否需要校验（暂时用于提交操作去掉流程检查和预警时的校验）
                {
                    // Excess checking runs for update types "0" and "3". It also runs for the
                    // credit release on UnAudit of a reverse update, but only when the system
                    // parameter RecUnAuditChkCredit is on.
                    if (ServerConfig.UpdateType == "0"
                     || ServerConfig.UpdateType == "3"
                     //额度释放校验信用（根据参数判断）改为反审核是删单、撤消执行。
                     || (creditSysParam.RecUnAuditChkCredit && StringUtils.EqualsIgnoreCase(FormOperationNumber, "UnAudit") && ServerConfig.IsOppUpdate))
                    {
                        // When the call is a return from a warning prompt, the excess branch is
                        // skipped for every bill.
                        if (!this.IsWarningTipsReturn)
                        {
                            // An excess is handled only if the bill adds credit (TotalUpdateAmount
                            // > 0) or it is the UnAudit release case. For example, an excess with
                            // TotalUpdateAmount 0 on an ordinary operation falls to the else
                            // branch and gets result "1".
                            if (creditExcessive.IsExcessive
                                && (billdata.TotalUpdateAmount > 0
                                  || (creditSysParam.RecUnAuditChkCredit && StringUtils.EqualsIgnoreCase(FormOperationNumber, "UnAudit") && ServerConfig.IsOppUpdate)))
                            {
                                // On a return from special approval, an excess still marked
                                // special means the approval did not cover it, so the operation
                                // fails. Otherwise nothing more is done for that bill. Without
                                // that return, ProcessExcessive handles the excess.
                                if (IsSpecialApproveReturn)
                                {
                                    if (creditExcessive.IsSpecialExcessive)
                                    {
                                        throw new KDBusinessException("", ResManager.LoadKDString("信用特批不成功，请检查需要特批的额度是否在用户的特批权限范围内。", "004114000012122", SubSystemType.SCM));
                                    }
                                }
                                else ProcessExcessive(e.Context, billdata, creditExcessive, BillNoId, BillFormId);
                            }
                            else if (!IsSpecialApproveReturn)
                            {
                                // Result "1" is written on a background worker, so this call does
                                // not wait for it. The empty callback ignores the outcome.
                                Kingdee.BOS.KDThread.MainWorker.QuequeTask(Context, () =>
                                {
                                    UpdateCheckResult(billdata, "1");//待写入的业务对象都还没有信用统计，可置为无超标。
                                }, result => { /*异步回调*/});
                            }
                        }
                    }
                    // Update type "2" checks linked downstream bills through
                    // CheckDownBillStatusByClose, and type "1" calls
                    // CheckUpBillCloseStatusByUnOccupy.
                    if (this.ServerConfig.UpdateType == "2")
                    {
                        CheckDownBillStatusByClose(base.Context, billdata);
                    }
                    if (this.ServerConfig.UpdateType == "1")
                    {
                        CheckUpBillCloseStatusByUnOccupy(base.Context, billdata);
                    }
                }
                ////Mock处理信用超标业务逻辑;
                MockUpdateCreditAmount(creditExcessive);
            }
            #endregion
            // IsCreditNeedTip is read only after every bill has been handled, so one prompt covers
            // all bills. The list holds each bill's CreditExcessiveObj in lstBillCreditInfo order,
            // as stored.
            if (IsCreditNeedTip)
            {
                List<CreditExcessive> creditExcessives = new List<CreditExcessive>();
                foreach (var item in lstBillCreditInfo)
                {
                    creditExcessives.Add(item.CreditExcessiveObj);
                }
                // Unlike the freeze message, this exception is interactive and asks whether to
                // continue. CRE_ExceptionInfo receives the excess list with ControlLevel and
                // AlarmType "1", and CreditExceptionInteractionSponsor is passed along with
                // base.Option.
                KDInteractionException interactionException = new KDInteractionException(base.Option, CreditExceptionInteractionSponsor);
                interactionException.InteractionContext.IsInteractive = true;
                interactionException.InteractionContext.SupportMobile = true;
                interactionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用超标,是否继续完成操作？", "004114030008061", SubSystemType.SCM);
                interactionException.InteractionContext.Context = base.Context;
                interactionException.InteractionContext.InteractionFormId = "CRE_ExceptionInfo";
                interactionException.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
                interactionException.InteractionContext.FormShowParameter.CustomComplexParams.Add("CreditExcessive", creditExcessives);
                interactionException.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", "1");
                interactionException.InteractionContext.FormShowParameter.CustomParams.Add("AlarmType", "1");
                interactionException.InteractionContext.FormShowParameter.FormId = "CRE_ExceptionInfo";
                throw interactionException;
            }
        }
        #endregion//信用校验

        #region 反关闭时校验对应下游单据是否审核
        /// <summary>
        /// 反关闭时,检查对应下游单据是否审核
        /// </summary>
        private void CheckDownBillStatusByClose(Context ctx, BillCreditInfo item)
        {
            // Throws at the first downstream bill kind that has a linked bill which is not yet
            // audited (FDOCUMENTSTATUS <> 'C') and not cancelled (FCANCELSTATUS 'A'). Form ids not
            // listed below return without any check.
            long fid = item.BillFId;
            string selectFilter = "";
            // When there are operating rows, only links from those source rows count. For example,
            // OperatingRow {11, 12} adds AND T1.FSID IN (11,12). With no operating rows, the whole
            // bill is checked.
            if (OperatingRow.Count > 0)
            {
                string fsids = string.Join(",", OperatingRow);
                selectFilter = string.Format(" AND T1.FSID IN ({0}) ", fsids);
            }

            // The switch reads this.BillFormId, not the bill's own BillTypeId, and compares it in
            // upper case.
            switch (this.BillFormId.ToUpperInvariant())
            {
                // A sales order is checked against four downstream kinds in turn: delivery
                // notices, outbound stock, return notices and return stock. Each query goes
                // through the kind's _LK link table, with FSTABLENAME naming the order entry
                // table.
                case "SAL_SALEORDER":
                    {
                        string sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_DELIVERYNOTICEENTRY_LK T1 
JOIN T_SAL_DELIVERYNOTICEENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_DELIVERYNOTICE TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_ORDERENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        // Any positive count blocks. The later queries are not run once one has
                        // thrown.
                        int result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }

                        sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_OUTSTOCKENTRY_LK T1 
JOIN T_SAL_OUTSTOCKENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_OUTSTOCK TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_ORDERENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }

                        sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_RETURNNOTICEENTRY_LK T1 
JOIN T_SAL_RETURNNOTICEENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_RETURNNOTICE TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_ORDERENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }

                        sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_RETURNSTOCKENTRY_LK T1 
JOIN T_SAL_RETURNSTOCKENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_RETURNSTOCK TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_ORDERENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }
                    }
                    // The error names item.BillNo, so a batch stops at the first bill that fails.
                    break;
                // CP_BBCORDER is checked against sales orders whose links name T_ESS_ORDER_DETAIL
                // as the source table.
                case "CP_BBCORDER":
                    {
                        string sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_ORDERENTRY_LK T1 
JOIN T_SAL_ORDERENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_ORDER TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_ESS_ORDER_DETAIL' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        int result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }
                    }
                    break;
                // A delivery notice is checked only against outbound stock bills linked from its
                // entries.
                case "SAL_DELIVERYNOTICE":
                    {
                        string sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_OUTSTOCKENTRY_LK T1 
JOIN T_SAL_OUTSTOCKENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_OUTSTOCK TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        int result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }
                    }
                    break;
                // A return notice is checked only against return stock bills linked from its
                // entries.
                case "SAL_RETURNNOTICE":
                    {
                        string sql = string.Format(@"SELECT COUNT(1) FROM T_SAL_RETURNSTOCKENTRY_LK T1 
JOIN T_SAL_RETURNSTOCKENTRY T2 ON T1.FENTRYID = T2.FENTRYID 
JOIN T_SAL_RETURNSTOCK TH ON T2.FID = TH.FID 
WHERE T1.FSTABLENAME = 'T_SAL_RETURNNOTICEENTRY' AND T1.FSBILLID = {0} AND TH.FDOCUMENTSTATUS <> 'C' AND TH.FCANCELSTATUS = 'A' {1} ", fid, selectFilter);
                        int result = DBUtils.ExecuteScalar(ctx, sql, 0);

                        if (result > 0)
                        {
                            throw new KDException("", string.Format(ResManager.LoadKDString("单据【{0}】存在下游未审核的信用单据，请先将下游单据审核后再关闭本单，否则会影响信用更新",
                                "004114030032990", SubSystemType.SCM), item.BillNo));
                        }
                    }
                    break;
                // Other form ids have no downstream check.
                default:
                    return;
            }
        }
        #endregion
        #endregion

    }
}
