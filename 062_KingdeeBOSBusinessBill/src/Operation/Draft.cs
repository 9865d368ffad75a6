/*
 * Saves the bill in the view as a draft and, on success, moves the view into edit mode for the
 * saved record. Both entry points lead to ExecuteBillOperation, and the single-record path also
 * sets ignore-warning on the option first. ExecuteBillOperation checks the bill status first. It
 * then calls the model's Draft, records the new id in the view's id list and open parameters, and
 * starts network control. Last, it refreshes the title and view state, tells the parent window to
 * refresh and updates the attachment count. Status is set to EDIT before network control runs,
 * because a failed start lowers it to VIEW and the title must follow the final status.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 实现单据的暂存操作
    /// </summary>
    public class Draft : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Draft();
        }

        protected override IOperationResult ExecuteOperation()
        {
            return this.ExecuteBillOperation(this.Option);
        }

        /// <summary>
        /// With no option, a new one is created so the flag is never set on null. Otherwise the
        /// caller's option is changed in place, so ignore-warning stays set on this.Option
        /// afterwards.
        /// </summary>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            if (this.Option == null)
            {
                OperateOption option = OperateOption.Create();
                OperateOptionUtils.SetIgnoreWarning(option, true);
                return this.ExecuteBillOperation(option);
            }
            else
            {
                OperateOptionUtils.SetIgnoreWarning(this.Option, true);
                return this.ExecuteBillOperation(this.Option);
            }
        }

        /// <summary>
        /// Returns null, not a failed result, when the status check blocks the draft. When Draft
        /// fails or leaves no primary key, its result is returned at once and none of the view
        /// updates run.
        /// </summary>
        private IOperationResult ExecuteBillOperation(OperateOption option = null)
        {
            if (!this.CheckBillStatus())
            {
                return null;
            }

            IBillModel billView = (IBillModel)this.View.Model;

            if (option == null)
            {
                option = OperateOption.Create();
            }

            this.RegisterWorkFlowParam(option);
            IOperationResult result = billView.Draft(option);
            if (!(result.IsSuccess))
            {
                return result;
            }

            object id = billView.GetPKValue();
            if (id == null)
            {
                return result;
            }
            //加入列表ID集合
            if (this.BillView.IdList.CurrentIndex < 0)
            {
                // A negative current index means the list has no current position, so it is reset
                // before the new id is appended.
                this.BillView.IdList.Reset();
            }

            // The id goes into the list as a string with the form id. The open parameter then
            // takes the same id as PkValue and EDIT status, so later operations treat the view as
            // editing this saved record.
            this.BillView.IdList.AppendCurrentIndex(id.ToString(), this.View.BusinessInfo.GetForm().Id);
            ((BillOpenParameter)this.View.OpenParameter).PkValue = id;
            this.View.OpenParameter.Status = OperationStatus.EDIT;

            //启动网络控制
            var startResult = this.BillView.StartNetworkCtrl();
            // A null result records nothing. A failed start shows its message, lowers the status
            // just set to EDIT back to VIEW, and is still added to NetworkCtrlResults along with
            // successful starts.
            if (startResult != null)
            {
                if (startResult.StartSuccess == false)
                {
                    this.BillView.ShowMessage(startResult.Message, MessageBoxType.Notice);
                    this.BillView.OpenParameter.Status = OperationStatus.VIEW;
                    this.BillView.NetworkCtrlResults.Add(startResult);
                }
                else
                {
                    this.BillView.NetworkCtrlResults.Add(startResult);
                }
            }

            this.SetFormTitleByOperationStatus(this.View.OpenParameter.Status);
            this.BillView.UpdateViewState();
            
            // The ReLoadKeys list is copied, so adding the status-conversion key does not change
            // the operation's own list. When the operation parameter is a StatusConvertItem, its
            // ConvertStatusKey is refreshed as well.
            List<string> refreshKeys = this.FormOperation.ReLoadKeys == null ? new List<string>() : new List<string>(this.FormOperation.ReLoadKeys);
            StatusConvertItem convertStatusItem = this.FormOperation.Parmeter as StatusConvertItem;
            if (convertStatusItem != null)
            {
                refreshKeys.Add(convertStatusItem.ConvertStatusKey);
            }
            this.BillView.ResetState(refreshKeys);
            
            // 返回刷新Key给列表界面
            JSONObject returnArgs = new JSONObject();
            returnArgs.Put("refresh", true);
            this.View.ReturnToParentWindow(returnArgs);

            //更新附件计数器
            OperationUtils.UpdateAttachmentCount(View, option);

            return result;
        }

        /// <summary>
        /// Lets the draft go ahead when configuration disables the check, when the form has no bill
        /// status field with a property name, when the model is not an IBillModel, or when the
        /// primary key is still the default. Otherwise it compares the status in the view with the
        /// one GetBillStatus reads for the same id. A non-null value that differs shows an error
        /// and returns false.
        /// </summary>
        private bool CheckBillStatus()
        {
            if (!KDConfiguration.Current.IsCheckBillStatusWhenDraft)
            {
                return true;
            }

            BillStatusField billStatusField = this.View.BusinessInfo.GetBillStatusField();
            if (billStatusField != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billStatusField.PropertyName))
            {
                // 判断当前单据状态
                IBillModel bill = this.View.Model as IBillModel;
                if (bill == null)
                {
                    return true;
                }

                var billId = bill.GetPKValue();
                if (OperationUtils.IsDefalutPKVal(billId))
                {
                    return true;
                }

                var billStatus = billStatusField.DynamicProperty.GetValue(bill.DataObject);
                string curStatus = OperationUtils.GetBillStatus(this.View.Context, this.View.BusinessInfo.GetForm(), billStatusField, billId);
                if (curStatus != null && !curStatus.Equals(billStatus))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("单据状态已被改变，不能暂存。请关闭单据后重新操作！", "002002030032944", SubSystemType.BOS), "", MessageBoxType.Notice);
                    return false;
                }
            }
            return true;
        }
    }
}
