using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy
{
    /// <summary>
    /// Loads the materials scheduling needs: for each demand material (by master id) its material in each supply
    /// organisation (MaterialDataPkIds "master_org" -> id, MtrlObjectDic id -> material), the base and produce units
    /// (UnitObjectDic) and the base-to-produce unit conversion of each supply material (MaterialDataUC
    /// "master_baseUnit_produceUnit").
    /// </summary>
    public class GetAllMaterialInfoPolicy : AbstractBuildSchedulePolicy
    {
        public override void Run()
        {
            if (ListUtils.IsEmpty(computeDemand) || !ListUtils.IsEmpty(Option.MtrlObjectDic))
            {
                return;
            }
            List<DynamicObject> demandMaterials = computeDemand.Select(x => x.GetDynamicValue<DynamicObject>("RelationMaterialId", null)).Where(x => x != null).ToList();
            List<long> masterIds = demandMaterials.Select(x => Convert.ToInt64(x["MsterId"])).Where(x => x > 0).Distinct().ToList();
            List<long> orgIds = Option.DemandRelationSupplyOrgs.Values.Where(x => x.OrgSupplyRate != null).SelectMany(x => x.OrgSupplyRate.Keys).Distinct().ToList();
            if (masterIds.Count == 0 || orgIds.Count == 0)
            {
                return;
            }
            // 供应组织下的物料
            List<SqlParam> sqlParams = new List<SqlParam>();
            List<string> masterNames = new List<string>();
            List<string> orgNames = new List<string>();
            for (int i = 0; i < masterIds.Count; i++)
            {
                masterNames.Add("@FMASTERID" + i);
                sqlParams.Add(new SqlParam("@FMASTERID" + i, KDDbType.Int64, masterIds[i]));
            }
            for (int i = 0; i < orgIds.Count; i++)
            {
                orgNames.Add("@FUSEORGID" + i);
                sqlParams.Add(new SqlParam("@FUSEORGID" + i, KDDbType.Int64, orgIds[i]));
            }
            string sql = string.Format("SELECT FMATERIALID, FMASTERID, FUSEORGID FROM T_BD_MATERIAL WHERE FMASTERID IN ({0}) AND FUSEORGID IN ({1})", string.Join(",", masterNames), string.Join(",", orgNames));
            DynamicObjectCollection rows = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            FormMetadata materialMeta = AppServiceContext.MetadataService.Load(Context, "BD_MATERIAL", true) as FormMetadata;
            DynamicObject[] materials = AppServiceContext.ViewService.Load(Context, rows.Select(x => x["FMATERIALID"]).Distinct().ToArray(), materialMeta.BusinessInfo.GetDynamicObjectType());
            foreach (DynamicObject material in materials)
            {
                Option.MtrlObjectDic[Convert.ToInt64(material["Id"])] = material;
            }
            foreach (DynamicObject row in rows)
            {
                Option.MaterialDataPkIds[string.Format("{0}_{1}", row["FMASTERID"], row["FUSEORGID"])] = Convert.ToInt64(row["FMATERIALID"]);
            }
            // 基本单位与生产单位
            HashSet<long> unitIds = new HashSet<long>();
            List<GetUnitConvertRateArgs> convertArgs = new List<GetUnitConvertRateArgs>();
            List<string> convertKeys = new List<string>();
            foreach (DynamicObject material in demandMaterials.Concat(Option.MtrlObjectDic.Values))
            {
                long baseUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase", null)?.FirstOrDefault()?.GetDynamicValue<long>("BaseUnitId_Id", 0) ?? 0;
                long produceUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null)?.FirstOrDefault()?.GetDynamicValue<long>("ProduceUnitId_Id", 0) ?? 0;
                if (baseUnitId > 0) unitIds.Add(baseUnitId);
                if (produceUnitId > 0) unitIds.Add(produceUnitId);
                string key = string.Format("{0}_{1}_{2}", material["MsterId"], baseUnitId, produceUnitId);
                if (baseUnitId > 0 && produceUnitId > 0 && baseUnitId != produceUnitId && !convertKeys.Contains(key))
                {
                    convertKeys.Add(key);
                    convertArgs.Add(new GetUnitConvertRateArgs()
                    {
                        PrimaryKey = convertKeys.Count,
                        MasterId = Convert.ToInt64(material["MsterId"]),
                        SourceUnitId = baseUnitId,
                        DestUnitId = produceUnitId
                    });
                }
            }
            if (unitIds.Count > 0)
            {
                FormMetadata unitMeta = AppServiceContext.MetadataService.Load(Context, "BD_UNIT", true) as FormMetadata;
                foreach (DynamicObject unit in AppServiceContext.ViewService.Load(Context, unitIds.Cast<object>().ToArray(), unitMeta.BusinessInfo.GetDynamicObjectType()))
                {
                    Option.UnitObjectDic[Convert.ToInt64(unit["Id"])] = unit;
                }
            }
            if (convertArgs.Count > 0)
            {
                Dictionary<long, UnitConvert> converts = AppServiceContext.BDService.GetUnitConvertRateList(Context, convertArgs);
                for (int i = 0; i < convertKeys.Count; i++)
                {
                    if (converts.TryGetValue(i + 1, out UnitConvert unitConvert))
                    {
                        Option.MaterialDataUC[convertKeys[i]] = unitConvert;
                    }
                }
            }
            this.WriteProgressData($"获取排程物料信息{Option.MtrlObjectDic.Count}条.");
        }
    }
}
