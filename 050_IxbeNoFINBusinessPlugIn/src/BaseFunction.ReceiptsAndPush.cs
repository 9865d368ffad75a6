/*
 * Opens bank trade details or electronic receipts linked to the bills or vouchers a user is
 * viewing, and pushes source bills into target bills through a conversion rule. Both viewers check
 * a view permission first, then take ids from the list's selected rows or from the open bill. They
 * query the linked numbers or ids, build a list filter from them, and open the target list in a
 * new main tab with its filter panel hidden. The push overloads look up the rule by id, run the
 * conversion, and can show the pushed bills through PushHelper.
 */
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Operation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 基础插件
    /// </summary>
    public static partial class BaseFunction
    {
        /// <summary>
        /// 查看交易明细
        /// 银行交易明细    WB_RecBankTradeDetail
        /// </summary>
        public static void ShowTradeDetailBill(IDynamicFormView view)
        {
            // The permission is checked against the trade detail form before any ids are read, so
            // a user without it gets a warning and nothing is queried.
            if (!AccessServiceHelper.PermissionAuthExView(view.Context, "WB", "WB_RecBankTradeDetail", 0L))
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("没有查看交易明细的权限！", "003192000027449", SubSystemType.FIN));
                return;
            }
            List<long> billIds = new List<long>();
            // A list view takes the primary keys of every selected row, and an empty selection
            // stops with an error. Any other view uses the Id of the bill that is open in it.
            if (view is IListView)
            {
                ListSelectedRowCollection selectedRows = ((IListView)view).SelectedRowsInfo;
                if (selectedRows != null && selectedRows.Count() > 0)
                {
                    foreach (ListSelectedRow row in selectedRows)
                    {
                        billIds.Add(Convert.ToInt64(row.PrimaryKeyValue));
                    }
                }
                if (billIds.Count == 0)
                {
                    view.ShowErrMessage(ResManager.LoadKDString("请选择至少一条数据！", "003192000027450", SubSystemType.FIN));
                    return;
                }
            }
            else
            {
                billIds.Add(Convert.ToInt64(view.Model.DataObject["Id"]));
            }

            // Maps the source form to the field that holds its settlement number: the receipt and
            // refund forms use FWBSETTLENO, WB_ReceiptBill uses FRECEIPTNO, and any other form
            // uses FCHECKCODE. Of the branches below, only the last one reads this value.
            string formId = view.BillBusinessInfo.GetForm().Id;
            string kdRetFlagKey;
            switch (formId)
            {
                case "AR_RECEIVEBILL":
                case "AP_REFUNDBILL":
                case "SC_RECEIVESETTLEBILL":
                    kdRetFlagKey = "FWBSETTLENO";
                    break;
                case "WB_ReceiptBill":
                    kdRetFlagKey = "FRECEIPTNO";
                    break;
                default:
                    kdRetFlagKey = "FCHECKCODE";
                    break;
            }

            // Each call gets a new PageId, so it opens a fresh tab. Org isolation is turned off,
            // so organisation scoping comes only from the filter set below.
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.FormId = "WB_RecBankTradeDetail";
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            listShowParameter.CustomComplexParams.Add("IsShowFilter", false);//隐藏过滤面板

            // The query runs against the source form, not the trade detail form, to fetch the
            // numbers that the trade details are matched on.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            queryParam.FormId = formId;
            // AP_PAYBILL reads both check codes and picks one per bill. For example, a bill with
            // FMoreReceive true and FCHECKCODE_M "A1" contributes "A1", while a bill with
            // FMoreReceive false and a blank FCHECKCODE contributes nothing.
            if (formId == "AP_PAYBILL")
            {
                queryParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FMoreReceive", "FCHECKCODE", "FCHECKCODE_M" });
                queryParam.FilterClauseWihtKey = string.Format(" FID IN ({0}) ", string.Join<long>(",", billIds));
                DynamicObjectCollection bills = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParam);
                List<string> checkCodes = new List<string>();
                foreach (DynamicObject bill in bills)
                {
                    // FMoreReceive decides which of the two check codes is used, and a bill counts
                    // only when that chosen code is filled in.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(bill[Convert.ToBoolean(bill["FMoreReceive"]) ? "FCHECKCODE_M" : "FCHECKCODE"])))
                    {
                        if (Convert.ToBoolean(bill["FMoreReceive"]))
                        {
                            checkCodes.Add(Convert.ToString(bill["FCHECKCODE_M"]));
                        }
                        else
                        {
                            checkCodes.Add(Convert.ToString(bill["FCHECKCODE"]));
                        }
                    }
                }
                // Codes are matched against both FSETTLENO and FKDRETFLAG. Duplicates are dropped
                // and single quotes are doubled so each code stays one SQL literal. For example,
                // A1, A1 and B2 give FSETTLENO IN ('A1','B2') OR FKDRETFLAG IN ('A1','B2').
                if (checkCodes != null && checkCodes.Count > 0)
                {
                    listShowParameter.ListFilterParameter.Filter = string.Format(" FSETTLENO  IN ('{0}') OR FKDRETFLAG  IN ('{0}') ",
                        string.Join("','", checkCodes.Distinct().Select(code => code.Replace("'", "''")).ToList()));
                }
                else
                {
                    // 1=2 is never true, so the list opens empty instead of unfiltered when no
                    // bill has a usable code.
                    listShowParameter.ListFilterParameter.Filter = "1=2";
                }
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "WB_ReceiptBill"))
            {
                // For receipt bills, the detail and receipt numbers are handed to
                // CommonServiceHelper.ShowTradeDetailBill, which receives listShowParameter by ref
                // to set up the list. If no receipt rows are found, an error is shown and no list
                // opens.
                queryParam.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FDETAILNO", "FRECEIPTNO" });
                queryParam.FilterClauseWihtKey = string.Format(" FID IN ({0}) ", string.Join<long>(",", billIds));
                DynamicObjectCollection receipts = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParam);
                if (receipts == null || !receipts.Any())
                {
                    view.ShowErrMessage(ResManager.LoadKDString("数据不存在！", "003192000027451", SubSystemType.FIN));
                    return;
                }
                CommonServiceHelper.ShowTradeDetailBill(view.Context, receipts, ref listShowParameter);
            }
            else
            {
                // For every other form, only the mapped field is read, and bills where it is blank
                // or whitespace are dropped before the filter is built.
                queryParam.SelectItems = SelectorItemInfo.CreateItems(kdRetFlagKey);
                queryParam.FilterClauseWihtKey = string.Format(" FID  IN ( {0} )", string.Join<long>(",", billIds.ToArray()));
                DynamicObjectCollection bills = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParam);
                List<string> settleNos = bills
                    .Where(d => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(d[kdRetFlagKey])))
                    .Select(d => Convert.ToString(d[kdRetFlagKey]))
                    .ToList();
                if (settleNos != null && settleNos.Count > 0)
                {
                    string settleNoList = string.Join("','", settleNos.Distinct().Select(no => no.Replace("'", "''")).ToList());
                    // Only forms keyed on FCHECKCODE also match FKDRETFLAG. For example, a receipt
                    // bill with FWBSETTLENO "S1" yields only FSETTLENO IN ('S1').
                    listShowParameter.ListFilterParameter.Filter = StringUtils.EqualsIgnoreCase(kdRetFlagKey, "FCHECKCODE")
                        ? string.Format("  FSETTLENO  IN ('{0}') OR  FKDRETFLAG IN ('{0}') ", settleNoList)
                        : string.Format("  FSETTLENO  IN ('{0}')  ", settleNoList);
                }
                else
                {
                    listShowParameter.ListFilterParameter.Filter = "1=2";
                }
            }
            // Every branch that does not return early reaches this line, including the branches
            // whose filter is 1=2.
            view.ShowForm(listShowParameter);
        }

        /// <summary>
        /// 从凭证查看电子回单
        /// </summary>
        public static void ShowReceiptFromVoucher(Context ctx, IDynamicFormView view)
        {
            // The permission check uses view.Context, while the later lookups use the ctx passed
            // in.
            if (!AccessServiceHelper.PermissionAuthExView(view.Context, "WB", "WB_ReceiptBill", 0L))
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("没有查看电子回单的权限！", "003192000021420", SubSystemType.FIN));
                return;
            }
            // Ids are collected the same way as for trade details, but here they are voucher ids.
            List<long> voucherIds = new List<long>();
            if (view is IListView)
            {
                ListSelectedRowCollection selectedRows = ((IListView)view).SelectedRowsInfo;
                if (selectedRows != null && selectedRows.Count() > 0)
                {
                    foreach (ListSelectedRow row in selectedRows)
                    {
                        voucherIds.Add(Convert.ToInt64(row.PrimaryKeyValue));
                    }
                }
                if (voucherIds.Count == 0)
                {
                    view.ShowErrMessage(ResManager.LoadKDString("请选择至少一条数据！", "003192000027450", SubSystemType.FIN));
                    return;
                }
            }
            else
            {
                voucherIds.Add(Convert.ToInt64(view.Model.DataObject["Id"]));
            }
            // Chain: voucher ids lead to business voucher link rows, those lead to receipt ids,
            // and the receipt ids open the receipt list. When no link rows exist, the empty list
            // is still passed on.
            List<Tuple<long, long, string>> voucherWithBill = GetDiffBizBill(ctx, view, voucherIds);
            ShowReceiptBill(ctx, view, voucherWithBill);
        }

        /// <summary>
        /// Loads GL_VOUCHER headers for the given ids, limited to FSystemID '8' or 'SC'. For each
        /// source bill key, it builds a list of distinct book periods. For example, two vouchers
        /// with the same key, the same account book, and the same year and period produce a single
        /// entry.
        /// </summary>
        private static Dictionary<string, List<DynamicObject>> GetBizVouchers(Context ctx, IDynamicFormView view, List<long> voucherIds)
        {
            List<SelectorItemInfo> selectItems = SelectorItemInfo.CreateItems(" FAccountBookID,FYEAR,FPERIOD,FSystemID,FSourceBillKey ");
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format(" FVOUCHERID IN ({0}) AND FSystemID IN ('8','SC')",
                string.Join<long>(",", voucherIds)));
            DynamicObject[] vouchers = BusinessDataServiceHelper.Load(ctx, "GL_VOUCHER", selectItems, filter);
            Dictionary<string, List<DynamicObject>> bizVouchers = new Dictionary<string, List<DynamicObject>>();
            if (!ListUtils.IsEmpty(vouchers))
            {
                foreach (DynamicObject voucher in vouchers)
                {
                    DynamicObject accountBook = voucher["AccountBookID"] as DynamicObject;
                    // Vouchers without an account book are skipped, because the period object is
                    // built from the book's fields.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(accountBook))
                    {
                        continue;
                    }
                    // The period object is a new instance of the account book's type. It carries
                    // the book's system, org and policy ids, and its CURRENTYEAR and CURRENTPERIOD
                    // are taken from the voucher instead of from the book.
                    DynamicObject bookPeriod = accountBook.DynamicObjectType.CreateInstance() as DynamicObject;
                    if (bookPeriod == null)
                    {
                        continue;
                    }
                    bookPeriod["AcctSystemID_Id"] = accountBook["AcctSystemID_Id"];
                    bookPeriod["AccountOrgID_Id"] = accountBook["AccountOrgID_Id"];
                    bookPeriod["AcctPolicyID_Id"] = accountBook["AcctPolicyID_Id"];
                    bookPeriod["CURRENTYEAR"] = voucher["YEAR"];
                    bookPeriod["CURRENTPERIOD"] = voucher["PERIOD"];

                    // object.Equals compares boxed ids and numbers by value, so two separate
                    // instances with equal fields count as the same period.
                    Predicate<DynamicObject> samePeriod = it =>
                        object.Equals(it["AcctSystemID_Id"], bookPeriod["AcctSystemID_Id"])
                        && object.Equals(it["AccountOrgID_Id"], bookPeriod["AccountOrgID_Id"])
                        && object.Equals(it["AcctPolicyID_Id"], bookPeriod["AcctPolicyID_Id"])
                        && object.Equals(it["CURRENTYEAR"], bookPeriod["CURRENTYEAR"])
                        && object.Equals(it["CURRENTPERIOD"], bookPeriod["CURRENTPERIOD"]);

                    // Convert.ToString turns a null key into an empty string, so vouchers without
                    // a source bill key are grouped together under "".
                    string sourceBillKey = Convert.ToString(voucher["FSourceBillKey_Id"]);
                    List<DynamicObject> bookPeriods;
                    if (!bizVouchers.TryGetValue(sourceBillKey, out bookPeriods))
                    {
                        bookPeriods = new List<DynamicObject>();
                        bizVouchers.Add(sourceBillKey, bookPeriods);
                    }
                    // The period is added only if its five fields differ from every entry already
                    // stored under this key, which keeps each list free of duplicates.
                    if (!bookPeriods.Exists(samePeriod))
                    {
                        bookPeriods.Add(bookPeriod);
                    }
                }
            }
            return bizVouchers;
        }

        /// <summary>
        /// Reads the BAS_BusinessVoucher rows whose FGLVoucherID is among the given ids. Each row
        /// becomes a tuple of the row's own Id, the source bill id and the source bill form key.
        /// When no rows are found, a notice is shown and an empty list is returned.
        /// </summary>
        private static List<Tuple<long, long, string>> GetDiffBizBill(Context ctx, IDynamicFormView view, List<long> lstVchID)
        {
            FormMetadata metadata = MetaDataServiceHelper.Load(ctx, "BAS_BusinessVoucher", false) as FormMetadata;
            List<SelectorItemInfo> items = SelectorItemInfo.CreateItems("FSourceBillKey,FSourceBillID");
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FGLVoucherID in ({0}) ", string.Join<long>(",", lstVchID)));
            DynamicObject[] dataEntitys = BusinessDataServiceHelper.Load(ctx, metadata.BusinessInfo, items, filter);
            List<Tuple<long, long, string>> voucherWithBill = new List<Tuple<long, long, string>>();
            if (dataEntitys == null || dataEntitys.Length == 0)
            {
                view.ShowMessage(ResManager.LoadKDString("没有查找到对应的业务单据记录！", "003198000010301", SubSystemType.FIN), MessageBoxType.Notice);
                return voucherWithBill;
            }
            foreach (DynamicObject item in dataEntitys)
            {
                // Item1 holds the link row's Id, not the GL voucher id, so consumers of the tuple
                // must not read it as a voucher id.
                long id = Convert.ToInt64(item["Id"]);
                long sourceBillId = Convert.ToInt64(item["FSourceBillID"]);
                string sourceBillKey = Convert.ToString(item["FSourceBillKey_Id"]);
                voucherWithBill.Add(new Tuple<long, long, string>(id, sourceBillId, sourceBillKey));
            }
            return voucherWithBill;
        }

        private static void ShowReceiptBill(Context ctx, IDynamicFormView view, List<Tuple<long, long, string>> voucherWithBill)
        {
            // The receipt ids come from the service helper. When none are found, a notice is shown
            // and no list opens.
            List<long> receiptIds = ReceiptBillCommonServiceHelper.GetRecieptIds(ctx, voucherWithBill);
            if (!receiptIds.Any())
            {
                view.ShowMessage(ResManager.LoadKDString("没有关联的电子回单！", "003192000027452", SubSystemType.FIN), MessageBoxType.Notice);
                return;
            }
            // The org ids for which the user may view receipts limit the list together with the
            // receipt ids, so a linked receipt of another paying org is filtered out.
            List<long> orgIds = CommonServiceHelper.GetPermissionOrgIdList(ctx, "WB_ReceiptBill", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (orgIds.Count == 0)
            {
                // A placeholder 0 keeps the IN list from being empty, since FPAYORGID IN () would
                // not be valid SQL.
                orgIds.Add(0L);
            }
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.FormId = "WB_ReceiptBill";
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            listShowParameter.CustomComplexParams.Add("IsShowFilter", false);//隐藏过滤面板
            listShowParameter.ListFilterParameter.Filter = string.Format(" FPAYORGID IN ({0}) AND FID  IN ({1})  ",
                string.Join<long>(",", orgIds), string.Join<long>(",", receiptIds));
            view.ShowForm(listShowParameter);
        }

        /// <summary>
        /// 下推
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="view">目标视图</param>
        /// <param name="billPrimaryKeyList">源单主键</param>
        /// <param name="sourceFormID">源单FORMID</param>
        /// <param name="targetFormID">目标单FormId</param>
        /// <param name="convertRuleId">转换规则ID</param>
        /// <param name="TargetBillTypeId">目标单据类型ID</param>
        /// <param name="orgId">目标组织ID</param>
        /// <param name="validPermission">是否校验权限</param>
        /// <param name="showResult">是否显示下推结果</param>
        public static ConvertOperationResult PushBill(Context ctx, IDynamicFormView view,
            string[] billPrimaryKeyList, string sourceFormID,
            string targetFormID, string convertRuleId, string TargetBillTypeId,
            long orgId = 0, bool validPermission = true, bool showResult = true)
        {
            // 下推的时候判断是否上游、目标是否具有转换规则
            ConvertOperationResult operationResult = new ConvertOperationResult();

            // Lists every rule between the two forms and takes the first one whose Id equals
            // convertRuleId. A rule id that belongs to another form pair is not found here.
            var rules = ConvertServiceHelper.GetConvertRules(ctx, sourceFormID, targetFormID);
            var rule = rules.FirstOrDefault(t => t.Id == convertRuleId);
            // 构造目标单列表选中数据
            IList<ListSelectedRow> listRows = new List<ListSelectedRow>();
            // 先使用BillPrimaryKeyList
            billPrimaryKeyList.ToList().ForEach(a => listRows.Add(new ListSelectedRow(a, "", 0, sourceFormID)));
            PushArgs pushArgs = new PushArgs(rule, listRows.ToArray());
            pushArgs.TargetBillTypeId = TargetBillTypeId;
            // TargetOrgId is set only for a positive orgId. With 0 or less, PushArgs keeps
            // whatever target org it has by default.
            if (orgId > 0)
            {
                // 设置了的话，跨组织下推
                pushArgs.TargetOrgId = orgId;
            }
            // This overload passes validPermission straight to Push, and no operate options are
            // set.
            operationResult = ConvertServiceHelper.Push(ctx, pushArgs, validPermission);
            if (showResult)
            {
                // With showResult false, no window opens and the caller receives only the result,
                // so any display of the pushed bills is up to the caller.
                var targetObjects = operationResult.TargetDataEntities.Select(o => o.DataEntity).ToArray();
                PushHelper.ShowResult(view, targetObjects, targetFormID, operationResult);
            }
            return operationResult;
        }

        /// <summary>
        /// Pushes rows that are already selected, which can include entry rows, instead of building
        /// rows from bill keys. It sends an empty CustomParams dictionary and operate options to
        /// Push in place of the permission flag.
        /// </summary>
        public static ConvertOperationResult PushBill(Context ctx, IDynamicFormView view,
            ListSelectedRowCollection selectedRows, string sourceFormID,
            string targetFormID, string convertRuleId, string TargetBillTypeId,
            long orgId = 0, bool validPermission = true, bool showResult = true)
        {
            // 下推的时候判断是否上游、目标是否具有转换规则
            ConvertOperationResult operationResult = new ConvertOperationResult();

            var rules = ConvertServiceHelper.GetConvertRules(ctx, sourceFormID, targetFormID);
            var rule = rules.FirstOrDefault(t => t.Id == convertRuleId);
            // 构造转换的时候的自定义参数
            Dictionary<String, Object> customParams = new Dictionary<String, Object>() { };
            // Unlike the other overload, TargetOrgId is always assigned here, even when orgId is
            // 0.
            PushArgs pushArgs = new PushArgs(rule, selectedRows.ToArray())
            {
                TargetOrgId = orgId,
                TargetBillTypeId = TargetBillTypeId,
                CustomParams = customParams
            };
            // The options carry SelectByBillId, taken from IsSelectByBillId for this view and
            // source form, and ConvertType "SpecPush" to the conversion service.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("SelectByBillId", IsSelectByBillId(view, sourceFormID));
            option.SetVariableValue("ConvertType", "SpecPush");
            operationResult = ConvertServiceHelper.Push(ctx, pushArgs, option);
            if (showResult)
            {
                // The data entity of each target result is passed to PushHelper.ShowResult
                // together with the whole operation result.
                var targetObjects = operationResult.TargetDataEntities.Select(o => o.DataEntity).ToArray();
                PushHelper.ShowResult(view, targetObjects, targetFormID, operationResult);
            }
            return operationResult;
        }
    }
}
