/*
 * Gathers the material, BOM and customer ids from the split write-off rows, looks up their master
 * ids with up to three batched queries, and asks the base-data service for the unit conversion of
 * each distinct material, base unit and unit combination. Do reads SplitDataEntities and Context,
 * which must be set before it runs. It publishes four lookup dictionaries through its output
 * properties. Rows with a null or zero BOM or customer id are left out of those lookups, while
 * every material id, null included, is collected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
	public class LoadMaterialAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
	{
		public override string Name
		{
			get
			{
				return "LoadMaterialAction";
			}
		}

		[InputProperty]
		public WriteOffPlugInProxy EventProxy { get; set; }

		[OutputProperty]
		[InputProperty]
		public IEnumerable<DynamicObject> SplitDataEntities { get; set; }

		[InputProperty]
		public Context Context { get; set; }

		[InputProperty]
		public OperateOption Option { get; set; }

		/// <summary>
		/// Keyed by material id; each group holds the joined rows for that material, carrying its
		/// master id, product line, write-off scale and sale unit ratio.
		/// </summary>
		[OutputProperty]
		public Dictionary<long, IGrouping<long, DynamicObject>> MaterialMasterIdDic { get; set; }

		[OutputProperty]
		public Dictionary<long, IGrouping<long, DynamicObject>> BomMasterIdDic { get; set; }

		/// <summary>
		/// Keyed by (material id, base unit id, unit id) as read from the split rows.
		/// </summary>
		[OutputProperty]
		public Dictionary<Tuple<long, long, long>, UnitConvert> UnitConvertDic { get; set; }

		[OutputProperty]
		public Dictionary<long, IGrouping<long, DynamicObject>> CustMasterIdDic { get; set; }

		public override void Do()
		{
			List<object> materialList = new List<object>();
			List<object> bomList = new List<object>();
			List<object> custList = new List<object>();
			foreach (DynamicObject splitDataEntity in this.SplitDataEntities)
			{
				// Material ids are added without the null or zero check that BOM and customer ids
				// get below.
				object value = splitDataEntity["MaterialId_Id"];
				materialList.Add(value);
				value = splitDataEntity["BomId_Id"];
				if (value != null && 0L != Convert.ToInt64(value))
				{
					bomList.Add(value);
				}
				value = splitDataEntity["CustID_Id"];
				if (value != null && 0L != Convert.ToInt64(value))
				{
					custList.Add(value);
				}
			}
			string tableName = StringUtils.GetSqlWithCardinality(materialList.Distinct<object>().Count<object>(), "@FMaterialID", 1, true);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(" SELECT m.FMATERIALID AS MATERIALID,m.FMASTERID AS MASTERID,p.fproductline AS PRODUCTLINE,p.fwriteoffqty as WRITEOFFSCALE,sale.fsaleurnum AS SALEURNUM,sale.fsaleurnom SALEURNOM ");
			stringBuilder.AppendLine(" FROM T_BD_MATERIAL m inner join t_bd_materialsale sale on m.fmaterialid=sale.fmaterialid ");
			stringBuilder.AppendLine(" inner join t_bd_materialplan p on m.fmaterialid=p.fmaterialid ");
			// Joining through mas on FMASTERID returns every material that shares a master with a
			// requested id, so the result also holds sibling materials of the same master, not
			// only the requested ones.
			stringBuilder.AppendFormat(" inner join T_BD_MATERIAL mas on m.FMASTERID=mas.FMASTERID  INNER JOIN {0} t ON mas.FMATERIALID = t.FID  ", tableName);
			// The list is empty only when there are no split rows; then nothing is queried and the
			// four output properties keep whatever values they had.
			if (materialList.Count == 0)
			{
				return;
			}
			DynamicObjectCollection materialRows = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, stringBuilder.ToString(), null, null, CommandType.Text, new SqlParam[]
			{
				new SqlParam("@FMaterialID", KDDbType.udt_inttable, materialList.Distinct<object>().ToArray<object>())
			});
			// Readers take the MASTERID of the first row in a group, since all rows for one
			// material carry the same master.
			Dictionary<long, IGrouping<long, DynamicObject>> materialMasterIdDic = materialRows.GroupBy((DynamicObject o) => Convert.ToInt64(o["MATERIALID"])).ToDictionary((IGrouping<long, DynamicObject> o) => o.Key);
			tableName = StringUtils.GetSqlWithCardinality(bomList.Distinct<object>().Count<object>(), "@FBomID", 1, true);
			string bomSql = string.Format("SELECT m.FID AS BOMID,FMASTERID AS MASTERID FROM T_ENG_BOM m INNER JOIN {0} t ON m.FID = t.FID ", tableName);
			// Starts empty so the output is a non-null dictionary even when no row carried a BOM.
			Dictionary<long, IGrouping<long, DynamicObject>> bomMasterIdDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
			if (bomList.Count > 0)
			{
				DynamicObjectCollection bomRows = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, bomSql, null, null, CommandType.Text, new SqlParam[]
				{
					new SqlParam("@FBomID", KDDbType.udt_inttable, bomList.Distinct<object>().ToArray<object>())
				});
				bomMasterIdDic = bomRows.GroupBy((DynamicObject o) => Convert.ToInt64(o["BOMID"])).ToDictionary((IGrouping<long, DynamicObject> o) => o.Key);
			}
			tableName = StringUtils.GetSqlWithCardinality(custList.Distinct<object>().Count<object>(), "@FCustID", 1, true);
			string custSql = string.Format("SELECT m.FCUSTID AS CUSTID, FMASTERID AS MASTERID FROM T_BD_CUSTOMER m INNER JOIN {0} t ON m.FCUSTID = t.FID ", tableName);
			// Starts empty so the output is a non-null dictionary even when no row carried a
			// customer.
			Dictionary<long, IGrouping<long, DynamicObject>> custMasterIdDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
			if (custList.Count > 0)
			{
				DynamicObjectCollection custRows = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, custSql, null, null, CommandType.Text, new SqlParam[]
				{
					new SqlParam("@FCustID", KDDbType.udt_inttable, custList.Distinct<object>().ToArray<object>())
				});
				custMasterIdDic = custRows.GroupBy((DynamicObject o) => Convert.ToInt64(o["CUSTID"])).ToDictionary((IGrouping<long, DynamicObject> o) => o.Key);
			}
			List<GetUnitConvertRateArgs> convertArgsList = new List<GetUnitConvertRateArgs>();
			List<Tuple<long, long, long>> tupleList = new List<Tuple<long, long, long>>();
			// Each new tuple takes the next number, so after n distinct tuples primaryKey equals n
			// + 1.
			long primaryKey = 1L;
			Dictionary<Tuple<long, long, long>, UnitConvert> unitConvertDic = new Dictionary<Tuple<long, long, long>, UnitConvert>();
			foreach (DynamicObject dataEntity in this.SplitDataEntities)
			{
				long materialId = Convert.ToInt64(dataEntity["MaterialId_Id"]);
				Convert.ToInt64(dataEntity["BomId_Id"]);
				IGrouping<long, DynamicObject> materialGroup;
				// Rows whose material the query did not return get no conversion entry.
				if (materialMasterIdDic.TryGetValue(materialId, out materialGroup))
				{
					long masterId = Convert.ToInt64(materialGroup.FirstOrDefault<DynamicObject>()["MASTERID"]);
					long baseUnitId = Convert.ToInt64(dataEntity["BaseUnitID_Id"]);
					long unitId = Convert.ToInt64(dataEntity["UnitId_Id"]);
					// The key uses the material id, while the request sends that material's master
					// id.
					Tuple<long, long, long> unitKey = new Tuple<long, long, long>(materialId, baseUnitId, unitId);
					// Rows with the same material, base unit and unit share one conversion
					// request.
					if (!tupleList.Contains(unitKey))
					{
						tupleList.Add(unitKey);
						GetUnitConvertRateArgs convertArgs = new GetUnitConvertRateArgs
						{
							MasterId = masterId,
							DestUnitId = unitId,
							SourceUnitId = baseUnitId,
							PrimaryKey = primaryKey++
						};
						convertArgsList.Add(convertArgs);
					}
				}
			}
			Dictionary<long, UnitConvert> unitConvertRateList = AppServiceContext.BDService.GetUnitConvertRateList(this.Context, convertArgsList);
			// tupleList[i - 1] and request i were added together, so the result keyed by
			// PrimaryKey i belongs to that tuple; for example two tuples get keys 1 and 2,
			// primaryKey ends at 3, and the loop maps both. A result missing one of those keys
			// makes the indexer throw.
			for (int i = 1; i < primaryKey; i++)
			{
				unitConvertDic.Add(tupleList[i - 1], unitConvertRateList[(long)i]);
			}
			this.MaterialMasterIdDic = materialMasterIdDic;
			this.BomMasterIdDic = bomMasterIdDic;
			this.UnitConvertDic = unitConvertDic;
			this.CustMasterIdDic = custMasterIdDic;
		}
	}
}
