/*
 * Runs the "new" operation for list, bill and mobile views. Mobile list views open a bill form in
 * add-new mode, and single mobile forms get a notice instead. List views go to ListNewOrCopy with
 * the shared Param, and all other views go to BillNewOrCopy. The overrides shape that base flow:
 * the permission check runs with an empty form id, group setup can be skipped by a system
 * parameter, and layout selection writes Param.LayoutId and BillTypeID. NewAction rebuilds the
 * bill view as a fresh add-new record that keeps the current bill type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class New : AbstractNewOperation
    {
        /// <summary>
        /// 不受“是否按上级新增”参数控制的表单
        /// </summary>
        private static List<string> notByIsParentAddControlForms = new List<string>() { "ORG_Organizations" };
        public override IFormOperation GetNewInstance()
        {
            return new New();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // 处理移动表单的新增
            if (View is IMobileView || View is Kingdee.BOS.Mobile.IMobileListView)
            {
                // Mobile views return here, so they never reach the list or bill branch below.
                ExecuteMobileOperation();
                return null;
            }

            if (View is IListView)
            {
                ListNewOrCopy(Param);
            }
            else
            {
                BillNewOrCopy();
            }

            return null;
        }

        /// <summary>
        /// 处理权限认证
        /// </summary>
        /// <param name="result"></param>
        /// <returns>权限认证是否有效(返回true有效 返回false 无效)</returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // 修改FormId为空,屏蔽其父类处理
            return FuncPermissionAuth("", true, "", true);
        }

        /// <summary>
        /// 分组面板上的当前分组查询条件
        /// </summary>
        protected override void SetGroupInfo(ITreeListModel model)
        {
            // The parameter lookup only runs when groups are loaded, a current parent group is set
            // and a loaded node has that parent id; otherwise the base group setup always runs.
            List<TreeNode> leadedNodes = model.LoadedGroupNodes;
            if (leadedNodes != null && leadedNodes.Count > 0 && !model.CurrGroupParentId.IsNullOrEmptyOrWhiteSpace())
            {
                if (leadedNodes.Any(f => f.parentid == model.CurrGroupParentId.ToString()))
                {
                    object isParentAdd = null;
                    // A failed lookup is swallowed and leaves isParentAdd null, which lets
                    // base.SetGroupInfo run.
                    try
                    {
                        isParentAdd = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(View.Context,
                                                                                   FormConst.DataCenterOrgID,
                                                                                   0, "BD_BaseDataParameter", "IsParentAdd");
                    }
                    catch
                    {
				}
                    // Base group setup is skipped only when IsParentAdd is explicitly false and
                    // the form is not in the exempt list, for example any form other than
                    // ORG_Organizations.
                    if (isParentAdd != null && !Convert.ToBoolean(isParentAdd) && !notByIsParentAddControlForms.Contains(Param.FormId))
                    {
                        return;
                    }
                }
            }
            base.SetGroupInfo(model);
        }

        /// <summary>
        /// 设置单据布局
        /// </summary>
        /// <param name="cusBillType">单据类型</param>
        /// <param name="cusLayoutId">自定义布局</param>
        protected override void SetLayOutId(object cusBillType, object cusLayoutId)
        {
            // The base result is then overwritten in this order: explicit layout with bill type,
            // the bill type's own layout (or "showOriginalBill" when it has none), explicit layout
            // alone, the open parameter's layout, and finally the default bill type's layout.
            base.SetLayOutId(cusBillType, cusLayoutId);
            if (!cusBillType.IsNullOrEmptyOrWhiteSpace())
            {
                if (!cusLayoutId.IsNullOrEmptyOrWhiteSpace())
                {
                    Param.CustomParams.Add("BillTypeID", cusBillType.ToString());
                    Param.LayoutId = cusLayoutId.ToString();
                    return;
                }

                Param.CustomParams.Add("BillTypeID", cusBillType.ToString());
                string layoutId = GetLayoutID(cusBillType.ToString());
                Param.LayoutId = layoutId.IsNullOrEmpty() ? "showOriginalBill" : layoutId;
                return;
            }
            else
            {
                if (!cusLayoutId.IsNullOrEmptyOrWhiteSpace())
                {
                    Param.LayoutId = cusLayoutId.ToString();
                    return;
                }
            }

            string openLayoutId = ObjectUtils.Object2String(View.OpenParameter.LayoutId);
            if (!openLayoutId.IsNullOrEmptyOrWhiteSpace())
            {
                Param.LayoutId = openLayoutId;
                return;
            }
            
            Param.LayoutId = GetLayoutID(Param.DefaultBillTypeId);
        }

        /// <summary>
        /// 新增动作
        /// </summary>
        protected override void NewAction()
        {
            base.NewAction();
            object pkValue = null;
            // Only a save-and-new call carries the current bill's key into the new open parameter;
            // otherwise PkValue is set to null.
            if (this.View.Model.ParameterData != null && Convert.ToBoolean(this.View.Model.ParameterData["FSaveAndNew"]))
            {
                pkValue = this.BillView.Model.GetPKValue();
            }

            // The bill type is read from the current data before CreateNewModelData replaces the
            // model; it stays an empty string when the form has no bill type field or no data.
            Field billTypeField = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault(p => p is BillTypeField);
            object defaultBillTypeId = string.Empty;
            if (billTypeField != null && this.View.Model.DataObject != null)
            {
                // The reference id property yields the bill type's id rather than the referenced
                // object.
                defaultBillTypeId = ((BaseDataField)billTypeField).RefIDDynamicProperty.GetValue(this.View.Model.DataObject);
            }

            // The open parameter is fully set before the new model is created and the view is
            // updated.
            this.BillView.AddAction("Reset", null);
            this.BillView.OpenParameter.Status = OperationStatus.ADDNEW;
            this.BillView.OpenParameter.CreateFrom = CreateFrom.Default;
            this.BillView.OpenParameter.PkValue = pkValue;
            this.BillView.OpenParameter.DefaultBillTypeId = (defaultBillTypeId == null ? "" : defaultBillTypeId.ToString()); // 以便使用指定单据类型新增功能打开的界面翻页后可以取到该单据类型
            this.BillView.CreateNewModelData();
            this.BillView.UpdateView();
            this.SetFormTitle(FormOperation.OperationName);
            // Cleared last, after the view update and title change, so the new blank record does
            // not count as unsaved changes.
            this.BillView.Model.DataChanged = false;
        }

        /// <summary>
        /// 执行移动端的操作
        /// </summary>
        private void ExecuteMobileOperation()
        {
            // Only a mobile list view can start a new bill; a single mobile form just shows a
            // notice.
            if (this.View is IMobileView)
            {
                this.View.ShowMessage("移动表单不支持新增操作。", MessageBoxType.Notice);
                return;
            }

            Kingdee.BOS.Core.Bill.BillShowParameter param = new Kingdee.BOS.Core.Bill.BillShowParameter();
            var form = ((IMobileListView)this.View).BusinessInfo.GetForm();
            param.FormId = form.Id;
            this.SetFormOpenStyle(param);
            param.ParentPageId = this.View.PageId;
            param.Status = OperationStatus.ADDNEW;
            // Replacing Param means ShowBillNewForm opens this add-new parameter, with the list
            // page as its parent.
            this.Param = param;
            ShowBillNewForm(null);
        }
    }
}
