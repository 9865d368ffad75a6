/*
 * Asks the imaging service for a scan address for the selected bills, then opens that address in
 * an embedded web browser dialog. It does nothing on the Standard edition. Otherwise it builds one
 * input entry per selected bill, holding the form id and the bill key. It passes these entries and
 * the bill rows to ShareCenterServiceHelper.InvokeGetScanUrl, which reports back through the same
 * event args object. Only the first output entry is read: its success message is taken as the
 * address, and any other outcome shows an error.
 */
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
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VersionInfor;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    [Description("影像接入-获取扫描地址"), System.ComponentModel.Category("ShareCenter"), KingdeeOperation]
    [ProductVersion(ProductVersionSet.SS | ProductVersionSet.EMP | ProductVersionSet.EMS | ProductVersionSet.YUN)]
    public class ASCGetScanUrl: ASCBaseOperation<GetScanUrlParameter>
    {
        public override IFormOperation GetNewInstance()
        {
            return new ASCGetScanUrl();
        }

        /// <summary>
        /// The dictionary keys become the bill keys in the service input, and its values are the
        /// bill rows handed to the service call.
        /// </summary>
        protected override void InvokeOperation(Dictionary<string, DynamicObject> selectedDataDict)
        {
            // 将来版本不再支持基础版
            if (VersionBase.GetProductEdition() == Edition.Standard)
            {
                // Returns without a message, so on the Standard edition the operation has no
                // visible effect.
                return;
            }
            // 获取操作参数
            GetScanUrlParameter param = null;
            // A missing parameter, or one of another type, is replaced by a default one with
            // ByBill set to true.
            if (FormOperation != null
                && FormOperation.Parmeter != null
                && FormOperation.Parmeter is GetScanUrlParameter) { 
                param = FormOperation.Parmeter as GetScanUrlParameter;
            }
            else
            {
                param = new GetScanUrlParameter();
                param.ByBill = true;
            }

            string objTypeId = this.View.BillBusinessInfo.GetForm().Id;

            ASCImageGetScanUrlEventArgs args = new ASCImageGetScanUrlEventArgs();
            foreach (KeyValuePair<string, DynamicObject> item in selectedDataDict)
            {
                string key = item.Key;
                DynamicObject value = item.Value;
                // 构建单据获取扫描地址入参
                ASCImageGetScanUrlInArgs inArgs = new ASCImageGetScanUrlInArgs();
                // The entry is added before its context is filled; the list holds the same object,
                // so the assignments below still reach the service.
                args.InList.Add(inArgs);
                // 单据全局上下文
                inArgs.InContext.ObjectTypeId = objTypeId; // 单据标识
                inArgs.InContext.ObjectKeyValue = key; // 单据内码
            }
            // 调用影像服务组件接口
            ShareCenterServiceHelper.InvokeGetScanUrl(View.Context, args, View.BillBusinessInfo,
                selectedDataDict.Values.ToArray(), null);
            // 处理业务组件返回的结果
            if (args.OutIsSuccess
                && args.OutList != null
                && args.OutList.Count > 0
                && args.OutList[0].IsSuccess
                && !string.IsNullOrEmpty(args.OutList[0].SuccessMsg))
            {
                // 获取scanUrl（后台调用）
                string urlAddress = args.OutList[0].SuccessMsg;
                // 前台弹窗访问urlAddress
                string formTitle = ResManager.LoadKDString("扫描影像", "00215177030036947", SubSystemType.DataCenter, new object[0]);
                // Opens a 1024 by 768 window; with several bills selected, only the first output
                // entry supplies the address.
                ViewUtils.ShowKDWebBrowseForm(View, urlAddress, formTitle, 1024, 768);
                return;
            }
            // 业务组件本身实现时返回了错误信息，需要优先处理
            if (string.IsNullOrEmpty(args.OutFailMsg))
            {
                // 返回的错误信息为空，兜底处理
                args.OutFailMsg = ResManager.LoadKDString("获取扫描地址接口调用失败，返回值为空！", "00215177030036948", SubSystemType.DataCenter, new object[0]);
            }
            // 处理获取扫描地址失败
            View.ShowErrMessage(args.OutFailMsg);
        }
    }
}
