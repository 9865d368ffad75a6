/*
 * A service that collects supply and demand summary data for one compute id. Execute skips the
 * work when no id is given or data already exists. Otherwise it takes a network control keyed by
 * the id, runs CalcEngine and sets the collected flag in T_PLN_MRPLOG, and it ends the control in
 * a finally block. CheckMtrlDSDataByComputeId tests for existing data through the summary table or
 * that flag. DeleteMtrlDSDataByComputeId clears the three data tables and resets the flag to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    ///  物料供需汇总/明细表
    /// </summary>
    public class MtrlDSDataSumCalcService : IMtrlDSDataSumCalcService
    {
        #region 开始计算
        /// <summary>
        /// 开始计算
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="option">传入参数</param>
        public IOperationResult Execute(Context ctx, OperateOption option)
        {
            // The early exits return this fresh result unchanged.
            IOperationResult result = new OperationResult();

            // This value serves as the compute id for the queries, the network control Id, InterID
            // and CalcEngine.
            string dsSummaryData = option.GetVariableValue<string>("ComputeId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dsSummaryData))
            {
                return result;
            }


            string taskId = option.GetVariableValue<string>("TaskId");
            //获取进度对象
            TaskProgressItem p = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            // A missing progress item is replaced by a local one, so the p.Result writes below
            // need no null check.
            if (ObjectUtils.IsNullOrEmpty(p))
            {
                p = new TaskProgressItem();
            }

            // No row comes back when there is no demand data. A row with a null FCOMPUTEID comes
            // back when demand data exists but no summary rows. The scalar is therefore non-blank
            // only when both exist; otherwise the string.Empty default is returned.
            string sql = @" 
SELECT TOP 1 T2.FCOMPUTEID 
FROM T_MRP_DEMANDDATA T1 
LEFT JOIN T_PLN_MTRLDSSUMMARYDATA T2 ON T2.FCOMPUTEID=T1.FCOMPUTEID 
WHERE T1.FCOMPUTEID=@ComputerId ";
            var computerParam = new SqlParam("@ComputerId", KDDbType.String, dsSummaryData);
            string computeId = DBUtils.ExecuteScalar<string>(ctx, sql, string.Empty, computerParam);
            // The data was already collected, so the method returns before taking any network
            // control.
            if (!string.IsNullOrWhiteSpace(computeId))
            {
                p.Result = result;
                return result;
            }

            //构建功能互斥事件
            NetworkCtrlObject networkCtrlObject = new NetworkCtrlObject()
            {
                Id = dsSummaryData,
                StartInternal = "1",
                NetCtrlNumber = "CollectData",
                //标题
                NetCtrlName = new LocaleValue(ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG) + ResManager.LoadKDString("收集数据", "015094000027540", SubSystemType.MFG), ctx.UserLocale.LCID),
                Description = new LocaleValue(ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG) + ResManager.LoadKDString("收集数据", "015094000027540", SubSystemType.MFG), ctx.UserLocale.LCID),
                //对象标识
                MetaObjectName = new LocaleValue(ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG), ctx.UserLocale.LCID),
                MetaObjectId = "PLN_MtrlDSSummaryData",
                OperationId = "CollectData",
                Type = NetworkCtrlType.Command,
                IsDefaultInternal = "1"  
            };


            // The runtime parameter ties the control record to the compute id through InterID,
            // matching the control object's Id.
            List<NetWorkRunTimeParam> listRunTimeParam = new List<NetWorkRunTimeParam>();
            NetWorkRunTimeParam rparam = new NetWorkRunTimeParam();
            rparam.BillName = new LocaleValue(ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG), ctx.UserLocale.LCID);
            rparam.InterID = dsSummaryData;
            rparam.OperationDesc = ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG) + ResManager.LoadKDString("收集数据", "015094000027540", SubSystemType.MFG);
            rparam.OperationName = new LocaleValue(ResManager.LoadKDString("物料供需汇总/明细表", "015094000027541", SubSystemType.MFG) + ResManager.LoadKDString("收集数据", "015094000027540", SubSystemType.MFG), ctx.UserLocale.LCID);
            listRunTimeParam.Add(rparam);
            // Only the first returned result decides whether the control was obtained.
            List<NetworkCtrlResult> list = AppServiceContext.NetworkCtrlService.BatchBeginNetCtrl(ctx, networkCtrlObject, listRunTimeParam, false);
            // An empty list is not treated as failure: the calculation then runs, and the finally
            // block commits nothing.
            if (!list.IsEmpty() && !list.First().StartSuccess)
            {
                result = new OperationResult();
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_MtrlSupplyDemandRpt_PrepareData";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = list.First().Message;
                p.Result = result;
                return result;
            }

            //执行真正的计算代码.
            try
            {
                // IsSimMrp only changes which CalcEngine constructor is used, passing the whole
                // option when it is true.
                bool isSimMrp = false;
                if (option.TryGetVariableValue<bool>("IsSimMrp", out isSimMrp) && isSimMrp)
                {
                    MtrlDSDataSumCalc.CalcEngine calcEngine = new MtrlDSDataSumCalc.CalcEngine(ctx, dsSummaryData, taskId, option);
                    calcEngine.Run();
                }
                else
                {
                    MtrlDSDataSumCalc.CalcEngine calcEngine = new MtrlDSDataSumCalc.CalcEngine(ctx, dsSummaryData, taskId);
                    calcEngine.Run();
                }
                // The collected flag is set to 1 only after Run returns without throwing.
                UpdateIsCollectedDSByComputeId(ctx, dsSummaryData);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a failed result rather than rethrown. The
                // flag stays unset in that case.
                result = new OperationResult();
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_MtrlSupplyDemandRpt_PrepareData";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = ex.Message;
                LoggerWithContext.Error(ctx, "MFG_MtrlSupplyDemandRpt_PrepareData", ex.Message, ex);
            }
            finally
            {
                // The network control started above is committed on both the success and failure
                // paths.
                if (!list.IsEmpty())
                {
                    AppServiceContext.NetworkCtrlService.BatchCommitNetCtrl(ctx, list);
                }
            }

            p.Result = result;
            return result;
        }
        #endregion

        #region 检验供需汇总数据
        /// <summary>
        /// 检验供需汇总数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计算Id</param>
        public bool CheckMtrlDSDataByComputeId(Context ctx, string computeId)
        {
            // This is the same query as in Execute: the result is non-blank only if demand data
            // and summary rows both exist for the id.
            string sql = @" 
SELECT TOP 1 T2.FCOMPUTEID 
FROM T_MRP_DEMANDDATA T1 
LEFT JOIN T_PLN_MTRLDSSUMMARYDATA T2 ON T2.FCOMPUTEID=T1.FCOMPUTEID 
WHERE T1.FCOMPUTEID=@ComputerId ";
            var computerParam = new SqlParam("@ComputerId", KDDbType.String, computeId);
            string retComputeId = DBUtils.ExecuteScalar<string>(ctx, sql, string.Empty, computerParam);
            if (!string.IsNullOrWhiteSpace(retComputeId))
            {
                return true;
            }
            else
            {
                // Falls back to the log flag. For example, an id whose demand data is gone but
                // whose T_PLN_MRPLOG row has FISCOLLECTEDDSDATA '1' still returns true.
                sql = " SELECT TOP 1 T1.FCOMPUTEID FROM T_PLN_MRPLOG T1 WHERE T1.FISCOLLECTEDDSDATA='1' AND T1.FCOMPUTEID=@ComputerId ";
                retComputeId = DBUtils.ExecuteScalar<string>(ctx, sql, string.Empty, computerParam);
                if (!string.IsNullOrWhiteSpace(retComputeId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 删除供需汇总数据
        /// <summary>
        /// 删除供需汇总数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计算Id</param>
        public void DeleteMtrlDSDataByComputeId(Context ctx, string computeId)
        {
            // The three deletes run as one batch, and only afterwards is the collected flag reset
            // to 0.
            List<SqlObject> sqlObjects = new List<SqlObject>();
            sqlObjects.Add(new SqlObject($"DELETE FROM T_PLN_MTRLDSSUMMARYDATA WHERE FCOMPUTEID=@ComputeId", new SqlParam("@ComputeId", KDDbType.AnsiString, computeId)));
            sqlObjects.Add(new SqlObject($"DELETE FROM T_PLN_MTRLDSDETAILDATA WHERE FCOMPUTEID=@ComputeId", new SqlParam("@ComputeId", KDDbType.AnsiString, computeId)));
            sqlObjects.Add(new SqlObject($"DELETE FROM T_PLN_MTRLDSAUXPROPDATA WHERE FCOMPUTEID=@ComputeId", new SqlParam("@ComputeId", KDDbType.AnsiString, computeId)));
            DBUtils.ExecuteBatch(ctx, sqlObjects);
            UpdateIsCollectedDSByComputeId(ctx, computeId, 0);
        }
        #endregion

        #region 更新汇总数据标识
        /// <summary>
        /// isCollected is interpolated into the SQL as a quoted value. Execute uses the default 1,
        /// while DeleteMtrlDSDataByComputeId passes 0.
        /// </summary>
        private void UpdateIsCollectedDSByComputeId(Context ctx, string computeId, int isCollected = 1)
        {
            //更新是否有供需汇总数据标识
            List<SqlObject> sqlObjects = new List<SqlObject>();
            string sql = $"UPDATE T_PLN_MRPLOG SET FISCOLLECTEDDSDATA='{isCollected}' WHERE FCOMPUTEID=@ComputeId";
            sqlObjects.Add(new SqlObject(sql, new SqlParam("@ComputeId", KDDbType.AnsiString, computeId)));
            DBUtils.ExecuteBatch(ctx, sqlObjects);
        }
        #endregion
    }
}
