/*
 * Lets a user try a workflow Python expression against a real bill without running a workflow.
 * When the form is laid out, it reads the target FormId, the starting expression and any preset
 * variables from the open parameters, and sizes a panel for that bill. After binding, it embeds a
 * bill of that form in the panel and fills an entry grid with the workflow variables that can be
 * simulated. Each test builds an ExpressionContext from the embedded bill's data object plus
 * variables read from the grid rows. It then evaluates the expression and writes the indented JSON
 * result to FResult. The embedded bill is found through _billFormPageId, which changes whenever
 * the bill is reopened, so every action that needs the bill silently stops if that view is gone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Scripting.PythonDetection;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Providers;
using Microsoft.Scripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// 工作流python表达式测试用插件
    /// 用于从工作流UI进行表达式调试
    /// </summary>
    [HotUpdate]
    [Description("工作流Python表达式测试")]
    public class PythonTestPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the container panel: OnSetLayoutInfo sizes it and ShowBillForm uses it as the
        /// target that hosts the embedded bill.
        /// </summary>
        private const String KEY_PanelBill = "FPanelBill";
        /// <summary>
        /// Variables handed to the expression context. It is seeded from the open parameters, and
        /// GetExpContext overwrites or adds entries on every run, so values set by an earlier run
        /// stay in the same dictionary.
        /// </summary>
        private Dictionary<String, Object> Variables = new Dictionary<string, object>();
        /// <summary>
        /// Page id of the embedded bill view. ShowBillForm replaces it with a new GUID after
        /// closing the previous view, so later GetView calls reach only the latest bill.
        /// </summary>
        private String _billFormPageId = Guid.NewGuid().ToString();
        private String FormId { get; set; }
        private String PythonExpression { get; set; }
        /// <summary>
        /// Becomes true when the variable grid holds a WF_UserName row. It selects flat WF_
        /// variables instead of the WF object and hides the FAuditResult column.
        /// </summary>
        private Boolean IsStartCondition = false;

        /// <summary>
        /// Maps appearance class to element class. It is loaded once in OnInitialize and passed to
        /// every WFTestExpressionContext.
        /// </summary>
        Dictionary<String, String> funcDefs = new Dictionary<string, string>();

        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // A missing parameter becomes an empty string, and a missing or differently typed
            // Variables value becomes an empty dictionary, so these members are never null
            // afterwards.
            FormId = (View.OpenParameter.GetCustomParameter("FormId") ?? "").ToString();
            PythonExpression = (View.OpenParameter.GetCustomParameter("PythonExpression") ?? string.Empty).ToString();
            Variables = View.OpenParameter.GetCustomParameter("Variables") as Dictionary<String, Object> ?? new Dictionary<string, object>();

            Panel panel = View.GetControl<Panel>(KEY_PanelBill);
            if (panel == null)
            {
                return;
            }
            // Defaults used when client info is absent. m and n are the horizontal and vertical
            // margins taken off the panel, and the vertical margin is larger for the WinForm
            // client.
            Int32 width = 1914;
            Int32 m = 90;
            Int32 height = 1200;
            Int32 n = Context.ClientType == ClientType.WinForm ? 180 : 110;

            //layout中的width和height不精确，所以这里用ClientInfo做了一下调整
            if (Context.ClientInfo != null && Context.ClientInfo.AvailableAreaSize != null)
            {
                var billFormMetaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, FormId);
                if (billFormMetaData != null)
                {
                    // The bill's designed size plus margins is the minimum window size. For
                    // example, a form width of 1000 gives a = 1090; with an available width of
                    // 1400 the panel gets 1310, and with 900 it gets 1000.
                    Int32 a = Convert.ToInt32(billFormMetaData.GetLayoutInfo().GetFormAppearance().Width.ToString()) + m;
                    // With a WinForm client and a designed height of 600, b = 795. An available
                    // height of 700 yields height 795 and a panel height of 615, which is the form
                    // height plus 15.
                    Int32 b = Convert.ToInt32(billFormMetaData.GetLayoutInfo().GetFormAppearance().Height.ToString()) + n + 15;
                    width = Context.ClientInfo.AvailableAreaSize.Width > a ? Context.ClientInfo.AvailableAreaSize.Width : a;
                    height = Context.ClientInfo.AvailableAreaSize.Height > b ? Context.ClientInfo.AvailableAreaSize.Height : b;
                }
                else
                {
                    // Without cached metadata, the available client area is used as is, before the
                    // margins are subtracted.
                    width = Context.ClientInfo.AvailableAreaSize.Width;
                    height = Context.ClientInfo.AvailableAreaSize.Height;
                }
            }
            panel.SetWidth(width - m);
            panel.SetHeight(height - n);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Loaded from the database once per form instance, not on each test run.
            funcDefs = GetFuncDefs();
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The editor starts with the passed expression. PyRun reads the editor value, so edits
            // made by the user take effect.
            Model.SetValue("FPyExpression", PythonExpression);
            // WFVariables is expected to be a JSON array of arrays, with the variable id at index
            // 1 and its display text at index 2. Items that are not arrays are skipped. Only the
            // originator, the previous approver, the start-condition user and the approval action
            // executor entries are kept.
            var variables = (View.OpenParameter.GetCustomParameter("WFVariables") as JSONArray ?? new JSONArray())
                .Select(r => r as JArray).Where(r => r != null)
                .Select(r => new { id = r[1].ToString(), text = r[2].ToString() }).Where(r => r.id == "WF.Originator" || r.id == "WF.PreviousApprover" || r.id == "WF_UserName" || r.id.StartsWith("WF.GetApprovalActionExecutor(") || r.id.StartsWith("WF.GetApprovalActionExecutors(")).ToList();

            //写入到单据体
            Entity entity = View.BusinessInfo.GetEntity("F_KD_Entity");
            DynamicObjectCollection rows = Model.GetEntityDataObject(entity);
            // The grid is cleared before refilling so that a second bind does not duplicate the
            // rows.
            rows.Clear();
            variables.ForEach(variable =>
            {
                DynamicObject row = new DynamicObject(entity.DynamicObjectType);
                row["FId"] = variable.id;
                // The caption loaded through ResManager is removed from the display text, and the
                // remainder is stored as FActivityName.
                row["FActivityName"] = variable.text.Replace(ResManager.LoadKDString("审批动作执行人", "014007000001413"), "");
                rows.Add(row);
            });

            // A WF_UserName row marks start-condition mode. In that mode GetExpContext never reads
            // FAuditResult, so the column is hidden.
            if (rows.Any(r => r["FId"].ToString() == "WF_UserName"))
            {
                this.IsStartCondition = true;
            }
            if (this.IsStartCondition)
            {
                this.View.GetControl("FAuditResult").Visible = false;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // No primary key is passed here, so the first embedded bill opens as a new, empty
            // bill.
            ShowBillForm();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Toolbar keys are compared case-insensitively, and keys not listed here are ignored.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbTest"))
            {
                this.PyRun();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbShowVariables"))
            {
                this.ShowVariables();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbShowBillJson"))
            {
                this.ShowBillJson();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSelectBill"))
            {
                this.SeleteBill();
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The FbtnTest button runs the same test as the tbTest toolbar item.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FbtnTest"))
            {
                this.PyRun();
            }
        }

        private void PyRun()
        {
            String expression = (Model.GetValue("FPyExpression") ?? "").ToString();
            BOSExpression exp = new BOSExpression(expression, ExpressionKind.Common);

            //python语法检查
            if (KDConfiguration.Current != null && !KDConfiguration.Current.IsForbidPythonCheck)
            {
                // The check runs unless configuration forbids it. It works on text adapted by
                // DealCompatibleSyntax, while evaluation below uses exp unchanged, and its return
                // value is not used.
                PythonSyntaxAdaptUtil.AnalyseSyntax(PythonSyntaxAdaptUtil.DealCompatibleSyntax(exp.ExpressionText), SourceCodeKind.Expression);
            }

            //运行表达式
            var context = GetExpContext();
            // A null context means the embedded bill view is not open. Nothing is evaluated and
            // FResult keeps its previous text.
            if (context == null)
            {
                return;
            }
            Object result = CalcExprParser.DefaultEvaluator.Run(exp, context);

            // Serializing to JSON lets any result type, including rows and nested objects, be
            // shown as plain text.
            String resultText = JsonSerialize(result);

            Model.SetValue("FResult", resultText);
        }

        /// <summary>
        /// 表达式上下文
        /// </summary>
        /// <returns></returns>
        private ExpressionContext GetExpContext()
        {
            BOSDynamicRow dynamicRow;
            IDynamicFormView billView;
            BusinessInfo businessInfo;

            {
                billView = View.GetView(this._billFormPageId);
                if (billView == null)
                {
                    return null;
                }
                businessInfo = billView.Model.BusinessInfo;
                // The entity at index 0 of the bill's Entrys supplies the row's entity key, so the
                // bill must define at least one entity.
                String entityKey = businessInfo.Entrys[0].Key;

                DynamicObject dataObject = billView.Model.DataObject;
                dynamicRow = new BOSDynamicRow(dataObject, entityKey, businessInfo);

                //工作流内置变量
                Entity entity = View.BusinessInfo.GetEntity("F_KD_Entity");
                // The lookup lambdas below capture this collection and search it when called, so
                // they see the grid values the user has entered at that moment.
                DynamicObjectCollection rows = Model.GetEntityDataObject(entity);
                // Each lookup takes the first grid row whose FId equals the variable expression,
                // such as "WF.Originator". It returns "" or 0 when the row or its referenced value
                // is missing, so unsimulated variables evaluate to empty values.
                Func<String, String> GetActionResult = (expression) =>
                {
                    DynamicObject row = rows.FirstOrDefault(r => r["FId"] != null && r["FId"].ToString() == expression);
                    if (row == null)
                    {
                        return "";
                    }
                    String variableValue = ObjectUtils.Object2String(row["FAuditResult"]);
                    return variableValue;
                };
                Func<String, String> GetUserName = (expression) =>
                {
                    DynamicObject row = rows.FirstOrDefault(r => r["FId"] != null && r["FId"].ToString() == expression);
                    if (row == null)
                    {
                        return "";
                    }
                    DynamicObject dataRow = row["FApproverId"] as DynamicObject;
                    if (dataRow == null)
                    {
                        return "";
                    }
                    // Returns the Name of the approver base-data object selected in the
                    // FApproverId column.
                    return dataRow["Name"].ToString();
                };
                Func<String, String> GetPostNumber = (expression) =>
                {
                    DynamicObject row = rows.FirstOrDefault(r => r["FId"] != null && r["FId"].ToString() == expression);
                    if (row == null)
                    {
                        return "";
                    }
                    DynamicObject postRow = row["FApproverPostId"] as DynamicObject;
                    if (postRow == null)
                    {
                        return "";
                    }
                    return postRow["Number"].ToString();
                };
                Func<String, Int32> GetPostId = (expression) =>
                {
                    DynamicObject row = rows.FirstOrDefault(r => r["FId"] != null && r["FId"].ToString() == expression);
                    if (row == null)
                    {
                        return 0;
                    }
                    DynamicObject postRow = row["FApproverPostId"] as DynamicObject;
                    if (postRow == null)
                    {
                        return 0;
                    }
                    // A missing or unconvertible post Id yields 0 through the fallback argument.
                    return ObjectUtils.Object2Int(postRow["Id"], 0);
                };
                // Unlike the grid lookups, post data is queried through the workflow data service,
                // either by post number or by post id.
                Func<String, BOSDynamicRow> _GetPostData = (postNumber) =>
                {
                    IWorkflowDataService service = Kingdee.BOS.Workflow.Contracts.ServiceFactory.GetService<IWorkflowDataService>(Context);
                    return service.GetPostData(Context, postNumber);
                };
                Func<Int32, BOSDynamicRow> _GetPostDataById = (postId) =>
                {
                    IWorkflowDataService service = Kingdee.BOS.Workflow.Contracts.ServiceFactory.GetService<IWorkflowDataService>(Context);
                    return service.GetPostDataById(Context, postId);
                };
                Func<String, String> GetDisposition = (expression) =>
                {
                    // The argument is ignored; the value always comes from the FDISPOSITION field
                    // of this test form.
                    return ObjectUtils.Object2String(Model.GetValue("FDISPOSITION"));
                };

                if (this.IsStartCondition)
                {
                    // In start-condition mode, all user and post values come from the single
                    // WF_UserName row.
                    Variables["WF_UserName"] = GetUserName("WF_UserName");
                    Variables["WF_PostNumber"] = GetPostNumber("WF_UserName");
                    Variables["WF_PostId"] = GetPostId("WF_UserName");
                    Variables["WF_PostData"] = _GetPostData;
                    Variables["WF_CurrentDate"] = DateTime.Now.ToLongDateString();
                    Variables["WF_GetPostDataById"] = _GetPostDataById;
                }
                else
                {
                    // Otherwise the expression sees a WFVariables object under the name WF, plus a
                    // separate ActionResult string.
                    WFVariables wfVariables = new WFVariables();
                    wfVariables.CurrentDate = DateTime.Now.ToLongDateString();
                    wfVariables.Originator = GetUserName("WF.Originator");
                    wfVariables.OriginatorPost = GetPostNumber("WF.Originator");
                    wfVariables.OriginatorPostId = GetPostId("WF.Originator");
                    wfVariables.PreviousApprover = GetUserName("WF.PreviousApprover");
                    wfVariables.PreviousApproverPost = GetPostNumber("WF.PreviousApprover");
                    wfVariables.PreviousApproverPostId = GetPostId("WF.PreviousApprover");
                    // The previous action result is the FAuditResult column of the
                    // previous-approver row.
                    wfVariables.PreviousActionResult = GetActionResult("WF.PreviousApprover");
                    wfVariables.Disposition = GetDisposition("");
                    wfVariables.GetApprovalActionExecutor = (activityId) =>
                    {
                        // The activity id rebuilds the grid key: activity "A1" looks up the row
                        // "WF.GetApprovalActionExecutor(A1)".
                        return GetUserName("WF.GetApprovalActionExecutor(" + activityId + ")");
                    };
                    wfVariables.GetApprovalActionExecutorPost = (activityId) =>
                    {
                        return GetPostNumber("WF.GetApprovalActionExecutor(" + activityId + ")");
                    };
                    wfVariables.GetApprovalActionExecutors = (activityId) =>
                    {
                        // Returns the single user name stored in the matching
                        // "WF.GetApprovalActionExecutors(...)" row.
                        return GetUserName("WF.GetApprovalActionExecutors(" + activityId + ")");
                    };
                    wfVariables.GetPostData = _GetPostData;
                    wfVariables.GetPostDataById = _GetPostDataById;
                    Variables["WF"] = wfVariables;

                    Variables["ActionResult"] = (Model.GetValue("FActionResult") ?? "").ToString();
                }

            }

            // SYS is built from the embedded bill view's context, not from this form's context.
            Variables["SYS"] = new SysVariables(billView.Context);

            ExpressionContext exp = new WFTestExpressionContext(Variables, businessInfo, dynamicRow, this.Context, funcDefs);
            // Field reads and writes made by the expression are routed to dynamicRow's
            // TryGetMember and TrySetMember, which operate on the embedded bill's data object.
            exp = exp.BindGetField(dynamicRow.TryGetMember).BindSetField(dynamicRow.TrySetMember);

            return exp;
        }

        private Dictionary<String, String> GetFuncDefs()
        {
            // Selects element and appearance classes for one element group and type. Only rows
            // with a non-null element class are returned.
            string strSql = @"select FELEMENTCLASS,FAPPEARANCECLASS from T_MDL_DOMAINMODELELEMENTMAP a
                                join T_MDL_ELEMENTTYPE b on  a.FELEMENTTYPEID = b.FID
                                join T_MDL_ELEMENTTYPE_L l on l.FID = b.FID
                                 where a.FELEMENTGROUPID=24 and FELEMENTCLASS is not null and FTYPEID = 1";
            DataSet dataSet = DBServiceHelper.ExecuteDataSet(Context, strSql);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dataSet.Tables[0].Rows.Cast<DataRow>().ToList().ForEach(dr =>
            {
                // When several rows share an appearance class, the last row read wins.
                dict[dr["FAPPEARANCECLASS"].ToString()] = dr["FELEMENTCLASS"].ToString();
            });
            return dict;
        }

        /// <summary>
        /// 显示工作流内置环境变量
        /// </summary>
        private void ShowVariables()
        {
            // Each key below is evaluated as its own expression against one shared context. The
            // results are collected into a key-to-value map and shown as JSON.
            List<String> wfVariableKeys;
            Entity entity = View.BusinessInfo.GetEntity("F_KD_Entity");
            DynamicObjectCollection rows = Model.GetEntityDataObject(entity);
            if (this.IsStartCondition)
            {
                wfVariableKeys = new List<string> { "WF_UserName", "WF_PostNumber", "WF_PostData", "WF_CurrentDate" };
            }
            else
            {
                wfVariableKeys = new List<string> { "ActionResult", "WF.CurrentDate", "WF.Originator", "WF.OriginatorPost", "WF.PreviousApprover", "WF.PreviousActionResult", "WF.PreviousApproverPost" };
                // Activity ids are taken from grid ids: "WF.GetApprovalActionExecutor(A1)" loses
                // its prefix to leave "(A1)", and trimming the brackets leaves "A1". The match
                // includes the opening bracket, so "Executors(" rows are not picked up here.
                List<string> approvalActionExecutorIds = rows.ToList().Select(r => r["FId"].ToString()).Where(r => r.Contains("WF.GetApprovalActionExecutor(")).Select(r => r.Replace("WF.GetApprovalActionExecutor", "").Trim('(', ')')).ToList();
                approvalActionExecutorIds.ForEach(actId =>
                {
                    wfVariableKeys.Add(String.Format("WF.GetApprovalActionExecutor({0})", actId));
                    wfVariableKeys.Add(String.Format("WF.GetApprovalActionExecutorPost({0})", actId));
                });
                // Plural executor rows are handled the same way, and each yields only one key.
                List<string> approvalActionExecutorsIds = rows.ToList().Select(r => r["FId"].ToString()).Where(r => r.Contains("WF.GetApprovalActionExecutors")).Select(r => r.Replace("WF.GetApprovalActionExecutors", "").Trim('(', ')')).ToList();
                approvalActionExecutorsIds.ForEach(actId =>
                {
                    wfVariableKeys.Add(String.Format("WF.GetApprovalActionExecutors({0})", actId));
                });
            }

            // The context is built only after the key list. If the bill view is gone, nothing is
            // shown.
            var context = GetExpContext();
            if (context == null)
            {
                return;
            }

            // Evaluating a key such as "WF.Originator" returns the same value an expression would
            // see, so the display matches real evaluation.
            IDictionary<String, Object> variablesData = wfVariableKeys.ToDictionary(key => key, key =>
            {
                BOSExpression exp = new BOSExpression(key, ExpressionKind.Common);
                return CalcExprParser.DefaultEvaluator.Run(exp, context);
            });
            String resultText = JsonSerialize(variablesData);

            Model.SetValue("FResult", resultText);
        }

        /// <summary>
        /// 显示单据数据对象序列化
        /// </summary>
        private void ShowBillJson()
        {
            IDynamicFormView billView = View.GetView(this._billFormPageId);
            if (billView == null)
            {
                return;
            }
            // Shows the embedded bill's whole data object, which lets the user see the field names
            // an expression can use.
            String dataJsonText = JsonSerialize(billView.Model.DataObject);
            Model.SetValue("FResult", dataJsonText);
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        private void ShowBillForm(String pkValue = null)
        {
            if (String.IsNullOrWhiteSpace(FormId))
            {
                return;
            }

            // A previous bill is marked unchanged before Close. The close action is sent to the
            // client, and a new page id is made so the new bill never reuses the closed page id.
            IDynamicFormView view = View.GetView(this._billFormPageId);
            if (view != null)
            {
                view.Model.DataChanged = false;
                view.Close();
                View.SendDynamicFormAction(view);
                _billFormPageId = Guid.NewGuid().ToString();
            }
            BillShowParameter bsParameter = new BillShowParameter();
            bsParameter.PageId = this._billFormPageId;
            // A null or empty key opens a new bill in ADDNEW status. A key chosen from the list
            // opens that record in EDIT status.
            bsParameter.Status = string.IsNullOrEmpty(pkValue) ? OperationStatus.ADDNEW : OperationStatus.EDIT;
            bsParameter.FormId = FormId;
            bsParameter.OpenStyle.ShowType = ShowType.InContainer;
            bsParameter.OpenStyle.TagetKey = KEY_PanelBill;
            bsParameter.PKey = pkValue;
            // These custom parameters go to the opened bill, and orgId is the current
            // organization's ID as text.
            bsParameter.CustomParams.Add("ControlType", "0");
            bsParameter.CustomParams.Add("workflowHandled", "1");
            bsParameter.CustomParams.Add("orgId", Context.CurrentOrganizationInfo.ID.ToString());
            View.ShowForm(bsParameter);
        }

        /// <summary>
        /// 选择数据库中已有的单据来预览
        /// </summary>
        private void SeleteBill()
        {
            ListShowParameter bsParameter = new ListShowParameter();
            bsParameter.FormId = FormId;
            bsParameter.IsShowQuickFilter = true;
            bsParameter.IsLookUp = true;
            bsParameter.MultiSelect = false;
            // The lookup allows one selection only. The callback runs even when nothing is
            // returned: billId then stays null, and ShowBillForm replaces the current bill with a
            // new empty one.
            View.ShowForm(bsParameter, (result) =>
            {
                object o = result.ReturnData;
                string billId = null;
                if (o != null && o is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection rcoll = o as ListSelectedRowCollection;
                    if (rcoll != null && rcoll.Count > 0)
                    {
                        // Only the primary key of the first selected row is used.
                        billId = rcoll[0].PrimaryKeyValue;
                    }
                }

                ShowBillForm(billId);
            });
        }

        private String JsonSerialize(Object obj)
        {
            // DateTime values are written as year-month-day, a space, then 24-hour time with
            // seconds.
            var isoConvert = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            JsonSerializerSettings settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
            // Ignoring reference loops lets object graphs that point back to their parents be
            // serialized.
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.Converters.Add(isoConvert);
            // Inserted at index 0 so the serializer consults it before the date converter, which
            // matters for delegate values such as WF_PostData in the results.
            settings.Converters.Insert(0, new DelegateConvert());
            String jsonString = JsonConvert.SerializeObject(obj, Formatting.Indented, settings);

            return jsonString;
        }
    }

}
