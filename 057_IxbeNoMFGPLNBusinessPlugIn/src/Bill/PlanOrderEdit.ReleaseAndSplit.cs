/*
 * Handles three plan-order actions on the edit form: refreshing demand dates on the BOM child
 * rows, releasing the order, and splitting it. Release passes three status gates and builds a
 * ReleaseOption from the form's plan parameters, falling back to defaults. It then either asks the
 * user for convert rules in a form first or releases at once, and refreshes the view afterwards.
 * Split passes permission and status gates, then starts a network control through StartNetworkCtrl
 * and stores it in NetworkCtrlResults. It puts the bill's data object in the session for the split
 * form, and when that form closes it creates the split orders and commits the stored network
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;
using IxbeNo.MFG.ServiceHelper.PLN;


namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    public partial class PlanOrderEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Casts the data object to PlanOrderBillView and asks the service for demand dates keyed
        /// by entry sequence. Each BOM child row whose Seq is a key gets that date; rows with no
        /// matching key keep their current DemandDate.
        /// </summary>
        private void ResetPlBomDemandDate(DynamicObject dynamicObject,dynamic dynamic)
        {
            PlanOrderBillView billView = (PlanOrderBillView)dynamicObject;
            // With no BOM child rows there is nothing to update, so both the service call and the
            // view refresh are skipped.
            if (ListUtils.IsEmpty(billView.PLBOMENTRYList))
            {
                return;
            }
            Dictionary<long, DateTime?> demandList = PlanOrderServiceHelper.GetDemandData(base.Context, dynamicObject);
            DateTime? dt = null;
            foreach (PlanOrderBillView.PLBOMENTRY entryList in billView.PLBOMENTRYList)
            {
                // A key whose value is null still matches, so the row's date is cleared; for
                // example an entry for Seq 3 with a null value sets row 3's DemandDate to null.
                if (demandList.TryGetValue(entryList.Seq, out dt))
                {
                    entryList.DemandDate = dt;
                }
            }
            // Only the child demand date field is redrawn, once, after every row has been written.
            View.UpdateView("FDemandDateChild");
        }

        /// <summary>
        /// Runs the gates in order (document status, release status, material state), showing an
        /// error and returning at the first one that fails, before anything is sent to the release
        /// service.
        /// </summary>
        private void BillRelease()
        {
            // 非审核状态，提示操作失败
            string docStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus", -1, null, null);
            if (!docStatus.Equals("C"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("只能投放审核状态的计划订单！","015098000002899",SubSystemType.MFG), "");
                return;
            }
            string relStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseStatus", -1, null, null);
            // Release status must be exactly "2"; the error text names this state as supply
            // confirmation.
            if (!relStatus.Equals("2"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("业务状态不是‘供应确认’，不能被投放！", "015098000002900", SubSystemType.MFG), "");
                return;
            }

            // 判断物料状态
            DynamicObject materialObj = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", 0, null, null);
            // The material must have DocumentStatus "C" and ForbidStatus "A", compared
            // case-insensitively; failing either one stops the release.
            if (!(StringUtils.EqualsIgnoreCase("C", materialObj.GetDynamicValue<string>("DocumentStatus", null))
                && StringUtils.EqualsIgnoreCase("A", materialObj.GetDynamicValue<string>("ForbidStatus", null))))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("物料未审核或已禁用，不能被投放！", "015098000012493", SubSystemType.MFG), "");
                return;
            }

            // 获取计划参数
            DynamicObject planInfo = this.View.Model.ParameterData;
            var option = new ReleaseOption();

            // 无计划参数或参数为空时使用默认值
            if (planInfo == null)
            {
                option.MOBillType = "123f39178eb2424c8449f992e1fff1ee";
                option.EntrustBillType = "00505694499eb16411e3cd16dc62e287";
                option.SubRequestBillType = "93904bf745d84ae0ad08da30949754e0";
                option.PurchaseBillType = "93591469feb54ca2b08eb635f8b79de3";
                option.PurchaseStatus = "A";
                option.MaxPurEntryCount = 500;
                option.MaxProEntryCount = 50;
                option.MaxSubEntryCount = 50;
                option.IsCarryReplace = false;
            }
            else
            {
                // Each bill type id falls back to the same default as the null branch when its
                // parameter is null, empty or whitespace. Purchase status and the three entry caps
                // have no fallback and are read directly.
                option.MOBillType = planInfo["MOBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "123f39178eb2424c8449f992e1fff1ee" : planInfo["MOBillTypeId_Id"].ToString();
                option.EntrustBillType = planInfo["TrustTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "00505694499eb16411e3cd16dc62e287" : planInfo["TrustTypeId_Id"].ToString();
                option.SubRequestBillType = planInfo["SubBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "93904bf745d84ae0ad08da30949754e0" : planInfo["SubBillTypeId_Id"].ToString();
                option.PurchaseBillType = planInfo["POBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "93591469feb54ca2b08eb635f8b79de3" : planInfo["POBillTypeId_Id"].ToString();
                option.PurchaseStatus = planInfo["POReleaseStatus"].ToString();
                option.MaxPurEntryCount = Convert.ToInt32(planInfo["PrMaxEntryNo"]);
                option.MaxProEntryCount = Convert.ToInt32(planInfo["ProMaxEntryNo"]);
                option.MaxSubEntryCount = Convert.ToInt32(planInfo["SubMaxEntryNo"]);
                option.IsCarryReplace = planInfo.GetDynamicObjectItemValue<bool>("IsCarryReplace", false);
            }
            // AutoRelease is forced off for a release started from this form. The operate option
            // passes the view's current network control results to the service, along with a
            // StartNetCtrl flag.
            option.AutoRelease = false;
            option.ActionOption = OperateOption.Create();

            option.ActionOption.SetVariableValue("NetWorkResult", this.View.NetworkCtrlResults);
            option.ActionOption.SetVariableValue("StartNetCtrl", true);

            // Only the bill open in this view is released.
            DynamicObject[] planItems = new DynamicObject[] { this.View.Model.DataObject };
            // The user parameter decides whether convert rules are chosen in a form before
            // release; it defaults to false, which means a direct release.
            bool selFormConvertRule = MFGBillUtil.GetUserParam<bool>(this.View, "SelReleaseConvertRule", false);
            IOperationResult resultData;
            if (selFormConvertRule)
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "PLN_ReleaseConvertRules";
                showParameter.ParentPageId = this.View.PageId;
                this.View.ShowForm(showParameter, (formResult) =>
                {
                    // A null ReturnData skips the release entirely, so closing the rule form
                    // without returning data releases nothing.
                    if (formResult.ReturnData != null)
                    {
                        DynamicObject result = formResult.ReturnData as DynamicObject;
                        // Maps target form id to convert rule id, adding only non-blank choices.
                        // For example, if only an MO rule is chosen, the map holds the single
                        // entry "PRD_MO".
                        Dictionary<string, string> formIdConvertRuleIdMaps = new Dictionary<string, string>();
                        string prdMoConvertRuleId = result.GetDynamicValue<string>("ReleaseMOConvertRule", null);
                        if (!prdMoConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            formIdConvertRuleIdMaps.Add("PRD_MO", prdMoConvertRuleId);
                        }
                        string subReqConvertRuleId = result.GetDynamicValue<string>("ReleaseROConvertRule", null);
                        if (!subReqConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            formIdConvertRuleIdMaps.Add("SUB_SUBREQORDER", subReqConvertRuleId);
                        }
                        string purReqConvertRuleId = result.GetDynamicValue<string>("ReleasePRConvertRule", null);
                        if (!purReqConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            formIdConvertRuleIdMaps.Add("PUR_Requisition", purReqConvertRuleId);
                        }
                        option.ActionOption.SetVariableValue("FormIdConvertRuleIdMaps", formIdConvertRuleIdMaps);
                        // Release runs inside the callback, after the rule map has been set on the
                        // option.
                        IOperationResult result1 = PlanOrderServiceHelper.Release(this.Context, planItems, option);
                        FormUtils.ShowOperationResult(this.View, result1, (IOperationResult opResult) =>
                        {
                            // The callback runs after the result dialog closes, so the view is
                            // checked for null before it is refreshed.
                            if (this.View != null)
                            {
                                this.View.Refresh();
                            }
                        });
                    }
                });
                // Returning here keeps the direct release below from also running while the rule
                // form is open.
                return;
            }
            else
            {
                resultData = PlanOrderServiceHelper.Release(this.Context, planItems, option);
            }
            // Shows the result of the direct release and refreshes the bill once the dialog is
            // closed.
            FormUtils.ShowOperationResult(this.View, resultData, (IOperationResult opResult) =>
            {
                if (this.View != null)
                {
                    this.View.Refresh();
                }
            });
            return;
        }

        #region 计划订单投放日志
        /// <summary>
        /// 计划订单投放日志
        /// </summary>
        /// <param name="strDesc"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        protected LogObject GetLogObject(string strDesc, string pkValue = "")
        {
            // Loads the plan order metadata to fill the log's object type and subsystem from its
            // form. The operation name is the localized release text, and pkValue defaults to
            // empty.
            FormMetadata formMeta = MetaDataServiceHelper.Load(this.Context, "PLN_PLANORDER", true) as FormMetadata;
            LogObject obj = new LogObject
            {
                pkValue = pkValue,
                Description = strDesc,
                OperateName = ResManager.LoadKDString("投放", "015098000033571", SubSystemType.MFG),
                ObjectTypeId = formMeta.BusinessInfo.GetForm().Id,
                SubSystemId = formMeta.BusinessInfo.GetForm().SubsysId,
                Environment = OperatingEnvironment.KDC
            };
            return obj;
        }
        #endregion

        #region 拆分
        /// <summary>
        /// 显示拆分的弹框
        /// </summary>
        private void ShowSplitForm()
        {
            // 有新增权限才能拆分
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject { Id = "PLN_PLANORDER" }, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!permissionAuthResult.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行拆分！","015098000002901", SubSystemType.MFG), "");
                return;
            }
            // 单据状态为已暂存不能进行拆分操作
            string documentStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus", -1, null, null);
            // Saved-only bills ("Z", compared case-insensitively) cannot be split; every other
            // document status passes this gate.
            if (StringUtils.EqualsIgnoreCase(documentStatus, "Z"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据状态为暂存，不能进行拆分操作。", "015098030041072", SubSystemType.MFG), "");
                return;
            }
            // 业务状态为供应确认，需求确认，计划三种状态时才可修改
            string status = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseStatus", -1, null, null);
            // Only release statuses "0", "1" and "2" pass; any other value, including a later
            // release state, is rejected.
            if (!(status.Equals("0") || status.Equals("1") || status.Equals("2")))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("业务状态不为计划、需求确认、供应确认，不能进行拆分操作。", "015098030041073", SubSystemType.MFG), "");
                return;
            }

            //开启临时修改，先把对应的网控启用,开启临时修改时，不重启MRP
            if (!StartNetworkCtrl(this.Context, this.View.Model.GetPKValue()))
            {
                return;
            }

            // 增加Session标记
            this.View.Session.Remove("PlanOrder_SessionKey");
            this.View.Session.Add("PlanOrder_SessionKey", this.View.Model.DataObject);

            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "PLN_PLANORDERSPLIT";
            showParameter.CustomParams.Add("SPLITFORM_PARAMETER", "PlanOrder_SessionKey");
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.ParentPageId = this.View.PageId;
            // The network control is committed after CreateSplitPlanOrder whether or not the split
            // form returned data.
            this.View.ShowForm(showParameter, resultData =>
            {
                CreateSplitPlanOrder(resultData);
                CommitNetworkCtrl(this.Context, this.NetworkCtrlResults);
            });
        }

        /// <summary>
        /// 根据返回结果生成拆分的计划订单
        /// </summary>
        /// <param name="formResult"></param>
        public virtual void CreateSplitPlanOrder(FormResult formResult)
        {
            // Does nothing when the split form returned no data or the bill has no primary key.
            // Otherwise the returned rows are cast to a DynamicObjectCollection and sent with the
            // key to SplitAction.
            if (formResult.ReturnData != null)
            {
                object pkId = this.View.Model.GetPKValue();
                if (pkId == null)
                {
                    return;
                }
                DynamicObjectCollection entryData = (DynamicObjectCollection)formResult.ReturnData;
                IOperationResult obj = PlanOrderServiceHelper.SplitAction(this.Context, Convert.ToInt64(pkId), entryData);
                if (!obj.IsSuccess)
                {
                    // On failure, each validation error is copied into OperateResult as a failed
                    // row so the batch tips form lists it. The view is not refreshed in this case.
                    foreach (var item in obj.ValidationErrors)
                    {
                        obj.OperateResult.Add(new OperateResult
                        {
                            SuccessStatus = false,
                            Message = item.Message,
                            PKValue = item.BillPKID,
                            Name = item.Title
                        });
                    }
                    this.View.ShowOperateResult(obj.OperateResult, "BOS_BatchTips");
                    return;
                }
                // On success the bill is refreshed only after the result dialog is closed.
                this.View.ShowOperateResult(obj.OperateResult, resultData => { this.View.Refresh(); }, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 临时修改，启用本次网控，该方法会直接返回成功
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        protected bool StartNetworkCtrl(Context ctx, Object pkId)
        {
            // Builds a filter for started network control definitions with meta object
            // PLN_PLANORDER, operation SplitBill and type 6. The first match, or null if none, is
            // passed to BeginNetCtrl.
            var filterCondition = @" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ";
            filterCondition = string.Format(filterCondition, "PLN_PLANORDER", "SplitBill", 6);
            // 通过单据元数据找到网控方案，没有则默认启用
            var networkInfo = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, filterCondition).FirstOrDefault();

            NetWorkRunTimeParam netParam = new NetWorkRunTimeParam();
            netParam.BillName = new LocaleValue(ResManager.LoadKDString("计划订单","015098000002904",SubSystemType.MFG), 2052);
            netParam.InterID = pkId.ToString();
            // The description joins the localized bill name, FBillNo and the localized split text
            // with hyphens, for example "<bill name>-<FBillNo>-<split>".
            netParam.OperationDesc = ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG) + "-" +
                                     MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo", -1, null, null) + "-" + ResManager.LoadKDString("拆分","015098000002905",SubSystemType.MFG);
            netParam.OperationName = new LocaleValue(ResManager.LoadKDString("拆分", "015098000002905", SubSystemType.MFG), 2052);
            var reslut = NetworkCtrlServiceHelper.BeginNetCtrl(ctx, networkInfo, netParam);
            // Replaces NetworkCtrlResults with a one-element list; CommitNetworkCtrl later
            // receives this same list from ShowSplitForm.
            this.NetworkCtrlResults = new List<NetworkCtrlResult>();
            this.NetworkCtrlResults.Add(reslut);
            RemoveEditNetworkMonitorInfo(ctx, this.NetworkCtrlResults);

            // The success flag is read after RemoveEditNetworkMonitorInfo has run. A start that
            // failed only because of this view's own edit tasks therefore counts as success.
            if (!this.NetworkCtrlResults.FirstOrDefault().StartSuccess)
            {
                this.View.ShowMessage(reslut.Message, MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 发车
        /// </summary>
        /// <param name="ctx"></param>
        protected virtual void CommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> NetworkCtrlResults)
        {
            //发车
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, NetworkCtrlResults);
        }

        /// <summary>
        /// 临时修改打开网控的方法，会把BOM的网控也打开，需要把BOM的移除掉，所以需要重写NetworkCtrlResults的这步
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="results"></param>
        private void RemoveEditNetworkMonitorInfo(Context ctx, List<NetworkCtrlResult> results)
        {
            //当前实体的网控任务
            List<NetworkCtrlResult> curNetWorkResult = this.View.NetworkCtrlResults;
            // Nothing can be filtered when either the new results or the view's own tasks are
            // empty.
            if (ListUtils.IsEmpty(results) || ListUtils.IsEmpty(curNetWorkResult))
            {
                return;
            }
            // Task ids of the network controls this view already holds; a conflict is dropped only
            // if its Id is one of these and its Token equals the current ContextId.
            List<string> editNetCtrlIds = new List<string>(curNetWorkResult.Select(p => p.TaskID));
            foreach (var item in results)
            {
                if (!item.StartSuccess)
                {
                    // For example, a failed result has two conflicts, one from this view's edit
                    // task in the same context and one from another session. Only the first is
                    // removed, so the result stays failed.
                    IEnumerable<NetWorkCtrlMonitorInfo> editMonitors = item.ConflictMonitorInfos
                        .Where(p => editNetCtrlIds.Contains(p.Id))
                        .Where(p => p.Token == ctx.ContextId);
                    // ToList snapshots the matches before removal, so the collection is not
                    // changed while the query over it is being enumerated.
                    foreach( var editMonitor in editMonitors.ToList())
                    {
                        item.ConflictMonitorInfos.Remove(editMonitor);
                    }
                    // Once no conflicts remain, the failed start is marked successful.
                    if (item.ConflictMonitorInfos.Count == 0)
                    {
                        item.StartSuccess = true;
                    }
                }
            }
        }

        private List<string> displayItems = new List<string>();
        private List<long> bomMaterialIds = new List<long>();
        private Dictionary<string, BomExpandResult> BomExpandResultGroups = new Dictionary<string, BomExpandResult>();
        #endregion
    }
}
