/*
 * Works out how many serial numbers each bill row still needs, and groups those demands into
 * serial-number builders keyed by code rule, material, use organization and by-value. It first
 * reads each row's organization and material master id into _entryInfos. It then finds a serial
 * code rule for each pair: either the rule passed in, or, through a session temp table, the rule
 * set on the material's stock data. CollectBuilders sums the needed quantities per builder and
 * item table, and records each row's quantity in _entryQtyMap; the per-row result methods later
 * draw that many numbers or objects from the row's builder. RegisterAllUsedItems writes serial
 * numbers already on the rows into the used-result table, whose name builders receive as
 * IgnoreItemTableName. _entryInfos, _entryQtyMap and the builder map are all indexed by position
 * in _entitys, so LoadCodeRules must fill _entryInfos before CollectBuilders or
 * RegisterAllUsedItems indexes it.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.RuleCode.CodeItem;
using IxbeNo.SCM.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    ///  分单据的
    /// </summary>
    internal class BillRuleSerialCoder : AbstractRuleCoder
    {
        /// <summary>
        /// Serial subentry metadata: its ParentEntity is the entity the rows belong to, EntryName
        /// holds the existing serial rows, and SNInputSet maps setting keys such as FOrgId to bill
        /// field keys.
        /// </summary>
        private SNSubEntryEntity _snEntity;

        /// <summary>
        /// Quantity to generate per row, keyed by the row's position in _entitys; filled by
        /// CollectBuilders and read by the two per-row result methods, which fall back to 0 for
        /// rows without an entry.
        /// </summary>
        private Dictionary<int, int> _entryQtyMap = new Dictionary<int, int>();

        /// <summary>
        /// One entry per element of _entitys in the same order, even for rows whose ids are 0, so
        /// the position-based loops can index it directly.
        /// </summary>
        private List<EntryInfo> _entryInfos = new List<EntryInfo>();
        /// <summary>
        /// Only the single-entity constructor sets this; the array constructor leaves it at 0, so
        /// that path always goes through LoadMultiCodeRules.
        /// </summary>
        private long _codeRuleId;
        private int _qty;
        /// <summary>
        /// When true, CollectBuilders uses _qty as the row's quantity instead of the serial
        /// quantity field minus the serial numbers already entered.
        /// </summary>
        private bool _isSingleEntity = false;

        /// <summary>
        /// Bill fields mapped from the FOrgId and FMaterialId setting keys; null when the serial
        /// input set has no such mapping.
        /// </summary>
        private Field _orgField;
        private Field _matField;      
        
        #region new
        /// <param name="ctx">上下文</param>
        /// <param name="billInfo">单据元数据</param>
        /// <param name="entity">单据数据</param>
        /// <param name="codeRuleId">编码规则id,为零自动依据物料、库存组织取编码规则</param>
        /// <param name="qty">总单据行数</param>
        public BillRuleSerialCoder(Context ctx,
            BusinessInfo billInfo,
            SNSubEntryEntity snEntity,
            ExtendedDataEntity entity,
            long codeRuleId,
            int qty)
        {
            _context = ctx;
            _billInfo = billInfo;
            _snEntity = snEntity;
            _entitys = new ExtendedDataEntity[] { entity };
            _codeRuleId = codeRuleId;
            _qty = qty;
            _masterEntityKey = snEntity.ParentEntity.Key;
            // _orgField and _matField are set in both constructors, and InitFieldValueReader
            // reads their keys.
            _isSingleEntity = true;

            _orgField = GetFieldBySetKey("FOrgId");
            _matField = GetFieldBySetKey("FMaterialId");
        }

        public BillRuleSerialCoder(Context ctx, 
            BusinessInfo billInfo,
            SNSubEntryEntity snEntity,
            ExtendedDataEntity[] entitys)
        { 
            _context = ctx;
            _billInfo = billInfo;
            _snEntity = snEntity;
            _entitys = entitys;
            _masterEntityKey = snEntity.ParentEntity.Key;
            _isSingleEntity = false;

            _orgField = GetFieldBySetKey("FOrgId");
            _matField = GetFieldBySetKey("FMaterialId");
        }

        /// <summary>
        /// The reader is set up for the parent entity of the serial subentry and pre-registers the
        /// organization field, the material field and, if mapped, the field behind FSerialQty;
        /// these are the fields that LoadCodeRules, LoadMultiCodeRules and CollectBuilders read.
        /// </summary>
        protected override void InitFieldValueReader()
        {
            _fieldReader = new EntityFieldValueReader();
            _fieldReader.BillInfo = _billInfo;
            _fieldReader.Context = _context;
            _fieldReader.Initilize();
         
            List<string> lstReadFields = new List<string>();
            lstReadFields.Add(_orgField.Key);
            lstReadFields.Add(_matField.Key);

            // The map's Value is the bill field key, so that key is the one registered for
            // reading.
            var snFieldSet = _snEntity.SNInputSet.FieldMaps.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, "FSerialQty"));
            if (snFieldSet != null)
            {
                lstReadFields.Add(snFieldSet.Value);
            }
            _fieldReader.GetReadValueFuncs(lstReadFields, _snEntity.ParentEntity);
        }
        #endregion


        /// <summary>
        /// Returns false if ParseEntityData failed for any row, but still goes on to the remaining
        /// rows so that the others get builders. Rows are skipped, with no map entry, when
        /// organization or material is not positive, when no quantity is left, or when no code rule
        /// was found.
        /// </summary>
        protected override bool CollectBuilders(out Dictionary<int, KeyValuePair<string, AbstractRuleObjectBuilder>> dctBillCodesMap, out List<AbstractRuleObjectBuilder> codesNeedList)
        {
            bool blnRet = true;

            dctBillCodesMap = new Dictionary<int, KeyValuePair<string, AbstractRuleObjectBuilder>>();
            codesNeedList = new List<AbstractRuleObjectBuilder>();
            // entryIndex advances for every row, like entryIndex1, so the map keys are positions
            // in _entitys.
            int entryIndex = 0;
            long codeRuleId = 0;
            int entryQty = 0;
            int existsQty = 0;
            object fldDataObj = null;
            var serialQtyField = GetFieldBySetKey("FSerialQty");
            var metaDataServie = ServiceHelper.GetService<IMetaDataService>();
            // The serial master-file metadata is loaded once, and its BusinessInfo becomes
            // ObjectBusinessInfo of every builder created below.
            var objFormMataData = (FormMetadata)metaDataServie.Load(_context, "BD_SerialMainFile", true);
            var serialCodeValue = "";
            string itemTableName = "";
            entryIndex = 0;
            int entryIndex1 = 0;
            foreach (var rowData in _entitys)
            {
                var entryInfo = _entryInfos[entryIndex1];

                var orgId = entryInfo.OrgId;
                var matId = entryInfo.MaterialId;

                entryIndex1++;

                entryQty = 0;
                existsQty = 0;

                if (orgId <= 0 || matId <= 0)
                {
                    entryIndex++;
                    continue;
                }

                // Single mode takes the given total as is. Multi mode reads the serial quantity
                // and subtracts the serial rows already filled in; for example, a quantity of 5
                // with two non-blank SerialNo rows leaves 3 to generate.
                if (_isSingleEntity)
                {
                    entryQty = _qty;
                }
                else
                {
                    fldDataObj = _fieldReader.ReadFieldValue<object>(
                        rowData.DataEntity, serialQtyField, _snEntity.ParentEntity);
                    if (fldDataObj != null)
                    {
                        entryQty = Convert.ToInt32(fldDataObj);
                    }

                    var sublotData = rowData.DataEntity[_snEntity.EntryName] as DynamicObjectCollection;
                    if (sublotData != null && sublotData.Count > 0)
                    {
                        existsQty = sublotData.Count(p => 
                            p != null 
                            && p["SerialNo"] != null
                            && !string.IsNullOrWhiteSpace(p["SerialNo"].ToString()));
                    }
                    entryQty -= existsQty;
                }
                // This also covers rows that already have as many or more serial numbers than the
                // quantity, since the difference is then 0 or negative.
                if (entryQty <= 0)
                {
                    entryIndex++;
                    continue;
                }

                serialCodeValue = "";
                itemTableName = "";

                // The search is by material and organization only; the rule id found there is then
                // also used as the builder key.
                var codeRule = _materialCodeRuleSets.FirstOrDefault(p =>
                         p.MaterialMasterId == matId
                         && p.UseOrgId == orgId);

                if (codeRule.CodeRuleId <= 0)
                {
                    entryIndex++;
                    continue;
                }

                codeRuleId = codeRule.CodeRuleId;

                // ParseEntityData supplies the by-value string and the item table name used to
                // group this row's demand.
                if (!ParseEntityData(rowData, codeRuleId, out serialCodeValue, out itemTableName))
                {
                    blnRet = false;
                    entryIndex++;
                    continue;
                }
                
                // Rows share a builder only when rule, material, organization and by-value are all
                // equal; within one builder the quantities are then summed per item table name.
                var codeBuilder = codesNeedList.FirstOrDefault(
                            p => p.CodeRuleId == codeRuleId
                                 && p.MaterialMasterId == matId
                                 && p.UseOrgId == orgId
                                 && p.ByValue.Equals(serialCodeValue))
                             as MaterialRuleSNBuilder;
                if (codeBuilder == null)
                {
                    codeBuilder = new MaterialRuleSNBuilder()
                    {
                        ByValue = serialCodeValue,
                        Context = _context,
                        FlowItem = (FlowNoCodeItem)_codeItems.FirstOrDefault(p => p.CodeRuleId == codeRuleId && p is FlowNoCodeItem),
                        IgnoreItemTableName = _usedResultTableName,
                        ObjectBusinessInfo = objFormMataData.BusinessInfo,
                        CodeRuleId = codeRuleId,
                        MaterialMasterId = matId,
                        CodeResultTmpTableName = _codeRtmpTableName,
                        UseOrgId = orgId,
                        NeedsTable = new Dictionary<string, int>()
                    };

                    codeBuilder.NeedsTable[itemTableName] = entryQty; 
                    codesNeedList.Add(codeBuilder);
                }
                else
                {
                    // Example: two rows that need 3 each and resolve to the same builder and item
                    // table leave NeedsTable[itemTableName] at 6, while each row keeps its own 3
                    // in _entryQtyMap.
                    if (codeBuilder.NeedsTable.ContainsKey(itemTableName))
                    {
                        codeBuilder.NeedsTable[itemTableName] += entryQty;
                    }
                    else
                    {
                        codeBuilder.NeedsTable[itemTableName] = entryQty;
                    }
                }
                // Both maps use the same position key, and this is what lets
                // GetEntryDynamicResults and GetEntryNumberResults pair a row with its quantity
                // and its builder slot.
                _entryQtyMap[entryIndex] = entryQty;
                dctBillCodesMap[entryIndex] = new KeyValuePair<string, AbstractRuleObjectBuilder>(itemTableName, codeBuilder);
                entryIndex++;
            }

            return blnRet;
        }

        /// <summary>
        /// Asks the row's builder for as many objects as CollectBuilders recorded for this
        /// position, taken from the item-table slot stored as the pair's key.
        /// </summary>
        protected override DynamicObject[] GetEntryDynamicResults(
            int entryIndex,
            KeyValuePair<string, AbstractRuleObjectBuilder> entryPair)
        {
            var entryQty = 0;

            _entryQtyMap.TryGetValue(entryIndex, out entryQty);

            return entryPair.Value.GetNextObject(entryPair.Key, entryQty);
        }

        /// <summary>
        /// Same lookup as GetEntryDynamicResults, but returns the serial number strings instead of
        /// objects.
        /// </summary>
        protected override string[] GetEntryNumberResults(
            int entryIndex,
            KeyValuePair<string, AbstractRuleObjectBuilder> entryPair)
        {
            var entryQty = 0;

            this._entryQtyMap.TryGetValue(entryIndex, out entryQty);

            return entryPair.Value.GetNextNumber(entryPair.Key, entryQty);
        }

        /// <summary>
        /// The base implementation runs first; after that, _entryInfos and the code rule sets are
        /// filled either for the one given rule or for every row.
        /// </summary>
        protected override void LoadCodeRules()
        {
            base.LoadCodeRules();

            // With an explicit rule, only the first entity's organization and material are read,
            // and exactly one EntryInfo and one rule set are added; this matches the single-entity
            // constructor, which wraps one entity.
            if (_codeRuleId > 0)
            {
                long orgId = 0;
                long matId = 0;

                var dynData = _fieldReader.ReadFieldValue<DynamicObject>(
                    _entitys[0].DataEntity, _orgField, _snEntity.ParentEntity);
                if (dynData != null)
                {
                    // Organization is identified by its Id, while material uses the master id; the
                    // lookup query joins on the material master id as well.
                    orgId = (long)dynData["Id"];
                }
                dynData = _fieldReader.ReadFieldValue<DynamicObject>(
                   _entitys[0].DataEntity, _matField, _snEntity.ParentEntity);
                if (dynData != null)
                {
                    matId = (long)dynData[FormConst.MASTER_ID];
                }
                _entryInfos.Add(new EntryInfo(orgId, matId));
                _materialCodeRuleSets.Add(new MaterialCodeRuleSet(matId, orgId, _codeRuleId));

                FillSingleCoderuleItems(_codeRuleId, 2);

                return;
            }

            LoadMultiCodeRules();
        }

        /// <summary>
        /// 注册各种流水号已用值到编码规则
        /// </summary>
        protected override void RegisterAllUsedItems()
        {
            // Every non-blank serial number already on a row's serial subentry becomes one row of
            // material, organization and number in _usedResultTableName. Builders get that table
            // name as IgnoreItemTableName.
            base.RegisterAllUsedItems();

            // FUSEDNUMBER does not allow nulls, so its default is an empty string on Oracle and a
            // single space on other databases.
            string nullString = this._context.DatabaseType == DatabaseType.Oracle ? "" : " ";
            DataTable dataTable = new DataTable(_usedResultTableName);
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FMATERIALID",
                DataType = typeof(long)
            });
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FORGID",
                DataType = typeof(long)
            });
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FUSEDNUMBER",
                DataType = typeof(string),
                MaxLength = 255,
                AllowDBNull = false,
                DefaultValue = nullString
            });
           
            // The index i follows _entitys so that each row is paired with its EntryInfo; it is
            // incremented before the skip checks so that a skipped row does not break the pairing.
            int i = 0;
            foreach (var rowData in _entitys)
            {
                var entryInfo = _entryInfos[i];
                var orgId = entryInfo.OrgId;
                var matId = entryInfo.MaterialId;
                i++;
                // Here only negative ids are skipped, so rows with 0 organization or material
                // still register their serial numbers.
                if (orgId < 0 || matId < 0)
                    continue;

                var entries = rowData.DataEntity[_snEntity.EntryName] as DynamicObjectCollection;
                if (entries == null || entries.Count < 1)
                    continue;

                foreach (var entryRow in entries)
                {
                    if (entryRow == null
                        || entryRow["SerialNo"] == null
                        || string.IsNullOrWhiteSpace(entryRow["SerialNo"].ToString()))
                        continue;

                    DataRow newRow = dataTable.NewRow();
                    newRow.BeginEdit();
                    newRow["FMATERIALID"] = matId;
                    newRow["FORGID"] = orgId;
                    newRow["FUSEDNUMBER"] = entryRow["SerialNo"].ToString();
                    newRow.EndEdit();
                    dataTable.Rows.Add(newRow);
                }

            }
            // The bulk insert runs only when at least one serial number was collected.
            if (dataTable.Rows.Count > 0)
            {
                DBUtils.BulkInserts(this._context, dataTable); //批量插入流水码
            }
        }

        /// <summary>
        /// Fills _entryInfos for every row, collects distinct organization and material pairs with
        /// rule 0, and then resolves their rules through a session temp table that is created,
        /// indexed, filled, queried and dropped within this call.
        /// </summary>
        private void LoadMultiCodeRules()
        {
         
            long orgId = 0;
            long matId = 0;
            DynamicObject dynData;
            foreach (var rowData in _entitys)
            {
                orgId = 0;
                matId = 0;

                dynData = _fieldReader.ReadFieldValue<DynamicObject>(
                   rowData.DataEntity, _orgField, _snEntity.ParentEntity);
                if (dynData != null)
                {
                    orgId = (long)dynData["Id"];
                }
                dynData = _fieldReader.ReadFieldValue<DynamicObject>(
                   rowData.DataEntity, _matField, _snEntity.ParentEntity);
                if (dynData != null)
                {
                    matId = (long)dynData[FormConst.MASTER_ID];
                }

               

                // The EntryInfo is added before the validity check so that _entryInfos stays
                // aligned with _entitys even for rows that are skipped.
                _entryInfos.Add(new EntryInfo(orgId, matId));
                if(orgId <= 0 || matId <= 0)
                    continue;
                // Duplicate pairs are added only once; for example, three rows with the same
                // material and organization give a single rule set and a single temp table row.
                if (!_materialCodeRuleSets.Exists(p => p.UseOrgId == orgId && p.MaterialMasterId == matId))
                {
                    _materialCodeRuleSets.Add(new MaterialCodeRuleSet(matId, orgId, 0));
                }
            }

            // When no row has a valid pair, no temp table is created and no rules are resolved.
            if (_materialCodeRuleSets.Count < 1)
                return;

            // Column layout of the session table; FCODERULEID starts at 0 and is later updated by
            // the merge in FillItemLotCodeRuleInfo.
            var strColumns = "(FMATERIALID INT,\r\nFORGID INT,\r\nFCODERULEID INT NOT NULL DEFAULT (0))";

            var tableName = DBUtils.CreateSessionTemplateTable(
                _context, "TM_STK_SNCODERRULES", strColumns);

            var dataTable = new DataTable(tableName);
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FMATERIALID",
                DataType = typeof(long)
            });
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FORGID",
                DataType = typeof(long)
            });
            dataTable.Columns.Add(new DataColumn()
            {
                ColumnName = "FCODERULEID",
                DataType = typeof(long),
                AllowDBNull = false,
                DefaultValue = 0
            });

            foreach (var item in _materialCodeRuleSets)
            {
                DataRow newRow = dataTable.NewRow();
                newRow.BeginEdit();
                newRow["FMATERIALID"] = item.MaterialMasterId;
                newRow["FORGID"] = item.UseOrgId;
                newRow["FCODERULEID"] = 0;
                newRow.EndEdit();
                dataTable.Rows.Add(newRow);
            }

            DBUtils.BulkInserts(_context, dataTable);

            //创建索引
            strColumns = string.Format("CREATE INDEX IDX_TM_STK_SNCODERRULES_MT ON {0} (FMATERIALID) ",
                    tableName);
            DBUtils.CreateSessionTemplateTableIndex(_context, strColumns);

            // The row count is passed along and used as the cardinality hint in the merge SQL.
            FillItemLotCodeRuleInfo(tableName, dataTable.Rows.Count);

            // Runs after the rule ids are filled in, so that it sees the resolved rules in the
            // same temp table before the table is dropped.
            FillCoderuleItems(tableName, dataTable.Rows.Count, 2);

            //删除临时表
            DBUtils.DropSessionTemplateTable(_context, tableName);
        }

        /// <summary>
        /// 填充物料的序列号编码规则ID
        /// </summary>
        /// <param name="tmpTableName"></param>
        /// <param name="cnt"></param>
        private void FillItemLotCodeRuleInfo(string tmpTableName, int cnt)
        {
            // Resolves serial code rule ids for the pairs in the temp table and copies every
            // resolved id back into _materialCodeRuleSets; pairs without a match keep 0.
            if (_materialCodeRuleSets.Count <= 0)
                return;

            // The scalar result is 1 only when the BD_MATERIAL base data type row has strategy
            // type 1; when no row matches, the default 0 is returned.
            string sql = "SELECT 1 FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= @BaseDataFormId AND FSTRATEGYTYPE= @StrageType";
            var parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@BaseDataFormId", KDDbType.AnsiString, "BD_MATERIAL"));
            parameters.Add(new SqlParam("@StrageType", KDDbType.Int64, 1L));
            var result = DBUtils.ExecuteScalar<long>(_context, sql, 0, parameters.ToArray());
            //取物料中的序列号编码规则，存入到临时表中
            sql = string.Format(@"merge /*+ cardinality(IT {0})*/ into {1} IT using (SELECT /*+ cardinality(T0 {0})*/ T4.FID,T0.FMATERIALID,T0.FORGID 
    FROM T_BD_MATERIAL T2 INNER JOIN {1} T0 ON (T2.FMASTERID = T0.FMATERIALID {2})
    INNER JOIN T_BD_MATERIALSTOCK T3 ON T2.FMATERIALID = T3.FMATERIALID 
    INNER JOIN T_BD_LOTCODERULE T4 ON T3.FSNCODERULE = T4.FID    
    WHERE T2.FDOCUMENTSTATUS = 'C' AND T4.FDOCUMENTSTATUS = 'C' AND T4.FForbidStatus = 'A' 
      AND T3.FISSNMANAGE = '1' AND T3.FSNCODERULE > 0) IT2 
