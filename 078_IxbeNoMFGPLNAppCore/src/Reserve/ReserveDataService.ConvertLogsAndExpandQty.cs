/*
 * Links reservation conversion logs to bills, derives child demand quantities from parent
 * quantities, and reads BOM detail rows for bills. GetLinkConvertLogByBillInfo writes the starting
 * bills into a session temp table, joins it to T_PLN_LINKCONVERTLOG on one of three column sets,
 * and loads the matching log views by ID; the GetLinkConvertLog overloads cast those results to
 * ReserveLinkConvertLogView. GetParentWithOutFixScrapExpandNeedQty holds the usage formula.
 * GetParentExpandNeedQty and GetReleaseQtyByParentQty add fixed scrap and round it, and
 * GetParentSubQty compares two such results. GetScrapRateType caches each organization's scrap
 * formula in scrapRateTypeCache, and the GetPPbomInfo overloads map each bill to its matching
 * detail entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.Core.MFG.Utils;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留服务数据库操作扩展类
    /// </summary>
    public partial class ReserveDataService : AppServerObject
    {
        /// <summary>
        /// 获取联查转换日志
        /// </summary>
        /// <param name="billInfo">联查开始的单据</param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetLinkConvertLogByBillInfo(IEnumerable<OriBillInfo> billInfo, List<string> lstSrcFormid, int queryType = 0)
        {
            // Log IDs are gathered while the temp table exists, but the views are loaded only
            // after the table is dropped and the session scope ends.
            List<DynamicObject> reserveLinkConvertLogViews = new List<DynamicObject>();
            List<object> lstIds = new List<object>();
            StringBuilder strSql = new StringBuilder();
            // The temp table is session-scoped, so it is created, filled, queried and dropped
            // inside this one SessionScope.
            using (new SessionScope())
            {
                string billSchema = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                // Each call gets its own table name from the TM_PLN_RESERVEQUERY template; the
                // in-memory DataTable built from that name is what BulkInserts writes.
                string tableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", billSchema);
                DataTable billtable = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                //临时表插入目标数据
                foreach (var item in billInfo)
                {
                    //添加原始数据报告
                    DataRow addRow = billtable.NewRow();
                    // Each input bill always gets one row with its own form, header and entry IDs,
                    // even when some of them are blank.
                    addRow.BeginEdit();
                    addRow["FFormId"] = item.FormID;
                    addRow["FInterId"] = item.InterID;
                    addRow["FEntryId"] = item.EntryID;
                    addRow.EndEdit();
                    billtable.Rows.Add(addRow);
                    //如果是计划订单是详情 需要添加正向的日志
                    if (string.IsNullOrWhiteSpace(item.FormID))
                    {
                        // A blank FormID adds a second row with a single space in each blank
                        // column, so that rows stored with a space as the form ID can also match
                        // the join.
                        addRow = billtable.NewRow();
                        addRow["FFormId"] = ' ';
                        addRow["FInterId"] = item.InterID;
                        addRow["FEntryId"] = item.EntryID;
                        if (string.IsNullOrWhiteSpace(item.InterID))
                        {
                            addRow["FInterId"] = ' ';
                        }
                        if (string.IsNullOrWhiteSpace(item.EntryID))
                        {
                            addRow["FEntryId"] = ' ';
                        }
                        billtable.Rows.Add(addRow);
                    }
                }
                // The rows go in through one bulk insert rather than row by row, so the table is
                // filled before the join query runs.
                DBUtils.BulkInserts(this.Context, billtable);
                // The count is of input bills, not table rows, so 101 bills always get the index
                // even though blank-form bills add extra rows.
                if (billInfo.Count()>100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                
                // An empty input skips the query, leaving lstIds empty so an empty list is
                // returned.
                if (!ListUtils.IsEmpty(billInfo))
                {
                    //还查询反向的日志
                    strSql.Clear();
                    // A log can match several temp rows, for example both rows added for a
                    // blank-form bill, so distinct keeps each FId once.
                    strSql.AppendLine(" select distinct a.FId  ");
                    strSql.AppendFormat(" from T_PLN_LINKCONVERTLOG a inner join {0} b ", tableName).AppendLine();
                    switch (queryType)
                    {
                        // Type 0 (and any unknown value via default) matches the log's target
                        // bill, finding the logs that converted into the given bills.
                        case 0:
                            strSql.AppendLine(" On a.FTargetFormId=b.FFormId");
                            strSql.AppendLine(" And a.FTargetInterId=b.FInterId");
                            strSql.AppendLine(" And a.FTargetEntryId=b.FEntryId");
                            break;
                        // Type 1 matches the log's source bill, following conversions forward from
                        // the given bills.
                        case 1:
                            strSql.AppendLine(" On a.FSRCFORMID=b.FFormId");
                            strSql.AppendLine(" And a.FSRCINTERID=b.FInterId");
                            strSql.AppendLine(" And a.FSRCENTRYID=b.FEntryId");
                            break;
                        // Type 2 matches the log's source demand bill instead of its direct
                        // source.
                        case 2:
                            strSql.AppendLine(" On a.FSRCDEMANDFORMID=b.FFormId");
                            strSql.AppendLine(" And a.FSRCDEMANDINTERID=b.FInterId");
                            strSql.AppendLine(" And a.FSRCDEMANDENTRYID=b.FEntryId");
                            break;
                        default:
                            strSql.AppendLine(" On a.FTargetFormId=b.FFormId");
                            strSql.AppendLine(" And a.FTargetInterId=b.FInterId");
                            strSql.AppendLine(" And a.FTargetEntryId=b.FEntryId");
                            break;
                    }
                    //加入来源单据类型的过滤
                    if (!ListUtils.IsEmpty(lstSrcFormid))
                    {
                        // Single quotes are doubled and null IDs become empty strings before being
                        // inlined, e.g. ["A","B'C"] gives in ('A','B''C').
                        strSql.AppendFormat(" And a.FSRCFORMID in ('{0}')  ", String.Join("','", lstSrcFormid.Select(p => (p ?? string.Empty).Replace("'", "''"))));
                    }

                    // Only the FId column is read here; the full log records are loaded later
                    // through the view service.
                    using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString()))
                    {
                        while (dataReader.Read())
                        {
                            lstIds.Add(dataReader["FId"]);
                        }
                    }
                }
                //获取后删除临时表
                DBUtils.DropSessionTemplateTable(this.Context, tableName);
            }

            if (!ListUtils.IsEmpty(lstIds))
            {
                // Distinct is applied again before loading, so each log view is loaded once.
                var result = AppServiceContext.ViewService.Load(this.Context, lstIds.Distinct().ToArray(), ReserveLinkConvertLogView.DynamicObjectType);
                reserveLinkConvertLogViews.AddRange(result);
            }
            return reserveLinkConvertLogViews;
        }

        /// <summary>
        /// 获取关联转换日志RichObject
        /// </summary>
        /// <param name="billInfo">联查开始的单据</param>
        /// <returns></returns>
        public IEnumerable<ReserveLinkConvertLogView> GetLinkConvertLog(IEnumerable<OriBillInfo> billInfo, int queryType = 0)
        {
            List<ReserveLinkConvertLogView> reserveLinkConvertLogViews = new List<ReserveLinkConvertLogView>();
            // Delegates to GetLinkConvertLogByBillInfo with the bill info and query type and casts
            // each returned DynamicObject to ReserveLinkConvertLogView.
            IEnumerable<DynamicObject> dataobjects = GetLinkConvertLogByBillInfo(billInfo, queryType);
            foreach (DynamicObject item in dataobjects)
            {
                reserveLinkConvertLogViews.Add((ReserveLinkConvertLogView)item);
            }
            return reserveLinkConvertLogViews;
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="lstSrcFormId"></param>
        /// <param name="queryType"></param>
        /// <returns></returns>
        public IEnumerable<ReserveLinkConvertLogView> GetLinkConvertLog(IEnumerable<OriBillInfo> billInfo, List<string> lstSrcFormId, int queryType = 0)
        {
            List<ReserveLinkConvertLogView> reserveLinkConvertLogViews = new List<ReserveLinkConvertLogView>();
            // Same as the overload above but passes the source form IDs, limiting the logs to
            // those whose FSRCFORMID is in the list.
            IEnumerable<DynamicObject> dataobjects = GetLinkConvertLogByBillInfo(billInfo, lstSrcFormId, queryType);
            foreach (DynamicObject item in dataobjects)
            {
                reserveLinkConvertLogViews.Add((ReserveLinkConvertLogView)item);
            }
            return reserveLinkConvertLogViews;
        }
        #region 预留转换
        /// <summary>
        /// 删除预留变更日志
        /// </summary>
        /// <param name="lstLogId"></param>
        public void DeleteConvertLog(List<string> lstLogId)
        {
            // A null or empty ID list returns without touching the database.
            if (ListUtils.IsEmpty(lstLogId))
            {
                return;
            }
            // Deletion goes through the log view's DynamicObjectType, so the IDs must be primary
            // keys of that log.
            MFGDataManagerUtil.DeleteData(this.Context, lstLogId, ReserveLinkConvertLogView.DynamicObjectType);
        }
        #endregion

        /// <summary>
        /// 获取预留单的预留状态信息
        /// </summary>
        /// <param name="reserveLinkEntryData"></param>
        /// <param name="reserveStatues"></param>
        /// <returns></returns>
        public List<ReserveBillStatusInfo> GetReserveBillSatatusInfo(IEnumerable<DynamicObject> reserveLinkEntryData, Enu_ReserveStatus reserveStatues = Enu_ReserveStatus.PROVISIONAL)
        {
            List<ReserveBillStatusInfo> reserveBillStatusInfos = new List<ReserveBillStatusInfo>();
            // Entries with an empty ReserveBillInterID are dropped; each remaining entry becomes a
            // PLN_RESERVE status record carrying the given status, which defaults to PROVISIONAL.
            List<ReserveBillStatusInfo> reserveBillStatusInfosTemp = reserveLinkEntryData.Where(p => p.GetDynamicObjectItemValue("ReserveBillInterID", "") != "").Select(p => new ReserveBillStatusInfo()
            {
                FormID = "PLN_RESERVE",
                InterID = p.GetDynamicObjectItemValue("ReserveBillInterID", ""),
                EntryID = p.GetDynamicObjectItemValue("ReserveBillEntryID", ""),
                BillNo = p.GetDynamicObjectItemValue("ReserveBillNO", ""),
                ReserveStatus = reserveStatues
            }).ToList();
            if (reserveBillStatusInfosTemp.Count() > 0)
            {
                reserveBillStatusInfos.AddRange(reserveBillStatusInfosTemp);
            }
            return reserveBillStatusInfos;
        }

        /// <summary>
        /// 根据父项需求数量左兑现后，获取本次兑现数量
        /// </summary>
        /// <param name="parentQty"></param>
        /// <param name="demandLinkView"></param>
        /// <param name="yieldRate"></param>
        /// <returns></returns>
        public decimal GetParentExpandNeedQty(decimal parentQty, ReserveLinkView demandLinkView, decimal yieldRate)
        {
            decimal parentExpandNeedQty = 0;
            // Starts from the usage-based quantity without fixed scrap; the fixed scrap in base
            // units is then added once per call, however large the parent quantity is.
            parentExpandNeedQty = GetParentWithOutFixScrapExpandNeedQty(parentQty, demandLinkView, yieldRate);

            //累加损耗则后获取的本次兑现数量
            parentExpandNeedQty = parentExpandNeedQty + demandLinkView.BaseFixScrapQty;

            // The base unit supplies the rounding precision, so a missing unit is raised as a
            // business error naming the form, bill number and entry ID.
            if (ObjectUtils.IsNullOrEmpty(demandLinkView.BaseDemandUnitId))
            {
                string message = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】分录内码为{2}的基本单位为空，请检查！",
                    "0151515153522000029389", SubSystemType.MFG),
                    demandLinkView.DemandFormID_Id, demandLinkView.DemandBillNO, demandLinkView.DemandEntryID);
                throw new KDBusinessException("GetParentExpandNeedQty", message);
            }
            // Rounds away from zero at the unit precision, e.g. 28.995 with precision 2 becomes
            // 29.00.
            parentExpandNeedQty = MathUtil.Round(parentExpandNeedQty,
                (int)demandLinkView.BaseDemandUnitId.Precision, RoundMode.AwayFromZero);
            return parentExpandNeedQty;
        }

        /// <summary>
        /// 根据父项需求数量左兑现后，获取本次兑现数量
        /// （不累加损耗）
        /// </summary>
        /// <param name="parentQty"></param>
        /// <param name="demandLinkView"></param>
        /// <param name="yieldRate"></param>
        /// <returns></returns>
        public decimal GetParentWithOutFixScrapExpandNeedQty(decimal parentQty, ReserveLinkView demandLinkView, decimal yieldRate)
        {
            // A zero parent quantity returns 0 at once, before the integer-dosage override and the
            // denominator check run.
            decimal parentExpandNeedQty = parentQty;
            if (parentExpandNeedQty == 0)
            {
                return parentExpandNeedQty;
            }
            // For integer dosage the result ignores the parent quantity and yield: with a nonzero
            // parent quantity the base is 1 at 100 percent yield. The next line divides by
            // yieldRate, so a nonzero yield is required.
            if (demandLinkView.DosageType == Enu_BOMDosageType.INTEGER.ToString("D"))
            {
                parentExpandNeedQty = 1;
                yieldRate = 100;
            }

            //用量计算公式 （ 父项需求数量 * 100 / 良品率 ）* (供货比例/100)*基本分子/基本分母  * [1 +/-损耗率/100]
            parentExpandNeedQty = parentExpandNeedQty * 100 / yieldRate;

            string message;
            // A zero base denominator would divide by zero in the ratio below, so it is raised as
            // a business error.
            if (demandLinkView.BaseDenominator == 0)
            {
                message = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】分录内码为{2}的基本单位分母为0，请检查！",
                    "0151515153522000029390", SubSystemType.MFG),
                    demandLinkView.DemandFormID_Id, demandLinkView.DemandBillNO, demandLinkView.DemandEntryID);
                throw new KDBusinessException("GetParentExpandNeedQty", message);
            }

            // A supply ratio of zero or less is treated as 100 percent, e.g. 0 leaves the quantity
            // unchanged and 60 keeps 60 percent of it.
            decimal supRate = demandLinkView.SupRate <= 0 ? 100 : demandLinkView.SupRate;
            // Worked example: parent 10, yield 80 gives 10*100/80 = 12.5; supply 100, numerator 2,
            // denominator 1 gives 25.
            parentExpandNeedQty = parentExpandNeedQty * (supRate / 100) * demandLinkView.BaseNumerator / demandLinkView.BaseDenominator;

            // The scrap formula is a per-organization setting read through the cache, so it is
            // looked up by the demand organization.
            Enu_ScrapRateType scrapRateType = GetScrapRateType(demandLinkView.DemandOrgID_Id);
            if (scrapRateType == Enu_ScrapRateType.DIVISION_BYa1)
            {
                // Division mode treats the scrap rate as a share of the gross quantity: 25 / (1 -
                // 4/100) = 26.0416…; a rate of 100 would divide by zero.
                parentExpandNeedQty /= 1 - demandLinkView.ScrapRate / 100;
            }
            else
            {
                // Multiplication mode, the fallback for any other setting: 25 * (1 + 4/100) = 26.
                parentExpandNeedQty *= 1 + demandLinkView.ScrapRate / 100;
            }

            return parentExpandNeedQty;
        }

        /// <summary>
        /// 根据父项数量、用量、良率、单位换算信息获取需求的需求数量和单位
        /// </summary>
        /// <returns></returns>
        public decimal GetReleaseQtyByParentQty(decimal parentQty, ReserveLinkView demandLinkView, decimal yieldRate)
        {
            decimal parentExpandNeedQty = 0;
            // Computes both a rounded quantity without fixed scrap and a rounded quantity with it,
            // then picks one by comparing against the demand's existing base quantity.
            parentExpandNeedQty = GetParentWithOutFixScrapExpandNeedQty(parentQty, demandLinkView, yieldRate);

            //不带损耗的
            decimal deNotWithScrap = MathUtil.Round(parentExpandNeedQty,
                (int)demandLinkView.BaseDemandUnitId.Precision, RoundMode.AwayFromZero);
            //累加损耗
            parentExpandNeedQty += demandLinkView.BaseFixScrapQty;
            //取最靠近的
            parentExpandNeedQty = MathUtil.Round(parentExpandNeedQty,
                (int)demandLinkView.BaseDemandUnitId.Precision, RoundMode.AwayFromZero);
            //这种情况就是需求数量并没有损耗
            if (parentExpandNeedQty < demandLinkView.BaseDemandQty)
            {
                // If the quantity including fixed scrap is still below BaseDemandQty, the demand
                // is taken as having no scrap and the rounded quantity without scrap is returned,
                // e.g. 26 + 3 = 29 below a demand of 30 returns 26.
                parentExpandNeedQty = deNotWithScrap;
            }

            return parentExpandNeedQty;
        }

        /// <summary>
        /// 获取父项发生变更的 需求减少量
        /// </summary>
        /// <param name="oldParentQty">原父项数量</param>
        /// <param name="newParentQty">新父项数量</param>
        /// <param name="demandLinkView"></param>
        /// <param name="yieldRate">父项良品率</param>
        /// <returns>需求变化量</returns>
        public decimal GetParentSubQty(decimal oldParentQty, decimal newParentQty, ReserveLinkView demandLinkView, decimal yieldRate)
        {
            // The result is the size of the change, without its direction: growth and shrinkage
            // both give a non-negative number.
            decimal needSubQty = 0;

            // Both quantities include fixed scrap and rounding, so the fixed scrap cancels out
            // when both parent quantities are nonzero.
            decimal oldParentExpandNeedQty = GetParentExpandNeedQty(oldParentQty, demandLinkView, yieldRate);

            decimal newParentExpandNeedQty = GetParentExpandNeedQty(newParentQty, demandLinkView, yieldRate);
            //存在整数的情况
            if (demandLinkView.DosageType == Enu_BOMDosageType.INTEGER.ToString("D") && newParentQty <= 0)
            {
                // With integer dosage a negative parent quantity still expands to 1, so the old
                // quantity is taken in full rather than a difference.
                needSubQty = oldParentExpandNeedQty;
            }
            else if (oldParentExpandNeedQty >= newParentExpandNeedQty)
            {
                // Reduction case, e.g. old 29 and new 16 give 13.
                needSubQty = oldParentExpandNeedQty - newParentExpandNeedQty;
            }
            else
            {
                // Increase case, returned as a positive amount the same way, e.g. old 16 and new
                // 29 give 13.
                needSubQty = newParentExpandNeedQty - oldParentExpandNeedQty;
            }

            return needSubQty;
        }

        /// <summary>
        /// 获取组织损耗计算方式
        /// </summary>
        /// <returns></returns>
        public Enu_ScrapRateType GetScrapRateType(long orgId)
        {
            // MULTIPLY_BY1 is the starting value, and the profile lookup below also passes 1 as
            // its default.
            Enu_ScrapRateType scrapRateType = Enu_ScrapRateType.MULTIPLY_BY1;
            // Values are kept in scrapRateTypeCache by organization ID, so each organization reads
            // the system profile only once while the cache lives.
            if (scrapRateTypeCache.Keys.Contains(orgId))
            {
                scrapRateType = scrapRateTypeCache[orgId];
            }
            else
            {
                // Reads the LossFormula integer from the MFG_EngParameter profile for the
                // organization and casts it directly to Enu_ScrapRateType.
                scrapRateType = (Enu_ScrapRateType)AppServiceContext.GetMFGService<ICommonService>().
                    GetSystemProfile<int>(Context, orgId, "MFG_EngParameter", "LossFormula", 1);
                scrapRateTypeCache[orgId] = scrapRateType;
            }
            return scrapRateType;
        }

        /// <summary>
        /// 获取ppbom详情
        /// </summary>
        /// <param name="ppbomInfo"></param>
        /// <returns></returns>
        public Dictionary<OriBillInfo, DynamicObject> GetPPbomInfo(IEnumerable<OriBillInfo> ppbomInfo)
        {
            // Keys are the caller's OriBillInfo items and values are single detail entry rows;
            // bills whose header or entry is not found are left out.
            Dictionary<OriBillInfo, DynamicObject> ppbomData = new Dictionary<OriBillInfo, DynamicObject>();
            if (ListUtils.IsEmpty(ppbomInfo))
            {
                return ppbomData;
            }
            // Bills are grouped by form ID because each form needs its own metadata, detail entity
            // key and field list.
            var ppbomGroup = ppbomInfo.GroupBy(p => p.FormID);
            foreach (var item in ppbomGroup)
            {
                List<string> fields = new List<string>();
                string detailKey = string.Empty;
                // Form metadata is loaded once per form ID group, not once per bill.
                FormMetadata ppbomMeta = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, item.Key);
                fields.Add("FId");
                // PRD_PPBOM and SUB_PPBOM read PPBomEntry with ratio, scrap, need, picked and
                // return quantities; the two use different letter case for the denominator field
                // key.
                if (StringUtils.EqualsIgnoreCase(item.Key, "PRD_PPBOM"))
                {
                    detailKey = "PPBomEntry";
                    fields.Add("FBaseNumerator");
                    fields.Add("FBASEDENOMINATOR");
                    fields.Add("FScrapRate");
                    fields.Add("FBaseFixScrapQTY");
                    fields.Add("FBaseNeedQty");
                    fields.Add("FBasePickedQty");
                    fields.Add("FBaseGoodReturnQty");
                    fields.Add("FBaseIncDefectReturnQty");
                }
                else if (StringUtils.EqualsIgnoreCase(item.Key, "SUB_PPBOM"))
                {
                    detailKey = "PPBomEntry";
                    fields.Add("FBaseNumerator");
                    fields.Add("FBaseDenominator");
                    fields.Add("FScrapRate");
                    fields.Add("FBaseFixScrapQTY");
                    fields.Add("FBaseNeedQty");
                    fields.Add("FBasePickedQty");
                    fields.Add("FBaseGoodReturnQty");
                    fields.Add("FBaseIncDefectReturnQty");
                }
                else if (StringUtils.EqualsIgnoreCase(item.Key, "PLN_PLANORDER"))
                {
                    // Plan orders read PLBOMENTRY with only ratio and scrap fields, so need and
                    // pick quantities are absent from their rows; any other form gets no detail
                    // key and only FId.
                    detailKey = "PLBOMENTRY";
                    fields.Add("FBaseNumerator");
                    fields.Add("FBASEDENOMINATOR");
                    fields.Add("FScrapRate");
                    fields.Add("FBaseFixScrapQTY");
                }
                object[] busInfoidArry = item.Select(p => (object)p.InterID).ToArray();
                // Only the listed fields are loaded, through a sub-business-info object type, to
                // keep the loaded objects small.
                DynamicObject[] ppBomDyns = AppServiceContext.ViewService.Load(this.Context, busInfoidArry, ppbomMeta.BusinessInfo.GetSubBusinessInfo(fields).GetDynamicObjectType());

                foreach (var siItem in item)
                {
                    // Matching compares Id as a string with InterID, taking the first loaded
                    // header that matches.
                    var result = ppBomDyns.Where(p => p.GetDynamicObjectItemValue("Id", "") == siItem.InterID).FirstOrDefault();
                    if (result != null)
                    {
                        // A header with no detail collection or an empty one is skipped, so that
                        // bill gets no entry.
                        DynamicObjectCollection ppBomDetailDyns = result[detailKey] as DynamicObjectCollection;
                        if (ListUtils.IsEmpty(ppBomDetailDyns))
                        {
                            continue;
                        }
                        // The detail row is found by comparing each entry's Id as a string with
                        // EntryID.
                        var ppBomDetailDyn = ppBomDetailDyns.Where(p => p.GetDynamicObjectItemValue("Id", "") == siItem.EntryID).FirstOrDefault();
                        if (ppBomDetailDyn != null)
                        {
                            // An item that is equal to an earlier key overwrites that earlier
                            // entry instead of adding a new one.
                            ppbomData[siItem] = ppBomDetailDyn;
                        }
                    }
                }
            }
            return ppbomData;
        }

        /// <summary>
        /// 获取ppbom详情
        /// </summary>
        /// <param name="ppbomInfo"></param>
        /// <returns></returns>
        public Dictionary<OriBillInfo, DynamicObject> GetPPbomInfo(IEnumerable<OriBillInfo> ppbomInfo, List<DynamicObject> ppBomData)
        {
            Dictionary<OriBillInfo, DynamicObject> ppbomData = new Dictionary<OriBillInfo, DynamicObject>();
            // When no preloaded data is supplied, the loading overload is used, so the two
            // overloads give the same mapping.
            if (ListUtils.IsEmpty(ppBomData))
            {
                return GetPPbomInfo(ppbomInfo);
            }
            // The preloaded objects are used as they are: they must already hold the detail
            // collection named by detailKey for their form.
            var ppbomGroup = ppbomInfo.GroupBy(p => p.FormID);

            foreach (var item in ppbomGroup)
            {
                string detailKey = string.Empty;
                // Same detail keys as the loading overload; an unrecognised form leaves the key
                // empty.
                if (StringUtils.EqualsIgnoreCase(item.Key, "PRD_PPBOM"))
                {
                    detailKey = "PPBomEntry";
                }
                else if (StringUtils.EqualsIgnoreCase(item.Key, "SUB_PPBOM"))
                {
                    detailKey = "PPBomEntry";
                }
                else if (StringUtils.EqualsIgnoreCase(item.Key, "PLN_PLANORDER"))
                {
                    detailKey = "PLBOMENTRY";
                }

                foreach (var siItem in item)
                {
                    // Looks up the header in the supplied list by string Id; bills with no
                    // matching header are skipped.
                    DynamicObject ppBomDyn = ppBomData.FirstOrDefault(p => p.GetDynamicObjectItemValue("Id", "") == siItem.InterID);
                    if (ppBomDyn == null)
                    {
                        continue;
                    }
                    DynamicObjectCollection ppBomDetailDyns = ppBomDyn[detailKey] as DynamicObjectCollection;

                    // Detail collections that are missing or of another type are both skipped.
                    if (ppBomDetailDyns == null || ListUtils.IsEmpty(ppBomDetailDyns))
                    {
                        continue;
                    }
                    // Matches the detail row by string Id against EntryID, as the loading overload
                    // does.
                    var ppBomDetailDyn = ppBomDetailDyns.Where(p => p.GetDynamicObjectItemValue("Id", "") == siItem.EntryID).FirstOrDefault();
                    if (ppBomDetailDyn != null)
                    {
                        // An item equal to an earlier key replaces that earlier entry.
                        ppbomData[siItem] = ppBomDetailDyn;
                    }
                }
            }

            return ppbomData;
        }
    }
}
