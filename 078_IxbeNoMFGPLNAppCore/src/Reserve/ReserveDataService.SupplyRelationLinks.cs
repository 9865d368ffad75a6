/*
 * Finds reserve link records tied to a set of source document keys (form id, header id, entry id)
 * and loads them as data objects. Most lookups write the keys into a session temp table through
 * CreateReserveQuryTempTable. They join that table against the reserve link header table or its
 * entry table, with one key triple per UNION ALL branch, collect FId values, drop the temp table
 * inside the SessionScope, and then load the distinct ids. GetAllRelationLinkViewInReserve picks a
 * lookup from the form ids of the input and turns the result into ReserveLinkView objects.
 * GetEmptySrcReserveLinkIds widens a list of link ids by following parent relations reached from
 * the supply documents of those links.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 需求预留服务类
    /// </summary>
    public partial class ReserveDataService : AppServerObject
    {
        /// <summary>
        /// 获取所有关联关系的Links
        /// </summary>
        /// <param name="srcBillInfo"></param>
        /// <param name="linkBusinessInfo"></param>
        /// <returns></returns>
        public List<ReserveLinkView> GetAllRelationLinkViewInReserve(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo,bool isGetCache = false)
        {
            // The list starts empty and is returned unchanged when no link objects are found, so
            // callers get an empty list.
            List<ReserveLinkView> lstReserveLinkViews = new List<ReserveLinkView>();
            DynamicObject[] linkDyos = null;

            // 可指定类型
            // (预留界面) : 采购申请\采购订单\库存\完工入库\入库
            List<string> lstSupplyFormId = new List<string> { "PUR_Requisition", "PUR_PurchaseOrder", "STK_Inventory", "PRD_INSTOCK", "STK_InStock" };

            // (预留界面) : 生产计划单\采购申请\采购订单\库存\完工入库\入库
            List<string> lstPlanSupplyFormId = new List<string> { "PLN_PLANORDER", "PUR_Requisition", "PUR_PurchaseOrder", "STK_Inventory", "PRD_INSTOCK", "STK_InStock" };

            // (预留界面) : 生产订单 + 库存\完工入库
            List<string> lstMoSupplyFormId = new List<string> { "PRD_MO", "STK_Inventory", "PRD_INSTOCK" };
            // Used only to require that a selection containing production orders also holds at
            // least one inventory or finished-goods receipt row.
            List<string> lstInvSupplyFormId = new List<string> { "STK_Inventory", "PRD_INSTOCK" };

            // 获取需求对应的供应单
            if (srcBillInfo.All(p => lstSupplyFormId.Contains(p.FormID)))
            {
                // Every row is a purchase requisition, purchase order, inventory, finished-goods
                // receipt or stock receipt, so links are found by supply or stock key. An empty
                // input also lands here, because All is true for no elements, and
                // GetSupplyRelationLink then returns an empty array.
                linkDyos = this.GetSupplyRelationLink(srcBillInfo, linkBusinessInfo);
            }
            // 计划订单与其他供应混合时按供应查找
            else if (srcBillInfo.All(p => lstPlanSupplyFormId.Contains(p.FormID))
                && !srcBillInfo.All(p => p.FormID.EqualsIgnoreCase("PLN_PLANORDER")))
            {
                // Reached only when the first test failed, so at least one row is PLN_PLANORDER
                // and, by the second condition, at least one row is another supply form. For
                // example, {PLN_PLANORDER, PUR_PurchaseOrder} is searched as supply, while
                // {PLN_PLANORDER} alone falls through to the demand-supply lookup.
                linkDyos = this.GetSupplyRelationLink(srcBillInfo, linkBusinessInfo);
            }
            else if (srcBillInfo.All(p => lstMoSupplyFormId.Contains(p.FormID))
                && srcBillInfo.Any(p => lstInvSupplyFormId.Contains(p.FormID)))
            {
                // Here at least one row is PRD_MO, since otherwise the first test would have
                // passed, and at least one row is STK_Inventory or PRD_INSTOCK, e.g. {PRD_MO,
                // STK_Inventory}. A lone PRD_MO skips this branch and is handled as demand.
                linkDyos = this.GetSupplyRelationLink(srcBillInfo, linkBusinessInfo);
            }
            else
            {
                // 获取需求对应的供应单
                // 生产订单，生产用料清单，委外订单，委外用料清单，计划订单
                List<string> lstDSRelationFormId = new List<string> { "PRD_MO", "PRD_PPBOM", "SUB_SUBREQORDER", "SUB_PPBOM", "PLN_PLANORDER" };
                if (srcBillInfo.All(p => lstDSRelationFormId.Contains(p.FormID)))
                {
                    // These demand-side forms are matched as supply, as parent and as demand of a
                    // link, and referenced data is loaded with the objects.
                    linkDyos = this.GetDemandSupplyRelationLink(srcBillInfo, linkBusinessInfo, true);
                }
                else
                {
                    // Any other mix, such as one containing a form outside every list, goes to the
                    // general lookup without reference data.
                    linkDyos = this.GetAllRelationLinkForService(srcBillInfo, linkBusinessInfo, false);
                }
            }

            if (!linkDyos.IsEmpty())
            {
                // Conversion runs only when link objects were found.
                lstReserveLinkViews = this.CastDynamicObjectToReserveLinkView(linkDyos);
            }

            return lstReserveLinkViews;
        }

        /// <summary>
        /// Returns link objects whose entry rows name one of the given keys either as the supply
        /// document or as the stock document. Ids are read inside the SessionScope. Loading happens
        /// afterwards and reads through the cache when isGetCache is true.
        /// </summary>
        public DynamicObject[] GetSupplyRelationLink(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool isGetCache = false)
        {
            List<object> lstId = new List<object>();
            DynamicObject[] dynamicObject = new List<DynamicObject>().ToArray();
            // Empty input returns the empty array before any temp table is created.
            if (srcBillInfo.IsEmpty()) return dynamicObject;
            using (new SessionScope())
            {
                // 写入TempTable
                string sessionBillTable = CreateReserveQuryTempTable(srcBillInfo);

                StringBuilder linkBillSql = new StringBuilder();
                linkBillSql.Clear();
                // The first branch matches the supply key columns and the second matches the stock
                // key columns. UNION ALL keeps duplicates, so a link matching both ways, or
                // through several entry rows, yields the same FId more than once; Distinct removes
                // these before loading.
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.fsupplyformid=b.FFormId");
                linkBillSql.AppendLine(" and a.fsupplyinterid=b.FInterId");
                linkBillSql.AppendLine(" and a.fsupplyentryid=b.FEntryId ");
                linkBillSql.AppendLine("  UNION ALL  ");
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.FSTOCKFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FSTOCKINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FSTOCKENTRYID=b.FEntryId ");

                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, linkBillSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        lstId.Add(dataReader["FId"]);
                    }
                }

                // The temp table is dropped after the reader is disposed, because the ids are
                // already held in lstId.
                DBUtils.DropSessionTemplateTable(this.Context, sessionBillTable);
            }

            if (isGetCache)
            {
                // Both load paths receive each distinct header id once and use the object type
                // taken from linkBusinessInfo.
                dynamicObject = AppServiceContext.ViewService.LoadWithCache(this.Context, lstId.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType(), true, null).ToArray();
            }
            else
            {
                dynamicObject = AppServiceContext.ViewService.Load(this.Context, lstId.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType());
            }

            return dynamicObject;
        }

        /// <summary>
        /// 基于当前单据获取需求及关联的供应单
        /// </summary>
        /// <param name="srcBillInfo"></param>
        public DynamicObject[] GetDemandSupplyRelationLink(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool loadReferenceData)
        {
            List<object> lstId = new List<object>();
            DynamicObject[] linkDyos = new List<DynamicObject>().ToArray();
            // Empty input returns the empty array before any temp table is created.
            if (srcBillInfo.IsEmpty()) return linkDyos;
            using (new SessionScope())
            {
                // 写入TempTable
                string sessionBillTable = this.CreateReserveQuryTempTable(srcBillInfo);

                // 1) 需求关联需求
                // 2) 需求自身作为供应
                StringBuilder linkBillSql = new StringBuilder();
                linkBillSql.Clear();
                // Three branches are combined: entry rows whose supply key matches, so the bill
                // serves as supply; header rows whose parent key matches; and header rows whose
                // demand key matches. As in the supply lookup, UNION ALL may repeat ids.
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.fsupplyformid=b.FFormId");
                linkBillSql.AppendLine(" and a.fsupplyinterid=b.FInterId");
                linkBillSql.AppendLine(" and a.fsupplyentryid=b.FEntryId ");
                linkBillSql.AppendLine("  UNION ALL  ");
                linkBillSql.AppendFormat("select  a.FId from {0} a ", this.TABLE_PLN_RESERVELINK);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on (a.fparentformid=b.FFormId ");
                linkBillSql.AppendLine("  and a.fparentinterid=b.FInterId ");
                linkBillSql.AppendLine("  and a.fparententryid=b.FEntryId)");
                linkBillSql.AppendLine("  UNION ALL  ");
                linkBillSql.AppendFormat("select  a.FId from {0} a ", this.TABLE_PLN_RESERVELINK);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on (a.FDEMANDFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FDEMANDINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FDEMANDENTRYID=b.FEntryId) ");

                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, linkBillSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        lstId.Add(dataReader["FId"]);
                    }
                }

                DBUtils.DropSessionTemplateTable(this.Context, sessionBillTable);
            }
            // Loading goes through MFGDataManagerUtil and passes loadReferenceData through, after
            // the ids are de-duplicated.
            linkDyos = MFGDataManagerUtil.LoadData(this.Context,
                                              lstId.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType(), loadReferenceData).ToArray();
            return linkDyos;
        }

        /// <summary>
        /// 基于当前关系表获取需求相关的关联联系单。
        /// </summary>
        /// <param name="srcBillInfo"></param>
        public DynamicObject[] GetRelationLinkBySrcDemand(IEnumerable<OriBillInfo> srcBillInfo,
                      BusinessInfo linkBusinessInfo, List<long> lstExceptReserveId, bool loadReferenceData)
        {
            List<object> lstId = new List<object>();
            DynamicObject[] dlinks = new List<DynamicObject>().ToArray();
            // Empty input returns the empty array before any temp table is created.
            if (srcBillInfo.IsEmpty()) return dlinks;
            // 集合效率更好。
            HashSet<long> exceptReserveIdSet = new HashSet<long>();

            // 要求前面处理这部分。
            var withoutFormIdCount = srcBillInfo.Any(p => string.IsNullOrWhiteSpace(p.FormID));

            // Exclusions are copied into a HashSet so that each check inside the reader loop is a
            // constant-time lookup. An empty list leaves the set empty, and nothing is excluded.
            if (!lstExceptReserveId.IsEmpty())
            {
                lstExceptReserveId.ForEach(p =>
                {
                    exceptReserveIdSet.Add(p);
                });
            }

            using (new SessionScope())
            {
                // 写入TempTable
                string sessionBillTable = this.CreateReserveQuryTempTable(srcBillInfo);

                // 1) 需求关联需求为主
                // 需求自身作为供应
                StringBuilder linkBillSql = new StringBuilder();
                linkBillSql.Clear();
                // Only the source key columns of the header table are matched, so this returns
                // links created from the given bills, not links where the bills appear as demand,
                // parent or supply.
                linkBillSql.AppendFormat("select  a.FId from {0} a ", this.TABLE_PLN_RESERVELINK);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.FSRCFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FSRCINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FSRCENTRYID=b.FEntryId ");
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, linkBillSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        // FId is converted to long so it can be compared with the exclusion set.
                        // For example, with exclusions {5} and ids read as 5, 7, 7, lstId holds 7,
                        // 7, and link 7 is loaded once after Distinct.
                        long id = Convert.ToInt64(dataReader["FId"]);
                        if (exceptReserveIdSet.Contains(id)) continue;
                        lstId.Add(id);
                    }
                }

                DBUtils.DropSessionTemplateTable(this.Context, sessionBillTable);
            }

            // LoadData runs only when some id is left after exclusion; otherwise the empty array
            // is returned.
            if (!lstId.IsEmpty())
            {
                dlinks = MFGDataManagerUtil.LoadData(this.Context,
                                      lstId.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType(), loadReferenceData).ToArray();

            }

            return dlinks;
        }

        /// <summary>
        /// 创建临时查询表，用于通用的查询来源信息
        /// </summary>
        /// <param name="srcBillInfo"></param>
        private string CreateReserveQuryTempTable(IEnumerable<OriBillInfo> srcBillInfo)
        {
            // All three key columns are varchar(36), so header and entry ids are stored and joined
            // as text.
            string column = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
            // The returned name is what callers join on and later pass to DropSessionTemplateTable
            // inside their SessionScope.
            string sessionBillTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", column);
            // An in-memory DataTable shaped like the temp table is filled row by row and then
            // bulk-inserted in one call.
            DataTable dtReserveInfo = AppServiceContext.Utils.CreateReserveMemTable(sessionBillTable);
            DataRow billRow;
            foreach (OriBillInfo item in srcBillInfo)
            {
                billRow = dtReserveInfo.NewRow();
                billRow.BeginEdit();
                billRow["FFormId"] = item.FormID;
                billRow["FInterId"] = item.InterID;
                billRow["FEntryId"] = item.EntryID;
                billRow.EndEdit();
                dtReserveInfo.Rows.Add(billRow);
                // A blank entry id adds a second row whose entry id is a single space, so
                // header-level link rows that store a space in the entry column still match. Such
                // a key therefore produces two rows: one with the entry id as given and one with
                // the space.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                {
                    billRow = dtReserveInfo.NewRow();
                    billRow.BeginEdit();
                    billRow["FFormId"] = item.FormID;
                    billRow["FInterId"] = item.InterID;
                    billRow["FEntryId"] = " ";
                    billRow.EndEdit();
                    dtReserveInfo.Rows.Add(billRow);
                }
            }
            // The bulk insert is skipped when no rows were built, which happens only for empty
            // input.
            if (dtReserveInfo.Rows.Count > 0)
            {
                DBUtils.BulkInserts(this.Context, dtReserveInfo);
            }
            // 超过100条，创建索引。
            if (srcBillInfo.Count() > 100)
            {
                // The index is built only when the input holds more than 100 keys. This counts
                // source items, not rows, so 60 keys with blank entry ids make 120 rows but get no
                // index.
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, sessionBillTable, "FEntryId,FInterId,FFormId",
                      "IDX_TM_RESERVEQUERY_INTERID");
            }
            return sessionBillTable;
        }

        /// <summary>
        /// 获取该回复内码相关的所有关联关系表信息
        /// </summary>
        /// <returns></returns>
        public DynamicObject[] GetReserveLinkByLLCDemand(IEnumerable<OriBillInfo> demandBillInfo, BusinessInfo linkBusinessInfo)
        {
            // Ids can repeat across the UNION ALL branches, so they are de-duplicated before a
            // single load through ViewService.
            List<object> lstReserveLinkIds = GetReserveLinkIds(demandBillInfo);
            return AppServiceContext.ViewService.Load(this.Context, lstReserveLinkIds.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType());

        }

        /// <summary>
        /// 获取预留链接直接关联内码
        /// </summary>
        private List<object> GetReserveLinkIds(IEnumerable<OriBillInfo> demandBillInfo)
        {
            List<object> lstReserveLinkId = new List<object>();
            // 用临时表。
            StringBuilder linkBillSql = new StringBuilder();
            // Grouping by the full key triple removes duplicate input keys, so each distinct key
            // yields one row, or two when its entry id is blank.
            var demandGroups = demandBillInfo.GroupBy(p => new { FormId = p.FormID, InterId = p.InterID, EntryID = p.EntryID });
            using (new SessionScope())
            {
                // 写入TempTable
                string column = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string sessionBillTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", column);
                DataTable dtReserveInfo = AppServiceContext.Utils.CreateReserveMemTable(sessionBillTable);
                DataRow billRow;
                foreach (var item in demandGroups)
                {
                    billRow = dtReserveInfo.NewRow();
                    billRow["FFormId"] = item.Key.FormId;
                    billRow["FInterId"] = item.Key.InterId;
                    billRow["FEntryId"] = item.Key.EntryID;
                    dtReserveInfo.Rows.Add(billRow);
                    if (System.String.IsNullOrWhiteSpace(item.Key.EntryID))
                    {
                        billRow = dtReserveInfo.NewRow();
                        billRow["FFormId"] = item.Key.FormId;
                        billRow["FInterId"] = item.Key.InterId;
                        // As in CreateReserveQuryTempTable, a blank entry id adds a second row
                        // whose entry id is a space character.
                        billRow["FEntryId"] = ' ';
                        dtReserveInfo.Rows.Add(billRow);
                    }
                }
                DBUtils.BulkInserts(this.Context, dtReserveInfo);
                // 超过100条，创建索引。
                if (demandBillInfo.Count() > 100)
                {
                    // The threshold counts the input items before grouping, so 150 copies of one
                    // key still build an index on a table of one or two rows.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, sessionBillTable, "FEntryId,FInterId,FFormId",
                          "IDX_TM_RESERVEQUERY_INTERID");
                }
                linkBillSql.Clear();
                // First branch: headers whose demand key matches a given key, excluding reserve
                // type '2'.
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.FDEMANDFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FDEMANDINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FDEMANDENTRYID=b.FEntryId ");
                linkBillSql.AppendLine(" and a.FRESERVETYPE <>'2'   "); // < 占用方式走具体流程。
                linkBillSql.AppendLine(" UNION ALL ");
                // Second branch: the reserve-type filter sits in the LEFT JOIN condition, so a
                // type-'2' header gets null entry columns, which then fail the inner join on the
                // supply key. The effect is that it matches non-type-'2' headers whose entry rows
                // name a given key as supply.
                linkBillSql.AppendFormat("select  a.FId from {0} c  left join {1} a on a.fid =c.fid   ", TABLE_PLN_RESERVELINK, this.TABLE_PLN_RESERVELINKENTRY);
                linkBillSql.AppendLine(" and c.FRESERVETYPE <>'2'  "); // < 占用方式走具体流程。
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);// 关系表关联供应。
                linkBillSql.AppendLine(" on a.FSUPPLYFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FSUPPLYINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FSUPPLYENTRYID=b.FEntryId ");
                linkBillSql.AppendLine(" UNION ALL ");
                // Third branch: headers whose parent key matches a given key, excluding reserve
                // type '2'.
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                linkBillSql.AppendFormat(" inner join {0} b ", sessionBillTable);
                linkBillSql.AppendLine(" on a.FPARENTFORMID=b.FFormId");
                linkBillSql.AppendLine(" and a.FPARENTINTERID=b.FInterId");
                linkBillSql.AppendLine(" and a.FPARENTENTRYID=b.FEntryId ");
                linkBillSql.AppendLine(" and a.FRESERVETYPE <>'2'   "); // < 占用方式走具体流程。
                linkBillSql.AppendLine(" UNION ALL ");
                linkBillSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                // This branch is not joined to the temp table. It returns every entry row whose
                // FLINKTYPE equals the zero value of Enu_ReserveBuildType, which "D" formats as a
                // decimal string, whatever keys were passed.
                linkBillSql.AppendFormat(" where a.FLINKTYPE = '{0}' ", default(IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType).ToString("D")).AppendLine();
                linkBillSql.AppendLine(" UNION ALL ");
                // 供应预留，没有供应主表内码。
                linkBillSql.AppendFormat("select  a.FId from {0} a  WHERE FDEMANDINTERID IN ('',' ') AND (FSRCFORMID<>' ' AND FSRCFORMID IS NOT NULL) ", TABLE_PLN_RESERVELINK);

                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, linkBillSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        // Ids are collected as the reader returns them; the caller applies
                        // Distinct.
                        lstReserveLinkId.Add(dataReader["FId"]);
                    }
                }
                // The temp table is dropped inside the SessionScope after the reader has been
                // disposed.
                DBUtils.DropSessionTemplateTable(this.Context, sessionBillTable);
            }

            return lstReserveLinkId;
        }

         /// <summary>
         /// Takes link ids and returns them together with the ids of links reached through parent
         /// relations from their supply documents, when that supply is a production order,
         /// subcontract order or plan order. Empty input returns an empty list, and a query with no
         /// rows returns the distinct input ids.
         /// </summary>
         private List<long> GetEmptySrcReserveLinkIds(List<long> emptySrcPkIds)
        {
            if (emptySrcPkIds.IsEmpty())
                return new List<long>();

            List<long> ids = emptySrcPkIds.Distinct().ToList();

            var arrParam = ids.ToArray();
            // The ids are passed as one table-valued parameter of type udt_inttable. The
            // expression from GetSqlWithCardinality is joined as TT, so TT.FID limits the second
            // query part to the passed ids.
            string lengthSql = StringUtils.GetSqlWithCardinality(arrParam.Length, "@RLIDS", 1, true) ;

            var sqlParam = new SqlParam("@RLIDS", KDDbType.udt_inttable, arrParam);
            

            // The first UNION part returns every header with a blank source form and a parent form
            // among the three listed, with its entries, regardless of the input ids; these rows
            // feed the parent lookup. The second part returns the header-entry rows of the passed
            // ids. UNION drops identical rows.
            string sql = $@" 
SELECT T0.FID, T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID 
FROM {TABLE_PLN_RESERVELINK} T0 
INNER JOIN {TABLE_PLN_RESERVELINKENTRY} T1 ON T1.FID=T0.FID 
WHERE (T0.FSRCFORMID=' ' OR T0.FSRCFORMID IS NULL) 
AND T0.FPARENTFORMID IN('PRD_MO','SUB_SUBREQORDER','PLN_PLANORDER') 

UNION  
SELECT T0.FID, T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID 
FROM {TABLE_PLN_RESERVELINK} T0 
INNER JOIN {TABLE_PLN_RESERVELINKENTRY} T1 ON T1.FID=T0.FID 
INNER JOIN {lengthSql} TT ON TT.FID=T0.FID 
";
            DynamicObjectCollection queryCol = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context,
                sql, sqlParam);
            
            if (queryCol.IsEmpty())
                return ids;

            // Used to decide which rows may start a traversal; only the passed links, not the rows
            // added by the first query part, contribute supply keys.
            HashSet<long> willChangeRlIdSet = new HashSet<long>(ids);


            // Maps each trimmed "form|inter|entry" parent key to the rows that have that parent.
            // Rows with a blank parent form are left out of the map but can still contribute
            // supply keys below.
            Dictionary<string, List<DynamicObject>> reserveParentLinkDic = new Dictionary<string, List<DynamicObject>>();

            List<string> jumperParentFormIdKeys = new List<string>();

            // The supply forms that trigger a traversal are the same three forms the SQL accepts
            // as parent forms.
            HashSet<string> hasHandleFormSet = new HashSet<string>()
            {
                "PRD_MO",
                "SUB_SUBREQORDER",
                "PLN_PLANORDER"
             };

            foreach (DynamicObject dyRl in queryCol)
            {
                string parentFormId = Convert.ToString(dyRl["FPARENTFORMID"]).Trim();
                string parentInterId = Convert.ToString(dyRl["FPARENTINTERID"]).Trim();
                string parentEntryId = Convert.ToString(dyRl["FPARENTENTRYID"]).Trim();
                // For example, parent PRD_MO, 1001, 2001 gives the key "PRD_MO|1001|2001".
                string parentReservelinkKey = $"{parentFormId}|{parentInterId}|{parentEntryId}";
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentFormId))
                {
                    if (reserveParentLinkDic.Keys.Contains(parentReservelinkKey))
                    {
                        reserveParentLinkDic[parentReservelinkKey].Add(dyRl);
                    }
                    else
                    {
                        reserveParentLinkDic.Add(parentReservelinkKey, new List<DynamicObject>() { dyRl });
                    }
                }
                // FID is read as a long, defaulting to 0 when absent.
                long reserveLinkId = DataEntityExtend.GetDynamicValue<long>(dyRl, "FID", 0L);

                if (willChangeRlIdSet.Contains(reserveLinkId))
                {
                    
                    string supplyFormId = Convert.ToString(dyRl["FSUPPLYFORMID"]).Trim();
                    if (hasHandleFormSet.Contains(supplyFormId))
                    {
                        string supplyInterId = Convert.ToString(dyRl["FSUPPLYINTERID"]).Trim();
                        string supplyEntryId = Convert.ToString(dyRl["FSUPPLYENTRYID"]).Trim();
                        // The supply key uses the same format as the map keys, so it can be looked
                        // up as the parent of other links. For example, link 10 supplied by
                        // PLN_PLANORDER|500|600 points to the links whose parent is that plan
                        // order.
                        string supplyKey = $"{supplyFormId}|{supplyInterId}|{supplyEntryId}";

                        jumperParentFormIdKeys.Add(supplyKey);
                    }
                }
            }

            if (!jumperParentFormIdKeys.IsEmpty())
            {

                // 执行关系递归查找。
                var willChangeParentKeys = jumperParentFormIdKeys.Distinct().ToList();
                HashSet<long> childRlIdSet = new HashSet<long>();

                foreach (string currentKey in willChangeParentKeys)
                {
                    HashSet<string> willReuseKeys = new HashSet<string>();
                    RecGetReservelinkIds(currentKey, reserveParentLinkDic,
                    ref childRlIdSet, ref willReuseKeys, -1);
                }

                if (!childRlIdSet.IsEmpty())
                {
                    // The added ids may duplicate input ids; the final Distinct removes such
                    // repeats.
                    ids.AddRange(childRlIdSet);
                }

            }

            return ids.Distinct().ToList();
        }


    }
}
