/*
 * Loads raw reserve data into shared option state rather than reporting anomalies. Reserve-link
 * headers that have no FLINKTYPE '4' entry, and entries whose FLINKTYPE is not '4', are read into
 * RDAOption.RLDatas and RLEDatas. When RDAOption.MaterialIds is set, both reads are narrowed to
 * those materials. Both lists are then indexed by FID into RLDataIdGroups and RLEDataIdGroups.
 * Unlike the other policies here, this one names T_PLN_RESERVELINK and T_PLN_RESERVELINKENTRY
 * directly instead of the RDAOption table names.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy
{
	public class RLDataPolicy : AbstractDataPolicy
	{
		/// <summary>
		/// 策略描述
		/// </summary>
		/// <returns></returns>
		protected override string GetPolicyDesc()
		{
			// Keeps the base description unchanged.
			return base.GetPolicyDesc();
		}

		/// <summary>
		/// 策略动作
		/// </summary>
		public override void OnExecute()
		{
			base.OnExecute();

			//产生原始数据源
			GetRLExpData();
		}

		/// <summary>
		/// 预留单数据
		/// </summary>
		private void GetRLExpData()
		{
			// cndMetrialIds stays empty when there is no material filter, and that emptiness
			// selects the unfiltered branch of both queries below.
			string cndMetrialIds = string.Empty;
			List<SqlParam> sqlParams = new List<SqlParam>();
			if (!ListUtils.IsEmpty(RDAOption.MaterialIds))
			{
				// Duplicates are removed first; for example, ids {5, 5, 7} become [5, 7], and the
				// length 2 is passed for the cardinality.
				long[] metrialIds = RDAOption.MaterialIds.Distinct().ToArray();
				// This builds a table expression over @MaterialIds that both queries join as TT on
				// FID.
				cndMetrialIds = StringUtils.GetSqlWithCardinality(metrialIds.Length, "@MaterialIds", 1, true);
				sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, metrialIds));
			}

			string rlFields = @"TRL.FID, TRL.FFORMID, TRL.FMATERIALID, TRL.FRESERVETYPE, TRL.FBASEDEMANDUNITID, TRL.FBASEDEMANDQTY, 
TRL.FDEMANDFORMID, TRL.FDEMANDBILLNO, TRL.FDEMANDINTERID, TRL.FDEMANDENTRYID, TRL.FINTDEMANDID, TRL.FINTDEMANDENTRYID, 
TRL.FPARENTFORMID, TRL.FPARENTBILLNO, TRL.FPARENTINTERID, TRL.FPARENTENTRYID, TRL.FINTPARENTENTRYID, 
TRL.FSRCFORMID, TRL.FSRCBILLNO, TRL.FSRCINTERID, TRL.FSRCENTRYID, TRL.FINTSRCENTRYID ";
			StringBuilder sbSql = new StringBuilder();
			// Constant columns come first, so every loaded row carries FExpType, seq and quantity
			// columns set to blank or zero.
			sbSql.AppendFormat(" SELECT ' ' AS FExpType, 0 AS FBillSeq, 0 AS FParentBillSeq, 0 AS FSrcBillSeq, 0.0 AS FBaseBusinessQty, {0} FROM {1} TRL ",
							   rlFields, "T_PLN_RESERVELINK");
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cndMetrialIds))
			{
				sbSql.AppendLine().AppendFormat(" INNER JOIN {0} TT ON TT.FID=TRL.FMATERIALID ", cndMetrialIds);

				//不包括关联数据
				sbSql.AppendLine().AppendFormat(" WHERE NOT EXISTS(SELECT 1 FROM T_PLN_RESERVELINKENTRY TRLE WHERE TRLE.FLINKTYPE='4' AND TRLE.FID=TRL.FID ) ",
												cndMetrialIds);

				// This branch must pass sqlParams because the joined expression refers to
				// @MaterialIds.
				RDAOption.RLDatas = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, sbSql.ToString(), null, null,
																					 System.Data.CommandType.Text, sqlParams.ToArray()).ToList();
			}
			else
			{
				//不包括关联数据
				sbSql.AppendLine().AppendFormat(" WHERE NOT EXISTS(SELECT 1 FROM T_PLN_RESERVELINKENTRY TRLE WHERE TRLE.FLINKTYPE='4' AND TRLE.FID=TRL.FID ) ",
												cndMetrialIds);

				RDAOption.RLDatas = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sbSql.ToString(), null, null,
																					 System.Data.CommandType.Text).ToList();
			}

			// Grouping by FID (0 if missing) and taking First() maps each id to a single header
			// row; when RLDatas is empty, RLDataIdGroups is not assigned here.
			if (!ListUtils.IsEmpty(RDAOption.RLDatas))
				RDAOption.RLDataIdGroups = RDAOption.RLDatas.GroupBy(g => g.GetDynamicValue<long>("FID", 0))
					.ToDictionary(d => d.Key, v => v.First());
			sbSql.Clear();

			string rleFields = @"TRLE.FID, TRLE.FENTRYID, TRLE.FSUPPLYFORMID, TRLE.FSUPPLYBILLNO, TRLE.FSUPPLYINTERID, TRLE.FSUPPLYENTRYID, TRLE.FINTSUPPLYID, TRLE.FINTSUPPLYENTRYID, 
TRLE.FSUPPLYENTITYKEY, TRLE.FMATERIALID, TRLE.FBASEUNITID, TRLE.FBASEQTY ";
			sbSql.AppendFormat(" SELECT ' ' AS FExpType, 0 AS FBillSeq, 0.0 AS FBaseBusinessQty, {0} FROM {1} TRLE ",
							   rleFields, "T_PLN_RESERVELINKENTRY");
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cndMetrialIds))
			{
				// In the filtered query the FLINKTYPE test sits in the join, and in the unfiltered
				// one it sits in WHERE, so entries with FLINKTYPE '4' are excluded either way.
				sbSql.AppendLine().AppendFormat(" INNER JOIN {0} TT ON TT.FID=TRLE.FMATERIALID AND TRLE.FLINKTYPE<>'4' ", cndMetrialIds);
				RDAOption.RLEDatas = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, sbSql.ToString(), null, null,
																					 System.Data.CommandType.Text, sqlParams.ToArray()).ToList();
			}
			else
			{
				sbSql.AppendLine().AppendFormat(" WHERE TRLE.FLINKTYPE<>'4' ", cndMetrialIds);
				RDAOption.RLEDatas = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, sbSql.ToString(), null, null,
																					 System.Data.CommandType.Text).ToList();
			}
			// Unlike the header index, each FID here maps to the whole grouping, that is, to all
			// its entries.
			if (!ListUtils.IsEmpty(RDAOption.RLEDatas))
				RDAOption.RLEDataIdGroups = RDAOption.RLEDatas.GroupBy(g => g.GetDynamicValue<long>("FID", 0))
					.ToDictionary(d => d.Key);
		}
	}
}
