/*
 * Runs BOM checks for planning and returns their findings as rows of a form entry. It also reads
 * low-level codes and maps materials across use organizations. The integrity and invalid-BOM
 * checks fill a CheckOption with filters, run CheckEngine, and take its ResultData list.
 * CreateBomcheckRow then turns those results into entry rows whose references are loaded for the
 * caller. When a compute ID is given, SaveBomCheckResult bulk-writes the results in batches to
 * T_PLN_BOMINTEGRITYCHECK, and the string overload of BomIntegrityCheck reads them back by the
 * same ID. Most checks set IsSuccess to false when any finding exists, so success means nothing
 * was found.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Implements IBomCheckService and keeps no state, so each call builds its own options, engine
    /// and result lists.
    /// </summary>
    public class BomCheckService : IBomCheckService
    {
        public BomCheckService()
        {
        }

        /// <summary>
        /// 低阶码计算
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public virtual IOperationResult GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption)
        {
            IOperationResult operationResult = new OperationResult();
            // Rows come from the customizable MRP policy resolved for this context, so which rows
            // appear depends on the policy in effect.
            var datas = MrpDynamicPolicyFactory.GetMrpCustomizePolicy(ctx).GenerateLowestBomCode(ctx, lowestBomCodeOption);
            // NestingCheckMetaData must hold a FormMetadata that has an entry keyed FEntity. The
            // returned rows are loaded against that entry's row type.
            var metadata = lowestBomCodeOption.NestingCheckMetaData as FormMetadata;

            var entity = metadata.BusinessInfo.GetEntryEntity("FEntity");
            // Fills the referenced objects of every returned row using the FEntity row type, so
            // callers can read referenced data and not just IDs.
            AppServiceContext.DBService.LoadReferenceObject(ctx, datas.ToArray(),
                entity.DynamicObjectType, false);

            operationResult.FuncResult = datas.ToList();
            operationResult.IsSuccess = true;


            // Success means the policy returned no rows. For example, two returned rows give
            // IsSuccess false, and both rows stay in FuncResult.
            if (datas.ToList().Count > 0)
            {
                operationResult.IsSuccess = false;
            }
            return operationResult;
        }

        /// <summary>
        /// Runs the check engine filtered by organization IDs, or by material IDs when isOrgIds is
        /// false. A null ids list is passed on as is. Returns an empty list, never null, when the
        /// engine reports nothing.
        /// </summary>
        public List<BomCheckSimpleView> GetBomIntegrityCheckData(Context ctx, List<long> ids = null, bool isOrgIds = true)
        {
            var options = new CheckOption();
            if (isOrgIds)
            {
                options.OrgIds = ids;
            }
            else
            {
                options.MaterialIds = ids;
            }

            CheckEngine checkEngine = new CheckEngine(ctx, options);
            // Run fills options.ResultData, which is read only after Run returns.
            checkEngine.Run();
            var bomCheckResult = new List<BomCheckSimpleView>();
            if (!ListUtils.IsEmpty(options.ResultData))
            {
                bomCheckResult = options.ResultData;
            }

            return bomCheckResult;
        }
        /// <summary>
        /// Writes check results under computeId so the string overload of BomIntegrityCheck can
        /// read them back. Does nothing for a null or empty list.
        /// </summary>
        private void SaveBomCheckResult(Context ctx, List<BomCheckSimpleView> bomCheckResult, string computeId)
        {
            if (ListUtils.IsEmpty(bomCheckResult))
                return;
            //创建临时表
            DataRow dr;
            var dt = CreateBomCheckMemTable("T_PLN_BOMINTEGRITYCHECK");
            // Works on a copy, so removing the sent batches leaves the caller's list intact.
            var datas = bomCheckResult.ToList();
            while (datas.Count > 0)
            {
                // Sends at most 2000 rows per bulk insert. For example, 4500 results go out as
                // 2000, 2000 and 500 rows, reusing one table that is cleared before each batch.
                var tempResult = datas.Take(2000).ToList();
                dt.Rows.Clear();
                foreach (var item in tempResult)
                {
                    //新建dr
                    dr = dt.NewRow();
                    // Each row gets a fresh GUID string as its key, so saving the same results
                    // twice stores them twice.
                    dr["FID"] = Guid.NewGuid().ToString();
                    dr["FBOMID"] = item.BomId;
                    dr["FAULTLEVEL"] = item.FaultLevel;
                    // Messages longer than 200 characters are cut to their first 200; a
                    // 250-character message keeps characters 0 to 199. Null or blank messages are
                    // stored as they are.
                    var FaultMessage = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.FaultMessage) && item.FaultMessage.Length > 200 ? item.FaultMessage.Substring(0, 200) : item.FaultMessage;
                    dr["FAULTMESSAGE"] = FaultMessage;
                    dr["FMATERIALID"] = item.MaterialId;

                    dr["FMATERIALNUMBER"] = item.MaterialNumber;
                    dr["FUSEORGID"] = item.UseOrgId;
                    dr["FCOMPUTEID"] = computeId;
                    dr["FAUXPROPID"] = item.AuxProdId;


                    dt.Rows.Add(dr);
                }
                DBUtils.BulkInserts(ctx, dt);
                // Removes exactly the rows just sent from the front of the copy, which ends the
                // loop once the copy is empty.
                datas.RemoveRange(0, tempResult.Count);
            }

        }

        /// <summary>
        /// Builds the in-memory layout for the bulk insert, named after the table that
        /// BomIntegrityCheck reads by compute ID. Every column name here must match a key written
        /// in SaveBomCheckResult.
        /// </summary>
        private DataTable CreateBomCheckMemTable(string tempTableName)
        {
            DataTable dt = new DataTable(tempTableName);


            // FID and FCOMPUTEID hold strings (a GUID and the compute ID); the other IDs and the
            // fault level are typed as long.
            DataColumn dcType = new DataColumn("FID", typeof(string));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FBOMID", typeof(long));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FAULTLEVEL", typeof(long));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FAULTMESSAGE", typeof(string));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FMATERIALID", typeof(long));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FMATERIALNUMBER", typeof(string));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FUSEORGID", typeof(long));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FCOMPUTEID", typeof(string));
            dt.Columns.Add(dcType);
            dcType = new DataColumn("FAUXPROPID", typeof(long));
            dt.Columns.Add(dcType);
            return dt;
        }
        /// <summary>
        /// BOM完整性检查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public virtual IOperationResult BomIntegrityCheck(Context ctx, List<long> orgIds = null)
        {
            // A null orgIds runs the check without an organization filter. An empty finding list
            // returns success with no FuncResult set; otherwise the findings become entry rows and
            // IsSuccess is false.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;
            var bomCheckResult = GetBomIntegrityCheckData(ctx, orgIds);
            if (ListUtils.IsEmpty(bomCheckResult))
            {
                return operationResult;
            }

            var dynamicObjectCollection = CreateBomcheckRow(ctx, bomCheckResult);


            operationResult.FuncResult = dynamicObjectCollection;
            if (!ListUtils.IsEmpty(bomCheckResult))
            {
                operationResult.IsSuccess = false;
            }
            return operationResult;
        }

        /// <summary>
        /// Reads every filter from named option variables. Only non-empty lists are copied onto
        /// CheckOption, so an empty list behaves like a missing one and leaves that property
        /// untouched.
        /// </summary>
        public virtual IOperationResult BomIntegrityCheck(Context ctx, OperateOption bomCheckOption)
        {
            IOperationResult operationResult = new OperationResult();

            List<long> orgIds = null;
            List<long> materialIds = null;
            Dictionary<long, HashSet<long>> mtrlBomAuxGroups = null;
            List<long> soEIds = null;
            List<long> roIds = null;
            List<long> fcEIds = null;
            List<long> plbEIds = null;
            List<long> ppbEIds = null;
            List<long> ssEIds = null;
            Boolean isSelectedBill = false;
            string computeid = string.Empty;
            bomCheckOption.TryGetVariableValue<List<long>>("orgIds", out orgIds);
            bomCheckOption.TryGetVariableValue<List<long>>("materialIds", out materialIds);
            bomCheckOption.TryGetVariableValue<Dictionary<long, HashSet<long>>>("MtrlBomAuxGroups", out mtrlBomAuxGroups);
            bomCheckOption.TryGetVariableValue<List<long>>("soEIds", out soEIds);
            bomCheckOption.TryGetVariableValue<List<long>>("roIds", out roIds);
            bomCheckOption.TryGetVariableValue<List<long>>("fcEIds", out fcEIds);
            bomCheckOption.TryGetVariableValue<List<long>>("plbEIds", out plbEIds);
            bomCheckOption.TryGetVariableValue<List<long>>("ppbEIds", out ppbEIds);
            bomCheckOption.TryGetVariableValue<List<long>>("ssEIds", out ssEIds);
            bomCheckOption.TryGetVariableValue<Boolean>("IsSelectedBill", out isSelectedBill);
            bomCheckOption.TryGetVariableValue<string>("computeid", out computeid);
            List<long> bomIds = null;
            bomCheckOption.TryGetVariableValue<List<long>>("bomIds", out bomIds);


            var options = new CheckOption();
            if (!ListUtils.IsEmpty(orgIds))
            {
                options.OrgIds = orgIds;
            }
            if (!ListUtils.IsEmpty(materialIds))
            {
                options.MaterialIds = materialIds;
            }
            if (!ListUtils.IsEmpty(mtrlBomAuxGroups))
            {
                options.MtrlBomAuxGroups = mtrlBomAuxGroups;
            }
            if (!ListUtils.IsEmpty(soEIds))
            {
                options.SOEIds = soEIds;
            }
            if (!ListUtils.IsEmpty(roIds))
            {
                options.ROIds = roIds;
            }
            if (!ListUtils.IsEmpty(fcEIds))
            {
                options.FCEIds = fcEIds;
            }
            if (!ListUtils.IsEmpty(plbEIds))
            {
                options.PLBomEIds = plbEIds;
            }
            if (!ListUtils.IsEmpty(ppbEIds))
            {
                options.PPBomEIds = ppbEIds;
            }
            if (!ListUtils.IsEmpty(ssEIds))
            {
                options.SSEIds = ssEIds;
            }
            // Unlike the lists, IsSelectedBill is always assigned.
            options.IsSelectedBill = isSelectedBill;
            if (!ListUtils.IsEmpty(bomIds))
            {
                options.BomIds = bomIds;
            }
            CheckEngine checkEngine = new CheckEngine(ctx, options);
            checkEngine.Run();

            // Nothing below runs when the engine finds nothing. In that case FuncResult stays
            // unset and ResultInfo is not deduplicated.
            if (!ListUtils.IsEmpty(options.ResultData))
            {
                //按批量去重
                var hasData = new HashSet<string>();
                // Walks backwards so RemoveAt does not shift entries not yet visited, which keeps
                // the last entry for each key. For example, two findings with aux property 5 and
                // the same message but different materials collapse into the later one.
                for (int i = options.ResultData.Count - 1; i >= 0; i--)
                {
                    var result = options.ResultData[i];
                    var key = string.Format("{0}|{1}", result.AuxProdId, result.FaultMessage);
                    if (hasData.Contains(key))
                    {
                        options.ResultData.RemoveAt(i);
                        continue;
                    }
                    hasData.Add(key);
                }
                //重新按批量对info信息去重
                hasData = new HashSet<string>();
                // ResultInfo is deduplicated by the same aux property and message pair, read from
                // its dynamic fields, using a fresh key set because it is a separate list.
                for (int i = options.ResultInfo.Count - 1; i >= 0; i--)
                {
                    var result = options.ResultInfo[i];
                    var key = string.Format("{0}|{1}", result.GetDynamicValue<long>("AuxPropId_Id", 0), result.GetDynamicValue<string>("FaultMessage", null));
                    if (hasData.Contains(key))
                    {
                        options.ResultInfo.RemoveAt(i);
                        continue;
                    }
                    hasData.Add(key);
                }
                // FuncResult carries ResultInfo, not the BomCheckSimpleView list, and this
                // overload never sets IsSuccess itself.
                operationResult.FuncResult = options.ResultInfo;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeid))
                {
                    // What gets stored is the deduplicated ResultData, and only when computeid is
                    // not blank.
                    SaveBomCheckResult(ctx, options.ResultData, computeid);
                }

            }

            return operationResult;
        }

        public virtual IOperationResult BomIntegrityCheck(Context ctx, string computeId)
        {
            // Reads back the findings that SaveBomCheckResult stored for computeId and returns
            // them as entry rows. IsSuccess stays true only when no row carries that ID.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;


            // The compute ID is passed as a parameter rather than spliced into the SQL text. FID
            // and FComputeId are selected but not copied into the views.
            var sqlStr = @"SELECT  FID,FBOMID,FaultLevel,FaultMessage,FMaterialId,FMaterialNumber,FUseOrgId,FComputeId,FAUXPROPID FROM T_PLN_BOMINTEGRITYCHECK where FComputeId=@computeId";
            var computeIdParam = new SqlParam("@computeId", KDDbType.String, computeId);

            var bomCheckResult = new List<BomCheckSimpleView>();
            using (var dr = DBUtils.ExecuteReader(ctx, sqlStr, computeIdParam))
            {
                while (dr.Read())
                {
                    // Maps each column back onto the property that SaveBomCheckResult wrote it
                    // from.
                    bomCheckResult.Add(new BomCheckSimpleView()
                    {
                        MaterialId = Convert.ToInt64(dr["FMaterialId"]),
                        FaultMessage = Convert.ToString(dr["FaultMessage"]),
                        FaultLevel = Convert.ToInt32(dr["FaultLevel"]),
                        BomId = Convert.ToInt64(dr["FBOMID"]),
                        UseOrgId = Convert.ToInt64(dr["FUseOrgId"]),
                        MaterialNumber = Convert.ToString(dr["FMaterialNumber"]),
                        AuxProdId = Convert.ToInt64(dr["FAUXPROPID"])

                    });
                }
            }
            if (ListUtils.IsEmpty(bomCheckResult))
            {
                return operationResult;
            }

            var dynamicObjectCollection = CreateBomcheckRow(ctx, bomCheckResult);

            operationResult.FuncResult = dynamicObjectCollection;
            if (!ListUtils.IsEmpty(bomCheckResult))
            {
                operationResult.IsSuccess = false;
            }
            return operationResult;





        }

        /// <summary>
        /// Turns check views into rows of the FEntityIntegrity entry on the PLN_MAINTAINLLC form.
        /// Fields are looked up once before the loop, and each row gets only reference IDs.
        /// Referenced objects are then loaded for all rows together at the end.
        /// </summary>
        private DynamicObjectCollection CreateBomcheckRow(Context ctx, List<BomCheckSimpleView> dc)
        {
            //构建DynamicObjectType
            var typeFormMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_MAINTAINLLC", true) as FormMetadata;

            var entryEntity = typeFormMetadata.BusinessInfo.GetEntryEntity("FEntityIntegrity");
            DynamicObjectType dynamicObjectType = entryEntity.DynamicObjectType;
            var dynamicObjectCollection = new DynamicObjectCollection(dynamicObjectType);
            var materialsField = typeFormMetadata.BusinessInfo.GetField("FMaterialIdInt") as BaseDataField;
            var faultMessageField = typeFormMetadata.BusinessInfo.GetField("FFaultMessage");
            var faultLevelField = typeFormMetadata.BusinessInfo.GetField("FFaultLevel");
            var bomField = typeFormMetadata.BusinessInfo.GetField("FIntBomId") as BaseDataField;
            var reeleasedOrgField = typeFormMetadata.BusinessInfo.GetField("FMaterialOrgId") as BaseDataField;
            var auxPropField = typeFormMetadata.BusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField;
            foreach (var item in dc)
            {
                var dynamicObject = new DynamicObject(dynamicObjectType);
                // The new row is flagged dirty, and its field writes are bracketed by BeginInit
                // and EndInit.
                dynamicObject.DataEntityState.SetDirty(true);
                ((ISupportInitialize)dynamicObject).BeginInit();
                // Material, BOM, organization and aux property are set through their reference-ID
                // properties; message and level are set as plain values.
                materialsField.RefIDDynamicProperty.SetValueFast(dynamicObject, item.MaterialId);
                faultMessageField.DynamicProperty.SetValueFast(dynamicObject, item.FaultMessage);
                faultLevelField.DynamicProperty.SetValueFast(dynamicObject, item.FaultLevel);
                bomField.RefIDDynamicProperty.SetValueFast(dynamicObject, item.BomId);
                reeleasedOrgField.RefIDDynamicProperty.SetValueFast(dynamicObject, item.UseOrgId);
                auxPropField.RefIDDynamicProperty.SetValueFast(dynamicObject, item.AuxProdId);
                ((ISupportInitialize)dynamicObject).EndInit();
                dynamicObjectCollection.Add(dynamicObject);
            }
            // A single load for all rows fills the referenced objects from the IDs set above.
            AppServiceContext.DBService.LoadReferenceObject(ctx, dynamicObjectCollection.ToArray(),
               dynamicObjectType, false);

            return dynamicObjectCollection;
        }

        /// <summary>
        /// 是否存在相同的低阶码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lowBomCode">低阶码</param>
        /// <returns></returns>
        public bool LowBomCodeIsExists(Context ctx, int lowBomCode)
        {
            // Counts the rows carrying the code, with 0 used if the query yields nothing. Any
            // count of 1 or more returns true.
            string sqlStr = "select count(1) from T_PLN_LOWESTBOMCODE where FLOWESTBOMCODE = @bomCode";
            SqlParam param = new SqlParam("@bomCode", KDDbType.Int32, lowBomCode);
            int currCount = AppServiceContext.DbUtils.ExecuteScalar<int>(ctx, sqlStr, 0, param);
            if (currCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取生产BOM的低阶码
        /// </summary>
        /// <param name="materialIds"></param>
        /// <returns></returns>
        public IOperationResult GetLowBomCode(Context ctx, List<long> materialIds = null, bool isMasterId = true)
        {
            // Picks one of three queries. With isMasterId true and no IDs, table rows are returned
            // as stored. Otherwise the table's material ID is joined to material master IDs, so
            // every material record sharing that master gets the code. When IDs are given, those
            // rows are also filtered to the given material IDs.
            string sqlStr = string.Empty;

            var isIds = false;
            var sqlParam = new List<SqlParam>();
            if (materialIds != null && materialIds.Count > 0)
            {
                isIds = true;
            }
            // A non-empty list always takes the join branch, so isMasterId matters only when no
            // IDs are given. For example, isMasterId false with a null list returns every material
            // with its master's code.
            if (isMasterId && !isIds)
            {
                sqlStr = "select fmaterialid as MaterialId,flowestbomcode as LowestBomCode from T_PLN_LOWESTBOMCODE ";
            }
            else
            {
                sqlStr = "select T_BD_MATERIAL.fmaterialid as MaterialId,T_PLN_LOWESTBOMCODE.flowestbomcode as LowestBomCode from T_PLN_LOWESTBOMCODE inner join T_BD_MATERIAL on T_PLN_LOWESTBOMCODE.fmaterialid=T_BD_MATERIAL.FMASTERID";

                if (isIds)
                {
                    sqlStr += " INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on T_BD_MATERIAL.fmaterialid=t.FID";
                    // IDs are deduplicated and passed as one table-valued parameter, which the
                    // join reads through fn_StrSplit.
                    sqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
                }
            }
            var resultData = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlStr, sqlParam.ToArray());
            var operationResult = new OperationResult();
            // Only FuncResult is set, holding rows with MaterialId and LowestBomCode columns.
            operationResult.FuncResult = resultData;
            return operationResult;
        }
        /// <summary>
        /// Same engine setup and empty-list handling as GetBomIntegrityCheckData.
        /// </summary>
        public List<BomCheckSimpleView> GetInvalidBomCheckData(Context ctx, List<long> ids = null, bool isOrgIds = true)
        {
            var options = new CheckOption();
            if (isOrgIds)
            {
                options.OrgIds = ids;
            }
            else
            {
                options.MaterialIds = ids;
            }

            CheckEngine checkEngine = new CheckEngine(ctx, options);
            checkEngine.Run();
            var bomCheckResult = new List<BomCheckSimpleView>();
            if (!ListUtils.IsEmpty(options.ResultData))
            {
                bomCheckResult = options.ResultData;
            }

            return bomCheckResult;
        }
        public virtual IOperationResult InvalidBomCheck(Context ctx, OperateOption bomCheckOption)
        {
            // Organization IDs take precedence. Only when they are empty is materialIds used, and
            // it is passed on as is, even if null.
            IOperationResult operationResult = new OperationResult();
            var bomCheckResult = new List<BomCheckSimpleView>();
            operationResult.IsSuccess = true;
            List<long> orgIds = null;
            List<long> materialIds = null;
            string computeid = string.Empty;
            bomCheckOption.TryGetVariableValue<List<long>>("orgIds", out orgIds);
            bomCheckOption.TryGetVariableValue<List<long>>("materialIds", out materialIds);
            bomCheckOption.TryGetVariableValue<string>("computeid", out computeid);

            if (!ListUtils.IsEmpty(orgIds))
            {

                bomCheckResult = GetInvalidBomCheckData(ctx, orgIds, true);
            }
            else
            {
                bomCheckResult = GetInvalidBomCheckData(ctx, materialIds, false);
            }

            if (ListUtils.IsEmpty(bomCheckResult))
            {
                return operationResult;
            }

            // Any finding makes IsSuccess false. Unlike the OperateOption overload of
            // BomIntegrityCheck, results here are not deduplicated, and they are stored before the
            // rows are built.
            operationResult.IsSuccess = false;
            if (!string.IsNullOrWhiteSpace(computeid))
            {
                SaveBomCheckResult(ctx, bomCheckResult, computeid);
            }
            var dynamicObjectCollection = CreateBomcheckRow(ctx, bomCheckResult);

            operationResult.FuncResult = dynamicObjectCollection;
            return operationResult;
        }

        /// <summary>
        /// 描述：返回供应组织物料ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supOrgMtrlIdMaps">key：物料ID|供应组织ID，value：为空的字段值，需要填充供应组织物料ID</param>
        /// <returns></returns>
        public Dictionary<string, long> GetSupplyOrgMaterialIds(Context ctx, Dictionary<string, long> supOrgMtrlIdMaps)
        {
            // Fills each value with the ID of the material that shares a master with the key's
            // material in the organization named by the key. For key "1001|5", the query finds
            // material 1001 as TM and the TM1 with the same master and use organization 5, then
            // stores TM1's ID, say 2002. Keys with no match keep their old value. The dictionary
            // itself is changed and returned.
            if (ListUtils.IsEmpty(supOrgMtrlIdMaps))
            {
                return supOrgMtrlIdMaps;
            }
            List<long> mtrlIds = new List<long>();
            foreach (var key in supOrgMtrlIdMaps.Keys)
            {
                //重新取物料的信息
                var matrs = key.Split('|');
                // Keys without a separator are skipped. Only the material part of each key filters
                // the query.
                if (ListUtils.IsEmpty(matrs) || matrs.Length < 2)
                {
                    continue;
                }
                mtrlIds.Add(Convert.ToInt64(matrs[0]));
            }
            if (ListUtils.IsEmpty(mtrlIds))
            {
                return supOrgMtrlIdMaps;
            }
            #region 根据物料组织与物料sql参数
            // The cardinality hint uses the key count, which can exceed the number of distinct
            // material IDs actually passed.
            string mtrlIdSqlParam = StringUtils.GetSqlWithCardinality(supOrgMtrlIdMaps.Keys.Count, "@MaterialIds", 1, true);
            #endregion

            string sql = $@" 
SELECT TM.FMASTERID,TM.FMATERIALID,TM1.FUSEORGID,TM1.FMATERIALID AS FNEWMATERIALID 
FROM T_BD_MATERIAL TM 
INNER JOIN T_BD_MATERIAL TM1 ON TM1.FMASTERID=TM.FMASTERID 
INNER JOIN {mtrlIdSqlParam} TT ON TT.FID=TM.FMATERIALID 
";

            var mtrlIdsParam = new SqlParam("@MaterialIds", KDDbType.udt_inttable, mtrlIds.Distinct().ToArray());


            var dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, mtrlIdsParam);
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return supOrgMtrlIdMaps;
            }
            // Keys are rebuilt as "input material ID|target use org ID" to line up with the
            // caller's keys, so the format must match exactly. When several rows share a key, the
            // first one wins.
            var mtrls = dynamicObjectCollection.GroupBy(g => string.Format("{0}|{1}", g.GetDynamicValue<long>("FMATERIALID", 0), g.GetDynamicValue<long>("FUSEORGID", 0))).ToDictionary(d => d.Key, v => v.First());

            DynamicObject dataObj = null;
            // Keys are copied to a list first so values can be written while looping.
            var keys = supOrgMtrlIdMaps.Keys.ToList();
            foreach (var key in keys)
            {
                if (mtrls.TryGetValue(key, out dataObj))
                {

                    supOrgMtrlIdMaps[key] = dataObj.GetDynamicValue<long>("FNEWMATERIALID", 0);
                }

            }

            return supOrgMtrlIdMaps;
        }


    }
}
