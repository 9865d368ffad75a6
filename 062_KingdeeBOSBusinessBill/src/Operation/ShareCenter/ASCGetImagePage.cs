/*
 * Opens the image viewer, or an invoice check page, for the records selected in a list or open in
 * a bill. ExecuteOperation gathers records into a dictionary keyed by primary key, stopping with
 * an error message at the first blank key or record that cannot be loaded. It then asks
 * ASCGetImagePageHelper to build the request arguments. The value of OperationKey picks the
 * messages, the window title and whether InvokeGetImagePage or InvokeCheckImage is called. On
 * success the first returned message is opened as a web page in a 1024 by 768 window; otherwise
 * the failure text is shown, and the method always returns null.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    /// <summary>
    /// 查看影像操作插件
    /// </summary>
    [Description("萌芯影像查看影像简单关联插件")]
    public class ASCGetImagePage : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 当前操作标识，用于提示信息
        /// </summary>
        public virtual string OperationKey
        {
            // Only "ASCGetImagePage" and "ASCCheckImage" are recognized below; any other value
            // keeps the view-image messages and calls neither service.
            get
            {
                return "ASCGetImagePage";
            }
        }

        /// <summary>
        /// 创建新的操作实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new ASCGetImagePage();
        }

        /// <summary>
        /// 执行页面动态表单插件配置的事件操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = null;

            //获取选中数据
            Dictionary<string, DynamicObject> selectedDataDict = new Dictionary<string, DynamicObject>();

            string billType = null;
            BusinessInfo formBusInfo = null;

            string noSelectTip = ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253");
            string noDataTip = ResManager.LoadKDString("无法获取该单据数据，请刷新页面重新点击查看影像。", "002012030032124");
            // Messages are resolved before gathering so the load-failure text matches the
            // operation.
            if (this.OperationKey == "ASCCheckImage")
            {
                noDataTip = ResManager.LoadKDString("无法获取该单据数据，请刷新页面重新点击核对发票。", "002012030037326");
            }

            if (this.View is IListView)
            {//列表界面插件
                // Without a selection nothing is gathered, and the empty-dictionary check below
                // reports it.
                if (this.ListView.SelectedRowsInfo != null && this.ListView.CurrentSelectedRowInfo != null)
                {
                    // The form id comes from the current row, not from each selected row.
                    billType = this.ListView.CurrentSelectedRowInfo.FormID;
                    formBusInfo = this.ListView.BillBusinessInfo;
                    foreach (ListSelectedRow rowInfo in this.ListView.SelectedRowsInfo)
                    {
                        string dataKey = rowInfo.PrimaryKeyValue;
                        // Unlike the base class, a blank key or failed load aborts the whole
                        // operation instead of skipping that row.
                        if (string.IsNullOrEmpty(dataKey))
                        {
                            this.View.ShowErrMessage(noSelectTip);
                            return result;
                        }
                        if (!selectedDataDict.ContainsKey(dataKey))
                        {
                            DynamicObject dataObj = BusinessDataServiceHelper.LoadSingle(this.View.Context, dataKey, formBusInfo.GetDynamicObjectType());
                            if (dataObj == null)
                            {
                                this.View.ShowErrMessage(noDataTip);
                                return result;
                            }
                            selectedDataDict.Add(dataKey, dataObj);
                        }
                    }
                }
            }
            else
            {
                // A bill view with no data object also ends at the empty-dictionary check.
                if (this.BillView.Model.DataObject != null)
                {
                    string dataKey = Convert.ToString(this.BillView.Model.GetPKValue());
                    DynamicObject dataObj = this.BillView.Model.DataObject;
                    billType = this.BillView.BillBusinessInfo.GetForm().Id;
                    formBusInfo = this.BillView.BillBusinessInfo;
                    if (string.IsNullOrEmpty(dataKey))
                    {
                        this.View.ShowErrMessage(noSelectTip);
                        return result;
                    }
                    if (dataObj == null)
                    {
                        this.View.ShowErrMessage(noDataTip);
                        return result;
                    }
                    selectedDataDict.Add(dataKey, dataObj);
                }
            }
            if (selectedDataDict.Count <= 0)
            {
                this.View.ShowErrMessage(noSelectTip);
                return result;
            }

            //获取查看影像参数
            ASCGetImagePageHelper imageHelper = new ASCGetImagePageHelper();
            ASCImageGetImagePageEventArgs eventArgs = imageHelper.GetImageArgs(View, FormOperation, billType, selectedDataDict);
            // A null from the helper ends the operation here without a message from this method.
            if (eventArgs == null)
            {
                return result;
            }
            // An empty input list means the operation parameters yielded no image number to look
            // up.
            if (eventArgs.InList.Count <= 0)
            {
                if (OperationKey == "ASCGetImagePage")
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有解析出影像号！请确认查看影像操作参数配置正确。", "002012030032119"));
                }
                else if (OperationKey == "ASCCheckImage")
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有解析出影像号！请确认查看核对发票操作参数配置正确。", "002012030037210"));
                }
                return result;
            }

            //查看影像服务调用
            if (OperationKey == "ASCGetImagePage")
            {
                ShareCenterServiceHelper.InvokeGetImagePage(this.View.Context, eventArgs, this.View.BillBusinessInfo, selectedDataDict.Values.ToArray());
            }
            else if (OperationKey == "ASCCheckImage")
            {
                ShareCenterServiceHelper.InvokeCheckImage(this.View.Context, eventArgs, this.View.BillBusinessInfo, selectedDataDict.Values.ToArray());
            }

            //打开查看影像界面
            if (eventArgs.OutIsSuccess && eventArgs.OutList != null && eventArgs.OutList.Count > 0 && eventArgs.OutList[0].IsSuccess && !string.IsNullOrEmpty(eventArgs.OutList[0].SuccessMsg))
            {
                string url = eventArgs.OutList[0].SuccessMsg;
                string title = ResManager.LoadKDString("查看影像", "002012030032025");
                if (OperationKey == "ASCCheckImage")
                {
                    title = ResManager.LoadKDString("核对发票", "002012030037211");
                }
                ViewUtils.ShowKDWebBrowseForm(this.View, url, title, 1024, 768);
            }
            else
            {//查看影像失败
                // When the service gives no failure text, a default one is filled in; for
                // check-image, the check-invoice text is placed before the view-image text.
                if (string.IsNullOrEmpty(eventArgs.OutFailMsg))
                {
                    eventArgs.OutFailMsg = ResManager.LoadKDString("查看影像接口调用失败，返回值为空！", "002012030032026");
                    if (OperationKey == "ASCCheckImage")
                    {
                        eventArgs.OutFailMsg = ResManager.LoadKDString("核对发票接口调用失败，返回值为空！", "002012030037212") + eventArgs.OutFailMsg;
                    }
                }
                this.View.ShowErrMessage(eventArgs.OutFailMsg);
            }
            return result;
        }
    }
}