ON (IT.FMATERIALID = IT2.FMATERIALID AND IT.FORGID = IT2.FORGID )
WHEN MATCHED THEN UPDATE SET IT.FCODERULEID = IT2.FID ", cnt, tmpTableName, result == 1 ? "" : " AND T0.FORGID = T2.FUSEORGID");
            // When the strategy check returned 1, materials are matched on master id alone;
            // otherwise the join also requires T0.FORGID = T2.FUSEORGID. Only materials with
            // status 'C' and serial management flag '1', whose linked rule has status 'C' and
            // forbid status 'A', update FCODERULEID.
            DBUtils.Execute(_context, sql);

            // Only pairs that received a rule are read back; the rest stay at 0, and
            // CollectBuilders skips rows with those pairs.
            sql = string.Format(" SELECT * FROM {0} WHERE FCODERULEID > 0;", tmpTableName);

            using (var reader = DBUtils.ExecuteReader(_context, sql))
            {
                while (reader.Read())
                {
                    var item = _materialCodeRuleSets.FirstOrDefault(p =>
                        p.UseOrgId == Convert.ToInt64(reader["FORGID"])
                        && p.MaterialMasterId == Convert.ToInt64(reader["FMATERIALID"]));
                    item.CodeRuleId = Convert.ToInt64(reader["FCODERULEID"]);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Looks up the setting key case-insensitively in the serial input field maps and returns
        /// the mapped bill field, or null when the key is not mapped.
        /// </summary>
        private Field GetFieldBySetKey(string setKey)
        {
            var fieldMap = _snEntity.SNInputSet.FieldMaps.FirstOrDefault(p =>
                   StringUtils.EqualsIgnoreCase(p.Key, setKey));
            if (fieldMap != null)
            {
                return _billInfo.GetField(fieldMap.Value);
            }
            return null;
        }
    }

    /// <summary>
    /// Organization id and material master id of one row in _entitys; a value of 0 means the field
    /// was empty or not read.
    /// </summary>
    internal struct EntryInfo
    {
        public EntryInfo(long orgId, long materialId)
        {
            OrgId = orgId;
            MaterialId = materialId;
        }

        public long OrgId;
        public long MaterialId;
    }
}
