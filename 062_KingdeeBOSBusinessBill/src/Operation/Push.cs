/*
 * Turns selected source rows into new downstream documents through a conversion rule. Execute
 * checks permission and traffic limits, then gathers target documents, replacement relations,
 * target orgs and selected rows through PushHelper. It fires the before-operation event, checks
 * add permission on the targets, stores the gathered values in the view Session under
 * "ConvertBills" and opens a wizard form. When the wizard returns, its callback runs DoPush either
 * inline or as a queued task with a progress form, depending on a configured row threshold. DoPush
 * starts traffic controls, resolves the rule, calls the conversion service and shows the results,
 * committing the controls in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.BusinessEntity.ConvertTracker;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 下推
    /// </summary>
    /// <remarks>
    /// 典型场景说明：通过转换规则自动生成下游单据
    /// </remarks>
    public class Push : AbstractDynamicFormOperationExt
    {
        public override IFormOperation GetNewInstance()
        {
            // Returns a new Push rather than this instance, so each caller gets its own operation
            // object.
            return new Push();
        }
        /// <summary>
        /// 下推单据
        /// </summary>
        public override bool Execute()
        {
            // operationResult is only passed to the permission check; the before-operation event
            // gets a separate result from CreateOperationResult.
            IOperationResult operationResult = new OperationResult();
            string msg = "";
            #region 权限认证
            // A failed permission check stops before any data is gathered, and the message names
            // the form taken from BillBusinessInfo.
            if (!this.DoAuthPermission(operationResult))
            {
                msg = string.Format(ResManager.LoadKDString("您没有“{0}”的“下推”权限！", "002012030022596", SubSystemType.BOS), this.View.BillBusinessInfo.GetForm().Name);
                this.View.ShowMessage(msg);
                return false;
            }
            #endregion

            #region 流量控制
            if (!CommonUtils.CheckNetworkCtrl(this))
            {
                return false;
            }
            #endregion

            #region 预处理，大部分数据的获取
            //用户选择的或者勾选的用于转换的行
            ListSelectedRow[] thisViewSelectedRows = null;

            // These locals are filled by PushHelper.GetTargetBills through out parameters and
            // later copied into the wizard parameters.
            GetConvertBusinessFlowsResult iConvertBusinessFlows = null;
            //目标单据集合
            List<ConvertBillElement> targetBills = new List<ConvertBillElement>();
            //替换规则
            List<ReplaceRelation> replaceRelations = null;
            //可选目标组织
            Dictionary<string, List<long>> optionalTargetOrgIds = null;
            //列表选择行
            ListSelectedRow[] selectedRows = null;

            //获取源单、目标单据类型及下游业务对象表单Id
            var succ = PushHelper.GetTargetBills(
                  this.View
                , this.FormOperation
                , ref msg
                , out iConvertBusinessFlows
                , out targetBills
                , out replaceRelations
                , out optionalTargetOrgIds
                , out thisViewSelectedRows
                , out selectedRows);//有一个收集结果未成功则返回
            // A false result with a blank msg ends the operation quietly; only a non-blank msg is
            // shown to the user.
            if (!succ)
            {
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    this.View.ShowMessage(msg);
                }
                return false;
            }

            #endregion

            #region 触发操作前事件，可能更改操作是否按照转换执行
            DynamicFormViewPlugInProxy eventProxy = this.View.GetService<DynamicFormViewPlugInProxy>();
            // The keys come from thisViewSelectedRows, the current view's own selection, not from
            // selectedRows.
            object[] keys = thisViewSelectedRows.Select(t => t.PrimaryKeyValue).ToArray();
            IOperationResult result = CreateOperationResult();
            BeforeDoOperationEventArgs beforeDoOperationArgs = new BeforeDoOperationEventArgs(this, keys, result, this.Option);
            eventProxy.FireBeforeDoOperation(beforeDoOperationArgs);
            // A plug-in that sets Cancel stops the push before the add-permission check and the
            // wizard, and the after-operation event is not fired.
            if (beforeDoOperationArgs.Cancel)
            {
                return false;
            }
            #endregion

            string sMsg;
            // All target documents are checked in one call; a false result blocks the whole push
            // rather than dropping only the documents the user cannot add.
            if (!CommonUtils.CheckBillsPermission(targetBills, "fce8b1aca2144beeb3c6655eaf78bc34", View.Context))
            {
                sMsg = ResManager.LoadKDString("无权新增下游单据！", "002012030003487", SubSystemType.BOS);
                this.View.ShowMessage(sMsg);
                return false;
            }
            // 将传递到向导页中的参数放到Session中，以便向导页面获取参数。
            Dictionary<string, object> popupParams = new Dictionary<string, object>();
            // These values must be in the Session before ShowForm below, since the wizard is what
            // consumes them.
            popupParams["SrcBillTypeId"] = iConvertBusinessFlows.SrcBillTypeId;
            popupParams["SrcMainOrgId"] = iConvertBusinessFlows.SrcMainOrgId;
            popupParams["Bills"] = targetBills;
            popupParams["ReplaceRelations"] = replaceRelations;
            popupParams["OptionalTargetOrgIds"] = optionalTargetOrgIds;
            popupParams["SelectedRows"] = selectedRows;
            popupParams["ThisViewSelectedRows"] = thisViewSelectedRows;

            string sessionkey = "ConvertBills";
            // A fixed key is used, so a later push from the same view overwrites this entry.
            this.View.Session[sessionkey] = popupParams;

            // 显示转换向导页
            DynamicFormShowParameter convertFormParameter = new DynamicFormShowParameter();
            convertFormParameter.FormId = "BOS_ConvertOpForm";
            convertFormParameter.ParentPageId = this.View.PageId;
            // Besides the Session data, the wizard receives FormOperationEnum.Push under
            // "OperationNumber".
            convertFormParameter.CustomComplexParams.Add("OperationNumber", FormOperationEnum.Push);
            // The callback runs with the wizard's return data; the bool that DoPush returns inside
            // it is discarded, and Execute's own result comes from the after-operation event args.
            this.View.ShowForm(convertFormParameter, res =>
            {
                #region 向导页返回值检查。如果为null，说明用户取消了向导页(向导页中的点击确定，返回值也是null，因为已经处理完了转换）。
                OpFormReturnInfo retInfo = res.ReturnData as OpFormReturnInfo;
                if (retInfo == null)
                {
                    return;
                }
                // The test flag is written into Option only when Option exists, so the conversion
                // call later, which gets the same Option, can see it.
                if (retInfo.IsTest && this.Option != null)
                {
                    this.Option.SetVariableValue("_ConverTestParamKey_IsTest", retInfo.IsTest);
                }
                #endregion

                // 设置进度条
                int batchPushAsyncShiftValue = KDConfiguration.Current.BatchPushAsyncShiftValue;
                // Example: with a threshold of 50, a list with 60 selected rows, or a bill with
                // any entry holding 50 rows, takes the background path, while 49 stays inline; the
                // >= comparison means a count equal to the threshold switches too.
                bool isAsynProgress = false;
                // 如果选择的数据行小于配置的阈值，则不启用服务器分析进度条
                if (this.View is IListView)
                {
                    IListView listView = this.View as IListView;
                    // On a list the count comes from SelectedRowsInfo, which is a separate source
                    // from the selectedRows passed to DoPush.
                    var dataCount = listView.SelectedRowsInfo.Count();
                    if (dataCount >= batchPushAsyncShiftValue) isAsynProgress = true;
                }
                else
                {
                    var billView = this.View as IBillView;
                    // A view that is neither a list nor a bill ends the callback here, and no push
                    // runs.
                    if (billView == null) return;
                    // Only EntryEntity entries are counted, and the loop stops at the first
                    // collection at or above the threshold.
                    var entityEntrys = this.View.BillBusinessInfo.Entrys.Where(e => e is EntryEntity);
                    foreach (var entity in entityEntrys)
                    {
                        var dynamicObjectCollection = billView.Model.GetEntityDataObject(entity);
                        if (dynamicObjectCollection != null && dynamicObjectCollection.Count >= batchPushAsyncShiftValue)
                        {
                            isAsynProgress = true;
                            break;
                        }
                    }
                }

                if (isAsynProgress)
                {
                    // The progress form's own callback is empty; the form is closed by its PageId
                    // from the task's finally block.
                    var processForm = this.View.ShowProcessForm(fr => { }, false, ResManager.LoadKDString("正在批量下推", "002012030033821", SubSystemType.BOS));
                    MainWorker.QuequeTask(this.View.Context, () =>
                        {
                            try
                            {
                                this.DoPush(retInfo, thisViewSelectedRows, selectedRows);
                            }
                            catch (Exception ex)
                            {
                                var stackTrace = new StringBuilder();
                                MainWorker.BuildExcptionMessageWithStack(ex, stackTrace);
                                // Errors in the queued task are reported to the view as a
                                // stack-trace string rather than rethrown, and the task's
                                // completion callback below does nothing.
                                View.ShowErrMessage(stackTrace.ToString());
                            }
                            finally
                            {
                                // The rate update and the progress form close sit in finally, so
                                // they run whether DoPush returns true, false or throws.
                                this.View.Session["ProcessRateValue"] = 100;
                                var view = this.View.GetView(processForm.PageId);
                                // 这里防止参数不齐的时候，view会是null.
                                if (view == null)
                                {
                                    // One retry after 100 ms covers a progress view not yet found;
                                    // if it is still null the close is skipped but the action is
                                    // still sent.
                                    Thread.Sleep(100);
                                    view = this.View.GetView(processForm.PageId);
                                }
                                if (view != null)
                                {
                                    view.Close();
                                }
                                this.View.SendDynamicFormAction(this.View);
                            }
                        },
                        t =>
                        {
                        });
                }
                else
                {
                    // 批量下推
                    try
                    {
                        // Inline path: the same error reporting as the queued path, but without a
                        // progress form or Session rate update.
                        this.DoPush(retInfo, thisViewSelectedRows, selectedRows);
                    }
                    catch (Exception ex)
                    {
                        var stackTrace = new StringBuilder();
                        MainWorker.BuildExcptionMessageWithStack(ex, stackTrace);
                        View.ShowErrMessage(stackTrace.ToString());
                    }
                }
            });

            // 触发操作后事件
            AfterDoOperationEventArgs afterDoOperationEventArgs = new AfterDoOperationEventArgs(FormOperation);
            eventProxy.FireAfterDoOperation(afterDoOperationEventArgs);
            // Reached right after the wizard is shown, so the result is whatever the
            // after-operation args hold, not the push outcome.
            return afterDoOperationEventArgs.ExecuteResult;
        }

        /// <summary>
        /// 自由流程
        /// </summary>
        private FlowElement CreateFreeFlow(string formId, List<ConvertBillElement> bills)
        {
            FlowElement flow = new FlowElement()
            {
                Id = string.Empty,
                Name = new LocaleValue(ResManager.LoadKDString("自由流程", "002012030003352", SubSystemType.BOS), this.View.Context.UserLocale.LCID)
            };
            // Starts at 2 because node 1 is taken by the source form added next.
            int iNodeId = 2;//起始节点Id
            int lineId = 1;
            flow.Nodes.Add(new BillNodeElement()
            {
                NodeId = (iNodeId - 1),
                FormId = formId
            });
            foreach (var item in bills)
            {
                LineElement line = null;
                BillNodeElement node = new BillNodeElement()
                {
                    NodeId = iNodeId,
                    FormId = item.FormID,
                    DisplayName = item.Name
                };
                flow.Nodes.Add(node);
                line = new LineElement() { LineId = lineId, SourceNodeId = 1, TargetNodeId = node.NodeId };
                flow.Lines.Add(line);
                iNodeId++;
                lineId++;
            }
            return flow;
        }

        /// <summary>
        /// 执行下推
        /// </summary>
        /// <param name="retInfo"></param>
        /// <param name="thisViewSelectedRows"></param>
        /// <param name="selectedRows"></param>
        private bool DoPush(OpFormReturnInfo retInfo, ListSelectedRow[] thisViewSelectedRows, ListSelectedRow[] selectedRows)
        {
            #region 流量开启
            // When the list is null, both this start check and the commit in finally are skipped.
            List<NetworkCtrlResult> networkCtrlResults = this.StartNetworkCtrl();
            if (networkCtrlResults != null)
            {
                if (networkCtrlResults.Any(t => !t.StartSuccess))
                {
                    // Only the first failed control's message is shown; every started control,
                    // successful or not, is committed here, since this return comes before the try
                    // and its finally.
                    string sNetworkCtrlMsg = networkCtrlResults.Where(p => !p.StartSuccess).First().Message;
                    this.View.ShowMessage(sNetworkCtrlMsg);
                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(View.Context, networkCtrlResults);
                    return false;
                }
            }
            #endregion

            try
            {
            #region 获取向导页返回结果
            // A wizard result without a selected target form ends here; the finally block still
            // commits the traffic controls.
            if (retInfo == null || string.IsNullOrWhiteSpace(retInfo.SelFormId)) return false;
            // An empty selection ends the push silently. The traffic controls above are
            // committed when the method exits.
            if (selectedRows == null || selectedRows.Length == 0)
            {
                return false;
            }
            string targetFormId = retInfo.SelFormId;
            string sourceFormId = retInfo.RealSourceFormId;
            // Rows picked in the wizard take priority; the selectedRows gathered in Execute are
            // the fallback when the wizard returns no ListSelectedRow array.
            ListSelectedRow[] rows = retInfo.SelectedRows as ListSelectedRow[];
            if (rows == null)
            {
                rows = selectedRows;
            }
            #endregion

            #region 获取转换规则
            var selectedRule = retInfo.Rule as ConvertRuleElement;
            var rules = ConvertServiceHelper.GetConvertRules(View.Context, sourceFormId, targetFormId);
            // Rule choice starts from the default rule. If the wizard's rule is null or is that
            // same default object, a non-blank RuleKey picks the rule whose Id matches ignoring
            // case; otherwise the wizard's rule wins. Example: no wizard rule and RuleKey "R2"
            // yields the rule with Id "r2", or null if none matches.
            var rule = rules.FirstOrDefault(t => t.IsDefault);
            if (selectedRule == null || selectedRule == rule)
            {
                if (!string.IsNullOrWhiteSpace(retInfo.RuleKey))
                {
                    rule = rules.FirstOrDefault(t => t.Id.Equals(retInfo.RuleKey, StringComparison.OrdinalIgnoreCase));
                }

            }
            else
            {
                rule = selectedRule;
            }

            //转换前事件
            rule = PushHelper.FireOnGetConvertRuleEvent(this.View, targetFormId, sourceFormId, rules, rule, thisViewSelectedRows, ref rows);
            if (rule == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("规则不存在或者没有指定“默认”转换规则！", "002012030003094", SubSystemType.BOS));
                return false;
            }
            #endregion

            #region 执行转换
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            ConvertOperationResult ret = null;
            try
            {
                PushArgs pars = new PushArgs(rule, rows)
                {
                    TargetBillTypeId = retInfo.BillTypeId,
                    TargetOrgId = retInfo.TargetOrgId,
                    CustomParams = customParams,
                    EntryUpperLimitValue = retInfo.EntryUpperLimitValue
                };
                // Set right before the call so the conversion service reads them from the same
                // Option; "ConvertType" marks the run as a manual push.
                this.Option.SetVariableValue("SelectByBillId", retInfo.SelectByBillId);
                this.Option.SetVariableValue("ConvertType", "ManualPush");
                ret = ConvertServiceHelper.Push(this.View.Context, pars, this.Option);
            }
            catch (KDExceptionValidate ex)
            {
                // In test mode a validation failure opens a test form carrying the message,
                // validation text and any test data held in Option; otherwise it is shown as an
                // error.
                if (retInfo.IsTest)
                {
                    DynamicFormShowParameter convertFormParameter = new DynamicFormShowParameter();
                    convertFormParameter.FormId = "BOS_ConvertTestForm";
                    convertFormParameter.ParentPageId = this.View.PageId;
                    convertFormParameter.CustomComplexParams["_ConverTestParamKey_Tips"] = ex.Message;
                    convertFormParameter.CustomComplexParams["_ConverTestParamKey_ValidateMsg"] = ex.ValidateString;
                    convertFormParameter.CustomComplexParams["_ConverTestParamKey_TestData"] = Option.GetVariableValue<object>("_ConverTestParamKey_TestData", null);
                    this.View.ShowForm(convertFormParameter);
                }
                else
                {
                    this.View.ShowErrMessage(ex.Message, ex.ValidateString);
                }
                return false;
            }
            catch (KDException ex)
            {
                // Other platform exceptions show the stack trace as the title and the message as
                // detail; any other exception is rethrown, and Execute's callback turns it into an
                // error message.
                this.View.ShowErrMessage(ex.StackTrace, ex.Message);
                return false;
            }
            catch
            {
                throw;
            }

            // When errors are not to be shown in the target bill, any validation error stops here
            // with a warning and no results are shown.
            if (!ret.IsShowInfoInTargetBill && ret.ValidationErrors != null && ret.ValidationErrors.Count > 0)
            {
                string errorMessage = string.Join(";\r\n", ret.ValidationErrors.Select<ValidationErrorInfo, string>(t => t.Message));
                this.View.ShowWarnningMessage(errorMessage);
                return false;
            }
            #endregion

            #region 结果展示
            // Results are shown even when errors exist; the warning below appears only when no
            // target entity was produced.
            var dataEntities = ret.TargetDataEntities.Select(p => p.DataEntity).ToArray();
            PushHelper.ShowResult(this.View, dataEntities, targetFormId, ret);
            if (dataEntities.Length <= 0 && ret.ValidationErrors != null && ret.ValidationErrors.Count > 0)
            {
                string errorMessage = string.Join(";\r\n", ret.ValidationErrors.Select<ValidationErrorInfo, string>(t => t.Message));
                this.View.ShowWarnningMessage(errorMessage);
            }
            return true;
            #endregion
            }
            finally
            {
                // The commit runs on every exit after a successful start, including the early
                // returns and rethrown exceptions.
                if (networkCtrlResults != null)
                {
                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(View.Context, networkCtrlResults);
                }
            }
        }
    }
}
