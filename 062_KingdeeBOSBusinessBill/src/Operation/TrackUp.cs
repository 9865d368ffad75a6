/*
 * Traces a document back to its source documents. It builds a view parameter in upward lookup mode
 * for the current form, then collects the conversion rules enabled for viewing link sources. List
 * or bill view plug-ins may then change the candidate list through a show-convert event. Returned
 * entries without a name take their form's name from cached metadata. Cancellation, a missing form
 * or an empty rule set each end the lookup with an empty list; the last two also set an error
 * message.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class TrackUp : AbstractTrackOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new TrackUp();
        }

        protected override ViewLinkDataParameter CreateNewViewParameter()
        {
            return new ViewLinkDataParameter(View.BillBusinessInfo.GetForm().Id, ViewLinkDataParameter.Enum_LookUpType.Up);
        }

        protected override List<ConvertBillElement> LoadConvertBills(ViewLinkDataParameter viewParameter, out ShowConvertOpFormEventArgs thirdConvertEventArgs)
        {
            // Rules are fetched for the current form under the view-link-source operation, while
            // the event below is raised with DiversionSource as its operation type.
            List<ConvertBillElement> listConvertBills = ConvertServiceHelper.GetConvertBills(View.Context, FormOperationEnum.ViewLinkSource, viewParameter.BillInfo.FormId, false);
            var dynamicProxy = TrackHelper.GetDynamicFormViewProxy(View);
            thirdConvertEventArgs = new ShowConvertOpFormEventArgs(FormOperationEnum.DiversionSource, listConvertBills);
            // Without a plug-in proxy, the service list is used unchanged.
            if (dynamicProxy != null)
            {
                thirdConvertEventArgs.SelectedRows = TrackHelper.GetSelectedRows(View, viewParameter);
                // The proxy is cast by view kind: list views use the list plug-in proxy, and other
                // views use the bill plug-in proxy.
                if (View is IListView)
                {
                    ((ListViewPlugInProxy)dynamicProxy).FireOnShowConvertOpForm(thirdConvertEventArgs);
                }
                else
                {
                    ((BillViewPlugInProxy)dynamicProxy).FireOnShowConvertOpForm(thirdConvertEventArgs);
                }
                // A cancelled event ends the trace with an empty list and no error message.
                if (thirdConvertEventArgs.Cancel)
                {
                    return new List<ConvertBillElement>();
                }
                if (thirdConvertEventArgs != null && thirdConvertEventArgs.Bills != null)
                {
                    // The plug-in's Bills replace the service result. If they are not a List of
                    // ConvertBillElement, the cast gives null and the empty check below reports
                    // that no source documents were found.
                    listConvertBills = thirdConvertEventArgs.Bills as List<ConvertBillElement>;
                    foreach (ConvertBillElement convertBillEle in listConvertBills ?? new List<ConvertBillElement>())
                    {
                        // A name is filled in only when it is null or empty.
                        if (convertBillEle.Name == null || string.IsNullOrEmpty(convertBillEle.Name.ToString()))
                        {
                            var fromMetadata = FormMetaDataCache.GetCachedFormMetaData(View.Context, convertBillEle.FormID);
                            if (fromMetadata == null)
                            {
                                // One form whose metadata cannot be found stops the whole trace,
                                // with a message naming that form id.
                                _errorMessage = String.Format( ResManager.LoadKDString("{0}已不存在！", "002012030003196", SubSystemType.BOS),
                                    convertBillEle.FormID.ToString());
                                View.ShowMessage(_errorMessage, MessageBoxType.Advise);
                                return new List<ConvertBillElement>();
                            }
                            var businessInfo = fromMetadata.BusinessInfo;
                            convertBillEle.Name = businessInfo.GetForm().Name;
                        }
                    }
                }
            }
            // This message is stored in _errorMessage without being shown here.
            if (listConvertBills == null || listConvertBills.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("从启用的单据转换流程中找不到可上查的单据！", "002012030003550", SubSystemType.BOS);
                return new List<ConvertBillElement>();
            }
            return listConvertBills;
        }
    }
}
