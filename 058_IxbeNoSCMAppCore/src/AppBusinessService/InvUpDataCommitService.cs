/*
 * Commits buffered stock updates for the transaction id held in the option variable "OperationId",
 * then removes that transaction's negative-stock check rows. DoActionBatch turns the id into SQL
 * statements through UpdateStockByTmpSqlBuilder and runs them as a batch. On a SQL Server error
 * 2601 or an ORA-00001 message, it throws a KDException that carries the inventory unique-key
 * message. After the transaction, DoActionAfterTransaction deletes rows from T_STK_INVMINUSCHECK
 * for the same id and resets the variable to empty. The id therefore has to be set before
 * DoActionBatch and stays in place until the after-transaction step.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock;
using System;
using System.Linq;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 库存数据更新提交插件
    /// </summary>
    public class InvUpDataCommitService : AbstractAppBusinessService
    {
        public override int ActionPoint
        {
            get
            {
                return 1;
            }
        }

        public override bool SupportActionPoint
        {
            get
            {
                return false;
            }
        }

        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        #region doActionBatch
        /// <summary>
        /// 操作执行环节前调用
        /// </summary>
        /// <param name="e"></param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            string formId = e.BusinessInfo.GetForm().Id;
            // The form id and the operation pick whether debug logging is on, and the same form id
            // is written into the log lines.
            bool isDebug = CommonService.GetUpStockDebugLogConfig(base.Context, "UpdateStockDbgLog", e.FormOperation.Operation, formId);
            string tranId = "";
            base.Option.TryGetVariableValue<string>("OperationId", out tranId);
            // An empty or missing id means there is no buffered data to commit, so the method
            // returns without touching the database.
            if (string.IsNullOrWhiteSpace(tranId))
            {
                if (isDebug)
                    Logger.Info("STK", string.Format("CommitInvUpdateData no upstockData： tranId == null  FormId = {0} ", formId));
                return;
            }
            this.CommitUpstockDatas(e, tranId);
            if (isDebug)
                Logger.Info("STK", string.Format("CommitInvUpdateData  {0}  upstockData： tranId == {1}  FormId = {2} ", e.FormOperation.Operation, tranId, formId));
        }
        #endregion

        #region DoActionAfterTransaction
        public override void DoActionAfterTransaction(AppServiceNoTransArgs e)
        {
            // With no success data at all, the method returns before the variable is reset, so
            // "OperationId" keeps its value.
            if (base.OperationResult.SuccessDataEnity == null)
            {
                return;
            }
            DynamicObject[] array = Kingdee.BOS.Orm.DataManagerUtils.ToArray<DynamicObject>(base.OperationResult.SuccessDataEnity);
            if (array == null || array.Length < 1)
            {
                base.Option.SetVariableValue("OperationId", "");
                return;
            }
            // When an interaction context is pending, the variable is cleared but the check rows
            // are not deleted.
            if (base.OperationResult != null && base.OperationResult.InteractionContext != null)
            {
                base.Option.SetVariableValue("OperationId", "");
                return;
            }
            string tranId = "";
            base.Option.TryGetVariableValue<string>("OperationId", out tranId);
            if (!string.IsNullOrWhiteSpace(tranId))
            {
                this.DeleteTranInvMInusData(e, tranId);
                base.Option.SetVariableValue("OperationId", "");
            }
        }
        #endregion

        #region 主体方法

        /// <summary>
        /// 提交库存更新
        /// </summary>
        private void CommitUpstockDatas(AppBusinessServiceArgs e, string tranId)
        {
            //获取需要处理的库存数据更新语句
            var sqlBuilders = UpdateStockByTmpSqlBuilder.GetTempToInvSql(e.Context, tranId);
            //执行SQL批量操作
            if (sqlBuilders.Count > 0)
            {
                try
                {
                    // Every statement from the builder goes to the database in a single batch
                    // call.
                    DBUtils.ExecuteBatch(e.Context, sqlBuilders);
                }

                catch (Kingdee.BOS.KDExceptionDatabase dbexp)
                {
                    // The readable message is fetched before the error is inspected, and it is
                    // only used if the error is a key violation.
                    string msgInfo = UpdateStockService.GetInvUniqueErrInfo(e.Context);

                    if (dbexp.InnerException is System.Data.Common.DbException)
                    {
                        //主键约束报错

                        if (e.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                        {
                            // On SQL Server, error number 2601 on the inner SqlException is
                            // reported as a key violation, with the original error kept as the
                            // inner exception.
                            System.Data.SqlClient.SqlException sqlexp = dbexp.InnerException as System.Data.SqlClient.SqlException;
                            if (sqlexp != null && sqlexp.Number == 2601)
                            {
                                throw new KDException("", msgInfo, dbexp);
                            }
                            else
                            {
                                throw dbexp;
                            }
                        }
                        else
                        {
                            // On other databases, the inner message starting with ORA-00001 is
                            // treated as the same key violation.
                            if (dbexp.InnerException.Message != null && dbexp.InnerException.Message.StartsWith("ORA-00001"))
                            {
                                throw new KDException("", msgInfo, dbexp);
                            }
                            else
                            {
                                throw dbexp;
                            }
                        }
                    }
                    else
                    {
                        throw dbexp;
                    }
                }
                catch (System.Data.Common.DbException dyexp)
                {
                    string msgInfo = UpdateStockService.GetInvUniqueErrInfo(e.Context);
                    //主键约束报错

                    if (e.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                    {
                        // This catch receives a bare DbException, so SQL Server checks its
                        // InnerException for the number, while the other branch reads the
                        // exception's own message.
                        System.Data.SqlClient.SqlException sqlexp = dyexp.InnerException as System.Data.SqlClient.SqlException;
                        if (sqlexp != null && sqlexp.Number == 2601)
                        {
                            throw new KDException("", msgInfo, dyexp);
                        }

                        else
                        {
                            throw dyexp;
                        }
                    }
                    else
                    {
                        if (dyexp.Message != null && dyexp.Message.StartsWith("ORA-00001"))
                        {
                            throw new KDException("", msgInfo, dyexp);
                        }
                        else
                        {
                            throw dyexp;
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw exp;
                }
            }
        }

        private void DeleteTranInvMInusData(AppServiceNoTransArgs e, string tranId)
        {
            string sql = @"DELETE FROM T_STK_INVMINUSCHECK WHERE FTRANID = @TranId";
            // The id is bound as an AnsiString parameter, so only the rows of this transaction are
            // removed.
            SqlParam sqlparam = new SqlParam("@TranId", KDDbType.AnsiString, tranId);
            DBUtils.Execute(this.Context, sql, sqlparam);
        }
        #endregion
    }
}
