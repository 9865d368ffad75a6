/*
 * Raises a fatal error for each bill that has an entry row with a nonzero actual issued quantity
 * but a zero issued quantity in the main stock unit. The check runs only when the subcontract
 * system parameter FIsStockQtyValidate is on. When it runs, each bill's entry rows are scanned,
 * and the bill's error lists the sequence numbers of the offending rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 检查下推工序委外订单的实发数量
    /// </summary>
    public class SubBaseStkQtyValidator : AbstractMfgServiceValidator
    {
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            // 空判断
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            // The parameter is read once per call, before any bill is examined; when it is off, no
            // bill is checked.
            ISystemParameterService service = ServiceFactory.GetSystemParameterService(ctx);
            // 是否校验主库存单位实发数量
            bool isSubContract = Convert.ToBoolean(service.GetParamter(ctx, 0L, 0L,  "MFG_SubContractParameter", "FIsStockQtyValidate", 0L));
            // 不校验则返回
            if (!isSubContract)
            {
                return;
            }
            foreach (ExtendedDataEntity selectedRow in dataEntities)
            {
                var curBill = selectedRow.DataEntity;
                // <<errItems>> 记录提示错误行的文本
                string errItems = string.Empty;

                var entryObjs = curBill.GetDynamicValue<DynamicObjectCollection>("Entity");

                if (!ListUtils.IsEmpty(entryObjs))
                {
                    List<long> seqs = new List<long>();
                    foreach (var entry in entryObjs)
                    {
                        decimal stockActualQty = entry.GetDynamicValue<decimal>("StockActualQty");
                        decimal actualQty = entry.GetDynamicValue<decimal>("ActualQty");
                        // Only a nonzero actual quantity paired with a zero stock-unit quantity is
                        // flagged; for example, ActualQty 5 with StockActualQty 0 records the row,
                        // while both at zero passes.
                        if (actualQty != 0 && stockActualQty == 0)
                        {
                            // 记录错误行
                            long seq = entry.GetDynamicValue<long>("Seq");
                            seqs.Add(seq);
                        }
                    }
                    if (!ListUtils.IsEmpty(seqs))
                    {
                        // Sequence numbers are de-duplicated and comma-joined, so rows 2 and 5
                        // produce "2,5", prefixed by the inherited BillName.
                        errItems = string.Format(ResManager.LoadKDString("{0}第{1}行的实发数量有值,主库存单位实发数量为0时,保存不成功。", "015064000018924", SubSystemType.MFG),
                            BillName, string.Join(",", seqs.Distinct().ToList()));

                        // The error is tied to the FStockActualQty field at FatalError level,
                        // against the bill's Id and the selected row's indexes.
                        ValidationErrorInfo vErr = new ValidationErrorInfo("FStockActualQty", curBill.GetDynamicValue<string>("Id"), selectedRow.DataEntityIndex, selectedRow.RowIndex, "FStockActualQty", errItems.ToString(),
                        ResManager.LoadKDString("主库存单位实发数量", "015064000018925", SubSystemType.MFG), ErrorLevel.FatalError);
                        validateContext.AddError(curBill, vErr);
                    }
                }
            }
        }
    }
}
