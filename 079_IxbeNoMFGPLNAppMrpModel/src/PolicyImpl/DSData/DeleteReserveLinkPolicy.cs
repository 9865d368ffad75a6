/*
 * Removes reservation links ahead of a large MRP run when the first calculation option asks for
 * it. The overridden branch methods delete link entries by category (weak, non-manual strong, safe
 * stock or inventory), either by direct SQL limited to materials in the MRP material data table or
 * by handing selected bills to IReserveLinkService. Once entries are gone, DeleteNonEntityRL
 * removes link headers left without entries and queues their sales order entry ids for unlocking,
 * so it comes last in each delete chain. The forecast variants apply the same work only to links
 * whose source or relation form is PLN_FORECAST.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
	[MrpProgressItem("P0059", "10")]
	public class DeleteReserveLinkPolicy : ReserveBranchControlPolicy
	{
		protected override bool BeforeExecuteDataPolicy()
		{
			// The policy runs only when the first calculation option's link-free type equals the
			// numeric form of DeleteForBigMRP; First() throws if the option list is empty.
			return psDataView.CalcOptionList.First().LinkFreeType == Enums.PLN_MrpModel.Enu_ReserveLinkFreeType.DeleteForBigMRP.ToString("D");
		}

		protected override void AfterExecuteDataPolicy()
		{
			base.AfterExecuteDataPolicy();
			// Deleting entries can leave link headers with no rows, so they are removed after the
			// base step, but only when reservation is enabled.
			if (MrpGlobalDataContext.EnabledReserve)
			{
				DeleteNonEntityRL();
			}
		}

		protected override void DeleteAllExceptManualBran()
		{
			// Order matters: the three entry deletes come first, so headers they empty are caught
			// by DeleteNonEntityRL at the end.
			DeleteAllWeakedBran();
			DeleteNonManualOfStrong();
			DeleteNoLinkBySafeStock();
			DeleteNonEntityRL();
		}

		protected override void DeleteAllExceptManualByForecastBran()
		{
			DeleteAllWeakedByForecastBran();
			DeleteNonManualOfStrongByForecast();
			DeleteNonEntityRL();
		}

		protected virtual void DeleteNonEntityRL()
		{
			StringBuilder strSql = new StringBuilder();
			List<object> list = new List<object>();
			strSql = new StringBuilder();
			// Finds link headers with no entry rows (the left join yields a null t1.fid) for
			// materials in the MRP material data table.
			strSql.AppendLine(" select distinct t0.fid, t0.fdemandFormId, t0.fdemandentryid ");
			strSql.AppendFormat(" from t_pln_reservelink t0  inner join {0} v1 on t0.FMATERIALID = v1.FMATERIALID", MrpGlobalDataContext.T_MRP_MATERIALDATA);
			strSql.AppendLine(" left join t_pln_reservelinkentry t1 on t0.fid=t1.fid ");
			strSql.AppendLine(" where t1.fid is null ");
			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, strSql.ToString()))
			{
				while (reader.Read())
				{
					list.Add(Convert.ToInt64(reader[0]));
					string formId = Convert.ToString(reader[1]);
					// Sales order demand entries are collected into the global unlock list before
					// their headers are deleted, because the header rows are the only record of
					// that link.
					if (StringUtils.EqualsIgnoreCase("SAL_SaleOrder", formId))
					{
						MrpGlobalDataContext.LstSalEntryIdForUnLock.Add(Convert.ToInt64(reader[2]));
					}
				}
			}
			// Nothing to delete: return before building an empty table-valued parameter.
			if (ListUtils.IsEmpty(list))
			{
				return;
			}
			strSql.Clear();
			// The ids are passed as a table-valued parameter; the distinct count sizes the
			// generated subquery, so repeated ids are removed both here and in the parameter
			// array.
			string sqlWithCardinality = StringUtils.GetSqlWithCardinality(list.Distinct().Count(), "@FID", 1, false);
			strSql.AppendFormat(" DELETE FROM t_pln_reservelink  WHERE EXISTS ({0}  WHERE t_pln_reservelink.FID = FID);", sqlWithCardinality);
			AppServiceContext.DBService.Execute(Context, strSql.ToString(), new List<SqlParam>
			{
				new SqlParam("@FID", KDDbType.udt_inttable, list.Distinct().ToArray<object>())
			});
		}

		protected virtual void DeleteNonManualOfStrong()
		{
			// An empty source form id means no source-form filter, so strong entries from all
			// sources qualify.
			string srcFormId = "";
			DeleteNonManualOfStrongBySrcFormId(srcFormId);
		}

		protected virtual void DeleteNonManualOfStrongByForecast()
		{
			string srcFormId = "PLN_FORECAST";
			DeleteNonManualOfStrongBySrcFormId(srcFormId);
		}

		private void DeleteNonManualOfStrongBySrcFormId(string srcFormId = "")
		{
			/*
            * 删除全部非手工预留的分录（计划员手动预留的除外）
            */
			StringBuilder strSql = new StringBuilder();
			// Selects entries built automatically or by the demand strong rule, keeping only those
			// whose header material belongs to the current compute id.
			strSql.AppendFormat(" select fentryid from t_pln_reservelinkentry where (flinktype='{0}' or flinktype='{1}')", Enums.PLN_ReserveModel.Enu_ReserveBuildType.AutoBuild.ToString("D"), Enums.PLN_ReserveModel.Enu_ReserveBuildType.DemandStrongRule.ToString("D")).AppendFormat(" and exists (select 1 from {0} t0 inner join t_pln_reservelink link on t0.fmaterialid=link.FMATERIALID where link.fid=t_pln_reservelinkentry.fid and t0.fcomputeid='{1}' ", MrpGlobalDataContext.T_MRP_MATERIALDATA, MrpGlobalDataContext.ComputeId);
			// In an MRP plan that is not also MPS, forecast-strategy materials are skipped; this
			// clause sits inside the exists subquery, which the next append closes.
			if (MrpGlobalDataContext.IsMrpPlan && !MrpGlobalDataContext.IsMpsPlan)
			{
				strSql.AppendFormat(" and t0.fplanningstrategy<>'{0}' ", Enums.Enu_PlanStrategy.ByForecast.ToString("D"));
			}
			// Entries under headers whose demand form is PLN_RESERVE are kept.
			strSql.AppendFormat(") and not exists (select 1 from t_pln_reservelink v1 where v1.fid = t_pln_reservelinkentry.fid and v1.fdemandformid = '{0}') ", "PLN_RESERVE");
			if (!ObjectUtils.IsNullOrEmpty(srcFormId))
			{
				strSql.AppendFormat(" and exists (select 1 from t_pln_reservelink v1 where v1.fid = t_pln_reservelinkentry.fid and v1.FSRCFORMID = '{0}')", srcFormId);
			}
			IEnumerable<long> lstEntryId = from o in AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0])
										   select Convert.ToInt64(o[0]);
			if (ListUtils.IsEmpty(lstEntryId))
			{
				return;
			}
			// The entry ids go into a one-column table so BatchDelete can match
			// T_PLN_RESERVELINKENTRY rows on fentryid.
			DataTable dt = new DataTable();
			DataColumn column = new DataColumn("fentryid", typeof(long));
			dt.Columns.Add(column);
			foreach (long entryId in lstEntryId)
			{
				DataRow row = dt.NewRow();
				row[0] = entryId;
				dt.Rows.Add(row);
			}
			BatchSqlParam bsp = new BatchSqlParam("T_PLN_RESERVELINKENTRY", dt, "");
			bsp.AddWhereExpression("fentryid", KDDbType.Int64, "fentryid", "");
			DBUtils.BatchDelete(Context, bsp, "");
		}

		protected override void DeleteAllWeakedBran()
		{
			string srcFormId = "";
			DeleteAllWeakedBySrcFormId(srcFormId);
			// 删除安全库存保留量
			DeleteNoLinkBySafeStock();
		}

		protected override void DeleteAllWeakedByForecastBran()
		{
			string srcFormId = "PLN_FORECAST";
			DeleteAllWeakedBySrcFormId(srcFormId);
		}

		private void DeleteAllWeakedBySrcFormId(string srcFormId = "")
		{
			/*
            * 删除全部弱引用预留的分录
            */
			StringBuilder strSql = new StringBuilder();
			// The first column is the header fid and the second the entry id; only link types 0, 1
			// and 2 under weak reserve headers are picked.
			strSql.AppendFormat("select v1.fid,v2.fentryid from t_pln_reservelink v1 inner join {0} t0 on t0.FMATERIALID = v1.FMATERIALID ", MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendFormat(" and t0.fcomputeid='{0}' ", MrpGlobalDataContext.ComputeId).AppendLine(" INNER JOIN t_pln_reservelinkentry v2 on v1.fid=v2.fid and v2.flinktype in ('0','1','2') ").AppendFormat(" where (v1.freservetype='{0}' or v1.freservetype='{1}') ", Enums.PLN_ReserveModel.Enu_ReserveType.KdWeaked.ToString("D"), Enums.PLN_ReserveModel.Enu_ReserveType.KdWeaked.ToString("D"));
			if (!ObjectUtils.IsNullOrEmpty(srcFormId))
			{
				strSql.AppendFormat(" and v1.FSRCFORMID = '{0}' ", srcFormId);
			}
			// Like the strong delete, an MRP-only plan leaves forecast-strategy materials alone.
			if (MrpGlobalDataContext.IsMrpPlan && !MrpGlobalDataContext.IsMpsPlan)
			{
				strSql.AppendFormat(" and t0.fplanningstrategy <> '{0}' ", Enums.Enu_PlanStrategy.ByForecast.ToString("D"));
			}
			// When reservation is disabled, a second branch also picks every type 3 header's
			// entries (link types 0 to 3) regardless of material or compute id; the filters above
			// apply only to the first branch.
			if (!AppServiceContext.GetService<IPLNCommonService>().IsReserveEnabled(Context))
			{
				strSql.AppendLine(" UNION ALL ");
				strSql.AppendLine(" select v1.fid,v2.fentryid from t_pln_reservelink v1 INNER JOIN t_pln_reservelinkentry v2 on v1.fid=v2.fid and v2.flinktype in ('0','1','2','3') WHERE v1.freservetype='3' ");
			}
			DynamicObjectCollection dySet = AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0]);
			List<long> entryIds = new List<long>();
			List<long> ids = new List<long>();
			foreach (DynamicObject dr in dySet)
			{
				// The first list serves only the emptiness check below; the delete uses the second
				// column.
				entryIds.Add(Convert.ToInt64(dr[0]));
				ids.Add(Convert.ToInt64(dr[1]));
			}
			if (ListUtils.IsEmpty(entryIds))
			{
				return;
			}
			// Rows are matched on FENTRYID against the ids in the table parameter; Distinct
			// removes duplicates that UNION ALL can produce.
			string subSql = "DELETE FROM T_PLN_RESERVELINKENTRY WHERE EXISTS ({0} WHERE T_PLN_RESERVELINKENTRY.FENTRYID = FID);";
			List<SqlParam> paramList = new List<SqlParam>
			{
				new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray())
			};
			string sqlWithCardinality = StringUtils.GetSqlWithCardinality(ids.Distinct().Count(), "@FID", 1, false);
			string finalSschemeSql = string.Format(subSql, sqlWithCardinality);
			DBUtils.Execute(Context, finalSschemeSql, paramList);
		}

		protected override void DeleteAllWeakedByBillBran()
		{
			string relationFormId = "";
			DeleteAllWeakedByBillByRelationFormId(relationFormId);
		}

		protected override void DeleteAllWeakedByBillByForecastBran()
		{
			string relationFormId = "PLN_FORECAST";
			DeleteAllWeakedByBillByRelationFormId(relationFormId);
		}

		private void DeleteAllWeakedByBillByRelationFormId(string relationFormId = "")
		{
			// Bill rows for the relation form come from the base policy; an empty relation form id
			// means no form filter.
			List<ReleaseRowInfo> selectRows = GetCalBillByRelationFormId(relationFormId);
			if (ListUtils.IsEmpty(selectRows))
			{
				return;
			}
			ReserveArgs<ReleaseRowInfo> reserveArgs = new ReserveArgs<ReleaseRowInfo>
			{
				SelectRows = selectRows
			};
			OperateOption option = OperateOption.Create();
			// Only weak links are released here, and manual reservations are kept.
			option.SetVariableValue("IsReleaseWeekLinkOnly", true);
			option.SetVariableValue("IsKeepManualReserve", true);
			// Precise bill selection with compute data present passes the SelBillInfo from the
			// global option on to ReleaseForwardBySelBill; otherwise a plain forward release runs.
			if (MrpGlobalDataContext.IsPreciseSelBill && !ListUtils.IsEmpty(MrpGlobalDataContext.ComputeDataObjects))
			{
				SelBillInfo selBillInfo = MrpGlobalDataContext.Option.GetVariableValue<SelBillInfo>("SelBillInfo", null);
				option.SetVariableValue("SelBillInfo", selBillInfo);
				ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseForwardBySelBill(Context, reserveArgs, option);
				return;
			}
			ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseForward(Context, reserveArgs, option);
		}

		protected override void DeleteAllExceptManualByBillBran()
		{
			string relationFormId = "";
			DeleteAllExceptManualByBillByRelationFormId(relationFormId);
		}

		protected override void DeleteAllExceptManualByBillByForecastBran()
		{
			string relationFormId = "PLN_FORECAST";
			DeleteAllExceptManualByBillByRelationFormId(relationFormId);
		}

		private void DeleteAllExceptManualByBillByRelationFormId(string relationFormId = "")
		{
			List<ReleaseRowInfo> selectRows = GetCalBillByRelationFormId(relationFormId);
			if (ListUtils.IsEmpty(selectRows))
			{
				return;
			}
			ReserveArgs<ReleaseRowInfo> reserveArgs = new ReserveArgs<ReleaseRowInfo>
			{
				SelectRows = selectRows
			};
			OperateOption option = OperateOption.Create();
			// Unlike the weak-only release, this keeps just manual reservations and releases every
			// other link type.
			option.SetVariableValue("IsKeepManualReserve", true);
			if (MrpGlobalDataContext.IsPreciseSelBill && !ListUtils.IsEmpty(MrpGlobalDataContext.ComputeDataObjects))
			{
				SelBillInfo informationBySelBillList = MrpGlobalDataContext.Option.GetVariableValue<SelBillInfo>("SelBillInfo", null);
				option.SetVariableValue("SelBillInfo", informationBySelBillList);
				ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseForwardBySelBill(Context, reserveArgs, option);
				return;
			}
			ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseForward(Context, reserveArgs, option);
		}

		/// <summary>
		/// 删除安全库存保留量
		/// </summary>
		private void DeleteNoLinkBySafeStock()
		{
			StringBuilder strSql = new StringBuilder();
			// Picks weak headers whose demand comes from a safe stock bill or from inventory, for
			// materials in the current compute.
			strSql.AppendFormat("select v1.fid from t_pln_reservelink v1 inner join {0} t0 on t0.FMATERIALID = v1.FMATERIALID ", MrpGlobalDataContext.T_MRP_MATERIALDATA).AppendFormat(" and t0.fcomputeid='{0}' ", MrpGlobalDataContext.ComputeId).AppendFormat(" where v1.freservetype='{0}' and (v1.fdemandformid = '{1}' or v1.fdemandformid = '{2}') ", Enums.PLN_ReserveModel.Enu_ReserveType.KdWeaked.ToString("D"), "BD_SAFESTOCKBILL", "STK_Inventory");
			if (MrpGlobalDataContext.IsMrpPlan && !MrpGlobalDataContext.IsMpsPlan)
			{
				strSql.AppendFormat(" and t0.fplanningstrategy <> '{0}' ", Enums.Enu_PlanStrategy.ByForecast.ToString("D"));
			}
			IEnumerable<long> lstRLId = from o in AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0])
										select Convert.ToInt64(o[0]);
			if (ListUtils.IsEmpty(lstRLId))
			{
				return;
			}
			DataTable dt = new DataTable();
			dt.Columns.Add("FID", typeof(long));
			foreach (long Id in lstRLId)
			{
				DataRow row = dt.NewRow();
				row[0] = Id;
				dt.Rows.Add(row);
			}
			// All entries under those headers are deleted by FID, while the headers stay for
			// DeleteNonEntityRL to remove.
			BatchSqlParam bsp = new BatchSqlParam("T_PLN_RESERVELINKENTRY", dt, "");
			bsp.AddWhereExpression("FID", KDDbType.Int64, "FID", "");
			DBUtils.BatchDelete(Context, bsp, "");
		}

		/// <summary>
		/// 删除全部保留量
		/// </summary>
		public virtual void DeleteAllLinkByRop()
		{
			// Runs only for ROP plans; otherwise it returns at once.
			if (!MrpGlobalDataContext.IsRopPlan)
			{
				return;
			}
			StringBuilder strSql = new StringBuilder();
			// Takes every link header whose material is in the MRP material data table, with no
			// compute id or reserve type filter.
			strSql.AppendFormat("select v1.fid from t_pln_reservelink v1 inner join {0} t0 on t0.FMATERIALID = v1.FMATERIALID ", MrpGlobalDataContext.T_MRP_MATERIALDATA);
			IEnumerable<object> lstRLId = from o in AppServiceContext.DBService.ExecuteDynamicObject(Context, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0])
										  select o[0];
			if (ListUtils.IsEmpty(lstRLId))
			{
				return;
			}
			// Deletes through the reserve link business object type rather than raw SQL, so whole
			// link objects are removed.
			MFGDataManagerUtil.DeleteData(Context, lstRLId, MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta.BusinessInfo.GetDynamicObjectType(), null);
		}
	}
}
