/*
 * Assigns an aux-property group to each material and aux-property pair used in the detail data.
 * The pass first collects the aux ids each material uses. Materials whose plan-affecting aux
 * properties give the same sorted list of flex numbers then share one query. Within a material,
 * aux ids with equal values in those flex columns fall into one group, and one id from that group
 * represents all of them. The pairs are saved to the aux-prop table and then merged back onto the
 * detail rows. The save must run before the merge, because the merge reads that table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class GroupAuxPropLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            var dicMtrlAuxs = GetMtrlAuxDic();
            var dicAuxStrMtrls = GetAuxStrMtrlDic();
            GetMtrlDSAuxPropData(dicMtrlAuxs, dicAuxStrMtrls);
            UpdateDetailDataAuxGroup();
        }

        /// <summary>
        /// Builds a map from each material master id to the distinct aux ids it uses. Rows with aux
        /// id 0 or lower are excluded, so materials without aux properties get no entry.
        /// </summary>
        private Dictionary<long, List<long>> GetMtrlAuxDic()
        {
            var sbSql = new StringBuilder();

            sbSql.AppendLine("SELECT DISTINCT FMATERIALMASTERID, FAUXPROPID");
            sbSql.AppendFormat("FROM {0} DD", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            sbSql.AppendLine("WHERE FAUXPROPID > 0");
            List<Tuple<long, long>> materialAuxPropDatas = new List<Tuple<long, long>>();
            using (var rdr = DBUtils.ExecuteReader(Context, sbSql.ToString()))
            {
                while (rdr.Read())
                {
                    materialAuxPropDatas.Add(new Tuple<long, long>(Convert.ToInt64(rdr[0]), Convert.ToInt64(rdr[1])));
                }
            }
            return materialAuxPropDatas.GroupBy(g => g.Item1).ToDictionary(k => k.Key, v => v.Select(s => s.Item2).ToList());
        }

        /// <summary>
        /// Builds a map from a sorted, comma-joined list of plan-affecting flex numbers to the
        /// materials that share exactly that list. Materials with no flagged aux property are
        /// absent. The result is empty when no rows are read.
        /// </summary>
        private Dictionary<string, List<long>> GetAuxStrMtrlDic()
        {
            var dicAuxStrMtrls = new Dictionary<string, List<long>>();
            var sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT DISTINCT M.FMATERIALID, FA.FFLEXNUMBER");
            sbSql.AppendFormat("FROM {0} DD", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            sbSql.AppendLine("JOIN T_BD_MATERIAL M");
            sbSql.AppendLine("ON M.FMATERIALID = DD.FMATERIALMASTERID");
            sbSql.AppendLine("JOIN T_BD_MATERIALAUXPTY MA");
            // Only aux properties whose FISAFFECTPLAN flag is '1' count toward the key.
            sbSql.AppendLine("ON MA.FMATERIALID = M.FMATERIALID AND MA.FISAFFECTPLAN = '1'");
            sbSql.AppendLine("JOIN T_BD_FLEXAUXPROPERTY FA");
            sbSql.AppendLine("ON FA.FID = MA.FAUXPROPERTYID");
            List<Tuple<long, string>> materialDistinctAuxPropDatas = new List<Tuple<long, string>>();
            using (var rdr = DBUtils.ExecuteReader(Context, sbSql.ToString()))
            {
                while (rdr.Read())
                {
                    materialDistinctAuxPropDatas.Add(new Tuple<long, string>(Convert.ToInt64(rdr[0]), Convert.ToString(rdr[1])));
                }
            }
            if (materialDistinctAuxPropDatas.Count > 0)
            {
                // Sorting keeps the key the same for the same set of flex numbers. For example, a
                // material whose flex numbers come back as F2 then F1 gets the key "F1,F2".
                var dic = materialDistinctAuxPropDatas.GroupBy(g => g.Item1).ToDictionary(k => k.Key, v => string.Join(",", v.Select(s => s.Item2).OrderBy(o => o)));
                // Inverts the first map. For example, if materials 10 and 11 both have "F1,F2",
                // the result holds "F1,F2" mapped to [10, 11].
                dicAuxStrMtrls = dic.GroupBy(g => g.Value).ToDictionary(k => k.Key, v => v.Select(s => s.Key).ToList());
            }
            return dicAuxStrMtrls;
        }

        private void GetMtrlDSAuxPropData(Dictionary<long, List<long>> dicMtrlAuxs, Dictionary<string, List<long>> dicAuxStrMtrls)
        {
            List<DynamicObject> insertDatas = new List<DynamicObject>();
            var sbSql = new StringBuilder();
            // The {0} and {1} are left as literals here and filled in per key further down. {0}
            // becomes the comma-joined flex numbers used as column names of the flex detail view,
            // and {1} becomes the table built from the material id parameter.
            sbSql.AppendLine("SELECT DISTINCT FMATERIALMASTERID, FD.FID AS FAUXPROPGROUPID, {0} ");
            // AppendFormat fills this {0} at once with the detail table name, so it is not the
            // same {0} that is substituted later.
            sbSql.AppendFormat("FROM {0} DD ", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            sbSql.AppendLine("INNER JOIN T_BD_FLEXSITEMDETAILV FD ON FD.FID = DD.FAUXPROPID ");
            sbSql.AppendLine("INNER JOIN {1} SP ON SP.FID = DD.FMATERIALMASTERID ");
            foreach (var strAuxProp in dicAuxStrMtrls.Keys)
            {
                long[] materialIds = dicAuxStrMtrls[strAuxProp].Distinct().ToArray();

                // Each flex-number key runs its own query, restricted to the materials that share
                // that key through an integer table-valued parameter.
                string sqlBuilderMaterialIds = StringUtils.GetSqlWithCardinality(materialIds.Length, "@MaterialId", 1, true);
                var paramsMaterialIds = new SqlParam("@MaterialId", KDDbType.udt_inttable, materialIds);
                var strSql = string.Format(sbSql.ToString(), strAuxProp, sqlBuilderMaterialIds);
                var dynamics = DBUtils.ExecuteDynamicObject(Context, strSql, null, null, CommandType.Text, paramsMaterialIds);
                var groupDynamics = dynamics.GroupBy(g => g.GetDynamicValue<long>("FMATERIALMASTERID")).ToList();

                string[] arrAux = strAuxProp.Split(',');

                foreach (var group in groupDynamics)
                {
                    // Materials that have no aux id above 0 in the detail data are skipped.
                    if (dicMtrlAuxs.TryGetValue(group.Key, out var AuxPropIds))
                    {
                        Dictionary<string, HashSet<long>> valueGroupDic = new Dictionary<string, HashSet<long>>();
                        foreach (var g in group)
                        {
                            List<string> values = new List<string>();
                            foreach (var item in arrAux)
                            {
                                values.Add(g.GetDynamicValue<string>(item));
                            }

                            // The key is the values of the plan-affecting flex columns joined with
                            // "|". Aux ids whose values match on all of those columns land in the
                            // same set. For example, ids 501 and 502 that agree on F1 and F2 share
                            // the key "x|y".
                            string valueKey = string.Join("|", values);
                            long fAuxGroupId = g.GetDynamicValue<long>("FAUXPROPGROUPID");
                            // FD.FID equals the detail aux id, so each set collects the aux ids of
                            // the material that are equivalent for planning.
                            if (valueGroupDic.Keys.Contains(valueKey))
                            {
                                valueGroupDic[valueKey].Add(fAuxGroupId);
                            }
                            else
                            {
                                valueGroupDic.Add(valueKey, new HashSet<long> { fAuxGroupId });
                            }
                        }
                        foreach (var auxId in AuxPropIds)
                        {
                            long fAuxGroupId = 0;
                            foreach (var kv in valueGroupDic)
                            {
                                if (kv.Value.Contains(auxId))
                                {
                                    // All aux ids in one set get the same representative, the
                                    // first member enumerated from that unchanged set.
                                    fAuxGroupId = kv.Value.First();
                                    break;
                                }
                            }
                            // An aux id that was not found in any set keeps the value 0 and gets
                            // no aux-prop row.
                            if (fAuxGroupId != 0)
                            {
                                DynamicObject insertData = new DynamicObject(MetaDataContext.PLN_MtrlDSAuxPropData.DynamicObjectType);
                                insertData["MaterialId_Id"] = group.Key;
                                insertData["AuxPropId_Id"] = auxId;
                                insertData["AuxPropGroupId_Id"] = fAuxGroupId;
                                insertData["ComputeId"] = CalcDataContext.ComputeId;
                                insertDatas.Add(insertData);
                            }
                        }
                    }
                }
            }

            // All pairs collected across every key are saved together in one call.
            CalcGeneralUtil.SaveData(Context, insertDatas, MetaDataContext.PLN_MtrlDSAuxPropData.DynamicObjectType);
        }

        /// <summary>
        /// Writes each saved group id onto the detail rows whose material master and aux id match a
        /// row in the aux-prop table. Detail rows with no match keep their current FAUXPROPGROUPID.
        /// </summary>
        private void UpdateDetailDataAuxGroup()
        {
            var sbSql = new StringBuilder();
            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            sbSql.AppendLine("USING (");
            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--物料");
            sbSql.AppendLine("FMATERIALID,");
            sbSql.AppendLine("--辅助属性");
            sbSql.AppendLine("FAUXPROPID,");
            sbSql.AppendLine("--辅助属性分组");
            sbSql.AppendLine("FAUXPROPGROUPID");
            sbSql.AppendFormat("FROM {0}", MetaDataContext.PLN_MtrlDSAuxPropData.T_PLN_MTRLDSAUXPROPDATA).AppendLine();
            sbSql.AppendLine(") V");
            sbSql.AppendLine("ON (V.FMATERIALID = T.FMATERIALMASTERID AND V.FAUXPROPID = T.FAUXPROPID)");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FAUXPROPGROUPID = V.FAUXPROPGROUPID");
            DBUtils.Execute(Context, sbSql.ToString());
        }
    }
}
