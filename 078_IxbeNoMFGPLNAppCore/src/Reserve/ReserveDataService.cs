/*
 * Reads and writes planning reservation data through the platform's app services and direct SQL.
 * Saving splits reservation link objects by their dynamic object type, assigns keys and persists
 * each group. Deleting links clears their cache first, then removes entry rows before header rows
 * in one batch. Conversion log cleanup gathers log ids from two independent checks into one set
 * and passes them to this class's DeleteConvertLog. Status updates use a single UPDATE for one
 * entry and a temp-table MERGE for several.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 占用库存数据库访问层
    /// </summary>
    public partial class ReserveDataService : AppServerObject
    {
        /// <summary>
        /// Internal, so only code in the same assembly can create it; the context passed here is
        /// the one every query below runs under.
        /// </summary>
        internal ReserveDataService(Context ctx) : base(ctx)
        {
        }

        /// <summary>
        /// 表名,只读
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINK
        {
            // Returned as a constant; being virtual, a derived class can point callers at a
            // different table.
            get { return "T_PLN_RESERVELINK"; }
        }

        /// <summary>
        /// 表名,只读
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINKENTRY
        {
            get { return "T_PLN_RESERVELINKENTRY"; }
        }

        /// <summary>
        /// 物料缓存对象
        /// </summary>
        private Dictionary<long, DynamicObject> materalCache = new Dictionary<long, DynamicObject>();

        private FormMetadata materalMeta;

        /// <summary>
        /// 损耗率计算类型缓存对象
        /// </summary>
        private Dictionary<long, Enu_ScrapRateType> scrapRateTypeCache = new Dictionary<long, Enu_ScrapRateType>();

        /// <summary>
        /// 保存动态对象预留关系
        /// </summary>
        /// <param name="reserveLinks"></param>
        /// <returns></returns>
        public DynamicObject[] ReserveLinkSave(DynamicObject[] reserveLinks)
        {
            // AutoSetPrimaryKey and SaveData each take one object type per call, so a mixed array
            // is split; for example, three links of type A and two of type B give two rounds of
            // key setting and saving.
            var query = from p in reserveLinks
                        group p by p.DynamicObjectType;
            foreach (var item in query)
            {
                var newList = item.ToArray();
                // 设置主键,如果为物理表
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, newList, item.Key);
                // 保存事务性数据
                MFGDataManagerUtil.SaveData(this.Context, newList, item.Key, true, true);
            }
            // The same array instance comes back, so callers see whatever the save calls set on
            // its elements.
            return reserveLinks;
        }

        /// <summary>
        /// 4.删除预留关系
        /// </summary>
        /// <param name="linkIds">主键ID集合</param>
        /// <returns></returns>
        public void DeleteReserveLink(IEnumerable<object> linkIds, FormMetadata LinkMetaData)
        {
            // With no ids the method returns before touching metadata or building SQL.
            if (ListUtils.IsEmpty(linkIds))
            {
                return;
            }
            List<KeyValuePair<string, List<SqlParam>>> parameters = new List<KeyValuePair<string, List<SqlParam>>>();
            // Entities are taken by position: index 0 is used as the header table and index 1 as
            // the entry table, so the metadata must list them in that order.
            Entity linkEntity = LinkMetaData.BusinessInfo.GetEntity(0);
            Entity linkEntryEntity = LinkMetaData.BusinessInfo.GetEntity(1);
            // Each id is unboxed straight to long, so ids must arrive boxed as long; duplicates
            // are dropped, e.g. {5, 5, 7} becomes {5, 7}.
            long[] linkids = linkIds.Select(p => (long)p).ToList().Distinct().ToArray();
            // 清缓存
            MFGDataManagerUtil.ClearCache(this.Context, LinkMetaData.BusinessInfo.GetDynamicObjectType(), linkids);
            // Builds the SELECT over the @FID table parameter, sized by the number of distinct
            // ids; both statements embed this same fragment.
            string parameterName = StringUtils.GetSqlWithCardinality(linkids.Length, "@FID", 1, false);
            // The correlated EXISTS removes every row whose FID appears in the parameter table.
            string deleteVoucherSql = string.Format("DELETE FROM {0}  WHERE EXISTS ( {1}  WHERE {0}.FID = FID);", linkEntity.TableName, parameterName);
            string deleteVoucherEntrySql = string.Format("DELETE FROM {0} WHERE EXISTS (  {1}  WHERE {0}.FID = FID);", linkEntryEntity.TableName, parameterName);
            // The entry delete is queued first, so child rows go before their header rows when the
            // batch runs.
            parameters.Add(new KeyValuePair<string, List<SqlParam>>(deleteVoucherEntrySql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
            parameters.Add(new KeyValuePair<string, List<SqlParam>>(deleteVoucherSql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
            // Both statements go to the database in one batch call, each bound to the same id
            // array.
            AppServiceContext.DbUtils.ExecuteBatch(this.Context, parameters);
        }

        /// <summary>
        /// 清理转化日志
        /// 备注:
        /// 1.日志不在预留关系中需要清理
        /// 2.日志为'恢复安排'日志,对应计划订单已经下达或删除的需要清理
        /// </summary>
        public void CleanConverLog()
        {
            // A set, so a log matched by both checks below is queued for deletion only once.
            HashSet<string> needDeleteConvertIdSet = new HashSet<string>();
            // 1.按源需求清理,需删除的转化日志调用删除方法
            string sql = @" SELECT FID,FSRCDEMANDFORMID,FSRCDEMANDINTERID,FSRCDEMANDENTRYID FROM T_PLN_LINKCONVERTLOG WHERE FCONVERTTYPE <> '3' ";
            // Reads every log whose conversion type is not '3'; those of type '3' are handled by
            // the second check.
            var needDeleteRecordList = DBUtils.ExecuteDynamicObject(base.Context, sql);
            if (!ListUtils.IsEmpty(needDeleteRecordList))
            {
                // 1.1 如果日志不在预留关系中则需要删除
                var groupedNeedDeleteRecordList = needDeleteRecordList.GroupBy(g => string.Format("{0}||{1}||{2}", g.GetDynamicValue<string>("FSRCDEMANDFORMID"), g.GetDynamicValue<string>("FSRCDEMANDINTERID"), g.GetDynamicValue<string>("FSRCDEMANDENTRYID")));
                // Loads the source keys of all reservation links, to test which logs still have a
                // link.
                sql = @" SELECT FSRCFORMID,FSRCINTERID,FSRCENTRYID FROM T_PLN_RESERVELINK ";
                var reserveLinkInfoList = DBUtils.ExecuteDynamicObject(base.Context, sql);
                // Keys join form, header id and entry id with "||", e.g. "PRD_MO||1001||2002"; the
                // dictionary is used only for key lookup, and a null part formats as empty.
                var groupedReserveLinkInfoDic = reserveLinkInfoList.GroupBy(g => string.Format("{0}||{1}||{2}", g.GetDynamicValue<string>("FSRCFORMID"), g.GetDynamicValue<string>("FSRCINTERID"), g.GetDynamicValue<string>("FSRCENTRYID"))).ToDictionary(d => d.Key);
                foreach (var item in groupedNeedDeleteRecordList)
                {
                    // Matching is an exact string comparison of the combined key, so a log is kept
                    // only if some link has the same three values.
                    if (!groupedReserveLinkInfoDic.Keys.Contains(item.Key))
                    {
                        // 如果日志不在预留关系中
                        foreach (var record in item)
                        {
                            // Every log sharing the unmatched key is queued, not just one.
                            needDeleteConvertIdSet.Add(record.GetDynamicValue<string>("FID"));
                        }
                    }
                }
                // 1.备注：计算预留结果中，关系表只下层子项信息(FSRCFORMID是生产/采购订单或委外订单），转化日志表中，FSRCFORMID还是计划订单。因此所有源需求为计划订单的日志都会被清理    
            }
            // 2.按源供给是否存在清理
            // 已删除的计划订单,使用转化日志中的满足无供的日志作废
            sql = @" SELECT FID,FSRCINTERID FROM T_PLN_LINKCONVERTLOG WHERE FCONVERTTYPE = '3' AND FSRCFORMID = 'PLN_PLANORDER' ";
            // Second check: only type '3' logs whose source is a plan order.
            needDeleteRecordList = DBUtils.ExecuteDynamicObject(base.Context, sql);
            if (!ListUtils.IsEmpty(needDeleteRecordList))
            {
                // 2.1 查询计划订单,计划订单在转化日志中,
                sql = @" SELECT FID FROM T_PLN_PLANORDER WHERE FRELEASETYPE IN ('0','1','2') ";
                // Plan orders with release type 0, 1 or 2 count as still present; a log pointing
                // at any other plan order, or at one no longer in the table, is queued.
                var enableReleaseTypePlanOrderList = DBUtils.ExecuteDynamicObject(base.Context, sql);
                var groupedEnablePlanOrder = enableReleaseTypePlanOrderList.GroupBy(g => g.GetDynamicValue<string>("FID")).ToDictionary(d => d.Key);
                foreach (var item in needDeleteRecordList)
                {
                    // Compares the log's source header id with plan order FIDs, both read as
                    // strings.
                    if (!groupedEnablePlanOrder.Keys.Contains(item.GetDynamicValue<string>("FSRCINTERID")))
                    {
                        needDeleteConvertIdSet.Add(item.GetDynamicValue<string>("FID"));
                    }
                }
            }
            // The delete call is skipped when neither check found anything.
            if (!ListUtils.IsEmpty(needDeleteConvertIdSet))
            {
                this.DeleteConvertLog(needDeleteConvertIdSet.ToList());
            }
        }

        /// <summary>
        /// 获取在进行转化时可能生成预留关系的所有表名
        /// 修改为根据目标随机业务关系转换策略配置的单据类型进行框选，不必通过可预留配置进行框选,框选条件:可发布配置策略，不可发布配置策略、策略数大于0
        /// </summary>
        public List<string> GetCanReserveDemandBillInConvert()
        {
            List<string> canReserveBills = new List<string>();
            List<string> selFields = new List<string>();
            // Only these two fields are put into the sub business info, so the policy query reads
            // just them.
            selFields.Add("FCanBuildLink");
            selFields.Add("FDstFormId");
            // Restricts policies to those whose control entity is the demand entity.
            var mrpDataPolicy = LoadMrpDataMode(selFields, new List<string>() { "FDemandEntity" });
            // Policies without a CanBuildLink value count as false; target form ids are returned
            // as found, without removing duplicates.
            canReserveBills = mrpDataPolicy.Where(p => p.GetDynamicObjectItemValue<bool>("CanBuildLink", false)).Select(p => p.GetDynamicObjectItemValue<string>("DstFormId_Id", "")).ToList();
            return canReserveBills;
        }

        /// <summary>
        /// 加载数据策略配置
        /// </summary>
        /// <param name="selFields">MRP取数策略字段关键字集合</param>
        /// <param name="lstControlEntity">业务对象名集合</param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> LoadMrpDataMode(List<string> selFields, List<string> lstControlEntity)
        {
            // Metadata of the MRP data policy form, from which a narrower business info is built.
            var policyFormMeta = (AppServiceContext.MetadataService.Load(this.Context, "MRP_DATAPOLICY", true) as FormMetadata);
            BusinessInfo policyBusinessInfo = policyFormMeta.BusinessInfo.GetSubBusinessInfo(selFields);
            // Builds the table-parameter SELECT for @spFId, sized by the distinct control entity
            // count.
            string spTempTableName = StringUtils.GetSqlWithCardinality(lstControlEntity.Distinct().Count(), "@spFId", 2, true);
            QueryBuilderParemeter policyQueryBuilderPar = new QueryBuilderParemeter();
            policyQueryBuilderPar.BusinessInfo = policyBusinessInfo;
            // Only policies whose source form is the MRP calculation bill are returned.
            policyQueryBuilderPar.FilterClauseWihtKey = string.Format(" {0}='{1}' ", "FSrcFormId", "PLN_MRPCALCBILL");
            // Joins the policy's FSrcControlEntity to FId of the parameter table aliased sp, so
            // only policies for the listed control entities come back.
            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription()
            {
                TableName = spTempTableName,
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FSrcControlEntity"
            };
            policyQueryBuilderPar.ExtJoinTables.Add(extJoinTable);
            policyQueryBuilderPar.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_varchartable, lstControlEntity.Distinct().ToArray()));  //防止两个来源业务对象相同情况
            //先读缓存,没有则读数据库
            return AppServiceContext.ViewService.LoadFromCache(this.Context, policyBusinessInfo.GetDynamicObjectType(), policyQueryBuilderPar);
        }

        /// <summary>
        /// 根据单据类型获取供给优先级考虑取数策略
        /// 备注：数值越大优先级越高
        /// 没有来源对应的单据类型则按优先级0处理
        /// 1.库存99，2.生产订单90，3.委外订单80，4.采购订单60，5.请购单50，6.计划订单30，7.需求单25
        /// </summary>
        /// <param name="formId">单据编码</param>
        /// <returns>优先级 </returns>
        public int GetSupplyPriority(string formId)
        {
            // Unknown form ids fall to the default of 0; matching is case-sensitive, so "prd_mo"
            // also yields 0, while "PRD_MO" yields 90.
            int result = 0;
            switch (formId)
            {
                case "STK_Inventory": result = 99; break;
                case "PRD_MO": result = 90; break;
                case "SUB_SUBREQORDER": result = 80; break;
                case "PUR_PurchaseOrder": result = 60; break;
                case "PUR_Requisition": result = 50; break;
                case "PLN_PLANORDER": result = 30; break;
                case "PLN_REQUIREMENTORDER": result = 25; break;
                default: result = 0; break;
            }
            return result;
        }

        /// <summary>
        /// 更新预留状态
        /// </summary>
        /// <param name="reserveStatus"></param>
        /// <param name="reserveBillEntryIds"></param>
        public void UpdateReserveStatus(PLN_ReserveModel.Enu_ReserveStatus reserveStatus, IEnumerable<string> reserveBillEntryIds)
        {
            if (ListUtils.IsEmpty<string>(reserveBillEntryIds))
            {
                return;
            }
            // Each id goes through Convert.ToInt64, so a non-numeric string throws
            // FormatException; duplicates are dropped before counting.
            long[] entryIds = reserveBillEntryIds.Select(p => Convert.ToInt64(p)).Distinct().ToArray();
            StringBuilder sb = new StringBuilder();
            // With exactly one distinct id a plain UPDATE is enough and no temp table is created.
            if (entryIds.Length == 1)
            {
                // The enum's integer value is written as a quoted string, e.g. status 2 becomes
                // '2'.
                sb.AppendFormat(" Update T_PLN_RESERVEBILLENTRY SET FRESERVESTATUS='{0}' ", (int)reserveStatus).AppendLine();
                sb.AppendFormat("  WHERE FENTRYID = {0}", entryIds.FirstOrDefault());
                AppServiceContext.DBService.Execute(this.Context, sb.ToString());
                return;
            }
            // The session scope keeps the session temp table alive for the MERGE and the drop that
            // follow.
            using (new SessionScope())
            {
                // 创建临时表
                string tableName = MFGCommonUtil.CreateScopeTempTableForIndex(this.Context, entryIds, "TM_MFG_FID");
                // The MERGE matches entry rows to the temp table's FID column, which holds the
                // entry ids.
                sb.AppendFormat("  MERGE INTO T_PLN_RESERVEBILLENTRY A USING(SELECT FID FROM {0}) B ON A.FENTRYID=B.FID ", tableName);
                sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET A.FRESERVESTATUS='{0}' ", (int)reserveStatus);
                AppServiceContext.DBService.Execute(this.Context, sb.ToString());
                // The temp table is dropped right after the update.
                AppServiceContext.DBService.DropSessionTemplateTable(this.Context, tableName);
            }
        }

        /// <summary>
        /// 同步 “当前库存量不足预留时销售订单锁单” 字段
        /// </summary>
        /// <param name="lstSoEntryId">PLN_RESERVEWARNING.FPOENTRYID</param>
        public virtual void UpdateSalOrderLockFlag(List<long> lstSoEntryId)
        {
            // With no sales order entry ids the method returns without resolving the service.
            if (ListUtils.IsEmpty(lstSoEntryId))
            {
                return;
            }
            // The flag and quantity update is delegated to the reservation link query service
            // resolved from the app service context.
            AppServiceContext.GetService<IReserveLinkQueryService>().UpdateSoLockOrManualReserveFlagAndQty(this.Context, lstSoEntryId);
        }
    }
}
