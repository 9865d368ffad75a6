/*
 * Finds requirement orders of the PLN_REQUIREMENTORDER form by building SQL over the order,
 * material and material-plan tables and then loading full bill objects for the matching ids.
 * GetRoByFilter builds the select and the sort, takes its filter clauses and parameters from
 * BuildFilterStr, and narrows the ids by permission. It then loads the bills and returns them in
 * the query's row order. SortRoOrder reorders a given id list through a SQL ORDER BY.
 * GetApproveRoId picks out the ids whose status columns match fixed codes. Every user-supplied
 * sort item passes IsSortField before it reaches an ORDER BY.
 */
using Kingdee.BOS;
using IxbeNo.MFG.App;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.PLN.App.Core
{
	public class RequirementOrderService : IRequirementOrderService
	{
		/// <summary>
		/// Returns an empty list when no id survives the permission check or nothing loads;
		/// otherwise the bills come back in the order the SQL returned their ids.
		/// </summary>
		public IEnumerable<DynamicObject> GetRoByFilter(Context ctx, FilterParameter filterParam)
		{
			List<DynamicObject> list = new List<DynamicObject>();
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_REQUIREMENTORDER", true);
			List<string> orderFields = new List<string>();
			// Sort items that fail IsSortField are dropped, and the rest are trimmed and prefixed,
			// so " FDate desc" becomes "t0.FDate desc".
			if (!filterParam.SortString.IsNullOrEmptyOrWhiteSpace())
			{
				orderFields = filterParam.SortString.Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries).Where(RequirementOrderService.IsSortField).ToList<string>();
				for (int i = 0; i < orderFields.Count; i++)
				{
					orderFields[i] = string.Format("t0.{0}", orderFields[i].Trim());
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			List<SqlParam> filterSqlParams = new List<SqlParam>();
			stringBuilder.AppendLine("select t0.fid from t_pln_requirementorder t0 inner join t_bd_material t1 on t0.fmaterialid = t1.fmaterialid");
			stringBuilder.AppendLine(" inner join t_bd_materialplan t2 on t1.fmaterialid = t2.fmaterialid ");
			// Every item now starts with "t0.", so a material-number field is found at index 3 and
			// the > 0 test holds; only the first such item is rewritten, e.g.
			// "t0.FMaterialId_FNumber DESC" splits on the space into "TM.FNumber DESC", and the TM
			// join supplies that column.
			string text = (from w in orderFields
			where w.IndexOf("FMaterialId_FNumber", StringComparison.OrdinalIgnoreCase) > 0
			select w).FirstOrDefault<string>();
			if (!text.IsNullOrEmptyOrWhiteSpace())
			{
				int num = orderFields.IndexOf(text);
				string[] array = text.Split(new char[]
				{
					' '
				});
				if (array.Length >= 2)
				{
					orderFields[num] = string.Format("TM.FNumber {0}", array[1]);
				}
				else
				{
					orderFields[num] = "TM.FNumber";
				}
				stringBuilder.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = T0.FMATERIALID ");
			}
			// The material name works the same way, but through a left join restricted to the
			// user's locale, so orders whose material has no name row in that locale are still
			// returned.
			string nameOrderField = (from w in orderFields
			where w.IndexOf("FMaterialId_FName", StringComparison.OrdinalIgnoreCase) > 0
			select w).FirstOrDefault<string>();
			if (!nameOrderField.IsNullOrEmptyOrWhiteSpace())
			{
				int nameFieldIndex = orderFields.IndexOf(nameOrderField);
				string[] nameOrderParts = nameOrderField.Split(new char[]
				{
					' '
				});
				if (nameOrderParts.Length >= 2)
				{
					orderFields[nameFieldIndex] = string.Format("TML.FName {0}", nameOrderParts[1]);
				}
				else
				{
					orderFields[nameFieldIndex] = "TML.FName";
				}
				stringBuilder.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID = T0.FMATERIALID AND TML.FLOCALEID={0} ", ctx.UserLocale.LCID).AppendLine();
			}
			// "1=1" lets every clause from BuildFilterStr begin with "and".
			stringBuilder.AppendLine(" where 1=1 ");
			stringBuilder.AppendLine(this.BuildFilterStr(ctx, filterParam, out filterSqlParams));
			if (!ListUtils.IsEmpty<string>(orderFields))
			{
				string orderByText = string.Join(",", orderFields);
				stringBuilder.AppendFormat(" order by {0} ", orderByText).AppendLine();
			}
			// Each row's first column is the fid, taken in the order that ORDER BY produced.
			object[] array3 = (from o in AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, stringBuilder.ToString(), filterSqlParams.ToArray())
			select o.DynamicObjectType.Properties[0].GetValue(o)).ToArray<object>();
			List<object> filterDataByPermisson = MFGLicenseVerifier.GetFilterDataByPermisson(ctx, "PLN_REQUIREMENTORDER", array3);
			if (filterDataByPermisson.IsEmpty<object>())
			{
				return list;
			}
			DynamicObject[] roBills = AppServiceContext.ViewService.Load(ctx, filterDataByPermisson.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
			if (roBills.IsEmpty<DynamicObject>())
			{
				return list;
			}
			// Grouping by Id and keeping the first bill per key lets ToDictionary accept duplicate
			// loads; the loop over array3 then restores the SQL order and skips ids that were
			// filtered out or not loaded.
			Dictionary<long, DynamicObject> dictionary = (from g in roBills
			group g by g.GetDynamicValue<long>("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key, (IGrouping<long, DynamicObject> v) => v.First<DynamicObject>());
			foreach (object obj in array3)
			{
				long key = Convert.ToInt64(obj);
				DynamicObject roBill;
				if (dictionary.TryGetValue(key, out roBill))
				{
					list.Add(roBill);
				}
			}
			return list;
		}

		public IEnumerable<DynamicObject> SortRoOrder(Context ctx, string strSort, List<object> roOrderPkId)
		{
			return this.ExtSortRoOrder(ctx, strSort, roOrderPkId);
		}

		/// <summary>
		/// With a sort string, the distinct ids are joined as a table parameter and sorted by the
		/// filtered fields, e.g. "FDate desc,FBillNo" gives "ORDER BY A.FDate desc, A.FBillNo".
		/// Without one, the ids are loaded as given.
		/// </summary>
		private List<DynamicObject> ExtSortRoOrder(Context ctx, string strSort, List<object> lstPkId)
		{
			List<DynamicObject> result = new List<DynamicObject>();
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_REQUIREMENTORDER", true);
			if (!string.IsNullOrWhiteSpace(strSort))
			{
				List<SqlParam> list = new List<SqlParam>();
				string[] array = strSort.Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries).Where(RequirementOrderService.IsSortField).ToArray<string>();
				string text = string.Format("SELECT A.FID FROM T_PLN_REQUIREMENTORDER A INNER JOIN {0} B ON A.FID = B.FID ORDER BY A.{1}", StringUtils.GetSqlWithCardinality(lstPkId.Distinct<object>().Count<object>(), "@FID ", 1, true), string.Join(", A.", array));
				list.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstPkId.Distinct<object>().ToArray<object>()));
				object[] source = (from o in AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, text, list.ToArray())
				select o.DynamicObjectType.Properties[0].GetValue(o)).ToArray<object>();
				result = MFGDataManagerUtil.LoadDataWithCache(ctx, source, formMetadata.BusinessInfo.GetDynamicObjectType(), true, null).ToList<DynamicObject>();
			}
			else
			{
				result = MFGDataManagerUtil.LoadDataWithCache(ctx, lstPkId.ToArray<object>(), formMetadata.BusinessInfo.GetDynamicObjectType(), true, null).ToList<DynamicObject>();
			}
			return result;
		}

		/// <summary>
		/// Accepts one identifier made of letters, digits and underscores, optionally followed by
		/// ASC or DESC in any case, with surrounding whitespace allowed; "FDate desc" passes, while
		/// "a.b" or "FDate;x" fails, and null is false.
		/// </summary>
		private static bool IsSortField(string sortItem)
		{
			return sortItem != null && Regex.IsMatch(sortItem, @"^\s*[A-Za-z_][A-Za-z0-9_]*(\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Returns only " and ..." fragments for appending after a where clause; the dates and
		/// material numbers go out through sqlParams rather than into the text.
		/// </summary>
		private string BuildFilterStr(Context ctx, FilterParameter filterParam, out List<SqlParam> sqlParams)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DynamicObject customFilter = filterParam.CustomFilter;
			sqlParams = new List<SqlParam>();
			// This default matches no rows, and it stays in place when no demand organization was
			// chosen and the user has no permission organization either.
			string text = " and 1=0 ";
			DynamicObjectCollection dynamicObjectCollection = customFilter["DemandOrgId"] as DynamicObjectCollection;
			if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
			{
				text = string.Format(" and t0.FDemandOrgId in ({0}) ", string.Join<object>(",", from o in dynamicObjectCollection
				select o["DemandOrgId_Id"]));
			}
			else
			{
				// When no demand organization is chosen, the organizations on which the user holds
				// this permission item for the form are used instead.
				List<long> permissionOrg = AppServiceContext.PermissionService.GetPermissionOrg(ctx, new Kingdee.BOS.Core.Permission.BusinessObject
				{
					Id = "PLN_REQUIREMENTORDER"
				}, "f323992d896745fbaab4a2717c79ce2e");
				if (!ListUtils.IsEmpty<long>(permissionOrg))
				{
					text = string.Format(" and t0.FDemandOrgId in ({0}) ", string.Join<long>(",", permissionOrg));
				}
			}
			stringBuilder.AppendLine(text);
			DynamicObjectCollection dynamicObjectCollection2 = customFilter["SupplyOrgId"] as DynamicObjectCollection;
			if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection2))
			{
				stringBuilder.AppendFormat(" and t0.FSupplyOrgId in ({0}) ", string.Join<object>(",", from o in dynamicObjectCollection2
				select o["SupplyOrgId_Id"]));
			}
			// Both dates are bound as parameters and form inclusive bounds on FFirmFinishDate;
			// either one may be absent.
			DateTime? t = customFilter["StartDate"] as DateTime?;
			if (t != null)
			{
				sqlParams.Add(new SqlParam("@StartTime", DbType.DateTime, t));
				stringBuilder.AppendLine(" and t0.FFirmFinishDate>=@StartTime ");
			}
			DateTime? t2 = customFilter["EndDate"] as DateTime?;
			if (t2 != null)
			{
				sqlParams.Add(new SqlParam("@EndTime", DbType.DateTime, t2));
				stringBuilder.AppendLine(" and t0.FFirmFinishDate<=@EndTime ");
			}
			// Start and end materials give an inclusive string comparison on the material number,
			// so the ordering follows the database collation, not numeric value.
			DynamicObject dynamicObject = customFilter["MaterialNumberStart"] as DynamicObject;
			if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
			{
				sqlParams.Add(new SqlParam("@StartNumber", DbType.String, dynamicObject["Number"]));
				stringBuilder.AppendLine(" and t1.FNumber>=@StartNumber ");
			}
			DynamicObject endMaterial = customFilter["MaterialNumberEnd"] as DynamicObject;
			if (!ObjectUtils.IsNullOrEmpty(endMaterial))
			{
				sqlParams.Add(new SqlParam("@EndNumber", DbType.String, endMaterial["Number"]));
				stringBuilder.AppendLine(" and t1.FNumber<=@EndNumber ");
			}
			// Plan areas are matched against the workshop column of the material-plan join t2.
			DynamicObjectCollection dynamicObjectCollection3 = customFilter["PlanArea"] as DynamicObjectCollection;
			if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection3))
			{
				stringBuilder.AppendFormat(" and t2.fplanworkshop in ({0}) ", string.Join<object>(",", from o in dynamicObjectCollection3
				select o["PlanArea_Id"]));
			}
			// The value is comma-separated; single quotes are doubled before each piece is quoted,
			// e.g. "A1,B'2" becomes in ('A1','B''2').
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customFilter["MTONO"]))
			{
				string[] array = customFilter["MTONO"].ToString().Replace("'", "''").Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries);
				stringBuilder.AppendFormat(" and t0.FMtoNo in ('{0}')", string.Join("','", array));
			}
			// Document status and close status below use the same split-and-quote handling as the
			// MTO number.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customFilter["BillStatus"]))
			{
				string[] billStatuses = customFilter["BillStatus"].ToString().Replace("'", "''").Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries);
				stringBuilder.AppendFormat(" and t0.FDocumentStatus in ('{0}')", string.Join("','", billStatuses));
			}
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customFilter["CloseStatus"]))
			{
				string[] closeStatuses = customFilter["CloseStatus"].ToString().Replace("'", "''").Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries);
				stringBuilder.AppendFormat(" and t0.FIsClosed in ('{0}')", string.Join("','", closeStatuses));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// An empty input returns an empty list without touching the database; otherwise it
		/// returns, as strings, the ids among the distinct inputs whose FDOCUMENTSTATUS is 'C' and
		/// whose FISCLOSED is 'A'.
		/// </summary>
		public List<string> GetApproveRoId(Context ctx, List<long> lstRoId)
		{
			List<string> list = new List<string>();
			if (lstRoId.IsEmpty<long>())
			{
				return list;
			}
			string text = "select a.FID from T_PLN_REQUIREMENTORDER a INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t ON a.FID = t.FID where a.FDOCUMENTSTATUS='C' AND a.FISCLOSED='A'";
			using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, text, new List<SqlParam>
			{
				new SqlParam("@FID", KDDbType.udt_inttable, lstRoId.Distinct<long>().ToArray<long>())
			}))
			{
				while (dataReader.Read())
				{
					list.Add(dataReader[0].ToString());
				}
			}
			return list;
		}
	}
}
