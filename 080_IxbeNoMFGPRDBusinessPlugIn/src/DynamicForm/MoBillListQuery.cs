/*
 * Lists production order entries for the BOM ids and user organisations that the opener passes in.
 * The user can pick rows and either hand them to a requesting view or start a background job that
 * re-syncs the production material lists (PRD_PPBOM) of those entries. OnLoad reads the opener's
 * parameters and fills the grid, Refresh repeats the same query, and the filter button changes
 * only which entry columns are visible. The sync path checks an edit permission, which is cached
 * per form instance. It then finds the material list ids behind the selected entries and takes
 * network-control locks on them. Only the successfully locked ids go to the server task, and the
 * locks are committed once the task's loading form returns, or at once when nothing could be
 * locked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单列表查询插件
    /// </summary>
    [Description("生产订单列表查询插件")]
    public class MoBillListQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// BomId
        /// </summary>
        private List<long> BomIds { get; set; }

        /// <summary>
        /// UserOrgIds
        /// </summary>
        private List<long> UserOrgIds { get; set; }

        /// <summary>
        /// BomDatas
        /// </summary>
        private List<DynamicObject> BomDatas { get; set; }

        /// <summary>
        /// 生产权限
        /// </summary>
        private PermissionAuthResult authPrdResult { get; set; }

        /// <summary>
        /// EntryIds
        /// </summary>
        private List<long> entryIds { get; set; }

        /// <summary>
        /// OnLoad
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The parameters are read with `as`, so a missing or differently typed value leaves
            // the property null. They go unchanged to the list query service.
            this.BomIds = this.View.OpenParameter.GetCustomParameter("BomId") as List<long>;
            this.UserOrgIds = this.View.OpenParameter.GetCustomParameter("UserOrgId") as List<long>;

            List<DynamicObject> bomDatas = new List<DynamicObject>();
            bomDatas = this.View.OpenParameter.GetCustomParameter("BomData") as List<DynamicObject>;
            this.BomDatas = bomDatas;

            // entryIds starts empty and is replaced only when the opener is PRD_MO. An empty list
            // means FillMoListEntitys shows every returned row and preselects none.
            this.entryIds = new List<long>();
            if (this.View.OpenParameter.ParentPageId == "PRD_MO")
            {
                this.entryIds = this.View.OpenParameter.GetCustomParameter("EntryIds") as List<long>;
            }

            this.FillMoListEntitys();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    FillMoListEntitys();
                    break;
                case "tbFilter":
                    IDynamicFormView formView = this.View;
                    string mainFormKey = "PRD_MoListShow";
                    // The callback runs after the filter form returns. Only a FilterParameter
                    // result changes column visibility; any other return, such as a cancel, is
                    // ignored.
                    Action<FormResult> callBack = (FormResult filterResult) =>
                    {
                        if (filterResult.ReturnData is FilterParameter)
                        {
                            FilterParameter filterParam = filterResult.ReturnData as FilterParameter;
                            ShowOrHideField(this.View, filterParam);
                        }
                    };
                    MFGBillUtil.ShowFilterForm(formView, mainFormKey, null, callBack, "PRD_MoListShowFilter", ShowType.Default);
                    // Setting Cancel stops further default handling of the filter bar item once
                    // the custom filter form has been opened.
                    e.Cancel = true;
                    break;
                case "tbExit":
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// ButtonClick
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                case "FBTNOK": this.SynsUpdatePPbom();break;
                case "FBTNCANCEL": this.View.Close();break;
            }
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            if (e.EventName == "GetMoDatas")
            {
                // Only rows whose IsSelected box is ticked are handed over, as the same selection
                // that SynsUpdatePPbom uses.
                List<DynamicObject> selectedData = this.View.Model.DataObject.
                    GetDynamicValue<DynamicObjectCollection>("PRD_SUB_Entity").Where(w => w.GetDynamicValue<bool>("IsSelected")).ToList();

                // e.Key is used as the page id of the requesting view. The rows are stored in that
                // view's session under "MoDatas" before the "IsPrdDatas" event is raised on it, so
                // the rows are already in the session when the view handles the event.
                IDynamicFormView parentDynamicFormView = this.View.GetView(e.Key);
                parentDynamicFormView.Session.Add("MoDatas", selectedData);
                (parentDynamicFormView as IDynamicFormViewService).CustomEvents(this.View.PageId, "IsPrdDatas", "");
                this.View.SendAynDynamicFormAction(parentDynamicFormView);
            }
        }

        /// <summary>
        /// 刷新列表数据
        /// </summary>
        private void FillMoListEntitys()
        {
            // The grid is cleared before the result is checked, so a failed or empty query leaves
            // an empty grid rather than the previous rows.
            IOperationResult result = MoBillListQueryServiceHelper.GetMoBillListData(this.Context, this.BomIds, this.UserOrgIds);

            List<DynamicObject> dataList = (List<DynamicObject>)result.FuncResult;
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entity);
            entitys.Clear();
            if (!result.IsSuccess || dataList.IsEmpty())
            {
                this.View.UpdateView("FEntity");
                return;
            }

            this.Model.BeginIniti();
            int index = 1;
            foreach (DynamicObject item in dataList)
            {
                // When entryIds is given, only rows whose MOENTRYID is in it are kept, and Seq is
                // renumbered in the order they arrive. For example, entryIds {20,30} with returned
                // entries 10, 20, 30 keeps 20 as Seq 1 and 30 as Seq 2. Without entryIds, rows
                // keep the Seq the service returned.
                if (!this.entryIds.IsEmpty())
                {
                    long entryId = item.GetDynamicValue<long>("MOENTRYID");
                    if (this.entryIds.Contains(entryId))
                    {
                        item.SetDynamicObjectItemValue("Seq", index);
                        entitys.Add(item);
                        index++;
                    }
                }
                else
                {
                    entitys.Add(item);
                }
            }
            this.Model.EndIniti();

            // Rows opened for specific entries are all preselected, so OK can sync them without a
            // manual pick.
            if (!this.entryIds.IsEmpty())
            {
                foreach (DynamicObject item in entitys)
                {
                    item.SetDynamicObjectItemValue("IsSelected", true);
                }
            }

            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 隐藏字段
        /// </summary>
        private void ShowOrHideField(IDynamicFormView view, FilterParameter filterParam)
        {
            // A null or empty filter leaves visibility as it is. Header fields are never touched.
            // An entry field missing from ColumnInfo is hidden, while a listed one takes its
            // Visible flag, with keys matched case-insensitively.
            if (filterParam.IsNullOrEmpty())
            {
                return;
            }
            foreach (var field in view.BillBusinessInfo.GetFieldList())
            {
                if (field.Entity is HeadEntity)
                {
                    continue;
                }
                // Any exception is swallowed per field, so one failing field does not stop the
                // others from being updated.
                try
                {
                    bool visible = false;
                    ColumnField c = filterParam.ColumnInfo.FirstOrDefault(item => item.Key.Equals(field.Key, StringComparison.InvariantCultureIgnoreCase));
                    if (!c.IsNullOrEmpty())
                    {
                        visible = c.Visible;
                    }

                    Control control = view.GetControl(field.Key);

                    if(!control.IsNullOrEmpty())
                    {
                        control.Visible = visible;
                    }
                }
                catch
                {
                    // 防止出现其他异常
                }
            }
        }

        /// <summary>
        /// 同步下更新用料清单
        /// </summary>
        private void SynsUpdatePPbom()
        {
            List<NetworkCtrlResult> networkCtrlResults;
            List<DynamicObject> selectedData = this.View.Model.DataObject.
                    GetDynamicValue<DynamicObjectCollection>("PRD_SUB_Entity").Where(w => w.GetDynamicValue<bool>("IsSelected")).ToList();
            if (selectedData.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选中需要同步更新的生产订单", "015078000018583", SubSystemType.PRD), MessageBoxType.Notice);
                return;
            }

            // The permission result is fetched on the first sync click and reused by later clicks
            // on this form instance.
            if (this.authPrdResult.IsNullOrEmpty())
            {
                this.authPrdResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject() { Id = "PRD_PPBOM" }, "f323992d896745fbaab4a2717c79ce2e");
            }

            if (!this.authPrdResult.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前用户没有生产用料清单的修改权限", "015078000018584", SubSystemType.PRD), MessageBoxType.Notice);
                return;
            }

            IOperationResult operationResult = new OperationResult();
            // The selected MoEntryID values go in as an integer table parameter, and the query
            // returns the FID of every material-list entry row that points at one of them.
            // Distinct collapses the rows of one list into one id, so two entries of list 500 give
            // a single 500.
            string queryPpbomOrSql = @"SELECT PP.FID FROM T_PRD_PPBOMENTRY PP INNER JOIN TABLE(fn_StrSplit(@FMOENTRYIDS, ',',1)) PP0 ON PP0.FID=PP.FMOENTRYID";
            List<long> ppbomIds = DBServiceHelper.ExecuteDynamicObject(this.Context, queryPpbomOrSql,
                 null, null, System.Data.CommandType.Text,
                 new SqlParam("@FMOENTRYIDS", KDDbType.udt_inttable, selectedData.Select(s => s.GetDynamicValue<long>("MoEntryID")).ToArray())).GetDynamicObjectColumnValues<long>("FID").Distinct().ToList();
            // 开启网控管控
            this.StartNetworkCtrl("fae2446c-66e3-4cfe-83ab-5c7c1409d17", ResManager.LoadKDString("修改", "015078000018585", SubSystemType.PRD), ppbomIds, out networkCtrlResults);
            // 验证管控是否成功
            List<long> strartPpbom = ValidateNetWorkCtrl(networkCtrlResults, out operationResult);
            // strartPpbom holds only the ids whose lock started, and each failed lock is already
            // recorded in operationResult. If none started, the failures are shown and the results
            // are committed without running the task.
            if (strartPpbom.IsEmpty())
            {
                // 不存在可以处理的数据可以提前释放网控，并且展示相关信息
                this.CommitNetworkCtrl(networkCtrlResults);
                this.View.ShowOperationResult(operationResult);
                return;
            }
            // The task proxy's own TaskId is passed into the option as computerID, tying the sync
            // option to this task.
            TaskProxyItem taskProxy = new TaskProxyItem();
            SynsUpdatePPBomOption option = new SynsUpdatePPBomOption
            {
                computerID = taskProxy.TaskId,
                bomData = this.BomDatas,
                moDatas = selectedData,
                ppbomData = null,
                ppBomIds = strartPpbom,
            };

            // The parameters are passed by position: context, the literal "1", the option and the
            // result that already holds the lock failures. The server method named below receives
            // them in this order.
            taskProxy.Parameters = new List<object>
            {
                this.Context,
                "1",
                option,
                operationResult,
            }.ToArray();
            taskProxy.ClassName = "IxbeNo.MFG.PRD.App.Core.MoBillListQuery.MoBillListQueryService,IxbeNo.MFG.PRD.App.Core";
            taskProxy.MethodName = "SynsUpDatePPBom";
            taskProxy.ProgressQueryInterval = 1;
            taskProxy.Title = ResManager.LoadKDString("同步更新用料清单", "015078000018586", SubSystemType.PRD);
            // 开启耗时任务
            this.View.ShowLoadingForm(taskProxy, null, true, (op) =>
            {
                // 因为提交成功也会回来，我们进行用户提示提前释放
                this.CommitNetworkCtrl(networkCtrlResults);
            });
        }

        /// <summary>
        /// 开启网控
        /// </summary>
        private void StartNetworkCtrl(string operationKey, string operationName, List<long> ppBomIds, out List<NetworkCtrlResult> networkCtrlResults)
        {
            // Selects an enabled network-control definition for PRD_PPBOM whose operation id
            // starts with operationKey and whose type is 6. FirstOrDefault takes the first
            // definition returned when several match.
            string controlDescribe = string.Format(" FMetaObjectID = '{0}' and FoperationID like '{1}%'  and ftype={2}  and FStart = '1'  ", "PRD_PPBOM", operationKey, 6);
            NetworkCtrlObject networkCtrlObject = NetworkCtrlServiceHelper.GetNetCtrlList(this.Context, controlDescribe).FirstOrDefault();
            List<NetWorkRunTimeParam> netWorkRunTimeParams = new List<NetWorkRunTimeParam>();
            // One runtime parameter is built per material-list id, with InterID set to the id as
            // text. ValidateNetWorkCtrl parses InterID back to a long.
            foreach (long id in ppBomIds)
            {
                NetWorkRunTimeParam item = new NetWorkRunTimeParam();
                item.BillName = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.PRD), 2052);
                item.InterID = id.ToString();
                item.OperationDesc = ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.PRD) + "-BillNo-" + operationName;
                item.OperationName = new Kingdee.BOS.LocaleValue(operationName, 2052);
                netWorkRunTimeParams.Add(item);
            }

            // 批量开启网控
            networkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(this.Context, networkCtrlObject, netWorkRunTimeParams, false);
        }

        /// <summary>
        /// 验证网控成功和信息
        /// </summary>
        private List<long> ValidateNetWorkCtrl(List<NetworkCtrlResult> networkCtrlResults, out IOperationResult operationResult)
        {
            // The results are split on StartSuccess. Started ids become the list to process, and
            // each failure becomes a FatalError entry carrying the object name, message and id.
            List<long> ppbomids = networkCtrlResults.Where(w => w.StartSuccess).Select(s => Convert.ToInt64(s.InterID)).ToList();
            List<NetworkCtrlResult> networkCtrlResult_error = networkCtrlResults.Where(w => !w.StartSuccess).ToList();
            operationResult = new OperationResult();
            foreach (NetworkCtrlResult item in networkCtrlResult_error)
            {
                OperateResult operateResult = new OperateResult();
                operateResult.Name = item.ObjectName;
                operateResult.Message = item.Message;
                operateResult.SuccessStatus = false;
                operateResult.PKValue = item.InterID;
                operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.FatalError;
                operationResult.OperateResult.Add(operateResult);
            }
            return ppbomids;
        }

        /// <summary>
        /// 释放网控
        /// </summary>
        private void CommitNetworkCtrl(List<NetworkCtrlResult> networkCtrlResults)
        {
            // All results passed in are committed, including failed starts. SynsUpdatePPbom calls
            // this either at once when no lock started or from the loading form's callback.
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, networkCtrlResults);
        }
    }
}
