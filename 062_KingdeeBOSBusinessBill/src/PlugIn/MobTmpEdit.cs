/*
 * Runs on a model-maintenance bill form to stamp audit fields and steer the model type lookup.
 * After data binding it reads an optional AttachmentKey from the parent view and switches the form
 * to view mode when that key says VIEW. Before saving it fills the modifier or the creator user,
 * id and server time, depending on whether the form is in edit or add mode. Choosing a model type
 * copies its sub type into FSubModelTypeId, and the lookup for that field is limited by a fixed
 * filter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Microsoft.CSharp;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    [Description("模型维护编辑插件")]
    public class MobTmpEdit : AbstractBillPlugIn
    {
        private static readonly decimal Unit = 1024;
        private const string tbSave = "tbSave";
        private const string FOBJECTTYPEID = "FObjectTypeId";
        private const string Picture = "Picture";
        private const string CreateMen_Id = "CreateMen_Id";
        private const string CreateMen = "CreateMen";
        private const string CreateTime = "CreateTime";
        private const string ModifyMen_Id = "ModifyMen_Id";
        private const string ModifyMen = "ModifyMen";
        private const string ModifyTime = "ModifyTime";
        private const string ListPicture = "ListPicture";

        public override void AfterBindData(EventArgs e)
        {
            AttachmentKey _attachmentKey = GetAttachmentKey();
            //是从单据的发布跳转过来
            if (_attachmentKey.OperationStatus == OperationStatus.VIEW)
            {
                // The status is changed before the base AfterBindData runs; without a parent key
                // the default key says EDIT, so the form keeps its own status.
                View.OpenParameter.Status = _attachmentKey.OperationStatus;
            }
            base.AfterBindData(e);

        }
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            //编辑
            if (View.OpenParameter.Status == OperationStatus.EDIT)
            {
                // The user object comes from GetUser, the id from the session and the time from
                // the server; a form in any status other than EDIT or ADDNEW saves without these
                // stamps.
                this.Model.DataObject[ModifyMen] = GetUser(View.Context.UserId.ToString());
                this.Model.DataObject[ModifyTime] = TimeServiceHelper.GetSystemDateTime(base.Context);
                this.Model.DataObject[ModifyMen_Id] = Convert.ToInt32(View.Context.UserId);
            }
            //增加
            if (View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                this.Model.DataObject[CreateMen_Id] = Convert.ToInt32(View.Context.UserId);
                this.Model.DataObject[CreateMen] = GetUser(View.Context.UserId.ToString());
                this.Model.DataObject[CreateTime] = TimeServiceHelper.GetSystemDateTime(base.Context);
            }
            // Refreshes the view so the stamped values show before the base save handling runs.
            View.UpdateView();
            base.BeforeSave(e);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, FOBJECTTYPEID))
            {
                DynamicObject entity = this.View.Model.GetValue(FOBJECTTYPEID) as DynamicObject;
                if (entity != null)
                {
                    // Clearing the model type leaves FSubModelTypeId as it was, since nothing is
                    // set when the value is null.
                    this.View.Model.SetValue("FSubModelTypeId", entity["ModelTypeSubId"]);
                }
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            //根据模型树组节点来控制模型
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, FOBJECTTYPEID))
            {
                ListRegularFilterParameter filterParameter = (ListRegularFilterParameter)e.ListFilterParameter;
                // This replaces any filter already on the parameter rather than adding to it; the
                // direct cast expects a ListRegularFilterParameter.
                filterParameter.Filter = " FMODELTYPEID in(1400) and FDEVTYPE=0";
            }
            base.BeforeF7Select(e);

        }

        #region 其他方法
        /// <summary>
        /// 获取变更类型标识
        /// </summary>
        /// <returns></returns>
        private AttachmentKey GetAttachmentKey()
        {
            //获得变更类型标识
            AttachmentKey _attachmentKey = new AttachmentKey();
            // Defaults to EDIT, so only a parent custom parameter that converts to VIEW changes
            // the form status.
            _attachmentKey.OperationStatus = OperationStatus.EDIT;
            if (this.View.ParentFormView != null && this.View.ParentFormView.OpenParameter.GetCustomParameter("AttachmentKey") != null)
            {
                var attachmentKeyStr = this.View.ParentFormView.OpenParameter.GetCustomParameter("AttachmentKey").ToString();
                //转换为变更类型对象
                _attachmentKey = AttachmentKey.ConvertFromString(attachmentKeyStr);

            }
            return _attachmentKey;

        }

        private DynamicObject GetUser(string userID)
        {
            //动态构建过滤条件
            OQLFilter _filter = OQLFilter.CreateHeadEntityFilter(string.Format("FUSERID={0}", userID));
            // Loads SEC_User rows matching the id and returns the first, or null when none match;
            // that object is what gets stored in the user fields.
            return BusinessDataServiceHelper.Load(this.View.Context, "SEC_User", null, _filter).FirstOrDefault<DynamicObject>();
        }


        #endregion
    }
}
