/*
 * Applies the template chosen in a data template list to the window that opened the list, then
 * closes the list. ExecuteOperation requires a list view with a parent and exactly one selected
 * row, and loads that row's TemplateData. For a parent bill view it builds a data object and
 * returns it to the parent. For a parent list view it opens a new bill tab that carries the
 * template in the show parameters. ListNewOrCopy is overridden to target the parent list's bill
 * form, and SetFormOpenStyle picks the tab style from the grandparent page and an openstyle custom
 * parameter.
 */
using System;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Bill.DataTemplate;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.DataTemplate;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation.DataTemplate
{
    /// <summary>
    /// 使用选中模板 
    /// </summary>
    public class UseSelectedDataTemplate : AbstractNewOperation
    {
        /// <summary>
        /// Written by GetTemplateDataByPKValue as a side effect.
        /// </summary>
        private string formId = string.Empty;
        /// <summary>
        /// Set in ExecuteOperation and read again by ListNewOrCopy, so that override depends on
        /// ExecuteOperation having run first.
        /// </summary>
        private IDynamicFormView parentView;
        private TemplateData templateData;

        public override IFormOperation GetNewInstance()
        {
            return new UseSelectedDataTemplate();
        }

        protected override IOperationResult ExecuteOperation()
        {
            //获取选中的数据模板
            //如果不是列表界面不往下走
            if (!(this.View is IListView)) return null;
            //获取父视图
            parentView = this.View.ParentFormView;
            // With no parent there is nowhere to apply the template, so the list stays open.
            if (parentView == null) return null;
            string[] selectRows = (this.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();
            if (ListUtils.IsEmpty(selectRows))
                throw new KDBusinessException("#####", ResManager.LoadKDString("请选择数据模板！", "002012030032421", SubSystemType.BASE));
            // Exactly one row is allowed: no selection raises one business exception, and two or
            // more selections raise another.
            if (selectRows.Count() > 1)
                throw new KDBusinessException("#####", ResManager.LoadKDString("只能选择一个模板！", "002012030032422", SubSystemType.BASE));
            // Only the first (and only) selected primary key is used to load the template.
            templateData = GetTemplateDataByPKValue(parentView, selectRows[0]);
            //表单界面
            if (parentView is IBillView)
            {
                (parentView as IBillView).CreateNewModelData();
                //创建数据对象
                BillDataObjectBuilder builder = new BillDataObjectBuilder(parentView.Model, parentView.BusinessInfo);
                // CreateNewModelData gives the parent bill a fresh model just before the builder
                // maps templateData onto it. The resulting object is handed back to the parent
                // instead of being set on its model here.
                var dyField = builder.BuildDynamicObject(templateData);

                //此处是采用直接设置dynamicObject的方式进行设置
                this.View.ReturnToParentWindow(dyField);
            }
            else if (parentView is IListView)//列表界面
            {
                Param.CustomParams.Add("IsNewByDataTemplate", "true");
                Param.CustomComplexParams.Add("TemplateData", templateData);
                ListNewOrCopy(Param);
            }
            // The list closes on both branches, and also when the parent is neither a bill view
            // nor a list view.
            this.View.Close();
            return null;
        }


        /// <summary>
        /// Unlike the inherited version, this one takes the bill form from the parent list and
        /// shows the new form through the parent view.
        /// </summary>
        protected override void ListNewOrCopy(BillShowParameter param)
        {
            Validate();
            var form = (parentView as IListView).BillBusinessInfo.GetForm();
            SetFormOpenStyle(param);
            // Forces a main tab after SetFormOpenStyle, so that method's ShowType choice is
            // overwritten while any TagetKey it copied stays.
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.FormId = form.Id;
            param.Status = OperationStatus.ADDNEW;
            // Group info is passed on only when a tree list has a current group selected.
            if (View is ITreeListView)
            {
                var model = (ITreeListModel)this.View.Model;
                if (!string.IsNullOrEmpty(model.CurrGroupId))
                {
                    SetGroupInfo(model);
                }
            }
            // Bill type and layout come from ActiveView's open parameters and are handed to
            // SetLayOutId before the form is shown.
            string billTypeID = Convert.ToString(ActiveView.OpenParameter.GetCustomParameter("BillTypeID"));
            string layoutId = Convert.ToString(ActiveView.OpenParameter.GetCustomParameter("LayoutId"));
            SetLayOutId(billTypeID, layoutId);
            ShowBillNewForm(parentView);

        }

        private void SetFormOpenStyle(DynamicFormShowParameter param)
        {
            // A null parameter is left untouched.
            if (param == null)
                return;

            // Acts only when the list's parent itself has a parent; otherwise the parameter keeps
            // whatever style it already had.
            if (this.View.ParentFormView.ParentFormView != null)
            {
                //主格打开
                if (StringUtils.EqualsIgnoreCase(this.View.ParentFormView.ParentFormView.PageId, FormConst.MainPageId))
                {
                    param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    return;
                }
                OpenStyle osystle = this.View.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
                if (osystle != null)
                {
                    // The comparison goes through ToUpper, so a TagetKey of fmaintab also selects
                    // a main tab. The TagetKey is copied whenever an openstyle parameter exists.
                    if (osystle.ShowType == ShowType.MainNewTabPage ||
                        (osystle.TagetKey != null && osystle.TagetKey.ToUpper() == "FMAINTAB")
                        )
                    {
                        param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    }
                    param.OpenStyle.TagetKey = osystle.TagetKey;
                    return;
                }
                // With no openstyle parameter, the default show type is used.
                param.OpenStyle.ShowType = ShowType.Default;
            }
        }

        /// <summary>
        /// 根据视图和pKValue获取数据模板
        /// </summary>
        /// <param name="view"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        private TemplateData GetTemplateDataByPKValue(IDynamicFormView view, string pkValue)
        {
            // Sets the shared formId field by the same rule as NewByDataTemplate.GetTemplateData:
            // the view's own form on a bill view, or the listed bill's form on a list view.
            if (view is IBillView)
            {
                formId = view.BusinessInfo.GetForm().Id;
            }
            else if (view is IListView)
            {
                formId = view.BillBusinessInfo.GetForm().Id;
            }
            var meta = FormMetaDataCache.GetCachedFormMetaData(view.Context, "BOS_BillDataTemplate");
            DynamicObject dyDataTemplate = BillDataTemplateServiceHelper.LoadSingleDataTemplate(view.Context, pkValue, meta.BusinessInfo, formId);
            // A template that cannot be loaded yields null here instead of an exception.
            if (dyDataTemplate == null)
                return null;
            string parameters = Convert.ToString(dyDataTemplate["PARAMETERS"]);
            return KDObjectConverter.DeserializeObject<Kingdee.BOS.Core.Bill.DataTemplate.TemplateData>(parameters);
        }


    }
}
