/*
 * Turns bill identities (form, header id, entry id) into reserve-link data, mostly as
 * ReserveLinkView lists built by CastDynamicObjectToReserveLinkView from link DynamicObjects. The
 * out-stock path writes the input bills into a session temp table. It collects the ids of links
 * where those bills are supply on a link entry or demand on a link header. When a demand-side link
 * is supplied by a PLN_PLANORDER, PRD_MO or SUB_SUBREQORDER row, it widens that set with a
 * breadth-first walk over parent links under the same source. Separate helpers build SQL text:
 * GetReserveKeySql probes which of five join columns match a temp table, and
 * CreateReserveSrcQuerySql unions the GetSqlByKey query for each match. RecGetReservelinkIds walks
 * grouped link rows depth-first by supply key.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using OriBillInfo = Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
	public partial class ReserveDataService : AppServerObject
	{
		/// <summary>
		/// Each row grouped under rlKey adds its FID to emptySrcRlIds, and then the row's supply
		/// key is visited the same way. haRlKeys stops a key being visited twice, so cycles end.
		/// level starts at -1 and the method returns once it reaches 29, so at most 30 nested calls
		/// do work. Rows whose supply key equals rlKey, or whose supply form is blank, are not
		/// followed. Keys use a single "|" separator, so infoGroups must be keyed in the same
		/// "form|inter|entry" shape.
		/// </summary>
		private void RecGetReservelinkIds(string rlKey, Dictionary<string, List<DynamicObject>> infoGroups, ref HashSet<long> emptySrcRlIds, ref HashSet<string> haRlKeys, int level = -1)
		{
			if (level >= 29)
				return;
			if (haRlKeys.Contains(rlKey))
				return;
			level++;
			haRlKeys.Add(rlKey);
			List<DynamicObject> linkRows;
			if (infoGroups.TryGetValue(rlKey, out linkRows))
			{
				foreach (DynamicObject linkRow in linkRows)
				{
					long rlId = linkRow.GetDynamicValue("FID", 0L);
					if (!emptySrcRlIds.Contains(rlId))
						emptySrcRlIds.Add(rlId);
					// Values are trimmed before building the key so that padded column values
					// still produce the same key as the grouping side.
					string supplyFormId = Convert.ToString(linkRow["FSUPPLYFORMID"]).Trim();
					string supplyInterId = Convert.ToString(linkRow["FSUPPLYINTERID"]).Trim();
					string supplyEntryId = Convert.ToString(linkRow["FSUPPLYENTRYID"]).Trim();
					string supplyKey = string.Format("{0}|{1}|{2}", supplyFormId, supplyInterId, supplyEntryId);
                    if (StringUtils.EqualsIgnoreCase(rlKey, supplyKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyFormId))
                    {
						continue;
					}
                   
					this.RecGetReservelinkIds(supplyKey, infoGroups, ref emptySrcRlIds, ref haRlKeys, level);
				}
			}
		}
       
		/// <summary>
		/// Unions only the join variants that have at least one match: the GetReserveKeySql probe
		/// returns one row per variant key 1–5 that finds a row in tempTableName, and each such key
		/// contributes its query. If nothing matches, the builder comes back empty, so callers must
		/// check Length before running it. The probe runs at once, so the temp table must already
		/// be filled.
		/// </summary>
		private StringBuilder CreateReserveSrcQuerySql(string tempTableName)
		{
			StringBuilder result = new StringBuilder();
			string reserveKeySql = this.GetReserveKeySql(tempTableName);
			using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(base.Context, reserveKeySql))
			{
				while (dataReader.Read())
				{
					int key = Convert.ToInt32(dataReader[0]);
					string sqlByKey = this.GetSqlByKey(key, tempTableName);
					if (!string.IsNullOrWhiteSpace(sqlByKey))
					{
						// "UNION ALL" is written only between pieces, so the first piece has no
						// leading operator; rows found by more than one variant are kept twice.
						if (result.Length > 0)
						{
							result.AppendLine("UNION ALL");
						}
						result.AppendLine(sqlByKey);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Every variant selects the same four columns (FID plus source form, header and entry),
		/// which is what lets CreateReserveSrcQuerySql union them. Key 1 matches temp rows against
		/// the link's demand columns, 2 against its source, and 3 against its parent. Keys 4 and 5
		/// go through the entry table to its supply or stock columns. Any other key yields an empty
		/// string, which the caller skips.
		/// </summary>
		private string GetSqlByKey(int key, string tempTableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			switch (key)
			{
			case 1:
				stringBuilder.AppendFormat(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from {0} a ", this.TABLE_PLN_RESERVELINK);
				stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
				stringBuilder.AppendLine(" on (a.fdemandformid=b.FFormId ");
				stringBuilder.AppendLine("  and a.fdemandinterid=b.FInterId ");
				stringBuilder.AppendLine("  and a.fdemandentryid=b.FEntryId)");
				break;
			case 2:
				// Only this variant uses distinct; variants 4 and 5 join the entry table, so a
				// link with two matching entries comes back twice from them.
				stringBuilder.AppendFormat(" select distinct a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from {0} a ", this.TABLE_PLN_RESERVELINK);
				stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
				stringBuilder.AppendLine(" on (a.fsrcformid=b.FFormId ");
				stringBuilder.AppendLine("  and a.fsrcinterid=b.FInterId ");
				stringBuilder.AppendLine("  and a.fsrcentryid=b.FEntryId)");
				break;
			case 3:
				stringBuilder.AppendFormat(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from {0} a ", this.TABLE_PLN_RESERVELINK);
				stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
				stringBuilder.AppendLine(" on (a.fparentformid=b.FFormId ");
				stringBuilder.AppendLine("  and a.fparentinterid=b.FInterId ");
				stringBuilder.AppendLine("  and a.fparententryid=b.FEntryId)");
				break;
			case 4:
				stringBuilder.AppendFormat(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from {0} a ", this.TABLE_PLN_RESERVELINK);
				stringBuilder.AppendFormat(" inner join {0} c on a.FId=c.FId ", this.TABLE_PLN_RESERVELINKENTRY);
				stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
				stringBuilder.AppendLine("  on (c.fsupplyformid=b.FFormId ");
				stringBuilder.AppendLine("  and c.fsupplyinterid=b.FInterId ");
				stringBuilder.AppendLine("  and c.fsupplyentryid=b.FEntryId)");
				break;
			case 5:
				stringBuilder.AppendFormat(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from {0} a ", this.TABLE_PLN_RESERVELINK);
				stringBuilder.AppendFormat(" inner join {0} c on a.FId=c.FId ", this.TABLE_PLN_RESERVELINKENTRY);
				stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
				stringBuilder.AppendLine(" on (c.FSTOCKFORMID=b.FFormId ");
				stringBuilder.AppendLine("  and c.FSTOCKINTERID=b.FInterId ");
				stringBuilder.AppendLine("  and c.FSTOCKENTRYID=b.FEntryId)");
				break;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Each union branch is "top 1 N", so the result has at most five rows, one per variant
		/// that finds any match. These fkey numbers must stay in step with the cases in
		/// GetSqlByKey. Branches 4 and 5 read only the entry table because they just test whether a
		/// match exists.
		/// </summary>
		private string GetReserveKeySql(string tempTableName)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(" select top 1 1 as fkey from {0} a ", this.TABLE_PLN_RESERVELINK);
			stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
			stringBuilder.AppendLine(" on (a.fdemandformid=b.FFormId ");
			stringBuilder.AppendLine("  and a.fdemandinterid=b.FInterId ");
			stringBuilder.AppendLine("  and a.fdemandentryid=b.FEntryId)");
			stringBuilder.AppendLine(" union all ");
			stringBuilder.AppendFormat(" select top 1 2 as fkey from {0} a ", this.TABLE_PLN_RESERVELINK);
			stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
			stringBuilder.AppendLine(" on (a.fsrcformid=b.FFormId ");
			stringBuilder.AppendLine("  and a.fsrcinterid=b.FInterId ");
			stringBuilder.AppendLine("  and a.fsrcentryid=b.FEntryId)");
			stringBuilder.AppendLine(" union all ");
			stringBuilder.AppendFormat(" select top 1 3 as fkey from {0} a ", this.TABLE_PLN_RESERVELINK);
			stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
			stringBuilder.AppendLine(" on (a.fparentformid=b.FFormId ");
			stringBuilder.AppendLine("  and a.fparentinterid=b.FInterId ");
			stringBuilder.AppendLine("  and a.fparententryid=b.FEntryId)");
			stringBuilder.AppendLine(" union all ");
			stringBuilder.AppendLine(" select top 1 4 as fkey  ");
			stringBuilder.AppendFormat(" from {0} c  ", this.TABLE_PLN_RESERVELINKENTRY);
			stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
			stringBuilder.AppendLine("  on (c.fsupplyformid=b.FFormId ");
			stringBuilder.AppendLine("  and c.fsupplyinterid=b.FInterId ");
			stringBuilder.AppendLine("  and c.fsupplyentryid=b.FEntryId)");
			stringBuilder.AppendLine(" union all ");
			stringBuilder.AppendLine(" select top 1 5 as fkey  ");
			stringBuilder.AppendFormat(" from {0} c  ", this.TABLE_PLN_RESERVELINKENTRY);
			stringBuilder.AppendFormat(" inner join     {0} b", tempTableName).AppendLine();
			stringBuilder.AppendLine(" on (c.FSTOCKFORMID=b.FFormId ");
			stringBuilder.AppendLine("  and c.FSTOCKINTERID=b.FInterId ");
			stringBuilder.AppendLine("  and c.FSTOCKENTRYID=b.FEntryId)");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Delegates to GetAllRelationLinkForService with false as its last argument and converts
		/// the rows; an empty result yields an empty list, not null.
		/// </summary>
		public List<ReserveLinkView> GetAllRelationLinkView(IEnumerable<OriBillInfo> srcBillInfo, Kingdee.BOS.Core.Metadata.BusinessInfo linkBusinessInfo, bool isGetCache = false)
		{
			var relationData = new List<ReserveLinkView>();
			var views = GetAllRelationLinkForService(srcBillInfo, linkBusinessInfo, false);
			if (!ListUtils.IsEmpty(views))
			{
				relationData = this.CastDynamicObjectToReserveLinkView(views);
			}
			return relationData;
		}

		/// <summary>
		/// Same shape as GetAllRelationLinkView, but over the rows from
		/// GetDemandSupplyRelationLink.
		/// </summary>
		public List<ReserveLinkView> GetRelationLinkViewByDemandSupply(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool loadReferenceData)
		{
			var relationData = new List<ReserveLinkView>();
			var views = GetDemandSupplyRelationLink(srcBillInfo, linkBusinessInfo, false);
			if (!ListUtils.IsEmpty(views))
			{
				relationData = this.CastDynamicObjectToReserveLinkView(views);
			}
			return relationData;
		}

		/// <summary>
		/// Gathers link ids for the given bills in one session, optionally widens them by the tree
		/// walk, and then loads and converts the full link objects. Empty input returns an empty
		/// list before any temp table is created.
		/// </summary>
		public List<ReserveLinkView> GetAllRelationLinkViewByOutStock(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool loadReferenceData)
		{
			var relationData = new List<ReserveLinkView>();
			if (ListUtils.IsEmpty(srcBillInfo))
			{
				return relationData;
			}
			List<long> rerseveLinkIds = new List<long>();
			DynamicObject[] existRelationLinks = null;

			#region 获取关联数据
			List<OriBillInfo> supplyBillInfo = new List<OriBillInfo>();
			// Supply form ids that, when found on a demand-side link of an input bill, trigger the
			// tree walk in GetReserveLinkIdByTreeFromSrcDemand.
			HashSet<string> haveRootFormIds = new HashSet<string>() { "PLN_PLANORDER", "PRD_MO", "SUB_SUBREQORDER" };
			bool haveRootSoruce = false;
			#endregion
			using (SessionScope sessionSope = new SessionScope())
			{
                #region 先查找额外关联数据
                string tableDef = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", tableDef);
                DataTable tempTable = AppServiceContext.Utils.CreateReserveMemTable(tempTableName);
                foreach (OriBillInfo item in srcBillInfo)
                {
                    DataRow row;
                    row = tempTable.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.FormID;
                    row["FInterId"] = item.InterID;
                    row["FEntryId"] = item.EntryID;
                    row.EndEdit();
                    tempTable.Rows.Add(row);
                    // A bill without an entry id gets a second row with a single-space entry id,
                    // so it matches links stored with either value. For example, ("F","100","")
                    // inserts both ("F","100","") and ("F","100"," ").
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        row = tempTable.NewRow();
                        row.BeginEdit();
                        row["FFormId"] = item.FormID;
                        row["FInterId"] = item.InterID;
                        row["FEntryId"] = " ";
                        row.EndEdit();
                        tempTable.Rows.Add(row);
                    }
                }
                if (tempTable.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(this.Context, tempTable);
                }
                string queryExtendSql;

                // The first branch finds bills used as supply on a link entry; its fsupplyformid
                // is forced to '', so these rows never set haveRootSoruce. The second branch finds
                // bills used as demand on a link header, one row per entry of that link, carrying
                // the entry's supply form. UNION drops identical rows across both branches.
                queryExtendSql = $@"select  a.FId,'' as fsupplyformid,c.fsrcformid,c.fsrcinterid,c.fsrcentryid from {this.TABLE_PLN_RESERVELINKENTRY} a ";
                queryExtendSql += $@" inner join {tempTableName} b ";
                queryExtendSql += " on a.fsupplyformid=b.FFormId";
                queryExtendSql += " and a.fsupplyinterid=b.FInterId";
                queryExtendSql += " and a.fsupplyentryid=b.FEntryId ";
                queryExtendSql += $@" inner join {TABLE_PLN_RESERVELINK} c on a.FID=c.FID ";
                queryExtendSql += "  UNION   ";
                queryExtendSql += $"select  a.FId,c.fsupplyformid,a.fsrcformid,a.fsrcinterid,a.fsrcentryid  from {TABLE_PLN_RESERVELINK} a ";
                queryExtendSql += $" inner join {tempTableName} b ";
                queryExtendSql += " on (a.FDEMANDFORMID=b.FFormId";
                queryExtendSql += " and a.FDEMANDINTERID=b.FInterId";
                queryExtendSql += " and a.FDEMANDENTRYID=b.FEntryId) ";
                queryExtendSql += $@" inner join {TABLE_PLN_RESERVELINKENTRY} c on a.FID=c.FID ";
                long rlId;
                string supplyFormId;
                string srcFormId;
                string srcInterId;
                string srcEntryId;
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, queryExtendSql))
                {
                    while (reader.Read())
                    {
                        rlId = Convert.ToInt64(reader["FId"]);
                        supplyFormId = Convert.ToString(reader["fsupplyformid"]);
                        srcFormId = Convert.ToString(reader["fsrcformid"]);
                        srcInterId = Convert.ToString(reader["fsrcinterid"]);
                        srcEntryId = Convert.ToString(reader["fsrcentryid"]);
                        // Ids can repeat here; Distinct is applied only when loading. Each row's
                        // link source is collected alongside its id and becomes the walk's
                        // starting source.
                        rerseveLinkIds.Add(rlId);//收集额外的关联信息
                        if (haveRootFormIds.Contains(supplyFormId))
                        {
                            haveRootSoruce = true;
                        }
                        supplyBillInfo.Add(new OriBillInfo(srcFormId, srcInterId, srcEntryId));//收集额外关联信息
                    }
                }
                // The walk runs only if some demand-side entry is supplied by a root form. The
                // helper clears and refills tempTableName with supplyBillInfo, so the drop has to
                // come after it.
                if (haveRootSoruce)
                {
                    rerseveLinkIds = this.GetReserveLinkIdByTreeFromSrcDemand(rerseveLinkIds, supplyBillInfo, tempTableName);
                }
                DBUtils.DropSessionTemplateTable(this.Context, tempTableName);
                #endregion
            }
            // Runs after the session scope has closed, loading links by distinct id with
            // linkBusinessInfo's object type; loadReferenceData is passed through. With no ids
            // collected, an empty id array is passed.
            existRelationLinks = MFGDataManagerUtil.LoadData(this.Context, rerseveLinkIds.Distinct().Select(p => (object)p).ToArray(), linkBusinessInfo.GetDynamicObjectType(), loadReferenceData).ToArray();

            if (!ListUtils.IsEmpty(existRelationLinks))
            {
                relationData = this.CastDynamicObjectToReserveLinkView(existRelationLinks);
            }
			return relationData;
		}

		/// <summary>
		/// 获取关联源头需求关联树下的依赖关联的关联ID
		/// </summary>
		private List<long> GetReserveLinkIdByTreeFromSrcDemand(List<long> lstRootReserveId, List<OriBillInfo> lstSrcBillInfo, string tempTableName)
		{
			// The result starts as the distinct root ids, so the roots are returned even when the
			// walk adds nothing.
			var emptySrcRlIds = new List<long>();//返回的依赖关联ID
			if (ListUtils.IsEmpty(lstRootReserveId)) { return emptySrcRlIds; }
			var srcFormatCp = "{0}||{1}||{2}";
			emptySrcRlIds = lstRootReserveId.Distinct().ToList();
			// Root ids go into their own temp table so that the query below can fetch the root
			// links' entries by a join.
			string tempFidTab = MFGCommonUtil.CreateScopeTempTableForIndex(Context, emptySrcRlIds.ToArray(), "TM_MFG_FID");
			DataTable dtTemp = AppServiceContext.Utils.CreateReserveMemTable(tempTableName);//插入临时表的数据集
			// Deduplicates sources by a "form||inter||entry" key before they are inserted; blank
			// entry ids again get an extra single-space row.
			List<string> haveKey = new List<string>();
			string temKey;
			DataRow row;
			foreach (var item in lstSrcBillInfo)
			{

				temKey = string.Format(srcFormatCp, item.FormID, item.InterID, item.EntryID);
				if (!haveKey.Contains(temKey))
				{
					haveKey.Add(temKey);
					row = dtTemp.NewRow();
					row.BeginEdit();
					row["FFormId"] = item.FormID;
					row["FInterId"] = item.InterID;
					row["FEntryId"] = item.EntryID;
					row.EndEdit();
					dtTemp.Rows.Add(row);
					if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
					{
						row = dtTemp.NewRow();
						row.BeginEdit();
						row["FFormId"] = item.FormID;
						row["FInterId"] = item.InterID;
						row["FEntryId"] = " ";
						row.EndEdit();
						dtTemp.Rows.Add(row);
					}
				}
			}
			if (dtTemp.Rows.Count > 0)
			{
				// tempTableName still holds the caller's bill rows, so it is emptied first,
				// leaving only the collected sources for the join. Oracle uses TRUNCATE here;
				// other databases use DELETE.
				if (this.Context.DatabaseType == DatabaseType.Oracle)
				{
					AppServiceContext.DBService.Execute(this.Context, string.Format("TRUNCATE TABLE {0}", tempTableName));
				}
				else
				{
					AppServiceContext.DBService.Execute(this.Context, string.Format("DELETE FROM {0}", tempTableName));
				}
				DBUtils.BulkInserts(this.Context, dtTemp);
			}
			string sqlStr;
			// The first branch returns links whose source is one of the collected sources and
			// whose parent form is a root form. The second returns the root links themselves. Each
			// row is a link–entry pair, so a link with three entries appears three times, each
			// time with its own supply columns.
			sqlStr = $@" 
SELECT T0.FID, T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID ,T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID
FROM {this.TABLE_PLN_RESERVELINK} T0 
INNER JOIN {this.TABLE_PLN_RESERVELINKENTRY} T1 ON T1.FID=T0.FID 
INNER JOIN {tempTableName} T2 ON T0.FSRCFORMID=T2.FFORMID AND T0.FSRCINTERID=T2.FINTERID AND T0.FSRCENTRYID=T2.FENTRYID
WHERE  T0.FPARENTFORMID IN('PRD_MO','SUB_SUBREQORDER','PLN_PLANORDER') 
UNION  
SELECT T0.FID, T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID ,T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID
FROM {this.TABLE_PLN_RESERVELINK} T0 
INNER JOIN {this.TABLE_PLN_RESERVELINKENTRY} T1 ON T1.FID=T0.FID 
INNER JOIN {tempFidTab} TT ON TT.FID=T0.FID 
";

			var dos = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlStr);//所有直接关联信息

			// No rows means nothing to walk, so the distinct roots come back unchanged.
			if (ListUtils.IsEmpty(dos))
			{
				return emptySrcRlIds;
			}

			// relationIds marks the root links; infoGroups holds link rows keyed by
			// "source||parent"; chsrcRowkeys makes sure each walk key is queued only once, which
			// is what ends any loop.
			HashSet<long> relationIds = new HashSet<long>(emptySrcRlIds);//已收集的关联ID避免重复
			Dictionary<string, List<DynamicObject>> infoGroups = new Dictionary<string, List<DynamicObject>>();
			Queue<string> qurSrcKeys = new Queue<string>();
			HashSet<string> chsrcRowkeys = new HashSet<string>();
			var rootFormIds = new HashSet<string>() { "PRD_MO", "SUB_SUBREQORDER", "PLN_PLANORDER" };

			foreach (var item in dos)
			{
				var srcFormId = Convert.ToString(item["FSRCFORMID"]).Trim();
				var srcInterId = Convert.ToString(item["FSRCINTERID"]).Trim();
				var srcEntryId = Convert.ToString(item["FSRCENTRYID"]).Trim();
				var parFormId = Convert.ToString(item["FPARENTFORMID"]).Trim();
				var parInterId = Convert.ToString(item["FPARENTINTERID"]).Trim();
				var parEntryId = Convert.ToString(item["FPARENTENTRYID"]).Trim();

				var srcKey = string.Format(srcFormatCp, srcFormId, srcInterId, srcEntryId);
				var parKey = string.Format(srcFormatCp, parFormId, parInterId, parEntryId);
				var torootkey = $"{srcKey}||{parKey}";
				// Rows without a parent form are not grouped and so can never be reached by the
				// walk. Because rows are per entry, one group can hold the same FID several times.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parFormId))
				{
					if (infoGroups.Keys.Contains(torootkey))
					{
						infoGroups[torootkey].Add(item);
					}
					else
					{
						infoGroups.Add(torootkey, new List<DynamicObject>() { item });
					}
				}
				//本来源单是需求同时也是关联的人，从关联的供应单出发标记已经获取过该行的依赖关联
				var rlId = item.GetDynamicValue("FID", 0L);
				// Seeding step: for a root link's entry supplied by a root form, the key
				// "source||supplier" is queued; it matches the group of links with that source
				// whose parent is that supplier. Example: root link source A/1/2 with an entry
				// supplied by PRD_MO 5/6 queues "A||1||2||PRD_MO||5||6".
				if (relationIds.Contains(rlId))
				{
					var srcSrcFormId = Convert.ToString(item["FSUPPLYFORMID"]).Trim();
					if (rootFormIds.Contains(srcSrcFormId))
					{
						var srcSrcInterId = Convert.ToString(item["FSUPPLYINTERID"]).Trim();
						var srcSrcEntryId = Convert.ToString(item["FSUPPLYENTRYID"]).Trim();
						var surSrcKey = string.Format(srcFormatCp, srcSrcFormId, srcSrcInterId, srcSrcEntryId);
						var actKey = $"{srcKey}||{surSrcKey}";
						if (!chsrcRowkeys.Contains(actKey))
						{
							chsrcRowkeys.Add(actKey);
							qurSrcKeys.Enqueue(actKey);
						}
					}
				}
			}
			var key = string.Empty;
			List<DynamicObject> byKeyObjs = new List<DynamicObject>();
			// Breadth-first walk: each dequeued key adds every FID in its group, then queues
			// "source||supplier" for each entry supplied by a root form. Group rows share the
			// key's source, so the source part never changes along a chain. The walk ends because
			// each key is queued at most once.
			while (qurSrcKeys.Count > 0)
			{
				key = qurSrcKeys.Dequeue();
				byKeyObjs = new List<DynamicObject>();
				if (infoGroups.TryGetValue(key, out byKeyObjs))
				{
					
					foreach (var item in byKeyObjs)
					{
						
						var rlId = item.GetDynamicValue("FID", 0L);
						// List lookup keeps each id only once in the result, at the cost of a
						// linear scan for every row.
						if (!emptySrcRlIds.Contains(rlId))
						{
							emptySrcRlIds.Add(rlId);
						}
						var srcFormId = Convert.ToString(item["FSRCFORMID"]).Trim();
						var srcInterId = Convert.ToString(item["FSRCINTERID"]).Trim();
						var srcEntryId = Convert.ToString(item["FSRCENTRYID"]).Trim();
						var spSrcFormId = Convert.ToString(item["FSUPPLYFORMID"]).Trim();
						var spSrcInterId = Convert.ToString(item["FSUPPLYINTERID"]).Trim();
						var spSrcEntryId = Convert.ToString(item["FSUPPLYENTRYID"]).Trim();
						var srcKey = string.Format(srcFormatCp, srcFormId, srcInterId, srcEntryId);
						var spKey = string.Format(srcFormatCp, spSrcFormId, spSrcInterId, spSrcEntryId);
						if (!string.IsNullOrWhiteSpace(spSrcFormId))
						{
							var newkey = $"{srcKey}||{spKey}";
							if (!chsrcRowkeys.Contains(newkey) && rootFormIds.Contains(spSrcFormId))
							{
								chsrcRowkeys.Add(newkey);
								qurSrcKeys.Enqueue(newkey);
							}
						}
					}
				}
			}
			DBUtils.DropSessionTemplateTable(Context, tempFidTab);
			// The returned ids are the root ids plus every link reached by the walk.
			return emptySrcRlIds.Distinct().ToList();
		}

		/// <summary>
		/// Same shape as GetAllRelationLinkView, but over the rows from GetAllRelationLink, called
		/// with false as its last argument.
		/// </summary>
		public List<ReserveLinkView> GetAllRelationLinkViewForQuery(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool isGetCache = false)
		{
			var relationData = new List<ReserveLinkView>();
			DynamicObject[] views = GetAllRelationLink(srcBillInfo, linkBusinessInfo, false);
			if (!ListUtils.IsEmpty(views))
			{
				relationData = this.CastDynamicObjectToReserveLinkView(views);
			}
			return relationData;
		}
	}
}
