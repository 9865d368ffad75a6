/*
 * Runs a dialog for manually bringing scheduled production-order rows online. OnLoad copies the
 * organization, workshop, production line, material and order-number values passed in by the
 * opener into header fields, then fills the entry grid once. The refresh button rebuilds the
 * filter from the header fields and reloads the grid through FillScheduleDatas, which replaces the
 * grid contents with rows from the multi-line schedule service. The confirm button groups the
 * checked rows by order ID, hands them to a background task, and then lists the task's errors and
 * results. F7 lookups limit production lines to the chosen organization and workshops, and pick
 * order numbers from eligible orders, writing them back as a semicolon-separated list.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using IxbeNo.MFG.PRD.Common.EnumConst.PRD;
using BillStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    ///  生产日排程手工上线
    /// </summary>
    [Description("生产日排产手工上线")]
    public class ScheduleOnline : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// These fields are filled only in OnLoad from the opening parameters; the refresh path
        /// builds its own locals from the header fields, so these keep the values the form was
        /// opened with.
        /// </summary>
        private List<string> moBillNos = new List<string>();
        private List<long> workShopIds = new List<long>();
        private List<long> prdLines = new List<long>();
        private List<long> materialIds = new List<long>();
        private List<long> moEntryIds = new List<long>();
        public MoSchedulDetailOption moSchedulDetailOption = new MoSchedulDetailOption();
        private long prdOrgId { get; set; }
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each custom parameter is read with `as`, so a value stored under a different type
            // comes back as null instead of throwing.
            moEntryIds = View.OpenParameter.GetCustomParameter("MOENTRYIDS") as List<long>;
            prdOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("PRDORGID")) as long? ?? 0;
            workShopIds = View.OpenParameter.GetCustomParameter("WORKSHOPIDS") as List<long>;
            prdLines = View.OpenParameter.GetCustomParameter("PRDLINES") as List<long>;
            materialIds = View.OpenParameter.GetCustomParameter("MATERIALIDS") as List<long>;
            moBillNos = View.OpenParameter.GetCustomParameter("MOBILLNOS") as List<string>;

            // 获取界面控件值并赋值
            View.Model.SetValue("FPrdOrgId", prdOrgId);
            // The multi-select base-data fields are given ID lists here; SplitBaseData later reads
            // them back as collections of selected items.
            View.Model.SetValue("FHeadWorkShopID", workShopIds);
            View.Model.SetValue("FHeadMaterialId", materialIds);
            View.Model.SetValue("FHeadPrdLine", prdLines);
            // Order numbers are shown joined by ';', the same separator that refresh splits on and
            // the F7 lookup writes; for example ["MO001","MO002"] becomes "MO001;MO002".
            View.Model.SetValue("FBillNo", string.Join(";", moBillNos));

            // 获取当前时间日期，并确保为每天开始的时间（00:00:00）
            DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            // The start date comes from the opener and is sent as endDate. Only the entry IDs go
            // with it, so the first load is keyed by order entries rather than by the header
            // filters.
            DateTime startDate = Convert.ToDateTime(View.OpenParameter.GetCustomParameter("STARTDATE"));
            View.Model.SetValue("FScheduleStartDate", startDate);
            MulScheduleIssueOption paramOption = new MulScheduleIssueOption
            {
                moEntryIds = this.moEntryIds,
                // 开始时间、结束时间
                endDate = startDate
            };
            FillScheduleDatas(paramOption);
        }

        /// <summary>
        /// Toolbar dispatch: refresh reloads the grid from the header filters, confirm starts the
        /// online-quantity update, and close shuts the dialog.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    {
                        string errMsg = string.Empty;
                        // Refresh is cancelled with a message unless a production organization is
                        // set.
                        if (!RefreashVerify(out errMsg))
                        {
                            View.ShowErrMessage(errMsg);
                            e.Cancel = true;
                            return;
                        }
                        MulScheduleIssueOption paramOption = new MulScheduleIssueOption();
                        long prdOrgId = Model.GetValue<long>("FPrdOrgId");
                        // SplitBaseData returns null for an empty field, so an unset material,
                        // line or workshop field is passed on as null.
                        List<long> materialIds = SplitBaseData("FHeadMaterialId");
                        List<long> prdLines = SplitBaseData("FHeadPrdLine");
                        List<long> workShopIds = SplitBaseData("FHeadWorkShopID");
                        string moBillNoStr = Model.GetValue<string>("FBillNo") as string;
                        List<string> moBillNos = new List<string>();
                        // An empty order-number field leaves the list empty; otherwise "A;B" gives
                        // two numbers.
                        if(!StringUtils.IsEmpty(moBillNoStr))
                        {
                            moBillNos = moBillNoStr.Split(';').ToList();
                        }
                        // 组织ID、工号、车间、生产线、物料id
                        paramOption.prdOrgId = prdOrgId;
                        paramOption.materialIds = materialIds;
                        paramOption.workShopIds = workShopIds;
                        paramOption.prdLines = prdLines;
                        paramOption.moBillNos = moBillNos;
                        // 开始时间、结束时间
                        DateTime startDate = DateTimeFormatUtils.BeginDateTimeOfDay(Model.GetValue<DateTime>("FScheduleStartDate"));
                        paramOption.endDate = startDate;
                        FillScheduleDatas(paramOption);
                        break;
                    }
                case "tbSure":
                    {
                        OnlineQtyUpdate();
                        break;
                    }
                case "tbClose":
                    {
                        this.View.Close();
                        break;
                    }
            }
        }

        /// <summary>
        /// Refuses to clear the start date, and refuses any date later than the end of today. For
        /// example, today at 23:00 is accepted, while tomorrow at 00:00 is refused with a notice.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FScheduleStartDate":
                    DateTime endDate = DateTimeFormatUtils.EndDateTimeOfDay(System.DateTime.Now);
                    if (ObjectUtils.IsNullOrEmpty(e.Value))
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (Convert.ToDateTime(e.Value).CompareTo(endDate) > 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("起始日期不能大于当前日期!", "0151515153530000021431", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adjusts F7 lookups: the production-line list is limited to the organization and
        /// workshops, and the order-number field opens its own order list.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadPrdLine":
                    {
                        long prdOrgId = Model.GetValue<long>("FPrdOrgId");
                        List<long> workShopIds = SplitBaseData("FHeadWorkShopID");
                        // The line lookup needs an organization ID above zero and at least one
                        // workshop; otherwise it is cancelled with a notice.
                        if (prdOrgId <= 0 || ListUtils.IsEmpty(workShopIds))
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                            e.Cancel = true;
                            break;
                        }
                        // An existing list filter is kept and ANDed with the organization/workshop
                        // condition; otherwise that condition is the whole filter. For example,
                        // organization 100 and workshops 1 and 2 give "FUseOrgId = 100 AND
                        // FWorkShopID IN (1,2)".
                        if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter = string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1})", prdOrgId, string.Join(",", workShopIds));
                        }
                        else
                        {
                            e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1}) ", prdOrgId, string.Join(",", workShopIds)), "AND");
                        }
                        break;
                    }
                case "FBillNo":
                    {
                        SelectMoBillNo(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 根据参数获取生产订单排程数据
        /// </summary>
        /// <param name="option"></param>
        private void FillScheduleDatas(MulScheduleIssueOption option)
        {
            // FuncResult is cast to a list of DynamicObject rows built by the service for the
            // given option.
            IOperationResult result = MultiLineMoScheduleServiceHelper.GetMoScheduleDatasForOnline(base.Context, option);
            List<DynamicObject> datas = (List<DynamicObject>)result.FuncResult;
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dataEntitys = View.Model.GetEntityDataObject(entity);
            // 清空单据体数据
            dataEntitys.Clear();
            if (!result.IsSuccess || ListUtils.IsEmpty(datas))
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(ResManager.LoadKDString("表体生产订单数据为空，请按如下检查：", "0151515153530000016492", SubSystemType.MFG, new object[0]));
                builder.AppendLine(ResManager.LoadKDString("1.表头过滤条件是否设置正确", "0151515153530000016493", SubSystemType.MFG, new object[0]));
                builder.AppendLine(ResManager.LoadKDString("2.生产订单需要是已审核，未挂起，未作废，订单分录状态为计划确认、开工，下达", "0151515153530030041565", SubSystemType.MFG, new object[0]));
                builder.AppendLine(ResManager.LoadKDString("3.生产订单车间更新已排为手工上线", "0151515153530000021433", SubSystemType.MFG, new object[0]));
                builder.AppendLine(ResManager.LoadKDString("4.生产订单排产明细中排产数量>0", "0151515153530030041567", SubSystemType.MFG, new object[0]));
                builder.AppendLine(ResManager.LoadKDString("5.生产订单明细产品类型为主产品且启用日排产勾选", "0151515153530000021435", SubSystemType.MFG, new object[0]));
                View.ShowErrMessage(builder.ToString());
                View.UpdateView("FEntity");
                return;
            }
            // The rows are added between BeginIniti and EndIniti, and the entry is repainted once
            // at the end.
            Model.BeginIniti();
            foreach (DynamicObject dynamicObject in datas)
            {
                dataEntitys.Add(dynamicObject);
            }
            Model.EndIniti();
            View.UpdateView("FEntity");
        }
        /// <summary>
        /// Sends the checked grid rows to the server-side OnlineQtyUpdate as a background task with
        /// a progress form, then shows its validation errors and results in one batch list.
        /// </summary>
        private void OnlineQtyUpdate()
        {
            DynamicObjectCollection entityData = View.Model.DataObject["Entity"] as DynamicObjectCollection;
            // Only rows whose IsSelect flag is set take part; with none, a notice is shown and
            // nothing is sent.
            List<DynamicObject> selectRowsLst = entityData.Where(p => p.GetDynamicObjectItemValue("IsSelect", false)).ToList();
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录确认！", "0151515153530000021436", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }

            // Rows are grouped by MoId into a dictionary keyed by order ID, with each group as its
            // value; for example, checked rows from orders 10, 10 and 12 give key 10 with two rows
            // and key 12 with one row.
            var moScheduleAfterModify = selectRowsLst.GroupBy(x => x.GetDynamicObjectItemValue("MoId", 0L)).ToDictionary(x => x.Key);

            TaskProxyItem proxyItem = new TaskProxyItem();
            // The parameters are the context, the grouped rows and the task's own ID, in that
            // order, and are passed to the named method of the named class.
            List<object> parameters = new List<object>
            {
                base.Context,
                moScheduleAfterModify,
                proxyItem.TaskId
            };
            // 2. 设置任务项的参数
            proxyItem.Parameters = parameters.ToArray();
            // 3. 设置后台服务的完全限定名
            proxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
            // 4. 设置运行的方法
            proxyItem.MethodName = "OnlineQtyUpdate";
            // 6. 设置查询任务执行进度的时间间隔为1秒
            proxyItem.ProgressQueryInterval = 1;
            // 7. 设置进度条标题
            proxyItem.Title = ResManager.LoadKDString("生产日排产上线-[确认]操作", "0151515153530000021437", SubSystemType.MFG, new object[0]);
            // The loading form runs the task, polling progress every second, and the delegate runs
            // with the task's operation result.
            FormUtils.ShowLoadingForm(this.View, proxyItem, null, true, delegate (IOperationResult op)
             {
                 //获取错误数据
                 Dictionary<long, string> errorInfo = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue("MoEntryId", 0L)).ToDictionary(x => x.GetDynamicObjectItemValue("MoEntryId", 0L), x => x.GetDynamicObjectItemValue<string>("MOBillNo", null));
                 OperateResultCollection results = new OperateResultCollection();
                 foreach (ValidationErrorInfo errorinfo in op.ValidationErrors)
                 {
                     string exceptionInfo = string.Empty;
                     errorInfo.TryGetValue(Convert.ToInt64(errorinfo.BillPKID), out exceptionInfo);
                     results.Add(new OperateResult()
                     {
                         Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), exceptionInfo, errorinfo.Message),
                         MessageType = MessageType.Error,
                         Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                         PKValue = errorinfo.BillPKID,
                         RowIndex = 0,
                         SuccessStatus = false
                     });
                 }
                 // The service's own operation results are copied in as successful info lines
                 // after the errors.
                 foreach (OperateResult operateResult in op.OperateResult)
                 {
                     results.Add(new OperateResult()
                     {
                         Message = operateResult.Message,
                         MessageType = MessageType.Info,
                         Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                         PKValue = operateResult.PKValue,
                         RowIndex = 0,
                         SuccessStatus = true
                     });
                 }
                 // The batch-tips dialog opens only when there is at least one error or result.
                 if (!ListUtils.IsEmpty(results))
                 {
                     this.View.ShowOperateResult(results, "BOS_BatchTips");
                 }
                 // The task's result lists are emptied once their entries have been copied into
                 // the dialog's list.
                 op.OperateResult.Clear();
                 op.ValidationErrors.Clear();
             });
        }
        /// <summary>
        /// 分隔基础资料
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private List<long> SplitBaseData(string key)
        {
            List<long> baseDataIds = new List<long>();
            DynamicObjectCollection baseDataDys = Model.GetValue<DynamicObjectCollection>(key);
            if (ListUtils.IsEmpty(baseDataDys))
            {
                return null;
            }
            if (key == "FHeadWorkShopID")
            {
                baseDataIds.AddRange(baseDataDys.Select(s => s.GetDynamicObjectItemValue("HeadWorkShopID_Id", 0L)));
            }
            else if (key == "FHeadPrdLine")
            {
                baseDataIds.AddRange(baseDataDys.Select(s => s.GetDynamicObjectItemValue("HeadPrdLine_Id", 0L)));
            }
            else if (key == "FHeadMaterialId")
            {
                baseDataIds.AddRange(baseDataDys.Select(s => s.GetDynamicObjectItemValue("HeadMaterialId_Id", 0L)));
            }
            return baseDataIds;
        }

        /// <summary>
        /// 分隔生产订单编号
        /// </summary>
        /// <returns></returns>
        private List<string> SplitMoBillNo()
        {
            List<string> moBillNos = new List<string>();
            string moBillNoStr = Model.GetValue<string>("FBillNo");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillNoStr))
            {
                return null;
            }
            string[] strs = moBillNoStr.Split(';');
            for (int i = 0; i < strs.Length; i++)
            {
                moBillNos.Add(strs[i]);
            }
            return moBillNos;
        }

        /// <summary>
        /// 刷新校验
        /// </summary>
        /// <param name="errMsg"></param>
        private bool RefreashVerify(out string errMsg)
        {
            bool result = true;
            StringBuilder builder = new StringBuilder();
            long prdOrgId = Model.GetValue<long>("FPrdOrgId");
            if (prdOrgId <= 0)
            {
                builder.AppendLine(ResManager.LoadKDString("请选择生产组织!", "0151515153530000012876", SubSystemType.MFG, new object[0]));
                result = false;
            }
            errMsg = builder.ToString();
            return result;
        }

        /// <summary>
        /// 根据过滤条件选择生产订单
        /// </summary>
        /// <param name="e"></param>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e)
        {
            string errMsg = string.Empty;
            if (!RefreashVerify(out errMsg))
            {
                View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }
            // 过滤条件拼接
            long prdOrgId = Model.GetValue<long>("FPrdOrgId");
            List<long> workShopIds = SplitBaseData("FHeadWorkShopID");
            StringBuilder filterBuilder = new StringBuilder();
            //  产品类型为主产品 and 单据状态为已审核 and 未作废 and 未挂起 and 状态为计划确认、开工、下达
            filterBuilder.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('{1}','{2}','{3}')   AND FPRDORGID = {4} ", BillDocumentStatus.C, (int)BillStatus.KdPlanConfirm, (int)BillStatus.KdStart, (int)BillStatus.KdRelease, prdOrgId));
            // With no workshop selected, orders from every workshop of the organization are
            // listed.
            if (!ListUtils.IsEmpty(workShopIds))
            {
                filterBuilder.AppendLine(string.Format(" AND FWORKSHOPID IN ({0})", string.Join(",", workShopIds)));
            }

            // 获取生产订单
            GetBillNoByF7(e, "PRD_MO", filterBuilder.ToString());
        }
        /// <summary>
        /// 通过表单ID获取单据编号，并赋值字段值
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }
            ListSelBillShowParameter showParameter = new ListSelBillShowParameter();
            showParameter.FormId = formId;
            showParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            showParameter.ParentPageId = View.PageId;
            // Whether approved records are shown is copied from the triggering F7 event.
            showParameter.IsShowApproved = e.IsShowApproved;
            showParameter.IsLookUp = true;
            showParameter.ListFilterParameter = new ListRegularFilterParameter()
            {
                Filter = filter,
                OrderBy = " FBILLNO DESC "
            };
            View.ShowForm(showParameter, delegate (FormResult result)
            {
                // Nothing is written if the lookup is closed without a result or with no selected
                // rows.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    var selectRows = result.ReturnData as ListSelectedRowCollection;
                    long moEntryId = 0;
                    // 未选分录时，提示选择分录
                    if (long.TryParse(selectRows[0].EntryPrimaryKeyValue, out moEntryId)
                    && moEntryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG), MessageBoxType.Notice);
                        return;
                    }
                    string moBillNo = string.Empty;
                    // Each row adds its number and ';', and the trailing ';' is trimmed; for
                    // example, rows MO001 and MO002 give "MO001;MO002", which the refresh splits
                    // back apart.
                    foreach (var row in selectRows)
                    {
                        moBillNo = moBillNo + row.BillNo + ";";
                    }
                    View.Model.SetValue("FBillNo", moBillNo.TrimEnd(';'));
                }
            });
        }
    }
}
