/*
 * Runs a PC-side bill view behind a mobile bill page and keeps the two in step. Setting MobileView
 * builds maps from PC field keys and PC entry keys to the mobile proxy fields and proxy entries
 * that mirror them. The nested plug-in, registered in InitEventProxy, uses the field map to
 * forward data-change, operation, save, submit, status and lookup events to the mobile view's
 * plug-in proxy under the mobile keys. Refresh and value-update overrides push PC changes to the
 * mobile controls, and they re-lay out the mobile page when the bill type changes. Forms, messages
 * and operation results that the PC view would show are redirected to the mobile view, gated by
 * IsSysHandleOperationResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Bill;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;
using Kingdee.BOS.Web.Mobile;
using Enumerable = System.Linq.Enumerable;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    /// <summary>
    /// Extends the PC bill view and expects MobileView to be set by whoever creates it, since many
    /// overrides below dereference MobileView without a null check.
    /// </summary>
    sealed class BillViewForMobile : BillView
    {
        /// <summary>
        /// Maps a PC field key (the proxy field's ControlFieldKey) to the mobile proxy field that
        /// mirrors it, ignoring case. It is filled by the MobileView setter and handed by reference
        /// to the plug-in as DicProxyMap.
        /// </summary>
        private Dictionary<string, MobileProxyField> _dicProxyMap = new Dictionary<string, MobileProxyField>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Entitykey与MobileProxyEntity的映射
        /// </summary>

        private readonly Dictionary<string, MobileProxyEntryEntity> _dicEntryMap =
            new Dictionary<string, MobileProxyEntryEntity>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 校验完成后是否加载数据
        /// </summary>
        public bool IsLoadDataed { get; set; }

        /// <summary>
        /// 操作状态
        /// </summary>
        public FormOperation Operation { get; set; }

        /// <summary>
        /// 操作结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }

        /// <summary>
        /// Backing field; assign through the MobileView property so that the proxy maps and the
        /// plug-in are filled as well.
        /// </summary>
        private MobileView _mobileView;

        /// <summary>
        /// 代理当前移动端视图
        /// </summary>
        public MobileView MobileView
        {
            get { return _mobileView; }
            set
            {
                // A null assignment, as Dispose makes, stores null and returns at once, leaving
                // both maps and the plug-in's references as they were.
                _mobileView = value;
                if (_mobileView == null)
                {
                    return;
                }

                // Dictionary.Add throws on a key already present, so each proxy field's
                // ControlFieldKey must be unique within the mobile layout. The maps are not
                // emptied before being filled here.
                foreach (var field in _mobileView.BusinessInfo.GetFieldList())
                {
                    var proxyField = field as MobileProxyField;
                    if (proxyField == null)
                    {
                        continue;
                    }

                    _dicProxyMap.Add(field.ControlFieldKey, proxyField);
                }

                foreach (var entity in _mobileView.BusinessInfo.Entrys)
                {
                    var proxyEntity = entity as MobileProxyEntryEntity;
                    if (proxyEntity == null)
                    {
                        continue;
                    }

                    // Keyed by the PC entry key that the proxy entry mirrors; the same uniqueness
                    // rule applies.
                    _dicEntryMap.Add(proxyEntity.SourceEntityKey, proxyEntity);
                }

                // The plug-in does not exist yet if this runs before InitEventProxy. In that case
                // InitEventProxy hands it the view and the map instead, so either order leaves the
                // plug-in wired.
                if (_plugin != null)
                {
                    _plugin.MobileView = _mobileView;
                    _plugin.DicProxyMap = _dicProxyMap;
                }
            }
        }

        /// <summary>
        /// Defaults to true. When it is false, every message and operation-result override below
        /// drops its output, and ShowForm only proceeds for parameters that CommonHelper marks for
        /// mobile conversion.
        /// </summary>
        private bool _isSysHandleOperationResult = true;

        public bool IsSysHandleOperationResult
        {
            get { return _isSysHandleOperationResult; }
            set { _isSysHandleOperationResult = value; }
        }

        /// <summary>
        /// Runs a form operation by number with the given option, which the plug-in copies into the
        /// operation's variables in BeforeDoOperation. Afterwards Operation and OperationResult
        /// hold what the plug-in captured in AfterDoOperation. If that event did not fire, they
        /// keep the values from an earlier call.
        /// </summary>
        internal bool InvokeBillFormOperation(string operationNumber, OperateOption option)
        {
            if (_plugin != null)
            {
                _plugin.Option = option;
            }

            var result = InvokeFormOperation(operationNumber);
            if (_plugin != null)
            {
                Operation = _plugin.Operation;
                OperationResult = _plugin.OperationResult;
            }

            return result;
        }

        /// <summary>
        /// Same sequence as the overload above, but for an operation object instead of an operation
        /// number.
        /// </summary>
        internal bool InvokeBillFormOperation(IFormOperation op, OperateOption option)
        {
            if (_plugin != null)
            {
                _plugin.Option = option;
            }

            var result = InvokeFormOperation(op);
            if (_plugin != null)
            {
                Operation = _plugin.Operation;
                OperationResult = _plugin.OperationResult;
            }

            return result;
        }

        /// <summary>
        /// Registered on the PC view; it receives the PC view's events and re-raises them on the
        /// mobile view's plug-in proxy using mobile field keys. MobileView and DicProxyMap must be
        /// set before events arrive, because the handlers use both without null checks.
        /// </summary>
        class BillViewForMobilePlugin : AbstractBillPlugIn
        {
            /// <summary>
            /// Same dictionary instance as the outer view's _dicProxyMap, so entries added later by
            /// the MobileView setter are seen here too.
            /// </summary>
            public Dictionary<string, MobileProxyField> DicProxyMap { get; set; }

            /// <summary>
            /// 操作状态
            /// </summary>
            public FormOperation Operation { get; set; }

            /// <summary>
            /// 操作结果
            /// </summary>
            public IOperationResult OperationResult { get; set; }

            /// <summary>
            /// 操作参数
            /// </summary>
            public OperateOption Option { get; set; }

            private MobileView _mobileView;

            public MobileView MobileView
            {
                get { return _mobileView; }
                set { _mobileView = value; }
            }

            /// <summary>
            /// e.Field.Key is the PC field key. Only changes on mapped fields are forwarded. The
            /// new args name the mobile proxy field but keep the old value, new value and row, and
            /// that row of the mobile control is refreshed afterwards.
            /// </summary>
            public override void DataChanged(DataChangedEventArgs e)
            {
                MobileProxyField proxyField;
                if (this.DicProxyMap.TryGetValue(e.Field.Key, out proxyField))
                {
                    var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                    var args = new DataChangedEventArgs(proxyField, e.OldValue, e.NewValue, e.Row);
                    proxy.FireDataChanged(args);
                    this.MobileView.UpdateView(proxyField.Key, e.Row);
                }
            }

            /// <summary>
            /// Mobile plug-ins see the operation first. The option variables are written after
            /// them, so for a shared key these are the last values set before the operation runs.
            /// </summary>
            public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
            {
                var proxy = this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireBeforeDoOperation(e);
                if (Option != null)
                {
                    foreach (var var in Option.GetVariables())
                    {
                        e.Option.SetVariableValue(var.Key, var.Value);
                    }
                }
            }

            /// <summary>
            /// The operation and result are captured before forwarding so that
            /// InvokeBillFormOperation can read them back. On a successful result every proxy field
            /// is refreshed. CommitNetworkCtrl runs whatever the outcome, including a null result.
            /// </summary>
            public override void AfterDoOperation(AfterDoOperationEventArgs e)
            {
                Operation = e.Operation;
                OperationResult = e.OperationResult;
                var proxy = this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireAfterDoOperation(e);
                if (OperationResult != null && OperationResult.IsSuccess)
                {
                    CommonHelper.UpdateAllProxyFieldView(this.MobileView, this.DicProxyMap, null);
                }
                base.View.CommitNetworkCtrl();
            }

            /// <summary>
            /// Forwarding uses a copy of the args. Afterwards the warning flag and operation result
            /// are copied back, but Cancel only when the mobile side set it to true. A mobile
            /// plug-in can therefore cancel a save but cannot clear a cancel already set on the PC
            /// side.
            /// </summary>
            public override void BeforeSave(BeforeSaveEventArgs e)
            {
                var eNew = new BeforeSaveEventArgs(e.DynamicObjects);
                eNew.ignoreWarning = e.ignoreWarning;
                eNew.OperationResult = e.OperationResult;
                eNew.Cancel = e.Cancel;
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireBeforeSave(eNew);
                e.ignoreWarning = eNew.ignoreWarning;
                e.OperationResult = eNew.OperationResult;
                if (eNew.Cancel)
                {
                    e.Cancel = eNew.Cancel;
                }
            }



            /// <summary>
            /// Forwarded with the original args, without the copy-back step used by BeforeSave.
            /// </summary>
            public override void AfterSave(AfterSaveEventArgs e)
            {
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireAfterSave(e);
            }

            /// <summary>
            /// Same copy-back rule as BeforeSave: Cancel flows back to the PC args only when it is
            /// true.
            /// </summary>
            public override void BeforeSubmit(BeforeSubmitEventArgs e)
            {
                var eNew = new BeforeSubmitEventArgs(e.DynamicObjects);
                eNew.ignoreWarning = e.ignoreWarning;
                eNew.OperationResult = e.OperationResult;
                eNew.Cancel = e.Cancel;
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireBeforeSubmit(eNew);
                e.ignoreWarning = eNew.ignoreWarning;
                e.OperationResult = eNew.OperationResult;
                if (eNew.Cancel)
                {
                    e.Cancel = eNew.Cancel;
                }
            }

            public override void AfterSubmit(AfterSubmitEventArgs e)
            {
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireAfterSubmit(e);
            }


            /// <summary>
            /// The new args also carry the entity key, entry ids and parameters. The copy-back
            /// follows BeforeSave's rule.
            /// </summary>
            public override void BeforeSetStatus(BeforeSetStatusEventArgs e)
            {
                var eNew = new BeforeSetStatusEventArgs(e.DynamicObjects, e.EntityKey, e.PkEntryIds, e.Paras);
                eNew.ignoreWarning = e.ignoreWarning;
                eNew.OperationResult = e.OperationResult;
                eNew.Cancel = e.Cancel;
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireBeforeSetStatus(eNew);
                e.ignoreWarning = eNew.ignoreWarning;
                e.OperationResult = eNew.OperationResult;
                if (eNew.Cancel)
                {
                    e.Cancel = eNew.Cancel;
                }
            }

            public override void AfterSetStatus(AfterSetStatusEventArgs e)
            {
                var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                proxy.FireAfterSetStatus(e);
            }

            /// <summary>
            /// e.FieldKey is the PC key. The proxy field is found by scanning all mobile fields for
            /// a matching ControlFieldKey, ignoring case. Lookups on unmapped fields are not
            /// forwarded and keep only their PC handling.
            /// </summary>
            public override void BeforeF7Select(BeforeF7SelectEventArgs e)
            {
                var fields = this.MobileView.BusinessInfo.GetFieldList();
                var field = fields.FirstOrDefault(t => t is MobileProxyField && ((MobileProxyField)t).ControlFieldKey.EqualsIgnoreCase(e.FieldKey));
                if (field != null)
                {
                    // The mobile handler sees the upper-cased mobile field key along with the PC
                    // lookup's show options, and those options are copied back after it runs.
                    var eNew = new BeforeF7SelectEventArgs(e.FormId, field.Key.ToUpper(), e.BaseDataField, e.Row);
                    eNew.DynamicFormShowParameter = e.DynamicFormShowParameter;
                    eNew.IsShowApproved = e.IsShowApproved;
                    eNew.IsShowUsed = e.IsShowUsed;
                    var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                    proxy.FireBeforeF7Select(eNew);
                    e.DynamicFormShowParameter = eNew.DynamicFormShowParameter;
                    e.IsShowApproved = eNew.IsShowApproved;
                    e.IsShowUsed = eNew.IsShowUsed;
                    // A filter from the mobile side is combined with any PC filter instead of
                    // replacing it. For example, PC "A=1" and mobile "B=2" give "A=1 AND B=2";
                    // with no PC filter, the mobile filter is used alone.
                    if (!string.IsNullOrWhiteSpace(eNew.ListFilterParameter.Filter))
                    {
                        if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter = eNew.ListFilterParameter.Filter;
                        }
                        else
                        {
                            e.ListFilterParameter.Filter += " AND " + eNew.ListFilterParameter.Filter;
                        }

                    }

                    // Cancel flows back only when the mobile side set it, so a PC-side cancel is
                    // never cleared.
                    if (eNew.Cancel)
                    {
                        e.Cancel = eNew.Cancel;
                    }
                }
            }

            /// <summary>
            /// Finds the proxy field the same way BeforeF7Select does and forwards the selected
            /// rows under the mobile key, which is not upper-cased here.
            /// </summary>
            public override void AfterF7Select(AfterF7SelectEventArgs e)
            {
                var fields = this.MobileView.BusinessInfo.GetFieldList();
                var field = fields.FirstOrDefault(t => t is MobileProxyField && ((MobileProxyField)t).ControlFieldKey.EqualsIgnoreCase(e.FieldKey));
                if (field != null)
                {
                    var eNew = new AfterF7SelectEventArgs(field.Key, e.SelectRows);

                    var proxy = (MobileBillViewPlugInProxy)this.MobileView.GetService<DynamicFormViewPlugInProxy>();
                    proxy.FireAfterF7Select(eNew);
                }
            }

            /// <summary>
            /// After data loads, an OperationStatus passed in the PC open parameter's custom
            /// parameter "__mobileOperationStatus" becomes the mobile page's status. A missing
            /// value, or one of any other type, is ignored.
            /// </summary>
            public override void AfterLoadData(EventArgs e)
            {
                base.AfterLoadData(e);
                var mSatus = this.View.OpenParameter.GetCustomParameter("__mobileOperationStatus");
                if (mSatus is OperationStatus)
                {
                    this.MobileView.OpenParameter.Status = (OperationStatus)mSatus;
                }
            }
        }

        /// <summary>
        /// Created by InitEventProxy and null until then, which is why the MobileView setter and
        /// InvokeBillFormOperation check it.
        /// </summary>
        private BillViewForMobilePlugin _plugin;

        /// <summary>
        /// Registers the forwarding plug-in after the base event proxies are set up. If MobileView
        /// is already set, the view and map are handed over here; otherwise the MobileView setter
        /// does it later.
        /// </summary>
        protected override void InitEventProxy()
        {
            base.InitEventProxy();
            _plugin = new BillViewForMobilePlugin();
            if (this.MobileView != null)
            {
                _plugin.MobileView = this.MobileView;
                _plugin.DicProxyMap = _dicProxyMap;
            }
            this.RegisterPlugIn(_plugin);
        }

        /// <summary>
        /// Replaces the session manager this view uses; UpdateValue later reads this page's open
        /// parameter from it by PageId.
        /// </summary>
        internal void SetSessionManager(SessionManager sessionManager)
        {
            this.SessionManager = sessionManager;
        }

        /// <summary>
        /// 使用当前状态来判断是否锁定
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="opStatus"></param>
        /// <returns></returns>
        protected override bool IsControlLocked(ControlAppearance ctl, OperationStatus opStatus)
        {
            // The opStatus argument is ignored: control locking follows the mobile page's current
            // status, so MobileView and its open parameter must exist when this runs.
            return base.IsControlLocked(ctl, this.MobileView.OpenParameter.Status);
        }

        /// <summary>
        /// 移动端重写
        /// </summary>
        public override void UpdateView()
        {
            // Once data has loaded, if the PC bill is in ADDNEW state and the mobile page is not,
            // the mobile status is moved to ADDNEW before refreshing. Other PC states are never
            // copied here.
            if (IsLoadDataed && MobileView != null && this.OpenParameter != null
                && this.MobileView.OpenParameter != null
                && this.OpenParameter.Status == OperationStatus.ADDNEW
                && this.OpenParameter.Status != this.MobileView.OpenParameter.Status)
            {
                this.MobileView.OpenParameter.Status = this.OpenParameter.Status;
            }
            // The base refresh runs first. Then the bill type "store" is copied to the mobile
            // control. Only after data has loaded, and only for a mobile bill page, is the whole
            // mobile page refreshed.
            base.UpdateView();

            //移动端增加设置表单状态
            SetFormState();

            //需要加载数据后才能刷新
            if (IsLoadDataed && (this.MobileView is MobileBillView))
            {
                this.MobileView.UpdateView();
            }
        }


        /// <summary>
        /// 移动端重写单个字段刷新,__FormState相关，和界面绑定相关
        /// </summary>
        /// <param name="key"></param>
        public override void UpdateView(string key)
        {
            // key is a PC field key. After the PC refresh, a mapped field refreshes its mobile
            // proxy and then the proxies of its source field's children. With a non-bill mobile
            // view or an unmapped key, only the PC side refreshes.
            base.UpdateView(key);
            MobileProxyField proxyField;
            if (!(MobileView is MobileBillView) || !_dicProxyMap.TryGetValue(key, out proxyField))
            {
                return;
            }

            if (proxyField == null)
            {
                return;
            }

            MobileView.UpdateView(proxyField.Key);
            UpdateViewByChildrenFields(proxyField.SourceField);
        }

        /// <summary>
        /// 移动端重写分录字段刷新,__FormState相关，和界面绑定相关
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row"></param>
        public override void UpdateView(string key, int row)
        {
            // Row form of the refresh above; the row index is passed unchanged to the mobile proxy
            // refresh and to the child refreshes.
            base.UpdateView(key, row);
            MobileProxyField proxyField;
            if (!(MobileView is MobileBillView) || !_dicProxyMap.TryGetValue(key, out proxyField))
            {
                return;
            }

            if (proxyField == null)
            {
                return;
            }

            MobileView.UpdateView(proxyField.Key, row);
            UpdateViewByChildrenFields(proxyField.SourceField, row);
        }

        /// <summary>
        /// Changing a mapped bill type field rebuilds the mobile page for the new bill type. For
        /// example, a value "X" that matches a BillTypeInfo row whose Id is "X" sets
        /// DefaultBillTypeId to "X" and LayoutId to that row's LayoutSolution_Id. Both are set
        /// before base.UpdateValue runs.
        /// </summary>
        public override void UpdateValue(string key, int row, object value)
        {
            BillTypeField billTypeField = null;
            MobileProxyField proxyField;
            if (MobileView is MobileBillView && _dicProxyMap.TryGetValue(key, out proxyField))
            {
                // billTypeField is set whenever the source field is a bill type field, even if the
                // value is empty. In that case the rebuild below still runs, using the unchanged
                // layout and default bill type.
                billTypeField = proxyField.SourceField as BillTypeField;

                if (billTypeField != null
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)
                    && billTypeField.BillTypeInfo != null
                    && billTypeField.BillTypeInfo.Count > 0)
                {
                    base.OpenParameter.DefaultBillTypeId = value.ToString();
                    var dynamicObject =
                        billTypeField.BillTypeInfo.FirstOrDefault(
                            dy => DynamicObjectUtils.Contains(dy, "Id") && value.ToString() == dy["Id"].ToString());
                    // If no row matches the value, only the default bill type changes and the
                    // current layout id is kept.
                    if (dynamicObject != null)
                    {
                        base.OpenParameter.LayoutId = dynamicObject["LayoutSolution_Id"].ToString();
                    }
                }
            }

            base.UpdateValue(key, row, value);
            if (billTypeField == null)
            {
                return;
            }

            // The mobile page is rebuilt with this page's id and the current layout and bill type.
            // When the session holds this page's open parameter, its form metadata is first passed
            // along as the source metadata.
            var local = (MobileBillView)MobileView;
            var src = this.SessionManager.Get<DynamicFormOpenParameter>(this.PageId, FormConst.OPEN_PARAM);
            if (null != src)
            {
                local.SourceformMetadata = src.FormMetaData;
            }
            local.UpdateBillViewForMobile(this.PageId, this.OpenParameter.LayoutId, this.OpenParameter.DefaultBillTypeId, null);

        }

        /// <summary>
        /// 更新所有对引用相失败的映射Field的界面
        /// </summary>
        /// <param name="field">引用字段</param>
        /// <param name="row"></param>
        private void UpdateViewByChildrenFields(Field field, int row = -1)
        {
            // Does nothing when the field has no children. Each child with a proxy field has its
            // mobile control refreshed: at the given row when row is 0 or more, otherwise as a
            // whole field. Then each distinct entry key of those children that has a proxy entry
            // is collected for mapping pending entry actions.
            if (field == null || field.ChildrenFields == null || field.ChildrenFields.Count <= 0)
            {
                return;
            }
            // Uses the default case-sensitive comparer, so action keys matched against it later
            // must have exactly the same case as cField.EntityKey.
            var proxyEnrtyDict = new Dictionary<string, MobileProxyEntryEntity>();
            var dicUpdateEntrykey = new Dictionary<string, bool>();
            foreach (var cField in field.ChildrenFields)
            {
                MobileProxyField proxyField;
                if (_dicProxyMap.TryGetValue(cField.Key, out proxyField))
                {
                    if (row >= 0)
                    {
                        MobileView.UpdateView(proxyField.Key, row);
                    }
                    else
                    {
                        MobileView.UpdateView(proxyField.Key);
                    }

                    if (!cField.EntityKey.IsNullOrEmptyOrWhiteSpace())
                    {
                        bool isUpdate;
                        // An absent key leaves isUpdate false, so each entry key is handled once
                        // no matter how many child fields share it.
                        dicUpdateEntrykey.TryGetValue(cField.EntityKey, out isUpdate);
                        if (!isUpdate)
                        {
                            dicUpdateEntrykey[cField.EntityKey] = true;
                            MobileProxyEntryEntity proxyEntry;
                            if (_dicEntryMap.TryGetValue(cField.EntityKey, out proxyEntry) && !cField.EntityKey.IsNullOrEmptyOrWhiteSpace())
                            {
                                proxyEnrtyDict[cField.EntityKey] = proxyEntry;
                            }
                        }
                    }
                }
            }

            // Called even when nothing was collected; an empty dictionary then matches no action.
            MobileMappingBillActions(proxyEnrtyDict);
        }



        /// <summary>
        /// 映射表单数据实体相关的动作
        /// </summary>
        /// <param name="proxyEnrtyDict">更新的实体的映射关系</param>
        private void MobileMappingBillActions(Dictionary<string, MobileProxyEntryEntity> proxyEnrtyDict)
        {
            // Copies pending PC "UpdateCFmtInfo" control calls onto the mobile page. It scans
            // FormState's actions for InvokeControlMethod entries, and for each call whose key is
            // a collected PC entry key it builds a new call keyed by the upper-cased mobile entry
            // key. Only a null dictionary returns early.
            if (proxyEnrtyDict == null)
            {
                return;
            }
            var actions = FormState.GetActions();
            var lstParams = new List<CallParameter>();
            foreach (var obj in actions)
            {
                var action = obj as JSONObject;
                if (action == null)
                {
                    continue;
                }

                var actionName = Convert.ToString(action["actionname"]);
                if (actionName.Equals("InvokeControlMethod", StringComparison.OrdinalIgnoreCase))
                {
                    var doParams = action["params"] as JSONArray;
                    if (doParams != null)
                    {
                        foreach (var dopa in doParams)
                        {
                            var params1 = dopa as CallParameter;
                            MobileProxyEntryEntity proxyEntry;
                            if (params1 != null && params1.methodname.EqualsIgnoreCase("UpdateCFmtInfo") && proxyEnrtyDict.TryGetValue(params1.key, out proxyEntry))
                            {
                                // Each JSON argument keeps its ValueMap, but its FieldMap keys are
                                // translated to upper-cased mobile proxy keys and unmapped keys
                                // are dropped. For example, FieldMap {F1: a, F2: b} with only F1
                                // mapped to proxy key "mF1" becomes {MF1: a}.
                                var param = new CallParameter() { key = proxyEntry.Key.ToUpper(), methodname = params1.methodname };
                                var argList = new List<object>();
                                if (params1.args != null && params1.args.Length > 0)
                                {
                                    foreach (var arg in params1.args)
                                    {
                                        var joArg = arg as JSONObject;
                                        if (joArg != null)
                                        {
                                            JSONObject jotemp = new JSONObject();
                                            jotemp["ValueMap"] = joArg["ValueMap"];
                                            JSONObject joFiledMap = new JSONObject();
                                            var srcMap = joArg["FieldMap"] as JSONObject;
                                            if (srcMap != null)
                                            {
                                                foreach (var key in srcMap.Keys)
                                                {
                                                    MobileProxyField proxyField;
                                                    if (_dicProxyMap.TryGetValue(key, out proxyField))
                                                    {
                                                        joFiledMap[proxyField.Key.ToUpper()] = srcMap[key];
                                                    }
                                                }

                                                // An argument whose FieldMap has no mapped field is
                                                // dropped, and a call left with no arguments is not
                                                // sent.
                                                if (joFiledMap.Keys.Count >= 1)
                                                {
                                                    jotemp["FieldMap"] = joFiledMap;
                                                    argList.Add(jotemp);
                                                }
                                            }


                                        }
                                    }
                                }

                                if (argList.Count > 0)
                                {
                                    param.args = argList.ToArray();
                                    lstParams.Add(param);
                                }

                            }
                        }
                    }
                }
            }

            // All translated calls go to the mobile view together as a single InvokeControlMethod
            // action.
            if (lstParams.Count > 0)
            {
                MobileView.AddAction("InvokeControlMethod", lstParams);
            }
        }


        /// <summary>
        /// PC在动态生成流程时是强依赖流程服务的，移动端调用PC端单据来动态流程这种很少见的场景本身就没有调试过，轻易改非常危险，所以作此处理。
        /// </summary>
        /// <param name="param"></param>
        public override void ShowForm(DynamicFormShowParameter param)
        {
            this.ShowForm(param, null);
        }

        /// <summary>
        /// Routes a form that the PC view wants to open to the mobile page. New-tab requests are
        /// dropped, and form wizards go to the base view. Otherwise the parameter is converted to a
        /// mobile one when IsSysHandleOperationResult is true or CommonHelper says it should be;
        /// with neither condition, nothing is shown and action is never called.
        /// </summary>
        public override void ShowForm(DynamicFormShowParameter param, Action<FormResult> action)
        {
            if (param.OpenStyle.ShowType == ShowType.AddNewTab)
            {
                return;
            }

            if (param.OpenStyle.ShowType == ShowType.FormWizard)
            {
                base.ShowForm(param, action);
                return;
            }

            var isParseToMobileParameter = CommonHelper.IsParseToMobileParameter(param);
            if (IsSysHandleOperationResult || isParseToMobileParameter)
            {
                DynamicFormShowParameter mobileParameter = MobileServiceHelper.ParseToMobileParameter(
                        MobileView, param);
                // When conversion yields no parameter or no form id, the user gets a localized
                // message naming the PC form id, and action is not called.
                if (mobileParameter == null || string.IsNullOrWhiteSpace(mobileParameter.FormId))
                {
                    MobileView.ShowMessage(String.Format(ResManager.LoadKDString("存在移动端不支持的交互处理（{0}），请到PC端处理。", "002498000008399", SubSystemType.MOB), param.FormId));
                    return;
                }

                // The mobile form opens as a default window under the mobile page, and its result
                // is passed to action when one was given.
                mobileParameter.OpenStyle.ShowType = ShowType.Default;
                mobileParameter.ParentPageId = MobileView.PageId;
                this.MobileView.ShowForm(mobileParameter, (result) =>
                {
                    if (action != null)
                    {
                        action(result);
                    }
                });
            }
        }

        /// <summary>
        /// IsFlexBusy is reset to false before the base handler runs, whatever state an earlier
        /// click left it in.
        /// </summary>
        public override void FlexTriggerClick(string key, string value, int row)
        {
            this.IsFlexBusy = false;

            base.FlexTriggerClick(key, value, row);
        }

        /// <summary>
        /// Opens the flex field's form with its context. The object list, a copy of the field's
        /// layout appearance and the row go in as custom parameters. A new page id is generated,
        /// the session entry under that id is given a CreateCopy of the field's value on that row,
        /// and SyncCallBackAction is turned off before showing.
        /// </summary>
        protected override void ShowFlexForm(DynamicFormShowParameter para, RelatedFlexGroupField field, int row, List<DynamicObject> objList, Action<FormResult> action)
        {
            if (para != null)
            {
                if (string.IsNullOrEmpty(para.ParentPageId))
                {
                    para.ParentPageId = this.PageId;
                }
                para.CustomComplexParams.Add("__objList", objList);
                object fieldAppInfo = ObjectUtils.CreateCopy(this.LayoutInfo.GetFieldAppearance(field.Key));
                para.CustomComplexParams.Add("__flexfieldapp", fieldAppInfo);
                para.CustomComplexParams.Add("__rowIndex", row);
                // A fresh id on each open keeps this session entry apart from the entries of
                // earlier flex forms.
                para.PageId = System.Guid.NewGuid().ToString();

                DynamicObject rootObject = this.Model.GetEntityDataObject(field.Entity, row);
                this.Session[para.PageId] = ObjectUtils.CreateCopy(field.DynamicProperty.GetValue(rootObject));
                para.SyncCallBackAction = false;

                // This calls the ShowForm override above, so the flex form also goes through
                // mobile conversion and is not shown when that override returns early.
                this.ShowForm(para, action);
                DynamicFormOpenParameter paraFlex;
                // The plug-in list is read back from the session entry that ShowForm stored under
                // the new page id. When no entry was stored, no flex plug-ins are initialised.
                if (CommonSession.GetCurrent(Context.UserToken).SessionManager.TryGet(para.PageId, FormConst.OPEN_PARAM, out paraFlex) && paraFlex != null)
                {
                List<AbstractDynamicFormPlugIn> plugIns = new List<AbstractDynamicFormPlugIn>();
                plugIns.AddRange(paraFlex.GetCustomParameter(FormConst.PlugIns) as List<AbstractDynamicFormPlugIn>);
                // InitFlexPlugIn runs only when IsExistPlugIn reports false for the plug-ins read
                // back.
                if (!this.IsExistPlugIn(plugIns))
                {
                    this.InitFlexPlugIn(plugIns);
                }
                }
                // For a field on an entry entity, EntityRowClick is raised for that row after the
                // form is shown; header fields skip this step.
                var entity = this.BusinessInfo.GetEntity(field.EntityKey);
                if (entity is EntryEntity)
                {
                    this.EntityRowClick(field.EntityKey, row);
                }
            }
        }

        /// <summary>
        /// 判断是否是f7列表
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private static bool IsF7ListShowParameter(DynamicFormShowParameter param)
        {
            // True only for a lookup ListShowParameter whose ListType is 2; any other parameter,
            // including null, gives false.
            var parameter = param as ListShowParameter;

            if (parameter != null && parameter.IsLookUp)
            {
                if (parameter.ListType == 2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 表单操作返回结果
        /// </summary>
        /// <param name="operateResults">操作返回结果集合</param>
        /// <param name="action">动态表单关闭时执行的委托</param>
        /// <param name="formId">动态表单标识，默认为批处理提示窗体</param>
        public override void ShowOperateResult(OperateResultCollection operateResults, Action<FormResult> action, string formId = "BOS_BatchTips")
        {
            // Results go to the mobile view only when system handling is on and the collection is
            // non-empty; otherwise nothing is shown and action is not called.
            if (IsSysHandleOperationResult)
            {
                if (operateResults != null && !operateResults.IsEmpty())
                {
                    MobileView.ShowOperateResult(operateResults, action, formId);
                }
            }
        }


        /// <summary>
        /// Same gate as the overload above, passing no close callback.
        /// </summary>
        public override void ShowOperateResult(OperateResultCollection operateResults, string formId = "BOS_BatchTips")
        {
            if (IsSysHandleOperationResult)
            {
                if (operateResults != null && !operateResults.IsEmpty())
                {
                    MobileView.ShowOperateResult(operateResults, null, formId);
                }
            }
        }


        /// <summary>
        ///     显示分组消息
        /// </summary>
        /// <param name="displayer">分组消息模型</param>
        /// <param name="action">消息窗体关闭之后执行的委托</param>
        /// <param name="formId">窗体标识</param>
        public override void ShowK3Displayer(K3DisplayerModel displayer, Action<FormResult> action = null, string formId = "BOS_K3Displayer")
        {
            // Grouped messages are not shown on mobile. A fixed localized notice appears instead,
            // the displayer content is discarded, and action is never called.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(ResManager.LoadKDString("处理结果无法显示，请到PC端处理。", "0025534000007416", SubSystemType.MOB));
                /////此功能暂时没有合适的方式只能提示下。
            }
        }
        /// <summary>
        ///  显示分组消息
        /// </summary>
        /// <param name="title">标题（字符串“，”分隔）（一维)</param>
        /// <param name="message">消息（集合）（二维）</param>
        /// <param name="action">消息窗体关闭之后执行的委托</param>
        /// <param name="formTitle">标题（字符串“，”分隔）</param>
        /// <param name="formId">窗体标识</param>
        public override void ShowK3Displayer(string title, IEnumerable message, Action<FormResult> action = null, string formTitle = "", string formId = "BOS_K3Displayer")
        {
            // Shows the same fixed notice; the title, message list and form title are not
            // displayed, and action is never called.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(ResManager.LoadKDString("处理结果无法显示，请到PC端处理。", "0025534000007416", SubSystemType.MOB));
                /////此功能暂时没有合适的方式只能提示下。
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// 交互消息框，支持可以选择。设置action为回调函数；options选择类型；title消息框标题；msgType消息框类型
        /// 若具体操作是 是否添加成功。如果成功弹出成功窗口 
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="options">按钮展现类型</param>
        /// <param name="action">按钮操作回调函数</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            // Like every message override below, this forwards to the mobile view only when
            // IsSysHandleOperationResult is true. When it is false, the message is dropped and any
            // callback is never invoked.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(msg, options, action, title, msgType);
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// 交互消息框，支持可以选择。设置action为回调函数；options选择类型；title消息框标题；msgType消息框类型
        /// 若具体操作是 是否添加成功。如果成功弹出成功窗口 
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="options">按钮展现类型</param>
        /// <param name="action">按钮操作回调函数</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(qLinkButtonMsgInfo, msg, options, action, title, msgType);
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="options">按钮展现类型</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(qLinkButtonMsgInfo, msg, options, title, msgType);
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg, MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(qLinkButtonMsgInfo, msg, msgType);
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// 交互消息框，可以选择；title消息框标题；msgType消息框类型
        /// 若具体操作是 是否添加成功。如果成功弹出成功窗口 
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="options">按钮展现类型</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(msg, options, title, msgType);
            }
        }

        /// <summary>
        /// 弹出消息提示框
        /// 若具体操作是 是否添加成功。如果成功弹出成功窗口
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowMessage(string msg, MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(msg, msgType);
            }
        }

        /// <summary>
        /// 弹出警告信息框
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="title">标题</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息交互响应</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowWarnningMessage(string msg, string title = "",
            MessageBoxOptions options = MessageBoxOptions.OK,
            Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise)
        {
            // Warnings are shown through the mobile view's ordinary ShowMessage with the caller's
            // message type, which defaults to Advise, so there is no separate warning style on
            // mobile.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(msg, options, action, title, msgType);
            }
        }

        /// <summary>
        /// 弹出警告信息框
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="title">标题</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息交互响应</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowWarnningMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg, string title = "",
            MessageBoxOptions options = MessageBoxOptions.OK,
            Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise)
        {
            // Same mapping as the overload above, also passing the link queue.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowMessage(qLinkButtonMsgInfo, msg, options, action, title, msgType);
            }
        }

        /// <summary>
        /// 右下角弹出成功提示窗口
        /// </summary>
        /// <param name="msg">消息文本</param>
        public override void ShowNotificationMessage(string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            // Forwards to the mobile view's notification call with the same arguments, under the
            // same gate.
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowNotificationMessage(msg, title, msgType);
            }
        }

        /// <summary>
        /// 右下角弹出成功提示窗口
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="title">The title.</param>
        public override void ShowNotificationMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg, string title = "",
            MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowNotificationMessage(qLinkButtonMsgInfo, msg, title, msgType);
            }
        }

        /// <summary>
        /// 弹出警告提示框
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="action">消息交互响应</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowErrMessage(string msg, Action<MessageBoxResult> action,
            string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowErrMessage(msg, action, title, msgType);
            }
        }

        /// <summary>
        /// 弹出警告提示框
        /// </summary>
        /// <param name="qLinkButtonMsgInfo">链接</param>
        /// <param name="msg">消息文本</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowErrMessage(Queue<MsgInnerInfo> qLinkButtonMsgInfo, string msg,
            string title = "", MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowErrMessage(qLinkButtonMsgInfo, msg, title, msgType);
            }
        }

        /// <summary>
        /// 弹出警告提示框
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息框类型</param>
        public override void ShowErrMessage(string msg, string title = "",
            MessageBoxType msgType = MessageBoxType.Notice)
        {
            if (IsSysHandleOperationResult)
            {
                MobileView.ShowErrMessage(msg, title, msgType);
            }
        }

        /// <summary>
        /// Writes an info entry tagged "BillViewForMobile" through the platform logger.
        /// </summary>
        private void LogInfo(string msg)
        {
            Logger.Info("BillViewForMobile", msg);
        }

        /// <summary>
        /// Always throws a KDException tagged "BillViewForMobile"; it never returns normally.
        /// </summary>
        private void ThrowException(string msg)
        {
            throw new KDException("BillViewForMobile", msg);
        }


        /// <summary>
        /// Runs after the base builds a lookup's show parameter. For a base data field, it records
        /// the mobile proxy key and row on the parameter and sets the caption to the looked-up
        /// object's name. It also marks multi-select fields with IsMultiSelect "true" and adds
        /// ParentFormId unless one is already present. The _dicProxyMap indexer throws
        /// KeyNotFoundException when key has no proxy field.
        /// </summary>
        protected override void AfterDoLookUpBuildParam(string key, int row, DynamicFormShowParameter param,
            ILookUpField lookUpField = null)
        {
            var basedataField = BillBusinessInfo.GetField(key) as BaseDataField;
            if (basedataField != null)
            {
                MobileServiceHelper.SetFieldKeyToShowParameter(param, _dicProxyMap[key].Key, row);

                param.Caption = basedataField.LookUpObject.Name;
                if (basedataField is MulBaseDataField || basedataField is MulAssistantField)
                {
                    param.CustomParams.Add("IsMultiSelect", "true");
                }
                if (!param.CustomParams.ContainsKey("ParentFormId"))
                {
                    param.CustomParams.Add("ParentFormId", this.BillBusinessInfo.GetForm().Id);
                }
            }
        }

        /// <summary>
        /// A lookup that returns the text "Clear", in any letter case, empties the field on that
        /// row. A null result and any other return data are not handled here.
        /// </summary>
        protected override void AfterDoLookUpAfterShow(string key, int row, FormResult result)
        {
            if (result == null || result.ReturnData == null)
            {
                return;
            }

            string strRse = result.ReturnData.ToString();

            if (strRse.EqualsIgnoreCase("Clear"))
            {
                var field = this.BusinessInfo.GetField(key);
                // Multi-select fields are cleared through the model value; single-select ones
                // through SetItemValueByID with an empty id.
                if (field is MulBaseDataField || field is MulAssistantField)
                {
                    Model.SetValue(field.Key, "", row);
                }
                else
                {
                    SetItemValueByID(field.Key, "", row);
                }
            }
        }

        /// <summary>
        /// Only the bill type state is set here; it runs on every full UpdateView.
        /// </summary>
        private void SetFormState()
        {
            SetBillTypeState();
        }

        private void SetBillTypeState()
        {
            // Copies the PC bill type control's "store" property to the mobile proxy control bound
            // to the same field key. It returns early when there is no bill type field, no store
            // value, or no matching proxy field.
            var billTypeField = this.BillBusinessInfo.GetBillTypeField();
            if (billTypeField == null)
            {
                return;
            }

            var store = FormState.GetControlProperty(billTypeField.Key, 0, "store");

            if (store == null)
            {
                return;
            }

            var list = this.MobileView.BusinessInfo.GetFieldList();
            var mField = list.FirstOrDefault(t => t is MobileProxyField && ((MobileProxyField)t).ControlFieldKey.EqualsIgnoreCase(billTypeField.Key));
            if (mField != null)
            {
                this.MobileView.GetControl(mField.Key).SetCustomPropertyValue("store", store);
            }
        }

        /// <summary>
        /// 加载许可控制
        /// </summary>
        /// <param name="mainView"></param>
        /// <param name="param"></param>
        protected override void LicControl(IDynamicFormView mainView, DynamicFormShowParameter param)
        {
            // mainView is ignored; the mobile license check runs against this view and the show
            // parameter.
            LicenseControl.CheckMobileLicense((DynamicWebFormView)this, param);
        }

        /// <summary>
        /// 关闭移动端当前视图
        /// </summary>
        public override void Close()
        {
            // With a mobile page attached, closing goes through that page instead of closing this
            // view directly; without one, the base close runs.
            if (MobileView != null)
            {
                this.MobileView.Close();
            }
            else
            {
                base.Close();
            }
        }

        /// <summary>
        /// Closes this view through the base class, bypassing the redirect in Close.
        /// </summary>
        internal void CloseByMobileBillView()
        {
            base.Close();
        }

        public override void Dispose()
        {
            // Clears the mobile view through its setter, which returns early on null, before base
            // disposal runs.
            this.MobileView = null;
            base.Dispose();
        }
    }
}
