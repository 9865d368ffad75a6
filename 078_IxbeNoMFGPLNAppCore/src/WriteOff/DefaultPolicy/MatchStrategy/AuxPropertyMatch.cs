/*
 * Decides whether a write-off pair may match on auxiliary properties. Initialize loads, once,
 * which flexible auxiliary properties affect planning for each material. Match then compares the
 * two sides' auxiliary values only on those properties. Context must be set before Initialize, and
 * Initialize must run before Match; if it found no such properties, Match accepts every pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
	public class AuxPropertyMatch : AbstractMatchStrategy
	{
		/// <summary>
		/// Material id to the flexible auxiliary property objects that affect planning for it; null
		/// until Initialize finds rows.
		/// </summary>
		public Dictionary<long, List<DynamicObject>> RelativeAuxPropertyDic { get; set; }

		/// <summary>
		/// Metadata of the auxiliary value form, used in Match both to load the two values and to
		/// resolve each property's field by its FlexNumber.
		/// </summary>
		public FormMetadata AuxPropertyValueMetadata { get; set; }

		public override void Initialize()
		{
			base.Initialize();
			StringBuilder stringBuilder = new StringBuilder();
			// Probes whether T_BD_MATERIALAUXPTY has an FMASTERID column; one returned row is
			// enough, hence the break, and then only rows with FMASTERID=0 are read.
			string sql = "SELECT 1 FROM KSQL_USERCOLUMNS WHERE UPPER(KSQL_COL_TABNAME) = 'T_BD_MATERIALAUXPTY' AND UPPER(KSQL_COL_NAME) IN ('FMASTERID')";
			using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(this.Context, sql))
			{
				while (dataReader.Read())
				{
					stringBuilder.AppendLine("SELECT FMATERIALID as MaterialId, FAUXPROPERTYID as AuxPropertyId FROM T_BD_MATERIALAUXPTY WHERE FMASTERID=0 AND FISAFFECTPLAN='1'");
					break;
				}
			}
			// Nothing was appended when the column is absent, so the unfiltered query is used.
			if (ObjectUtils.IsNullOrEmpty(stringBuilder))
			{
				stringBuilder.AppendLine("SELECT FMATERIALID as MaterialId, FAUXPROPERTYID as AuxPropertyId FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPLAN='1'");
			}
			IEnumerable<DynamicObject> materialAuxProperties = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, stringBuilder.ToString(), null, null, CommandType.Text, Array.Empty<SqlParam>());
			// Without material rows both properties stay null, which Match treats as matching
			// everything.
			if (ObjectUtils.IsNullOrEmpty(materialAuxProperties) || materialAuxProperties.Count<DynamicObject>() <= 0)
			{
				return;
			}
			string auxPropertySql = "SELECT FID from T_BD_FLEXAUXPROPERTY WHERE FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A'";
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXAUXPROPERTY", true) as FormMetadata;
			this.AuxPropertyValueMetadata = (AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXSITEMDETAILV", true) as FormMetadata);
			IEnumerable<DynamicObject> auxProperties = MFGDataManagerUtil.LoadDataWithCache(this.Context, formMetadata.BusinessInfo.GetDynamicObjectType(), auxPropertySql, false, null);
			// The inner join keeps only properties that pass the status filter and are linked to a
			// material; for example, material 7 linked to properties 1 and 2, with only 1 passing,
			// gives 7 -> [property 1].
			this.RelativeAuxPropertyDic = (from e in auxProperties.Join(materialAuxProperties, (DynamicObject auxProperty) => (long)auxProperty["Id"], (DynamicObject mtrlAuxProp) => Convert.ToInt64(mtrlAuxProp["AuxPropertyId"]), (DynamicObject auxPropertyItem, DynamicObject mtrlAuxPropItem) => new Tuple<long, DynamicObject>(Convert.ToInt64(mtrlAuxPropItem["MaterialId"]), auxPropertyItem))
			group e by e.Item1 into o
			select o).ToDictionary((IGrouping<long, Tuple<long, DynamicObject>> o) => o.Key, (IGrouping<long, Tuple<long, DynamicObject>> e) => (from item in e
			select item.Item2).ToList<DynamicObject>());
		}

		public override bool Match(WriteOffMatchEventArgs e)
		{
			if (ObjectUtils.IsNullOrEmpty(this.RelativeAuxPropertyDic) || this.RelativeAuxPropertyDic.Count<KeyValuePair<long, List<DynamicObject>>>() < 1)
			{
				return true;
			}
			// Identical auxiliary value ids need no loading.
			if (e.WObj.AuxPropId == e.FObj.AuxPropId)
			{
				return true;
			}
			// Different materials in the same product line are accepted without comparing values.
			if (e.WObj.ProductLineMasterId == e.FObj.ProductLineMasterId && e.WObj.MasterId != e.FObj.MasterId)
			{
				return true;
			}
			bool result = false;
			DynamicObject[] auxPropValues = MFGDataManagerUtil.LoadDataEx(this.Context, new object[]
			{
				e.WObj.AuxPropId,
				e.FObj.AuxPropId
			}, this.AuxPropertyValueMetadata.BusinessInfo.GetDynamicObjectType(), false, null).ToArray<DynamicObject>();
			// If either value record fails to load, the result stays false.
			if (auxPropValues.Length == 2)
			{
				DynamicObject firstValue = auxPropValues[0];
				DynamicObject secondValue = auxPropValues[1];
				bool isSame = true;
				List<DynamicObject> auxPropertyList;
				// Looked up by WObj.MasterId; when no entry exists, isSame stays true and the pair
				// matches.
				if (this.RelativeAuxPropertyDic.TryGetValue(e.WObj.MasterId, out auxPropertyList))
				{
					foreach (DynamicObject auxProperty in auxPropertyList)
					{
						Field field = this.AuxPropertyValueMetadata.BusinessInfo.GetField(auxProperty["FlexNumber"] as string);
						// Properties whose FlexNumber has no field in the value metadata are
						// skipped and leave isSame unchanged.
						if (field != null)
						{
							// Compares with object.Equals, which for boxed values is value equality.
							isSame = object.Equals(field.DynamicProperty.GetValue(firstValue), field.DynamicProperty.GetValue(secondValue));
						}
						// The first differing property decides the result.
						if (!isSame)
						{
							break;
						}
					}
				}
				result = isSame;
			}
			return result;
		}
	}
}
