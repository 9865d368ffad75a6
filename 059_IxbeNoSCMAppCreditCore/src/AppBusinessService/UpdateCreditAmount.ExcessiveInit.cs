/*
 * Builds the credit-excess check arguments for one bill and, separately, blocks releasing credit
 * when an upstream bill was closed by hand. NewInitializeCreditExcessive first runs
 * InitializeCreditExcessiveByObject over the non-material object lines. It then runs
 * InitializeCreditExcessiveByMaterial over the material and material-group lines, but only when
 * the system parameters enable those controls. Each matching rule row from the class-level
 * checkRuleDycol that passes IsCheckPointRule goes to CreateExcessiveArgsByArchiveRow, and the
 * ExcessiveArgs it returns is added to billinfo.CreditExcessiveObj. All steps read shared state
 * set on the class: creditSysParam, ServerConfig.UpdateType, FormOperationNumber, BillFormId,
 * checkTmpRuleDycol and the special-approval amounts.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 更新信用额度
    /// ERP: 销售
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// 校验：根据策略判断当前单据的上下游单据是否存在手工关闭的情况
        /// </summary>
        private void CheckUpBillCloseStatusByUnOccupy(Context ctx, BillCreditInfo item)
        {
            // fId is the header id of the current bill, and every query below filters TE.FID on
            // it. The counts therefore cover the link rows of all entries of this bill at once.
            long fId = item.BillFId;

            // 只需要发货通知单校验的时候才选中（发货申请单、出库单）
            switch (BillFormId.ToUpperInvariant())
            {
                // For an outbound bill, three upstream paths are checked in turn, and the first
                // path with any hit throws: a direct delivery notice, a direct sales order, and a
                // sales order reached through a delivery notice.
                case "SAL_OUTSTOCK":   // 出库单
                    // Counts outbound entries whose link row (FSTABLENAME names the source table)
                    // points at a delivery notice entry whose header has FCLOSESTATUS 'B' and
                    // FISMANUALCLOSE '1'. Only notice entries that also have a row in
                    // T_SAL_DELIVERYENTRY_CRE are counted.
                    var outstockSql = $@"SELECT COUNT(1) FROM T_SAL_OUTSTOCKENTRY TE 
JOIN T_SAL_OUTSTOCKENTRY_LK TLK ON TE.FENTRYID = TLK.FENTRYID
JOIN T_SAL_DELIVERYNOTICEENTRY T2 ON TLK.FSID = T2.FENTRYID 
JOIN T_SAL_DELIVERYNOTICE TH ON T2.FID = TH.FID 
WHERE TE.FID = {fId} AND TLK.FSTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY' AND TH.FCLOSESTATUS = 'B' AND TH.FISMANUALCLOSE = '1' 
	AND EXISTS (SELECT 1 FROM T_SAL_DELIVERYENTRY_CRE WHERE FENTRYID = T2.FENTRYID)";
                    // ExecuteScalar returns the default 0 when nothing comes back, so only a
                    // positive count aborts the operation.
                    int outstockLkNum = DBUtils.ExecuteScalar<int>(ctx, outstockSql, 0);
                    if (outstockLkNum > 0)
                    {
                        var msg = string.Format(ResManager.LoadKDString("单据【{0}】上游发货通知单已手工关闭，请先反关闭上游单据再操作本单，否则会影响信用更新", "004114000014941", SubSystemType.SCM), item.BillNo);
                        // The exception stops the current operation, so none of the later queries
                        // or credit updates run for this bill.
                        throw new KDException("", msg);
                    }

                    // 查找本次发货关联的订单是手工关闭的
                    outstockSql = $@"SELECT COUNT(1) FROM T_SAL_OUTSTOCKENTRY TE 
JOIN T_SAL_OUTSTOCKENTRY_LK TLK ON TE.FENTRYID = TLK.FENTRYID
JOIN T_SAL_ORDERENTRY T2 ON TLK.FSID = T2.FENTRYID 
JOIN T_SAL_ORDER TH ON T2.FID = TH.FID 
WHERE TE.FID = {fId} AND TLK.FSTABLENAME = 'T_SAL_ORDERENTRY' AND TH.FCLOSESTATUS = 'B' AND TH.FMANUALCLOSE = '1' 
	AND EXISTS (SELECT 1 FROM T_SAL_ORDERENTRY_CRE WHERE FENTRYID = T2.FENTRYID)";
                    // Same pattern for direct sales order links. The order header uses the flag
                    // column FMANUALCLOSE, while the delivery notice uses FISMANUALCLOSE.
                    outstockLkNum = DBUtils.ExecuteScalar<int>(ctx, outstockSql, 0);
                    if (outstockLkNum > 0)
                    {
                        var msg = string.Format(ResManager.LoadKDString("单据【{0}】上游销售订单已手工关闭，请先反关闭上游单据再操作本单，否则会影响信用更新", "004114000014942", SubSystemType.SCM), item.BillNo);
                        throw new KDException("", msg);
                    }

                    // Two-hop path: outbound entry to delivery notice entry to sales order entry.
                    // The NOT EXISTS keeps only notice entries without their own credit row. The
                    // EXISTS requires the order entry to carry a credit row in
                    // T_SAL_ORDERENTRY_CRE.
                    outstockSql = $@"SELECT COUNT(1) FROM T_SAL_OUTSTOCKENTRY TE 
JOIN T_SAL_OUTSTOCKENTRY_LK TLK ON TE.FENTRYID = TLK.FENTRYID
JOIN T_SAL_DELIVERYNOTICEENTRY T2 ON TLK.FSID = T2.FENTRYID 
JOIN T_SAL_DELIVERYNOTICEENTRY_LK T2LK ON T2.FENTRYID = T2LK.FENTRYID
JOIN T_SAL_ORDERENTRY T3 ON T2LK.FSID = T3.FENTRYID 
JOIN T_SAL_ORDER TH ON T3.FID = TH.FID  
WHERE TE.FID = {fId} AND TLK.FSTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY' AND TH.FCLOSESTATUS = 'B' AND TH.FMANUALCLOSE = '1' 
	AND T2LK.FSTABLENAME = 'T_SAL_ORDERENTRY'
	AND NOT EXISTS (SELECT 1 FROM T_SAL_DELIVERYENTRY_CRE WHERE FENTRYID = T2.FENTRYID)
	AND EXISTS (SELECT 1 FROM T_SAL_ORDERENTRY_CRE WHERE FENTRYID = T3.FENTRYID)";
                    outstockLkNum = DBUtils.ExecuteScalar<int>(ctx, outstockSql, 0);
                    if (outstockLkNum > 0)
                    {
                        var msg = string.Format(ResManager.LoadKDString("单据【{0}】上游销售订单已手工关闭，请先反关闭上游单据再操作本单，否则会影响信用更新", "004114000014942", SubSystemType.SCM), item.BillNo);
                        throw new KDException("", msg);
                    }
                    // Without this break the switch would not compile. The delivery notice checks
                    // below do not apply to outbound bills.
                    break;
                // A delivery notice checks only its one-hop link to a sales order, with the same
                // closed and manually-closed conditions and the order credit-row requirement.
                case "SAL_DELIVERYNOTICE":               // 发货通知单
                    var soSql = $@"SELECT COUNT(1) FROM T_SAL_DELIVERYNOTICEENTRY TE 
JOIN T_SAL_DELIVERYNOTICEENTRY_LK TLK ON TE.FENTRYID = TLK.FENTRYID
JOIN T_SAL_ORDERENTRY T2 ON TLK.FSID = T2.FENTRYID 
JOIN T_SAL_ORDER TH ON T2.FID = TH.FID 
WHERE TE.FID = {fId} AND TLK.FSTABLENAME = 'T_SAL_ORDERENTRY' AND TH.FCLOSESTATUS = 'B' AND TH.FMANUALCLOSE = '1' 
	AND EXISTS (SELECT 1 FROM T_SAL_ORDERENTRY_CRE WHERE FENTRYID = T2.FENTRYID)";
                    int soLkNum = DBUtils.ExecuteScalar<int>(ctx, soSql, 0);
                    if (soLkNum > 0)
                    {
                        var msg = string.Format(ResManager.LoadKDString("单据【{0}】上游销售订单已手工关闭，请先反关闭上游单据再操作本单，否则会影响信用更新", "004114000014942", SubSystemType.SCM), item.BillNo);
                        throw new KDException("", msg);
                    }
                    // Any other form id matches no case, so no query runs and the method returns
                    // without error.
                    break;
            }
        }

        /// <summary>
        /// 新的校验信用超额方法
        /// </summary>
        private void NewInitializeCreditExcessive(BillCreditInfo info)
        {
            // 首先计算总计或账款类型控制超额
            InitializeCreditExcessiveByObject(info);
            // 再计算物料或物料组超额
            if (creditSysParam.CtrlObjectCustMaterial || creditSysParam.CtrlObjectCustMaterialGroup)
            {
                //特批的金额在计算物料或物料组超期时也要带上，不然物料或物料组存在超额时特批无效
                InitializeCreditExcessiveByMaterial(info);
            }
        }
        /// <summary>
        /// 单据的物料、物料组相关校验信用超额
        /// </summary>
        private void InitializeCreditExcessiveByMaterial(BillCreditInfo billinfo)
        {
            // Only material and material-group lines are handled here. All other object types are
            // turned into excess arguments by InitializeCreditExcessiveByObject.
            foreach (BillCreditObjectAmount item in billinfo.LstObjectAmount)
            {
                if (item.FObjectType.EqualsIgnoreCase("BD_MATERIAL") || item.FObjectType.EqualsIgnoreCase("BD_MATERIALGROUP"))
                {
                    // The archive entry id ties this line to its control-scheme row. It is used
                    // below to pick the temporary credit rows for that scheme.
                    var entryid = item.FArchiveEntryId;
                    //筛选：客户+单据类型+金额类型+对象属性(物料/物料组)+物料/物料组
                    IEnumerable<DynamicObject> materialobj = checkRuleDycol.Where(p =>
                        Convert.ToString(p["fbillformid"]) == BillFormId && (Convert.ToString(p["fbilltypeid"]) == billinfo.BillTypeId || Convert.ToString(p["fbilltypeid"]) == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3")
                                && Convert.ToString(p["fctrlscope"]) == item.FCtrlScope
                                && Convert.ToInt64(p["forgid"]) == item.FOrgId
                                && Convert.ToInt64(p["fcustomerid"]) == item.FCustomerId
                                && Convert.ToString(p["fobjecttype"]) == item.FObjectType
                                && Convert.ToInt64(p["fobjectid"]) == item.FObjectId
                        );
                    // The candidate rules must match form id, bill type (the bill's own type or
                    // the fixed type id literal), scope, org, customer, object type and object id.
                    // Each matching rule yields its own ExcessiveArgs, so one line can add
                    // several.
                    foreach (DynamicObject p in materialobj)
                    {
                        //兼容单据关闭/取消关闭
                        if (!IsCheckPointRule(p))
                        {
                            // A rule whose check point does not fit the current operation adds
                            // nothing for this line.
                            continue;
                        }

                        // The signed amount depends on UpdateType. For example, with FUpdateAmount
                        // 1000: "0" gives 1000, "1" gives -1000, "2" gives minus
                        // FNotExecuteAmount, and "3" gives FCloseAmount unchanged. Any other value
                        // leaves 0.
                        decimal updateamount = 0;
                        if (ServerConfig.UpdateType == "0")//提交、审核
                        {
                            updateamount = item.FUpdateAmount;
                        }
                        else if (ServerConfig.UpdateType == "1")//反审核
                        {
                            updateamount = item.FUpdateAmount * -1;
                        }
                        else if (ServerConfig.UpdateType == "2")//订单变更单审核及反审核、以存在计划跟踪的正常下游单据未履行数量为基准/无计划跟踪的正常材料未履行数量为基准
                        {
                            updateamount = item.FNotExecuteAmount * -1;
                        }
                        else if (ServerConfig.UpdateType == "3")//关闭、取消关闭
                        {
                            updateamount = item.FCloseAmount;
                        }

                        // Keeps temporary rows valid on the bill date: effective no later than the
                        // end of that day and invalid no earlier than its start. For example, a
                        // row effective at 15:00 on the bill's own date still counts. The query is
                        // deferred until ToList below.
                        var tmprule = checkTmpRuleDycol.Where(tmpitem =>
                                                     Convert.ToInt64(tmpitem["FARCHIVEENTRYID"]) == entryid
                                                      && Convert.ToDateTime(tmpitem["FEFFECTIVEDATE"]) <= billinfo.Date.EndDateTimeOfDay()
                                                      && Convert.ToDateTime(tmpitem["FROWINVALIDDATE"]) >= billinfo.Date.BeginDateTimeOfDay());

                        var excessive = CreateExcessiveArgsByArchiveRow(billinfo, updateamount, p, tmprule.ToList());
                        // Every argument added here is collected with the total and account-type
                        // arguments built earlier by InitializeCreditExcessiveByObject.
                        billinfo.CreditExcessiveObj.AddCtrlScopeObject(excessive);
                    }
                }
            }
        }
        /// <summary>
        /// 发票除了收款类型的信用超额以订单币计算外
        /// 其他信用账款类型的信用超额都以结算币种计算
        /// </summary>
        private void InitializeCreditExcessiveByObject(BillCreditInfo billinfo)
        {
            // Material and material-group lines are skipped here and handled by
            // InitializeCreditExcessiveByMaterial.
            foreach (BillCreditObjectAmount item in billinfo.LstObjectAmount)
            {
                //其他购销单据时客户信用合并到总计超额中(外协传进来的是供应商)
                if (item.FObjectType.EqualsIgnoreCase("BD_MATERIAL") || item.FObjectType.EqualsIgnoreCase("BD_MATERIALGROUP")) continue;
                {
                    // These locals are captured by the customer-row lookup used for the rule with
                    // id 10147.
                    long orgId = item.FOrgId;
                    string ctrlScope = item.FCtrlScope;
                    long deptId = item.FDeptId;
                    long customerId = item.FCustomerId;
                    long salepersonid = item.FSalePersonId;
                    long salegroupid = item.FSaleGroupId;
                    var entryid = item.FArchiveEntryId;
                    // First takes all rule rows for this archive entry, then lets
                    // CheckRulesByInvalid narrow them against the bill.
                    IEnumerable<DynamicObject> openApprovalArchiveEntry = checkRuleDycol.Where(p => Convert.ToInt64(p["FARCHIVEENTRYID"]) == entryid);
                    IEnumerable<DynamicObject> dyObjArchiveEntries = CheckRulesByInvalid(openApprovalArchiveEntry.ToList(), billinfo);
                    // Each remaining rule row is turned into at most one ExcessiveArgs.
                    foreach (var rule in dyObjArchiveEntries)
                    {
                        decimal updateamount = 0;
                        // Unlike the material path, the amounts come from the bill's update object
                        // for this archive entry, not from the loop item.
                        var creditObjectUpdate = billinfo.GetCreditObjectUpdateObjByEntryId(entryid);
                        var tmprule = checkTmpRuleDycol.Where(tmpitem =>
                                                     Convert.ToInt64(tmpitem["FARCHIVEENTRYID"]) == entryid
                                                      && Convert.ToDateTime(tmpitem["FEFFECTIVEDATE"]) <= billinfo.Date.EndDateTimeOfDay()
                                                      && Convert.ToDateTime(tmpitem["FROWINVALIDDATE"]) >= billinfo.Date.BeginDateTimeOfDay()).ToList();
                        // A missing update object aborts with a business exception instead of
                        // building arguments with a zero amount.
                        if (creditObjectUpdate == null) throw new KDBusinessException("", ResManager.LoadKDString("找不到信用对象", "004001030001651", SubSystemType.SCM));
                        // Same sign mapping as the material path: "1" and "2" negate their source
                        // amounts, "3" uses the close amount as is, and any other value leaves 0.
                        if (ServerConfig.UpdateType == "0")//提交、审核
                        {
                            updateamount = creditObjectUpdate.FUpdateAmount;
                        }
                        else if (ServerConfig.UpdateType == "1")//反审核
                        {
                            updateamount = creditObjectUpdate.FUpdateAmount * -1;
                        }
                        else if (ServerConfig.UpdateType == "2")//订单变更单审核及反审核
                        {
                            updateamount = creditObjectUpdate.FNotExecuteAmount * -1;
                        }
                        else if (ServerConfig.UpdateType == "3")//关闭、取消关闭
                        {
                            updateamount = creditObjectUpdate.FCloseAmount;
                        }

                        // For this rule id, the rule's check settings may be replaced by those of
                        // a customer-object row. A row qualifies when it has the same form, bill
                        // type, scope, org, dept, customer, sale person and sale group, its object
                        // id equals the bill's CustId, and either fischeckdate is "0" or
                        // fischeckdate is "1" with the bill date between feffectivedate and
                        // feffectivedate plus fcheckperiod days.
                        if (Convert.ToInt64(rule["FCheckRuleId"]) == 10147) //基础信用变更 时单据价格日期在开通期间内则按变更后的规则检查
                        {
                            // When CustId is zero or less, this rule adds no argument at all, not
                            // even the unchanged rule.
                            if (billinfo.CustId > 0)
                            {
                                IEnumerable<DynamicObject> tmpArchiveEntries = checkRuleDycol.Where(p => ((p["fbillformid"]).ToString() == BillFormId
                                                                                                           && (Convert.ToString(p["fbilltypeid"]) == billinfo.BillTypeId || p["fbilltypeid"].ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && Convert.ToString(p["fctrlscope"]) == ctrlScope && Convert.ToInt64(p["forgid"]) == orgId
                                                                                                            && Convert.ToInt64(p["fdeptid"]) == deptId && Convert.ToInt64(p["FCustomerId"]) == customerId && Convert.ToInt64(p["FSalePersonId"]) == salepersonid && Convert.ToInt64(p["FSaleGroupId"]) == salegroupid
                                                                                                            && Convert.ToString(p["fobjecttype"]) == "BD_Customer" && Convert.ToInt64(p["fobjectid"]) == billinfo.CustId && (p["fischeckdate"]).ToString() == "0")
                                                                                                 || ((p["fbillformid"]).ToString() == BillFormId
                                                                                                 && (Convert.ToString(p["fbilltypeid"]) == billinfo.BillTypeId || p["fbilltypeid"].ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && Convert.ToString(p["fctrlscope"]) == ctrlScope
                                                                                             && Convert.ToInt64(p["forgid"]) == orgId && Convert.ToInt64(p["fdeptid"]) == deptId && Convert.ToInt64(p["FCustomerId"]) == customerId && Convert.ToInt64(p["FSalePersonId"]) == salepersonid && Convert.ToInt64(p["FSaleGroupId"]) == salegroupid
                                                                                                  && Convert.ToString(p["fobjecttype"]) == "BD_Customer" && Convert.ToInt64(p["fobjectid"]) == billinfo.CustId && (p["fischeckdate"]).ToString() == "1" && Convert.ToDateTime(p["feffectivedate"]) <= billinfo.Date.EndDateTimeOfDay()
                                                                                                  && Convert.ToDateTime(p["feffectivedate"]).AddDays(Convert.ToInt64(p["fcheckperiod"])) >= billinfo.Date.BeginDateTimeOfDay()));
                                // When several rows qualify, only the first one in collection
                                // order is used.
                                if (tmpArchiveEntries.Count() > 0)
                                {
                                    DynamicObject tmpArchiveEntryDycol = tmpArchiveEntries.FirstOrDefault();
                                    if (tmpArchiveEntryDycol != null)
                                    {
                                        // The overrides are written to the object returned by
                                        // OrmUtils.Clone instead of to rule. Only check flags,
                                        // check point, control level and judge term are taken from
                                        // the matched row; amounts, occupancy and dates stay as on
                                        // rule.
                                        DynamicObject archiveEntry = OrmUtils.Clone(rule, false, true) as DynamicObject;
                                        if (archiveEntry != null)
                                        {
                                            archiveEntry["fcheckpoint"] = tmpArchiveEntryDycol["fcheckpoint"];
                                            archiveEntry["fupdatecreditamount"] = tmpArchiveEntryDycol["fupdatecreditamount"];
                                            archiveEntry["fcheckcreditamount"] = tmpArchiveEntryDycol["fcheckcreditamount"];
                                            archiveEntry["fcheckcreditrate"] = tmpArchiveEntryDycol["fcheckcreditrate"];
                                            archiveEntry["fchecklimitamount"] = tmpArchiveEntryDycol["fchecklimitamount"];
                                            archiveEntry["fcheckoverdays"] = tmpArchiveEntryDycol["fcheckoverdays"];
                                            archiveEntry["fcheckoveramount"] = tmpArchiveEntryDycol["fcheckoveramount"];
                                            archiveEntry["fcheckoverrate"] = tmpArchiveEntryDycol["fcheckoverrate"];
                                            archiveEntry["FControlLevel"] = tmpArchiveEntryDycol["FControlLevel"];
                                            archiveEntry["fjudgeterm"] = tmpArchiveEntryDycol["fjudgeterm"];
                                            // The check point is tested on the copied fcheckpoint,
                                            // so the matched row decides whether this operation is
                                            // checked.
                                            if (IsCheckPointRule(archiveEntry))
                                            {
                                                var before = CreateExcessiveArgsByArchiveRow(billinfo, updateamount, archiveEntry, tmprule);
                                                billinfo.CreditExcessiveObj.AddCtrlScopeObject(before);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With no qualifying row, the original rule is used, and this
                                    // branch does not apply IsCheckPointRule.
                                    var before = CreateExcessiveArgsByArchiveRow(billinfo, updateamount, rule, tmprule);
                                    billinfo.CreditExcessiveObj.AddCtrlScopeObject(before);
                                }
                            }
                        }
                        else
                        {
                            // Every other rule is skipped when its check point does not fit the
                            // current operation.
                            if (!IsCheckPointRule(rule)) continue;

                            var excessive = CreateExcessiveArgsByArchiveRow(billinfo, updateamount, rule, tmprule);
                            billinfo.CreditExcessiveObj.AddCtrlScopeObject(excessive);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查信用管控节点
        /// </summary>
        private bool IsCheckPointRule(DynamicObject rule)
        {
            // 非Query方法调用，检查校验节点
            if (isCallByQuery || IsOrderChangeBillStart) return true;
            // A rule with fcheckpoint "1" is checked on Submit, and one with "2" on Audit. For
            // example, a rule with "2" returns false on Submit unless a later condition holds.
            if (FormOperationNumber.EqualsIgnoreCase("Submit")
                && Convert.ToString(rule["fcheckpoint"]).EqualsIgnoreCase("1"))
            {
                return true;
            }
            if (FormOperationNumber.EqualsIgnoreCase("Audit")
                && Convert.ToString(rule["fcheckpoint"]).EqualsIgnoreCase("2"))
            {
                return true;
            }
            // On UnAudit, the rule counts only when the system parameter RecUnAuditChkCredit is
            // set and ServerConfig.IsOppUpdate is true.
            if (creditSysParam.RecUnAuditChkCredit //【单据反审核不控制信用】参数关闭 
                && FormOperationNumber.EqualsIgnoreCase("UnAudit")
                && ServerConfig.IsOppUpdate)
            {
                return true;
            }
            // For close and un-close updates, the rule counts whatever the operation or check
            // point.
            if (ServerConfig.UpdateType == "3")     // 关闭、取消关闭两种都允许提示
            {
                return true;
            }
            // A false result makes the callers skip the rule, and in
            // CreateExcessiveArgsByArchiveRow it sets IsCheckPoint to false.
            return false;
        }

        /// <summary>
        /// Builds one ExcessiveArgs from a rule row. It combines the rule's own limits with the
        /// sums of the temporary rows, the occupied and receivable amounts, an exchange rate and
        /// any special-approval amounts.
        /// </summary>
        private ExcessiveArgs CreateExcessiveArgsByArchiveRow(BillCreditInfo billinfo, decimal totalAmount, DynamicObject rule, List<DynamicObject> lstTmpRule)
        {
            long settleCurrId = billinfo.SettleCurrId;
            DateTime date = billinfo.Date; // 采用单据日期来判断信用管控方案是否生效，此方式与k3 3.1保持一致
            ExcessiveArgs excessive = new ExcessiveArgs();
            // noTmpRules is true for both a null list and an empty list. In that case no temporary
            // sum is added to any limit below.
            var noTmpRules = lstTmpRule == null || lstTmpRule.Count <= 0;
            if (!noTmpRules)
            {
                // All valid temporary rows are summed. For example, two rows with fcreditamount
                // 500 and 300 give TmpCreditAmount 800.
                foreach (var item in lstTmpRule)
                {
                    excessive.TmpCreditAmount += Convert.ToDecimal(item["fcreditamount"]);
                    excessive.TmpLimitAmount += Convert.ToDecimal(item["flimitamount"]);
                    excessive.TmpOverAmount += Convert.ToDecimal(item["foveramount"]);
                    excessive.TmpOverDays += Convert.ToDecimal(item["foverdays"]);
                }
            }

            // Stays false unless the scheme is outside its period and FIsCheckDate is 1. When
            // true, the rule's own amount fields are replaced by 0 and only the temporary sums
            // remain.
            bool IsTmplUsed = false; // 信用管控方案是否已失效使用供应商临时信用额度
            long archiveEntryId = Convert.ToInt64(rule["FARCHIVEENTRYID"]); // 信用管控方案表头id
            // IsCtrlCreditBySrcBill is true only when the bill has a source bill for this archive
            // entry and CtrlCreditLevelTip is "0" or blank. In every other case it is false.
            if (billinfo.IsArchiveHaveSourceBill(archiveEntryId))
            {
                if (creditSysParam.CtrlCreditLevelTip.Equals("0")
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(creditSysParam.CtrlCreditLevelTip))
                {
                    excessive.IsCtrlCreditBySrcBill = true;
                }
                else
                {
                    excessive.IsCtrlCreditBySrcBill = false;
                }
            }
            else
            {
                excessive.IsCtrlCreditBySrcBill = false;
            }
            excessive.IsStartCreditAmoutCtrl = creditSysParam.StartCreditAmountCtrl;
            excessive.IsQuery = IsCallByQuery;
            // Computed again here because callers in the 10147 branch without a qualifying row
            // pass rules that were never tested.
            excessive.IsCheckPoint = IsCheckPointRule(rule);

            // 此处信用不更新，信用额度和物料、物料组等控制生效方式没关系（已更新的时也可以ok），客户信用、客户物料物料组也可以ok
            if (Convert.ToString(rule["fcheckcreditamount"]) == "0" && Convert.ToString(rule["fupdatecreditamount"]) == "0") // 信用额度非启用，信用不更新
            {
                // When the rule neither checks nor updates the credit amount, the bill's amount is
                // dropped, so BillAmount becomes 0.
                totalAmount = 0;
            }

            // orgId and currencyId come from the rule. They select the exchange rates below.
            long orgId = Convert.ToInt64(rule["FOrgId"]);
            long currencyId = Convert.ToInt64(rule["FCurrencyId"]);
            excessive.EffectiveDate = Convert.ToDateTime(rule["FEffectiveDate"]);
            excessive.CheckPeriod = Convert.ToInt32(rule["FCheckPeriod"]);
            excessive.UpdateDate = Convert.ToDateTime(rule["FUpdateDate"]);
            DateTime beginDate = excessive.EffectiveDate;
            // The period covers EffectiveDate through EffectiveDate plus CheckPeriod days. For
            // example, effective on the 1st with a period of 30 ends on the 31st, so a bill dated
            // the 31st is inside and one dated the 32nd is outside. The comparison uses full
            // date-times.
            DateTime endDate = beginDate.AddDays(excessive.CheckPeriod);
            // CompareTo returns -1 when the end lies before the bill date, and 1 when the
            // effective date lies after it.
            if (endDate.CompareTo(date) == -1 // 信用管控方案失效（方案生效时间段内，包含边界）
                  || excessive.EffectiveDate.CompareTo(date) == 1 // 单据日期不应早于方案生效日期
                )
            { // 失效
                // An out-of-period scheme switches to the temporary amounts only when the rule is
                // date-checked. Otherwise the rule's own amounts still count.
                if (Convert.ToInt32(rule["FIsCheckDate"]) == 1)
                {
                    IsTmplUsed = true;
                }
                else
                {
                    IsTmplUsed = false;
                }
            }

            // Identity and dimension fields are copied from the rule so that the excess object can
            // group arguments by control scope.
            excessive.ArchiveEntryId = archiveEntryId; // 信用管控方案表头id
            excessive.CheckRuleId = Convert.ToInt64(rule["FCHECKRULEID"]); // 策略方案id
            excessive.CtrlScope = Convert.ToString(rule["FCtrlScope"]); // 控制范围
            excessive.OrgId = Convert.ToInt64(rule["FOrgId"]); // 控制组织
            excessive.CustomerId = Convert.ToInt64(rule["FCustomerId"]); // 客户
            excessive.DeptId = Convert.ToInt64(rule["FDeptId"]); // 控制部门
            excessive.SalerId = Convert.ToInt64(rule["FSalerId"]); // 控制业务员
            excessive.SaleGroupId = Convert.ToInt64(rule["FSaleGroupId"]);//控制销售组ID
            excessive.SalePersonId = Convert.ToInt64(rule["FSalePersonId"]);//控制销售员ID

            // ObjectTypeIntensity comes from the system parameter, while ObjectCtrlIntensity below
            // comes from the rule's fjudgeterm.
            excessive.ObjectTypeIntensity = creditSysParam.ObjectCtlIntensity; // 对象控制强度
            excessive.ObjectType = Convert.ToString(rule["FObjectType"]);      // 控制对象
            excessive.ObjectId = Convert.ToInt64(rule["FObjectId"]);           // 控制对象ID  20160114 根据单据客户表体物料id对象
            excessive.CheckCreditAmount = Convert.ToString(rule["fcheckcreditamount"]) == "1"; // 检查信用额度
            // For example, a rule amount of 10000 with temporary rows summing to 2000 gives 12000.
            // With IsTmplUsed it gives 2000, and with no temporary rows it gives 10000.
            excessive.CreditAmount = (IsTmplUsed ? 0 : (Convert.ToDecimal(rule["fcreditamount"]))) + (noTmpRules ? 0 : excessive.TmpCreditAmount); // 信用额度
            excessive.CheckCreditRate = Convert.ToString(rule["fcheckcreditrate"]) == "1"; // 检查信用额度预警
            // Rates are taken from the rule as is and are not affected by the temporary rows or
            // IsTmplUsed.
            excessive.CreditRate = Convert.ToDecimal(rule["fcreditrate"]); // 信用额度预警

            excessive.CheckLimitAmount = Convert.ToString(rule["fchecklimitamount"]) == "1"; // 检查临时信用额度
            excessive.LimitAmount = (IsTmplUsed ? 0 : Convert.ToDecimal(rule["flimitamount"])) + (noTmpRules ? 0 : excessive.TmpLimitAmount); // 临时信用额度

            excessive.CheckOverDays = Convert.ToString(rule["fcheckoverdays"]) == "1"; // 检查逾期天数
            // Overdue days are added up the same way as the amounts, so two temporary rows of 5
            // days each add 10 days.
            excessive.OverDays = (IsTmplUsed ? 0 : Convert.ToDecimal(rule["foverdays"])) + (noTmpRules ? 0 : excessive.TmpOverDays);       // 逾期天数

            excessive.CheckOverAmount = Convert.ToString(rule["fcheckoveramount"]) == "1";  // 检查逾期金额
            excessive.OverAmount = (IsTmplUsed ? 0 : Convert.ToDecimal(rule["foveramount"])) + (noTmpRules ? 0 : excessive.TmpOverAmount); // 逾期金额

            excessive.CheckOverARRate = Convert.ToString(rule["fcheckoverrate"]) == "1";   // 检查应收信用预警
            // The receivable warning rate is taken from the rule unchanged.
            excessive.OverARRate = Convert.ToDecimal(rule["foverarrate"]); // 应收信用预警

            excessive.CreditStatus = Convert.ToString(rule["FCreditStatus"]);              // 暂停/恢复
            excessive.ControlLevel = Convert.ToString(rule["FControlLevel"]);              // 控制提示级别

            excessive.ObjectCtrlIntensity = Convert.ToString(rule["fjudgeterm"]);          // 信用控制强度（判定条件）
            excessive.OccupyCredit = Convert.ToDecimal(rule["FOCCUPYCREDIT"]);             // 已占用信用额度
            excessive.OccupyOverDays = Convert.ToDecimal(rule["foccupyoverdays"]);         // 已占用逾期天数

            // The occupied overdue amount is foccupyovercredit minus frbamount, with frfamount
            // added back unless ArWithoutNeg is set. For example, 5000, 800 and 200 give 4200 with
            // ArWithoutNeg and 4400 without. A value of zero or below gives 0.
            if (Convert.ToDecimal(rule["foccupyovercredit"]) > 0)
            {
                if (creditSysParam.ArWithoutNeg)
                {
                    excessive.AROverCredit = Convert.ToDecimal(rule["foccupyovercredit"]) - Convert.ToDecimal(rule["frbamount"]);      // 已占用逾期金额
                }
                else
                {
                    excessive.AROverCredit = Convert.ToDecimal(rule["foccupyovercredit"]) - Convert.ToDecimal(rule["frbamount"]) + Convert.ToDecimal(rule["frfamount"]);      // 已占用逾期金额
                }
            }
            else
            {
                excessive.AROverCredit = 0;
            }

            // The receivable total follows the same formula using faramount, but only when
            // faramount exceeds 1. Otherwise it is 0.
            if (Convert.ToDecimal(rule["faramount"]) > 1)
            {
                if (creditSysParam.ArWithoutNeg)
                {
                    excessive.TotalArCredit = Convert.ToDecimal(rule["faramount"]) - Convert.ToDecimal(rule["frbamount"]);       // 已占用应收额度
                }
                else
                {
                    excessive.TotalArCredit = Convert.ToDecimal(rule["faramount"]) - Convert.ToDecimal(rule["frbamount"]) + Convert.ToDecimal(rule["frfamount"]);       // 已占用应收额度
                }
            }
            else
            {
                excessive.TotalArCredit = 0;
            }

            // This is the signed amount chosen by the caller, or 0 when the rule neither checks
            // nor updates credit.
            excessive.BillAmount = totalAmount;                                            // 单据占用额度
            excessive.CurrencyId = currencyId;                                              // 信用管控方案币种
            // The rate is looked up for the rule's org between the scheme currency and the bill's
            // settlement currency.
            excessive.ExchangeRate = GetCreditExchangeRate(this.Context, orgId, currencyId, settleCurrId);    // 汇率

            excessive.UpdateCredit = Convert.ToString(rule["fupdatecreditamount"]) == "1";     // 更新信用

            // Special-approval amounts are class-level values in permissonCurrencyId, converted
            // with the rate between that currency and the scheme currency. For example, 1000 at a
            // rate of 0.5 gives 500. Values of zero or below leave the default.
            if (permissonOverAmount > 0)
            { // 特批的金额，特批币种是管理员设置当前组织的本位币
                excessive.SpecialAmount = permissonOverAmount * GetCreditExchangeRate(this.Context, orgId, currencyId, permissonCurrencyId);
            }
            if (permissonOverDueAmount > 0)
            {
                excessive.SpecialOverAmount = permissonOverDueAmount * GetCreditExchangeRate(this.Context, orgId, currencyId, permissonCurrencyId);
            }
            // Approved overdue days are copied as they are, with no currency rate applied.
            if (permissonOverDays > 0)
            { // 天数不需要换成组织本位币
                excessive.SpecialOverDays = permissonOverDays;
            }

            // The caller adds the result to billinfo.CreditExcessiveObj, and nothing here stores
            // it elsewhere.
            return excessive;
        }
    }
}
