/*
 * Decides whether a write-off pair may match on BOM. Initialize loads the materials whose
 * inventory property 10003 is set to affect planning. Match demands equal BOM masters only for
 * those materials. Initialize must run first, or every pair is accepted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
	public class BomIdMatch : AbstractMatchStrategy
	{
		/// <summary>
		/// A deferred projection over the query rows, enumerated again on every Contains call; it
		/// stays null when Initialize found nothing.
		/// </summary>
		public IEnumerable<long> BomIsAffectPlanMaterials { get; set; }

		public override void Initialize()
		{
			base.Initialize();
			StringBuilder stringBuilder = new StringBuilder();
			string sql = "SELECT 1 FROM KSQL_USERCOLUMNS WHERE UPPER(KSQL_COL_TABNAME) = 'T_BD_MATERIALINVPTY' AND UPPER(KSQL_COL_NAME) IN ('FMASTERID')";
			using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(this.Context, sql))
			{
				// One row is enough to know the FMASTERID column exists, hence the break.
				while (dataReader.Read())
				{
					stringBuilder.AppendLine("SELECT FMATERIALID FROM T_BD_MATERIALINVPTY WHERE FMASTERID=0 and FINVPTYID=10003 AND FISAFFECTPLAN='1' ");
					break;
				}
			}
			if (ObjectUtils.IsNullOrEmpty(stringBuilder))
			{
				stringBuilder.AppendLine("SELECT FMATERIALID FROM T_BD_MATERIALINVPTY WHERE FINVPTYID=10003 AND FISAFFECTPLAN='1' ");
			}
			IEnumerable<DynamicObject> materials = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, stringBuilder.ToString(), null, null, CommandType.Text, Array.Empty<SqlParam>());
			if (!ObjectUtils.IsNullOrEmpty(materials))
			{
				this.BomIsAffectPlanMaterials = materials.Select((DynamicObject o) => Convert.ToInt64(o["FMATERIALID"]));
			}
		}

		public override bool Match(WriteOffMatchEventArgs e)
		{
			// Accepts when both sides use the same BOM master, or when BOM does not affect
			// planning for the material behind WObj.MasterId.
			if (e.FObj.BomMasterId == e.WObj.BomMasterId || ObjectUtils.IsNullOrEmpty(this.BomIsAffectPlanMaterials) || !this.BomIsAffectPlanMaterials.Contains(e.WObj.MasterId))
			{
				return true;
			}
			// Different materials in the same product line are accepted even with different BOMs.
			if (e.WObj.ProductLineMasterId == e.FObj.ProductLineMasterId && e.WObj.MasterId != e.FObj.MasterId)
			{
				return true;
			}
			return false;
		}
	}
}
