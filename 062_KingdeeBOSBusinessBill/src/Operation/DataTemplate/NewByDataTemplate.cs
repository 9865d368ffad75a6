/*
 * Creates a new bill prefilled from the bill's default data template. ExecuteOperation loads the
 * template into templateData first. A bill view then goes through BillNewOrCopy, while a list view
 * adds the template and an IsNewByDataTemplate flag to Param before ListNewOrCopy. NewAction
 * overrides the base new step to rebuild the bill model and replace its data object with one built
 * from templateData. GetTemplateData throws when the form has no default template, so neither
 * branch runs in that case.
 */
using System;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Bill.DataTemplate;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.DataTemplate;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.Operation.DataTemplate
{
    /// <summary>
    /// 按模板新建
    /// </summary>
    public class NewByDataTemplate : AbstractNewOperation
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        protected string formId = string.Empty;

        /// <summary>
        /// 数据模板
        /// </summary>
        protected Kingdee.BOS.Core.Bill.DataTemplate.TemplateData templateData;


        public override IFormOperation GetNewInstance()
        {
            return new NewByDataTemplate();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // Must run before either branch, because NewAction reads the templateData field.
            templateData = GetTemplateData();
            //表单界面
            if (this.View is IBillView)
            {
                //单据新建或复制
                BillNewOrCopy();
            }
            else if (this.View is IListView)//列表界面
            {
                Param.CustomParams.Add("IsNewByDataTemplate", "true");
                Param.CustomComplexParams.Add("TemplateData", templateData);
                ListNewOrCopy(Param);
            }
            return null;
        }

        /// <summary>
        /// 新建前操作
        /// </summary>
        protected override void NewAction()
        {
            // The base step runs first; a new model is then created and its data object is
            // replaced by one built from templateData.
            base.NewAction();
            BillView.OpenParameter.Status = OperationStatus.ADDNEW;
            BillView.OpenParameter.CreateFrom = CreateFrom.Default;
            BillView.CreateNewModelData();
            // The builder maps the template onto the freshly created model, using the bill's
            // business info.
            BillDataObjectBuilder builder = new BillDataObjectBuilder(this.BillView.Model, this.BillView.BusinessInfo);
            DynamicObject dyField = builder.BuildDynamicObject(templateData);
            this.BillView.Model.DataObject = dyField;
            // Reset and UpdateView make the bill redraw with the template values.
            this.BillView.AddAction("Reset", null);
            this.BillView.UpdateView();
        }

        /// <summary>
        /// 获取数据模板
        /// </summary>
        /// <returns></returns>
        protected Kingdee.BOS.Core.Bill.DataTemplate.TemplateData GetTemplateData(string pkValue = null)
        {

            // formId comes from the view's own form on a bill view and from the listed bill's form
            // on a list view; any other view keeps the previous value.
            if (this.View is IBillView)
            {
                formId = this.View.BusinessInfo.GetForm().Id;
            }
            else if (this.View is IListView)
            {
                formId = this.View.BillBusinessInfo.GetForm().Id;
            }

            var meta = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, "BOS_BillDataTemplate");
            DynamicObject dyDefaultDataTemplate = BillDataTemplateServiceHelper.LoadDefaultDataTemplate(this.View.Context, meta.BusinessInfo, formId);
            if (dyDefaultDataTemplate == null)
                throw new KDBusinessException("#####", ResManager.LoadKDString("当前单据没有默认数据模板！", "002012030031848", SubSystemType.BASE));
            // The template's PARAMETERS column holds a serialized TemplateData, which is
            // deserialized to produce the result.
            string parameters = Convert.ToString(dyDefaultDataTemplate["PARAMETERS"]);
            return KDObjectConverter.DeserializeObject<Kingdee.BOS.Core.Bill.DataTemplate.TemplateData>(parameters);
        }

    }
}
