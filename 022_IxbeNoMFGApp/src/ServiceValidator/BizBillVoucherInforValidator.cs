/*
 * Blocks the operation for bills whose business vouchers the finance service marks as not allowed
 * to be unaudited. It reads the Id of each current entity and asks the finance service for voucher
 * info on the current form. It then collects the bill keys whose vouchers disallow unaudit and
 * adds at most one error per bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.FIN;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 自制比例系数录入业务反结案时，若单据生成业务凭证，不允许反结案
    /// </summary>
    public class BizBillVoucherInforValidator : AbstractMfgServiceValidator
    {
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            if(curDataEntities == null)
            {
                return;
            }

            // 查询总账是否存在待生成或已生成对应的自制比例系数录入单的业务凭证且不允许反审核
            var lstModifyPkId = curDataEntities.Select(w => Convert.ToInt64(w.DataEntity["Id"]));
            var lstBizBillVoucherInfor = AppServiceContext.FINService.GetBizBillVoucherInfor(ctx, CurForm.Id, lstModifyPkId);
            // A HashSet gives fast lookups and folds a bill with several blocking vouchers into
            // one key.
            var canNotUnAuditBizBillVoucherInfor = new HashSet<long>(lstBizBillVoucherInfor.Where(w =>!w.CanUnAudit).Select(x => x.BillPKID));    
            if(ListUtils.IsEmpty(canNotUnAuditBizBillVoucherInfor))
            {
                return;
            }

            // Entities that share a DataEntityIndex belong to one bill, so grouping yields a
            // single error per bill even when several of its entities are flagged.
            var groupDatas = curDataEntities.GroupBy(o => o.DataEntityIndex);
            foreach (var group in groupDatas)
            {
                var current = @group;
                if (@group.Any(w => canNotUnAuditBizBillVoucherInfor.Contains((long)w.DataEntity["Id"])))
                {
                    IxbeNo.Core.MFG.EntityHelper.SysBclExtend.AddError(vContext, @group.First().DataEntity, current.Key,
                        string.Format(ResManager.LoadKDString("{0}{1}已生成总账凭证或已生成的业务凭证被修改过，{2}{3}不成功！", "015064000002263",
                            SubSystemType.PLN), BillName, @group.First().BillNo, BillName, OperationName)); 
                }
            }
        }
    }
}
