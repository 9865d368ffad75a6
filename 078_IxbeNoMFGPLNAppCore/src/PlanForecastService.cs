/*
 * Provides the server-side operations behind sales forecast entries. It reads planning strategy
 * per material and closes overdue open entries after releasing their reservation links. It splits
 * ("averages") forecast rows across periods of the organization's work calendar, resolves
 * customer-material mappings, and resets entry close status from write-off quantities. For
 * averaging, callers run AveraValidation first and then ForecastAvera. ForecastAvera counts chunks
 * with GetAveraN, walks chunk dates with GetEndDate, the week/month helpers and ToWorkDate, clones
 * each source row per chunk, and finally fills Qty for every chunk through ConvertUnitQty. The
 * class holds no fields; every call works only through the Context passed in.
 */
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Resource;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 销售预测单-imp
    /// </summary>
    public class PlanForecastService : IPlanForecastService
    {
        /// <summary>
        /// 获取物料的计划策略
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialid">物料id</param>
        /// <returns></returns>
        public DynamicObject GetMaterialPlanStratgy(Context ctx, long materialid)
        {
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@materialId", KDDbType.Int64, materialid));
            // The right join keeps the material's plan row even when it has no manufacture policy,
            // so FPLANMODE can come back null while FRESERVETYPE is still set. FirstOrDefault
            // yields null when the material has no plan row at all.
            sbSql.Append(" select t1.FPLANMODE,t2.FRESERVETYPE from T_PLN_MANUFACTUREPOLICY t1 ");
            sbSql.Append(" right join t_BD_MaterialPlan t2 ");
            sbSql.Append(" on t2.FMFGPOLICYID = t1.fid ");
            sbSql.Append(" where t2.fmaterialid = @materialId ");
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray()).FirstOrDefault();
        }
        /// <summary>
        /// 批量获取物料的计划策略
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialIds">物料集合</param>
        /// <returns></returns>
        public Dictionary<long, DynamicObject> GetMaterialPlanStratgy(Context ctx, List<long> materialIds)
        {
            Dictionary<long, DynamicObject> rt = new Dictionary<long, DynamicObject>();
            StringBuilder sbSql = new StringBuilder();
            // Unlike the single-material overload, both joins are inner, so a material without a
            // plan row or without a linked policy is simply absent from the returned dictionary.
            sbSql.Append(" select t2.FMATERIALID,t1.FPLANMODE,t2.FRESERVETYPE from T_PLN_MANUFACTUREPOLICY t1 ");
            sbSql.Append(" inner join t_BD_MaterialPlan t2  on t2.FMFGPOLICYID = t1.fid ");
            sbSql.Append(" inner join table(fn_StrSplit(@FID,',',1)) TMPB ON t2.fmaterialid=TMPB.FID");
            List<SqlParam> parameters = new List<SqlParam>();
            // The ids go in as one integer table-valued parameter that fn_StrSplit expands, so the
            // statement text stays the same whatever the list length; duplicates are dropped
            // before binding.
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
            DynamicObjectCollection dos = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());
            foreach (DynamicObject item in dos)
            {
                long materialid = Convert.ToInt64(item["FMATERIALID"]);
                // If the joins yield several rows for one material, only the first row read is
                // kept.
                if (!rt.Keys.Contains(materialid))
                {
                    rt.Add(materialid, item);
                }
            }
            return rt;
        }

        /// <summary>
        /// 销售预测 关闭 引出的 逾期 的 销售订单
        /// </summary>
        /// <param name="ctx"></param>
        public void CloseDelayFo(Context ctx)
        {
            //获取当前服务器时间，格式 ：yyyy-MM-dd
            string stimestamp = AppServiceContext.GetSysDate(ctx).ToString("yyyy-MM-dd");
            // 结束日期 子查询
            StringBuilder sql = new StringBuilder();
            List<ReleaseRowInfo> Operlist = new List<ReleaseRowInfo>();
            
            // Selects entries that are still open ('A') and whose end date lies strictly before
            // today; each such row becomes one release request.
            sql.AppendLine("  Select FID,FENTRYID FROM T_PLN_FORECASTENTRY");
            sql.AppendLine("  WHERE FENDDATE <{ts'" + stimestamp + "'} ");
            sql.AppendLine("  AND FCLOSESTATUS='A' ");
            using (IDataReader odr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql.ToString()))
            {
                while (odr.Read())
                {
                    // Each overdue entry is described by form id, header id and entry id, as the
                    // reservation release service expects.
                    ReleaseRowInfo oper = new ReleaseRowInfo();
                    oper.FormID = "PLN_FORECAST";
                    oper.InterID = odr["FID"].ToString();
                    oper.EntryID = odr["FENTRYID"].ToString();
                    Operlist.Add(oper);
                }
            }
            // With no overdue entries, neither the release service nor the update is called.
            if (!ListUtils.IsEmpty(Operlist))
            {
                ReserveReleaseArgs arg = new ReserveReleaseArgs();
                arg.SelectRows = Operlist;
                // Reservation links are released before the status changes to 'D'; if the release
                // call throws, the entries stay open and are picked up again on the next run.
                AppServiceContext.GetMFGService<IReserveLinkService>().ReleaseReserveLink(ctx, arg, OperateOption.Create());
                var ids=Operlist.Select(p => p.EntryID).Distinct().ToList();

                //修改关闭状态
                sql = new StringBuilder();
                // The update is keyed on FENTRYID, so only the overdue open entries read above
                // are set to D.
                sql.AppendLine("  UPDATE T_PLN_FORECASTENTRY SET FCLOSESTATUS='D' ");
                sql.AppendFormat("  WHERE EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@FID,',',1)) T WHERE T.FID=T_PLN_FORECASTENTRY.FENTRYID) ");
                var parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
                AppServiceContext.DBService.Execute(ctx, sql.ToString(), parameters);
            }
        }

        #region 预测周期均化方法

        /// <summary>
        /// 均化数据校验
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="averaRows">预测周期均化数据集合</param>
        /// <param name="forecastOrgId">默认组织</param>
        /// <param name="currentDate">当前服务器时间</param>
        /// <returns></returns>
        public OperateResultCollection AveraValidation(Context ctx, List<DynamicObject> averaRows, long forecastOrgId, DateTime currentDate)
        {
            // Each failed check adds its own failure result, so one row can produce up to three
            // messages; an empty collection means every row passed.
            OperateResultCollection results = new OperateResultCollection();

            foreach (DynamicObject item in averaRows)
            {
                decimal baseQty = Convert.ToDecimal(item["BaseQty"]);
                DateTime startDate = Convert.ToDateTime(item["StartDate"]).Date;
                DateTime endDate = Convert.ToDateTime(item["EndDate"]).Date;
                string averaType = item["AveraType"].ToString();
                int averaCycle = Convert.ToInt32(item["AveraCycle"]);
                int seq = Convert.ToInt32(item["Seq"]);
                if (baseQty <= 0)
                {
                    results.Add(
                        new OperateResult
                        {
                            PKValue = item["Id"],
                            SuccessStatus = false,
                            Message = string.Format(ResManager.LoadKDString("第{0}行数据，数量必须大于0！", "015094000017207", SubSystemType.PLN), seq),
                            Name = ResManager.LoadKDString("均化校验", "015094000017208", SubSystemType.PLN)
                        });
                }
                // startDate has been cut to its date part while currentDate is compared as passed,
                // so a row starting on currentDate's own date passes only when currentDate carries
                // no time of day.
                if (startDate < currentDate)
                {
                    results.Add(
                        new OperateResult
                        {
                            PKValue = item["Id"],
                            SuccessStatus = false,
                            Message = string.Format(ResManager.LoadKDString("第{0}行数据，预测开始日期不可早于当前日期", "015094000017209", SubSystemType.PLN), seq),
                            Name = ResManager.LoadKDString("均化校验", "015094000017208", SubSystemType.PLN)
                        });
                }

                // ValidationAveraCycle returns true on failure. Example: type "D" with a 5-day
                // calendar span and averaCycle 7 gives 7 > 5, so this row is reported.
                if (ValidationAveraCycle(ctx, startDate, endDate, forecastOrgId, averaType, averaCycle))
                {
                    results.Add(
                        new OperateResult
                        {
                            PKValue = item["Id"],
                            SuccessStatus = false,
                            Message = string.Format(ResManager.LoadKDString("第{0}行数据，【预测结束日期-预测开始日期】不能小于均化周期!", "015094000017210", SubSystemType.PLN), seq),
                            Name = ResManager.LoadKDString("均化校验", "015094000017208", SubSystemType.PLN)
                        });
                }
            }
            return results;
        }

        /// <summary>
        /// 预测周期均
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="foreCastOrgId">默认组织</param>
        /// <param name="averaRows">预测周期均化数据集合</param>
        /// <returns>Key:均化前的预测周期均化数据，Value:均化后的预测周期均化数据集合</returns>
        public Dictionary<DynamicObject, List<DynamicObject>> ForecastAvera(Context ctx, long foreCastOrgId, List<DynamicObject> averaRows)
        {
            // Maps each source row to the chunk rows made from it; allResults collects every chunk
            // so unit conversion runs once for all of them after the loop.
            Dictionary<DynamicObject, List<DynamicObject>> result = new Dictionary<DynamicObject, List<DynamicObject>>();
            List<DynamicObject> allResults = new List<DynamicObject>();
            foreach (DynamicObject item in averaRows)
            {
                List<DynamicObject> averaList = new List<DynamicObject>();
                decimal baseQty = Convert.ToDecimal(item["BaseQty"]);
                // baseQty is decremented as chunks are made, while newQty keeps the original total
                // so each chunk's share is taken from the full quantity, not from what is left.
                decimal newQty=baseQty;
                DateTime startDate = Convert.ToDateTime(item["StartDate"]).Date;
                DateTime endDate = Convert.ToDateTime(item["EndDate"]).Date;
                DynamicObject unit = (DynamicObject)item["BaseUnitID"];
                int precision = Convert.ToInt32(unit["Precision"]);
                string roundType = Convert.ToString(unit["RoundType"]);
                int averaCycle = Convert.ToInt32(item["AveraCycle"]);
                string averaType = item["AveraType"].ToString();
                // averaN is the number of chunks, for example ceil(10 days / 3) = 4 for type "D"
                // with a cycle of 3.
                decimal averaN = GetAveraN(ctx, foreCastOrgId, startDate, endDate, averaType, averaCycle);
                // dayAlign is the calendar day count of the whole row range plus one, the divisor
                // for both the per-day share and each chunk's share.
                long dayAlign = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, startDate, endDate, foreCastOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1;
                // averaCal is one day's rounded share. When the remaining quantity falls to or
                // below it, the rest goes into one final chunk through endDate.
                decimal averaCal = UnitConvert.RoundQty(baseQty / dayAlign, precision, roundType);
                DateTime avStartDate = startDate; //均化开始日期
                DateTime avEndDate = startDate; ;//均化结束日期
                // i runs 1 to averaN inclusive, but the loop can stop early once nothing remains,
                // so a row may yield fewer than averaN chunks.
                for (int i = 1; i <= averaN; i++)
                {
                    decimal newbaseqty = 0;
                    if (i == 1)
                    {
                        avStartDate = startDate;// 均化开始日期;
                    }
                    else
                    {
                        // Each later chunk starts on the day after the previous chunk's end, then
                        // is moved onto the organization's work calendar.
                        avStartDate = avEndDate.AddDays(1);// 均化开始日期;
                    }
                    avStartDate = ToWorkDate(ctx, foreCastOrgId, avStartDate);

                    // The last chunk, or a remainder no larger than one day's share, always ends
                    // at the row's own endDate, placed on the calendar with bGetPreDay set to
                    // true.
                    if (baseQty <= averaCal || i == averaN)
                    {
                        avEndDate = endDate;
                        avEndDate = ToWorkDate(ctx, foreCastOrgId, avEndDate, true);
                    }
                    else
                    {
                        // Inner chunks end one cycle after their start. Only for type "D" is that
                        // end moved onto the work calendar; "W" and "M" already take their end
                        // from calendar period data.
                        avEndDate = GetEndDate(ctx, foreCastOrgId, avStartDate, averaType, averaCycle); //均化结束日期
                        if (StringUtils.EqualsIgnoreCase(averaType, "D"))
                        {
                            avEndDate = ToWorkDate(ctx, foreCastOrgId, avEndDate);
                        }
                    }
                    // dayspan is this chunk's calendar day count (plus one), which sets its share
                    // of the total.
                    long dayspan = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, avStartDate, avEndDate, foreCastOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1;

                    if (baseQty <= averaCal || i == averaN)
                    {
                        newbaseqty = baseQty;
                    }
                    else
                    {
                        // Share = dayspan × total / dayAlign, rounded by the base unit. Example:
                        // total 100 over 10 days with cycle "D" 3 gives averaCal 10, then chunks
                        // 30, 30, 30 and a final 10, assuming each chunk spans 3 calendar days.
                        newbaseqty = UnitConvert.RoundQty(Convert.ToDecimal(dayspan) * newQty / dayAlign, precision, roundType);

                    }
                    // Each chunk is a clone of the source row with only quantity and dates
                    // overwritten; the source row itself is left unchanged and used as the
                    // dictionary key.
                    DynamicObject dynamic = (DynamicObject)OrmUtils.Clone(item, false, true);
                    dynamic["BaseQty"] = newbaseqty;
                    dynamic["StartDate"] = avStartDate;
                    dynamic["EndDate"] = avEndDate;
                    // The remainder carried to the next chunk; when rounding uses it up early, the
                    // loop ends here.
                    baseQty = baseQty - newbaseqty;

                    allResults.Add(dynamic);
                    averaList.Add(dynamic);
                    if (baseQty <= 0)
                    {
                        break;
                    }
                }
                result.Add(item, averaList);
            }
            // Qty on the chunks is still the source row's value until this call converts each
            // chunk's new BaseQty into its own unit.
            ConvertUnitQty(ctx, allResults);
            return result;
        }

        /// <summary>
        /// 获取客户物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number">客户物料编码</param>
        /// <param name="custId">客户ID</param>
        /// <param name="useOrgId">使用组织</param>
        /// <returns></returns>
        public string GetCustMaterialId(Context ctx, string number, long custId, long useOrgId)
        {
            // Looks up the mapping id for a customer-material number within one customer and one
            // use organization.
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@custNumber", KDDbType.AnsiString, number));
            parameters.Add(new SqlParam("@custId", KDDbType.Int64, custId));
            parameters.Add(new SqlParam("@useOrgId", KDDbType.Int64, useOrgId));
            // ExecuteScalar takes the first row, so ordering by FDEFCARRY descending decides which
            // mapping wins when several match.
            string sql = @" SELECT FID FROM V_SAL_CUSTMATMAPPING WHERE FNUMBER = @custNumber AND FCUSTOMERID = @custId AND FUSEORGID = @useOrgId ORDER BY FDEFCARRY DESC ";
            return AppServiceContext.DBService.ExecuteScalar<string>(ctx, sql, "", parameters.ToArray());
        }

        public string GetCustMaterialCustId(Context ctx, string custMaterialId)
        {
            string materialId = string.Empty;
            string custId = string.Empty;
            var parameters = new List<SqlParam> { new SqlParam("@custMaterialId", KDDbType.AnsiString, custMaterialId) };
            var sql = " SELECT FMATERIALID, FCUSTOMERID FROM V_SAL_CUSTMATMAPPING WHERE FID = @custMaterialId ";
            // Only the first matching row is read. The result is "materialId,custId"; when no
            // mapping is found both parts are empty and the result is just ",".
            var objs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
            if (!ListUtils.IsEmpty(objs)) {
                materialId = Convert.ToString(objs[0]["FMATERIALID"]);
                custId = Convert.ToString(objs[0]["FCUSTOMERID"]);
            }
            return materialId + "," + custId;
        }

        /// <summary>
        /// 获取相同物料编码， 客户相同的客户物料ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="custMaterialId"></param>
        /// <param name="custId"></param>
        /// <returns></returns>
        public string GetrightCustmtrlId(Context ctx, string custMaterialId, long custId) 
        {
            var parameters = new List<SqlParam> {new SqlParam("@custMaterialId", KDDbType.AnsiString, custMaterialId),
                                                 new SqlParam("@custId", KDDbType.Int64, custId)};
            // Finds a mapping of the given customer whose number equals the number of the given
            // mapping id; when several match, the first row returned wins.
            var sql = @" SELECT A.fid FROM V_SAL_CUSTMATMAPPING A WHERE A.fcustomerid = @custId AND EXISTS 
                    (SELECT 1 from V_SAL_CUSTMATMAPPING B WHERE A.fnumber = B.fnumber AND B.FID = @custMaterialId) ";

            return AppServiceContext.DBService.ExecuteScalar<string>(ctx, sql, "", parameters.ToArray());
        }
        
        /// <summary>
        /// 根据客户物料编码获取客户物料信息
        /// 返回：客户物料编码 客户物料ID 组织编码 客户编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMapId"></param>
        /// <param name="foreOrgNum"></param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, string>> GetCustmtrlIdsByCustmtrlNOs(Context ctx, List<string> lstMapId, string foreOrgNum) 
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            // An empty list also returns here, because All is true for no elements, so no query is
            // run without ids.
            if (lstMapId.All(o => o.IsNullOrEmptyOrWhiteSpace())) {
                return result;
            }

            // The mapping numbers are bound as one string table parameter and joined by number.
            // The result maps mapping number to (customer number → mapping id).
            var sql = string.Format(@" SELECT A.fnumber, A.fid, D.FNUMBER AS ORGNUMBER, C.FNUMBER AS FCUSTNUMBER from V_SAL_CUSTMATMAPPING A 
                                          INNER JOIN {0} B ON A.fnumber = B.FID
                                          INNER JOIN T_BD_CUSTOMER C ON A.fcustomerid = C.FCUSTID
                                          INNER JOIN T_ORG_ORGANIZATIONS D ON A.FUSEORGID = D.FORGID ", lstMapId.Distinct().Count().GetSqlWithCardinality("@FID", 3));
            var parameters = new List<SqlParam>{ new SqlParam("@FID", KDDbType.udt_nvarchartable, lstMapId.Distinct().ToArray())};
            using (IDataReader odr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (odr.Read())
                {
                    // For a number and customer already present, the first mapping read is kept
                    // unless a later row's use organization has number foreOrgNum, which then
                    // overwrites it. There is no ORDER BY, so among several rows in that
                    // organization the last one read wins.
                    if (result.ContainsKey(Convert.ToString(odr["fnumber"]))) 
                    {
                        if (!result[Convert.ToString(odr["fnumber"])].ContainsKey(Convert.ToString(odr["FCUSTNUMBER"]))) 
                        {
                            result[Convert.ToString(odr["fnumber"])].Add(Convert.ToString(odr["FCUSTNUMBER"]), Convert.ToString(odr["fid"]));
                        } else if (Convert.ToString(odr["ORGNUMBER"]) == foreOrgNum) {
                            result[Convert.ToString(odr["fnumber"])][Convert.ToString(odr["FCUSTNUMBER"])] = Convert.ToString(odr["fid"]);
                        }
                    }
                    else 
                    {
                        result.Add(Convert.ToString(odr["fnumber"]), new Dictionary<string, string> { { Convert.ToString(odr["FCUSTNUMBER"]), Convert.ToString(odr["fid"]) } });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据客户物料综合查询数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMapId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetCustomMaterialInfo(Context ctx, List<string> lstMapId) 
        {
            // The table name is read from the head entity of the Sal_CustMatMappingView form
            // metadata instead of being written into the query.
            IMetaDataService srv = AppServiceContext.GetService<IMetaDataService>();
            FormMetadata meta = (FormMetadata)srv.Load(ctx, "Sal_CustMatMappingView", true);
            string tableName = meta.BusinessInfo.GetEntity("FBillHead").TableName;
            DynamicObjectCollection rows = null;
            // Joining materials through FMasterid returns one row per organization-specific
            // material that shares the mapped material's master; only mappings with FEFFECTIVE '1'
            // are included.
            var sql = string.Format(@" SELECT V.FID, MM.FMaterialId, V.FAuxpropId, MM.FUSEORGID, MM.FMASTERID FROM {0} V 
                                             INNER JOIN T_BD_Material M on M.FMaterialid = V.FMATERIALID
                                             INNER JOIN T_BD_Material MM on MM.FMasterid = M.FMasterid
                                             INNER JOIN {1} B ON V.FID = B.FID
                                             WHERE V.FEFFECTIVE = '1' ", tableName, lstMapId.Distinct().Count().GetSqlWithCardinality("@FID", 3));
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.udt_nvarchartable, lstMapId.Distinct().ToArray()));
            rows = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, parameters.ToArray());
            return rows;
        }

        /// <summary>
        /// 控制销售预测单关闭状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="forecastEntryIds">销售预测单明细ID</param>
        /// <returns></returns>
        public void EntryClosedControl(Context ctx, List<long> forecastEntryIds)
        {
            if (ListUtils.IsEmpty(forecastEntryIds))
            {
                return;
            }
            // Ids are de-duplicated first so that the count chooses the query shape and the IN
            // list holds no repeats.
            forecastEntryIds = forecastEntryIds.Distinct().ToList();
            var sql = new StringBuilder("SELECT A.FID,A.FENTRYID,A.FBASEQTY,A.FBASEWRITEOFFQTY,A.FCLOSESTATUS FROM T_PLN_FORECASTENTRY A ");
            SqlParam[] param = null;
            // One id uses an equality test and fewer than 10 use an inline IN list. Larger sets
            // are bound as an integer table parameter, so the statement text stays short.
            if (forecastEntryIds.Count == 1)
            {
                sql.AppendFormat("WHERE A.FENTRYID={0} ", forecastEntryIds.ElementAt(0));
            }
            else if (forecastEntryIds.Count < 10)
            {
                sql.AppendFormat("WHERE A.FENTRYID IN ({0}) ", string.Join(",", forecastEntryIds));
            }
            else
            {
                sql.AppendFormat("INNER JOIN {0} T ON A.FENTRYID=T.FID ", forecastEntryIds.Count.GetSqlWithCardinality("@FoEntryId", 1));
                param = new SqlParam[] { new SqlParam("@FoEntryId", KDDbType.udt_inttable, forecastEntryIds.ToArray()) };
            }
            DynamicObjectCollection forecastEntryRows = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), param);
            if (!ListUtils.IsEmpty(forecastEntryRows))
            {
                List<long> closedEntryIds = new List<long>();
                List<long> unClosedEntryIds = new List<long>();
                foreach (var forecastEntryRow in forecastEntryRows)
                {
                    var currentCloseStatus = forecastEntryRow.GetDynamicValue<string>("FCLOSESTATUS");
                    // Entries in status 'B' are left exactly as they are. Any other status,
                    // including 'D' set by CloseDelayFo, is rewritten below to 'C' or 'A'.
                    if ("B".Equals(currentCloseStatus))
                    {
                        continue;
                    }
                    var entryId = forecastEntryRow.GetDynamicValue("FENTRYID", 0L);
                    var baseForecastQty = forecastEntryRow.GetDynamicValue("FBASEQTY", 0M);
                    var baseWriteOffQty = forecastEntryRow.GetDynamicValue("FBASEWRITEOFFQTY", 0M);
                    // An entry whose written-off base quantity reaches its forecast base quantity
                    // is closed. Example: forecast 100 with write-off 100 gives 'C'; with
                    // write-off 80 it gives 'A'.
                    if (baseForecastQty <= baseWriteOffQty)
                    {
                        closedEntryIds.Add(entryId);
                    }
                    else
                    {
                        unClosedEntryIds.Add(entryId);
                    }

                }
                if (!ListUtils.IsEmpty(closedEntryIds))
                {
                    // Closing and reopening are two separate statements, each run only when it has
                    // ids.
                    AppServiceContext.DbUtils.Execute(ctx, $"UPDATE T_PLN_FORECASTENTRY SET FCLOSESTATUS='C' WHERE FENTRYID IN ({string.Join(",", closedEntryIds)})");
                }

                if (!ListUtils.IsEmpty(unClosedEntryIds))
                {
                    AppServiceContext.DbUtils.Execute(ctx, $"UPDATE T_PLN_FORECASTENTRY SET FCLOSESTATUS='A' WHERE FENTRYID IN ({string.Join(",", unClosedEntryIds)})");
                }
            }
        }

        private void ConvertUnitQty(Context ctx, List<DynamicObject> lstForecastEntryRows)
        {
            if (ListUtils.IsEmpty(lstForecastEntryRows))
            {
                return;
            }
            List<GetUnitConvertRateArgs> getUnitConvertRateArgs = new List<GetUnitConvertRateArgs>();
            foreach (var row in lstForecastEntryRows)
            {
                GetUnitConvertRateArgs oUnitConvertRateArgs = new GetUnitConvertRateArgs();
                DynamicObject oMaterialId = row["MaterialID"] as DynamicObject;
                // The row's list position is the request key, so the returned dictionary can be
                // mapped back by index at the end.
                oUnitConvertRateArgs.PrimaryKey = lstForecastEntryRows.IndexOf(row);
                // Each row asks for a rate from its base unit to its own unit under the material's
                // master id, read from the material's MsterID property.
                oUnitConvertRateArgs.MasterId = Convert.ToInt64(oMaterialId["MsterID"]);
                oUnitConvertRateArgs.SourceUnitId = Convert.ToInt64(row["BaseUnitID_Id"]);
                oUnitConvertRateArgs.DestUnitId = Convert.ToInt64(row["UnitID_Id"]);
                getUnitConvertRateArgs.Add(oUnitConvertRateArgs);
            }
            Dictionary<long, UnitConvert> dicUnitConvert = AppServiceContext.BDService.GetUnitConvertRateList(ctx, getUnitConvertRateArgs);
            // Only rows with an entry in the returned dictionary get Qty recomputed; any other row
            // keeps the Qty it already had.
            foreach (var oUnitConvert in dicUnitConvert)
            {
                DynamicObject oSAL_ForecastEntry = lstForecastEntryRows[Convert.ToInt32(oUnitConvert.Key)];
                decimal baseQty = Convert.ToDecimal(oSAL_ForecastEntry["BaseQty"]);
                oSAL_ForecastEntry["Qty"] = oUnitConvert.Value.ConvertQty(baseQty);
            }
        }

        /// <summary>
        /// 根据开始日期，周期类型（D/W/M，日/周/月）及均化周期，取对应的结束日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="startDate"></param>
        /// <param name="averaType">D(日) /W(周) /M(月)</param>
        /// <param name="averaCycle"></param>
        /// <returns></returns>
        private DateTime GetEndDate(Context ctx, long orgId, DateTime startDate, string averaType, decimal averaCycle)
        {
            // An unrecognized averaType falls to the default branch, so the start date itself is
            // returned.
            DateTime endDate = startDate;
            int iaveraCycle = Convert.ToInt32(averaCycle);
            switch (averaType)
            {
                case "D":
                    // Day cycles count the start day, so a 3-day cycle starting on the 1st ends on
                    // the 3rd.
                    endDate = startDate.AddDays(iaveraCycle - 1);//只有样品是 天的时候，days 需要减去 1
                    break;
                case "W":
                    endDate = GetWeekEndDate(ctx, orgId, startDate, averaCycle);
                    break;
                case "M":
                    endDate = GetMonthEndDate(ctx, orgId, startDate, averaCycle);
                    break;
                default:
                    break;
            }
            return endDate;
        }

        /// <summary>
        /// 根据开始日期，周期类型（D/W/M，日/周/月）及均化周期，取对应的结束日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="startDate"></param>
        /// <param name="cycleType">D(日) /W(周) /M(月)</param>
        /// <param name="averaCycle"></param>
        /// <returns></returns>
        private DateTime GetEndDayByAveraCycle(Context ctx, long orgId, DateTime startDate, string cycleType, int averaCycle)
        {
            // Here the default branch returns today's date rather than the start date.
            DateTime endDate = DateTime.Now.Date;
            switch (cycleType)
            {
                case "D":
                    // Type "D" moves averaCycle working days along the organization's calendar.
                    // "W" adds whole 7-day weeks and "M" adds calendar months without taking the
                    // calendar into account.
                    endDate = ToWorkDate(ctx, startDate, averaCycle, orgId);
                    break;
                case "W":
                    endDate = startDate.AddDays(averaCycle * 7);
                    break;
                case "M":
                    endDate = startDate.AddMonths(averaCycle);
                    break;
                default:
                    break;
            }
            return endDate;
        }

        /// <summary>
        /// 均化校验
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="orgId">默认组织</param>
        /// <param name="averaType">均化类型：日/周/月</param>
        /// <param name="averaCycle">均化周期</param>
        /// <returns>外部逻辑根据返回值处理是否校验通过</returns>
        private bool ValidationAveraCycle(Context ctx, DateTime startDate, DateTime endDate, long orgId, string averaType, decimal averaCycle)
        {
            // Counts the days, weeks or months in the range, inclusive. An unrecognized type
            // leaves 0, so any positive cycle fails.
            decimal averaN = 0;
            switch (averaType)
            {
                case "D":
                    averaN = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 天
                    break;
                case "W":
                    averaN = MFGCalendarHelperUtil.GetCalendarWeekSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 周
                    break;
                case "M":
                    averaN = MFGCalendarHelperUtil.GetCalendarMonthSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 月
                    break;
                default:
                    break;
            }
            // true means the cycle is longer than the range allows, which AveraValidation reports
            // as an error.
            return averaCycle > averaN;
        }

        private DateTime ToWorkDate(Context ctx, long orgId, DateTime date, bool bGetPreDay = false)
        {
            // Calendar type 1 is passed to the helper. If the helper returns null,
            // Convert.ToDateTime yields DateTime.MinValue.
            DateTime? dtRT = MFGCalendarHelperUtil.ToCalendarDate(ctx, date, orgId, 1, bGetPreDay);
            return Convert.ToDateTime(dtRT);
        }

        /// <summary>
        /// 根据日历，获取dtBase查询offset偏移量后的日期
        /// </summary>
        /// <param name="dtBase">2013/3/21</param>
        /// <param name="lOffset">2天</param>
        /// <param name="bGetPreDay">工作日日期或工作日的前一个非工作日日期——》 Y或空</param>
        /// <returns></returns>
        public DateTime ToWorkDate(Context ctx, DateTime dtBase, long lOffset, long orgId, bool bGetPreDay = false)
        {
            // Unlike the private overload, this one shifts dtBase by lOffset working days on the
            // organization's calendar instead of only snapping it to a calendar date.
            DateTime? dtRT = MFGCalendarHelperUtil.GetWorkDate(ctx, dtBase, lOffset, orgId, 1, bGetPreDay);
            return Convert.ToDateTime(dtRT);
        }

        private DateTime GetWeekEndDate(Context ctx, long orgId, DateTime startDate, decimal averaCycle)
        {
            DateTime endDate = startDate;
            // The work calendar id is needed to look up the date range of the target week.
            long calId= MFGCalendarHelperUtil.GetWorkCalId(ctx, orgId, 1);
            long weekId = MFGCalendarHelperUtil.GetWeekIdByDate(ctx, orgId, 1, startDate);
            // When no calendar week contains the start date, the start date is returned as the
            // end.
            if (weekId==0)
            {
                return endDate;
            }
            // The last week of the cycle is found by adding cycle − 1 to the start's week id; for
            // example, a cycle of 2 starting in week id 12 looks up id 13.
            weekId = weekId + averaCycle.ToString().ToInt() - 1;
            DynamicObject startWeek = null;
            DynamicObject endWeek = null;
            MFGCalendarHelperUtil.GetDateScopeByWeekId(ctx, weekId,calId, out startWeek, out endWeek);
            if (endWeek!=null)
            {
                // The chunk ends on the PreDay value of the target week's end record; with no such
                // week, the start date is returned.
                endDate = Convert.ToDateTime(endWeek["PreDay"]);
            }
            return endDate;
        }

        private DateTime GetMonthEndDate(Context ctx, long orgId, DateTime startDate, decimal averaCycle)
        {
            DateTime endDate = startDate;
            long calId = MFGCalendarHelperUtil.GetWorkCalId(ctx, orgId, 1);
            // Same steps as the week case, using calendar month ids: a month id of 0 returns the
            // start date, otherwise cycle − 1 is added and the PreDay of that month's end record
            // is used.
            long monthId = MFGCalendarHelperUtil.GetMonthIdByDate(ctx, orgId, 1, startDate);
            if (monthId == 0)
            {
                return endDate;
            }
            monthId = monthId + averaCycle.ToString().ToInt() - 1;
            DynamicObject startMonth = null;
            DynamicObject endMonth = null;
            MFGCalendarHelperUtil.GetDateScopeByMonthId(ctx, monthId, calId, out startMonth, out endMonth);
            if (endMonth != null)
            {
                endDate = Convert.ToDateTime(endMonth["PreDay"]);
            }
            return endDate;
        }

        private decimal GetAveraN(Context ctx, long orgId, DateTime startDate, DateTime endDate, string averaType, decimal averaCycle)
        {
            // An unrecognized type keeps 1, giving a single chunk that spans the whole row.
            decimal averaN = 1;
            decimal averaRate = 0;
            switch (averaType)
            {
                case "D":
                    averaRate = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 天
                    // Rounding up means a shorter last chunk still counts; 10 days with a cycle of
                    // 3 gives 4. An averaCycle of 0 makes the decimal division throw
                    // DivideByZeroException.
                    averaN = Math.Ceiling(averaRate / averaCycle);
                    break;
                case "W":
                    averaRate = MFGCalendarHelperUtil.GetCalendarWeekSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 周
                    averaN = Math.Ceiling(averaRate / averaCycle);
                    break;
                case "M":
                    averaRate = MFGCalendarHelperUtil.GetCalendarMonthSpan(ctx, startDate, endDate, orgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan) + 1; // 月
                    averaN = Math.Ceiling(averaRate / averaCycle);// 均化几次
                    break;
                default:
                    break;
            }
            return averaN;
        }
        #endregion
    }
}
