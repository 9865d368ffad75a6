/*
 * Runs the draw operation, in which the current bill takes in data from source bills. Execute
 * refuses to start while the view session already holds the drawing flag. It then validates the
 * view through DrawHelper, fires the before-operation plugin event, and asks DrawHelper for the
 * conversion flows whose target is this form, which plugins may edit or cancel. The source bills
 * and replace relations are stored in the session, the drawing flag is set, and the conversion
 * operation form is shown. Its callback either clears the flag when the form is closed or hands
 * the selection to CommonUtils.DoDraw.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.BusinessEntity.ConvertTracker;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 对应于界面菜单中的"选单"菜单项
    /// "选单"
    /// </summary>
    public class Draw : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 得到操作的类型（必须返回正确的类型，否则影响操作的成功执行）
        /// </summary>
        /// <returns>操作的类型</returns>
        public override IFormOperation GetNewInstance()
        {
            return new Draw();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns>执行结果，成功返回true,失败返回false</returns>
        public override bool Execute()
        {
            // The flag is set only just before the selection form is shown and removed when that
            // form is closed. A second draw on the same view is therefore refused while one is
            // pending, since both would use the same session entries.
            if (this.View.Session.ContainsKey("BOS_BF_IsDrawing"))
            {
                this.View.ShowMessage(ResManager.LoadKDString("不能同时打开多个选单页面", "002012030033308", SubSystemType.BOS));
                return false;
            }

            this.CreateOperationResult();

            string errorMessage = string.Empty;

            // Runs before any plugin event fires, so plugins never see a draw on a list view or on
            // a bill whose main organization is unset.
            if (!DrawHelper.OperationValidate(View, ref errorMessage))
            {
                this.View.ShowMessage(errorMessage);
                return false;
            }

            DynamicFormViewPlugInProxy eventsProxy = View.GetService<DynamicFormViewPlugInProxy>();
            BeforeDoOperationEventArgs eventArgs = new BeforeDoOperationEventArgs(this, this.SelectedIDs,
                this.CreateOperationResult(), this.Option);
            eventsProxy.FireBeforeDoOperation(eventArgs);
            // A plugin that sets Cancel stops the draw here, before the source lookup, so the
            // session is left untouched.
            if (eventArgs.Cancel)
            {
                return false;
            }

            // 得到源单信息
            List<ConvertBillElement> bills;
            List<ReplaceRelation> replaceRelations;
            GetConvertBusinessFlowsResult getFlowsResult;
            if (!DrawHelper.GetSourceBills(View, this.FormOperation, ref errorMessage,
                out getFlowsResult, out bills, out replaceRelations))
            {
                this.View.ShowMessage(errorMessage);
                return false;
            }

            // 保存入参
            Dictionary<string, object> session = new Dictionary<string, object>();
            session["Bills"] = bills;
            session["ReplaceRelations"] = replaceRelations;
            string key = "ConvertBills";
            // Both lists go into one dictionary under a fixed key in the view session, so they are
            // in place before the form is shown.
            this.View.Session[key] = session;

            // 在上面的方法运行完毕之后再执行，目的是为了不让GetSourceBills方法去读取此属性
            this.View.Session["BOS_BF_IsDrawing"] = true;

            DynamicFormShowParameter opform = new DynamicFormShowParameter();
            opform.FormId = "BOS_ConvertOpForm"; // 设置转换操作图片界面
            opform.ParentPageId = this.View.PageId;

            // Passes the draw operation number to the opened form as a custom parameter.
            opform.CustomComplexParams.Add("OperationNumber", FormOperationEnum.Draw);   //按钮操作编号BarItemOperationNumber

            // The callback gets the form's result. Execute's own return value does not depend on
            // anything the callback decides.
            this.View.ShowForm(opform, (FormResult res) =>
            {
                if (res.ReturnData == null)
                {
                    // 如果是关闭窗体而不是点击Ok执行，那么就会返回null
                    // 必须取消这个标志，否则会导致页面阻塞
                    if (this.View.Session.ContainsKey("BOS_BF_IsDrawing"))
                    {
                        this.View.Session.Remove("BOS_BF_IsDrawing");
                    }
                    return;
                }

                OpFormReturnInfo selectReturnInfo = res.ReturnData as OpFormReturnInfo;

                if (this.Option != null)
                {
                    // Records the conversion type as "Draw" on the operation option before the
                    // option is passed to DoDraw. This is skipped when there is no option object.
                    this.Option.SetVariableValue("ConvertType", "Draw");
                }
                try
                {
                    // A false result just ends the callback, and the drawing flag is not touched
                    // in this branch.
                    if (!CommonUtils.DoDraw(View, selectReturnInfo, Option))
                        return;
                }
                catch (Exception ex)
                {
                    // Exceptions from the draw are shown as an error message with the stack trace
                    // instead of leaving the callback.
                    this.View.ShowErrMessage(ex.StackTrace, ex.Message);
                }
            });

            bool result = true;

            AfterDoOperationEventArgs e = new AfterDoOperationEventArgs(this.FormOperation);
            eventsProxy.FireAfterDoOperation(e);
            // Since result starts as true, the return value is whatever ExecuteResult the
            // after-operation plugins leave.
            result = result && e.ExecuteResult;

            return result;
        }
    }

    /// <summary>
    /// Static helpers for the draw: view validation, source-flow lookup, the plugin show event, and
    /// building a free flow.
    /// </summary>
    internal static class DrawHelper
    {
        /// <summary>
        /// Returns false with a localized errorMessage on the first rule that fails. errorMessage
        /// is left unchanged when the method returns true.
        /// </summary>
        public static bool OperationValidate(IDynamicFormView view, ref string errorMessage)
        {
            IListView listView = view as IListView;
            if (listView != null)
            {
                errorMessage = ResManager.LoadKDString("列表上不支持选单操作！", "002012030003346", SubSystemType.BOS);
                return false;
            }

            if (view.BillBusinessInfo.MainOrgField != null)
            {
                OrgField orgField = view.BillBusinessInfo.MainOrgField;
                DynamicObject orgValue = (DynamicObject)view.Model.GetValue(orgField.Key);
                // A missing organization object and one whose Id is 0 are both treated as unset.
                // For example, an Id of 0 fails this check and an Id of 100 passes.
                if (orgValue == null || Convert.ToInt64(orgValue["Id"]) == 0)
                {
                    // The field name fills both {0} placeholders of the message.
                    errorMessage = string.Format(ResManager.LoadKDString("[{0}]为空，不能选单，请先设置[{0}]！", "002012030003349", SubSystemType.BOS), orgField.Name);
                    return false;
                }
            }

            return true;
        }

        public static bool GetSourceBills(IDynamicFormView view, FormOperation operation,
            ref string errorMessage, out GetConvertBusinessFlowsResult getFlowResult, out List<ConvertBillElement> bills,
            out List<ReplaceRelation> replaceRelations)
        {
            // 当前单据表单标识
            string formId = view.BillBusinessInfo.GetForm().Id;

            bills = new List<ConvertBillElement>();
            replaceRelations = null;

            // 获取当前单据允许作为目标单的源单
            GetConvertBusinessFlowsArgs args = new GetConvertBusinessFlowsArgs()
            {
                FormId = formId,
                Operation = FormOperationEnum.Draw
            };
            // Asks the conversion service for the flows whose target is this form under the draw
            // operation.
            getFlowResult = ConvertServiceHelper.GetConvertBusinessFlows(view.Context, args);
            bills = getFlowResult.Bills;

            // Plugins may replace the list or cancel. On cancel this method returns false without
            // setting errorMessage.
            if (!DrawHelper.FireOnShowConvertOpFormEvent(view, formId, ref bills, out replaceRelations))
            {
                return false;
            }

            // Also catches a null list. This happens when a plugin puts a collection that is not a
            // List<ConvertBillElement> into e.Bills, because the as-cast that reads it back then
            // yields null.
            if (bills == null || bills.Count == 0)
            {
                // 不能选单，没有适用的单据转换流程！
                errorMessage = ResManager.LoadKDString("不能选单，没有适用的单据转换流程！", "002012030003340", SubSystemType.BOS);
                return false;
            }

            return true;
        }


        public static BillViewPlugInProxy GetBillViewEventsProxy(IDynamicFormView view)
        {
            // The as-cast yields null when the view's proxy is not a BillViewPlugInProxy.
            return view.GetService<DynamicFormViewPlugInProxy>() as BillViewPlugInProxy;
        }

        public static bool FireOnShowConvertOpFormEvent(IDynamicFormView view,
            string formId, ref List<ConvertBillElement> bills, out List<ReplaceRelation> replaceRelations)
        {
            // Assigned first so callers get an empty, non-null list even when no proxy exists and
            // the method returns early.
            replaceRelations = new List<ReplaceRelation>();

            DynamicFormViewPlugInProxy eventsProxy = GetEventsProxy(view);
            if (eventsProxy == null)
            {
                // With no plugin proxy, the service's bill list is kept unchanged and the draw
                // goes on.
                return true;
            }
            ShowConvertOpFormEventArgs e = new ShowConvertOpFormEventArgs(FormOperationEnum.Draw, bills);
            // The same list instance is handed to plugins, so they can add relations to it or
            // assign a new list.
            e.ReplaceRelations = replaceRelations;

            // The proxy is cast through object to the list or bill proxy type that matches the
            // view.
            if (view is IListView)
            {
                ((ListViewPlugInProxy)(object)eventsProxy).FireOnShowConvertOpForm(e);
            }
            else
            {
                ((BillViewPlugInProxy)(object)eventsProxy).FireOnShowConvertOpForm(e);
            }

            if (e.Cancel)
            {
                return false;
            }

            // Read back so that new collections assigned by a plugin take effect.
            bills = e.Bills as List<ConvertBillElement>;
            replaceRelations = e.ReplaceRelations;
            return true;
        }

        public static FlowElement CreateFreeFlow(string formId, List<ConvertBillElement> bills)
        {
            FlowElement flow = new FlowElement()
            {
                Id = string.Empty,
                Name = new LocaleValue(ResManager.LoadKDString("自由流程", "002012030003352", SubSystemType.BOS), 2052)
            };

            // 构建节点列表
            int nodeIndex = 2;
            // Node Ids start at 2 because Id 1 is taken by the target node added before the loop.
            // Line Ids start at 1.
            int lineIndex = 1;

            NodeElement target;
            LineElement line;
            target = new BillNodeElement() { NodeId = nodeIndex - 1, FormId = formId, };
            flow.Nodes.Add(target);
            foreach (ConvertBillElement convertBill in bills)
            {
                line = null;
                target = new BillNodeElement()
                {
                    NodeId = nodeIndex,
                    FormId = convertBill.FormID,
                    DisplayName = convertBill.Name
                };
                flow.Nodes.Add(target);

                line = new LineElement()
                {
                    LineId = lineIndex,
                    SourceNodeId = target.NodeId,
                    TargetNodeId = 1
                };
                flow.Lines.Add(line);

                // Both counters advance together, so line N always connects node N+1 to node 1.
                nodeIndex++;
                lineIndex++;
            }

            return flow;
        }

        public static DynamicFormViewPlugInProxy GetEventsProxy(IDynamicFormView view)
        {
            return view.GetService<DynamicFormViewPlugInProxy>();
        }
    }
}
