// IxbeNo.FIN.ServiceHelper.NetControlServiceHelper: the finance plug-ins' network locks, over the platform's
// NetworkCtrlServiceHelper (073) and its tables T_BAS_NETWORKCTRLOBJECT / T_BAS_NETWORKCTRLRECORDS.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.ServiceHelper
{
    public static partial class NetControlServiceHelper
    {
        public static bool CommitNetCtrl(Context ctx, NetworkCtrlResult result)
        {
            return result == null || !result.StartSuccess || NetworkCtrlServiceHelper.CommitNetCtrl(ctx, result);
        }

        public static bool BatchCommitNetCtrl(Context ctx, List<NetworkCtrlResult> results)
        {
            List<NetworkCtrlResult> started = (results ?? new List<NetworkCtrlResult>()).Where(r => r != null && r.StartSuccess).ToList();
            return started.Count == 0 || NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, started);
        }

        /// <summary>
        /// The form is locked for the user (its function-mutex control); the lock fails while one of the mutex forms is
        /// held by someone. Without a control set on the form the result is a success that holds nothing.
        /// </summary>
        public static NetworkCtrlResult GetMutexFormNetCtlResult(Context ctx, FormMetadata form, List<FormMetadata> mutexForms)
        {
            return MutexForm(ctx, form, mutexForms, new NetWorkRunTimeParam());
        }

        private static NetworkCtrlResult MutexForm(Context ctx, FormMetadata form, List<FormMetadata> mutexForms, NetWorkRunTimeParam runTimeParam)
        {
            foreach (FormMetadata mutex in mutexForms ?? new List<FormMetadata>())
            {
                if (HeldCount(ctx, mutex.BusinessInfo.GetForm().Id, null) > 0)
                {
                    return new NetworkCtrlResult
                    {
                        StartSuccess = false,
                        Message = string.Format(ResManager.LoadKDString("“{0}”正在被其他用户使用，请稍后再试。", "126000000000002", SubSystemType.FIN),
                            mutex.BusinessInfo.GetForm().Name)
                    };
                }
            }
            string formId = form.BusinessInfo.GetForm().Id;
            NetworkCtrlObject ctrl = NetworkCtrlServiceHelper.GetNetCtrl(ctx, formId, NetworkCtrlType.DetailsFunMutex);
            if (ctrl == null)
            {
                return new NetworkCtrlResult { StartSuccess = true };
            }
            if (string.IsNullOrEmpty(runTimeParam.FuncDeatilID))
            {
                runTimeParam.FuncDeatilID = formId;
            }
            return NetworkCtrlServiceHelper.BeginNetCtrl(ctx, ctrl, runTimeParam);
        }

        /// <summary>
        /// The operation of the form is locked for the org (interId); the lock fails while the org holds the operation
        /// or one of the mutex operations. Without a control set on the operation the result is a success that holds nothing.
        /// </summary>
        public static NetworkCtrlResult GetMutexOperationNetCtlResult(Context ctx, FormMetadata form, FormOperation operation, List<FormOperation> mutexOperations, string interId)
        {
            string formId = form.BusinessInfo.GetForm().Id;
            foreach (FormOperation mutex in mutexOperations ?? new List<FormOperation>())
            {
                if (mutex != null && mutex.Id != operation.Id && HeldCount(ctx, formId, interId, mutex.OperationId.ToString()) > 0)
                {
                    return new NetworkCtrlResult
                    {
                        StartSuccess = false,
                        InterID = interId,
                        Message = string.Format(ResManager.LoadKDString("组织正在执行“{0}”，请稍后再试。", "126000000000003", SubSystemType.FIN), mutex.OperationName)
                    };
                }
            }
            NetworkCtrlObject ctrl = NetworkCtrlServiceHelper.GetNetCtrl(ctx, formId, NetworkCtrlType.BusinessObjOperateMutex, operation.OperationId.ToString());
            if (ctrl == null)
            {
                return new NetworkCtrlResult { StartSuccess = true, InterID = interId };
            }
            return NetworkCtrlServiceHelper.BeginNetCtrl(ctx, ctrl, new NetWorkRunTimeParam { InterID = interId, FuncDeatilID = formId });
        }

        private static int HeldCount(Context ctx, string formId, string interId, string operationId = null)
        {
            string sql = @"SELECT COUNT(1) FROM T_BAS_NETWORKCTRLRECORDS R INNER JOIN T_BAS_NETWORKCTRLOBJECT O ON R.FNETCTRLID = O.FID
 WHERE O.FMETAOBJECTID = @FormId" + (interId == null ? string.Empty : " AND R.FINTERID = @InterId")
                + (operationId == null ? string.Empty : " AND O.FOPERATIONID = @OpId");
            return Sql.Scalar<int>(ctx, sql, 0, Sql.Str("@FormId", formId), Sql.Str("@InterId", interId), Sql.Str("@OpId", operationId));
        }

        /// <summary>
        /// The caller's query over the write-off lock objects (first column: the bill number locked) is run; answers the
        /// numbers joined by commas (empty when none is locked).
        /// </summary>
        public static string GetZXRecordBillNOFromNetControl(Context ctx, string sql, List<SqlParam> paras = null)
        {
            List<string> numbers = new List<string>();
            using (System.Data.IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paras ?? new List<SqlParam>()))
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        numbers.Add(Convert.ToString(reader.GetValue(0)));
                    }
                }
            }
            return string.Join(",", numbers.Distinct());
        }
    }
}
