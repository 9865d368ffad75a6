/*
 * Reacts to finished operations on the production order list, and holds the checks and navigation
 * helpers that list uses. AfterDoOperation branches on the upper-cased operation key. Successful
 * undo-status operations clear the force-close reason. Status operations set a flag that triggers
 * one view refresh at the end. A few keys do their own work: calculating schedule sequence
 * numbers, opening the schedule form, or writing the force-close reason onto loaded orders. When
 * the list has no selected rows, the undo and force-close branches fall back to the class fields
 * closeMoEntryIds, closeMoIds and dicCloseMoEntryIds. ViewPPBOMBill maps the selected entry to the
 * main-product row of its group, looks up that row's material list bill, and opens it only after
 * function-permission, data-rule and detail-permission checks pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BusinessFlow;
using Kingdee.BOS.Core.List.PlugIn.Args;
using MOStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// 操作执行之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // The base class handles the event first, so its work is done before this plug-in's
            // branches run.
            base.AfterDoOperation(e);

            // Collects whether any branch wants a refresh, so the whole view refreshes at most
            // once, after the switch.
            bool isRefresh = false;
            // Upper-casing lets the comparisons below use upper-case literals only; for example,
            // "UndoToPlan" becomes "UNDOTOPLAN".
            string currentOpKey = e.Operation.Operation.ToString().ToUpper();

            #region 操作处理

            // Reasons are cleared only when the result exists and reports success, while the
            // switch below runs whatever the outcome was.
            if (!ObjectUtils.IsNullOrEmpty(e.OperationResult) && e.OperationResult.IsSuccess)
            {
                // 反确认、反下达、反开始、反完，删除 强制关闭原因字段中的内容
                if (currentOpKey.Equals("UNDOTOPLAN") || currentOpKey.Equals("UNDOTOPLANCONFIRM") || currentOpKey.Equals("UNDOTORELEASE") || currentOpKey.Equals("UNDOTOSTART") || currentOpKey.Equals("UNDOTOFINISH"))
                {
                    // Entry primary keys of the selected rows arrive as strings and are converted
                    // to long for the service call.
                    List<long> moEntryIds = ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
                    if (!ListUtils.IsEmpty(moEntryIds))
                    {
                        // Selected rows take precedence, so the fallback field is used only when
                        // nothing is selected.
                        MOServiceHelper.ClearForceCloseReason(this.Context, moEntryIds);
                    }
                    else if (!ListUtils.IsEmpty(closeMoEntryIds))
                    {
                        // Fallback for an empty selection; when both lists are empty, no reason is
                        // cleared.
                        MOServiceHelper.ClearForceCloseReason(this.Context, closeMoEntryIds);
                    }
                }
            }

            #endregion

            #region 单据状态按钮刷新
            // Picks the follow-up work by operation key; keys not listed do nothing here and cause
            // no refresh.
            switch (currentOpKey)
            {
                case "PLANCONFIRM":
                case "TOPLANCONFIRM":
                case "UNDOTOPLANCONFIRM":
                case "UNRELEASE":
                case "UNPLANCONFIRM":
                case "UNDOTOPLAN":
                case "RELEASE":
                case "TORELEASE":
                case "UNDOTORELEASE":
                case "UNSTART":
                case "UNDOTOFINISH":
                case "UNCLOSEMO":
                case "TOFINISH":
                case "FINISH":
                case "UNDOTOSTART":
                case "UNFINISH":
                case "START":
                case "TOSTART":
                case "TOCLOSE":
                case "CLOSEMO":
                case "AUDIT":
                    {
                        isRefresh = true;
                    }
                    break;
                // Suspend and unsuspend only mark the view for the single refresh at the end.
                case "SUSPEND":
                case "UNSUSPEND":
                    {
                        isRefresh = true;
                    }
                    break;
                case "BUSINESSFLOW":
                    BusinessFlowUtils.ViewBusinessFlow(this.View);
                    break;
                case "CALCSCHESEQ":
                    {
                        // When no order qualifies, the else branch shows a notice and no
                        // calculation is made.
                        var validateMos = GetValidateMos(Context);
                        if (validateMos.Count > 0)
                        {
                            var succMos = new List<string>();
                            var operateResultCollection = new OperateResultCollection();

                            // succMos is passed by reference and filled by the call; failures come
                            // back through the operation result.
                            IOperationResult operateResult = MoPriorityCalcServiceHelper.CalcMo(Context, validateMos, ref succMos);
                            var failResult = operateResult.OperateResult.GetFailResult();
                            foreach (var failure in failResult)
                            {
                                operateResultCollection.Add(failure);
                            }
                            // Each id returned in succMos is added as a failed entry carrying the
                            // missing production-line relation message, so those ids appear among
                            // the failures in the batch tips.
                            foreach (var succMoId in succMos)
                            {
                                var noFCSConfigResult = new OperateResult();
                                noFCSConfigResult.Message = string.Format(ResManager.LoadKDString("物料{0} 未找到柔性产线与物料关系，产线设置失败！", "015078000020003", SubSystemType.PRD), succMoId);
                                noFCSConfigResult.SuccessStatus = false;
                                operateResultCollection.Add(noFCSConfigResult);
                            }
                            OperateResult succResult = new OperateResult();
                            // The count is validateMos.Count minus the failure count only; for
                            // example, 10 orders with 2 failures reports 8, and ids in succMos are
                            // not subtracted.
                            succResult.Message = string.Format(ResManager.LoadKDString("完成{0}条生产订单排程序号的计算！", "015078000011677", SubSystemType.PRD), validateMos.Count - failResult.Count);
                            operateResultCollection.Add(succResult);

                            if (operateResultCollection.Count > 0)
                            {
                                this.View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                            }
                            // Reloads the list rows so the new sequence numbers show; the break
                            // leaves the case before the else branch.
                            ListView.Refresh();
                            break;
                        }
                        else
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("未找到符合条件的生产订单！", "015078000020005", SubSystemType.PRD), "", MessageBoxType.Notice);
                        }
                        break;
                    }
                case "MOSCHEDULE":
                    {
                        // Opens the schedule form in a new main tab and passes the user's
                        // DataFliterPara parameter as OrgRangeOption; when that parameter is
                        // unset, null is passed.
                        DynamicFormShowParameter para = new DynamicFormShowParameter();
                        para.FormId = "PRD_MOSchedule";
                        para.ParentPageId = this.View.PageId;
                        para.OpenStyle.ShowType = ShowType.MainNewTabPage;
                        para.CustomParams.Add("OrgRangeOption", MFGBillUtil.GetUserParam<string>(this.View, "DataFliterPara", null));
                        this.View.ShowForm(para);
                        break;
                    }
                case "FORCECLOSE":
                    {
                        // Header keys and entry keys are read separately; entry keys become
                        // dictionary keys converted to long, and ToDictionary throws if two
                        // entries convert to the same value.
                        string[] priKeys = ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                        Dictionary<long, string> moEntryIds = ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToDictionary(x => x.ConvertTo<long>(0));
                        // The fallback applies only when no header key is selected and closeMoIds
                        // has items; both key sets are then replaced together, so they describe
                        // the same orders.
                        if (ListUtils.IsEmpty(priKeys) && !ListUtils.IsEmpty(closeMoIds))
                        {
                            priKeys = closeMoIds;
                            moEntryIds = dicCloseMoEntryIds;
                        }

                        // Full order objects are loaded so that their TreeEntity rows can be
                        // edited and saved back as whole bills.
                        FormMetadata billMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO");
                        DynamicObject[] varObject = BusinessDataServiceHelper.Load(this.Context, priKeys, billMetadata.BusinessInfo.GetDynamicObjectType());
                        foreach (DynamicObject item in varObject)
                        {
                            List<DynamicObject> entryData = item.GetDynamicValue<DynamicObjectCollection>("TreeEntity").ToList();
                            entryData.ForEach(t =>
                            {
                                // Only entries that are both selected and in KdClose status start
                                // the update. For example, a closed main row in group 2 writes the
                                // reason to itself and to every row in group 2 whose ProductType
                                // is not MainPrdType, whether or not those rows are selected or
                                // closed.
                                if (moEntryIds.ContainsKey(t.GetDynamicValue<long>("Id")) && t.GetDynamicValue<int>("Status") == (int)MOStatus.KdClose)
                                {
                                    t.SetDynamicObjectItemValue("CloseReason", forceCloseReason);
                                    int iGroupNo = t.GetDynamicValue<int>("Group");
                                    List<DynamicObject> noProductRows = entryData.Where(g => g.GetDynamicValue<int>("Group") == iGroupNo && g.GetDynamicValue<int>("ProductType") != (int)Enums.Enu_MO_PrdType.MainPrdType).ToList();
                                    noProductRows.ForEach(o => o.SetDynamicObjectItemValue("CloseReason", forceCloseReason));
                                }
                            });
                        }
                        // Save is skipped when the load returned no objects, which includes the
                        // case where neither selected nor fallback keys existed.
                        if (!ListUtils.IsEmpty(varObject))
                        {
                            BusinessDataServiceHelper.Save(this.Context, varObject);
                        }
                    }
                    break;
            }
            #endregion

            // One refresh covers every status case that set the flag.
            if (isRefresh)
                this.View.Refresh();
        }
        /// <summary>
        /// 操作验证规则
        /// </summary>
        /// <returns></returns>
        private bool Validate()
        {
            // 定义规则一提示信息集合：当前已关联检验单的生产订单分录
            List<string> ruleOneTipList = new List<string>();

            // 获取选中行的主键
            List<long> selectedIds = this.ListView.CanDealWithRows.Select(row => Convert.ToInt64(row.FieldValues.Where(f => f.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault().Value)).ToList();

            // 获取关联检验单的所有生产订单
            DynamicObjectCollection moRptColl = MOServiceHelper.GetMoRptInfoByEntryId(Context, selectedIds);

            // Each selected row's key is read from its FTreeEntity field value; a missing field
            // gives 0 because Convert.ToInt64(null) returns 0. When no selected entry has
            // inspection data, the check passes at once.
            if (ListUtils.IsEmpty(moRptColl))
            {
                return true;
            }

            // 以生产订单分录主键为key
            Dictionary<long, DynamicObject> moRptDictionary = moRptColl.ToDictionary(o => o.GetDynamicValue<long>("MOENTRYID"));

            // 遍历选中行记录，匹配检验单分录主键
            foreach (var selectedRow in this.ListView.CanDealWithRows)
            {
                // The dictionary built above requires each MOENTRYID to appear once in the query
                // result; a repeated id would make ToDictionary throw.
                long iSelectedPKey = Convert.ToInt64(selectedRow.FieldValues.Where(f => f.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault().Value);
                if (moRptDictionary.Keys.Contains(iSelectedPKey))
                {
                    DynamicObject moDataRow;
                    moRptDictionary.TryGetValue(iSelectedPKey, out moDataRow);
                    // 当前选中行分录行号
                    int moEntrySeq = moDataRow.GetDynamicValue<int>("MOSEQ");
                    // 拼接提示字符串
                    string ruleonetip = string.Format(ResManager.LoadKDString("编号为{0}的生产订单的第{1}条分录;", "015078000018566", Kingdee.BOS.Resource.SubSystemType.PRD), selectedRow.BillNo, moEntrySeq);
                    // One tip per selected row whose entry key has inspection data, using the bill
                    // number and the entry sequence from the query row.
                    ruleOneTipList.Add(ruleonetip);
                }
            }
            //// -------- 规则一：判断当前选中生产订单分录，是否已经关联检验单
            if (!ListUtils.IsEmpty(ruleOneTipList))
            {
                StringBuilder tips = new StringBuilder();
                tips.AppendLine(ResManager.LoadKDString("以下生产订单分录已经关联检验单，不可进行紧急放行操作！", "015078000025182", Kingdee.BOS.Resource.SubSystemType.PRD));

                // Tips are numbered from 1; for example, two matches produce the heading followed
                // by lines starting "1，" and "2，".
                int iCount = 1;

                foreach (var item in ruleOneTipList)
                {
                    tips.AppendLine(iCount.ToString() + "，" + item);
                    iCount++;
                }
                this.View.ShowErrMessage(tips.ToString(), "", MessageBoxType.Notice);

                // Returns false after the message so that the caller stops the operation.
                return false;
            }
            return true;
        }
        private bool IsEnableReserve()
        {
            // 获取当前组织
            long ctxOrgId = this.Context.CurrentOrganizationInfo.ID;

            // 获取生产任务订单参数中的 是否启用发料预留
            bool IsEnableReserve = MFGServiceHelper.GetSystemProfile<Boolean>(this.Context, ctxOrgId, "MFG_PLNParam", "IsEnableReserve", false);

            // Returns the IsEnableReserve value from the MFG_PLNParam profile of the current
            // organization, or false when it is not set.
            return IsEnableReserve;
        }

        #region 用料清单校验
        /// <summary>
        /// 判断用户对用料清单的功能权限
        /// </summary>
        /// <param name="permissionId"></param>
        /// <returns></returns>
        private bool GetPPBomAuthResult(Context ctx, string status)
        {
            // Checks the function permission for the given permission item on the PRD_PPBOM
            // business object and returns only the Passed flag.
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject { Id = "PRD_PPBOM" }, status);
            return authResult.Passed;
        }
        /// <summary>
        /// 根据权限方案获取用料清单过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataRuleFilterObject GetPPBomFilterByPermisson(Context ctx, string status)
        {
            FormMetadata billMetadata = (FormMetadata)MetaDataServiceHelper.Load(ctx, "PRD_PPBOM");
            DataRuleFilterParamenter paramenter = new DataRuleFilterParamenter("PRD_PPBOM");
            // PermissionItemId is set only when status equals this item id; for any other value,
            // such as the second id used in ViewPPBOMBill, the parameter keeps its default item.
            if (StringUtils.EqualsIgnoreCase(status, "f323992d896745fbaab4a2717c79ce2e"))
            {
                paramenter.PermissionItemId = "f323992d896745fbaab4a2717c79ce2e";
            }
            paramenter.BusinessInfo = billMetadata.BusinessInfo;
            return PermissionServiceHelper.LoadDataRuleFilter(this.Context, paramenter);
        }

        /// <summary>
        /// 获取满足权限的生产用料清单数据
        /// </summary>
        /// <param name="ruleFilter"></param>
        /// <param name="ppBomPKey"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetPPBomByPermisson(Context ctx,
            DataRuleFilterObject ruleFilter, long ppBomPKey)
        {
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter();
            paramenter.FormId = "PRD_PPBOM";
            // The data-rule filter is joined with the bill-id condition using AND, and only FID is
            // selected. A non-empty result means the bill lies inside the rule's scope.
            paramenter.FilterClauseWihtKey = StringUtils.JoinFilterString(ruleFilter.FilterString, string.Format(" FID = {0} ", ppBomPKey), "AND");
            paramenter.SelectItems.Add(new SelectorItemInfo("FID"));

            var ppBomDynCollection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramenter);

            return ppBomDynCollection;
        }


        /// <summary>
        /// 查看用料清单单据
        /// </summary>
        private void ViewPPBOMBill()
        {
            // 当前选择行的主键
            string strPrimaryKey = "";

            // 当前选择行分录主键
            string lMOEntryID = "";

            // 分录字段主键的标识名
            string strEntityPKey = string.Format("{0}_{1}", "FTreeEntity", "FEntryID");

            // 获取当前选择行的行信息
            if (this.ListView.CurrentSelectedRowInfo != null)
            {
                // Both keys stay empty when there is no current row, which sends control to the
                // "select a row" error at the end.
                strPrimaryKey = this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                lMOEntryID = this.ListView.CurrentSelectedRowInfo.EntryPrimaryKeyValue;
            }

            // 检查该分录是否存在(升级,分录不显示问题  以分录处显示的为主)
            if (!string.IsNullOrEmpty(lMOEntryID))
            {
                // Reads every entry row of the selected order so that the group's main-product row
                // can be found among them.
                string whereSql = string.Format("{0}={1}", "FID", strPrimaryKey);
                // 查询投料分录行
                List<SelectorItemInfo> fieldKeys = SelectorItemInfo.CreateItems(strEntityPKey, "FGroup", "FProductType", "FStatus");
                DynamicObjectCollection dataSetEntitys = MFGServiceHelper.GetDynamicObjectCollection(
                this.Context, new QueryBuilderParemeter
                {
                    FormId = "PRD_MO",
                    SelectItems = fieldKeys,
                    FilterClauseWihtKey = whereSql
                }, null);

                if (dataSetEntitys != null && dataSetEntitys.Count > 0)
                {
                    int iGroupNo = 0;
                    // If the selected entry is not among the rows, iGroupNo stays 0 and the
                    // main-product row of group 0 is searched.
                    DynamicObject curRowEntity = dataSetEntitys.FirstOrDefault(k => k.GetDynamicObjectItemValue<long>(strEntityPKey) == Convert.ToInt64(lMOEntryID));
                    if (curRowEntity != null)
                    {
                        iGroupNo = curRowEntity.GetDynamicObjectItemValue<int>("FGroup");
                    }
                    // Uses -1 as the default group, so rows without a group value never match
                    // group 0.
                    DynamicObject bomRow = dataSetEntitys.Where(o => o.GetDynamicObjectItemValue<int>("FGroup", -1) == iGroupNo && o.GetDynamicObjectItemValue<int>("FProductType") == (int)Enums.Enu_MO_PrdType.MainPrdType).FirstOrDefault();

                    if (bomRow != null)
                    {
                        // The selected key is replaced by the main-product row's entry key,
                        // because the material list is looked up by that entry.
                        lMOEntryID = Convert.ToString(bomRow.GetDynamicObjectItemValue<long>(strEntityPKey));

                        // 当前选中生产订单分录查找对应生产用料清单
                        long ppBomPKey = PPBOGaldeRoHelper.GetPPBOMPKeyByMOEntryID(this.Context, Convert.ToInt64(lMOEntryID));

                        // 生产用料清单动态表单
                        BillShowParameter showParameter = new BillShowParameter
                        {
                            FormId = "PRD_PPBOM",
                            ParentPageId = this.View.PageId,
                            MultiSelect = false,
                            PKey = ppBomPKey.ToString()
                        };
                        // Custom parameters are passed to the opened bill form.
                        showParameter.CustomParams["INVALIDTIP"] = ResManager.LoadKDString("生产用料清单", "015078000002364", Kingdee.BOS.Resource.SubSystemType.PRD);
                        showParameter.CustomParams["ISFROMMOVIEW"] = "true";
                        // A key greater than 0 means a material list was found; 0 or less shows
                        // the "no material list" error instead.
                        if (ppBomPKey > 0)
                        {
                            // 生产用料清单数据权限过滤
                            if (GetPPBomAuthResult(this.Context, "f323992d896745fbaab4a2717c79ce2e"))
                            {
                                DataRuleFilterObject ruleFilter = GetPPBomFilterByPermisson(this.Context, "f323992d896745fbaab4a2717c79ce2e");
                                DynamicObjectCollection dynColl = GetPPBomByPermisson(this.Context, ruleFilter, ppBomPKey);
                                if (ListUtils.IsEmpty(dynColl))
                                {
                                    // A refusal needs the second item's function permission to
                                    // pass while its rule still hides the bill; if that function
                                    // permission fails, control continues to the detail check.
                                    if (GetPPBomAuthResult(this.Context, "6e44119a58cb4a8e86f6c385e14a17ad"))
                                    {
                                        DataRuleFilterObject ruleFilter1 = GetPPBomFilterByPermisson(this.Context, "6e44119a58cb4a8e86f6c385e14a17ad");
                                        DynamicObjectCollection dynColl1 = GetPPBomByPermisson(this.Context, ruleFilter1, ppBomPKey);
                                        if (ListUtils.IsEmpty(dynColl1))
                                        {
                                            this.View.ShowWarnningMessage(
                                                ResManager.LoadKDString("你没有当前用料清单的权限!", "015078000012656", Kingdee.BOS.Resource.SubSystemType.PRD));

                                            return;
                                        }

                                    }
                                }
                                else
                                {
                                    // 设置弹窗表单可以更改或者取消
                                    showParameter.CustomParams["DEFAULTEDITED"] = "true";
                                }
                            }

                            // 当前单据是否存在无权明细
                            var dataRulePassed = MFGCommonUtil.GetAuthDetailDataRulePassed(this.Context, "PRD_PPBOM", new List<long>() { ppBomPKey });
                            // The detail-permission check runs on every path that gets this far,
                            // and any unauthorized detail row blocks the form.
                            if (!dataRulePassed)
                            {
                                // 显示弹窗提示
                                string message = "单据内容存在无权限明细数据，不允许查看，请从列表查看。";
                                this.View.ShowWarnningMessage(message);
                                return;
                            }

                            // Opens the material list with the parameters gathered above;
                            // DEFAULTEDITED is present only when the first data rule matched.
                            BusinessUtils.ShowBillForm(this.View, showParameter, null, null);

                        }
                        else
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单分录没有对应的生产用料清单！", "015078000002369", Kingdee.BOS.Resource.SubSystemType.PRD), Consts.ERROR_TITLE, MessageBoxType.Notice);
                        }
                    }
                    else
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单分录没有对应的生产用料清单！", "015078000002369", Kingdee.BOS.Resource.SubSystemType.PRD), Consts.ERROR_TITLE, MessageBoxType.Notice);
                    }
                }
            }
            else
            {

                // Reached when the current row has no entry key, for example when no row is
                // selected.
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单明细分录！", "015078000002370", Kingdee.BOS.Resource.SubSystemType.PRD), Consts.ERROR_TITLE, MessageBoxType.Notice);
            }
        }
        #endregion

    }
}
