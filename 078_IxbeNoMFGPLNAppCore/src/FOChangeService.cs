/*
 * Applies change-bill rows to forecast bills of form PLN_FORECAST and keeps their reservations in
 * step. UpdateFoDataWhithOption loads each distinct FoId and matches every forecast entry to the
 * change rows grouped by FoEntryId. For each match it copies the ChangeType 3 row onto the entry
 * through GetFieldValueCallback, re-checks the close status and collects an old/new dimension
 * pair. After a successful save, those pairs go to the reserve-link service.
 * ReleaseReserveAndUpdateFo releases reservations for given bill/entry pairs and then closes those
 * entries by SQL, and ChangeOrderBillChangeFlag writes one change flag onto a set of entries.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
	public class FOChangeService : IFOChangeService
	{
		/// <summary>
		/// Uses a fresh OperateOption, so no FoFixedFields variable is set and
		/// GetFieldValueCallback copies every mapped field.
		/// </summary>
		public IOperationResult UpdateFoDataFromFOCH(Context ctx, IEnumerable<DynamicObject> fochQHDatas)
		{
			return this.UpdateFoDataWhithOption(ctx, fochQHDatas, OperateOption.Create());
		}

		/// <summary>
		/// Identifies the forecast entry by the FoId and FoEntryId of the new row, and pairs the
		/// dimensions of both rows so the reserve service can compare the old state against the new
		/// one.
		/// </summary>
		private ReserveChangeRow CreateReserveChangeRow(DynamicObject newEntryRow, DynamicObject oldEntryRow)
		{
			return new ReserveChangeRow
			{
				BillInfo = 
				{
					FormID = "PLN_FORECAST",
					InterID = Convert.ToString(newEntryRow["FoId"]),
					EntryID = Convert.ToString(newEntryRow["FoEntryId"]),
					Entrykey = "FEntity"
				},
				NewBillFieldInfo = this.CreateDimensionFild(newEntryRow),
				OldBillFieldInfo = this.CreateDimensionFild(oldEntryRow)
			};
		}

		/// <summary>
		/// Missing fields fall back to 0 for the ids, an empty MtoNo, the current time for EndDate
		/// and zero base quantity.
		/// </summary>
		private DimensionField CreateDimensionFild(DynamicObject entryRow)
		{
			DimensionField result = null;
			result = new DimensionField
			{
				MaterialId = entryRow.GetDynamicObjectItemValue("MaterialID_Id", 0L),
				BomId = entryRow.GetDynamicObjectItemValue("BomID_Id", 0L),
				AuxProId = entryRow.GetDynamicObjectItemValue("AuxPropId", 0L),
				MtoNo = entryRow.GetDynamicObjectItemValue("MtoNo", ""),
				BizDate = new DateTime?(entryRow.GetDynamicObjectItemValue("EndDate", DateTime.Now)),
				BaseQty = entryRow.GetDynamicObjectItemValue("BaseQty", 0m)
			};
			return result;
		}

		/// <summary>
		/// Takes the last row in the group with this FoId and ChangeType 3, wraps it as a
		/// change-view entity and copies its values onto the entry. The group must hold such a row,
		/// or Last throws.
		/// </summary>
		private void UpdateSrcFoEntryData(Context ctx, long foId, DynamicObject foEntry, IGrouping<long, DynamicObject> fochQHDataGroup, OperateOption dataOption)
		{
			PlnFOChangeView.Entity plnFOChangeView = new PlnFOChangeView.Entity((from l in fochQHDataGroup
			where l.GetDynamicObjectItemValue("FoId", 0L) == foId && l.GetDynamicObjectItemValue("ChangeType", 0) == 3
			select l).Last<DynamicObject>());
			foEntry.CopyPropertyValues((DynamicObject)plnFOChangeView, new Func<GetFieldValueCallbackParam, object>(this.GetFieldValueCallback), dataOption);
		}

		/// <summary>
		/// Only an entry with status A whose quantity is fully written off moves to C. For example,
		/// Qty 10 with WriteOffQty 10 gives C, while WriteOffQty 9 leaves A. Any other status is
		/// left unchanged.
		/// </summary>
		private void UpdateCloseStatus(DynamicObject rowData)
		{
			string dynamicValue = rowData.GetDynamicValue<string>("FCloseStatus", null);
			if (dynamicValue == "A")
			{
				decimal rowQty = rowData.GetDynamicValue("Qty", 0m);
				decimal writeOffQty = rowData.GetDynamicValue("WriteOffQty", 0m);
				if (rowQty <= writeOffQty)
				{
					rowData.SetDynamicObjectItemValue("FCloseStatus", "C");
				}
			}
		}

		/// <summary>
		/// Runs for each field copied by UpdateSrcFoEntryData. Target fields listed in the
		/// FoFixedFields option variable are cancelled, so the entry keeps its own value. Otherwise
		/// the source value is returned, or null when there is no source property or entity.
		/// </summary>
		private object GetFieldValueCallback(GetFieldValueCallbackParam param)
		{
			List<string> list = null;
			if (param.Options.TryGetVariableValue<List<string>>("FoFixedFields", out list) && list.Contains(param.TargetProperty.Name))
			{
				param.IsCancel = true;
				return null;
			}
			if (param.SourceProperty != null && param.SourceDataEntity != null)
			{
				return param.SourceProperty.GetValue(param.SourceDataEntity);
			}
			return null;
		}

		public IOperationResult UpdateFoDataWhithOption(Context ctx, IEnumerable<DynamicObject> fochQHDatas, OperateOption dataOption)
		{
			// Takes the distinct FoId values so each forecast bill is loaded once.
			object[] array = (from s in fochQHDatas
			select s.GetDynamicObjectItemValue<object>("FoId", null)).Distinct<object>().ToArray<object>();
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_FORECAST", true) as FormMetadata;
			DynamicObject[] foBills = AppServiceContext.ViewService.Load(ctx, array, formMetadata.BusinessInfo.GetDynamicObjectType());
			List<ReserveChangeRow> list = new List<ReserveChangeRow>();
			// Keyed by FoEntryId, so each loaded entry finds its change rows by its own Id. Rows
			// for entries that are not loaded are never used.
			Dictionary<long, IGrouping<long, DynamicObject>> dictionary = (from g in fochQHDatas
			group g by g.GetDynamicObjectItemValue("FoEntryId", 0L) into d
			select d).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
			IGrouping<long, DynamicObject> grouping = null;
			foreach (DynamicObject dynamicObject in foBills)
			{
				// These filters are built once per bill, on its first matched entry, and they
				// capture this bill's foId. Rows from other bills in the same group are therefore
				// skipped.
				Func<DynamicObject, bool> oldRowFilter = null;
				Func<DynamicObject, bool> newRowFilter = null;
				long foId = dynamicObject.GetDynamicObjectItemValue("Id", 0L);
				DynamicObjectCollection dynamicObjectItemValue = dynamicObject.GetDynamicObjectItemValue<DynamicObjectCollection>("PLN_FORECASTENTRY", null);
				foreach (DynamicObject foEntryRow in dynamicObjectItemValue)
				{
					if (dictionary.TryGetValue(foEntryRow.GetDynamicObjectItemValue("Id", 0L), out grouping))
					{
						IGrouping<long, DynamicObject> by = grouping;
						if (oldRowFilter == null)
						{
							oldRowFilter = ((DynamicObject l) => l.GetDynamicObjectItemValue("FoId", 0L) == foId && l.GetDynamicObjectItemValue("ChangeType", 0) == 2);
						}
						// Takes the first ChangeType 2 row as the old state, while the new state
						// is the last ChangeType 3 row, the same row that UpdateSrcFoEntryData
						// copies.
						DynamicObject oldEntryRow = by.FirstOrDefault(oldRowFilter);
						IGrouping<long, DynamicObject> dc = grouping;
						if (newRowFilter == null)
						{
							newRowFilter = ((DynamicObject l) => l.GetDynamicObjectItemValue("FoId", 0L) == foId && l.GetDynamicObjectItemValue("ChangeType", 0) == 3);
						}
						DynamicObject newEntryRow = dc.Last(newRowFilter);
						// The reserve row is built before the entry is overwritten, and it is
						// built from the change rows rather than from the entry itself.
						ReserveChangeRow item = this.CreateReserveChangeRow(newEntryRow, oldEntryRow);
						list.Add(item);
						this.UpdateSrcFoEntryData(ctx, foId, foEntryRow, grouping, dataOption);
						// Close status is checked after the copy, so it sees the quantities taken
						// from the change row.
						this.UpdateCloseStatus(foEntryRow);
						// SrcFormId is set after the copy, so a copied value cannot overwrite it.
						foEntryRow.SetDynamicObjectItemValue("SrcFormId", "PLN_FOChange");
					}
				}
			}
			// Reservations are updated only when the save succeeded and at least one entry
			// matched. The save result is returned either way.
			IOperationResult operationResult = AppServiceContext.SaveService.Save(ctx, formMetadata.BusinessInfo, foBills, null, "");
			if (operationResult != null && operationResult.IsSuccess && !ListUtils.IsEmpty<ReserveChangeRow>(list))
			{
				ReserveArgs<ReserveChangeRow> reserveArgs = new ReserveArgs<ReserveChangeRow>();
				reserveArgs.SelectRows = list;
				AppServiceContext.GetService<IReserveLinkService>().OnBizBillChange(ctx, reserveArgs, null);
			}
			return operationResult;
		}

		/// <summary>
		/// Returns an empty result for an empty list. Otherwise it releases the reserve links of
		/// every (FoId, entry id) pair, then sets FCLOSESTATUS to B on the distinct entry ids with
		/// a MERGE. The update runs whatever the release result holds, and the release result is
		/// what gets returned.
		/// </summary>
		public IOperationResult ReleaseReserveAndUpdateFo(Context ctx, List<Tuple<long, long>> tupFOIdToEntryIds)
		{
			IOperationResult operationResult = new OperationResult();
			if (ListUtils.IsEmpty<Tuple<long, long>>(tupFOIdToEntryIds))
			{
				return operationResult;
			}
			List<ReleaseRowInfo> list = new List<ReleaseRowInfo>();
			foreach (Tuple<long, long> tuple in tupFOIdToEntryIds)
			{
				ReleaseRowInfo item = new ReleaseRowInfo
				{
					FormID = "PLN_FORECAST",
					InterID = Convert.ToString(tuple.Item1),
					EntryID = Convert.ToString(tuple.Item2)
				};
				list.Add(item);
			}
			if (!ListUtils.IsEmpty<ReleaseRowInfo>(list))
			{
				ReserveReleaseArgs reserveReleaseArgs = new ReserveReleaseArgs();
				reserveReleaseArgs.SelectRows = list;
				operationResult = AppServiceContext.GetMFGService<IReserveLinkService>().ReleaseReserveLink(ctx, reserveReleaseArgs, OperateOption.Create());
				List<long> closeEntryIds = (from s in tupFOIdToEntryIds
				select s.Item2).Distinct<long>().ToList<long>();
				StringBuilder stringBuilder = new StringBuilder();
				// The entry ids go in as one integer table parameter, deduplicated first, and the
				// cardinality placeholder is sized from that same count.
				stringBuilder.AppendFormat(" MERGE INTO T_PLN_FORECASTENTRY U1 USING(\r\n{0}\r\n)U2 ON U2.FID=U1.FENTRYID\r\nWHEN MATCHED THEN UPDATE SET FCLOSESTATUS = 'B' \r\n", StringUtils.GetSqlWithCardinality(closeEntryIds.Count, "@FENTRYID", 1, true));
				List<SqlParam> closeSqlParams = new List<SqlParam>();
				closeSqlParams.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, closeEntryIds.ToArray()));
				AppServiceContext.DBService.Execute(ctx, stringBuilder.ToString(), closeSqlParams);
			}
			return operationResult;
		}

		/// <summary>
		/// Does nothing for a null or empty list. Duplicates are removed, then a single MERGE sets
		/// FCHANGEFLAG to changeFlag on each existing entry whose id is listed. Ids with no entry
		/// are dropped by the inner join.
		/// </summary>
		public void ChangeOrderBillChangeFlag(List<long> lstEntryIds, string changeFlag, Context ctx)
		{
			if (lstEntryIds == null || lstEntryIds.Count == 0)
			{
				return;
			}
			long[] array = lstEntryIds.Distinct<long>().ToArray<long>();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("MERGE INTO T_PLN_FORECASTENTRY  TFE ");
			stringBuilder.Append("USING(SELECT T1.FENTRYID ");
			stringBuilder.Append("FROM T_PLN_FORECASTENTRY T1 ");
			stringBuilder.AppendFormat("INNER JOIN {0} TT ON T1.FENTRYID=TT.FID) TMP  ", StringUtils.GetSqlWithCardinality(array.Length, "@foEntryIds", 1, true));
			stringBuilder.Append("ON TMP.FENTRYID=TFE.FENTRYID ");
			stringBuilder.Append(" WHEN MATCHED THEN UPDATE SET TFE.FCHANGEFLAG= @changeFlag; ");
			List<SqlParam> list = new List<SqlParam>();
			list.Add(new SqlParam("@foEntryIds", KDDbType.udt_inttable, array));
			list.Add(new SqlParam("@changeFlag", KDDbType.AnsiString, changeFlag));
			AppServiceContext.DbUtils.Execute(ctx, stringBuilder.ToString(), list);
		}
	}
}
