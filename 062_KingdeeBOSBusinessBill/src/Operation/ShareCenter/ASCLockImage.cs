/*
 * Locks the images of the selected bills through one call to
 * ShareCenterServiceHelper.InvokeLockImage. The lock parameter comes from the configured
 * operation, or from a default that locks by the bill itself. For each bill, ByBill is checked
 * first; when it is set, the invoice mode is not considered. Invoice-mode barcodes are built from
 * split invoice numbers and the invoice date, in the same number_yyyyMMdd form used when fetching
 * image pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ShareCenter.Enum;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Business.Bill.Utils;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    public class ASCLockImage : ASCBaseOperation<LockImageParameter>
    {
        public override IFormOperation GetNewInstance()
        {
            return new ASCLockImage();
        }
        
        protected override void InvokeOperation(Dictionary<string, DynamicObject> selectedDataDict)
        {
            // 操作参数
            LockImageParameter lockImageParameter = null;
            // A missing parameter, or a parameter of another type, falls back to a default that
            // locks by the current bill only.
            if (FormOperation != null && FormOperation.Parmeter != null && FormOperation.Parmeter is LockImageParameter)
            {
                lockImageParameter = FormOperation.Parmeter as LockImageParameter;
            }
            else
            {
                lockImageParameter = new LockImageParameter();
                lockImageParameter.ByBill = true;
            }
            // 获取表单id
            string formId = View.BillBusinessInfo.GetForm().Id;

            // 操作前文件锁定参数
            ASCImageLockImageEventArgs lockImageArgs = new ASCImageLockImageEventArgs();
            foreach (var kv in selectedDataDict)
            {
                string billKey = kv.Key;
                DynamicObject billData = kv.Value;

                // 按当前单据
                if (lockImageParameter.ByBill)
                {
                    ASCImageLockImageInArgs lockImageInArgs = new ASCImageLockImageInArgs();
                    lockImageArgs.InList.Add(lockImageInArgs);
                    lockImageInArgs.InContext.ObjectTypeId = formId;
                    lockImageInArgs.InContext.ObjectKeyValue = billKey;
                    continue;
                }
                // 按发票号+日期
                else if (lockImageParameter.ByInvoice && lockImageParameter.InvoiceAndDateField != null)
                {
                    BaseFieldPairParameter baseFieldParameter = lockImageParameter.InvoiceAndDateField;
                    var invoiceNoList = GetValueByProperty(billData, baseFieldParameter.KeyEntry, baseFieldParameter.Key);
                    var invoiceDateList = GetValueByProperty(billData, baseFieldParameter.ValueEntry, baseFieldParameter.Value);
                    // Invoice numbers and dates are paired by index, up to the shorter list.
                    for (int i = 0; i < invoiceNoList.Count && i < invoiceDateList.Count; i++)
                    {
                        // 发票号
                        DateTime invoiceDate = DateTime.MinValue;
                        string invoiceNo = invoiceNoList[i];
                        string stringDate = invoiceDateList[i];
                        if (string.IsNullOrEmpty(invoiceNo) || string.IsNullOrEmpty(stringDate) || !DateTime.TryParse(stringDate, out invoiceDate))
                        {
                            continue;
                        }
                        // 发票号扣条码解锁逻辑与获取待选影像一致
                        char splitChar = ObjectUtils.IsNullOrEmpty(baseFieldParameter.KeySplit) || baseFieldParameter.KeySplit == 0 ? ';' : baseFieldParameter.KeySplit;
                        string[] invoiceNoArrays = invoiceNo.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                        // 数字连接处理
                        invoiceNoArrays = CommonUtils.GetContinuousNumbers(invoiceNoArrays, 100L, '-');
                        foreach (string invoiceNoSplit in invoiceNoArrays)
                        {
                            // For example, invoice number 00123 gives "00123_" followed by the
                            // eight-digit date.
                            string bracodeInvoiceNoDate = string.Format("{0}_{1}", invoiceNoSplit, invoiceDate.ToString("yyyyMMdd"));
                            ASCImageLockImageInArgs lockImageInArgs = new ASCImageLockImageInArgs();
                            lockImageInArgs.Type = ASCBillType.VOUCHER;
                            lockImageInArgs.Barcode = bracodeInvoiceNoDate;
                            lockImageArgs.InList.Add(lockImageInArgs);
                        }
                    }
                    continue;
                }
            }

            // 锁定文件
            ShareCenterServiceHelper.InvokeLockImage(View.Context, lockImageArgs, View.BillBusinessInfo, selectedDataDict.Values.ToArray(), null);
        }
    }
}
