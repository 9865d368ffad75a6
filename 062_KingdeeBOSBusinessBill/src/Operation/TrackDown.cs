/*
 * Down-tracking operation: it supplies a Down-direction view parameter and the push conversion
 * bills of the current form, and lets view plug-ins cancel or replace that list before the base
 * class opens the tracker form.
 */
using System.ComponentModel;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 下查
    /// </summary>
    [Description("下查")]
    public class TrackDown : AbstractTrackOperation
    {

        /// <summary>
        /// Returns a fresh instance, so the per-run fields of the base class are not shared between
        /// runs.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new TrackDown();
        }

        protected override ViewLinkDataParameter CreateNewViewParameter()
        {
            return new ViewLinkDataParameter(this.View.BillBusinessInfo.GetForm().Id, ViewLinkDataParameter.Enum_LookUpType.Down);
        }

        /// <summary>
        /// 加载转换插件加载的转换关系
        /// </summary>
        /// <returns></returns>
        protected override List<ConvertBillElement> LoadConvertBills(ViewLinkDataParameter viewParameter, out ShowConvertOpFormEventArgs thirdConvertEventArgs)
        {
            // 先查出所有的下游单据
            var convertBills = ConvertServiceHelper.GetConvertBills(this.View.Context, FormOperationEnum.Push, viewParameter.BillInfo.FormId, false);
            // The proxy reaches the view's plug-ins; without one the push bills are used
            // unchanged.
            DynamicFormViewPlugInProxy proxy = TrackHelper.GetDynamicFormViewProxy(this.View);
            
            thirdConvertEventArgs = new ShowConvertOpFormEventArgs(FormOperationEnum.ViewLinkDown, convertBills);
            if (proxy != null)
            {
                // Plug-ins receive the selected rows, and the event fires on the list or bill
                // proxy according to the view kind.
                thirdConvertEventArgs.SelectedRows = TrackHelper.GetSelectedRows(this.View, viewParameter);

                if (this.View is IListView)
                {
                    ((ListViewPlugInProxy)proxy).FireOnShowConvertOpForm(thirdConvertEventArgs);
                }
                else
                {
                    ((BillViewPlugInProxy)proxy).FireOnShowConvertOpForm(thirdConvertEventArgs);
                }

                // A cancel returns an empty list with _errorMessage still cleared by the caller,
                // so the caller stops without a message.
                if (thirdConvertEventArgs.Cancel)
                {
                    return new List<ConvertBillElement>();
                }

                // Bills is read back with "as"; anything other than a List<ConvertBillElement>
                // becomes null and ends in the "nothing to track down" message below.
                convertBills = thirdConvertEventArgs.Bills as List<ConvertBillElement>;
            }

            if (convertBills == null || convertBills.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("从启用的单据转换流程中找不到可下查的单据！", "002012030003535", SubSystemType.BOS);// 从启用的单据转换流程中找不到可下查的单据
                return new List<ConvertBillElement>();
            }
            return convertBills;
        }
    }
}
