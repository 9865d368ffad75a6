/*
 * Handles the toolbar and button clicks of an MRP compute wizard. Most handlers open a child form
 * and pass data to it through keys in View.Session, such as FormInputParam,
 * MaterialIdsForIntegrityCheck, isFromBOM and ResultData. Others call a service helper and report
 * the outcome with an advisory message. Operations that change data are blocked for query-only
 * users, and clearing reservations also needs a Yes confirmation. The cancel and finish handlers
 * share class state with the compute run: MrpCancellationTokenSource is signalled on cancel, and
 * _catchThreadException stops the summary reports from opening.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算向导  插件
    /// </summary>
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// 录计划区
        /// </summary>
        private void BarItemClick_SelPA()
        {
            /*
             * 如果是分层运算 就必须选择计划区
             */
            var baseDataField = base.View.BillBusinessInfo.GetField("FSchemaId") as BaseDataField;
            // The schema selected in FSchemaId decides whether plan areas apply, so its full data
            // view is loaded before anything else.
            var schemaId = this.Model.GetValue<long>(baseDataField.Key);
            var schemaData = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, schemaId);
            //非分层计划 就不用选计划区
            if (!schemaData.IsHierPlan)
            {
                // Non-hierarchical schemas stop here with an advisory message, and no selection
                // form is opened.
                base.View.ShowMessage(ResManager.LoadKDString("非分层计划时不需要选择计划区!", "015098000002955", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
            }
            else
            {
                // The row count is read once, when the button is clicked, not when the selection
                // form returns; the callback below updates it as it adds rows.
                int rowIndex = base.View.Model.GetEntryRowCount("FEntityPWS");
                DynamicFormShowParameter dynamicFormShowParameter = new BillShowParameter();
                // The plan area graph form runs in single-select mode; its options reach it
                // through the FormInputParam session entry set below, not through the show
                // parameter.
                dynamicFormShowParameter.FormId = "PLN_PWSTOPOGRAPH";
                dynamicFormShowParameter.ParentPageId = base.View.PageId;
                dynamicFormShowParameter.MultiSelect = false;
                ShowPlanAreaGraphOption showPlanAreaGraphOption = new ShowPlanAreaGraphOption();
                showPlanAreaGraphOption.IsShowList = true;
                showPlanAreaGraphOption.IsShowCanRunInfo = true;
                // 设置好 PlanSchemaDataView 里面所有涉及到的组织参数
                List<long> prdOrgIds = new List<long>();
                // Organizations come from both the demand side and the supply side of every plan
                // area option, and nothing removes duplicates, so an organization on both sides
                // appears twice in PrdOrgIds.
                prdOrgIds.AddRange(schemaData.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList());
                prdOrgIds.AddRange(schemaData.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList());
                showPlanAreaGraphOption.PrdOrgIds = prdOrgIds;
                if (showPlanAreaGraphOption != null)
                {
                    base.View.Session["FormInputParam"] = showPlanAreaGraphOption;
                }
                // The callback runs only after the child form closes; a null ReturnData, as when
                // nothing is returned, leaves the entry untouched.
                base.View.ShowForm(dynamicFormShowParameter, delegate (FormResult result)
                {
                    if (null != result.ReturnData)
                    {
                        ListSelectedRow[] source = (ListSelectedRow[])result.ReturnData;
                        Entity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntityPWS");
                        // Primary keys of the selected rows are turned into longs so the service
                        // can compare them with the plan areas already on the model's data object.
                        var cherryPickingPlanAreaIds = source.Select(m => Convert.ToInt64(m.PrimaryKeyValue)).ToList();
                        // 如果计划区列表中包含用户已经录的计划区，那么就不录，返回
                        // 查询计划区列表中是否有相同的计划区
                        Boolean result1 = PlanAreaServiceHelper.IsPAConstainsSelectIds(base.Context, base.View.BusinessInfo, base.View.Model.DataObject, cherryPickingPlanAreaIds);
                        // New rows are added only when the service returns true; a false result
                        // means the selection matched areas already entered, and only a message is
                        // shown.
                        if (result1)
                        {
                            for (int i = 0; i < source.Length; i++)
                            {
                                ListSelectedRow listSelectedRow = source[i];
                                // 如果当前单据体没有明细行，默认新建一行
                                if (rowIndex == 0)
                                {
                                    // With no existing rows, -1 is passed as the insert position.
                                    base.View.Model.CreateNewEntryRow(entryEntity, -1);
                                }
                                else
                                {
                                    base.View.Model.CreateNewEntryRow(entryEntity, rowIndex);
                                }
                                // After each insert, rowIndex is reset to the last row index, and
                                // that row is the one that receives FPlanArea and is refreshed.
                                rowIndex = base.View.Model.GetEntryRowCount(entryEntity.Key) - 1;
                                base.View.Model.DataChanged = false;
                                base.View.Model.SetValue("FPlanArea", listSelectedRow.PrimaryKeyValue, rowIndex);
                                base.View.UpdateView("FEntityPWS", rowIndex);
                            }
                        }
                        else
                        {
                            base.View.ShowMessage(ResManager.LoadKDString("选中的计划区与已录计划区相同!", "015098000002881", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 删除分录
        /// </summary>
        private void BarItemClick_DelEntity()
        {
            // 删除分录
            base.View.Model.DeleteEntryData("FEntity");
        }

        /// <summary>
        /// 清除计划作用域元数据缓存
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FClearMrpCache(ButtonClickEventArgs e)
        {
            // Any exception from either cache clear is caught and discarded, so the user gets no
            // message on success or on failure.
            try
            {
                // 清除移动计划作用域缓存
                MrpComputeServiceHelper.CleareMrpMetaDataCache(base.Context);
                // 清除单据的元数据缓存
                MFGServiceHelper.ClearMFGCacheData(base.Context);
            }
            catch
            { }
        }

        /// <summary>
        /// BOM嵌套检查
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnBomNestCheck(ButtonClickEventArgs e)
        {
            // BOM nesting check and BOM integrity check open the same PLN_MAINTAINLLC form; they
            // differ only in the isFromBOM session flag and the caption.
            DynamicFormShowParameter billShowParameter = new BillShowParameter();   //显示BOM维护界面
            billShowParameter.FormId = "PLN_MAINTAINLLC";   //物料清单
            billShowParameter.ParentPageId = base.View.PageId;
            billShowParameter.MultiSelect = false;

            // The material ids taken from the demand entries are wrapped in an OperateOption for
            // the child form.
            OperateOption operateOption = this.GetMaterialIdsByInDemand();

            // When no option is produced, the nesting check opens nothing, unlike the integrity
            // check below, which stores the option without testing it.
            if (ObjectUtils.IsNullOrEmpty(operateOption))
                return;

            // Testing for the key before assigning keeps a single entry per key, and a later click
            // overwrites the earlier value.
            if (base.View.Session.ContainsKey("MaterialIdsForIntegrityCheck"))
                base.View.Session["MaterialIdsForIntegrityCheck"] = operateOption;
            else
                base.View.Session.Add("MaterialIdsForIntegrityCheck", operateOption);

            // False marks this opening as the nesting check, not the integrity check.
            if (base.View.Session.ContainsKey("isFromBOM"))
                base.View.Session["isFromBOM"] = false;
            else
                base.View.Session.Add("isFromBOM", false);



            base.View.ShowForm(billShowParameter);
        }


        /// <summary>
        /// 低位码运算
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnMaintainLLC(ButtonClickEventArgs e)
        {
            // The low-level code option is built from the PLN_MAINTAINLLC form metadata;
            // substitutes are included and the detail display is switched off before the codes are
            // generated.
            FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_MAINTAINLLC");
            var option = new LowestBomCodeOption(formMetadata);
            option.IncludeSubstitute = true;
            option.IsShowDetail = false;
            var result = BomCheckServiceHelper.GenerateLowestBomCode(base.Context, option);
            if (result.IsSuccess)
            {
                base.View.ShowMessage(ResManager.LoadKDString("低位码运算成功!", "015098000002956", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
            }
            else
            {
                // A failed generation points the user to the BOM nesting check, because nested
                // BOMs are the failure case this message names.
                base.View.ShowMessage(ResManager.LoadKDString("低位码运算失败，请进行BOM嵌套检查!", "015098000002957", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// 计划区嵌套检查
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnPwsNestCheck(ButtonClickEventArgs e)
        {
            // The nesting check runs before any form opens; the detail form appears only when the
            // check reports failure.
            var result = PlanAreaServiceHelper.PlanWorkshopNestingCheck(base.Context);
            if (result.IsSuccess == false)
            {
                var billShowParameter = new BillShowParameter();
                billShowParameter.FormId = "PLN_PWSNESTCHECK";
                billShowParameter.ParentPageId = base.View.PageId;
                billShowParameter.MultiSelect = false;
                // The whole operation result is placed in the session under ResultData so the
                // PLN_PWSNESTCHECK form can show the nesting found.
                if (base.View.Session.ContainsKey("ResultData"))
                    base.View.Session["ResultData"] = result;
                else
                    base.View.Session.Add("ResultData", result);
                base.View.ShowForm(billShowParameter);
            }
            else
            {
                base.View.ShowMessage(ResManager.LoadKDString("计划区嵌套检查完毕,无嵌套情况!", "015098000002869", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// 计算优先级
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnCalcPriority(ButtonClickEventArgs e)
        {
            // The priority refresh and completion message both depend on success; on failure this
            // handler shows nothing.
            IOperationResult result = PriorityCalcServiceHelper.CalcPriority(base.Context);
            if (result.IsSuccess)
            {
                RefreshPriority();
                this.View.ShowMessage(ResManager.LoadKDString("优先级计算完成！", "015098000002958", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
            }
        }
        /// <summary>
        /// 删除预留关系
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnDelReserveLink(ButtonClickEventArgs e)
        {
            // Query-only licence users are refused before the confirmation box, and e.Cancel is
            // set so the click goes no further.
            if (MFGCommonUtil.IsOnlyQueryUser(base.Context))
            {
                string message = string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “清除预留” 操作，请联系系统管理员！", "015098000016625", SubSystemType.MFG, new object[0]), base.Context.UserName);
                base.View.ShowErrMessage(message, "", MessageBoxType.Advise);

                e.Cancel = true;
                return;
            }
            // Clearing happens only inside the callback and only when the user answers Yes; any
            // other answer does nothing.
            View.ShowMessage(ResManager.LoadKDString("是否清除所有预留关系？", "015098000014527", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, (MessageBoxResult result) =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    // A single successful OperateResult is collected so the clearing can be
                    // written to the system operation log.
                    OperateResultCollection operateResultCollection = new OperateResultCollection();
                    ReserveLinkServiceHelper.DeleteAllReserveLink(View.Context);
                    string successMessage = ResManager.LoadKDString("清除预留关系成功!", "015098000014528", SubSystemType.MFG, new object[0]);
                    View.ShowMessage(successMessage, MessageBoxType.Advise);
                    OperateResult operateResult = new OperateResult
                    {
                        Message = successMessage,
                        SuccessStatus = true
                    };
                    operateResultCollection.Add(operateResult);
                    // The log entry records the form's subsystem id, the form id and the clicked
                    // button's caption, looked up through e.Key.
                    MFGCommonUtil.WriteSystemOperateLog(View.Context, View.BillBusinessInfo.GetForm().SubsysId, View.BillBusinessInfo.GetForm().Id, View.GetControl(e.Key).Text, operateResultCollection);
                }
            }, "", MessageBoxType.Advise);
        }

        /// <summary>
        /// 分析运算数据
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnAnalyData(ButtonClickEventArgs e)
        {
            Context context = this.Context;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PLN_MRPCalDataAnalysis";
            // Function permission is checked against the PLN_MRPCalDataAnalysis business object
            // before the form opens; a failed check cancels the click and shows an advisory
            // message.
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!permissionAuthResult.Passed)
            {
                e.Cancel = true;
                View.ShowMessage(ResManager.LoadKDString("没有运算数据分析权限！", "015098000021623", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
                return;
            }
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = businessObject.Id;
            showParameter.ParentPageId = View.PageId;
            // The analysis form opens modally over this wizard.
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            View.ShowForm(showParameter);
        }

        /// <summary>
        /// 更新订单已预留标识
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnUpdateOrderIsMrp(ButtonClickEventArgs e)
        {
            // The same query-only licence guard as the reservation clear, applied to updating the
            // reserved flag.
            if (MFGCommonUtil.IsOnlyQueryUser(base.Context))
            {
                base.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “更新已预留” 操作，请联系系统管理员！", "015099000027032", SubSystemType.MFG, new object[0]), base.Context.UserName), "", MessageBoxType.Advise);
                e.Cancel = true;
                return;
            }
            //销售订单
            OrderUpdateIsMrpServiceHelper.UpdateSalOrderIsMrp(base.Context, null);
            //预测订单
            OrderUpdateIsMrpServiceHelper.UpdateForeOrderIsMrp(base.Context, null);
            //需求申请单
            OrderUpdateIsMrpServiceHelper.UpdateReqOrderIsMrp(base.Context, null);
            //计划订单
            OrderUpdateIsMrpServiceHelper.UpdatePlanOrderIsMrp(base.Context, null);
            //生产任务单
            OrderUpdateIsMrpServiceHelper.UpdateMOIsMrp(base.Context, null);
            //委外订单
            OrderUpdateIsMrpServiceHelper.UpdateROIsMrp(base.Context, null);
            // The success message is shown once, after all six update calls have returned.
            this.View.ShowMessage(ResManager.LoadKDString("更新订单已预留标识成功", "015099000027031", SubSystemType.MFG, new object[0]), MessageBoxType.Advise);
        }

        /// <summary>
        /// 运算取消
        /// </summary>
        /// <param name="e"></param>
        public void ButtonClick_FCancel(ButtonClickEventArgs e)
        {
            // Cancellation only signals the token source; when no source exists yet, the click has
            // no effect.
            if (MrpCancellationTokenSource != null)
            {
                MrpCancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// BOM完整性检查
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBomCheck(ButtonClickEventArgs e)
        { //显示BOM维护界面
            DynamicFormShowParameter billShowParameter = new DynamicFormShowParameter();
            billShowParameter.FormId = "PLN_MAINTAINLLC";
            billShowParameter.ParentPageId = base.View.PageId;
            billShowParameter.MultiSelect = false;
            // The caption is set here so the shared PLN_MAINTAINLLC form shows the integrity check
            // title.
            billShowParameter.Caption = ResManager.LoadKDString("BOM完整性检查", "015098000013661", SubSystemType.MFG, new object[0]);

            // True marks this opening as the integrity check, the opposite of the value set by the
            // nesting check.
            if (base.View.Session.ContainsKey("isFromBOM"))
                base.View.Session["isFromBOM"] = true;
            else
                base.View.Session.Add("isFromBOM", true);

            // The option is stored even when it is null or empty, because this handler does not
            // test it.
            OperateOption operateOption = this.GetMaterialIdsByInDemand();

            if (base.View.Session.ContainsKey("MaterialIdsForIntegrityCheck"))
                base.View.Session["MaterialIdsForIntegrityCheck"] = operateOption;
            else
                base.View.Session.Add("MaterialIdsForIntegrityCheck", operateOption);

            base.View.ShowForm(billShowParameter);
        }

        /// <summary>
        /// 查看MFG健康巡检
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnViewMFGPatrol(ButtonClickEventArgs e)
        {
            DynamicFormShowParameter billShowParameter = new DynamicFormShowParameter();
            billShowParameter.FormId = "HS_PatrolServiceSeting";
            billShowParameter.ParentPageId = base.View.PageId;
            // A fresh sequential GUID is used as the page id, so each click opens its own page
            // instance.
            billShowParameter.PageId = SequentialGuid.NewGuid().ToString();
            // The custom parameter string is passed through unchanged to the patrol settings form.
            billShowParameter.CustomParams.Add("PATCustomParameter", "PLN,6002,ENG,SCGL,WWGL");
            base.View.ShowForm(billShowParameter);
        }

        /// <summary>
        /// 查看运算日志
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FQueryMrpLog(ButtonClickEventArgs e)
        {
            // The log record is looked up by matching its FNumber to this wizard's FBillNo, passed
            // as a parameter rather than placed in the filter text.
            QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter
            {
                FormId = "PLN_MRPLOG",
                SelectItems = SelectorItemInfo.CreateItems("FId", "FNumber"),
                FilterClauseWihtKey = " FNumber  = @FNumber "
            };
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FNumber", KDDbType.String, View.Model.GetValue<string>("FBillNo"))
            };
            BillShowParameter showParameter = new BillShowParameter();
            // The log form opens in view status with its first panel hidden and a master data
            // filter applied.
            showParameter.CustomParams.Add("ShowFirstPanel", "false");
            showParameter.CustomParams.Add("MasterDataFilter", "FNumber <> 'DS000001'");
            showParameter.FormId = "PLN_MRPLOG";
            showParameter.Status = OperationStatus.VIEW;
            // When several log records match, only the first row's FId is used as the key to open,
            // and "0" is used if FId is absent.
            DynamicObjectCollection objectCollection = QueryServiceHelper.GetDynamicObjectCollection(Context, builderParemeter, sqlParams);
            if (!objectCollection.IsEmpty())
            {
                showParameter.PKey = objectCollection[0].GetDynamicObjectItemValue<string>("FId", "0");
                View.ShowForm(showParameter);
                return;
            }
            // No matching log record is reported as MRP initialization not yet complete.
            View.ShowErrMessage(ResManager.LoadKDString("MRP运算初始化未完成!", "015098000012112", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FFinish(ButtonClickEventArgs e)
        {
            // 运算取消时不需要弹出 供需汇总表 和 运算汇总表
            if (_catchThreadException)
            {
                // When _catchThreadException is set, neither summary report opens.
                return;
            }
            /* 弹出报表  供需汇总表、运算汇总报表*/
            //同一种运算只显示一张报表
            //供需汇总表
            ShowMrpMtrlDSSumRpt("PLN_MtrlSupplyDemandRpt");
            //运算汇总表
            ShowMrpMtrlDSSumRpt("PLN_MRPCalSummaryRpt");
        }
    }
}
