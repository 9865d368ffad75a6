/*
 * Folds per-check validation outcomes into the per-stock-organization results of the closing
 * service, and reads the enabled closing-check plug-in settings. MergeValidatorResultMsg takes
 * results grouped by an integer key and matches each one to an organization entry already in the
 * result list. It marks that entry failed and appends copies of its errors, stamped with the key
 * as the error type. GetInvAccountParaData returns the FID and FVerifiPlugIn values of enabled
 * plug-in rows in sequence order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 结账处理相关功能
    /// </summary>
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// 合并验证结果
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="invAccountValidatorResults"></param>
        /// <param name="stkCountBillAuditCheck"></param>
        private void MergeValidatorResultMsg(List<StockOrgOperateResult> ret, Dictionary<int, List<InvAccountValidatorResult>> invAccountValidatorResults, bool stkCountBillAuditCheck)
        {
            // The dictionary key becomes ErrType on every copied error, so all errors from one
            // check share a type; for example, key 3 holding two errors yields two entries with
            // ErrType 3.
            foreach (KeyValuePair<int, List<InvAccountValidatorResult>> item in invAccountValidatorResults)
            {
                foreach (InvAccountValidatorResult data in item.Value)
                {
                    // Only the first result with a matching StockOrgID is updated, and validator
                    // results for organizations absent from ret are dropped without notice.
                    StockOrgOperateResult orgResult = ret.FirstOrDefault(p => p.StockOrgID == data.StockOrgID);
                    if (orgResult != null)
                    {
                        // Ignorable errors count as failures only when the count-bill audit check
                        // is on; otherwise IgnoErrInfo is skipped entirely.
                        if (stkCountBillAuditCheck && data.IgnoErrInfo != null && data.IgnoErrInfo.Count() > 0)
                        {
                            orgResult.OperateSuccess = false;
                            // The list is created lazily, so errors merged earlier for the same
                            // organization are kept and appended to.
                            if (orgResult.StkCountBillAuditErrInfo == null)
                            {
                                orgResult.StkCountBillAuditErrInfo = new List<OperateErrorInfo>();
                            }
                            foreach (OperateErrorInfo errInfo in data.IgnoErrInfo)
                            {
                                orgResult.StkCountBillAuditErrInfo.Add(new OperateErrorInfo
                                {
                                    ErrType = item.Key,
                                    ErrMsg = errInfo.ErrMsg,
                                    ErrObjKeyField = errInfo.ErrObjKeyField,
                                    ErrObjKeyID = errInfo.ErrObjKeyID,
                                    ErrObjType = errInfo.ErrObjType
                                });
                            }
                        }
                    }
                    // Hard errors fail the organization whatever the value of
                    // stkCountBillAuditCheck.
                    if (orgResult != null && data.ErrInfo != null && data.ErrInfo.Count() > 0)
                    {
                        orgResult.OperateSuccess = false;
                        if (orgResult.ErrInfo == null)
                        {
                            orgResult.ErrInfo = new List<OperateErrorInfo>();
                        }
                        foreach (OperateErrorInfo errInfo in data.ErrInfo)
                        {
                            // A new object is added instead of the validator's own entry, so
                            // ErrType can be set to the key without altering the source error.
                            orgResult.ErrInfo.Add(new OperateErrorInfo
                            {
                                ErrType = item.Key,
                                ErrMsg = errInfo.ErrMsg,
                                ErrObjKeyField = errInfo.ErrObjKeyField,
                                ErrObjKeyID = errInfo.ErrObjKeyID,
                                ErrObjType = errInfo.ErrObjType
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取启用的结账检查插件参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetInvAccountParaData(Context ctx)
        {
            DynamicObjectCollection paraData = null;
            IQueryService queryService = Kingdee.BOS.App.ServiceHelper.GetService<IQueryService>();
            List<SelectorItemInfo> selectItems = new List<SelectorItemInfo>();
            selectItems.Add(new SelectorItemInfo("FID"));
            selectItems.Add(new SelectorItemInfo("FVerifiPlugIn"));
            // The filter keeps only enabled rows, and ascending FSeq returns plug-ins in their
            // configured sequence.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter
            {
                FormId = "STK_AccountParaPlugIns",
                SelectItems = selectItems,
                FilterClauseWihtKey = " FIsEnable = '1' ",
                OrderByClauseWihtKey = " FSeq ASC "
            };
            // No SQL parameters are passed because the filter and ordering are fixed literals.
            paraData = queryService.GetDynamicObjectCollection(ctx, queryParam, (List<Kingdee.BOS.SqlParam>)null);
            return paraData;
        }
    }
}
