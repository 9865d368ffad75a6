/*
 * Handles creating a new bill, either from an open bill form or from a list. From a bill,
 * BillNewOrCopy offers to save unsaved changes and then calls the overridable NewAction. From a
 * list, ListNewOrCopy fills a BillShowParameter with the form id, add-new status, tree group and
 * layout, and opens it through ShowBillNewForm. Param and ActiveView are filled on first read and
 * shared by these steps, so a subclass that sets them beforehand decides what is shown and in
 * which view. NewAction, Validate and SetLayOutId are empty here and are left to derived
 * operations. GetLayoutID resolves a layout id from the form's bill type field.
 */
namespace Kingdee.BOS.Business.Bill.Operation
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public class AbstractNewOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Show parameter for the new form, created on first read of Param so callers can set its
        /// fields without a null check.
        /// </summary>
        private BillShowParameter _Param;
        /// <summary>
        /// When null, ActiveView falls back to this.View. Setting it redirects the save prompt and
        /// ShowForm to another view.
        /// </summary>
        public IDynamicFormView _ActiveView;

        public BillShowParameter Param
        {
            get
            {
                if (this._Param == null)
                {
                    this._Param = new BillShowParameter();
                }
                return this._Param;
            }
            set
            {
                this._Param = value;
            }
        }

        public IDynamicFormView ActiveView
        {
            get
            {
                if (this._ActiveView == null)
                {
                    this._ActiveView = this.View;
                }
                return this._ActiveView;
            }
            set
            {
                this._ActiveView = value;
            }
        }

        /// <summary>
        /// The user is asked only when the model has unsaved changes and the form defines a Save
        /// operation. With no changes, or no Save operation, NewAction runs at once.
        /// </summary>
        public void BillNewOrCopy()
        {
            IFormOperation operation = null;
            // The out value stays null when the form has no Save operation, which skips the prompt
            // below.
            this.View.TryGetFormOperation(FormOperationEnum.Save, out operation);
            if (this.BillView.Model.DataChanged && operation != null)
            {
                MessageBoxOptions options = MessageBoxOptions.YesNoCancel;
                // The prompt is shown on ActiveView but saving runs on View. NewAction runs later,
                // in the callback: Yes continues only if the save returns true, No continues
                // without saving, and Cancel does nothing.
                this.ActiveView.ShowMessage(ResManager.LoadKDString("内容已经修改，是否先保存？", "002012030003265", SubSystemType.BOS), options, delegate (MessageBoxResult result) {
                    if (result == MessageBoxResult.Yes)
                    {
                        bool flag = this.View.InvokeFormOperation(FormOperationEnum.Save);
                        if (flag)
                        {
                            this.NewAction();
                        }
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        this.NewAction();
                    }
                }, "", MessageBoxType.Advise);
            }
            else
            {
                this.NewAction();
            }
        }

        /// <summary>
        /// Validate runs first so a derived check can stop the operation before any parameter is
        /// changed. The order that follows is open style, form id, status, group, layout, then
        /// show.
        /// </summary>
        protected virtual void ListNewOrCopy(BillShowParameter param)
        {
            this.Validate();
            base.SetFormOpenStyle(param);
            // A caller-supplied FormId is kept. Otherwise the list's bill form id is used, and
            // BOS_ASSISTANTDATA_SELECT is swapped for BOS_ASSISTANTDATA_DETAIL.
            if (string.IsNullOrWhiteSpace(param.FormId))
            {
                // The cast requires ActiveView to be a list view whenever FormId is empty; any
                // other view throws InvalidCastException here.
                param.FormId = ((IListView) this.ActiveView).BillBusinessInfo.GetForm().Id;
                if (param.FormId == "BOS_ASSISTANTDATA_SELECT")
                {
                    param.FormId = "BOS_ASSISTANTDATA_DETAIL";
                }
            }
            param.Status = OperationStatus.ADDNEW;
            // Group defaults apply only to tree lists that have a current group and a loaded node
            // list.
            ITreeListView listView = base.ListView as ITreeListView;
            if (listView != null)
            {
                ITreeListModel model = (ITreeListModel) listView.Model;
                if (!string.IsNullOrEmpty(model.CurrGroupId) && (model.LoadedGroupNodes != null))
                {
                    // This finds the loaded node whose id equals the current group's parent id.
                    // Group info is copied when no such node is loaded (node is null) or when that
                    // node's Style is blank.
                    TreeNode node = (from t in model.LoadedGroupNodes
                        where t.id.Equals(model.CurrGroupParentId)
                        select t).FirstOrDefault<TreeNode>();
                    if ((node == null) || string.IsNullOrWhiteSpace(node.Style))
                    {
                        this.SetGroupInfo(model);
                    }
                }
            }
            // The bill type and layout passed to the list as custom open parameters go to
            // SetLayOutId, which does nothing here.
            object customParameter = this.ActiveView.OpenParameter.GetCustomParameter("BillTypeID");
            object cusLayoutId = this.ActiveView.OpenParameter.GetCustomParameter("LayoutId");
            this.SetLayOutId(customParameter, cusLayoutId);
            // ShowBillNewForm shows this.Param, not the param argument, so the changes above reach
            // the new form only when the caller passed that same object.
            this.ShowBillNewForm(null);
        }

        public override IFormOperation GetNewInstance()
        {
            return new AbstractNewOperation();
        }

        /// <summary>
        /// Returns the layout solution id of the chosen bill type, or an empty string when the form
        /// has no bill type field, the field has no bill types, or the chosen type has no
        /// LayoutSolution. The requested id is tried first (trimmed), then the field's default
        /// type, then the first item of the field's enum list.
        /// </summary>
        public string GetLayoutID(string defaultBillTypeId)
        {
            string str = string.Empty;
            BillTypeField field = this.ActiveView.BillBusinessInfo.GetFieldList().FirstOrDefault<Field>(delegate (Field p) {
                return p is BillTypeField;
            }) as BillTypeField;
            if (field != null)
            {
                DynamicObject billTypeObj = null;
                if (field.BillTypeInfo.Count > 0)
                {
                    if (!string.IsNullOrWhiteSpace(defaultBillTypeId))
                    {
                        // The stored Id is compared as a string with the trimmed request, so a
                        // request of " ABC " matches an entry whose Id is "ABC".
                        billTypeObj = field.BillTypeInfo.FirstOrDefault<DynamicObject>(delegate (DynamicObject p) {
                            return p["Id"].ToString().Equals(defaultBillTypeId.Trim());
                        });
                        // A matched type that BillTypeIsNormal rejects is dropped, so the default
                        // bill type is used instead.
                        if (!field.BillTypeIsNormal(billTypeObj))
                        {
                            billTypeObj = null;
                        }
                    }
                    if (billTypeObj == null)
                    {
                        billTypeObj = field.GetDefaultBillTypeInfo();
                    }
                    if (billTypeObj == null)
                    {
                        List<EnumItem> list = field.BuildEnumList(false);
                        if ((list != null) && (list.Count > 0))
                        {
                            // This picks the bill type whose Id equals the EnumId of the first
                            // enum item, and is reached only when neither the request nor the
                            // default gave a type.
                            billTypeObj = field.BillTypeInfo.Find(p => p["Id"].Equals(list[0].EnumId));
                        }
                    }
                    if (billTypeObj != null)
                    {
                        DynamicObject layoutSolution = billTypeObj["LayoutSolution"] as DynamicObject;
                        if (layoutSolution != null)
                        {
                            str = layoutSolution["Id"].ToString();
                        }
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Called by BillNewOrCopy once the save prompt is settled or skipped. It is empty here.
        /// </summary>
        protected virtual void NewAction()
        {
        }

        /// <summary>
        /// Copies the current group and its parent onto Param so the new record starts in the
        /// selected tree group.
        /// </summary>
        protected virtual void SetGroupInfo(ITreeListModel model)
        {
            this.Param.GroupId = model.CurrGroupId;
            this.Param.ParentId = model.CurrGroupParentId;
        }

        protected virtual void SetLayOutId(object cusBillType, object cusLayoutId)
        {
        }

        /// <summary>
        /// Passing a view replaces ActiveView for this call and for every later one. The callback
        /// runs when the shown form closes and reacts only to JSONObject return data.
        /// </summary>
        protected virtual void ShowBillNewForm(IDynamicFormView view = null)
        {
            if (view != null)
            {
                this.ActiveView = view;
            }
            this.ActiveView.ShowForm(this.Param, delegate (FormResult result) {
                object returnData = result.ReturnData;
                if (returnData is JSONObject)
                {
                    JSONObject returnJson = returnData as JSONObject;
                    if (base.ListView is ITreeListView)
                    {
                        // The value is parsed with bool.TryParse on its string form, so "true" or
                        // "True" refreshes the tree. A missing or unparsable value leaves outValue
                        // false.
                        object refreshGroupTree = returnJson.Get("refreshgrouptree");
                        bool outValue = false;
                        if (refreshGroupTree != null)
                        {
                            bool.TryParse(refreshGroupTree.ToString(), out outValue);
                        }
                        if (outValue)
                        {
                            ((ITreeListView) base.ListView).RefreshTree();
                        }
                    }
                    object refreshValue = returnJson.Get("refresh");
                    bool needRefresh = false;
                    if (refreshValue != null)
                    {
                        bool.TryParse(refreshValue.ToString(), out needRefresh);
                    }
                    // Even when "refresh" is true, the list is not refreshed if
                    // ParameterUtils.GetForbidOpRefleshData reports that refresh is forbidden for
                    // this list.
                    if (needRefresh && !ParameterUtils.GetForbidOpRefleshData(base.ListView))
                    {
                        base.ListView.Refresh();
                    }
                }
            });
        }

        /// <summary>
        /// Runs first in ListNewOrCopy and is empty here.
        /// </summary>
        protected virtual void Validate()
        {
        }
    }
}
