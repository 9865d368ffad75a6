/*
 * Collects the materials to check, records their plan-affecting auxiliary properties in
 * CheckOption, and turns materials lacking a usable BOM, plus listed BOMs with a failing status,
 * into result rows. GetData drives the flow. GetMtrlData reads material, BOM and auxiliary
 * property rows, which fill MaterialIds, NoMtrlAuxIds and MtrlAuxIds, and the property ids build
 * the column list of a flex value query stored in AuxPropValueGroups. GetCheckData then fetches
 * BOM-less materials from NoMtrlAuxIds, and CheckBomSelfData appends rows for BomIds. Each
 * collected row becomes a BomCheckSimpleView in CheckOption.ResultData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl
{
    /// <summary>
    /// 获取物料数据策略
    /// </summary>
    public class GetMtrlDataPolicy : AbstractCheckGetDataPolicy
    {

        /// <summary>
        /// Left empty because GetData below never reads the query option and builds all of its SQL
        /// itself.
        /// </summary>
        protected override void PrepareQueryOption(QueryOption option)
        {
            return;
        }

        /// <summary>
        /// Returns the same rows that were added to CheckOption.ResultData.
        /// </summary>
        protected override IEnumerable<DynamicObject> GetData(QueryOption queryOption)
        {
            // Order matters here: GetMtrlData filters on CheckOption.MaterialIds before the next
            // line replaces it, and GetCheckData later reads the NoMtrlAuxIds filled just below.
            IEnumerable<DynamicObject> mtrlDatas = this.GetMtrlData();
            //获取物料集合
            CheckOption.MaterialIds = mtrlDatas.Select(s => s.GetDynamicValue<long>("FMATERIALID", default(long))).Distinct().ToList();
            //没有影响计划的辅助属性的物料
            CheckOption.NoMtrlAuxIds = mtrlDatas.Where(w => w.GetDynamicValue<long>("FAUXPROPERTYID", default(long)) == 0)
                                                .Select(s => s.GetDynamicValue<long>("FMATERIALID", default(long))).Distinct().ToList();
            //按单据选的辅助属性分组
            var auxPropDatas = mtrlDatas.Where(w => w.GetDynamicValue<long>("FAUXPROPERTYID", default(long)) > 0).GroupBy(g => g.GetDynamicValue<long>("FMATERIALID", default(long))).ToList();
            // Holds one flex column name per distinct auxiliary property id across all materials,
            // so the SELECT below names each column once; for example, ids 5 and 7 give FF5 and
            // FF7.
            HashSet<string> auxFieldKeys = new HashSet<string>();
            foreach (var mtrl in auxPropDatas)
            {
                // The per-material list keeps duplicates, because the BOM left join in GetMtrlData
                // can return the same material and property pair more than once.
                var auxPropIds = mtrl.Select(s => s.GetDynamicValue<long>("FAUXPROPERTYID", default(long))).ToList();
                auxPropIds.ForEach(i =>
                {
                    string flexKey = $"FF{i}";
                    if (!auxFieldKeys.Contains(flexKey))
                    {
                        auxFieldKeys.Add(flexKey);
                    }
                });
                //设置物料与辅助属性关系
                CheckOption.MtrlAuxIds.Add(mtrl.Key, auxPropIds);
            }
            //获取辅助属性分组值
            if (!auxFieldKeys.IsEmpty())
            {
                // For ids 5 and 7 this yields " SELECT T0.FID, FF5,FF7 FROM T_BD_FLEXSITEMDETAILV
                // T0 ", to which a join may be appended below.
                string sqlFieldKeys = string.Format(" SELECT T0.FID, {0} FROM T_BD_FLEXSITEMDETAILV T0 ", string.Join(",", auxFieldKeys));
                DynamicObjectCollection flexDetailDatas = null;
                // When MtrlBomAuxGroups has values, only flex rows whose FID is among those ids
                // are read; otherwise the whole view is read.
                if (!CheckOption.MtrlBomAuxGroups.IsEmpty())
                {
                    long[] auxPropIds = CheckOption.MtrlBomAuxGroups.SelectMany(s => s.Value).Distinct().ToArray();
                    if (!auxPropIds.IsEmpty())
                    {
                        //用in查数据库会报错
                        string tempTableName = StringUtils.GetSqlWithCardinality(auxPropIds.Length, "@AuxPropIds");//不带"#"号，MSSQL是不会报错的，ORACEL会报错
                        SqlParam param = new SqlParam("@AuxPropIds", KDDbType.Object, auxPropIds);
                        sqlFieldKeys += string.Format(" INNER JOIN {0} TT ON TT.FID=T0.FID ", tempTableName);
                        flexDetailDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlFieldKeys, new SqlParam[] { param });
                    }
                    else
                    {
                        flexDetailDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlFieldKeys);
                    }
                }
                else
                {
                    flexDetailDatas = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlFieldKeys);
                }
                // Keyed by the flex row FID, so each entry gathers every flex row with that FID.
                CheckOption.AuxPropValueGroups = flexDetailDatas.GroupBy(g => g.GetDynamicValue<long>("FID", default(long))).ToDictionary(d => d.Key);
            }
            //取没有BOM的物料数据
            var datas = this.GetCheckData();
            //追加BOM档案自身的检查数据
            this.CheckBomSelfData(datas);

            if (!datas.IsEmpty())
            {
                foreach (var data in datas)
                {
                    BomCheckSimpleView row = new BomCheckSimpleView();
                    // These aliases are shared by the SELECTs in GetCheckData and
                    // CheckBomSelfData, so rows from either query can be read here.
                    long bomId = data.GetDynamicValue<long>("IntBomId_Id", default(long));
                    row.MaterialId = data.GetDynamicValue<long>("MaterialId_Id", default(long));
                    row.FaultLevel = 1; //用于记录问题发现阶段
                    row.BomId = bomId;
                    row.UseOrgId = data.GetDynamicValue<long>("MaterialOrgId_Id", default(long));
                    row.AuxProdId = data.GetDynamicValue<long>("FAuxPropId_Id", default(long));
                    row.MaterialNumber = data.GetDynamicValue<string>("FNUMBER", null);
                    CheckOption.ResultData.Add(row);
                }
            }
            return datas;
        }

        /// <summary>
        /// Left empty because GetData already writes each result into CheckOption.
        /// </summary>
        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas)
        {
        }

        /// <summary>
        /// 获取物料数据
        /// </summary>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetMtrlData()
        {
            List<SqlParam> parameters = new List<SqlParam>();
            var sql = new StringBuilder();
            // Returns one row per combination of material, BOM and plan-affecting auxiliary
            // property. ISNULL turns a missing BOM or property into 0, which GetData uses to
            // separate materials with and without auxiliary properties.
            sql.AppendLine(@" 
SELECT 
TM.FMATERIALID AS FMATERIALID, 
ISNULL(TBOM.FID,0) AS FBOMID, 
ISNULL(TMAUX.FAUXPROPERTYID,0) AS FAUXPROPERTYID 
FROM T_BD_MATERIAL TM 
INNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMATERIALID=TM.FMATERIALID   AND TM.FFORBIDSTATUS='A'
LEFT JOIN T_ENG_BOM TBOM ON TM.FMATERIALID=TBOM.FMATERIALID AND TBOM.FBOMCATEGORY='1' AND TBOM.FBOMUSE IN('99','2','3') 
");

            // OrgIds takes precedence. When both lists are set, only the use-organization filter
            // applies, and when neither is set, every material passing the WHERE clause is read.
            if (!CheckOption.OrgIds.IsEmpty())
            {
                // fn_StrSplit turns the id array parameter into a table with an FID column for the
                // join.
                sql.AppendLine(@" INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T.FID=TM.FUSEORGID ");
                parameters.Add(new SqlParam("@FID", KDDbType.Object, CheckOption.OrgIds.Distinct().ToArray()));
            }
            else if (!CheckOption.MaterialIds.IsEmpty())
            {
                sql.AppendLine(@" INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T.FID=TM.FMaterialId  ");
                parameters.Add(new SqlParam("@FID", KDDbType.Object, CheckOption.MaterialIds.Distinct().ToArray()));
            }

            // Because this is a LEFT JOIN, a material without such a property still appears, with
            // FAUXPROPERTYID 0.
            sql.AppendLine(@" LEFT JOIN T_BD_MATERIALAUXPTY TMAUX ON TMAUX.FMATERIALID=TM.FMATERIALID AND TMAUX.FISAFFECTPLAN='1' ");
            sql.AppendLine(@" WHERE TMB.FERPCLSID IN ('2','3','5','9','13') ");
            return AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 取没有BOM的物料数据
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> GetCheckData()
        {
            // Returns an empty list rather than null, so CheckBomSelfData can still append to the
            // result.
            if (CheckOption.NoMtrlAuxIds.IsEmpty())
            {
                return new List<DynamicObject>();
            }
            List<SqlParam> parameters = new List<SqlParam>();
            var sql = new StringBuilder();

            // Groups by material and use organization, so each pair yields one row, and MAX gives
            // the highest joined BOM id or 0. NOT EXISTS drops any material that has a BOM of this
            // category and use with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'. FAuxPropId_Id is
            // fixed at 0 because these materials have no plan-affecting property.
            sql.AppendFormat(@" 
SELECT 
TMB.FMATERIALID AS MaterialId_Id, 
MAX(ISNULL(TBOM.FID,0)) AS IntBomId_Id, 
TM.FUSEORGID AS MaterialOrgId_Id, 
0 AS FAuxPropId_Id, 
MAX(TM.FNUMBER) AS FNUMBER 
FROM T_BD_MATERIALBASE TMB 
INNER JOIN T_BD_MATERIAL TM ON TMB.FMATERIALID=TM.FMATERIALID 
INNER JOIN {0} t ON TMB.FMaterialId=t.FID 
LEFT JOIN T_ENG_BOM TBOM ON TMB.FMATERIALID=TBOM.FMATERIALID AND TBOM.FBOMCATEGORY='1' AND TBOM.FBOMUSE IN('99','2','3') 
LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TM.FUSEORGID=TORG.FORGID 
WHERE TMB.FERPCLSID IN ('2','3','5','9','13') AND TORG.FORGFUNCTIONS LIKE '%104%' 
AND NOT EXISTS (SELECT TOP 1 1 FROM T_ENG_BOM T2 WHERE T2.FMATERIALID=TMB.FMATERIALID AND T2.FBOMCATEGORY='1' AND T2.FBOMUSE IN('99','2','3') AND T2.FDOCUMENTSTATUS='C' AND T2.FFORBIDSTATUS='A')
GROUP BY TMB.FMATERIALID,TM.FUSEORGID ", StringUtils.GetSqlWithCardinality(CheckOption.NoMtrlAuxIds.Count(), "@FID"));
            // The parameter name must match the one passed to GetSqlWithCardinality above.
            parameters.Add(new SqlParam("@FID", KDDbType.Object, CheckOption.NoMtrlAuxIds.ToArray()));
            var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql.ToString(), parameters.ToArray());
            return datas.ToList();

        }

        /// <summary>
        /// 检查BOM档案自身数据
        /// </summary>
        /// <param name="checkDatas"></param>
        private void CheckBomSelfData(List<DynamicObject> checkDatas)
        {
            // When no BOM ids were given, checkDatas is left unchanged.
            if (CheckOption.BomIds.IsEmpty())
            {
                return;
            }
            //获取BOM物料, 要检查物料，组织，bomid三个组合都只有一个才不需要检查
            Dictionary<string, IGrouping<string, DynamicObject>> bomMtrlDatas = new Dictionary<string, IGrouping<string, DynamicObject>>();
            if (!checkDatas.IsEmpty())
            {
                // Keys take the form materialId_bomId; for example, material 100 with no BOM gives
                // "100_0".
                bomMtrlDatas = checkDatas.GroupBy(g => $"{g.GetDynamicValue<string>("MaterialId_Id", null)}_{g.GetDynamicValue<string>("IntBomId_Id", null)}").ToDictionary(x => x.Key);
            }
            List<SqlParam> parameters = new List<SqlParam>();
            // Selects the listed BOMs whose FDOCUMENTSTATUS is not 'C' or whose FFORBIDSTATUS is
            // not 'A', using the column layout of GetCheckData so both sets of rows can share one
            // list.
            string sql = $@" 
SELECT T1.FMaterialId AS MaterialId_Id, T1.FID AS IntBomId_Id,TM.FUSEORGID AS MaterialOrgId_Id, 0 AS FAuxPropId_Id, TM.FNUMBER AS FNUMBER 
FROM T_ENG_BOM T1  
INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FID=T.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMaterialId 
WHERE (T1.FDOCUMENTSTATUS<>'C' OR T1.FFORBIDSTATUS<>'A') 
";
            parameters.Add(new SqlParam("@FID", KDDbType.Object, CheckOption.BomIds.Distinct().ToArray()));
            var datas = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql, parameters.ToArray());
            foreach (var data in datas)
            {
                string key = $"{data.GetDynamicValue<string>("MaterialId_Id", null)}_{data.GetDynamicValue<string>("IntBomId_Id", null)}";
                IGrouping<string, DynamicObject> bomMtrlData = null;
                // A row is appended only when its material and BOM pair is not already present.
                // For example, BOM 500 for material 100 gives "100_500", which differs from
                // "100_0", so it is added.
                if (!bomMtrlDatas.TryGetValue(key, out bomMtrlData))
                {
                    checkDatas.Add(data);
                }
            }
        }

    }
}
