/*
 * Starts editing an existing entry row. ExecuteOperation takes the mobile path for an IMobileView
 * and the desktop path otherwise. On desktop, the focused grid row is checked against the entry's
 * row count and focused again. On mobile, an editable entry list opened from the app only shows a
 * hint. Otherwise the focused row is shifted to a data-row index and opened in one of two ways. It
 * opens either as a full-screen layer with an entrydetail template, or as a detail form in EDIT
 * status that refreshes the entry when it closes.
 */
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Web;
namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 单据体修改操作
	/// </summary>
	[Description("单据体修改操作")]
    public partial class ModifyEntry : AbstractEntryOperation
	{
		/// <summary>
		/// 创建新对象
		/// </summary>
		/// <returns></returns>
		public override IFormOperation GetNewInstance()
		{
			return new ModifyEntry();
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
        /// 执行客户端修改单据体行: the desktop grid edits rows in place, so the focused row is
        /// put into editing; no focused row (-1) gives the same message as the mobile path.
        /// </summary>
        /// <returns></returns>
        private bool DoExecuteOperation()
        {
            EntryGrid grid = this.View.GetControl<EntryGrid>(this.OperationObjectKey);
            int rowIndex = grid.GetFocusRowIndex();
            // The valid range is 0 to row count minus one. With 3 rows, focus -1 or 3 gives the
            // message and returns false.
            if (rowIndex < 0 || rowIndex >= this.View.Model.GetEntryRowCount(this.OperationObjectKey))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选中行，请重试", "002012030031639", SubSystemType.BOS));
                return false;
            }
            // The same index is set again before ForceFocus, which puts the grid's focus on that
            // row.
            grid.SetFocusRowIndex(rowIndex);
            grid.ForceFocus();
            return true;
        }

        /// <summary>
        /// 执行手机端修改子单据行
        /// </summary>
        /// <returns></returns>
        private bool DoMobileExecuteOperation()
        {
            MobileProxyEntryEntityAppearance app = (MobileProxyEntryEntityAppearance)this.View.LayoutInfo.GetAppearance(this.OperationObjectKey);
            //App端传过来的标记
            bool isApp = HttpContext.Current != null && HttpContext.Current.Request != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(HttpContext.Current.Request.Url) && HttpContext.Current.Request.Url.ToString().IndexOf("xmobile", StringComparison.OrdinalIgnoreCase) >= 0;
            // An editable list reached from outside the app falls through to the normal row
            // editing below.
            if (app.ListIsEdit)
            {
                if (isApp)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("单据体已启用编辑，请直接录入数据。", "002012030033658", SubSystemType.BOS));
                    return true;
                }
            }

            // Here a focus index of 0 means no row is selected and 1 is the first data row. After
            // the decrement, an index of 3 addresses data row 2.
            int rowIndex = this.View.GetControl<EntryGrid>(this.OperationObjectKey).GetFocusRowIndex();
            if (rowIndex == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选中行，请重试", "002012030031639", SubSystemType.BOS));
                return false;
            }
            //处理获取rowindex传回0，对应单据体数据行0的情况
            rowIndex--;
            if (app.EntryEditType == MobEntryEditType.FormPage)
            {
                MobileShowLayerParameter parameter = new MobileShowLayerParameter();

                JSONObject content = new JSONObject();
                // The template carries the entry key, the zero-based row index and operate 'edit'.
                content["template"] = string.Format("<entrydetail entry-key='{0}' row-index={1}  operate='{2}' :parent-vm='parentVm' :form-config='formConfig'/>", this.OperationObjectKey, rowIndex, "edit");
                parameter.LayerType = LayerTpye.REALURLLAYER;
                parameter.LayerContent = content.ToJSONString();
                parameter.OpenStyle.ShowType = ShowType.FullScreen;
                // The caption shows the row number counted from one, so rowIndex 2 gives "（3）".
                parameter.Caption = app.Caption.ToString() + " （" + (rowIndex + 1).ToString() + "）";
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
                MobileProxyEntryEntity mobEntity = (MobileProxyEntryEntity)this.View.BusinessInfo.GetEntity(this.OperationObjectKey);
                string entryDetailFormId = mobEntity.EntryDetailFormId;
                MobileShowParameter parameter = new MobileShowParameter();
                // Falls back to "MOB_EntryDetail" when the entity has no detail form id of its
                // own.
                parameter.FormId = string.IsNullOrWhiteSpace(entryDetailFormId) ? "MOB_EntryDetail" : entryDetailFormId;
                parameter.ParentPageId = this.View.PageId;

                parameter.OpenStyle.ShowType = ShowType.PageHead;
                parameter.CustomParams.Add("ProxyEntryKey", this.OperationObjectKey);
                // The row is passed as a string custom parameter. When the detail form closes, the
                // callback refreshes only this entry's control.
                parameter.CustomParams.Add("ProxyEntryRowIndex", rowIndex.ToString());
                parameter.Status = OperationStatus.EDIT;
                this.View.ShowForm(parameter, (Kingdee.BOS.Core.DynamicForm.FormResult formResult) =>
                {
                    this.View.UpdateView(this.OperationObjectKey);
                });
            }
            return true;
        }
    }
}
