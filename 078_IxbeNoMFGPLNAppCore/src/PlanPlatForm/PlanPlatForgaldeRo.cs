/*
 * Serves the planning dashboard by running SQL against sales, production, purchase, MRP and
 * health-check tables and returning row collections, counts, day counts or small JSON objects. The
 * three delay queries share one pattern: a fixed select, an optional join to the current user's
 * planner entries found by GetUserOperatorId, an optional join to a distinct id list passed as a
 * table-valued parameter, a key-item or organisation clause, and a date window chosen from the
 * execution-state list. The exception-message path runs GetExpMsgAdjustDatas, then
 * FilterDEntryByPpbom, then formats a message for each row, and then BuildEntryDatas creates form
 * entry objects and converts quantities with rates from GetUnitConvertRates. The remaining methods
 * are independent readers keyed by the current organisation and a date. The class has no fields,
 * so calls share no state and may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.BD;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using Enu_MrpAdjustType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.Enu_MrpAdjustType;

namespace IxbeNo.MFG.PLN.App.Core.PlanPlatForm
{
    /// <summary>
    /// 计划平台服务实现
    /// </summary>
    public class PlanPlatForgaldeRo : IPlanPlatForgaldeRo
    {
        /// <summary>
        /// 【看板】日计划查询
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="queryExecStates">执行状态</param>
        /// <param name="daysToDelay">天数/天</param>
        /// <param name="isKeyItem">重点物料(1：全部,2：只显示重点物料)</param>
        /// <param name="planner">默认计划员(1：全部，2:只显示我负责物料)</param>
        /// <param name="customerIds">客户id（1：全部，其他：客户列表）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetDeliveryDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay,string isKeyItem,string planner,List<long>customerIds)
        {   
            #region 执行状态判断
            // An empty state list returns null instead of an empty collection, so callers must
            // handle null; the planner branch below also returns null when the user has no planner
            // entries.
            if (ListUtils.IsEmpty(queryExecStates))
            {
                return null;
            }
            #endregion
             var sb = new StringBuilder();
            List<SqlParam> parameters = new List<SqlParam>();
            // Aliases such as MaterialId_Id, UnitId_Id and CustId_Id carry raw ids. The columns
            // come from the order entry, its header and its _D and _R tables, which are joined
            // below on entry id.
            sb.AppendLine("  select SOE.FENTRYID AS SaleOrderId,SO.FBILLNO AS BillNo,SOE.FSeq,SO.FSaleOrgId AS SaleOrg,SOE.FMATERIALID AS MaterialId_Id,SOE.FUNITID AS UnitId_Id,SOE.FQTY AS SaleQty,SOED.FDELIVERYDATE AS DeliveryDate,SOER.FSTOCKOUTQTY AS DeliCommitQty,SOER.FREMAINOUTQTY AS DeliRemainQty,SOE.FID AS SaleId,SO.FCUSTID AS CustId_Id  ");
            sb.AppendLine("  from T_SAL_ORDERENTRY SOE  ");
            sb.AppendLine("  INNER JOIN T_SAL_ORDER SO ON SOE.FID=SO.FID  ");
            sb.AppendLine("  INNER JOIN T_SAL_ORDERENTRY_D SOED ON SOE.FENTRYID=SOED.FENTRYID  ");
            sb.AppendLine("  INNER JOIN T_SAL_ORDERENTRY_R SOER ON SOE.FENTRYID=SOER.FENTRYID  ");
            #region 查询计划员
            // Planner mode "2" keeps only materials whose plan record names one of the current
            // user's planner entries in the current organisation. Any other value leaves materials
            // unfiltered.
            if (planner == "2")
            {
                var plannerList = GetUserOperatorId(ctx, ctx.UserId, ctx.CurrentOrganizationInfo.ID, "JHY");
                if (ListUtils.IsEmpty(plannerList))
                {
                    // With no planner entries the method stops here and returns null rather than
                    // running a query that could match nothing.
                    return null;
                }
                // GetSqlWithCardinality builds the table expression over the @FPLANNERIDS
                // table-valued parameter, and its FID column is joined to the material's planner
                // id. The count passed here must match the length of the array added on the next
                // line.
                sb.AppendLine($@"  INNER JOIN T_BD_MATERIALPLAN MPL ON MPL.FMATERIALID=SOE.FMATERIALID INNER JOIN {StringUtils.GetSqlWithCardinality(plannerList.Count(), "@FPLANNERIDS", 1, true)} PLN ON MPL.FPLANERID=PLN.FID  ");
                parameters.Add(new SqlParam("@FPLANNERIDS", KDDbType.udt_inttable, plannerList.ToArray()));
            }
            #endregion
            #region 查询客户
            // Duplicates are dropped so the table parameter holds each customer once. An empty
            // list adds no join, so orders of every customer are returned.
            var selectCustomerId =     customerIds.Distinct().ToList();
            if (!ListUtils.IsEmpty(selectCustomerId))
            {
                sb.AppendLine($@"  INNER JOIN {StringUtils.GetSqlWithCardinality(selectCustomerId.Count(), "@FCUSIDS", 1, true)} CUS ON SO.FCUSTID = CUS.FID  ");
                parameters.Add(new SqlParam("@FCUSIDS", KDDbType.udt_inttable, selectCustomerId.ToArray()));
            }
            #endregion
            // Key-item mode joins the material production record and keeps FISKITTING='1'. Only
            // the other branch adds the sale-organisation condition, so in this mode the result is
            // not limited to the current organisation.
            if (isKeyItem == "2")
            {
                sb.AppendLine("  INNER JOIN T_BD_MATERIALPRODUCE MP ON SOE.FMATERIALID=MP.FMATERIALID  ");
                sb.AppendLine("  WHERE SO.FDOCUMENTSTATUS='C' AND SO.FCLOSESTATUS='A' AND SOE.FMRPCLOSESTATUS='A' AND SOE.FMRPFREEZESTATUS='A' AND SOE.FMRPTERMINATESTATUS='A'  ");
                sb.AppendLine("  AND MP.FISKITTING='1'  ");
            }
            else
            {
                // Both branches keep headers with document status 'C' and close status 'A', and
                // entries whose MRP close, freeze and terminate flags are all 'A'.
                sb.AppendLine("  WHERE SO.FDOCUMENTSTATUS='C' AND SO.FCLOSESTATUS='A' AND SOE.FMRPCLOSESTATUS='A' AND SOE.FMRPFREEZESTATUS='A' AND SOE.FMRPTERMINATESTATUS='A'  ");
                sb.AppendLine($@"  AND SO.FSALEORGID={ctx.CurrentOrganizationInfo.ID}  ");
            }
          

            #region 执行状态
            // State rules: a single state 2 gives lines whose delivery date is before the system
            // date; a single state 3 gives lines due from the system date through daysToDelay days
            // later; two states give everything due up to that later bound. Any other single
            // value, or more than two states, adds no date condition. Every date branch also needs
            // a positive remaining out quantity. Example: with daysToDelay 3 and system date D,
            // state 3 keeps lines with D ≤ delivery ≤ D+3.
            if (queryExecStates.Count() == 1)
            {
                //已拖期

                if (queryExecStates.First() == 2)
                {
                    // The bound is strict, so a line due exactly at the system date-time falls
                    // outside this set and inside the state-3 window.
                    sb.AppendLine($@"  AND SOED.FDELIVERYDATE<@DELDATE AND SOER.FREMAINOUTQTY>0  ");
                    parameters.Add(new SqlParam("@DELDATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
                }
                else if (queryExecStates.First() == 3)
                {
                    sb.AppendLine($@"  AND SOED.FDELIVERYDATE>=@DELDATE1 AND SOED.FDELIVERYDATE<=@DELDATE2 AND SOER.FREMAINOUTQTY>0  ");
                    parameters.Add(new SqlParam("@DELDATE1", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx))); 
                    // AddDays moves only the upper bound. A negative daysToDelay places it before
                    // the lower bound, and then no row can match.
                    parameters.Add(new SqlParam("@DELDATE2", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
                }
            }

            else if (queryExecStates.Count() == 2)
            {
                // With two states there is no lower bound, so both groups come back in one set.
                // The values in the list are not checked; only their count is used.
                sb.AppendLine($@"  AND SOED.FDELIVERYDATE<=@DELDATE AND SOER.FREMAINOUTQTY>0  ");
                parameters.Add(new SqlParam("@DELDATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
            }
            #endregion
            // Returns one row per matching sales order entry, shaped by the aliases in the select.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), parameters.ToArray());

        }
        /// <summary>
        /// 【看板】生产订单查询
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="queryExecStates">执行状态</param>
        /// <param name="daysToDelay">天数/天</param>
        /// <param name="isKeyItem">重点物料(1：全部,2：只显示重点物料)</param>
        /// <param name="planner">默认计划员(1：全部，2:只显示我负责物料)</param>
        /// <param name="workshopIds">车间id（1：全部，其他：车间列表）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetProduceDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner,List<long>workshopIds)
        {
            #region 执行状态判断
            // Same contract as the delivery query: an empty state list returns null.
            if (ListUtils.IsEmpty(queryExecStates))
            {
                return null;
            }
            #endregion
            var sb = new StringBuilder();
            List<SqlParam> parameters = new List<SqlParam>();
            // StockInQty adds four stock-in columns from the _A and _Q entry tables, and
            // NoStockInQty is the quantity the date filters below test.
            sb.AppendLine("  SELECT PM.FBILLNO AS BillNo,POE.FSeq,POE.FMATERIALID AS MaterialId_Id,POE.FWORKSHOPID AS WorkShopId_Id,POE.FUNITID AS UnitId_Id,POE.FQTY AS Qty,POE.FPLANFINISHDATE AS PlanFinishDate,POEA.FRPTFINISHQTY AS RptQty,  ");
            sb.AppendLine("  (POEA.FSTOCKINQUAAUXQTY+POEA.FSTOCKINFAILAUXQTY+POEA.FSTOCKINSCRAPQTY+POEQ.FSTOCKINREMADEQTY) AS StockInQty,POEQ.FNOSTOCKINQTY AS NoStockInQty,POE.FID AS MoId  ");
            sb.AppendLine("  FROM T_PRD_MOENTRY POE  ");
            sb.AppendLine("  INNER JOIN T_PRD_MO PM ON POE.FID=PM.FID  ");
            sb.AppendLine("  INNER JOIN T_PRD_MOENTRY_A POEA ON POE.FENTRYID=POEA.FENTRYID  ");
            sb.AppendLine("  INNER JOIN T_PRD_MOENTRY_Q POEQ ON POE.FENTRYID=POEQ.FENTRYID  ");
            #region 查询计划员
            // Same planner restriction as the delivery query, joined on the production entry's
            // material.
            if (planner == "2")
            {
                // The lookup uses the context's user and current organisation with operator type
                // "JHY"; no match returns null.
                var plannerList = GetUserOperatorId(ctx, ctx.UserId, ctx.CurrentOrganizationInfo.ID, "JHY");
                if (ListUtils.IsEmpty(plannerList))
                {
                    return null;
                }
                sb.AppendLine($@"  INNER JOIN T_BD_MATERIALPLAN MPL ON MPL.FMATERIALID=POE.FMATERIALID INNER JOIN {StringUtils.GetSqlWithCardinality(plannerList.Count(), "@FPLANNERIDS", 1, true)} PLN ON MPL.FPLANERID=PLN.FID  ");
                parameters.Add(new SqlParam("@FPLANNERIDS", KDDbType.udt_inttable, plannerList.ToArray()));
            }
            #endregion
            #region 查询车间
            // Distinct workshop ids become @FWSIDS, joined to the entry's workshop. An empty list
            // adds no join, so all workshops are kept.
            var selectWorkShopId = workshopIds.Distinct().ToList();
            if (!ListUtils.IsEmpty(selectWorkShopId))
            {
                sb.AppendLine($@"  INNER JOIN {StringUtils.GetSqlWithCardinality(selectWorkShopId.Count(), "@FWSIDS", 1, true)} WS ON POE.FWORKSHOPID = WS.FID  ");
                parameters.Add(new SqlParam("@FWSIDS", KDDbType.udt_inttable, selectWorkShopId.ToArray()));
            }
            #endregion
            // Both branches keep headers with document status 'C' and cancel status 'A', and
            // entries whose FSTATUS is 1, 2, 3 or 4. Only the non key-item branch limits rows to
            // the current production organisation.
            if (isKeyItem == "2")
            {
                sb.AppendLine("  INNER JOIN T_BD_MATERIALPRODUCE MP ON POE.FMATERIALID=MP.FMATERIALID  ");
                sb.AppendLine("  WHERE PM.FDOCUMENTSTATUS='C' AND PM.FCANCELSTATUS='A' AND POEA.FSTATUS IN('1','2','3','4')  ");
                sb.AppendLine("  AND MP.FISKITTING='1'  ");
            }
            else
            {
                sb.AppendLine("  WHERE PM.FDOCUMENTSTATUS='C' AND PM.FCANCELSTATUS='A' AND POEA.FSTATUS IN('1','2','3','4')  ");
                sb.AppendLine($@"  AND PM.FPRDORGID={ctx.CurrentOrganizationInfo.ID}  ");
            }
               

            #region 执行状态
            // Same state rules as the delivery query, applied to the planned finish date and a
            // positive not-stocked-in quantity.
            if (queryExecStates.Count() == 1)
            {
                //已拖期

                if (queryExecStates.First() == 2)
                {
                    sb.AppendLine($@"  AND POE.FPLANFINISHDATE<@PRODATE AND POEQ.FNOSTOCKINQTY>0  ");
                    parameters.Add(new SqlParam("@PRODATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
                }
                else if (queryExecStates.First() == 3)
                {
                    // Example: with daysToDelay 5 and system date D, entries planned to finish
                    // between D and D+5 that still have quantity not stocked in are returned.
                    sb.AppendLine($@"  AND POE.FPLANFINISHDATE>=@PRODATE1 AND POE.FPLANFINISHDATE<=@PRODATE2 AND POEQ.FNOSTOCKINQTY>0  ");
                    parameters.Add(new SqlParam("@PRODATE1", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
                    parameters.Add(new SqlParam("@PRODATE2", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
                }
            }

            else if (queryExecStates.Count() == 2)
            {
                // With two states the lower bound is dropped, so late and upcoming entries come
                // back together.
                sb.AppendLine($@"  AND POE.FPLANFINISHDATE<=@PRODATE AND POEQ.FNOSTOCKINQTY>0  ");
                parameters.Add(new SqlParam("@PRODATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
            }
            #endregion
            // Returns one row per matching production order entry.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), parameters.ToArray());

        }
        /// <summary>
        /// 【看板】采购订单查询
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="queryExecStates">执行状态</param>
        /// <param name="daysToDelay">天数/天</param>
        /// <param name="isKeyItem">重点物料(1：全部,2：只显示重点物料)</param>
        /// <param name="planner">默认计划员(1：全部，2:只显示我负责物料)</param>
        /// <param name="supplierIds">供应商id（1：全部，其他：供应商列表）</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPurchaseDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner,List<long>supplierIds)
        {
            #region 执行状态判断
            // Same contract as the other delay queries: an empty state list returns null.
            if (ListUtils.IsEmpty(queryExecStates))
            {
                return null;
            }
            #endregion
            var sb = new StringBuilder();
            List<SqlParam> parameters = new List<SqlParam>();
            // The purchase entry, header and _D and _R tables supply delivery date, received,
            // stocked-in and remaining stock-in quantities.
            sb.AppendLine("  SELECT PP.FBILLNO AS BillNo,PPE.FSeq,PPE.FMATERIALID AS MaterialId_Id,PPE.FUNITID AS UnitId_Id,PPE.FQTY AS Qty,PPD.FDELIVERYDATE AS DeliveryDate,PPR.FRECEIVEQTY AS ReceiveQty,PP.FSUPPLIERID AS SupplierId_Id,  ");
            sb.AppendLine("  PPR.FSTOCKINQTY AS StockInQty,PPR.FREMAINSTOCKINQTY AS RemainStockInQty,PPE.FID AS PurId  ");
            sb.AppendLine("  FROM t_PUR_POOrderEntry PPE  ");
            sb.AppendLine("  INNER JOIN t_PUR_POOrder PP ON PPE.FID=PP.FID  ");
            sb.AppendLine("  INNER JOIN t_PUR_POOrderEntry_D PPD ON PPE.FENTRYID=PPD.FENTRYID  ");
            sb.AppendLine("  INNER JOIN t_PUR_POOrderEntry_R PPR ON PPE.FENTRYID=PPR.FENTRYID  ");
            #region 查询计划员
            // Same planner restriction, joined on the purchase entry's material. No planner
            // entries means null is returned.
            if (planner == "2")
            {
                var plannerList = GetUserOperatorId(ctx, ctx.UserId, ctx.CurrentOrganizationInfo.ID, "JHY");
                if (ListUtils.IsEmpty(plannerList))
                {
                    return null;
                }
                sb.AppendLine($@"  INNER JOIN T_BD_MATERIALPLAN MPL ON MPL.FMATERIALID=PPE.FMATERIALID INNER JOIN {StringUtils.GetSqlWithCardinality(plannerList.Count(), "@FPLANNERIDS", 1, true)} PLN ON MPL.FPLANERID=PLN.FID  ");
                parameters.Add(new SqlParam("@FPLANNERIDS", KDDbType.udt_inttable, plannerList.ToArray()));
            }
            #endregion
            #region 查询供应商
            // Distinct supplier ids become @FSUPIDS and are joined to the header's supplier. An
            // empty list adds no join, so all suppliers are kept.
            var selectsupplierIds = supplierIds.Distinct().ToList();
            if (!ListUtils.IsEmpty(selectsupplierIds))
            {
                sb.AppendLine($@"  INNER JOIN {StringUtils.GetSqlWithCardinality(selectsupplierIds.Count(), "@FSUPIDS", 1, true)} SUP ON PP.FSUPPLIERID = SUP.FID  ");
                parameters.Add(new SqlParam("@FSUPIDS", KDDbType.udt_inttable, selectsupplierIds.ToArray()));
            }
            #endregion
            // As in the other queries, only the non key-item branch restricts rows to the current
            // purchase organisation.
            if (isKeyItem == "2")
            {
                sb.AppendLine("  INNER JOIN T_BD_MATERIALPRODUCE MP ON PPE.FMATERIALID=MP.FMATERIALID  ");
                sb.AppendLine("  WHERE PP.FDOCUMENTSTATUS='C' AND PP.FCLOSESTATUS='A' AND PPE.FMRPCLOSESTATUS='A' AND PPE.FMRPFREEZESTATUS='A' AND PPE.FMRPTERMINATESTATUS='A'  ");
                sb.AppendLine("  AND MP.FISKITTING='1'  ");
            }
            else
            {
                sb.AppendLine("  WHERE PP.FDOCUMENTSTATUS='C' AND PP.FCLOSESTATUS='A' AND PPE.FMRPCLOSESTATUS='A' AND PPE.FMRPFREEZESTATUS='A' AND PPE.FMRPTERMINATESTATUS='A'  ");
                sb.AppendLine($@"  AND PP.FPURCHASEORGID={ctx.CurrentOrganizationInfo.ID}  ");

            }
          

            #region 执行状态
            // Same state rules, applied to the purchase delivery date and a positive remaining
            // stock-in quantity.
            if (queryExecStates.Count() == 1)
            {
                //已拖期

                if (queryExecStates.First() == 2)
                {
                    sb.AppendLine($@"  AND PPD.FDELIVERYDATE<@DELDATE AND PPR.FREMAINSTOCKINQTY>0  ");
                    parameters.Add(new SqlParam("@DELDATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
                }
                else if (queryExecStates.First() == 3)
                {
                    sb.AppendLine($@"  AND PPD.FDELIVERYDATE>=@DELDATE1 AND PPD.FDELIVERYDATE<=@DELDATE2 AND PPR.FREMAINSTOCKINQTY>0  ");
                    parameters.Add(new SqlParam("@DELDATE1", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
                    parameters.Add(new SqlParam("@DELDATE2", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
                }
            }

            else if (queryExecStates.Count() == 2)
            {
                // Two states: everything due up to the system date plus daysToDelay with stock
                // still to receive.
                sb.AppendLine($@"  AND PPD.FDELIVERYDATE<=@DELDATE AND PPR.FREMAINSTOCKINQTY>0  ");
                parameters.Add(new SqlParam("@DELDATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx).AddDays(daysToDelay)));
            }
            #endregion
            // Returns one row per matching purchase order entry.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString(), parameters.ToArray());

        }
        /// <summary>
        /// 【看板】排产开关是否开启从未排产的计划跑数 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回排产开关是否开启，以及是否最近规定天数有排产记录</returns>
        public bool IsSchedule(Context ctx)
        {
            // Counts PLN health-check results, joining check items to results by FCHKID, whose end
            // time is after the start of the current system day.
            string sql = "SELECT COUNT(1) COUNT FROM T_HS_PATCHECKITEM A INNER JOIN T_HS_PATCHECKRESULT B ON A.FID=B.FCHKID " +
                " WHERE FSUBSYSNUMBER='PLN' AND B.FENDTIME>@STARTDATE";
            List<SqlParam> paras = new List<SqlParam>();
            //查询最近检查记录（1天）
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            int year = sysDate.Year;
            int month = sysDate.Month;
            int day = sysDate.Day;
            // Rebuilding the date from year, month and day drops the time of day, so the window
            // starts at midnight of the system date.
            paras.Add(new SqlParam("@STARTDATE", KDDbType.DateTime, new DateTime(year,month,day)));
            var lst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql,paras.ToArray());
            if (ListUtils.IsEmpty(lst))
            {
                return false;
            }

           // True when at least one PLN check has finished since that midnight.
           return lst.First().GetDynamicValue("COUNT",0) > 0;
        }

        /// <summary>
        /// 【看板】排产开关异常次数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回异常次数</returns>
        public string GetAbnorScheduleCount(Context ctx)
        {
            //先判断最近排产是否为空
            string sql = "SELECT B.FENDTIME ENDTIME FROM T_HS_PATCHECKITEM A INNER JOIN T_HS_PATCHECKRESULT B ON A.FID=B.FCHKID " +
               " WHERE FSUBSYSNUMBER='PLN'";
            // If no PLN check result exists at all, "0" is returned before the count query runs.
            var lastLst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql);
            if (ListUtils.IsEmpty(lastLst))
            {
                return "0";
            }

            //异常次数
            string schSql = "SELECT COUNT(1) UNPASSCOUNT FROM T_HS_PATCHECKITEM A INNER JOIN T_HS_PATCHECKRESULT B ON A.FID=B.FCHKID " +
            " WHERE FSUBSYSNUMBER='PLN' AND B.FCHECKRESULT IN('2','3')";
            // Counts PLN results whose check result is '2' or '3' over all time, not only today,
            // and returns the number as text.
            var lst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, schSql);
            if (!ListUtils.IsEmpty(lst))
            {
                return lst.First().GetDynamicValue("UNPASSCOUNT",0).ToString();
            }
            return "0";
        }

        /// <summary>
        /// 【看板】排产开关未排产的天数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回未排产的天数</returns>
        public string GetNotScheduleDays(Context ctx)
        {
            //先判断最近排产是否为空
            string sql = "SELECT B.FENDTIME ENDTIME FROM T_HS_PATCHECKITEM A INNER JOIN T_HS_PATCHECKRESULT B ON A.FID=B.FCHKID " +
               " WHERE FSUBSYSNUMBER='PLN'";
            var lastLst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql);
            if (!ListUtils.IsEmpty(lastLst))
            {
                // The latest end time is found in memory over every returned row.
                DateTime lastDate = lastLst.Max(x => x.GetDynamicValue<DateTime>("ENDTIME"));
                // TimeSpan.Days truncates, so a last check 2 days and 20 hours ago gives "2", and
                // one earlier today gives "0".
                return (AppServiceContext.GetSysDate(ctx) - lastDate).Days.ToString();
            }

            // When no PLN check exists, the marker "99+" is returned in place of a day count.
            return "99+";
        }

        /// <summary>
        /// 【看板】预留数据分析开关是否开启从未检查预留数据 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回预留数据分析开关是否开启，以及是否最近规定天数有检查记录</returns>
        public bool isReserveChk(Context ctx)
        {
            // Counts operation-log rows of object type PLN_ReserveDataAnalysis written after the
            // start of the system day.
            string sql = "select COUNT(1) COUNT from T_BAS_OperateLog " +
               " WHERE FOBJECTTYPEID='PLN_ReserveDataAnalysis' AND FDATETIME>@STARTDATE";
            List<SqlParam> paras = new List<SqlParam>();
            //查询最近检查记录（1天）
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            int year = sysDate.Year;
            int month = sysDate.Month;
            int day = sysDate.Day;
            // The date is rebuilt without its time part, so the window opens at midnight of the
            // system date.
            paras.Add(new SqlParam("@STARTDATE", KDDbType.DateTime, new DateTime(year, month, day)));
            var lst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, paras.ToArray());
            if (ListUtils.IsEmpty(lst))
            {
                return false;
            }

            // True when at least one such log row exists since that midnight.
            return lst.First().GetDynamicValue("COUNT", 0) > 0;
        }

        /// <summary>
        /// 【看板】预留数据检查异常次数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回异常次数</returns>
        public string GetAbnorReserveChkCount(Context ctx)
        {
            // Runs the same operation-log count as isReserveChk, from midnight of the system date,
            // and returns it as text.
            string schSql = "select COUNT(1) UNPASSCOUNT from T_BAS_OperateLog " +
               " WHERE FOBJECTTYPEID='PLN_ReserveDataAnalysis' AND FDATETIME>@STARTDATE";
            List<SqlParam> paras = new List<SqlParam>();
            //查询最近检查记录（1天）
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            int year = sysDate.Year;
            int month = sysDate.Month;
            int day = sysDate.Day;
            paras.Add(new SqlParam("@STARTDATE", KDDbType.DateTime, new DateTime(year, month, day)));
            var lst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, schSql, paras.ToArray()); 
            if (!ListUtils.IsEmpty(lst))
            {
                return lst.First().GetDynamicValue("UNPASSCOUNT", 0).ToString();
            }
            // "0" is returned when the query yields no row.
            return "0";
        }
       
        /// <summary>
        /// 【看板】未进行运算的天数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回未进行运算的累积天数</returns>
        public string GetNotGlobalPLNCal(Context ctx)
        {
            string sql = string.Empty;
           
            // Only logs with FISFULLCAL='1' whose scheme belongs to the current organisation
            // count. The organisation id, a long from the context, is written straight into the
            // SQL text.
            sql = $@"SELECT A.FCREATEDATE 
                                        FROM T_PLN_MRPLOG A
                                        INNER JOIN T_PLN_MRPOPTION B ON A.FSCHEMEID=B.FID
                                        WHERE A.FISFULLCAL='1' AND B.FUSEORGID={ctx.CurrentOrganizationInfo.ID}";

            var lastLst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql);
            if (!ListUtils.IsEmpty(lastLst))
            {
                // The newest create date among those logs is the reference point.
                DateTime lastDate = lastLst.Max(x => x.GetDynamicValue<DateTime>("FCREATEDATE"));
                // Whole days since that date, truncated by TimeSpan.Days; "99+" is returned below
                // when no such log exists.
                return (AppServiceContext.GetSysDate(ctx) - lastDate).Days.ToString();
            }

            return "99+";
        }

        /// <summary>
        /// 【看板】未清理日志的天数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回未清理日志的天数</returns>
        public string GetNotClearLogDays(Context ctx)
        {
            // Sorting by FNUMBER puts the lowest-numbered MRP log first, across all organisations
            // since there is no filter. Its create date is the reference.
            string sql = "SELECT FCREATEDATE FROM T_PLN_MRPLOG ORDER BY FNUMBER";
            var lastLst = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql);
            if (!ListUtils.IsEmpty(lastLst))
            {
                // Only the first row of the sorted result is read.
                DateTime lastDate = lastLst.FirstOrDefault().GetDynamicValue<DateTime>("FCREATEDATE");
                // Whole days since that log was created, truncated the same way as the other day
                // counts.
                return (AppServiceContext.GetSysDate(ctx) - lastDate).Days.ToString();
            }

            return "99+";
        }
        /// <summary>
        /// 【看板】获取计划员
        /// </summary>
        private List<long> GetUserOperatorId(Context ctx, long userId, long orgId, string opertype)
        {
            // Walks from the user through the linked person and staff to operator entries of the
            // given type in the given organisation with FISUSE='1'. Each match's entry id is
            // returned, and the delay queries compare these ids with the material plan's planner
            // id.
            string sql = $@"SELECT t0.FENTRYID as PLANNERID 
                        FROM T_BD_OPERATORENTRY t0
                        join T_BD_STAFF t1 on t0.FSTAFFID=t1.FSTAFFID
                        JOIN T_SEC_USER t3 on t1.FPERSONID = t3.FLINKOBJECT
                        WHERE t3.FUSERID = @UserId and t0.FOPERATORTYPE = @OpType and t0.FBIZORGID=@OrgId and t0.FISUSE='1'";
            var paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            paramList.Add(new SqlParam("@OpType", KDDbType.String, opertype));
            paramList.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
            DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, paramList.ToArray());

            // Distinct removes repeats when several rows match. An empty list means the user has
            // no such operator entry, and the callers then return null.
            return dynamicObjectCollection.Select(x => x.GetDynamicValue("PLANNERID", 0L)).Distinct().ToList();
        }
        /// <summary>
        /// 【看板】获取预留数据异常记录数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public int GetReserveExceptData(Context ctx)
        {
            // Reads IsEnableReserve from the MFG_PLNParam system profile, with 0 as the default.
            // Any value above 0 enables the count.
            int enableReserve = AppServiceContext.GetService<ICommonService>().GetSystemProfile<int>(ctx, 0, "MFG_PLNParam", "IsEnableReserve", 0);

            bool isEnableReserve = Convert.ToInt32(enableReserve) > 0;

            // With reservation disabled the service is not called at all, and 0 is returned.
            if (!isEnableReserve)
            {
                return 0;
            }

            IReserveDataAnalysisService srv = AppServiceContext.GetService<IReserveDataAnalysisService>();
            // A default option and a newly created operate option are passed, so the analysis
            // service runs with its own defaults.
            ReserveDataAnalysisOption option = new ReserveDataAnalysisOption();
            OperateOption opt = OperateOption.Create();
            IOperationResult result = srv.GetReserveExceptData(ctx, option, opt);

            // Only a FuncResult that is this list type gives a count, one per tuple. Any other
            // result type gives 0.
            if (result.FuncResult is List<Tuple<DynamicObject, DynamicObjectCollection>>)
            {
                List<Tuple<DynamicObject, DynamicObjectCollection>> datas = result.FuncResult as List<Tuple<DynamicObject, DynamicObjectCollection>>;
                return datas.Count();
            }
            return 0;
        }
        /// <summary>
        /// 【看板】获取今日生产预测单数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public int GetForeCastOrderCountToday(Context ctx)
        {
            // Counts forecast headers in the current forecast organisation created since midnight.
            var sql = "select count(*) from t_pln_forecast where fcreatedate>=@TodayDate and FFOREORGID = @CurrentOrdId ";
            List<SqlParam> paraList = new List<SqlParam>();
            // Midnight comes from the machine clock through DateTime.Now.Date, not from the system
            // date that the other methods take from the context.
            paraList.Add(new SqlParam() { Name = "@TodayDate", Value = DateTime.Now.Date, CustemDbType = KDDbType.Date });
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            // ExecuteScalar is given 0 as its default value.
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paraList.ToArray());
        }
        /// <summary>
        /// 【看板】计算MRP跑数次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public int GetPlanRunTimesToday(Context ctx)
        {
            // Counts MRP log rows created since midnight whose scheme belongs to the current
            // organisation. The organisation condition sits in the join, not in the WHERE clause.
            var sql = "SELECT COUNT(*) FROM T_PLN_MRPLOG T1 INNER JOIN T_PLN_MRPOPTION T2 ON T2.FID = T1.FSCHEMEID AND T2.FUSEORGID = @CurrentOrdId WHERE T1.FCREATEDATE>=@TodayDate";
            List<SqlParam> paraList = new List<SqlParam>();
            // Midnight again comes from DateTime.Now, the machine clock.
            paraList.Add(new SqlParam() { Name = "@TodayDate", Value = DateTime.Now.Date, CustemDbType = KDDbType.Date });
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paraList.ToArray());
        }
        /// <summary>
        /// 【看板】获取今日销售订单数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public int GetSaleOrderCountToday(Context ctx)
        {
            // Counts sales order headers of the current sale organisation created since midnight
            // by the machine clock.
            var sql = "select count(*) from t_sal_order where fcreatedate>=@TodayDate and FSALEORGID = @CurrentOrdId ";
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam() { Name = "@TodayDate", Value = DateTime.Now.Date, CustemDbType = KDDbType.Date });
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paraList.ToArray());
        }
        /// <summary>
        /// 获取MRP运算在线数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DynamicObjectCollection MRPRunningDatas(Context ctx)
        {
            StringBuilder sb = new StringBuilder();
            // Returns MRP log rows with FSTATUS=1 for schemes of the current organisation, with
            // the creator's name and the scheme number.
            sb.AppendLine(" SELECT ");
            sb.AppendLine(" PM.FSCHEMEID FSCHEMEID, ");
            sb.AppendLine(" TU.FNAME FEXECUTEUSER, ");
            sb.AppendLine(" PM.FSTARTDATE FSTARTTIME, ");
            sb.AppendLine(" MOP.FNUMBER FPLANSLN, ");
            // FNEEDMINUTE is the constant '-' here. MRPLastlySchemeRunCost returns FNEEDMINUTE and
            // FPLANSLN under the same names, keyed by scheme number.
            sb.AppendLine(" '-' FNEEDMINUTE ");
            sb.AppendLine(" FROM T_PLN_MRPLOG PM ");
            sb.AppendLine(" INNER JOIN T_SEC_USER TU ON TU.FUSERID = PM.FCREATORID ");
            sb.AppendLine(" INNER JOIN T_PLN_MRPOPTION MOP ON MOP.FID=PM.FSCHEMEID AND MOP.FUSEORGID = @CurrentOrdId ");
            sb.AppendLine(" WHERE FSTATUS=1 ");
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            // This overload takes the parameters last, after null arguments and the text command
            // type.
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString(),null, null, CommandType.Text, paraList.ToArray());
        }
        /// <summary>
        /// Averages, for each given scheme number in the current organisation, the minutes taken by
        /// its newest count logs with status 3. An empty list returns null.
        /// </summary>
        public DynamicObjectCollection MRPLastlySchemeRunCost(Context ctx, List<string> schemeNumbers, int count)
        {
            if (ListUtils.IsEmpty(schemeNumbers))
            {
                return null;
            }
            // Duplicates are removed so the varchar table parameter holds each scheme once and the
            // cardinality count matches.
            schemeNumbers = schemeNumbers.Distinct().ToList();
            var sb = new StringBuilder();
            sb.AppendLine(" SELECT AVG(FNEEDMINUTE) FNEEDMINUTE,FNUMBER FPLANSLN FROM ( ");
            // ROW_NUMBER numbers each scheme's logs newest first by create date. Minutes are the
            // DATEDIFF between start and modify dates.
            sb.AppendLine(" SELECT ROW_NUMBER() OVER(PARTITION BY MP.FNUMBER ORDER BY P.FCREATEDATE DESC) RNUM,DATEDIFF(MINUTE,P.FSTARTDATE,P.FMODIFYDATE) FNEEDMINUTE,MP.FNUMBER ");
            sb.AppendLine(" FROM T_PLN_MRPLOG P ");
            sb.AppendLine(" INNER JOIN T_PLN_MRPOPTION MP ON MP.FID = P.FSCHEMEID AND MP.FUSEORGID = @CurrentOrdId  ");
            // The table-valued parameter's FID column is joined to the scheme number, which limits
            // rows to the requested schemes.
            sb.AppendFormat(" INNER JOIN {0} T ON T.FID=MP.FNUMBER ", StringUtils.GetSqlWithCardinality(schemeNumbers.Count(), "@FID", 2, true)).AppendLine();
            sb.AppendLine(" WHERE FSTATUS=3 ");
            // Keeping RNUM up to count averages only the newest runs. Example: count 3 and runs of
            // 10, 20, 30 and 40 minutes, newest first, give AVG(10,20,30)=20. A count of 0 or
            // below keeps no rows.
            sb.AppendFormat($@" ) T WHERE RNUM<={count.ToString()} GROUP BY FNUMBER");
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@FID", KDDbType.udt_varchartable, schemeNumbers.ToArray()));
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, paraList.ToArray());
        }

        /// <summary>
        /// 【看板】获取将出异常数据调整（来自工作台-计划数据分析详情）
        /// 数据来源：生产订单、计划订单、采购申请单、委外订单、采购订单
        /// 只取近七天的计划运算数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billNo">单据编码</param>
        /// <param name="computeId">计划运算单号，为了兼容工作台报表Id=‘F’ + FCOMPUTEID</param>
        /// <returns>
        ///  FBILLNO = 单据编码
        ///  FBILLSEQ = 物料序号
        ///  FMATERIALID = 物料OID
        ///  FPLANSTARTDATE = 需求日期
        ///  FBASEBUSINESSQTY = 基本单位业务数量
        ///  FBUSINESSQTY = 业务数量
        ///  FUNITID = 单位OID
        ///  FBASEUNITID = 基本单位OID
        ///  FOBJECTTYPEID = 异常单据标识(这样能知道是从什么单据生成的)
        ///  FCREATORID = 创建人ID
        ///  FEXPMSG = 期望信息
        ///  FEXCEPTIONTYPE = 异常类型
        ///  FDATETIME = 业务日期
        ///  FADJDATETIME = 调整日期
        ///  FSTARTDATE = 开始日期
        ///  FADJSTARTDATE = 调整开始日期
        ///  FADJDAYS = 调整提前期
        ///  FBASEADJQTY = 调整数量
        ///  FADJTYPE = 调整类型
        ///  DBillEId = 单据分录ID
        ///  RowPkId = 异常记录ID
        ///  FADJUSTSTATUS = 调整状态
        ///  </returns>
        public DynamicObjectCollection GetExpMsgAdjustDatas(Context ctx, string billNo,string computeId)
        {
            // A blank bill number returns null without querying.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo))
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            // The plan start date takes the net-adjust start date and falls back to the supply
            // record's plan start date. FEXPMSG starts as a single space and is filled in later
            // for each row.
            sb.AppendLine(" SELECT T1.FRELATIONBILLNO AS FBILLNO,T1.FRELATIONENTRYSEQ AS FBILLSEQ,T1.FMATERIALID,ISNULL(T3.FSTARTDATE, T4.FPLANSTARTDATE) AS FPLANSTARTDATE, ");
            sb.AppendLine(" T4.FBASEQTY AS FBASEBUSINESSQTY, T4.FQTY AS FBUSINESSQTY,T4.FUNITID,T4.FBASEUNITID,T1.FRELATIONFORMID AS FOBJECTTYPEID,T0.FCREATORID, N' ' AS FEXPMSG,T1.FEXCEPTIONTYPE, ");
            sb.AppendLine("  T3.FDATETIME,T3.FADJDATETIME,T3.FSTARTDATE,T3.FADJSTARTDATE,T3.FADJDAYS,T3.FBASEADJQTY,T3.FADJTYPE,T1.FRELATIONENTRYID AS DBillEId,T1.FENTRYID as RowPkId,ISNULL(T6.FADJUSTSTATUS,'N') FADJUSTSTATUS ");
            sb.AppendLine(" FROM T_MRP_COMPUTEBILL T0 ");
            // Only the listed exception types and the five source form ids are kept. T2 then
            // limits rows to materials whose planning strategy is '1' or '0'.
            sb.AppendLine(" INNER JOIN T_MRP_EXCEPTIONDATA T1 ON T1.FCOMPUTEID=T0.FID AND T1.FEXCEPTIONTYPE IN('08','10','11','16','15','21','20') AND T1.FRELATIONFORMID IN('PRD_MO','PLN_PLANORDER','PUR_Requisition','SUB_SUBREQORDER','PUR_PurchaseOrder') ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALPLAN T2 ON T2.FMATERIALID=T1.FMATERIALID AND T2.FPLANNINGSTRATEGY IN ('1','0') ");
            sb.AppendLine(" INNER JOIN T_MRP_NETADJUSTDATA T3 ON T3.FENTRYID=T1.FENTRYID AND T3.FCOMPUTEID=T0.FID ");
            // The supply record must match on form, header id, entry sequence, entry id and the
            // same compute bill, which gives each exception its own supply quantities and units.
            sb.AppendLine(" INNER JOIN T_MRP_SUPPLYDATA T4 ON T4.FRELATIONFORMID=T1.FRELATIONFORMID AND T4.FRELATIONINTERID=T1.FRELATIONINTERID AND T4.FRELATIONENTRYSEQ=T1.FRELATIONENTRYSEQ ");
            sb.AppendLine(" AND T4.FRELATIONENTRYID=T1.FRELATIONENTRYID AND T4.FCOMPUTEID=T0.FID ");
            // The adjust record is a left join, so rows without one get FADJUSTSTATUS 'N' through
            // ISNULL. BuildEntryDatas later drops rows whose status is 'Y'.
            sb.AppendLine(" LEFT JOIN T_PLN_EXPMSGADJUSTRECORD T6 ON T6.FOBJECTTYPEID = T1.FRELATIONFORMID AND T6.FBILLID=T1.FRELATIONINTERID AND T6.FBILLEID=T1.FRELATIONENTRYID ");
            // The seven-day window uses the database clock through getdate(), not the system date
            // from the context.
            sb.AppendLine(" WHERE T0.FBILLNO=@FBILLNO AND T0.FCOMPUTEDATE >= (getdate() -7) ");
            List<SqlParam> paraList = new List<SqlParam>();
            paraList.Add(new SqlParam("@FBILLNO", KDDbType.AnsiString, billNo));
            // A non-blank computeId also narrows the query to that compute bill id.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                sb.AppendLine(" AND T0.FID = @FCOMPUTEID ");
                paraList.Add(new SqlParam("@FCOMPUTEID", KDDbType.AnsiString, computeId));
            }
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, paraList.ToArray());
        }
        /// <summary>
        /// 【看板】根据单据编号获取将出异常反馈数据调整并且构建单据体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billNo">单据编号</param>
        /// <returns></returns>
        public List<DynamicObject> GetExpMsgAdjustDatasFillMsg(Context ctx, string billNo,string computeId)
        {
            var datas = this.GetExpMsgAdjustDatas(ctx,billNo,computeId);
            // Filtering runs first, so rows removed for linked entries are never formatted.
            FilterDEntryByPpbom(ctx, datas);

            string adjustExpMsgStr = string.Empty;
            foreach (DynamicObject row in datas)
            {
                adjustExpMsgStr = string.Empty;
                // FADJTYPE defaults to 0. Only types present in MFGReportUtil.AdjustEnum get a
                // message; other rows keep the blank FEXPMSG from the query.
                int intAdjustType = row.GetDynamicObjectItemValue("FADJTYPE", 0);
                string adjustType = intAdjustType.ToString();
                if (MFGReportUtil.AdjustEnum.ContainsKey(intAdjustType.ToString()))
                {
                    var baseAdjQty = row.GetDynamicObjectItemValue("FBASEADJQTY", 0.0M);
                    var adjustText = MFGReportUtil.AdjustEnum[adjustType];
                    // The same integer is cast to the adjust enum to pick the message shape. The
                    // label text always comes from AdjustEnum.
                    Enu_MrpAdjustType adjustEnumType = (Enu_MrpAdjustType)intAdjustType;
                    switch (adjustEnumType)
                    {
                        case Enu_MrpAdjustType.Release://关闭
                            // A release adjustment shows the label alone.
                            adjustExpMsgStr = MFGReportUtil.AdjustEnum[adjustType];
                            break;
                        case Enu_MrpAdjustType.Modify://数量
                             // A quantity adjustment shows the localized quantity pattern, with
                             // the adjusted base quantity followed by the label.
                             adjustExpMsgStr = string.Format(ResManager.LoadKDString("数量{0}{1}", "015096000003316", SubSystemType.MFG), baseAdjQty.ToString("G0"), adjustText);
                            break;
                        default:
                            var adjDate = row.GetDynamicObjectItemValue<DateTime>("FADJDATETIME");//调整业务日期
                            var adjStartDate = row.GetDynamicObjectItemValue<DateTime>("FADJSTARTDATE");//调整开始日期
                            var startDate = row.GetDynamicObjectItemValue<DateTime>("FDATETIME");//业务日期
                            var startDate1 = startDate.ToString("yyyy/MM/dd");
                            var adjDate1 = adjDate.ToString("yyyy/MM/dd");
                            var dayNumber = row.GetDynamicObjectItemValue<decimal>("FADJDAYS");
                            // Other types read: quantity, from the business date, label, rounded
                            // days, to the adjusted business date, with dates written as
                            // yyyy/MM/dd. decimal.Round rounds half to even, so 2.5 days shows 2
                            // and 3.5 shows 4.
                            adjustExpMsgStr = string.Format(ResManager.LoadKDString("数量{0}从{1}{2}{3}天至{4}", "015096000003317", SubSystemType.MFG), baseAdjQty.ToString("G0"), startDate1, adjustText, decimal.Round(dayNumber,0), adjDate1);
                            break;
                    }                 
                    // The message is written only for known adjust types.
                    row.SetDynamicObjectItemValue("FExpMsg", adjustExpMsgStr);
                }   
            }
            // Converts the remaining rows into form entry objects and drops those already
            // adjusted.
            return  BuildEntryDatas(ctx, datas);
        }
        /// <summary>
        /// 过滤计划订单及用料清单中已关联单据分录的数据
        /// </summary>
        public virtual void FilterDEntryByPpbom(Context ctx, DynamicObjectCollection dEntrys)
        {
            // Does nothing on an empty collection. Otherwise rows are removed in place, so the
            // caller's collection itself changes.
            if (ListUtils.IsEmpty(dEntrys))
            {
                return;
            }

            // Only plan-order, PRD_PPBOM and SUB_PPBOM rows are checked; rows of other forms
            // always stay.
            var checkTypes = new HashSet<string>() { "PLN_PLANORDER", "PRD_PPBOM", "SUB_PPBOM" };

            // Iterating from the end lets RemoveAt run without shifting rows that have not been
            // visited yet.
            for (int i = dEntrys.Count - 1; i >= 0; i--)
            {
                var dEntry = dEntrys[i];
                var objType = dEntry.GetDynamicValue<string>("FOBJECTTYPEID");
                if (!checkTypes.Contains(objType))
                {
                    continue;
                }

                var billEId = dEntry.GetDynamicValue<string>("DBillEId");

                // A row is removed when its source entry id is present and is not "0". For
                // example, "0" or blank keeps the row, and "100234" removes it.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billEId) && !billEId.Equals("0"))
                {
                    dEntrys.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// 构建单据体
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryDatas">数据集合</param>
        /// <returns></returns>
        private List<DynamicObject> BuildEntryDatas(Context ctx, DynamicObjectCollection entryDatas)
        {
            // An empty input gives an empty list, not null.
            if (ListUtils.IsEmpty(entryDatas))
            {
                return new List<DynamicObject>();
            }
            // Entry objects are created from the FEntity entity of the PLN_WorkBenchExceptioninfo
            // form metadata, so their properties match that form's entry.
            var metadata = AppServiceContext.MetadataService.Load(ctx, "PLN_WorkBenchExceptioninfo", true) as FormMetadata;
            Entity entity = metadata.BusinessInfo.GetEntity("FEntity");
            List<DynamicObject> rntDatas = new List<DynamicObject>();
            foreach (DynamicObject row in entryDatas)
            {
                var adjustStatus = row.GetDynamicValue<string>("FADJUSTSTATUS");
                // Rows already adjusted ('Y') are skipped. The query maps a missing adjust record
                // to 'N', so those rows stay.
                if (adjustStatus == "Y")
                {
                    continue;
                }
                DynamicObject dynamicObject = new DynamicObject(entity.DynamicObjectType);
                dynamicObject.SetDynamicObjectItemValue("FObjectTypeId_Id", row.GetDynamicValue<string>("FOBJECTTYPEID"));
                // Bill number and entry sequence are joined as "number/seq", so bill X with
                // sequence 3 gives "X/3".
                dynamicObject.SetDynamicObjectItemValue("FBillNoSeq", row.GetDynamicValue<string>("FBillNo")+"/"+row.GetDynamicValue<string>("FBillSeq"));
                dynamicObject.SetDynamicObjectItemValue("FMATERIALID_Id", row.GetDynamicValue<long>("FMATERIALID"));
                dynamicObject.SetDynamicObjectItemValue("FUnitID_Id", row.GetDynamicValue<long>("FUnitID"));
                dynamicObject.SetDynamicObjectItemValue("FExpMsg", row.GetDynamicValue<string>("FExpMsg"));
                dynamicObject.SetDynamicObjectItemValue("FBaseUnitID1_Id", row.GetDynamicValue<long>("FBaseUnitID"));
                dynamicObject.SetDynamicObjectItemValue("FBaseBusinessQty", row.GetDynamicValue<decimal>("FBASEBUSINESSQTY"));
                rntDatas.Add(dynamicObject);
            }
            // Loading reference objects fills the FMATERIALID reference whose MsterId both
            // GetUnitConvertRates and the loop below read, so this call must come before them.
            AppServiceContext.DBService.LoadReferenceObject(ctx, rntDatas.ToArray(), entity.DynamicObjectType, false);
            //开始计算辅单位数量
            //计算差值单位与辅助单位之间的转换率
            Dictionary<string, UnitConvert> rateDatas = GetUnitConvertRates(ctx, rntDatas);
            long materialId, baseUnitId, unitId, materialMasterId;
            decimal baseBusinessQty;
            string key;
            foreach (var row in rntDatas)
            {
                materialId = row.GetDynamicValue<long>("FMATERIALID_ID");
                baseUnitId = row.GetDynamicValue<long>("FBaseUnitID1_Id");
                unitId = row.GetDynamicValue<long>("FUnitID_Id");
                materialMasterId = row.GetDynamicValue<DynamicObject>("FMATERIALID").GetDynamicValue<long>("MsterId");
                baseBusinessQty = row.GetDynamicValue<decimal>("FBaseBusinessQty");
                // A rate is looked up only when the business unit differs from the base unit. The
                // key is master_base_unit; for example, master 1001, base 5 and unit 7 give
                // "1001_5_7".
                if (unitId != baseUnitId)
                {
                    key = materialMasterId + "_" + baseUnitId + "_" + unitId;
                    if (rateDatas.ContainsKey(key))
                    {
                        // The rate stored for that key is applied to the base quantity. With no
                        // rate, or with equal units, the base quantity is copied unchanged.
                        baseBusinessQty = rateDatas[key].ConvertQty(baseBusinessQty, "");
                    }
                }
                //计算业务数量
                row.SetDynamicObjectItemValue("FBusinessQty", baseBusinessQty);
            }

            // The returned objects hold both the base quantity and the converted business
            // quantity.
            return rntDatas;
        }
        /// <summary>
        ///  【看板】返回运算单据信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt">单据日期</param>
        /// <param name="billNo">单据编号</param>
        /// <param name="directionType">方向类型:0-查询最后一首单据,1-查询当前单据的上一首单据,2-查询当前单据的下一首单据 </param>
        /// <returns></returns>
        public JSONObject GetBillNo(Context ctx, DateTime dt, string billNo, int directionType)
        {
            JSONObject jo = new JSONObject();
            // Direction must be 0, 1 or 2, and directions 1 and 2 need a current bill number.
            // Otherwise an empty JSON object comes back.
            if (directionType < 0 || directionType > 2 || (directionType != 0 && StringUtils.IsEmpty(billNo)))
            {
                return jo;
            }
            StringBuilder sb = new StringBuilder();
            List<SqlParam> paraList = new List<SqlParam>();
            // TOP 1 over a distinct set of compute bills that have at least one qualifying
            // exception. The joins follow GetExpMsgAdjustDatas, but the type list has no '08'.
            sb.AppendLine(" SELECT TOP 1 FID,FBILLNO,FCOMPUTEDATE,FNAME FROM ( ");
            sb.AppendLine("      SELECT DISTINCT T1.FID,T1.FBILLNO,T1.FCOMPUTEDATE,T3.FNAME ");
            sb.AppendLine("      FROM T_MRP_COMPUTEBILL T1  ");
            sb.AppendLine("      INNER JOIN T_PLN_MRPPLANAREAOPTION T2 ON T1.FPLANSCHEMAID = T2.FID  ");
            sb.AppendLine("      LEFT JOIN T_SEC_USER T3 ON T3.FUSERID = T1.FCREATORID ");
            sb.AppendLine("      INNER JOIN T_MRP_EXCEPTIONDATA T4 ON T4.FCOMPUTEID=T1.FID AND T4.FEXCEPTIONTYPE IN('10','11','16','15','21','20') AND T4.FRELATIONFORMID IN('PRD_MO','PLN_PLANORDER','PUR_Requisition','SUB_SUBREQORDER','PUR_PurchaseOrder')  ");
            sb.AppendLine("      INNER JOIN T_BD_MATERIALPLAN T5 ON T5.FMATERIALID = T4.FMATERIALID AND T5.FPLANNINGSTRATEGY IN('1', '0')  ");
            sb.AppendLine("      INNER JOIN T_MRP_NETADJUSTDATA T6 ON T6.FENTRYID = T4.FENTRYID AND T6.FCOMPUTEID = T1.FID  ");
            sb.AppendLine("      WHERE 1=1 ");
            // Bills need FISSIMCAL '0' and status 3, a plan area whose demand or supply
            // organisation is the current one, and a compute date within seven days by the
            // database clock.
            sb.AppendLine("          AND T1.FISSIMCAL='0'  ");
            sb.AppendLine("          AND T1.FSTATUS = 3  ");
            sb.AppendLine("          AND (T2.FDEMANDORGID = @CurrentOrdId OR T2.FSUPPLYORGID = @CurrentOrdId ) ");
            sb.AppendLine("          AND T1.FCOMPUTEDATE >= (getdate() -7) ");
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            // For directions 1 and 2 the current bill is excluded, and the compute date is bounded
            // by dt: at or before it for 1, at or after it for 2.
            if (directionType != 0)
            {
                sb.AppendLine("      AND T1.FBILLNO <> @FBILLNO  ");
                sb.AppendFormat("    AND T1.FCOMPUTEDATE {0} @FCOMPUTEDATE  ", directionType == 1 ? "<=" : ">=").AppendLine();
                paraList.Add(new SqlParam("@FBILLNO", KDDbType.AnsiString, billNo));
                paraList.Add(new SqlParam("@FCOMPUTEDATE", KDDbType.DateTime, dt));
            }
            sb.AppendLine(" ) T ");
            // Direction 2 sorts ascending to take the nearest later bill; 0 and 1 sort descending
            // to take the newest or the nearest earlier one. Ties on date go to the lowest bill
            // number. Example: bills at t1<t2<t3 with the current one at t2 give t1 for direction
            // 1 and t3 for direction 2.
            sb.AppendFormat(" ORDER BY T.FCOMPUTEDATE {0} ,FBILLNO ASC ", directionType == 2 ? "ASC" : "DESC");
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, paraList.ToArray());
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return jo;
            }
            var entry = dynamicObjectCollection.FirstOrDefault();
            // The JSON always uses the keys BillNo, BillDate, UserName and FID, read from the
            // first row.
            jo.Put("BillNo", entry.GetDynamicValue<string>("FBILLNO"));
            jo.Put("BillDate", entry.GetDynamicValue<string>("FCOMPUTEDATE"));
            jo.Put("UserName", entry.GetDynamicValue<string>("FNAME"));
            jo.Put("FID", entry.GetDynamicValue<string>("FID"));
            return jo;
        }

        /// <summary>
        /// 【看板】返回运算单据信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billNo">单据编号</param>
        /// <returns></returns>
        public JSONObject GetBillNo(Context ctx, string billNo)
        {
            JSONObject jo = new JSONObject();
            // A blank bill number returns an empty JSON object.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo))
            {
                return jo;
            }
            StringBuilder sb = new StringBuilder();
            List<SqlParam> paraList = new List<SqlParam>();
            // An exact lookup with the same status, FISSIMCAL and organisation rules, but without
            // the seven-day window or the exception join, so a bill older than a week or one with
            // no exceptions is still found.
            sb.AppendLine(" SELECT T1.FID,T1.FBILLNO,T1.FCOMPUTEDATE,T3.FNAME ");
            sb.AppendLine(" FROM T_MRP_COMPUTEBILL T1  ");
            sb.AppendLine(" INNER JOIN T_PLN_MRPPLANAREAOPTION T2 ON T1.FPLANSCHEMAID = T2.FID  ");
            sb.AppendLine(" LEFT JOIN T_SEC_USER T3 ON T3.FUSERID = T1.FCREATORID ");
            sb.AppendLine(" WHERE 1=1 ");
            sb.AppendLine("     AND T1.FISSIMCAL='0'  ");
            sb.AppendLine("     AND T1.FSTATUS = 3  ");
            sb.AppendLine("     AND (T2.FDEMANDORGID = @CurrentOrdId OR T2.FSUPPLYORGID = @CurrentOrdId )  ");
            sb.AppendLine("     AND T1.FBILLNO = @FBILLNO ");
            paraList.Add(new SqlParam("@CurrentOrdId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            paraList.Add(new SqlParam("@FBILLNO", KDDbType.AnsiString, billNo));
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, paraList.ToArray());
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return jo;
            }
            // Fills the same four keys as the directional overload.
            var entry = dynamicObjectCollection.FirstOrDefault();
            jo.Put("BillNo", entry.GetDynamicValue<string>("FBILLNO"));
            jo.Put("BillDate", entry.GetDynamicValue<string>("FCOMPUTEDATE"));
            jo.Put("UserName", entry.GetDynamicValue<string>("FNAME"));
            jo.Put("FID", entry.GetDynamicValue<string>("FID"));
            return jo;
        }


        /// <summary>
        /// 【看板】获取不同转换率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entrys"></param>
        /// <returns></returns>
        private Dictionary<string, UnitConvert> GetUnitConvertRates(Context ctx, List<DynamicObject> entrys)
        {
            var datas = new List<string>();
            long baseUnitId, unitId, materialMasterId;
            string key;
            foreach (var row in entrys)
            {
                baseUnitId = row.GetDynamicValue<long>("FBaseUnitID1_Id");
                unitId = row.GetDynamicValue<long>("FUnitID_Id");
                // MsterId is read from the material reference loaded in BuildEntryDatas, so this
                // must run after LoadReferenceObject.
                materialMasterId = row.GetDynamicValue<DynamicObject>("FMATERIALID").GetDynamicValue<long>("MsterId");
                //转换单位不同
                if (baseUnitId != unitId)
                {
                    // Keys use the same master_base_unit format as BuildEntryDatas, so the lookups
                    // there match. Rows with equal units add no key, and repeated keys are passed
                    // as they are.
                    key = materialMasterId + "_" + baseUnitId + "_" + unitId;
                    datas.Add(key);
                }
            }
            
            // BuildEntryDatas checks ContainsKey, so any key missing from the returned dictionary
            // leaves that row's base quantity unchanged.
            return AppServiceContext.CommonService.GetUnitConvertRates(ctx, datas);
        }
    }
}
