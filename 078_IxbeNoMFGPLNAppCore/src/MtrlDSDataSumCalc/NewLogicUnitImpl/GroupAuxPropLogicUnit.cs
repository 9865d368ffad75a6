/*
 * Assigns an auxiliary property group to each detail row that has an auxiliary property, by
 * treating property values that agree on every planning-relevant flex field as one group. Do runs
 * four steps in order, each using the previous step's output. First it maps each material to its
 * auxiliary property ids. Next it collects the materials that share the same sorted list of
 * planning flex numbers. It then queries those flex values and stores one group record per
 * material and property in OrginalAuxpropDatas. Finally it copies each record's group id back onto
 * the detail rows. AfterDo saves those records and indexes their table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl
{
    /// <summary>
    /// 分组辅助属性逻辑单元
    /// </summary>
    public class GroupAuxPropLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            // With no detail rows, Do returns before adding any group record. AfterDo still runs
            // and saves whatever OrginalAuxpropDatas already holds.
            if (ListUtils.IsEmpty(this.CalcDataContext.OrginalDetailDatas))
            {
                return;
            }
            var mtrlAuxDic = this.GetMtrlAuxDic();
            var auxStrMtrlDic = this.GetAuxStrMtrlDic(mtrlAuxDic);
            this.GetMtrlDSAuxPropData(mtrlAuxDic, auxStrMtrlDic);
            this.UpdateDetailDataAuxGroup();
        }
        
        public override void AfterDo()
        {
            // The rows are saved before the index is created, and the index covers the material
            // and auxiliary property pair used to look them up.
            CalcGeneralUtil.SaveData(Context, CalcDataContext.OrginalAuxpropDatas, MetaDataContext.PLN_MtrlDSAuxPropData.DynamicObjectType);
            List<string> lstSqls = new List<string>();
            lstSqls.Add(string.Format("CREATE INDEX IDX_PLN_MDSAPD_MA{0} ON T_PLN_MTRLDSAUXPROPDATA{0}(FMATERIALID, FAUXPROPID);", MetaDataContext.PLN_MtrlDSAuxPropData.DynamicTableIndex));
            DBUtils.ExecuteBatch(Context, lstSqls, lstSqls.Count);
            base.AfterDo();
        }

        /// <summary>
        /// 获取需要优化的表名
        /// </summary>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            // Only the auxiliary property table is reported, because it is the only table this
            // unit writes.
            var tables = new HashSet<string>
            {
                MetaDataContext.PLN_MtrlDSAuxPropData.T_PLN_MTRLDSAUXPROPDATA
            };

            return tables;
        }

        /// <summary>
        /// 获取物料辅助属性字典【key:物料内码,value:辅助属性内码列表】
        /// </summary>
        private Dictionary<long, List<long>> GetMtrlAuxDic()
        {
            Dictionary<long, List<long>> dicMtrlAuxs = new Dictionary<long, List<long>>();
            foreach (DynamicObject data in this.CalcDataContext.OrginalDetailDatas)
            {
                // Rows whose auxiliary property id is 0 or missing are skipped. Repeated ids for
                // the same material are kept, so a list can contain the same id more than once.
                long lngAuxPropId = data.GetDynamicValue<long>("AuxPropId_Id", 0);
                if (lngAuxPropId > 0)
                {
                    var lngMaterialMasterId = data.GetDynamicValue<long>("MaterialMasterId", 0);
                    if (dicMtrlAuxs.ContainsKey(lngMaterialMasterId))
                    {
                        dicMtrlAuxs[lngMaterialMasterId].Add(lngAuxPropId);
                    }
                    else
                    {
                        dicMtrlAuxs.Add(lngMaterialMasterId, new List<long> { lngAuxPropId });
                    }
                }
            }
            return dicMtrlAuxs;
        }

        /// <summary>
        /// 获取辅助属性文本对应物料内码列表
        /// </summary>
        private Dictionary<string, List<long>> GetAuxStrMtrlDic(Dictionary<long, List<long>> dicMtrlAuxs)
        {
            Dictionary<string, List<long>> dicAuxStrMtrls = new Dictionary<string, List<long>>();
            if (ListUtils.IsEmpty(dicMtrlAuxs))
            {
                return dicAuxStrMtrls;
            }

            var lstMtrlIds = dicMtrlAuxs.Keys.Distinct().ToArray();

            // The material ids are passed as an integer table parameter. The generated text is
            // joined below as derived table TT, with column FID.
            string strSQLForMtl = StringUtils.GetSqlWithCardinality(lstMtrlIds.Length, "@PkIds", 1, true);
            SqlParam mtrlpara = new SqlParam("@PkIds", KDDbType.udt_inttable, lstMtrlIds);

            StringBuilder sbSqlBulder = new StringBuilder();

            sbSqlBulder.AppendLine("SELECT DISTINCT M.FMATERIALID, FA.FFLEXNUMBER ");
            sbSqlBulder.AppendLine("FROM T_BD_MATERIAL M ");
            sbSqlBulder.AppendFormat("INNER JOIN {0} TT ON TT.FID=M.FMATERIALID ", strSQLForMtl).AppendLine();
            // Only auxiliary properties flagged FISAFFECTPLAN = '1' are included, so properties
            // that do not affect planning play no part in grouping.
            sbSqlBulder.AppendLine("INNER JOIN T_BD_MATERIALAUXPTY MA ON MA.FMATERIALID = M.FMATERIALID AND MA.FISAFFECTPLAN = '1' ");
            sbSqlBulder.AppendLine("INNER JOIN T_BD_FLEXAUXPROPERTY FA ON FA.FID = MA.FAUXPROPERTYID ");

            var result = new List<Tuple<long, string>>();
            using (IDataReader reader = DBUtils.ExecuteReader(Context, sbSqlBulder.ToString(), mtrlpara))
            {
                while (reader.Read())
                {
                    result.Add(
                        new Tuple<long, string>(
                            Convert.ToInt64(reader[0]),
                            Convert.ToString(reader[1])));
                }
            }

            if (result.Count > 0)
            {
                // The flex numbers are sorted before joining so that two materials with the same
                // set produce the same key. For example, material 101 with F2 and F1 and material
                // 102 with F1 and F2 both give "F1,F2", and the second grouping maps that key to
                // [101, 102]. A material with no planning properties gets no entry.
                Dictionary<long, string> dicMtrlAuxFexNumber = result
                .GroupBy(g => g.Item1)
                .ToDictionary(k => k.Key, v =>
                    string.Join(",", v.Select(s => s.Item2).OrderBy(o => o)));
                dicAuxStrMtrls = dicMtrlAuxFexNumber
                    .GroupBy(g => g.Value)
                    .ToDictionary(k => k.Key, v =>
                        v.Select(s => s.Key).ToList());
            }
            return dicAuxStrMtrls;
        }

        /// <summary>
        /// 获取供需物料辅助属性数据
        /// </summary>
        private void GetMtrlDSAuxPropData(Dictionary<long, List<long>> dicMtrlAuxs, Dictionary<string, List<long>> dicAuxStrMtrls)
        {
            if (ListUtils.IsEmpty(dicAuxStrMtrls))
            {
                return;
            }

            // Placeholder {0} is the session table of material and property pairs, {1} is the
            // material id table, and {2} is the comma-joined flex numbers. Those flex numbers are
            // selected as columns of T_BD_FLEXSITEMDETAILV, and the value of each aux id's row
            // gives FAUXPROPGROUPID.
            string sql = @" 
SELECT DISTINCT DD.FSID AS FMATERIALMASTERID, FD.FID AS FAUXPROPGROUPID, {2} 
FROM {0} DD 
INNER JOIN T_BD_FLEXSITEMDETAILV FD ON FD.FID = DD.FTID 
INNER JOIN {1} TT ON TT.FID = DD.FSID ";
            using (new SessionScope())
            {
                // The pair table is built once and shared by every flex-number key. Each key's
                // query narrows it by the materials in TT.
                var tableName = this.GetTMTableName();
                foreach (string strFexNumber in dicAuxStrMtrls.Keys)
                {
                    long[] mtrlIds = dicAuxStrMtrls[strFexNumber].Distinct().ToArray();
                    string strSQLForMtl = StringUtils.GetSqlWithCardinality(mtrlIds.Length, "@MaterialId", 1, true);
                    SqlParam mtrlpara = new SqlParam("@MaterialId", KDDbType.udt_inttable, mtrlIds);
                    string strSql = string.Format(sql, tableName, strSQLForMtl, strFexNumber);
                    var dynMtrlAuxGroups = DBUtils.ExecuteDynamicObject(this.Context, strSql, null, null, CommandType.Text, mtrlpara).ToList();
                    // Rows are split by material, because grouping is done separately for each
                    // material.
                    var dynMtrlAuxGroupGs = dynMtrlAuxGroups.GroupBy(g => g.GetDynamicValue<long>("FMATERIALMASTERID", 0)).ToList();
                    var strAuxs = strFexNumber.Split(',');
                    foreach (var group in dynMtrlAuxGroupGs)
                    {
                        List<long> lstAuxs;
                        if (dicMtrlAuxs.TryGetValue(group.Key, out lstAuxs))
                        {
                            Dictionary<string, HashSet<long>> dicAuxFexNumberGroup = new Dictionary<string, HashSet<long>>();
                            foreach (var auxgroup in group)
                            {
                                var lstAuxStrs = new List<string>();
                                foreach (string strFex in strAuxs)
                                {
                                    lstAuxStrs.Add(auxgroup.GetDynamicValue<string>(strFex, null));
                                }
                                // The values of the planning flex fields are joined with "|". For
                                // example, values Red and L give "Red|L", and a null value
                                // contributes an empty part. Property ids with the same joined
                                // values fall into one set.
                                var strAuxFexNumber = string.Join("|", lstAuxStrs);
                                var lngAuxGroupId = auxgroup.GetDynamicValue<long>("FAUXPROPGROUPID", 0);
                                if (dicAuxFexNumberGroup.Keys.Contains(strAuxFexNumber))
                                {
                                    dicAuxFexNumberGroup[strAuxFexNumber].Add(lngAuxGroupId);
                                }
                                else
                                {
                                    dicAuxFexNumberGroup.Add(strAuxFexNumber, new HashSet<long>() { lngAuxGroupId });
                                }
                            }
                            // Each property id takes the first id its set enumerates as its group
                            // id, so ids in one set share a group. An id that did not appear in
                            // the query result stays 0 and produces no record.
                            foreach (var lngAux in lstAuxs)
                            {
                                long lngAuxGroupId = 0;
                                foreach (var auxFexGroup in dicAuxFexNumberGroup)
                                {
                                    if (auxFexGroup.Value.Contains(lngAux))
                                    {
                                        lngAuxGroupId = auxFexGroup.Value.First();
                                        break;
                                    }
                                }
                                if (lngAuxGroupId != 0)
                                {
                                    DynamicObject item = new DynamicObject(MetaDataContext.PLN_MtrlDSAuxPropData.DynamicObjectType);
                                    item["MaterialId_Id"] = group.Key;
                                    item["AuxPropId_Id"] = lngAux;
                                    item["AuxPropGroupId_Id"] = lngAuxGroupId;
                                    item["ComputeId"] = CalcDataContext.ComputeId;
                                    // Every record gets a new sequential GUID, written as 32 hex
                                    // digits with no hyphens.
                                    item["Id"] = SequentialGuid.NewGuid().ToString("N");
                                    CalcDataContext.OrginalAuxpropDatas.Add(item);
                                }
                            }
                        }
                    }
                }
                // The session table is dropped inside the SessionScope, after every key has been
                // processed.
                DBUtils.DropSessionTemplateTable(this.Context, tableName);
            }
        }

        /// <summary>
        /// 获取会话模板表
        /// </summary>
        private string GetTMTableName()
        {
            // The session table has two columns: FSID holds the material id and FTID holds the
            // auxiliary property id. The query in GetMtrlDSAuxPropData joins FTID to the flex
            // detail FID.
            string strKey = "(FSID INT, FTID INT)";
            string strTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_MFG_FIDMAP", strKey);
            DataTable dtaFIDMap = new DataTable(strTableName);
            DataColumn dcol = new DataColumn("FSID", typeof(System.Int64));
            dtaFIDMap.Columns.Add(dcol);
            dcol = new DataColumn("FTID", typeof(System.Int64));
            dtaFIDMap.Columns.Add(dcol);
            // The same filter as GetMtrlAuxDic is used, so the table holds exactly the pairs that
            // were grouped. A repeated pair is inserted more than once, and the query's DISTINCT
            // absorbs the duplicates.
            foreach (var data in this.CalcDataContext.OrginalDetailDatas)
            {
                long lngAuxPropId = data.GetDynamicValue<long>("AuxPropId_Id", 0);
                if (lngAuxPropId > 0)
                {
                    var lngMaterialMasterId = data.GetDynamicValue<long>("MaterialMasterId", 0);
                    var dataRow = dtaFIDMap.NewRow();
                    dataRow.BeginEdit();
                    dataRow["FSID"] = lngMaterialMasterId;
                    dataRow["FTID"] = lngAuxPropId;
                    dataRow.EndEdit();
                    dtaFIDMap.Rows.Add(dataRow);
                }
            }
            // The bulk insert is skipped when there are no rows, leaving the created table empty.
            if (dtaFIDMap.Rows.Count > 0)
            {
                DBUtils.BulkInserts(this.Context, dtaFIDMap);
            }
            return strTableName;
        }

        /// <summary>
        /// 更新供需物料明细辅助属性组编码
        /// </summary>
        private void UpdateDetailDataAuxGroup()
        {
            if (ListUtils.IsEmpty(this.CalcDataContext.OrginalAuxpropDatas))
            {
                return;
            }
            // Records are keyed as "material|property", for example "101|501". When a key occurs
            // more than once, the first record wins.
            var dicDatas = this.CalcDataContext.OrginalAuxpropDatas
                .GroupBy(g => string.Format("{0}|{1}", g.GetDynamicValue<long>("MaterialId_Id", 0), g.GetDynamicValue<long>("AuxPropId_Id", 0)))
                .ToDictionary(k => k.Key, v => v.First());
            foreach (DynamicObject data in this.CalcDataContext.OrginalDetailDatas)
            {
                long lngAuxPropId = data.GetDynamicValue<long>("AuxPropId_Id", 0);
                if (lngAuxPropId > 0)
                {
                    var lngMaterialMasterId = data.GetDynamicValue<long>("MaterialMasterId", 0);
                    var strKey = string.Format("{0}|{1}", lngMaterialMasterId, lngAuxPropId);
                    DynamicObject obj;
                    if (dicDatas.TryGetValue(strKey, out obj))
                    {
                        // Only rows whose key was found are updated; other rows keep their current
                        // AuxPropGroupId_Id.
                        data["AuxPropGroupId_Id"] = obj["AuxPropGroupId_Id"];
                    }
                }
            }
        }
    }
}
