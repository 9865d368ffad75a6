/*
 * Loads the stored results of one MRP computation, keyed by mppOption.ComputeIdNo.Key, into a
 * BuildDataOption: material settings, demand rows, supply rows, reserve-link rows and calendar
 * time-zone rows. GetMaterialDatas fills bdOption.MaterialIds and MaterialIdDataMap. Every later
 * loader filters by MaterialIds and the post-processing reads MaterialIdDataMap, so it must run
 * first; AppendChildMaterialIds can then widen the material set with BOM children and refill those
 * fields. Supply and reserve-link rows share one pipeline: MTO numbers are cleared or filtered,
 * BOM ids blanked, and auxiliary-property names filled through a cache in bdOption.MtrlAuxNameMap.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
	/// <summary>
	/// 获取计算版本数据
	/// </summary>
	public class GetDataAction : AstractGetDataAction
	{
		/// <summary>
		/// 获取物料数据信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void GetMaterialDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Builds the material query from the option's filters. Each filter is added only when
			// its input is non-empty, so an option with no filters returns every material row of
			// the computation.
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			sb.AppendLine(@"SELECT T1.FMASTERID, T1.FUSEORGID, T1.FMATERIALID, T1.FMATERIALNUMBER, T1.FERPCLSID, T1.FPLANNINGSTRATEGY, T1.FLOWLEVELCODE, 
T1.FBASEUNITID, T1.FPURUNITID, T1.FPRDUNITID, T1.FSUBUNITID, T1.FISMTOAFFECTPLAN, T1.FISBOMAFFECTPLAN 
FROM T_MRP_MATERIALDATA T1 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
");
			// These conditions come right after the join, so they extend the INNER JOIN's ON
			// clause rather than the WHERE. Because the join is inner, they still drop
			// non-matching rows.
			if (!mppOption.MtrlMastIds.IsEmpty())
			{
				if (mppOption.MtrlMastIds.Count == 1)
				{
					sb.Append(" AND TM.FMASTERID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, mppOption.MtrlMastIds.First().Value));
				}
				else if (mppOption.MtrlMastIds.Count <= 50)
				{
					// Inline list of long literals, de-duplicated because several material ids in
					// the map can share one master id.
					sb.AppendFormat(" AND TM.FMASTERID IN({0}) ", string.Join<long>(",", mppOption.MtrlMastIds.Values.Distinct()));
				}
				else
				{
					// Above 50 ids, the ids go in as one parameter through a table joined on
					// master id. This keeps the SQL text short and the parameter count fixed
					// however many ids there are.
					var secmaterial = mppOption.MtrlMastIds.Values
											.Select(s => (object)s)
											.Distinct()
											.ToArray();
					var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
					sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=TM.FMASTERID ", tableAndParam1.Item1);
					sqlParam.Add(tableAndParam1.Item2);
				}
			}
			// The WHERE must follow every join, so it is appended only after the optional id-table
			// join above.
			sb.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!mppOption.OrgIds.IsEmpty())
			{
				if (mppOption.OrgIds.Count == 1)
				{
					sb.AppendLine(" AND T1.FUSEORGID=@UseOrgId ");
					sqlParam.Add(new SqlParam("@UseOrgId", KDDbType.Int64, mppOption.OrgIds.First()));
				}
				else
				{
					sb.AppendFormat(" AND T1.FUSEORGID IN({0}) ", string.Join<long>(",", mppOption.OrgIds));
				}
			}
			if (!mppOption.MaterialGroupIds.IsEmpty())
			{
				if (mppOption.MaterialGroupIds.Count == 1)
				{
					sb.AppendLine(" AND TM.FMATERIALGROUP=@MaterialGroup ");
					sqlParam.Add(new SqlParam("@MaterialGroup", KDDbType.Int64, mppOption.MaterialGroupIds.First()));
				}
				else
				{
					sb.AppendFormat(" AND TM.FMATERIALGROUP IN({0}) ", string.Join<long>(",", mppOption.MaterialGroupIds)).AppendLine();
				}
			}
			// The number bounds are inclusive string comparisons. Either bound alone gives an
			// open-ended range.
			if (!mppOption.BeginMaterialNumber.IsNullOrEmptyOrWhiteSpace())
			{
				sb.AppendLine(" AND TM.FNUMBER>=@BeginMaterialNumber ");
				sqlParam.Add(new SqlParam("@BeginMaterialNumber", KDDbType.String, mppOption.BeginMaterialNumber));
			}
			if (!mppOption.EndMaterialNumber.IsNullOrEmptyOrWhiteSpace())
			{
				sb.AppendLine(" AND TM.FNUMBER<=@EndMaterialNumber ");
				sqlParam.Add(new SqlParam("@EndMaterialNumber", KDDbType.String, mppOption.EndMaterialNumber));
			}
			if (!mppOption.ErpClsIds.IsEmpty())
			{
				if (mppOption.ErpClsIds.Count == 1)
				{
					sb.AppendLine(" AND T1.FERPCLSID=@ErpClsId ");
					sqlParam.Add(new SqlParam("@ErpClsId", KDDbType.AnsiString, mppOption.ErpClsIds.First()));
				}
				else
				{
					// Class ids are text, so each gets its own parameter named @ErpClsId0,
					// @ErpClsId1 and so on. The shared index pairs these names with their values
					// in the AddRange below.
					var erpClsNames = mppOption.ErpClsIds.Select((s, idx) => "@ErpClsId" + idx).ToList();
					sb.AppendFormat(" AND T1.FERPCLSID IN({0}) ", string.Join(",", erpClsNames));
					sqlParam.AddRange(mppOption.ErpClsIds.Select((s, idx) => new SqlParam(erpClsNames[idx], KDDbType.AnsiString, s)));
				}
			}
			if (!mppOption.PlanStrategys.IsEmpty())
			{
				if (mppOption.PlanStrategys.Count == 1)
				{
					sb.AppendLine(" AND T1.FPLANNINGSTRATEGY=@PlanningStrategy ");
					sqlParam.Add(new SqlParam("@PlanningStrategy", KDDbType.AnsiString, mppOption.PlanStrategys.First()));
				}
				else
				{
					// Same per-value parameter naming as the class ids, here with
					// @PlanningStrategy0, @PlanningStrategy1 and so on.
					var strategyNames = mppOption.PlanStrategys.Select((s, idx) => "@PlanningStrategy" + idx).ToList();
					sb.AppendFormat(" AND T1.FPLANNINGSTRATEGY IN({0}) ", string.Join(",", strategyNames));
					sqlParam.AddRange(mppOption.PlanStrategys.Select((s, idx) => new SqlParam(strategyNames[idx], KDDbType.AnsiString, s)));
				}
			}
			var matDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			// With no rows the method returns before touching bdOption, so any material fields set
			// earlier stay as they were.
			if (matDatas.IsEmpty())
			{
				return;
			}
			// De-duplicated because one material id can appear in several returned rows.
			bdOption.MaterialIds = matDatas
								.Select(s => s.GetDynamicValue<long>("FMATERIALID", 0L)).Distinct().ToList();
			bdOption.MaterialDatas = matDatas.ToList();
			// Only the first row per material id is kept. The Update* methods below read their
			// FISMTOAFFECTPLAN and FISBOMAFFECTPLAN flags from that row.
			bdOption.MaterialIdDataMap = matDatas.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID", 0L))
				.ToDictionary(d => d.Key, v => v.First());
		}


		/// <summary>
		/// 附加子物料需求的Id
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void AppendChildMaterialIds(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Child materials are added only when expansion is switched on; otherwise the material
			// set from GetMaterialDatas stands.
			if (!mppOption.IsExpandMtrl)
			{
				return;
			}
			// BuildSourceRows filters by bdOption.MaterialIds, so GetMaterialDatas must already
			// have filled it. With no material+BOM pairs there is nothing to expand.
			var sourceRows = BuildSourceRows(ctx, mppOption, bdOption);
			if (sourceRows.IsEmpty())
			{
				return;
			}
			var option = BuildExpandOptionForMaterial();
			var svcMulti = AppServiceContext.GetService<IBomExpandMegaldeRo>();
			// 正展开
			var expandResult = (BomExpandView)svcMulti.ExpandBomSimpleForward(ctx, sourceRows, option);
			var bomList = expandResult.BomExpandResultList.ToList();
			var inputMaterialIds = mppOption.MtrlMastIds;
			// Each expanded row's material is added to MtrlMastIds, keyed by material id with its
			// master id as value. Materials already present, whether from the input or an earlier
			// row, are skipped, so Add never meets a duplicate key. Rows without a material object
			// are also skipped.
			foreach (BomExpandView.BomExpandResult item in bomList)
			{
				if (inputMaterialIds.Keys.Contains(item.MaterialId_Id))
				{
					continue;
				}

				if (item.MaterialId.IsNullOrEmpty())
				{
					continue;
				}
				
				// The master id is read from the material entity under the key "MsterId", falling
				// back to 0.
				long materialMasterId = item.MaterialId.DataEntity.GetDynamicValue<long>("MsterId", 0L);
				inputMaterialIds.Add(item.MaterialId_Id, materialMasterId);
			}
			// Rebuilds the material data with only the master-id and computation filters. The org,
			// group, number-range, class and strategy filters of GetMaterialDatas are not applied,
			// and the result replaces what that method stored.
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			sb.AppendLine(@"SELECT T1.FMASTERID, T1.FUSEORGID, T1.FMATERIALID, T1.FMATERIALNUMBER, T1.FERPCLSID, T1.FPLANNINGSTRATEGY, T1.FLOWLEVELCODE, 
T1.FBASEUNITID, T1.FPURUNITID, T1.FPRDUNITID, T1.FSUBUNITID, T1.FISMTOAFFECTPLAN, T1.FISBOMAFFECTPLAN 
FROM T_MRP_MATERIALDATA T1 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
");
			// MtrlMastIds now also holds the expanded children, so the same count-based branching
			// may pick a different form than in GetMaterialDatas.
			if (!mppOption.MtrlMastIds.IsEmpty())
			{
				if (mppOption.MtrlMastIds.Count == 1)
				{
					sb.Append(" AND TM.FMASTERID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, mppOption.MtrlMastIds.First().Value));
				}
				else if (mppOption.MtrlMastIds.Count <= 50)
				{
					sb.AppendFormat(" AND TM.FMASTERID IN({0}) ", string.Join<long>(",", mppOption.MtrlMastIds.Values.Distinct()));
				}
				else
				{
					var secmaterial = mppOption.MtrlMastIds.Values
											.Select(s => (object)s)
											.Distinct()
											.ToArray();
					var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
					sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=TM.FMASTERID ", tableAndParam1.Item1);
					sqlParam.Add(tableAndParam1.Item2);
				}
			}
			sb.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			var matDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			// If nothing matches, the material fields from GetMaterialDatas are kept.
			if (matDatas.IsEmpty())
			{
				return;
			}
			bdOption.MaterialIds = matDatas
								.Select(s => s.GetDynamicValue<long>("FMATERIALID", 0L)).Distinct().ToList();
			bdOption.MaterialDatas = matDatas.ToList();
			bdOption.MaterialIdDataMap = matDatas.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID", 0L))
				.ToDictionary(d => d.Key, v => v.First());
		}

		/// <summary>
		/// 获取需求信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void GetDemandDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Reads demand rows of the computation, renaming the relation columns to demand form,
			// inter and entry ids so they can be keyed below.
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			sb.AppendLine(@"SELECT T1.FRELATIONFORMID AS FDEMANDFORMID, T1.FRELATIONINTERID AS FDEMANDINTERID, T1.FRELATIONENTRYID AS FDEMANDENTRYID, T1.FPARENTFORMID, 
T1.FMATERIALID, T1F.FMTONO, T1F.FMATERIALTYPE, T1F.FEXTENDCONTROL, T1.FBASEDEMANDQTY, T1.FDEMANDDATE, T1.FPLANSTARTDATE, T1.FPLANFINISHDATE 
FROM T_MRP_DEMANDDATA T1 
INNER JOIN T_MRP_DEMANDDATA_F T1F ON T1F.FENTRYID=T1.FENTRYID 
");
			// Above 50 materials, filtering is done by joining an id table. The ≤50 cases are
			// handled after the WHERE instead.
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			sb.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			// With an empty MaterialIds no material filter is added, and every demand row of the
			// computation is read.
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					sb.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					sb.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			var demDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			if (demDatas.IsEmpty())
			{
				return;
			}
			bdOption.DemandDatas = demDatas.ToList();
			foreach (var dr in demDatas)
			{
				// The key has the form "form|inter|entry", for example "A|1001|2002", and only the
				// entry id is trimmed. When two rows share a key, the later row replaces the
				// earlier one in DemandKeyDataMap.
				var demKey = string.Format("{0}|{1}|{2}",
					dr.GetDynamicValue<string>("FDEMANDFORMID", null),
					dr.GetDynamicValue<string>("FDEMANDINTERID", null),
					dr.GetDynamicValue<string>("FDEMANDENTRYID", null).StringNullTrim());
				bdOption.DemandKeyDataMap[demKey] = dr;
			}
		}

		/// <summary>
		/// 获取供应信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void GetSupplyDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// FMBOMID is the BOM's master id, or 0 when the supply has no matching BOM through the
			// LEFT JOIN. FAUXPROPNAME starts as a single blank and is overwritten only when a name
			// is found later.
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			sb.AppendLine(@"SELECT T1.FRELATIONFORMID AS FSUPPLYFORMID, T1.FRELATIONINTERID AS FSUPPLYINTERID, T1.FRELATIONENTRYID AS FSUPPLYENTRYID, T1.FRELATIONENTITYKEY AS FSUPPLYENTITYKEY,
T1.FMATERIALID, TM.FMASTERID, T1.FBOMID, ISNULL(TBOM.FMASTERID,0) AS FMBOMID, T1.FMTONO, T1.FAUXPROPID, N' ' AS FAUXPROPNAME, T1.FBASETOTALQTY, T1.FBASESUPPLYQTY, 
T1.FSUPPLYDATE, T1.FPLANSTARTDATE, T1.FPLANFINISHDATE, T1.FDATASOURCE  
FROM T_MRP_SUPPLYDATA T1 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
LEFT JOIN T_ENG_BOM TBOM ON TBOM.FID=T1.FBOMID 
");
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			sb.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					sb.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					sb.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			var supDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			if (supDatas.IsEmpty())
			{
				return;
			}
			// 根据单据物料配置是否受影响处理供应数据
			bdOption.SupplyDatas = UpdateMtoNoAffectPln(mppOption, bdOption, supDatas.ToList());
			// 根据单据物料配置是否受影响处理供应数据
			bdOption.SupplyDatas = UpdateBomAffectPln(mppOption, bdOption, bdOption.SupplyDatas);
			// 更新辅助属性名称
			bdOption.SupplyDatas = UpdateAuxNameAffectPln(ctx, mppOption, bdOption, bdOption.SupplyDatas);
		}

		/// <summary>
		/// 获取配置链接信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void GetReservelinkDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Joins reserve-link headers to their entries, so each row is one link entry together
			// with the demand it belongs to.
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			sb.AppendLine(@"SELECT T0.FID AS FRLID, T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, T0.FBASEDEMANDQTY, T0.FRESERVETYPE, 
T1.FENTRYID AS FRLEID, T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID, T1.FSUPPLYENTITYKEY, T1.FLINKTYPE, T1.FBASEUNITID, T1.FBASEQTY, 
T1.FMATERIALID, TM.FMASTERID, TM.FNUMBER AS FMATERIALNUMBER, T1.FBOMID, ISNULL(TBOM.FMASTERID,0) AS FMBOMID, T1.FMTONO, T1.FAUXPROPID, N' ' AS FAUXPROPNAME 
FROM T_MRP_RESERVELINK T0 
INNER JOIN T_MRP_RESERVELINKENTRY T1 ON T1.FID=T0.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
LEFT JOIN T_ENG_BOM TBOM ON TBOM.FID=T1.FBOMID 
");
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			// The same computation id is bound under two names because it is compared in two
			// places.
			sb.AppendLine(" WHERE T0.FGENERATEID=@ComputeId AND T1.FGENERATEID=@ComputeId1 ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			sqlParam.Add(new SqlParam("@ComputeId1", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					sb.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					sb.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			var rlDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			// Inventory remainder rows are appended before the empty check, so they can be the
			// only rows returned. This call also sets bdOption.MtoINVEmptyMapAny.
			var invDatas = GetMtoInvEmptyRlDatas(ctx, mppOption, bdOption);
			if (!invDatas.IsEmpty())
			{
				invDatas.ForEach(i => rlDatas.Add(i));
			}
			if (rlDatas.IsEmpty())
			{
				return;
			}
			// Same three-step processing as supply rows, in the same order and for the same
			// reason.
			bdOption.ReservelinkDatas = UpdateMtoNoAffectPln(mppOption, bdOption, rlDatas.ToList());
			bdOption.ReservelinkDatas = UpdateBomAffectPln(mppOption, bdOption, bdOption.ReservelinkDatas);
			// 更新辅助属性名称
			bdOption.ReservelinkDatas = UpdateAuxNameAffectPln(ctx, mppOption, bdOption, bdOption.ReservelinkDatas);
		}
		/// <summary>
		/// 获取无供应的配置链接
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <returns>库存剩余量的配置链接数据</returns>
		private List<DynamicObject> GetMtoInvEmptyRlDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Reads the MTO inventory flag from the other-option record of the scheme that
			// produced this computation's log.
			var checkSql = string.Format(@" 
SELECT TOP 1 T2.FMTOINVEMPTYMAPANY 
FROM T_PLN_MRPLOG TRLE 
INNER JOIN T_PLN_MRPOTHEROPTION T2 ON T2.FID=TRLE.FSCHEMEID 
AND TRLE.FCOMPUTEID=@ComputeId ");
			SqlParam checkParam = new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key);
			// When no row is found the scalar falls back to "0". Only the exact string "1" turns
			// the flag on.
			var resulSql = AppServiceContext.DBService.ExecuteScalar<string>(ctx, checkSql, "0", checkParam);
			bdOption.MtoINVEmptyMapAny = resulSql.Equals("1");
			if (!bdOption.MtoINVEmptyMapAny)
			{
				return new List<DynamicObject>();
			}
			List<SqlParam> sqlParam = new List<SqlParam>();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(" ");
			// Builds link-shaped rows for inventory supplies with no MTO number. The demand
			// columns get blanks and zeros and FLINKTYPE is '2', so the rows match the
			// reserve-link query. FBASEQTY is the supply's total minus everything already linked
			// from that inventory record; for example 100 − (30 + 20) = 50. The inner join keeps
			// only inventory supplies that already have at least one link.
			sb.AppendLine(@"SELECT 0 AS FRLID, ' ' AS FDEMANDFORMID, ' ' AS FDEMANDINTERID, ' ' AS FDEMANDENTRYID, 0.0 AS FBASEDEMANDQTY, ' ' AS FRESERVETYPE, 
0 AS FRLEID, T1.FRELATIONFORMID AS FSUPPLYFORMID, T1.FRELATIONINTERID AS FSUPPLYINTERID, T1.FRELATIONENTRYID AS FSUPPLYENTRYID, 
' ' FSUPPLYENTITYKEY, '2' AS FLINKTYPE, T1.FBASEUNITID, (T1.FBASEQTY-TMSQ.FBASEQTY) AS FBASEQTY, 
T1.FMATERIALID, TM.FMASTERID, TM.FNUMBER AS FMATERIALNUMBER, T1.FBOMID, ISNULL(TBOM.FMASTERID,0) AS FMBOMID, T1.FMTONO, T1.FAUXPROPID, N' ' AS FAUXPROPNAME 
FROM T_MRP_SUPPLYDATA T1 
INNER JOIN ( 
    SELECT TRLE.FSUPPLYINTERID, SUM(TRLE.FBASEQTY) AS FBASEQTY 
    FROM T_MRP_RESERVELINKENTRY TRLE 
    WHERE TRLE.FGENERATEID=@ComputeId1 AND TRLE.FSUPPLYFORMID='STK_Inventory' 
    GROUP BY TRLE.FSUPPLYINTERID 
) TMSQ ON TMSQ.FSUPPLYINTERID=T1.FRELATIONINTERID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
LEFT JOIN T_ENG_BOM TBOM ON TBOM.FID=T1.FBOMID 
");
			// @ComputeId1 is used in the subquery and @ComputeId in the outer WHERE.
			sqlParam.Add(new SqlParam("@ComputeId1", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				sb.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			sb.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			// A blank MTO number may be stored as a single space or as NULL, so both are accepted.
			sb.AppendLine(" AND T1.FRELATIONFORMID='STK_Inventory' AND (T1.FMTONO=' ' OR T1.FMTONO IS NULL) ");
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					sb.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					sb.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			var supDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, sqlParam.ToArray());
			return supDatas.ToList();
		}

		/// <summary>
		/// 获取日历信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		public virtual void GetTimeZoneRows(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// The query param describes the calendar request: current date, date span,
			// organisations and workshop days.
			var qParam = new DemandSupplyStateQueryParam();
			var sql = @" SELECT T0.FSTARTDATE, T0.FENDDATE, T0.FCOMPUTEDATE FROM T_MRP_COMPUTEBILL T0 WHERE T0.FID=@ComputeId ";
			SqlParam param = new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key);
			var bill = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, param)
								.FirstOrDefault();
			if (!bill.IsNullOrEmpty())
			{
				// The current date is the computation date without its time. If the compute bill
				// is missing, CurrDate keeps its initial value.
				qParam.CurrDate = bill.GetDynamicValue<DateTime>("FCOMPUTEDATE", default(DateTime)).Date;
			}
			// The span runs from the system's minimum date to its maximum date minus 100 years.
			qParam.BeginDate = KDTimeZone.MinSystemDateTime.Date;
			qParam.EndDate = KDTimeZone.MaxSystemDateTime.Date.AddYears(-100);

			// Collects both the demand and the supply organisation of each plan-area option in the
			// scheme behind this computation.
			sql = @" SELECT T1.FDEMANDORGID, T1.FSUPPLYORGID FROM T_PLN_MRPPLANAREAOPTION T1 
INNER JOIN T_PLN_MRPLOG T00 ON T00.FSCHEMEID=T1.FID AND T00.FCOMPUTEID=@ComputeId ";
			using (var logList = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam>() { param }))
			{
				while (logList.Read())
				{
					qParam.OrgIds.Add(Convert.ToInt64(logList["FDEMANDORGID"]));
					qParam.OrgIds.Add(Convert.ToInt64(logList["FSUPPLYORGID"]));
				}
			}
			// An org that is both demand and supply, or appears in several rows, is kept only
			// once.
			qParam.OrgIds = qParam.OrgIds.Distinct().ToList();
			var rptService = AppServiceContext.GetService<ISupplyDemandStateRptService>();
			var workShopDays = rptService.GetWorkShopDays(ctx, qParam.OrgIds, qParam.BeginDate, qParam.EndDate);
			// Without workshop days the method returns before setting bdOption.TimeZoneRows.
			if (workShopDays.IsEmpty())
			{
				return;
			}
			qParam.WorkShopDays = new HashSet<DateTime>(workShopDays.Select(s => s.GetDynamicValue<DateTime>("FDAY", default(DateTime)).Date));
			bdOption.TimeZoneRows = rptService.GetTimeZoneField(ctx, qParam, mppOption.PLNTimeZoneSettings);
			// 移除实际时区
			if (!bdOption.TimeZoneRows.IsEmpty())
			{
				// Walks backwards so RemoveAt does not shift rows not yet checked. A zone is
				// dropped when it ends on or before CurrDate: with CurrDate on the 10th, a zone
				// ending on the 10th is removed and one ending on the 11th is kept.
				for (var i = bdOption.TimeZoneRows.Count - 1; i >= 0; i--)
				{
					if (DateTime.Compare(qParam.CurrDate, bdOption.TimeZoneRows[i].EndDate) >= 0)
					{
						bdOption.TimeZoneRows.RemoveAt(i);
					}
				}
			}
		}

		#region 展开相关
		/// <summary>
		/// 整合配置信息构建展开选项
		/// </summary>
		/// <returns></returns>
		private MemBomExpandOption BuildExpandOptionForMaterial()
		{
			// Fixed option set with no inputs, used only by AppendChildMaterialIds for the forward
			// expansion.
			MemBomExpandOption option = new MemBomExpandOption();
			// 删除失效物料的选项
			option.DeleteExpireMaterial = true;
			// 删除虚拟件选项 
			option.DeleteVirtualMaterial = false;
			// 展开虚拟件 
			option.ExpandVirtualMaterial = true;
			// 展开层次 0 不限
			option.ExpandLevelTo = 0;
			// 删除跳层件
			option.DeleteSkipRow = false;
			// 展开跳层件
			option.ExpandSkipRow = true;
			// 替代
			option.CsdSubstitution = true;
			// 是否展开禁用的行
			option.IsExpandForbidden = false;
			option.CsdSubstitution = true;
			// 子项投料系数
			option.ChildCsdYieldRate = false;
			// 损耗率
			option.ParentCsdYieldRate = false;
			// 单位换算量
			option.IsConvertUnitQty = false;
			return option;
		}

		/// <summary>
		/// 构建展开数据
		/// <para>需求和供应一并处理</para>
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">主题参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		private List<DynamicObject> BuildSourceRows(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			// Demand pairs come first and supply pairs after them, and both are read under the
			// same material filter.
			var infos = GetDemnadMtrlBomIds(ctx, mppOption, bdOption).ToList();
			infos.AddRange(GetSupplyMtrlBomIds(ctx, mppOption, bdOption));
			HashSet<string> hashSet = new HashSet<string>();
			List<DynamicObject> sourceRows = new List<DynamicObject>();
			foreach (var d in infos)
			{
				// A pair with a zero material or zero BOM cannot be expanded, so it is skipped.
				if (d.Item1 == 0L || d.Item2 == 0L)
				{
					continue;
				}
				// "material|BOM" is the de-duplication key. For example, (10, 5) found in both
				// demand and supply gives one source row.
				string key = $"{d.Item1}|{d.Item2}";
				if (hashSet.Contains(key))
				{
					continue;
				}
				hashSet.Add(key);
				// Quantities, units and MTO number are zeroed or empty. AppendChildMaterialIds
				// reads only the materials in the result.
				var expand = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
				expand.BomId_Id = d.Item2;
				expand.SrcInterId = 0;
				expand.SrcEntryId = 0;
				expand.MaterialId_Id = d.Item1;
				expand.TimeUnit = "1";
				expand.NeedQty = Decimal.Zero;
				expand.ProdQty = Decimal.Zero;
				expand.UnitId_Id = 0;
				expand.AuxPropId = 0;
				expand.BaseUnitId_Id = 0;
				expand.MtoNo = string.Empty;
				sourceRows.Add(expand);
			}
			return sourceRows;
		}

		/// <summary>
		/// 获取需求信息中包含的物料及BOM
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">主题参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <returns>物料内码,BOM内码</returns>
		private List<Tuple<long, long>> GetDemnadMtrlBomIds(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			List<Tuple<long, long>> result = new List<Tuple<long, long>>();
			StringBuilder strSql = new StringBuilder();
			List<SqlParam> sqlParam = new List<SqlParam>();
			// FBOMID>0 sits in the join condition, so demand entries with no BOM drop out through
			// the inner join.
			strSql.AppendLine(" SELECT T1.FMATERIALID, T1F.FBOMID FROM T_MRP_DEMANDDATA T1 INNER JOIN T_MRP_DEMANDDATA_F T1F ON T1F.FENTRYID=T1.FENTRYID AND T1F.FBOMID>0 ");
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				strSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			strSql.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					strSql.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					strSql.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			// Each record becomes a (material id, BOM id) tuple in the order the database returns
			// them.
			using (var reader = AppServiceContext.DBService.ExecuteReader(ctx, strSql.ToString(), sqlParam))
			{
				while (reader.Read())
				{
					long materialId = Convert.ToInt64(reader["FMATERIALID"]);
					long bomId = Convert.ToInt64(reader["FBOMID"]);
					result.Add(new Tuple<long, long>(materialId, bomId));
				}
			}
			return result;
		}

		/// <summary>
		/// 获取供应信息中包含的物料及BOM
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">主题参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <returns>物料内码,BOM内码</returns>
		private List<Tuple<long, long>> GetSupplyMtrlBomIds(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
		{
			List<Tuple<long, long>> result = new List<Tuple<long, long>>();
			StringBuilder strSql = new StringBuilder();
			List<SqlParam> sqlParam = new List<SqlParam>();
			strSql.AppendLine(" SELECT T1.FMATERIALID, T1.FBOMID FROM T_MRP_SUPPLYDATA T1 ");
			if (!bdOption.MaterialIds.IsEmpty() && bdOption.MaterialIds.Count > 50)
			{
				var secmaterial = bdOption.MaterialIds
									.Select(s => (object)s)
									.ToArray();
				var tableAndParam1 = StringUtils.GetSqlWithCardinalityAndParam(secmaterial, "@MaterilIds", 1, true);
				strSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", tableAndParam1.Item1);
				sqlParam.Add(tableAndParam1.Item2);
			}
			// Unlike the demand query, the BOM check here is in the WHERE because there is no
			// second table to join.
			strSql.AppendLine(" WHERE T1.FBOMID>0 AND T1.FCOMPUTEID=@ComputeId ");
			sqlParam.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
			if (!bdOption.MaterialIds.IsEmpty())
			{
				if (bdOption.MaterialIds.Count == 1)
				{
					strSql.Append(" AND T1.FMATERIALID=@MaterialId ");
					sqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
				}
				else if (bdOption.MaterialIds.Count <= 50)
				{
					strSql.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
				}
			}
			using (var reader = AppServiceContext.DBService.ExecuteReader(ctx, strSql.ToString(), sqlParam))
			{
				while (reader.Read())
				{
					long materialId = Convert.ToInt64(reader["FMATERIALID"]);
					long bomId = Convert.ToInt64(reader["FBOMID"]);
					result.Add(new Tuple<long, long>(materialId, bomId));
				}
			}
			return result;
		}
		#endregion 展开相关

		#region 不同业务处理
		/// <summary>
		/// 处理计划跟踪号不受计划体系影响
		/// </summary>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <param name="infos">数据行集合</param>
		/// <returns></returns>
		private List<DynamicObject> UpdateMtoNoAffectPln(MRPPeriodPlanOption mppOption, BuildDataOption bdOption, List<DynamicObject> infos)
		{
			// Walks backwards so removing a row keeps the indices of rows not yet visited valid.
			if (infos.IsEmpty())
			{
				return infos;
			}
			DynamicObject matData = null;
			for (int i = infos.Count - 1; i >= 0; i--)
			{
				var info = infos[i];
				long matId = info.GetDynamicValue<long>("FMATERIALID", 0L);
				// Rows whose material is not in MaterialIdDataMap are kept unchanged.
				if (bdOption.MaterialIdDataMap.TryGetValue(matId, out matData))
				{
					// The MTO number is captured before it may be cleared, so the filters below
					// test the original value.
					var mtoNo = info.GetDynamicValue<string>("FMTONO", null);
					var isMtoAffectPln = matData.GetDynamicValue<string>("FISMTOAFFECTPLAN", null);
					// When the material's FISMTOAFFECTPLAN is "0", a non-blank MTO number on the
					// row is replaced by an empty string.
					if (isMtoAffectPln.Equals("0") && !mtoNo.IsNullOrEmptyOrWhiteSpace())
					{
						info.SetDynamicObjectItemValue("FMTONO", string.Empty);
					}
					// With no MTO numbers selected in the option, no row is removed.
					if (mppOption.MtoNos.IsEmpty())
					{
						continue;
					}
					// For example, with MtoNos {"A"} and DisEmptyMtoNo false, rows with "" or "B"
					// are removed and "A" is kept. With DisEmptyMtoNo true the "" row is kept as
					// well.
					if (!mppOption.DisEmptyMtoNo && mtoNo.IsNullOrEmptyOrWhiteSpace())
					{
						infos.RemoveAt(i);
						continue;
					}
					if (!mtoNo.IsNullOrEmptyOrWhiteSpace() && !mppOption.MtoNos.Contains(mtoNo))
					{
						infos.RemoveAt(i);
						continue;
					}
				}
			}
			return infos;
		}

		/// <summary>
		/// 处理辅助数据BOM不受计划体系影响
		/// </summary>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <param name="infos">数据行集合</param>
		/// <returns></returns>
		private List<DynamicObject> UpdateBomAffectPln(MRPPeriodPlanOption mppOption, BuildDataOption bdOption, List<DynamicObject> infos)
		{
			if (infos.IsEmpty())
			{
				return infos;
			}
			DynamicObject matData = null;
			// Rows are edited in place and none are removed, so the same list is returned.
			foreach (var info in infos)
			{
				long matId = info.GetDynamicValue<long>("FMATERIALID", 0L);
				if (bdOption.MaterialIdDataMap.TryGetValue(matId, out matData))
				{
					var isBomAffectPln = matData.GetDynamicValue<string>("FISBOMAFFECTPLAN", null);
					// For a material whose FISBOMAFFECTPLAN is "0", both the BOM id and its master
					// id are set to 0.
					if (isBomAffectPln.Equals("0"))
					{
						info.SetDynamicObjectItemValue("FBOMID", 0);
						info.SetDynamicObjectItemValue("FMBOMID", 0);
					}
				}
			}
			return infos;
		}

		/// <summary>
		/// 更新物料辅助属性名称主题相关的
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mppOption">参数</param>
		/// <param name="bdOption">建立数据上下文</param>
		/// <param name="infos">数据行集合</param>
		/// <returns></returns>
		private List<DynamicObject> UpdateAuxNameAffectPln(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption, List<DynamicObject> infos)
		{
			if (infos.IsEmpty())
			{
				return infos;
			}
			// mtrlInfos holds the rows still needing a name, and mtrlAuxIds groups their aux ids
			// by material.
			List<DynamicObject> mtrlInfos = new List<DynamicObject>();
			Dictionary<long, List<long>> mtrlAuxIds = new Dictionary<long, List<long>>();
			foreach (var info in infos)
			{
				long auxId = info.GetDynamicValue<long>("FAUXPROPID", 0L);
				// Rows without an auxiliary property keep their blank name.
				if (auxId == 0L)
				{
					continue;
				}
				long matId = info.GetDynamicValue<long>("FMATERIALID", 0L);
				string auxName = string.Empty;
				var mkey = $"{matId}|{auxId}";
				// A name cached by an earlier call, for example the supply pass before the
				// reserve-link pass, is used without a query.
				if (bdOption.MtrlAuxNameMap.TryGetValue(mkey, out auxName))
				{
					info.SetDynamicObjectItemValue("FAUXPROPNAME", auxName);
					continue;
				}
				if (mtrlAuxIds.Keys.Contains(matId))
				{
					mtrlAuxIds[matId].Add(auxId);
				}
				else
				{
					mtrlAuxIds.Add(matId, new List<long>() { auxId });
				}
				mtrlInfos.Add(info);
			}
			if (mtrlAuxIds.IsEmpty())
			{
				return infos;
			}
			// The query is filtered only by the material ids collected above.
			var matIds = StringUtils.GetSqlWithCardinalityAndParam(mtrlAuxIds.Keys.Select(s => (object)s).ToArray(), "@MaterilIds", 1, true);
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat(@" 
SELECT DISTINCT TMA.FMATERIALID,TMA.FAUXPROPERTYID 
FROM T_BD_MATERIALAUXPTY TMA 
INNER JOIN {0} TT ON TT.FID=TMA.FMATERIALID AND TMA.FISAFFECTPLAN='1' 
", matIds.Item1).AppendLine();
			var auxDatas = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql.ToString(), null, null, System.Data.CommandType.Text, matIds.Item2);
			if (auxDatas.IsEmpty())
			{
				return infos;
			}
			// Maps each material to the list of its plan-affecting auxiliary property ids.
			var unoMatAuxIds = auxDatas
				.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID", 0L))
				.ToDictionary(d => d.Key, v => v.Select(s => s.GetDynamicValue<long>("FAUXPROPERTYID", 0L)).ToList());
			foreach (var mtrl in mtrlInfos)
			{
				long matId = Convert.ToInt64(mtrl["FMATERIALID"]);
				long auxId = Convert.ToInt64(mtrl["FAUXPROPID"]);
				// Rows whose material has no plan-affecting auxiliary property keep the blank
				// name.
				if (!unoMatAuxIds.TryGetValue(matId, out List<long> mauxIds))
				{
					continue;
				}
				string auxName = string.Empty;
				var mkey = $"{matId}|{auxId}";
				// The cache is checked again because an earlier row in this same loop may have
				// stored the name already. A new name is fetched with the aux id and the
				// material's property list, then stored under "material|aux".
				if (!bdOption.MtrlAuxNameMap.TryGetValue(mkey, out auxName))
				{
					auxName = AppServiceContext.AuxService.GetAuxName(ctx, auxId, mauxIds);
					bdOption.MtrlAuxNameMap.Add(mkey, auxName);
				}
				mtrl.SetDynamicObjectItemValue("FAUXPROPNAME", auxName);
			}
			return infos;
		}
		#endregion 不同业务处理
	}
}
