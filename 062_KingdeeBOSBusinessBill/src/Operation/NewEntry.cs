/*
 * Adds a row to an entry. On desktop, a sub-entry needs a current row in its parent entry; then a
 * row is created and GoToPage is called. On mobile, AddDataRow creates the row in the source
 * entity behind the proxy entry. It also asks the client to append a row built from the row index,
 * Seq and bound field values. An editable list opened from the app stops there. Form-page mode
 * also opens a layer for the new row. The other mode opens a detail form in ADDNEW status with row
 * index -1, without creating a row first.
 */
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using System.Web;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
	/// 单据体新增操作
    /// </summary>
    [Description("单据体新增操作")]
    public class NewEntry : AbstractEntryOperation
	{
		/// <summary>
		/// 创建新对象
		/// </summary>
		/// <returns></returns>
		public override IFormOperation GetNewInstance()
		{
			return new NewEntry();
		}

		/// <summary>
		/// 操作执行
		/// </summary>
		/// <returns></returns>
		protected override bool ExecuteOperation()
        {
            if (this.View is Kingdee.BOS.Mobile.IMobileView)
            {
                return DoMobileExecuteOperation();
            }
            else
            {
                return DoExecuteOperation();
            }
        }
         /// <summary>
        /// 添加单据体数据行
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private int AddDataRow(MobileProxyEntryEntityAppearance app)
        {
            IMobileBillView billview = (this.View as IMobileBillView);
            MobileProxyEntryEntity entity = this.View.BusinessInfo.GetEntity(this.OperationObjectKey) as MobileProxyEntryEntity;
            // newIndex is the row count before creation, which is the index the appended row
            // receives; with 2 existing rows it is 2.
            int newIndex = billview.BillModel.GetEntryRowCount(entity.SourceEntityKey);
            billview.BillModel.CreateNewEntryRow(entity.SourceEntityKey);
            FieldAppearance fieldAppearance = null;
            JSONArray rows = new JSONArray();
            JSONArray values = new JSONArray();
            // Each client row is ordered as the model index, then Seq when the data has it, then
            // the bound value of every field appearance in layout order.
            values.Add(newIndex);
            // Field values are read from the new row of the entity data.
            DynamicObject data = this.View.Model.GetEntityDataObject(entity, newIndex);
            if (data.Contains("Seq"))
            {
                values.Add(data["Seq"]);
            }
            // The binding arguments tie each field's value to the newly created row and its data
            // object.
            ControlBindValueArgs args = new ControlBindValueArgs(billview, newIndex, data);
            foreach (Appearance appearance in app.Layoutinfo.Appearances)
            {
                fieldAppearance = appearance as FieldAppearance;
                if (fieldAppearance != null)
                {
                    JSONObject value = fieldAppearance.GetBindValue(args);
                    values.Add(value["value"]);
                }
            }
            rows.Add(values);
            JSONObject script = new JSONObject();
            script.Put("args", new object[] { rows });
            // The upper-cased entry key targets the client control, whose "appendRows" method is
            // called through the InvokeControlMethod action.
            script.Put("key", this.OperationObjectKey.ToUpper());
            script.Put("methodname", "appendRows");
            this.View.AddAction("InvokeControlMethod", script);
            // The index is returned so the form-page branch can point its layer at the row just
            // created.
            return newIndex;
        }
        /// <summary>
        /// 执行移动端新增子单据体行
        /// </summary>
	    private bool DoMobileExecuteOperation()
        {
            MobileProxyEntryEntityAppearance app =
                    (MobileProxyEntryEntityAppearance)this.View.LayoutInfo.GetAppearance(this.OperationObjectKey);
            //App端传过来的标记
            bool isApp = HttpContext.Current != null && HttpContext.Current.Request != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(HttpContext.Current.Request.Url) && HttpContext.Current.Request.Url.ToString().IndexOf("xmobile", StringComparison.OrdinalIgnoreCase) >= 0;
            // In the app with an editable list, the row is appended in place and no detail page
            // opens.
            if (app.ListIsEdit && isApp)
            {
                AddDataRow(app);
                return true;
            }

            if (app.EntryEditType == MobEntryEditType.FormPage)
            {
                int newIndex = AddDataRow(app);

                MobileShowLayerParameter parameter = new MobileShowLayerParameter();

                JSONObject content = new JSONObject();
                // row-index '-1' together with bill-row-index newIndex and operate 'new' points
                // the layer at the row already created in the model.
                content["template"] = string.Format("<entrydetail entry-key='{0}' row-index={1}  bill-row-index={2} operate='{3}' :parent-vm='parentVm' :form-config='formConfig'/>", this.OperationObjectKey, "-1", newIndex, "new");
                parameter.LayerType = LayerTpye.REALURLLAYER;
                parameter.LayerContent = content.ToJSONString();
                parameter.OpenStyle.ShowType = ShowType.FullScreen;
                // The caption numbers the new row from one: newIndex 2 shows "（3）".
                parameter.Caption = app.Caption.ToString() + " （" + (newIndex + 1).ToString() + "）";
                parameter.OffsetStyle = "b";
                JSONObject options = new JSONObject();
                options.Put("closeBtn", false);
                options.Put("shadeClose", false);
                parameter.LayerOptions = options;
                parameter.Height = 400;
                this.View.ShowForm(parameter);
            }
            else
            {
                // Unlike the form-page branch, this branch creates no row itself. It opens the
                // detail form with "MOB_EntryDetail" as the default form id.
                MobileProxyEntryEntity mobEntity = (MobileProxyEntryEntity)this.View.BusinessInfo.GetEntity(this.OperationObjectKey);
                string entryDetailFormId = mobEntity.EntryDetailFormId;
                MobileShowParameter parameter = new MobileShowParameter();
                parameter.FormId = string.IsNullOrWhiteSpace(entryDetailFormId) ? "MOB_EntryDetail" : entryDetailFormId;
                parameter.ParentPageId = this.View.PageId;

                parameter.OpenStyle.ShowType = ShowType.PageHead;
                parameter.CustomParams.Add("ProxyEntryKey", this.OperationObjectKey);
                // Row index "-1" and ADDNEW status tell the detail form there is no existing row.
                // When it closes, the callback refreshes this entry's control.
                parameter.CustomParams.Add("ProxyEntryRowIndex", "-1");
                parameter.Status = OperationStatus.ADDNEW;
                this.View.ShowForm(parameter, (Kingdee.BOS.Core.DynamicForm.FormResult formResult) =>
                {
                    this.View.UpdateView(this.OperationObjectKey);
                });
            }
            return true;
        }

        /// <summary>
        /// Adds a row on the desktop grid, but blocks a sub-entry row when its parent entry has no
        /// current row.
        /// </summary>
        private bool DoExecuteOperation()
        {
            //获取子单据体实体，如果是子单据体，需要确定其父单据体有数据行存在，不存在禁止操作
            var entity = this.View.BusinessInfo.GetEntity(this.OperationObjectKey);
            if (entity is SubEntryEntity)
            {
                // -1 means the parent entry has no current row, so a sub-entry row would have
                // nothing to belong to; an error is shown and false is returned.
                int rowIndex = this.View.Model.GetEntryCurrentRowIndex((entity as SubEntryEntity).ParentEntityKey);
                if (rowIndex == -1)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("子单据体所属的父单据体没有数据，无法添加行!", "002012030003361", SubSystemType.BOS));
                    return false;
                }
            }
            // The row is created in the model first; GoToPage from the base class follows after
            // the new row exists.
            this.View.Model.CreateNewEntryRow(this.OperationObjectKey);
            GoToPage();
            return true;
        }
    }
}
