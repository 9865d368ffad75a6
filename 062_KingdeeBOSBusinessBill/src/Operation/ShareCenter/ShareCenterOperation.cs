/*
 * Sends selected bills to the image center for a second scan, and declares an image-check
 * operation that changes only its key. ASCReScan reads an optional ReScanParameter, defaulting to
 * by-bill mode, and builds one argument object. In by-bill mode each bill adds one entry carrying
 * the form id and the bill's key. In by-invoice mode invoice numbers and dates read from the bill
 * add one barcode entry per number. The whole argument set goes to a single InvokeReScan call
 * along with all the selected bill objects.
 */
using Kingdee.BOS.Business.Bill.Operation.ShareCenter;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.ShareCenter.Enum;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Core.ShareCenter.PlugIn;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    /// <summary>
    /// 用于影像中心二次识别操作实现类
    /// </summary>
    public class ASCReScan : ASCBaseOperation<ReScanParameter>
    {
        /// <summary>
        /// 影像二次识别操作
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new ASCReScan();
        }

        /// <summary>
        /// 影像二次识别操作
        /// </summary>
        /// <returns></returns>
        protected override void InvokeOperation(Dictionary<string, DynamicObject> selectedDataDict)
        {
            // 获取传入的参数
            ReScanParameter para = null;
            // Without a ReScanParameter the scan runs per bill, with ForUnLock left at the new
            // object's default.
            if (this.FormOperation != null && this.FormOperation.Parmeter != null && this.FormOperation.Parmeter is ReScanParameter)
            {
                para = this.FormOperation.Parmeter as ReScanParameter;
            }
            else
            {
                para = new ReScanParameter()
                {
                    ByBill = true
                };
            }

            // 获取单据类型
            string fid = this.View.BillBusinessInfo.GetForm().Id;

            // 组装二次识别的入参对象
            ASCImageReScanEventArgs reScanArg = new ASCImageReScanEventArgs();
            reScanArg.ForUnLock = para.ForUnLock;

            foreach (var item in selectedDataDict)
            {
                string billPk = item.Key;
                DynamicObject billObj = item.Value;

                // ByBill is checked first, so it wins when both modes are set; with neither, or no
                // field pair, the bill adds nothing.
                if (para.ByBill)
                {
                    ASCImageReScanInArgs reanArgObj = new ASCImageReScanInArgs();
                    reScanArg.InList.Add(reanArgObj);

                    // 影像中心识别入参: 单据上下文
                    reanArgObj.InContext.ObjectTypeId = fid;
                    reanArgObj.InContext.ObjectKeyValue = billPk;
                }
                else if (para.ByInvoice && para.InvoiceAndDateField != null)
                {
                    // 生成发票条码，然后识别发票
                    BaseFieldPairParameter field = para.InvoiceAndDateField;

                    // Numbers and dates are paired by position, up to the shorter list; extra
                    // values on either side are ignored.
                    var noList = this.GetValueByProperty(billObj, field.KeyEntry, field.Key);
                    var dateList = this.GetValueByProperty(billObj, field.ValueEntry, field.Value);

                    for (int i = 0; i < noList.Count && i < dateList.Count; i++)
                    {
                        // 发票 + "_" + "yyyyMMdd" 格式
                        DateTime date = DateTime.MinValue;
                        var no = noList[i];
                        var dateStr = dateList[i];

                        // Pairs with an empty number, an empty date or an unparseable date are
                        // skipped without any message.
                        if (string.IsNullOrEmpty(no) || string.IsNullOrEmpty(dateStr) || !DateTime.TryParse(dateStr, out date))
                        {
                            continue;
                        }

                        // 分割连号
                        char splitChar = (ObjectUtils.IsNullOrEmpty(field.KeySplit) || field.KeySplit == '\0') ? ';' : field.KeySplit;
                        var noArr = no.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                        noArr = CommonUtils.GetContinuousNumbers(noArr, 100L, '-');
                        foreach (var singleNo in noArr)
                        {
                            // Barcode is the number, an underscore, then the date as yyyyMMdd; the
                            // entry is typed as a ticket and has no bill context.
                            string barcode = string.Format("{0}_{1}", singleNo, date.ToString("yyyyMMdd"));
                            ASCImageReScanInArgs reanArgObj = new ASCImageReScanInArgs();
                            reanArgObj.Type = ASCBillType.Ticket;
                            reanArgObj.Barcode = barcode;
                            reScanArg.InList.Add(reanArgObj);
                        }
                    }
                }
            }

            // 影像中心识别操作
            ShareCenterServiceHelper.InvokeReScan(this.View.Context,
                  reScanArg,
                  this.View.BillBusinessInfo,
                  selectedDataDict.Values.ToArray<DynamicObject>(),
                  null);
        }
    }

    /// <summary>
    /// 影像中心操作
    /// OperationKey = ASCCheckImage
    /// </summary>
    public class ASCCheckImage : ASCGetImagePage
    {
        /// <summary>
        /// Only the operation key and GetNewInstance differ from ASCGetImagePage.
        /// </summary>
        public override string OperationKey
        {
            get
            {
                return "ASCCheckImage";
            }
        }

        public override IFormOperation GetNewInstance()
        {
            return new ASCCheckImage();
        }
    }
}
