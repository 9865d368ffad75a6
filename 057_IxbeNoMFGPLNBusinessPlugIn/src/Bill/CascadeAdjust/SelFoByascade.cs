/*
 * Builds the list filter for picking forecast entries. It keeps open forecasts whose end date is
 * on or after sysDate, narrows them to the current record's demand organization and customer when
 * those are set, and excludes entries already used and forecasts under network control. Showing
 * the list and filling the cascade tree are inherited.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
	/// <summary>
	/// 预测单选单
	/// </summary>
	internal class SelFoByascade : AbstractCascadeSelBillBase
	{
		public SelFoByascade(IDynamicFormView view) : base(view, "PLN_FORECAST")
		{
		}
		protected override ListShowParameter OnPrepareDynamicFormParameter()
		{
			//构造过滤
			string filter = " 1=1 ";

			// Only the date part of sysDate is used, so a forecast ending on that same day still
			// qualifies.
			string endDateStr = "{ts'" + this.sysDate.ToString("yyyy-MM-dd") + "'}";

			//关闭状态A-未关闭，B-已关闭
			filter += " AND FCloseStatus='A' ";
			filter += string.Format(" AND {0} >= {1} ", "FEndDate", endDateStr);

			// A zero or missing organization adds no condition; the customer check below works the
			// same way.
			long orgId = this._view.Model.DataObject.GetDynamicValue<long>("DemandOrgId_Id", 0);
			if (orgId > 0)
			{
				filter += string.Format(" AND {0} ={1} ", "FForeOrgId", orgId);
			}

			//客户  
			long customerId = this._view.Model.DataObject.GetDynamicValue<long>("FCustId_Id");
			if (0 < customerId)
			{
				filter += string.Format(" AND {0} ={1} ", "FCustID", customerId);
			}

			List<long> existsIds = GetExistsEntryId("PLN_FORECAST");
			var sqlParams = new List<SqlParam>();
			if (existsIds.Count > 0)
			{
				// Fewer than 50 ids are inlined into a NOT IN list. At 50 or more, the distinct
				// ids go in as an integer-table parameter. For example, 49 ids give a literal
				// list, while 50 give the @HasEntryIds table.
				if (existsIds.Count < 50)
				{
					filter += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FEntity", string.Join<long>(",", existsIds));
				}
				else
				{
					filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ",
						StringUtils.GetSqlWithCardinality(existsIds.Distinct().Count(), "@HasEntryIds", 1, true),
						"FEntity");
					sqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable, existsIds.Distinct().ToArray()));
				}

			}

			var networkIds = GetNetWorkCtrlrecords();
			if (0 < networkIds.Count)
			{
				if (networkIds.Count < 50)
				{
					// The network ids are strings and are joined as they are into the IN list.
					filter += string.Format(" AND FID NOT IN ({0}) ", string.Join(",", networkIds));
				}
				else
				{
					filter += string.Format(" AND FID NOT IN (SELECT M.FID FROM {0} M) ",
						StringUtils.GetSqlWithCardinality(networkIds.Distinct().Count(), "@NetWorkIds", 1, true));
					sqlParams.Add(new SqlParam("@NetWorkIds", KDDbType.udt_inttable, networkIds.Distinct().ToArray()));
				}
			}

			ListShowParameter listShowParameter = GetListShowParameter("PLN_FORECAST", filter);
			// Table parameters built in either branch must travel with the list parameter, or the
			// @ names in the filter would be unbound.
			if (!ListUtils.IsEmpty(sqlParams))
			{
				listShowParameter.SqlParams.AddRange(sqlParams);
			}
			return listShowParameter;
		}
	}
}
