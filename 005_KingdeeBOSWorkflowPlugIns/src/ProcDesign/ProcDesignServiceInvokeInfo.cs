/*
 * Edits a service invocation action's name, description, batch transaction flag and ordered list
 * of services in a workflow designer panel. OnInitialize casts the element's action to
 * ServiceInvokeAction and gives it an empty service model argument if it has none. SetValue fills
 * the panel from the model's constant value, and GetValue builds a new model from the panel and
 * stores it as that constant. Service order is kept through the sequence column: rows are written
 * numbered 1, 2, 3 and read back sorted by that number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.WorkflowService;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 服务调用配置插件
    /// </summary>
    [Description("服务调用配置插件")]
    public class ProcDesignServiceInvokeInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        private const string KEY_FNAME = "FName";
        private const string KEY_FDES = "FDes";
        private const string KEY_FISBATCHTRANSACTION = "FIsBatchTransaction";

        private const string ENTITY_FSERVUCES = "FServuces";
        private const string KEY_FINTEGER = "FInteger";
        private const string KEY_FSERVICE = "FService";
        private const string KEY_FGROUPNO = "FGroupNo";

        #region 属性
        /// <summary>
        /// The element's action, set in OnInitialize and used by SetValue and GetValue.
        /// </summary>
        ServiceInvokeAction action;
        #endregion

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.action = this._wfElement.ActionEvent as ServiceInvokeAction;

            if (this.action.ServiceModel == null)
            {
                this.action.ServiceModel = new InArgument<InvokeServiceModel>();
            }
        }

        protected override void SetValue()
        {
            this.View.Model.SetValue(KEY_FNAME, this.action.DisplayName);
            this.View.Model.SetValue(KEY_FDES, this.action.Description);
            SetServiceEntry();
        }

        /// <summary>
        /// 设置服务条目
        /// </summary>
        private void SetServiceEntry()
        {
            // 获取服务模型
            InvokeServiceModel serviceModel = this.action.ServiceModel.GetConstValue<InvokeServiceModel>();
            // With no saved model, the panel keeps its defaults.
            if (serviceModel == null)
            {
                return;
            }

            // 设置业务事务
            this.View.Model.SetValue(KEY_FISBATCHTRANSACTION, serviceModel.IsBatchTransaction);

            // 添加服务
            int rowCount = this.View.Model.GetEntryRowCount(ENTITY_FSERVUCES);
            int index = 0;
            if (serviceModel.ServiceList == null)
            {
                return;
            }
            // Existing rows are reused, and new ones are created only past the current count. Each
            // row gets the service Id and a 1-based sequence; for example, services 10 and 20 fill
            // rows 0 and 1 with numbers 1 and 2.
            foreach (long id in serviceModel.ServiceList)
            {
                if (index >= rowCount)
                {
                    this.View.Model.CreateNewEntryRow(ENTITY_FSERVUCES);
                }
                this.View.Model.SetItemValueByID(KEY_FSERVICE, id, index);
                this.View.Model.SetValue(KEY_FINTEGER, index + 1, index);
                index++;
            }
        }

        /// <summary>
        /// 获取控件中的值
        /// </summary>
        protected override void GetValue()
        {
            //获取名称、描述属性
            var serviceName = this.View.Model.GetValue(KEY_FNAME) as LocaleValue;
            this._wfElement.ActionEvent.DisplayName = serviceName;
            var serviceDes = this.View.Model.GetValue(KEY_FDES) as LocaleValue;
            this._wfElement.ActionEvent.Description = serviceDes;

            //获取服务条目
            GetServiceEntry();
        }

        /// <summary>
        /// 获取服务条目
        /// </summary>
        private void GetServiceEntry()
        {
            // 获取服务模型
            InvokeServiceModel serviceModel = new InvokeServiceModel();

            //设置业务事务
            var isTransaction = (bool)this.View.Model.GetValue(KEY_FISBATCHTRANSACTION);
            // The cast expects the batch transaction field to hold a bool value.
            serviceModel.IsBatchTransaction = isTransaction;


            //获取服务信息集合
            View.Model.ClearNoDataRow();
            int rowCount = this.View.Model.GetEntryRowCount(ENTITY_FSERVUCES);
            Collection<long> servicelist = new Collection<long>();
            this.View.BusinessInfo.GetField(KEY_FSERVICE);
            List<KeyValuePair<int, long>> servicelistIndex = new List<KeyValuePair<int, long>>();
            for (int i = 0; i < rowCount; i++)
            {
                int idx = Convert.ToInt32(this.View.Model.GetValue(KEY_FINTEGER, i));
                DynamicObject dataObj = this.View.Model.GetValue(KEY_FSERVICE, i) as DynamicObject;
                if (dataObj != null)
                {
                    long id = (long)dataObj["Id"];
                    servicelistIndex.Add(new KeyValuePair<int, long>(idx, id));
                }
            }
            // OrderBy is stable, so rows whose sequence numbers are equal keep their grid order.
            // Renumbering rows changes the saved order.
            var serviceo = servicelistIndex.OrderBy(p => p.Key);
            foreach (KeyValuePair<int, long> p in serviceo)
            {
                servicelist.Add(p.Value);
            }
            serviceModel.ServiceList = servicelist;
            // A new model replaces the old constant each time, so services removed from the grid
            // are not kept.
            this.action.ServiceModel.SetConstValue<InvokeServiceModel>(serviceModel);
        }
    }
}
