/*
 * Implements the copy operation for a bill, started either from a bill list or from an open bill
 * form. From a list, ExecuteOperation allows exactly one selected row. Validate then runs the
 * before-operation business validation once and fills the shared Param with the key, form, size,
 * copy origin and link-entry flag. The base class opens the new form only when that validation
 * passed, and SetLayOutId picks its layout. From an open bill, NewAction validates the record on
 * screen and copies it into the model as a new bill. It then clears entries marked not to be
 * copied, restores the bill-number tip and retitles the form. If anything throws, it shows an
 * error and Reset rebuilds an empty new bill with the same bill type.
 */
using System.ComponentModel;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.List;


namespace Kingdee.BOS.Business.Bill.Operation
{
	// 单据的复制操作实现
	[Description("单据的复制操作实现")]
    public class Copy : AbstractNewOperation
	{
        /// <summary>
        /// 创建新对象
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
		{
			return new Copy();
		}
		
		/// <summary>
		/// 执行业务操作
		/// </summary>
		/// <returns></returns>
		protected override IOperationResult ExecuteOperation()
		{
            // When the mobile operation check fails, the method returns without showing or opening
            // anything.
            if (!OperationUtils.MobileOperationValidate(this.View, this.FormOperation))
            {
                return null;
            }

			//单据列表显示
			if (this.View is IListView)
            {
                if (this.ListView.CurrentSelectedRowInfo != null)
				{
                    // The count comes from the selected rows' primary keys, so selecting two rows
                    // gives this warning and no form is opened.
                    if (this.SelectedRows.GetPrimaryKeyValues().Length > 1)
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("不支持批量复制，请重新选择数据。", "002012030026310", SubSystemType.BOS), "", Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OK);
                        return null;
                    }
                    // Goes through the overridden ListNewOrCopy, so validation runs before the
                    // base class opens the copy.
                    this.ListNewOrCopy(this.Param);
				}
				else
				{
					this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有选择任何数据，请先选择数据！","002012030003253",SubSystemType.BOS));
				}
			}
            else if (this.View is Kingdee.BOS.Core.Bill.IBillView)
            {
                // 单据详细界面调用,不允许批量操作
                BillNewOrCopy();
            }
			// Both branches return null; all feedback reaches the user through view messages.
			return null;
		}

        /// <summary>
        /// 列表界面上，复制操作
        /// </summary>
        /// <param name="param"></param>
        protected override void ListNewOrCopy(Kingdee.BOS.Core.Bill.BillShowParameter param)
        {
            // _isPassValidate starts as true and is set to false only when the business validation
            // fails, so the base opening is skipped only in that case.
            this.Validate();
            if (this._isPassValidate)
            {
                base.ListNewOrCopy(param);
            }
        }

        /// <summary>
        /// 列表复制操作时的进行验证
        /// </summary>
        protected override void Validate()
        {
            // The _isValidated guard means a second call returns at once, without validating again
            // or rewriting Param.
            if (_isValidated)
                return;
            _isValidated = true;
            base.Validate();
            // 1、列表复制操作时的进行验证
            string pkValue = (((IListView)this.View).CurrentSelectedRowInfo.PrimaryKeyValue);
            // A blank key returns before validation, leaving _isPassValidate true and Param
            // unchanged.
            if (string.IsNullOrWhiteSpace(pkValue))
            {
                return;
            }
            // PassIds comes from the base class and is checked with the BeforeOperation timing
            // point for this operation.
            IOperationResult result = BusinessDataServiceHelper.Validate(
                this.View.Context,
                this.View.BillBusinessInfo,
                PassIds,
                this.FormOperation.Operation,
                Enum_TimingPoint.BeforeOperation
                );

            // On failure the result is shown and the flag blocks the later base call in
            // ListNewOrCopy.
            if (!result.IsSuccess)
            {
                this.ShowOperationResult(result);
                _isPassValidate = false;
                return;
            }

            this.Param.PKey = pkValue;
            Form form = ((IListView)this.View).BillBusinessInfo.GetForm();
            Appearance formAppearance = ((IListView)this.View).BillLayoutInfo.GetFormAppearance();
            this.Param.FormId = form.Id;
            // The selected row's own FormID, when not empty, overrides the list's form id, so the
            // copy opens in the form the row belongs to.
            if (!string.IsNullOrEmpty(((IListView)this.View).CurrentSelectedRowInfo.FormID))
            {
                this.Param.FormId = ((IListView)this.View).CurrentSelectedRowInfo.FormID;
            }

            this.Param.CreateFrom = CreateFrom.Copy;
            // The opened form's size is taken from the bill layout's appearance, with width and
            // height cast to int.
            this.Param.Width = (int)(formAppearance.Width);
            this.Param.Height = (int)(formAppearance.Height);
            this.Param.PKey = pkValue;
            // The flag reaches the opened form as the custom parameter "IsCopyLinkEntry" with
            // value "1"; it is left out when the flag is false.
            if (this.IsCopyLinkEntry)
            {
                this.Param.CustomParams.Add("IsCopyLinkEntry", "1");
            }
        }


        /// <summary>
        /// 设置布局
        /// </summary>
        /// <param name="cusBillType"></param>
        /// <param name="cusLayoutId"></param>
        protected override void SetLayOutId(object cusBillType, object cusLayoutId)
        {
            // The base layout is set first and then replaced. If a custom bill type matches the
            // row's bill type, the custom layout is used, or the row's layout when the custom one
            // is null. If the custom type differs, for example custom "A" and row "B",
            // GetLayoutID("B") is used. With no custom bill type, a non-blank custom layout wins;
            // otherwise the row's layout is used.
            base.SetLayOutId(cusBillType, cusLayoutId);
            string billTypeId = (((IListView)this.View).CurrentSelectedRowInfo.BillTypeID);
            string listLayoutId = (((IListView)this.View).CurrentSelectedRowInfo.LayoutID);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cusBillType))
            {
                if (billTypeId == cusBillType.ToString())
                {
                    // This branch tests only for null, so a non-null custom layout id is used as
                    // given.
                    if(cusLayoutId!=null)
                        this.Param.LayoutId = cusLayoutId.ToString();
                    else
                        this.Param.LayoutId = listLayoutId;
                }
                else
                {
                    this.Param.LayoutId = GetLayoutID(billTypeId);
                }
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cusLayoutId))
                {
                    this.Param.LayoutId = cusLayoutId.ToString();
                }
                else
                {
                     this.Param.LayoutId = listLayoutId;
                }

            }
        }

		/// <summary>
		/// 单据型窗体的复制操作
		/// </summary>
		protected override void NewAction()
		{
			// Status ADDNEW and CreateFrom Copy are set on the open parameter before validation
			// runs.
			base.NewAction();
			try
			{
				//子类可以复写复制操作实现
                base.BillView.OpenParameter.Status = OperationStatus.ADDNEW;
                base.BillView.OpenParameter.CreateFrom = CreateFrom.Copy;
                // The key of the record now on screen identifies the source record for both
                // validation and the model copy.
                object pkValue = base.BillView.Model.GetPKValue();
                var result = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BillBusinessInfo, new object[] { pkValue }, this.FormOperation.Operation, Enum_TimingPoint.BeforeOperation);
				// If validation fails, the result is shown and the method returns before the model
				// is copied.
				if (!result.IsSuccess)
				{
					this.ShowOperationResult(result);
					return;
				}
                //打开模式是在列表页面点击复制按钮打开单据窗体
                //只有单据窗体才会有单据视图,所以要分辨当前打开的页面是否是单据页面
                if (this.View is Kingdee.BOS.Core.Bill.IBillView)
                {
                    base.BillView.CommitNetworkCtrl();
                }
                //执行通用复制处理
                base.BillView.Model.Copy(pkValue,this.IsCopyLinkEntry);
                //对于给外挂样式设置了不需要被复制的子单据体数据
                //列表控件ListControl的数据源选择“外挂”时，新增界面、复制后的界面这个子单据体会被复制一份数据，这里过滤掉
                List<Entity> entitys = ((IDynamicFormView)base.BillView).BusinessInfo.GetIsNotSubEntity();
                foreach (var item in entitys)
                {
                    if (item is EntryEntity && (item as EntryEntity).ForbidCopy)
                    {
                        ControlAppearance appearance = ((IDynamicFormView)base.BillView).LayoutInfo.GetControlAppearance(item.Key);
                        if (appearance != null && !appearance.IsNeedBindData(this.View.OpenParameter.Status))
                        {
                            JSONObject jsonObject = new JSONObject();
                            jsonObject["rows"] = new JSONArray();
                            this.View.GetControl<EntryGrid>(item.Key).SetData(jsonObject);
                        }
                    }
                }
                //置空当前单据的单据编号，以便单据进入编辑状态后重新获得显示值
                if (((Kingdee.BOS.Core.Bill.IBillModelService)this.View.Model).CurrentNewBillNoInfo != null 
                    && ((Kingdee.BOS.Core.Bill.IBillModelService)this.View.Model).CurrentNewBillNoInfo.EmptyTip.Length > 0)
                {
                    // This runs only when the new bill-number info has a non-empty EmptyTip. The
                    // tip is set on the bill-number field editor at row 0.
                    Field element = this.View.BusinessInfo.GetBillNoField();
                    if (element != null)
                    {
                        FieldEditor fieldEditor = this.View.GetFieldEditor<FieldEditor>(element.Key, 0);
                        fieldEditor.SetCustomPropertyValue(KeyConst.EMPTYTIP, ((Kingdee.BOS.Core.Bill.IBillModelService)this.View.Model).CurrentNewBillNoInfo.EmptyTip);
                    }
                }
                // The "Reset" client action is queued before the title is set and the view is
                // refreshed.
                base.BillView.AddAction("Reset", null);

                SetFormTitle();

                // The view is refreshed once, after all model and control changes are done.
                base.BillView.UpdateView();

            }
			catch (Exception ex)
			{
                // The generic message is used when the exception text is blank; otherwise the text
                // is shown after the short "复制失败！" prefix.
                string msg = ResManager.LoadKDString("复制失败！请重新打开原单据并重试！", "002012030037727", SubSystemType.BOS);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ex.Message))
                {
                    msg = ResManager.LoadKDString("复制失败！", "002012000004860", SubSystemType.BOS) + ex.Message;
                }
                base.BillView.ShowErrMessage(msg); 
                Logger.Error("单据界面复制", "复制操作失败", ex);

                // After a failure the form is rebuilt as an empty new bill rather than left with
                // partly copied data.
                Reset();
			}
		}
        /// <summary>
        /// 重置界面状态到新增状态
        /// </summary>
        private void Reset()
        {
            // The bill type is read from the current data before CreateNewModelData replaces it,
            // so the reset bill keeps the same type. It stays null when the bill has no
            // BillTypeField or no data object.
            var field = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault((Kingdee.BOS.Core.Metadata.FieldElement.Field p) => p is Kingdee.BOS.Core.Metadata.FieldElement.BillTypeField);
            object val = null;
            if (field != null && this.View.Model.DataObject != null)
            {
                val = (field as BillTypeField).RefIDDynamicProperty.GetValue(base.BillView.Model.DataObject);
            }
            
            this.View.AddAction("Reset", null);
            base.BillView.OpenParameter.Status = OperationStatus.ADDNEW;
            base.BillView.OpenParameter.CreateFrom = CreateFrom.Default;
            base.BillView.OpenParameter.PkValue = null;
            // When no bill type was found, an empty string is passed as the default type.
            base.BillView.OpenParameter.DefaultBillTypeId = val == null ? "" : val.ToString();
            base.BillView.CreateNewModelData();
            base.BillView.UpdateView();

            SetFormTitle();

            // DataChanged is cleared so the freshly reset bill does not count as modified.
            base.BillView.Model.DataChanged = false;
        }
        /// <summary>
        /// 设置单据标题显示
        /// </summary>
        private void SetFormTitle()
        {
            // The title is the form name plus " - " plus the New operation's name. It falls back
            // to the localized "新增" when the view has no New operation; for example, form name
            // "Order" gives "Order - 新增".
            var operation = this.View.GetFormOperation(FormOperationEnum.New.ToString());
            LocaleValue sb = this.View.BusinessInfo.GetForm().Name; ;
            LocaleValue value = new LocaleValue();
            value.Merger(sb, "", true);
            if (operation != null)
            {
                value.Merger(operation.FormOperation.OperationName, " - ", true);
            }
            else
            {
                value.Merger(ResManager.LoadKDString("新增", "002012030003334", SubSystemType.BOS), " - ", true);
            }
            this.View.SetFormTitle(value);
        }
        /// <summary>
        /// 判断链接子体是否需要被复制过来
        /// </summary>
        protected bool IsCopyLinkEntry
        {
            get
            {
                // Returns false when the operation has no parameter; otherwise CommonUtils reads
                // the setting from that parameter.
                if (this.FormOperation.Parmeter == null)
                {
                    return false;
                }
                return CommonUtils.GetIsCopyLinkEntryParam(this.FormOperation.Parmeter);
            }
        }
        /// <summary>
        /// 是否已校验
        /// </summary>
        private bool _isValidated;
        /// <summary>
        /// 校验是否通过
        /// </summary>
        private bool _isPassValidate = true;
    }
}
