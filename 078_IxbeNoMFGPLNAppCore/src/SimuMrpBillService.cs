/*
 * Serves simulated MRP bills. GetSimuMrpSchemaId lists MRP option ids flagged for plan simulation.
 * GenerateDemandByAcceptSim turns qualifying simulation entries into demand documents through two
 * generate actions inside a new transaction, and it resets the in-memory entries if anything
 * fails. The two CleanSimuBackupData overloads delete simulated plan orders, requirement orders
 * and reserve links tied to one or several compute ids. UpdateSimuStatus marks bills whose
 * simulation window has lapsed with status 'D', then starts a background task that clears their
 * snapshot and backup data through the list overload.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace IxbeNo.MFG.PLN.App.Core
{
    public class SimuMrpBillService : ISimuMrpBillService
    {
        public List<long> GetSimuMrpSchemaId(Context ctx)
        {
            List<long> list = new List<long>();

            var sql = new StringBuilder();
            // Only option rows with FDOCUMENTSTATUS 'C', FFORBIDSTATUS 'A' and FISPLANSIMULATE '1'
            // are returned; the ids are de-duplicated below before returning.
            sql.AppendLine("SELECT FID FROM T_PLN_MRPOPTION WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' AND  FISPLANSIMULATE ='1'; ");
            using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql.ToString()))
            {
                while (res.Read())
                {
                    long fid = Convert.ToInt64(res[0]);
                    list.Add(fid);
                }
            }

            list = list.Distinct().ToList();
            return list;
        }

        public IOperationResult GenerateDemandByAcceptSim(Context ctx, List<DynamicObject> lstSimBill, OperateOption option)
        {
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            result.SuccessDataEnity = new List<DynamicObject>();
            List<DynamicObject> lstResult = new List<DynamicObject>();

            // The result starts as a success with an empty SuccessDataEnity list, so an empty bill
            // list returns that success with nothing generated.
            if(ListUtils.IsEmpty(lstSimBill))
            {
                return result;
            }

            Dictionary<DynamicObject, List<DynamicObject>> dicSimBillData = new Dictionary<DynamicObject, List<DynamicObject>>();

            DynamicObjectCollection simuEntry;
            List<DynamicObject> lstEntry;
            string demandType;
            long newDemandInterId;
            foreach (DynamicObject bill in lstSimBill)
            {
                simuEntry = bill["SimuMrpBillEntry"] as DynamicObjectCollection;
                lstEntry = new List<DynamicObject>();
                foreach (DynamicObject entry in simuEntry)
                {
                    demandType = entry.GetDynamicValue<string>("DemandType");
                    newDemandInterId = entry.GetDynamicValue<long>("NewDemandInterId");

                    // Only entries with DemandType "A" and no NewDemandInterId yet are kept. For
                    // example, a bill with entries (A, 0), (A, 512) and (B, 0) contributes just
                    // its first entry.
                    if (demandType.Equals("A") && newDemandInterId == 0)
                    {
                        lstEntry.Add(entry);
                    }
                }
                // Bills with no qualifying entry are left out of the dictionary, so they are
                // neither passed to the actions nor saved.
                if (!ListUtils.IsEmpty(lstEntry))
                {
                    dicSimBillData[bill] = lstEntry;
                }

            }


            if (!ListUtils.IsEmpty(dicSimBillData))
            {
                // Both actions, SO first and then FO, run against every bill in the dictionary,
                // each receiving that bill's filtered entry list.
                List<SimuMrp.GenerateAction.AbstractGenerateAction> generateActions = new List<SimuMrp.GenerateAction.AbstractGenerateAction>();
                generateActions.Add(new SimuMrp.GenerateAction.SOGenerateAction(ctx));
                generateActions.Add(new SimuMrp.GenerateAction.FOGenerateAction(ctx));

                //所有命令生成单据完成，保存还原的需求单据和模拟运算单
                using (var tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
                {
                    // The scope requires a new transaction, and Complete is reached only on the
                    // error-free path. The work done inside the scope is therefore completed only
                    // when no error occurred.
                    try
                    {
                        foreach (var item in dicSimBillData)
                        {
                            foreach(var generateAction in generateActions)
                            {
                                var opResult = generateAction.Excute(item.Key, item.Value);
                                result.MergeResult(opResult);
                                // The check is on the merged result, so an error from any earlier
                                // action also stops processing. The inner break exits the action
                                // loop, and the check below exits the bill loop.
                                if(!ListUtils.IsEmpty(result.ValidationErrors))
                                {
                                    result.IsSuccess = false;
                                    break;
                                }
                                if (!ListUtils.IsEmpty(opResult.SuccessDataEnity))
                                {
                                    lstResult.AddRange(opResult.SuccessDataEnity);
                                }
                            }
                            if (!result.IsSuccess)
                            {
                                break;
                            }
                        }
                        // On success the collected entities replace the empty success list and all
                        // bills in the dictionary are saved. On failure SuccessDataEnity stays
                        // empty even if some actions succeeded.
                        if (ListUtils.IsEmpty(result.ValidationErrors))
                        {
                            result.SuccessDataEnity = lstResult;
                            AppServiceContext.SaveService.Save(ctx, dicSimBillData.Keys.ToArray());
                            tran.Complete();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are turned into a validation error carrying the exception
                        // message, so callers learn of the failure through the result rather than
                        // a throw.
                        result.IsSuccess = false;
                        result.ValidationErrors.Add(new Kingdee.BOS.Core.Validation.ValidationErrorInfo("FID", "FID", 0, 0, "FID", ex.Message, ResManager.LoadKDString("模拟计算", "0151515153517000020901", SubSystemType.MFG), Kingdee.BOS.Core.Validation.ErrorLevel.Error));
                    }
                }

                // On any error, every bill and kept entry is reset in memory: the status goes back
                // to "A" and the demand bill number, sequence and ids are cleared. These are the
                // caller's own objects, and they are not saved here.
                if (!ListUtils.IsEmpty(result.ValidationErrors))
                {
                    foreach (var simuBillData in dicSimBillData)
                    {
                        simuBillData.Key["SimuStatus"] = "A";
                        foreach(var entry in simuBillData.Value)
                        {
                            entry["DemandBillNo"] = "";
                            entry["DemandEntrySeq"] = 0;
                            entry["NewDemandInterId"] = 0;
                            entry["NewDemandEntryId"] = 0;
                        }
                    }
                }

            }
            return result;
        }

        public void CleanSimuBackupData(Context ctx, string computerId)
        {
            //不应用MFGDataManage，因为要越过缓存机制来删除数据
            if (string.IsNullOrWhiteSpace(computerId))
            {
                return;
            }
            //删除模拟表
            var paramCompId = new SqlParam("@computerId", KDDbType.String, computerId);
            var pars = new List<SqlParam>();
            pars.Add(paramCompId);
            string sql = $@"select fid from t_sim_planorder where FCOMPUTEID=@computerId";
            List<object> lstFid = new List<object>();
            using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql,pars))
            {
                while (res.Read())
                {
                    lstFid.Add(res[0]);
                }
            }
            // Ids are collected first, and the metadata is loaded and DeleteDataNoCache called
            // only when at least one id was found.
            if (!ListUtils.IsEmpty(lstFid))
            {
                FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_PLANORDER") as FormMetadata;
                
                MFGDataManagerUtil.DeleteDataNoCache(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
            }

            lstFid = new List<object>();
            // Each table is handled the same way in turn: simulated plan orders, then requirement
            // orders, then reserve links.
            sql = $@"select fid from t_sim_requirementorder where FCOMPUTEID=@computerId";
            using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, pars))
            {
                while (res.Read())
                {
                    lstFid.Add(res[0]);
                }
            }
            if (!ListUtils.IsEmpty(lstFid))
            {
                FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_REQUIREMENTORDER") as FormMetadata;
                
                MFGDataManagerUtil.DeleteDataNoCache(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
            }

            lstFid = new List<object>();
            // Reserve links carry the run id in FGENERATEID, not FCOMPUTEID.
            sql = $@"select fid from t_sim_reservelink where FGENERATEID=@computerId";
            using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, pars))
            {
                while (res.Read())
                {
                    lstFid.Add(res[0]);
                }
            }
            if (!ListUtils.IsEmpty(lstFid))
            {
                FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_RESERVELINK") as FormMetadata;
                
                MFGDataManagerUtil.DeleteDataNoCache(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
            }

        }

        public void CleanSimuBackupData(Context ctx, List<string> lstComputerId)
        {
            //不应用MFGDataManage，因为要越过缓存机制来删除数据
            if (ListUtils.IsEmpty(lstComputerId))
            {
                return;
            }
            // A single id is delegated to the parameterized single-id overload, which does not
            // build a temporary table.
            if (lstComputerId.Count == 1)
            {
                CleanSimuBackupData(ctx, lstComputerId.FirstOrDefault());
                return;
            }

            using (SessionScope ss = new SessionScope())
            {
                // The distinct ids are written to a temporary table, and each of the three queries
                // below joins against its FID column, one query per simulated form.
                var tableName = AppServiceContext.DbUtils.CreateScopeTempTableForIndex(ctx, lstComputerId.Distinct().ToArray(), "TM_MFG_FSTRID");
                //删除模拟表
                string sql = $@"select a.fid from t_sim_planorder a inner join {tableName} b on a.FCOMPUTEID=b.FID ";
                List<object> lstFid = new List<object>();
                // These queries take no parameters because the ids come through the joined
                // temporary table.
                using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
                {
                    while (res.Read())
                    {
                        lstFid.Add(res[0]);
                    }
                }
                if (!ListUtils.IsEmpty(lstFid))
                {
                    FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_PLANORDER") as FormMetadata;
                    AppServiceContext.DeleteService.Delete(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
                }
                lstFid = new List<object>();
                sql = $@"select a.fid from t_sim_requirementorder a inner join {tableName} b on a.FCOMPUTEID=b.FID";
                using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
                {
                    while (res.Read())
                    {
                        lstFid.Add(res[0]);
                    }
                }
                if (!ListUtils.IsEmpty(lstFid))
                {
                    FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_REQUIREMENTORDER") as FormMetadata;
                    AppServiceContext.DeleteService.Delete(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
                }

                lstFid = new List<object>();
                sql = $@"select a.fid from t_sim_reservelink a inner join {tableName} b on a.FGENERATEID=b.FID";
                using (var res = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
                {
                    while (res.Read())
                    {
                        lstFid.Add(res[0]);
                    }
                }
                if (!ListUtils.IsEmpty(lstFid))
                {
                    FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "SIM_RESERVELINK") as FormMetadata;
                    AppServiceContext.DeleteService.Delete(ctx, lstFid.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
                }

                // The temporary table is dropped once all three deletions are done. The MRP
                // snapshot data for the distinct ids is then cleared with the flag set to true.
                DBUtils.DropSessionTemplateTable(ctx, tableName);

                //清理模拟数据
                AppServiceContext.GetService<IMrpComputeService>().CleareBigDataMrpSnapshot(ctx, lstComputerId.Distinct().ToList(), true);
            }
        }

        public void UpdateSimuStatus(Context ctx)
        {
            var sysDate = AppServiceContext.GetSysDate(ctx);

            // Every bill not yet in status 'D' is read and tested for expiry against the system
            // date.
            var strSql = @" SELECT FID, FSIMUDATE, FDAYSPAN, FCOMPUTEID FROM T_PLN_SIMUMRPBILL WHERE FSIMUSTATUS != 'D' ";

            List<long> lstFID = new List<long>();
            List<string> computeIds = new List<string>();
            using (var dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql))
            {
                while (dataReader.Read())
                {
                    DateTime deadline = Convert.ToDateTime(dataReader["FSIMUDATE"]);
                    int daypan = Convert.ToInt32(dataReader["FDAYSPAN"]) + 1;
                    // A bill expires once the system date minus (FDAYSPAN + 1) days is later than
                    // FSIMUDATE. For example, with FSIMUDATE at day 10 midnight and FDAYSPAN 2, at
                    // day 14 09:00 the shifted date is day 11 09:00, which is later, so the bill
                    // expires. At day 13 00:00 the shifted date is day 10 00:00, which is not
                    // later, so the bill stays.
                    if (sysDate.AddDays(-daypan) > deadline)
                    {
                        lstFID.Add(Convert.ToInt64(dataReader["FID"]));
                        computeIds.Add(Convert.ToString(dataReader["FCOMPUTEID"]));
                    }

                    
                }
            }

            if (!ListUtils.IsEmpty(lstFID))
            {
                long[] Ids = lstFID.Distinct().ToArray();
                // The distinct bill ids are passed as one integer-table parameter, and
                // GetSqlWithCardinality builds the table expression the MERGE reads them from;
                // matched bills get FSIMUSTATUS 'D'.
                string strWhere = StringUtils.GetSqlWithCardinality(Ids.Length, "@FIDS", 1);
                string strSql2 = $@"MERGE INTO T_PLN_SIMUMRPBILL U1 USING ( 
                                             SELECT TT.FID FROM {strWhere} TT) U2 ON U2.FID = U1.FID 
                                             WHEN MATCHED THEN UPDATE SET U1.FSIMUSTATUS='D' ";
                SqlParam sp = new SqlParam("@FIDS", KDDbType.udt_inttable, Ids);
                AppServiceContext.DbUtils.Execute(ctx, strSql2, new List<SqlParam>() { sp });
                // The status is written before cleanup starts and outside it, so a failed cleanup
                // leaves the bill at 'D' and is only logged.
                if (!ListUtils.IsEmpty(computeIds))
                {
                    //异步完成，删除数据的耗时不可预计
                    System.Action cleanAction = () =>
                      {
                          try
                          {
                              AppServiceContext.GetService<IMrpComputeService>().CleareBigDataMrpSnapshot(ctx, computeIds.Distinct().ToList(), true);
                              CleanSimuBackupData(ctx, computeIds.Distinct().ToList());
                          }
                          catch(Exception ex)
                          {
                              //不影响功能
                              LoggerWithContext.Error(ctx, $@"IxbeNo.MFG.PLN.App.Core.SimuMrpBillService.UpdateSimuStatus", ex.Message, ex);
                          }
                          
                      };
                    try
                    {
                        // The task is started and not awaited, so UpdateSimuStatus returns before
                        // the snapshot and backup data are deleted. Failures inside the action are
                        // caught and logged by its own handler.
                        var task = new Task(cleanAction);
                        task.Start();
                    }
                    catch(AggregateException ex2)
                    {
                        LoggerWithContext.Error(ctx, $@"IxbeNo.MFG.PLN.App.Core.SimuMrpBillService.UpdateSimuStatus", ex2.Message, ex2);
                    }
                    

                }
            }

        }
    }
}
