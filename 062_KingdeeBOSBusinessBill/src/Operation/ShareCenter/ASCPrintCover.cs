/*
 * Prints barcode covers for the selected bills by handing a print job to the client. It reads a
 * PrintCoverParameter, requires a cover template key, and registers a ShareCenter list or form
 * plug-in carrying the barcode key on the view if none is present. It then stores one print item
 * per selected id in the view session under a fresh GUID. Finally it sends the client an action
 * that names that GUID. Action and ActionName are virtual so that a subclass can turn printing
 * into previewing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Business.Bill.PlugIn.ShareCenter;
using Kingdee.BOS.VersionInfor;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    [Description("影像接入-打印封面"), System.ComponentModel.Category("ShareCenter"), KingdeeOperation]
    [ProductVersion(ProductVersionSet.SS | ProductVersionSet.EMP | ProductVersionSet.EMS | ProductVersionSet.YUN)]
    public class ASCPrintCover: AbstractDynamicFormOperation
    {
        /// <summary>
        /// Written as the "action" field of the client payload.
        /// </summary>
        protected virtual string Action
        {
            get
            {
                return "print";
            }
        }
        protected virtual string ActionName
        {
            get { return "print"; }
        }

        /// <summary>
        /// Looked up from the view on each access.
        /// </summary>
        private DynamicFormViewPlugInProxy PlugInProxy
        {
            get { return View.GetService<DynamicFormViewPlugInProxy>(); }
        }

        public override IFormOperation GetNewInstance()
        {
            return new ASCPrintCover();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // 获取外部传入的操作参数
            PrintCoverParameter param = FormOperation.Parmeter as PrintCoverParameter;
            // 只有在参数正确的情况下才打印
            if (param != null
                && SelectedIDs != null
                && SelectedIDs.Count() > 0)
            {
                // 业务组件描述的打印模板标识
                string printCoverTemplateKey = param.PrintCoverTemplateKey;
                // An empty template key stops the operation with a localized exception. A missing
                // parameter or an empty selection just returns.
                if (string.IsNullOrEmpty(printCoverTemplateKey))
                {
                    string strErrorMsg = ResManager.LoadKDString("打印封面操作参数配置错误，打印封面模板不能为空！", "002012030032099", SubSystemType.DataCenter, new object[0]);
                    throw new Exception(strErrorMsg);
                }
                // 加入按单据打印 打印条码插件
                if (View is IListView)
                {
                    // The type check keeps repeated runs in the same view from registering a
                    // second plug-in; a plug-in already present keeps its earlier BarcodeKey.
                    if (!PlugInProxy.PlugIns.Any(delegate(AbstractDynamicFormPlugIn i) { return i is ShareCenterListPlugIn; }))
                    {
                        var plug = new ShareCenterListPlugIn();
                        plug.BarcodeKey = param.BarcodeKey;
                        View.RegisterPlugIn(plug);
                    }
                }
                else
                {
                    if (!PlugInProxy.PlugIns.Any(delegate (AbstractDynamicFormPlugIn i) { return i is ShareCenterFormPlugIn; }))
                    {
                        var plug = new ShareCenterFormPlugIn();
                        plug.BarcodeKey = param.BarcodeKey;
                        View.RegisterPlugIn(plug);
                    }
                }
                // 获取单据标识
                string formId = View.BillBusinessInfo.GetForm().Id;
                // **************
                // * 组织打印项 *
                // **************
                // 打印项列表
                List<PrintJobItem> printJobItems = new List<PrintJobItem>();
                // 取一个有效的id
                string printJobId = Guid.NewGuid().ToString();
                // 放入Session缓存
                this.View.Session[printJobId] = printJobItems;

                // 构建打印任务项
                foreach (var item in SelectedIDs)
                {
                    // The session already holds this same list, so items added here are visible
                    // under printJobId. Each id becomes a text bill id that shares the form, the
                    // cover template and an empty sort string.
                    PrintJobItem printItem = new PrintJobItem();
                    printItem.BillId = Convert.ToString(item);
                    printItem.FormId = formId;
                    printItem.TemplateId = printCoverTemplateKey;
                    printItem.SortString = "";
                    printJobItems.Add(printItem);
                }
                // *************************
                // * 触发客户端调用封面服务接口 *
                // *************************
                JSONObject jsonObject = new JSONObject();
                // The payload carries the page id, the session key of the job, the overridable
                // action and a null printBarName.
                jsonObject.Put("pageID", this.View.PageId);
                jsonObject.Put("printJobId", printJobId);
                jsonObject.Put("action", this.Action);
                jsonObject.Put("printBarName", null);
                this.View.AddAction(this.ActionName, jsonObject);
            }
            // Returns null on every path, whether or not a job was sent.
            return null;
        }
    }
}
