/*
 * Lists production order schedule rows and turns the ticked rows into issue notices, with the rows
 * filtered by organization, workshops, lines, materials, order numbers and a deadline. OnLoad
 * copies the caller's custom parameters into the header and fills the grid at once. The refresh
 * button rebuilds the filter from the header and refills the grid. Every fill goes through
 * FillScheduleDatas, which asks MulScheduleIssueServiceHelper for rows and replaces the FEntity
 * grid contents. The issue button runs the service as a background task, shows the generated
 * bills, and refills the grid when that bill form returns.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产排产发料表单插件
    /// </summary>
    [Description("生产排产发料")]
    public class MulScheduleIssue : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Order numbers passed in when the form opens. Like the other list fields, OnLoad
        /// overwrites it with an `as` cast, so the empty initial list only lasts until then.
        /// </summary>
        private List<string> moBillNos = new List<string>();

        /// <summary>
        /// 车间
        /// </summary>
        private List<long> workShopIds = new List<long>();

        /// <summary>
        /// 生产线
        /// </summary>
        private List<long> prdLines = new List<long>();

        /// <summary>
        /// 物料
        /// </summary>
        private List<long> materialIds = new List<long>();

        /// <summary>
        /// 排产ID
        /// </summary>
        private List<long> moEntryIds = new List<long>();

        /// <summary>
        /// Production organization taken from the PRDORGID opening parameter.
        /// </summary>
        private long prdOrgId { get; set; }

        /// <summary>
        /// Only the entry IDs and the deadline go into the first query. Org, workshops, lines,
        /// materials and order numbers are only shown in the header here; they take effect on the
        /// next refresh.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //获取动态表单传过来的自定义参数
            this.moEntryIds = View.OpenParameter.GetCustomParameter("MOENTRYIDS") as List<long>;
            // Convert.ToInt64 turns a missing (null) parameter into 0, which RefreashVerify later
            // treats as no organization.
            this.prdOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("PRDORGID"));
            this.workShopIds = View.OpenParameter.GetCustomParameter("WORKSHOPIDS") as List<long>;
            this.prdLines = View.OpenParameter.GetCustomParameter("PRDLINES") as List<long>;
            this.materialIds = View.OpenParameter.GetCustomParameter("MATERIALIDS") as List<long>;
            this.moBillNos = View.OpenParameter.GetCustomParameter("MOBILLNOS") as List<string>;
            // 初始化生产组织,车间,产品,生产线,生产订单编号
            View.Model.SetValue("FPrdOrgId", this.prdOrgId);
            // The ID lists are written into multi-select header fields; SplitBaseData reads them
            // back as ID lists.
            View.Model.SetValue("FHeadWorkShopID", this.workShopIds);
            View.Model.SetValue("FHeadMaterialId", this.materialIds);
            View.Model.SetValue("FHeadPrdLine", this.prdLines);
            // Order numbers are stored as one ';'-joined string, the same format the refresh and
            // the lookup use.
            View.Model.SetValue("FBillNo", string.Join(";", this.moBillNos));
            // 初始化截止日期
            var currDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            // The deadline is the end of tomorrow, counted from the start of today. For example, a
            // form opened at 14:00 on day D gets end of day D+1.
            View.Model.SetValue("FScheduleDeadLine", DateTimeFormatUtils.EndDateTimeOfDay(currDate.AddDays(1)));
            MulScheduleIssueOption option = new MulScheduleIssueOption();
            option.moEntryIds = this.moEntryIds;
            option.endDate = DateTimeFormatUtils.EndDateTimeOfDay(currDate.AddDays(1));
            this.FillScheduleDatas(option);
        }

        /// <summary>
        /// Restricts the production line lookup to the chosen organization and workshops, and sends
        /// the order number lookup to a custom bill list.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                // 生产线
                case "FHeadPrdLine":
                    var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
                    var workShops = this.SplitBaseData("FHeadWorkShopID");
                    // A line lookup needs an organization and at least one workshop; otherwise the
                    // picker is cancelled.
                    if (prdOrgId <= 0 || ListUtils.IsEmpty(workShops))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874", SubSystemType.MFG, new object[0]));
                        e.Cancel = true;
                        return;
                    }
                    // Any filter already set is kept and ANDed with this one. For example, org 100
                    // and workshops [5,7] give "FUseOrgId = 100 AND FWorkShopID IN (5,7)".
                    if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                        e.ListFilterParameter.Filter = string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1})", prdOrgId, string.Join(",", workShops));
                    else
                        e.ListFilterParameter.Filter += " AND " + string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1}) ", prdOrgId, string.Join(",", workShops));
                    break;
                //生产订单编号
                case "FBillNo":
                    this.SelectMoBillNo(e);
                    break;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                //刷新
                case "tbRefresh":
                    var errMsg = string.Empty;
                    // Refresh only requires an organization; empty workshop, line, material or
                    // order lists are passed to the service as empty lists.
                    if (!this.RefreashVerify(out errMsg))
                    {
                        View.ShowErrMessage(errMsg);
                        e.Cancel = true;
                        return;
                    }
                    var option = new MulScheduleIssueOption();
                    var prdOrgId = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId");
                    var materials = this.SplitBaseData("FHeadMaterialId");
                    var prdLines = this.SplitBaseData("FHeadPrdLine");
                    var workShops = this.SplitBaseData("FHeadWorkShopID");
                    var moBillNoStr = MFGBillUtil.GetValue<string>(View.Model, "FBillNo");
                    var moBillNos = new List<string>();
                    // A blank FBillNo gives an empty list rather than [""].
                    if (!StringUtils.IsEmpty(moBillNoStr))
                        moBillNos = moBillNoStr.Split(';').ToList();
                    option.prdOrgId = prdOrgId;
                    option.materialIds = materials;
                    option.workShopIds = workShops;
                    option.prdLines = prdLines;
                    option.moBillNos = moBillNos;
                    // Unlike OnLoad, the refresh takes the deadline from the header field, so a
                    // user-edited deadline applies.
                    var endDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FScheduleDeadLine");
                    option.endDate = endDate;
                    this.FillScheduleDatas(option);
                    break;
                // 生成发料通知单
                case "tbIssue":
                    this.GenerateIssueNotice(e);
                    break;
                //退出
                case "tbExit":
                    View.Close();
                    break;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when FBillNo is blank. Otherwise it returns every
        /// ';'-separated piece, including empty ones from doubled separators.
        /// </summary>
        private List<string> SplitMoBillNo()
        {
            var result = new List<string>();
            var moBillNos = MFGBillUtil.GetValue<string>(this.Model, "FBillNo");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillNos))
                return null;
            var data = moBillNos.Split(';');
            for (var i = 0; i < data.Length; i++)
                result.Add(data[i]);
            return result;
        }

        /// <summary>
        /// Maps each supported header key to the ID property of its multi-select rows. Any other
        /// key, or an empty field, yields an empty list, so callers can pass the result to
        /// ListUtils.IsEmpty and string.Join without a null check.
        /// </summary>
        private List<long> SplitBaseData(string key)
        {
            var result = new List<long>();
            var data = MFGBillUtil.GetValue<DynamicObjectCollection>(this.Model, key);
            if (ListUtils.IsEmpty(data))
                return result;
            if (key == "FHeadWorkShopID")
                result.AddRange(data.Select(s => s.GetDynamicObjectItemValue<long>("HeadWorkShopID_Id")));
            else if (key == "FHeadPrdLine")
                result.AddRange(data.Select(s => s.GetDynamicObjectItemValue<long>("HeadPrdLine_Id")));
            else if (key == "FHeadMaterialId")
                result.AddRange(data.Select(s => s.GetDynamicObjectItemValue<long>("HeadMaterialId_Id")));
            return result;
        }

        /// <summary>
        /// Opens the production order list for choosing order numbers. It needs an organization and
        /// filters on fixed type, status and cancel/suspend literals plus the organization;
        /// workshops are added only when some are selected.
        /// </summary>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e)
        {
            var errMsg = string.Empty;
            if (!this.RefreashVerify(out errMsg))
            {
                View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            var workShops = this.SplitBaseData("FHeadWorkShopID");
            var filter = new StringBuilder();
            filter.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('{1}','{2}','{3}')   AND FPRDORGID = {4} ",
                'C', 2, 4, 3, prdOrgId));
            if (!ListUtils.IsEmpty(workShops))
                filter.AppendLine(string.Format(" AND FWORKSHOPID IN ({0})", string.Join(",", workShops)));
            this.GetBillNoByF7(e, "PRD_MO", filter.ToString());
        }

        //刷新前校验
        private bool RefreashVerify(out string errMsg)
        {
            // errMsg is always assigned and is empty when the check passes; problems are collected
            // line by line.
            var result = true;
            var errInfo = new StringBuilder();
            var orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            if (orgId <= 0)
            {
                errInfo.AppendLine(ResManager.LoadKDString("请选择生产组织!", "0151515153530000012876", SubSystemType.MFG, new object[0]));
                result = false;
            }
            errMsg = errInfo.ToString();
            return result;
        }

        /// <summary>
        /// 通用单据列表界面显示方法
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            // An empty formId opens nothing, and the picker is not cancelled.
            if (formId.Length == 0)
                return;
            // Opens the bill list in lookup (selection) mode, with the newest bill numbers first.
            ListSelBillShowParameter listSelBillShow = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = filter,
                    OrderBy = " FBILLNO DESC "
                }
            };
            View.ShowForm(listSelBillShow, new Action<FormResult>((result) =>
            {
                // Runs after the list closes. Cancelling or returning no rows leaves FBillNo
                // unchanged.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection rows = (ListSelectedRowCollection)result.ReturnData;
                    long entryId;
                    // Only the first row's entry key is checked: the pick is rejected when it
                    // parses to zero or less. A key that does not parse passes.
                    if (long.TryParse(rows[0].EntryPrimaryKeyValue, out entryId) && entryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG, new object[0]));
                        return;
                    }
                    // Each selected row adds its bill number, so rows [MO1, MO2] give "MO1;MO2".
                    // Two entries of the same order give "MO1;MO1". The result replaces the
                    // previous FBillNo value rather than adding to it.
                    string noMoBillNos = string.Empty;
                    foreach (var r in rows)
                    {
                        noMoBillNos += $"{r.BillNo};";
                    }
                    View.Model.SetValue("FBillNo", noMoBillNos.TrimEnd(';'));
                }
            }));
        }

        /// <summary>
        /// Replaces the grid contents with the rows the service returns for the given filter
        /// option.
        /// </summary>
        private void FillScheduleDatas(MulScheduleIssueOption option)
        {
            var opResult = MulScheduleIssueServiceHelper.GetMoScheduleDatas(Context, option);
            // The cast happens before the success check, so FuncResult must be a
            // List<DynamicObject> or null even on failure.
            var dynamicObjects = (List<DynamicObject>)opResult.FuncResult;
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection obj = View.Model.GetEntityDataObject(entity);
            // The grid is cleared before the result is checked, so a failed or empty query leaves
            // an empty grid along with the checklist message.
            obj.Clear();
            if (!opResult.IsSuccess || ListUtils.IsEmpty(dynamicObjects))
            {
                var info = new StringBuilder();
                info.AppendLine(ResManager.LoadKDString("表体生产订单数据为空，请按如下检查：", "0151515153530000016492", SubSystemType.MFG, new object[0]));
                info.AppendLine(ResManager.LoadKDString("1.表头过滤条件是否设置正确", "0151515153530000016493", SubSystemType.MFG, new object[0]));
                info.AppendLine(ResManager.LoadKDString("2.生产订单需要是已审核，未挂起，未作废，订单分录状态为下达，开工，完工", "0151515153530000016494", SubSystemType.MFG, new object[0]));
                info.AppendLine(ResManager.LoadKDString("3.生产订单单据类型需启用生产发料", "0151515153530000016495", SubSystemType.MFG, new object[0]));
                info.AppendLine(ResManager.LoadKDString("4.生产订单排产明细排产数量需大于发料数量", "0151515153530000016496", SubSystemType.MFG, new object[0]));
                View.ShowErrMessage(info.ToString());
                View.UpdateView("FEntity");
                return;
            }
            // The service's row objects are added as they are to FEntity's collection. The grid is
            // redrawn only after all are in.
            Model.BeginIniti();
            foreach (var item in dynamicObjects)
                obj.Add(item);
            Model.EndIniti();
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// Checks the selection, then runs the service's GenerateIssueNotice as a progress-tracked
        /// task.
        /// </summary>
        private void GenerateIssueNotice(BarItemClickEventArgs e)
        {
            try
            {
                var issueEntryDatas = View.Model.DataObject.GetDynamicValue("Entity", default(DynamicObjectCollection));
                if (ListUtils.IsEmpty(issueEntryDatas))
                {
                    View.ShowMessage(ResManager.LoadKDString("表体没有生产订单信息，无法点击发料", "0151515153530000016497", SubSystemType.MFG, new object[0]));
                    e.Cancel = true;
                    return;
                }
                // Only rows ticked in IsSelect are sent to the service.
                var selectDatas = issueEntryDatas.Where(w => w.GetDynamicValue("IsSelect", false)).ToList();
                if (ListUtils.IsEmpty(selectDatas))
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择生产订单数据进行发料操作！", "0151515153530000016498", SubSystemType.MFG, new object[0]));
                    e.Cancel = true;
                    return;
                }
                IOperationResult operationResult = new OperationResult(); ;
                var taskItem = new TaskProxyItem();
                var option = new MulScheduleIssueOption();
                var endDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FScheduleDeadLine");
                // The task ID is passed to the service in the option, which links its work to this
                // progress task.
                option.computerId = taskItem.TaskId;
                option.issueEntryDatas = selectDatas;
                option.endDate = endDate;
                // The array order (Context, option, operationResult) is the argument list for the
                // named service method, so it must match that method's parameters.
                var arg = new List<object>
                {
                    Context,
                    option,
                    operationResult
                };
                taskItem.Parameters = arg.ToArray();
                taskItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MulScheduleIssueService,IxbeNo.MFG.PRD.App.Core";
                taskItem.MethodName = "GenerateIssueNotice";
                taskItem.ProgressQueryInterval = 1;
                taskItem.Title = ResManager.LoadKDString("生成生产发料通知单过程", "0151515153530000016499", SubSystemType.MFG, new object[0]);
                // On success, the generated bills are shown. All grid rows, not only the ticked
                // ones, are passed on for the later refresh.
                FormUtils.ShowLoadingForm(View, taskItem, null, true, (result) =>
                {
                    if (result.IsSuccess)
                    {
                        var datas = result.SuccessDataEnity.ToList();
                        this.ShowResult(datas, "PRD_ISSUEMTRNOTICE", issueEntryDatas.ToList());
                    }
                });
            }
            catch (AggregateException ex)
            {
                throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
            }
        }

        /// <summary>
        /// Shows the generated bills: one bill opens as a new bill of the target form, and several
        /// open the conversion result list. With none, nothing opens and no refresh happens.
        /// </summary>
        private void ShowResult(List<DynamicObject> objs, string targetFormId, List<DynamicObject> issueMtrlDatas)
        {
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.ParentPageId = View.PageId;
            if (objs.Count == 1)
            {
                billShowParameter.Status = OperationStatus.ADDNEW;
                billShowParameter.CustomParams.Add("_ConvertSessionKey", "ConverOneResult");
                // The single bill is handed over through the session under the key named in
                // _ConvertSessionKey.
                View.Session["ConverOneResult"] = objs[0];
                billShowParameter.FormId = targetFormId;
            }
            else if (objs.Count > 1)
            {
                billShowParameter.FormId = "BOS_ConvertResultForm";
                // Multiple bills are handed over as an array under ConvertResults, with the target
                // form named in _ConvertResultFormId.
                View.Session["ConvertResults"] = objs.ToArray();
                billShowParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
            }
            else
            {
                return;
            }
            // The user token is compared to this literal without regard to case. That token gets
            // the default show type; all others open in a new main tab.
            if (View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
            {
                billShowParameter.OpenStyle.ShowType = ShowType.Default;
            }
            else
            {
                billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }
            // The grid refresh runs when the shown form returns, whatever it returns.
            View.ShowForm(billShowParameter, new Action<FormResult>(formResult =>
            {
                this.RefreashDatas(issueMtrlDatas);
            }));
        }

        /// <summary>
        /// Refills the grid using the rows' own order entry IDs and lines, each deduplicated (e.g.
        /// MoEntryId 11,11,12 gives [11,12]), plus the header deadline and organization. Workshops,
        /// materials and order numbers are not part of this query.
        /// </summary>
        private void RefreashDatas(List<DynamicObject> issueMtrlDatas)
        {
            var moEntryIds = issueMtrlDatas.Select(s => s.GetDynamicValue<long>("MoEntryId")).Distinct().ToList();
            var prdLines = issueMtrlDatas.Select(s => s.GetDynamicValue<long>("PrdLine_Id")).Distinct().ToList();
            var currDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FScheduleDeadLine");
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            MulScheduleIssueOption option = new MulScheduleIssueOption();
            option.moEntryIds = moEntryIds;
            option.endDate = currDate;
            option.prdOrgId = prdOrgId;
            option.prdLines = prdLines;
            this.FillScheduleDatas(option);
        }
    }
}
