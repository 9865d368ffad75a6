/*
 * Cancels the link between records and their scanned images. InvokeOperation takes the records
 * collected by the base class and builds one cancel-scan request. In bill mode that request gets
 * one entry per record, keyed by bill form id and primary key. In invoice mode it gets one entry
 * per invoice number, with a barcode made from the number and the invoice date. All entries are
 * sent together in a single ShareCenterServiceHelper.InvokeCancelScan call along with the records
 * themselves.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.ShareCenter.Enum;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    /// <summary>
    /// 取消影像关联操作插件
    /// </summary>
    [Description("萌芯影像取消关联简单关联插件")]
    public class ASCCancelScan : ASCBaseOperation<CancelScanParameter>
    {
        public override IFormOperation GetNewInstance()
        {
            return new ASCCancelScan();
        }

        protected override void InvokeOperation(Dictionary<string, DynamicObject> selectedDataDict)
        {
            CancelScanParameter opParam = null;
            // The operation's configured parameter is used only if it is a CancelScanParameter;
            // otherwise a default one selects the per-bill mode.
            if (this.FormOperation != null && this.FormOperation.Parmeter != null && this.FormOperation.Parmeter is CancelScanParameter)
            {
                opParam = this.FormOperation.Parmeter as CancelScanParameter;
            }
            else
            {
                //使用默认操作插件参数
                opParam = new CancelScanParameter();
                opParam.ByBill = true;
            }

            //获取单据标识            
            string billId = this.View.BillBusinessInfo.GetForm().Id;

            // One event argument collects the requests for all records; it is sent even if no
            // entry was added.
            ASCImageCancelScanEventArgs eventArg = new ASCImageCancelScanEventArgs();
            foreach (KeyValuePair<string, DynamicObject> rowData in selectedDataDict)
            {
                string dataKey = rowData.Key;
                DynamicObject dataObj = rowData.Value;

                // ByBill is tested first, so when both modes are set the invoice fields are
                // ignored; with neither set, the record adds no entry.
                if (opParam.ByBill)
                {//简单关联场景 
                    ASCImageCancelScanInArgs args = new ASCImageCancelScanInArgs();
                    eventArg.InList.Add(args);
                    args.InContext.ObjectTypeId = billId;
                    args.InContext.ObjectKeyValue = dataKey;
                    args.IsDeleteImage = opParam.IsDeleteImage;
                }
                else if (opParam.ByInvoice && opParam.InvoiceAndDateField != null)
                {//单票关联场景 
                    BaseFieldPairParameter keyDatePropInfo = opParam.InvoiceAndDateField;
                    //发票号
                    List<string> keyValues = GetValueByProperty(dataObj, keyDatePropInfo.KeyEntry, keyDatePropInfo.Key);
                    //开票日期
                    List<string> dateValues = GetValueByProperty(dataObj, keyDatePropInfo.ValueEntry, keyDatePropInfo.Value);
                    // Invoice numbers and dates are paired by position and stop at the shorter
                    // list; a blank value keeps its place, so later rows stay paired.
                    for (int index = 0; index < keyValues.Count && index < dateValues.Count; index++)
                    {
                        DateTime date = DateTime.MinValue;
                        string keyText = keyValues[index];
                        string dateText = dateValues[index];
                        // A row is used only if both number and date are non-blank and the date
                        // parses under DateTime.TryParse with the current culture; other rows are
                        // skipped but keep their index.
                        if (!string.IsNullOrEmpty(keyText) && !string.IsNullOrEmpty(dateText) && DateTime.TryParse(dateText, out date))
                        {
                            //影像号拆分
                            char keySplit = ObjectUtils.IsNullOrEmpty(keyDatePropInfo.KeySplit) || keyDatePropInfo.KeySplit == '\0' ? ';' : keyDatePropInfo.KeySplit;
                            string[] keyTexts = keyText.Split(new char[] { keySplit }, StringSplitOptions.RemoveEmptyEntries);
                            //根据编码规则生成发票码段
                            keyTexts = Utils.CommonUtils.GetContinuousNumbers(keyTexts, 100, '-');
                            //拆分影像号写入影像参数
                            foreach (string item in keyTexts)
                            {
                                // The barcode is the number, an underscore and the date as eight
                                // digits in year, month, day order; for number A1 it starts with
                                // "A1_".
                                string barCode = string.Format("{0}_{1}", item, date.ToString("yyyyMMdd"));
                                ASCImageCancelScanInArgs args = new ASCImageCancelScanInArgs();
                                args.Type = ASCBillType.Invoice;
                                args.Barcode = barCode;
                                args.IsDeleteImage = opParam.IsDeleteImage;
                                eventArg.InList.Add(args);
                            }
                        }
                    }
                }
            }

            //调用接口
            ShareCenterServiceHelper.InvokeCancelScan(this.View.Context, eventArg, this.View.BillBusinessInfo, selectedDataDict.Values.ToArray());
        }
    }
}
