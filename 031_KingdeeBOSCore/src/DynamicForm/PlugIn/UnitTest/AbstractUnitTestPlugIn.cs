/*
 * Provides a base class for form unit-test plug-ins. A test host calls OnCreatePlugIn, which
 * passes the test context to PrepareTestContext, and then calls Initialize, which stores the view,
 * test and request services, creates the result list and runs InitData. The assertion helpers read
 * the client action array that the view service has queued (GetActions), look at its "actionname"
 * and "params" entries or search its serialized text, and throw an exception on failure; some also
 * answer confirm boxes or drive a modal form. The built-in checks inspect form metadata, collect
 * their messages and throw one joined exception. The index check reaches a database utility type
 * through reflection and caches the resolved methods in a static dictionary that every instance
 * shares.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// Subclasses override the virtual hooks and built-in checks. SwitchToNewView can replace
    /// ViewService during a test, and after that View and every helper act on the new view.
    /// </summary>
    public abstract class AbstractUnitTestPlugIn : IUnitTestPlugIn
    {
        private const string CST_PropKey_IsOK = "IsOK";
        private const string CST_PropKey_BarItemKey = "BarItemKey";
        private const string CST_Button_tbOK = "tbOK";
        private const string CST_Button_tbCancel = "tbCancel";

        /// <summary>
        /// Set to a new empty list in Initialize and null before that call; nothing in this class
        /// adds entries to it.
        /// </summary>
        public List<string> UnitTestResult { get; private set; }

        /// <summary>
        /// 窗体视图
        /// </summary>
        public IDynamicFormViewService ViewService { get; private set; }

        /// <summary>
        /// 窗体视图
        /// </summary>
        public IDynamicFormView View
        {
            // Casts the current ViewService rather than storing a second reference, so it always
            // follows a view swapped in by SwitchToNewView; the cast throws InvalidCastException
            // if the service object does not also implement IDynamicFormView.
            get { return (IDynamicFormView)this.ViewService; }
        }

        /// <summary>
        /// Used only by SwitchToNewView to open the replacement view.
        /// </summary>
        private ITestService TestService { get; set; }

        /// <summary>
        /// Used by CheckDynamicForm to open the modal form named in the queued actions.
        /// </summary>
        protected IRequestService RequestService { get; private set; }

        #region Initial methods
        /// <summary>
        /// 生命周期第一个执行节点
        /// </summary>
        public void OnCreatePlugIn(UnitTestContext testContext)
        {
            // Runs before Initialize, so ViewService, TestService and RequestService are still
            // null at this point and PrepareTestContext overrides must not touch them.
            this.PrepareTestContext(testContext);
        }

        /// <summary>
        /// 准备测试需要的数据
        /// </summary>
        protected virtual void PrepareTestContext(UnitTestContext testContext)
        {
        }

        /// <summary>
        /// 是否已被中断
        /// </summary>
        public bool IsAborted()
        {
            // Reports the protected Cancel flag; it stays false unless a subclass sets it.
            return Cancel;
        }

        /// <summary>
        /// 生命周期第二个执行节点
        /// </summary>
        public void Initialize(IDynamicFormViewService view, ITestService testService, IRequestService requestService)
        {
            // All services and the result list are assigned before InitData runs, so InitData
            // overrides can already use View, RequestService and UnitTestResult.
            this.RequestService = requestService;
            this.ViewService = view;
            this.TestService = testService;
            this.UnitTestResult = new List<string>();

            this.InitData();
        }

        public virtual void InitData() { }

        /// <summary>
        /// 从当前视图切换到另一个新的视图。
        /// </summary>
        /// <param name="para">新视图的打开参数</param>
        public void SwitchToNewView(DynamicFormShowParameter para)
        {
            // A non-null result replaces ViewService, so every later assertion reads actions from
            // the new view. A null result throws a localized ApplicationException and leaves the
            // old view in place.
            var newView = this.TestService.SwitchToNewView(para);
            if (newView != null)
            {
                this.ViewService = (IDynamicFormViewService)newView;
            }
            else
            {
                throw new ApplicationException(ResManager.LoadKDString("切换到新的视图模型失败", "002022030011602", SubSystemType.BOS));
            }
        }
        #endregion

        #region Check tools

        /// <summary>
        /// Throws ApplicationException when result is false. A null or empty message is replaced by
        /// a localized default text.
        /// </summary>
        public void IsTrue(bool result, string message = null)
        {
            if (!result)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = ResManager.LoadKDString("测试结果为false", "002022030011605", SubSystemType.BOS);
                }
                throw new ApplicationException(message);
            }
        }

        /// <summary>
        /// Throws ApplicationException when result is null. Like IsTrue, it uses a localized
        /// default text when the message is null or empty.
        /// </summary>
        public void IsNotNull(object result, string message = null)
        {
            if (result == null)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = ResManager.LoadKDString("测试结果为Null", "002022030011608", SubSystemType.BOS);
                }
                throw new ApplicationException(message);
            }
        }

        public void AreEqual<T>(T expected, T actual, string message)
        {
             // object.Equals treats two nulls as equal and otherwise calls
             // expected.Equals(actual). Boxed values of different types do not match:
             // AreEqual<object>(1, 1L) fails, because Int32.Equals returns false for a boxed
             // Int64.
             this.IsTrue(object.Equals(expected, actual), message);
        }

        public void CheckActionAndError(string keyWord, string message)
        {
            var actions = this.ViewService.GetActions();
            // Checks for a shown error first, so a ShowErrMsg action fails the test with its own
            // title and text before the keyword search runs.
            this.CheckError(actions);
            // The keyword is searched as a case-sensitive substring of the whole serialized action
            // array, so it can match any action name or parameter value.
            if (KDObjectConverter.SerializeObject(actions).IndexOf(keyWord) < 0)
            {
                throw new ApplicationException(message);
            }
        }

        public void CheckAction(string keyWord, string message)
        {
            var actions = this.ViewService.GetActions();
            if (KDObjectConverter.SerializeObject(actions).IndexOf(keyWord) < 0)
            {
                // Appends the queued actions as JSON to the message, so the failure shows what the
                // view actually returned.
                throw new ApplicationException(message + actions.ToJSONString());
            }
        }

        public void CheckAction(string actionName, string KeyWord, string message)
        {
            var actions = this.ViewService.GetActions();
            // With no queued actions this overload returns without failing, unlike
            // CheckAction(keyWord, message), which searches the serialized array without a null
            // check.
            if (actions == null)
            {
                return;
            }

            // Every item is cast to JSONObject, and only the first action with a matching name is
            // taken. Only the first element of its params array is searched for the keyword.
            var action = actions.FirstOrDefault(o => ((JSONObject)o)["actionname"].Equals(actionName)) as JSONObject;

            if (action != null)
            {
                var param = (JSONObject)((JSONArray)((Dictionary<string, object>)action)["params"])[0];
                if (KDObjectConverter.SerializeObject(param).IndexOf(KeyWord) < 0)
                {
                    throw new ApplicationException(message);
                }
            }
            else
            {
                throw new ApplicationException(message);
            }
        }

        public void CheckError(JSONArray actions)
        {
            if (actions == null)
            {
                return;
            }

            // Only the first ShowErrMsg action is reported. Its errorTitle and errorInfo are
            // joined as "title:info", so a title "Save" and info "No rights" give the exception
            // text "Save:No rights".
            var action = actions.FirstOrDefault(o => ((JSONObject)o)["actionname"].Equals("ShowErrMsg")) as JSONObject;

            if (action != null)
            {
                var param = ((JSONArray)((Dictionary<string, object>)action)["params"])[0] as JSONObject;
                throw new Exception(string.Format("{0}:{1}", param["errorTitle"], param["errorInfo"]));
            }
        }

        public void CheckError()
        {
            CheckError(ViewService.GetActions());
        }

        public virtual void AssertFail(string message, string detailMsg, string keyWord = "")
        {
            // The reverse of CheckError: the test passes only when an error box was queued. The
            // message and detailMsg are joined with a colon in every failure.
            var actions = this.ViewService.GetActions();
            if (actions != null && actions.Count > 0)
            {
                var action = actions.FirstOrDefault(o => 
                {
                    JSONObject jsonObject = o as JSONObject;
                    // Unlike CheckError, this search skips items that are not JSONObject or that
                    // lack an "actionname" key, so mixed action arrays do not throw while
                    // searching.
                    return jsonObject == null ? false : jsonObject.ContainsKey("actionname") && jsonObject["actionname"].Equals("ShowErrMsg");
                }) as JSONObject;
                if (action == null)
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
                var param = ((JSONArray)((Dictionary<string, object>)action)["params"])[0] as JSONObject;
                string errorTitle = (string)param["errorTitle"];
                string errorInfo = (string)param["errorInfo"];
                // A blank keyword accepts any error box. Otherwise the keyword must appear in the
                // title or in the error text of the first ShowErrMsg action.
                if (!String.IsNullOrWhiteSpace(keyWord) && (!errorTitle.Contains(keyWord) && !errorInfo.Contains(keyWord)))
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
            }
            else
            {
                throw new Exception(string.Format("{0}:{1}", message, detailMsg));
            }
        }

        /// <summary>
        /// 主要用于审核和反审核检查，因为提交的操作的返回结果( View.Commit()或者 this.View.Submit()等)包含了App内部的验证结果，而审核和反审核的结果的详细信息控制在业务模型插件内，所以需要使用这个验证方法
        /// </summary>
        public virtual void AssertFailList(string message, string detailMsg, string keyWord = "")
        {
            // Reads the OperateResultCollection that the operation left in View.Session under this
            // key, rather than the queued client actions.
            string sessionKey = "OperationResult";
            bool needKeyword = !String.IsNullOrWhiteSpace(keyWord);
            if (!View.Session.ContainsKey(sessionKey))
            {
                // When nothing was stored, the outcome depends on the keyword: without one the
                // method returns and the test passes, with one the expected failure is missing, so
                // it throws.
                if (needKeyword)
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
                else
                {
                    return;
                }
            }
            var operationResultCollection = View.Session[sessionKey] as OperateResultCollection;
            if (operationResultCollection == null)
            {
                if (needKeyword)
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
                else
                {
                    return;
                }
            }
            // Keeps the messages of failed results only. When a keyword is given, a failed result
            // must also contain it in its message to count.
            var errInfos = operationResultCollection
                .Where(item => !item.SuccessStatus && (!needKeyword || item.Message.Contains(keyWord)))
                .Select(item => item.Message);
            // No matching failed result means the expected failure did not happen. The session
            // entry is removed on both the failing and the passing path, so the next assertion
            // sees only results from later operations.
            if (errInfos == null || errInfos.Count() == 0)
            {
                View.Session.Remove(sessionKey);
                throw new Exception(string.Format("{0}:{1}", message, detailMsg));
            }
            View.Session.Remove(sessionKey);
        }

        /// <summary>
        /// 主要用于审核和反审核检查
        /// </summary>
        public virtual void AssertSucessList(string message, string detailMsg, string keyWord = "")
        {
            // Mirrors AssertFailList with the opposite rule: a missing session entry passes
            // without a keyword and fails with one.
            bool needKeyword = !String.IsNullOrWhiteSpace(keyWord);
            string sessionKey = "OperationResult";
            if (!View.Session.ContainsKey(sessionKey))
            {
                if (needKeyword)
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
                else
                {
                    return;
                }
            }
            var operationResultCollection = View.Session[sessionKey] as OperateResultCollection;
            if (operationResultCollection == null)
            {
                if (needKeyword)
                {
                    throw new Exception(string.Format("{0}:{1}", message, detailMsg));
                }
                else
                {
                    return;
                }
            }
            // A result counts as a problem if it failed or, when a keyword is given, if its
            // message lacks the keyword. Example: with keyword "Audit", the results {ok, "Audit
            // ok"} and {ok, "Saved"} flag the second one.
            var errInfos = operationResultCollection
                .Where(item => !item.SuccessStatus || (needKeyword && !item.Message.Contains(keyWord)))
                .Select(item => item.Message);
            if (errInfos != null && errInfos.Count() > 0)
            {
                View.Session.Remove(sessionKey);
                // The first problem message is appended straight after detailMsg, with no
                // separator, so the exception reads "message:detailMsg" followed by that text.
                throw new Exception(string.Format("{0}:{1}", message, detailMsg + errInfos.First()));
            }
            View.Session.Remove(sessionKey);
        }

        /// <summary>
        /// 校验Confirm弹框是否显示正确，并且进行相应操作
        /// </summary>
        /// <param name="message">提示信息</param>
        public virtual void CheckConfirm(MessageBoxResult returnOption, string message)
        {
            // Converts the enum to its integer value so both overloads share a single
            // implementation.
            this.CheckConfirm((int)returnOption, message);
        }

        /// <summary>
        /// 校验Confirm弹框是否显示正确，并且进行相应操作
        /// </summary>
        /// <param name="returnOption">返回操作按钮:MessageBoxOptions</param>
        /// <param name="message">提示信息</param>
        public virtual void CheckConfirm(int returnOption, string message)
        {
            var actionName = "showConfirm";
            var attriName = "id";
            var id = "";

            // With no queued actions the method returns silently. A missing showConfirm action, or
            // one without an "id" parameter, throws the given message.
            var actions = this.ViewService.GetActions();
            if (actions == null)
            {
                return;
            }

            var action = actions.FirstOrDefault(o => ((JSONObject)o)["actionname"].Equals(actionName))
                as JSONObject;

            if (action != null)
            {
                var param = ((JSONArray)((Dictionary<string, object>)action)["params"])[0] as JSONObject;
                if (((Dictionary<string, object>)param).ContainsKey(attriName))
                {
                    id = ((Dictionary<string, object>)param)[attriName] as string;
                }
                else
                {
                    throw new ApplicationException(message);
                }
                // A blank id ends the method without answering the box.
                if (string.IsNullOrWhiteSpace(id))
                {
                    return;
                }
            }
            else
            {
                throw new ApplicationException(message);
            }
            // Answers the confirm box with the chosen button code, as if the user had clicked it.
            // Any actions this produces are then queued on the same view service.
            ViewService.AfterConfirm(id, returnOption);
        }

        /// <summary>
        /// 本地测试时候，弹出K3弹框是否正常
        /// </summary>
        /// <param name="bIsOK">是否点击弹框的确认按钮</param>
        /// <param name="keyword">弹框包含的关键字，或弹框上有的控件</param>
        /// <param name="message">弹框控件校验失败的时候，抛出的异常信息。</param>
        public virtual void CheckK3Displayer(bool bIsOK, string keyword = "", string message = "")
        {
            // Opens the BOS_K3Displayer form from the queued actions and clicks its OK or Cancel
            // button on the main bar, depending on bIsOK.
            CheckDynamicForm("BOS_K3Displayer", delegate (IDynamicFormView view)
            {
                (view as IDynamicFormViewService).MainBarItemClick(
                    bIsOK ? CST_Button_tbOK : CST_Button_tbCancel);
            }, keyword, message);
        }

        /// <summary>
        /// 本地测试时候，弹出modal页面是否正常，并进行相应的操作，目前是一次弹出一个页面，如果一次弹出两个页面，也可作为一个页面处理。
        /// </summary>
        /// <param name="formId">弹出modal的formid，一定要校验是否每次是需要的modal对应的formid。否则，会导致测试不通过。做与不做同样的事情。</param>
        /// <param name="action">弹出的modal的相应处理，可以是调用弹框控件的相应操作，或者自定义调用弹框对象的方法（如模拟点击行等操作）</param>
        /// <param name="keyword">弹框包含的关键字，或弹框上有的控件</param>
        /// <param name="message">弹框控件校验失败的时候，抛出的异常信息。</param>
        public void CheckDynamicForm(string formId, Action<IDynamicFormView> action, string keyword = "", string message = "")
        {
            var actions = this.ViewService.GetActions();
            if (actions == null)
            {
                return;
            }
            // OpenForm looks up formId among the queued actions. If no form opens, or action is
            // null, the keyword check below searches the parent view's actions instead.
            var dialogForm = this.RequestService.OpenForm(actions, formId);
            if (dialogForm != null && action != null)
            {
                action(dialogForm);
                // After the callback, the keyword is searched in the dialog's own actions, because
                // the parent's array no longer reflects what the dialog did.
                actions = (dialogForm as IDynamicFormViewService).GetActions();
            }

            // A blank keyword skips the content check, so the method then only opens the form and
            // runs the callback.
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                if (KDObjectConverter.SerializeObject(actions).IndexOf(keyword) < 0)
                {
                    throw new ApplicationException(message + actions.ToJSONString());
                }
            }
        }


        #endregion

        #region Built-in test methods

        /// <summary>
        /// 测试缺省值功能
        /// </summary>
        [TestMethod, DisplayName("测试字段缺省值功能")]
        public virtual void TestDefaultValue()
        {
            var view = this.View;
            // Only fields with a non-empty default value are checked; bill type fields are
            // skipped.
            var filterdFields = view.BusinessInfo.GetFieldList().Where(p =>
            {
                return p.DefValue != null && !StringUtils.IsEmpty(p.DefValue.Value);
            });
            foreach (var field in filterdFields)
            {
                if (field is BillTypeField)
                {
                    continue;
                }
                var entity = view.BusinessInfo.GetEntity(field.EntityKey);
                // Values are read at row 0, so an entry field needs at least one row. An empty
                // entry gets a new row here, which also lets the model apply the default values.
                if (entity != null && !(entity is HeadEntity))
                {
                    var rowCount = view.Model.GetEntryRowCount(entity.Key);
                    if (rowCount == 0)
                    {
                        if (entity is SubEntryEntity)
                        {
                            var parentKey = ((SubEntryEntity)entity).ParentEntityKey;
                            var parentRowCount = view.Model.GetEntryRowCount(parentKey);
                            if (parentRowCount == 0)
                            {
                                // For a sub-entry, the parent entry gets a row first when it has
                                // none, before the sub-entry row is created.
                                view.Model.CreateNewEntryRow(parentKey);
                            }
                        }
                        view.Model.CreateNewEntryRow(entity.Key);
                    }
                }
                if (field is CheckBoxField)
                {
                    // A check box is only checked when its default is "True", ignoring case; any
                    // other default text is not verified.
                    if (StringUtils.EqualsIgnoreCase(field.DefValue.Value, "True"))
                    {
                        var value = view.Model.GetValue(field, 0);
                        IsNotNull(value, string.Format(ResManager.LoadKDString("字段<{0}>缺省值未能正确设置", "002022030011611", SubSystemType.BOS), field.Name.ToString()));
                    }
                }
                else
                {
                    var value = view.Model.GetValue(field, 0);
                    IsNotNull(value, string.Format(ResManager.LoadKDString("字段<{0}>缺省值未能正确设置", "002022030011611", SubSystemType.BOS), field.Name.ToString()));
                }
            }
        }

        [TestMethod, DisplayName("测试F7功能")]
        public virtual void TestF7ButtonClick()
        {
            // Report views are skipped entirely.
            if (View is ISysReportView)
            {
                return;
            }
            // Puts the form into add-new status and refreshes it, so the F7 buttons are clicked on
            // a fresh bill.
            this.View.OpenParameter.Status = OperationStatus.ADDNEW;
            this.View.Refresh();
            // Takes the base-data field appearances but excludes ItemClassAppearance, and then
            // keeps only editors whose xtype is "bosf7field".
            var fields = View.LayoutInfo.Appearances.Where(p => p is BaseDataFieldAppearance && !(p is ItemClassAppearance)).Select(p => (BaseDataFieldAppearance)p);
            foreach (var field in fields)
            {
                var editControl = field.CreateEditorControl();
                if (((Dictionary<string, object>)editControl)["xtype"].Equals("bosf7field"))
                {
                    var cancel = false;

                    this.BeforeTestF7ButtonClick(field.Key, ref cancel);
                    if (!cancel)
                    {
                        // Clicks the F7 button with an empty filter at row 0. A ShowErrMsg action
                        // queued by the click then fails the test through CheckError.
                        this.ViewService.F7ButtonClick(field.Key, "", 0);
                        this.CheckError();
                    }
                }
            }
        }

        public virtual void BeforeTestF7ButtonClick(string key, ref bool cancel)
        {
            // Prepares the organization field that a base-data field depends on, so the F7 lookup
            // has an organization to filter by. Keys that are not base-data fields are cancelled.
            cancel = false;

            var basefield = this.View.BillBusinessInfo.GetField(key) as BaseDataField;
            if (basefield == null)
            {
                cancel = true;
                return;
            }

            if (string.IsNullOrWhiteSpace(basefield.OrgFieldKey))
            {
                return;
            }

            var orgfield = this.View.BillBusinessInfo.GetField(basefield.OrgFieldKey) as OrgField;
            if (orgfield == null)
            {
                return;
            }

            if (orgfield.Entity is EntryEntity)
            {
                // An org field on an entry with no rows cannot be filled, so the click is
                // cancelled. Otherwise every row whose org id is zero or negative gets the current
                // organization id.
                var rowCount = this.View.Model.GetEntryRowCount(orgfield.Entity.Key);
                if (rowCount <= 0)
                {
                    cancel = true;
                    return;
                }

                for (int i = 0; i < rowCount; i++)
                {
                    var orgId = orgfield.RefIDDynamicProperty.GetValue<long>(this.View.Model.GetEntityDataObject(orgfield.Entity, i));
                    if (orgId <= 0)
                    {
                        this.ViewService.SetItemValueByID(orgfield.Key, this.View.Context.CurrentOrganizationInfo.ID, i);
                    }
                }
                return;
            }

            if (orgfield.Entity is HeadEntity)
            {
                // A head org field that already holds a positive id is left alone.
                var orgId = orgfield.RefIDDynamicProperty.GetValue<long>(this.View.Model.DataObject);
                if (orgId > 0)
                {
                    return;
                }

                // Only logs when the context has no valid current organization; the value is still
                // written below.
                if (this.View.Context.CurrentOrganizationInfo.ID <= 0)
                {
                    Logger.Info("BeforeTestF7ButtonClick", "this.View.Context.CurrentOrganizationInfo.ID <= 0");
                }

                // Row index -1 addresses the head entity rather than an entry row.
                this.ViewService.SetItemValueByID(orgfield.Key,
                    this.View.Context.CurrentOrganizationInfo.ID, -1);
            }
        }


        /// <summary>
        /// 测试元数据完整性
        /// </summary>
        [TestMethod, DisplayName("测试元数据完整性")]
        public virtual void TestMetadataIntegrity()
        {
            // Passes only when the form metadata reports its embedded referenced objects as
            // loaded.
            IsTrue(this.View.OpenParameter.FormMetaData.EmbedRefObjectLoaded, ResManager.LoadKDString("元数据加载不完整", "002022030011614", SubSystemType.BOS));
        }
        #endregion

        /// <summary>
        /// Empty hook that subclasses override to run their own checks.
        /// </summary>
        public virtual void CustomTest(TestObjectResult testResult)
        {

        }

        #region 测试按钮显示和定义的图标Key

        /// <summary>
        /// 测试按钮显示和定义的图标是否匹配
        /// </summary>
        public virtual void TestMenuImageKey()
        {
            // Image keys come from the .png file names in the web site's toolbar and subtoolbar
            // image folders. Directory.GetFiles throws if either folder is missing.
            var toolbarImages = this.GetImageKeys("toolbar");
            var subtoolbarImages = this.GetImageKeys("subtoolbar");

            var formMetaData = this.View.OpenParameter.FormMetaData;
            var layout = formMetaData.GetLayoutInfo().GetFormAppearance();

            var lstErrMessage = new List<string>();

            // The form's main menu and list menu are checked against the toolbar images, and each
            // entry grid menu against the subtoolbar images.
            CheckBarDataManager(layout.Caption, layout.Menu, lstErrMessage, toolbarImages);

            CheckBarDataManager(layout.Caption, layout.ListMenu, lstErrMessage, toolbarImages);

            var el = formMetaData.GetLayoutInfo().Appearances
                .Where(p => p is EntryEntityAppearance)
                .Select(p => (EntryEntityAppearance)p);

            foreach (var p in el)
            {
                CheckBarDataManager(p.Caption, p.Menu, lstErrMessage, subtoolbarImages);
            }

            // Every collected problem is reported in one exception, one per line.
            if (!ListUtils.IsEmpty(lstErrMessage))
            {
                throw new ApplicationException(string.Join(Environment.NewLine, lstErrMessage));
            }
        }

        private IEnumerable<string> GetImageKeys(string forder)
        {
            // The folder path is built under the application base directory, for example
            // "<base>images\silverlight\default\toolbar".
            var directoryFullpath = string.Format("{0}images\\silverlight\\default\\{1}"
                , AppDomain.CurrentDomain.BaseDirectory, forder);

            var pngfiles = Directory.GetFiles(directoryFullpath);
            // Keeps the text after the last backslash and removes ".png", so
            // "...\toolbar\tbSave.png" becomes "tbSave". Replace removes every occurrence of
            // ".png", not only the ending.
            var s = pngfiles.Select(p => p.Substring(p.LastIndexOf("\\") + 1).Replace(".png", ""));
            return s;
        }

        private void CheckBarDataManager(string caption, BarDataManager menu, List<string> lstErrMessage
            , IEnumerable<string> imageKeys)
        {
            if (menu == null)
            {
                return;
            }
            // Toolbar container items are skipped.
            foreach (var item in menu.BarItems)
            {
                if (item is ToolBar)
                {
                    continue;
                }
                // An item without an image key is an error only when its title is hidden as well,
                // because it would then show nothing.
                if (StringUtils.IsEmpty(item.ImageKey))
                {
                    if (!item.IsShowTitle)
                    {
                        lstErrMessage.Add(string.Format(ResManager.LoadKDString("“{1}”的菜单项“{0}”没有设置图标键，也没有设置标题可见", "002022030011617", SubSystemType.BOS), item.Name, caption));
                    }
                    continue;
                }
                var imagekey = item.ImageKey;
                // A leading "img" in any case is stripped before comparing, so "imgSave" is
                // matched against a file named "Save.png". The length check keeps Substring(0, 3)
                // in range, and the message still shows the key as configured.
                if (item.ImageKey.Length > 2
                    && StringUtils.EqualsIgnoreCase(item.ImageKey.Substring(0, 3), "img"))
                {
                    imagekey = item.ImageKey.Substring(3);
                }
                var t = imageKeys.Where(p => StringUtils.EqualsIgnoreCase(p, imagekey));
                if (ListUtils.IsEmpty(t))
                {
                    lstErrMessage.Add(string.Format(ResManager.LoadKDString("“{2}”的菜单项“{0}”设置的图标键“{1}”在web站点中不存在", "002022030011620", SubSystemType.BOS), item.Name, item.ImageKey, caption));
                }
            }
        }

        #endregion

        #region 权限项检查
        /// <summary>
        /// 检查操作的权限项. 如果操作类别是：Audit,Copy,Delete,Edit,New,Submit,View,Print,Disable,Enable,Upload,UnAudit,Export，且是启用权限管理了的，必须设置权限项
        /// </summary>
        [TestMethod, DisplayName("测试操作的权限项是否配置")]
        public virtual void TestPermissionItemForOperate()
        {
            var form = View.OpenParameter.FormMetaData.BusinessInfo.GetForm();
            var lstErrMessage = new List<string>();
            var ops = OperatesForPermissionAuth();
            // The check applies only when the form has a permission object and
            // SupportPermissionControl equals 1; otherwise it passes.
            if (!StringUtils.IsEmpty(form.PermissionObjectId) && form.SupportPermissionControl == 1)
            {
                foreach (var op in form.FormOperations)
                {
                    // An operation needs a permission item when its operation code matches one of
                    // the names from OperatesForPermissionAuth, ignoring case.
                    var temp = ops.Where(p => StringUtils.EqualsIgnoreCase(p, op.Operation));
                    if (!ListUtils.IsEmpty(temp) && StringUtils.IsEmpty(op.PermissionItemId))
                    {
                        lstErrMessage.Add(string.Format(ResManager.LoadKDString("操作“{0}”的权限项没有设置", "002022030011623", SubSystemType.BOS), op.OperationName));
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstErrMessage))
            {
                throw new ApplicationException(string.Join(Environment.NewLine, lstErrMessage));
            }
        }

        public virtual List<string> OperatesForPermissionAuth()
        {
            // Returns 22 operation codes split on commas; subclasses can override this method to
            // change the list.
            var s = "Audit,Copy,Delete,Edit,New,Submit,View,Print,Disable,Enable,Upload,UnAudit,Export,RelateBill," +
                               "Allocate,Share,CancelAllocate,Issue,CancelIssue,PrintPreview,QueryPurPrice,QuerySalPrice";
            var ss = s.Split(new Char[] { ',' });
            return ss.ToList<string>();
        }
        #endregion

        public void SetSelectedRows(string entityKey, IList<int> selRows)
        {
            // The current focus row is sent unchanged, and only the selection is replaced.
            var row = View.GetControl<EntryGrid>(entityKey).GetFocusRowIndex();
            // Builds the postback payload the client sends for a row selection, using the entity's
            // first field as fieldKey. Example: entity "FEntity", first field "FMaterialId", focus
            // row 0, rows {1, 3} give
            // [{"FEntity":{"fieldKey":"FMaterialId","row":0,"selRows":"1,3"}}].
            string json = $"[{{\"{entityKey}\":{{\"fieldKey\":\"{View.BillBusinessInfo.GetEntryEntity(entityKey).Fields.First().Key}\",\"row\":{row},\"selRows\":\"{String.Join(",", selRows)}\"}}}}]";
            JSONArray jsonarray = ConvertParamsToJSONArray(json);
            ViewService.LoadPostBackData(jsonarray);
        }

        public JSONArray ConvertParamsToJSONArray(string jsonStringFromHttpRequest)
        {
            System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // The text is parsed into plain lists and dictionaries first, then converted to the
            // platform's JSONArray type, reusing the same serializer.
            IList jsonData = jsSerializer.Deserialize<IList>(jsonStringFromHttpRequest);
            return (JSONArray)KDObjectConverter.ConvertObjectToType(jsonData, typeof(JSONArray), jsSerializer);
        }

        /// <summary>
        /// Read by IsAborted; nothing in this class sets it.
        /// </summary>
        protected bool Cancel { get; set; }

        #region 布局合理性检查

        [TestMethod, DisplayName("测试控件的布局是否合适")]
        public virtual void TestLayoutIsProperOrNot()
        {
            // Each layout is checked on its own, so containers and filling controls are only
            // matched within the same layout.
            var errMessages = new List<string>();
            foreach (var layoutInfo in View.OpenParameter.FormMetaData.LayoutInfos)
            {
                // Only control appearances are collected, because both containers and filling
                // controls are looked up among them.
                var ctlAppearances = new List<ControlAppearance>();
                foreach (Appearance appearance in layoutInfo.Appearances)
                {
                    if (appearance is ControlAppearance)
                    {
                        ctlAppearances.Add((ControlAppearance)appearance);
                    }
                }
                foreach (var ctlAppearance in ctlAppearances)
                {
                    // For each tab page or panel, look for entries or trees whose Container is
                    // its Key, ignoring case, and have Dock 5. Such a control makes the container fail if either
                    // of its scroll flags is non-zero. One message is written per filling control.
                    if (ctlAppearance is TabPageAppearance || ctlAppearance is PanelAppearance)
                    {
                        var controlAppearances = ctlAppearances.Where(p =>
                        {
                            if (p is EntryEntityAppearance || p is TreeViewAppearance)
                            {
                                if (p.Container != null && StringUtils.EqualsIgnoreCase(p.Container, ctlAppearance.Key))
                                {
                                    return p.Dock == 5;
                                }
                            }
                            return false;
                        }).ToArray();
                        if (!ListUtils.IsEmpty(controlAppearances))
                        {
                            if (ctlAppearance.Hscroll != 0 || ctlAppearance.Vscroll != 0)
                            {
                                foreach (var appearance in controlAppearances)
                                {
                                    errMessages.Add(string.Format(ResManager.LoadKDString("“{0}_{1}”中放置了充满的控件“{2}_{3}”，“{0}_{1}”的横向和纵向滚属性必须设置为禁用。", "002022030011626", SubSystemType.BOS), ctlAppearance.Caption, ctlAppearance.Key, appearance.Caption, appearance.Key));
                                }
                            }
                        }
                    }
                }

            }
            if (!ListUtils.IsEmpty(errMessages))
            {
                throw new ApplicationException(string.Join(Environment.NewLine, errMessages));
            }
        }

        #endregion
        /// <summary>
        /// Passes at once when the keyword already appears in the queued actions. Otherwise it
        /// expects a confirm box and answers it with the same rules as CheckConfirm.
        /// </summary>
        public virtual void CheckOrConfirmAction(string keyword, int returnOption, string message)
        {
            var actions = this.ViewService.GetActions();
            if (actions == null)
            {
                return;
            }
            if (KDObjectConverter.SerializeObject(actions).IndexOf(keyword) >= 0)
            {
                return;
            }
            var attriName = "id";
            string id = "";
            var actionName = "showConfirm";
            var action = actions.FirstOrDefault(o => ((JSONObject)o)["actionname"].Equals(actionName))
                as JSONObject;

            if (action != null)
            {
                var param = ((JSONArray)((Dictionary<string, object>)action)["params"])[0] as JSONObject;
                if (((Dictionary<string, object>)param).ContainsKey(attriName))
                {
                    id = ((Dictionary<string, object>)param)[attriName] as string;
                }
                else
                {
                    throw new ApplicationException(message);
                }
                if (string.IsNullOrWhiteSpace(id))
                {
                    return;
                }
            }
            else
            {
                throw new ApplicationException(message);
            }
            ViewService.AfterConfirm(id, returnOption);
        }

        #region 控制属性检查
        [TestMethod, DisplayName("测试字段的控制字段是否正确配置")]
        public virtual void TestFieldControlKeyConfiguredCorrectly()
        {
            // Only bill views are checked.
            if (!(View is IBillView))
            {
                return;
            }

            var allLst = View.BillBusinessInfo.GetFieldList();
            var lackCtrlFldLst = new List<Field>();
            var flag = false;
            foreach (var field in allLst)
            {
                // A field that looks up BD_Currency marks the form as carrying a currency, and the
                // continue keeps it out of the amount and price checks.
                if (field is BaseDataField && (field as BaseDataField).LookUpObject != null
                    && StringUtils.EqualsIgnoreCase((field as BaseDataField).LookUpObject.FormId, "BD_Currency"))
                {
                    flag = true;
                    continue;
                }
                // Amount and price fields without a control field are collected, but they are
                // reported only if the form also has a currency field.
                if (field is AmountField && field.ControlField == null)
                {
                    lackCtrlFldLst.Add(field);
                    continue;
                }
                if (field is PriceField && field.ControlField == null)
                {
                    lackCtrlFldLst.Add(field);
                }
            }
            var sb = new StringBuilder();
            if (flag && !ListUtils.IsEmpty(lackCtrlFldLst))
            {
                foreach (var field in lackCtrlFldLst)
                {
                    sb.AppendLine(string.Format(ResManager.LoadKDString("{0}[{1}]未配置关联货币!", "002022030021604", SubSystemType.BOS), field.Name, field.Key));
                }
                // IsTrue(false) raises the collected lines, one per field, as the failure message.
                IsTrue(false, sb.ToString());
            }
        }
        #endregion

        #region 特殊检查需要预先设置一些逻辑
        /// <summary>
        /// Empty hook for subclasses that must set up primary key values before a special check.
        /// </summary>
        public virtual void TestPreInitDataPrimaryKeyValue()
        { 
            
        }
        #endregion
        /// <summary>
        /// Static cache keyed by method name only, shared by every instance, so a name looked up
        /// with other parameter types returns the method cached first.
        /// </summary>
        private static Dictionary<string, MethodInfo> _executeDynamicObjectMethod = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Resolves a public method of Kingdee.BOS.App.Data.DBUtils by name and exact parameter
        /// types through reflection. A null returned by GetMethod is cached and returned on later
        /// calls too. A missing type or an exception is not cached: exceptions are logged, null is
        /// returned, and the next call tries again.
        /// </summary>
        private MethodInfo GetDBUtilMethod(string strMethodName,Type[] typs)
        {
            MethodInfo mi = null;
            if (!_executeDynamicObjectMethod.TryGetValue(strMethodName, out mi))
            {
                try
                {
                    // The assembly is loaded from the domain's RelativeSearchPath.
                    Assembly executeAssembly = Assembly.LoadFile(AppDomain.CurrentDomain.RelativeSearchPath + "\\Kingdee.BOS.App.dll");
                    if (executeAssembly == null)
                    {
                        return null;
                    }
                    Type executeType = executeAssembly.GetType("Kingdee.BOS.App.Data.DBUtils");
                    if (executeType == null)
                    {
                        return null;
                    }
                    _executeDynamicObjectMethod[strMethodName] = mi = executeType.GetMethod(strMethodName,typs);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.View.Context, "AbstractUnitTestPlugIn","GetDBUtilMethod", ex);
                }
            }
            return mi;
        }

        [DisplayName("单独需要建立索引的字段：主从关系表，主表的主键必须在从表中建立为索引；单据编码，单据日期。")]
        public virtual void TestPrincipalAndSubordinateTable()
        {
            // Runs only on SQL Server, because the index check uses sp_helpindex. Only forms whose
            // ElementType is 100 or 400 are checked.
            if (View.Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                return;
            }
            var buz = View.Model.BillBusinessInfo;
            if (buz == null)
            {
                return;
            }
            var formInfo = buz.GetForm();
            if (formInfo.ElementType != 100 && formInfo.ElementType != 400)
            {
                return;
            }
            var sbMsgBuilder = new StringBuilder();

            // The bill number column must be indexed in the table that holds it.
            var billNoField = buz.GetBillNoField();
            if (billNoField != null)
            {
                CheckFieldIndex(sbMsgBuilder, billNoField.TableName, billNoField.Name, billNoField.FieldName);
            }

            foreach (var enity in buz.Entrys)
            {
                if (enity is HeadEntity)
                {
                    foreach (var fld in enity.Fields)
                    {
                        // The create-date column of the head entity must be indexed as well.
                        if (fld is CreateDateField)
                        {
                            CheckFieldIndex(sbMsgBuilder, fld.TableName, fld.Name, fld.FieldName);
                        }
                    }
                }

                var subEnity = enity as SubEntryEntity;
                if (subEnity != null)
                {
                    // A sub-entry table must index its parent entry's primary key column. The
                    // continue skips the entry check below for it.
                    CheckFieldIndex(sbMsgBuilder, subEnity.TableName, ResManager.LoadKDString("本表外键", "002022030027869", SubSystemType.BOS), subEnity.ParentEntity.EntryPkFieldName);
                    continue;
                }
                var formEntryEnity = enity as EntryEntity;
                if (formEntryEnity != null)
                {
                    // An entry table must index the primary key column of the first entity in
                    // Entrys.
                    CheckFieldIndex(sbMsgBuilder, formEntryEnity.TableName, ResManager.LoadKDString("本表外键", "002022030027869", SubSystemType.BOS), buz.Entrys[0].EntryPkFieldName);
                }
            }
            // Passes only when no missing index was recorded; otherwise all messages form the
            // failure text.
            IsTrue(sbMsgBuilder.Length == 0, sbMsgBuilder.ToString());
        }

        private void CheckFieldIndex(StringBuilder strBuilder,string strTableName,string strName, string strFieldName)
        {
            // An empty table or column name is skipped without a message.
            if (StringUtils.IsEmpty(strTableName) || StringUtils.IsEmpty(strFieldName))
            {
                return;
            }
            var mi = GetDBUtilMethod("IsExistTable", new Type[] { typeof(Context), typeof(string) });            
            // Tables that do not exist in the database are skipped rather than reported.
            var isExist = Convert.ToBoolean(mi.Invoke(null, new object[] { View.Context, strTableName }));
            if (!isExist)
            {
                return;    
            }

            bool existIndex = false;
            // Single quotes in the table name are doubled, so the name stays one string literal in
            // the sp_helpindex call.
            string sql = "exec sp_helpindex '" + strTableName.Replace("'", "''") + "'";
            mi = GetDBUtilMethod("ExecuteDataSet", new Type[] { typeof(Context), typeof(string) });
            var dataSet = mi.Invoke(null, new object[] { View.Context, sql }) as DataSet;
            foreach (DataRow item in dataSet.Tables[0].Rows)
            {
                // Matches when the column name appears anywhere in an index's key list, ignoring
                // case. Example: "FID" matches the keys "FENTRYID, FID", and also matches a column
                // named "FIDX".
                if (item["index_keys"].ToString().ToUpperInvariant().Contains(strFieldName.ToUpperInvariant()))
                {
                    existIndex = true;
                    break;
                }
            }
            if (!existIndex)
            {
                strBuilder.AppendLine(string.Format(ResManager.LoadKDString("名称为“{0}”，物理字段为“{1}”的字段，未在表“{2}”上建立索引！", "002022030027870", SubSystemType.BOS), strName, strFieldName, strTableName));
            }
        }
    }
}
