/*
 * Generates lot numbers for bill entries whose lot text is blank, using the lot code rule set on
 * each entry's material for its organization. LoadCodeRules reads every entity's org and material
 * into _entryInfos in entity order, then resolves their rule ids through a session temp table.
 * CollectBuilders walks the entities again in that same order, so it depends on LoadCodeRules
 * having run first. It groups the entries that need a lot into MaterialRuleLotBuilder instances
 * and maps each entry position to its code model and builder. RegisterAllUsedItems writes the lot
 * numbers already entered into the used-result table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;

using IxbeNo.SCM.App.Core.RuleCode.CodeItem;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    /// 单据上的批号编码.
    /// 处理：单据的批号字段所属的物料设置批号编码+值类型
    /// </summary>
    internal class BillRuleLotCoder : AbstractRuleCoder
    {
        /// <summary>
        /// Lot field of the bill. Its OrgFieldKey names the organization field, its ControlFieldKey
        /// names the field whose object yields the material master id, and its Entity is the entity
        /// iterated.
        /// </summary>
        private LotField _lotField = null;
        
        /// <summary>
        /// Passed to each builder as CallByStockBill and decided once, in the constructor.
        /// </summary>
        private bool _isStockBill = true; // 是否为出入库类单据

        /// <summary>
        /// Holds one org/material pair per entity, appended by LoadCodeRules in _entitys order,
        /// even when both values are 0. CollectBuilders and RegisterAllUsedItems read it by entity
        /// position.
        /// </summary>
        private List<EntryInfo> _entryInfos = new List<EntryInfo>();
         
        public BillRuleLotCoder(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys)
        {
            _context = ctx;
            _billInfo = billInfo;
            _lotField = lotField;
            _entitys = entitys;

            IsStockBill(ctx);

            // The master entity is the entity that holds the lot field.
            _masterEntityKey = lotField.Entity.Key;
        }

        protected override void InitFieldValueReader()
        {
            // Registers read functions for the org field and the control field on the lot field's
            // entity, so that LoadCodeRules can read both per entity with ReadFieldValue.
            _fieldReader = new IxbeNo.Core.SCM.STK.EntityFieldValueReader();
            _fieldReader.BillInfo = _billInfo;
            _fieldReader.Context = _context;
            _fieldReader.Initilize();

            List<string> keys = new List<string>();
            keys.Add(_lotField.OrgFieldKey);
            keys.Add(_lotField.ControlFieldKey);
            _fieldReader.GetReadValueFuncs(keys, _lotField.Entity);
        }

        protected override bool CollectBuilders(out Dictionary<int, KeyValuePair<string, AbstractRuleObjectBuilder>> dctBillCodesMap, out List<AbstractRuleObjectBuilder> codesNeedList)
        {
            dctBillCodesMap = new Dictionary<int, KeyValuePair<string, AbstractRuleObjectBuilder>>();
            codesNeedList = new List<AbstractRuleObjectBuilder>();
            bool hasCode = true;

            int index = 0;
            int entryIndex = 0;
            long orgId = 0;
            long matId = 0;
            long lotCodeRuleId = 0;

            object txtLotObj;
            string lotValue = "";

            Field orgField = _billInfo.GetField(_lotField.OrgFieldKey);
            Field txtLotField = _billInfo.GetField(_lotField.ControlFieldKey);

            // 批号业务对象的数据元，批号编码规则字段所属为批号表
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            // Builders create objects of the BD_BatchMainFile form, not of the bill being coded.
            FormMetadata lotFormMetadata = (FormMetadata)metaService.Load(_context, "BD_BatchMainFile", true);

            string lotCodeByValue = "";
            string lotCodeResult = "";

            foreach (ExtendedDataEntity entity in _entitys)
            {
                lotValue = "";
                txtLotObj = _lotField.TextDynamicProperty.GetValue(entity.DataEntity);
                if (txtLotObj != null)
                {
                    lotValue = txtLotObj.ToString();
                }

                // entryIndex and index both advance once per entity, so entryInfo belongs to this
                // entity and index is the entity's key in dctBillCodesMap.
                EntryInfo entryInfo = _entryInfos[entryIndex];
                orgId = entryInfo.OrgId;
                matId = entryInfo.MaterialId;

                entryIndex++;

                lotCodeByValue = "";
                lotCodeResult = "";

                // 只有物料+组织不为0，并且批号值为空
                if (orgId <= 0 || matId <= 0 || !string.IsNullOrWhiteSpace(lotValue))
                {
                    // Skipped entries still advance index, so later entries keep their positions;
                    // skipped entries get no entry in the map.
                    index++;
                    continue;
                }
                #region 批号规则来源：物料控制表的批号规则
                // Any entry with a positive org and material has a set here, because LoadCodeRules
                // adds one. Its CodeRuleId stays 0 when no lot rule was resolved, and such entries
                // are skipped.
                MaterialCodeRuleSet lotRuleInfo = _materialCodeRuleSets.FirstOrDefault(p => p.MaterialMasterId == matId && p.UseOrgId == orgId);
                if (lotRuleInfo.CodeRuleId <= 0L)
                {
                    index++;
                    continue;
                }
                // 物料上批号关联规则与启用控制无关
                lotCodeRuleId = _materialCodeRuleSets.FirstOrDefault(p => p.MaterialMasterId == matId && p.UseOrgId == orgId).CodeRuleId;

                #endregion

                #region 批号值类型
                // ParseEntityData fills the ByValue and code model for this entry under the rule.
                // On failure, hasCode becomes false but the remaining entities are still
                // processed.
                if (!this.ParseEntityData(entity, lotCodeRuleId, out lotCodeByValue, out lotCodeResult))
                {
                    hasCode = false;
                    index++;
                    continue;
                }
                #endregion
              
                #region 编码生成器

                // Entries that share rule, material, org and ByValue reuse one builder, and each
                // entry adds 1 to its model's count. For example, three such entries with the same
                // model give NeedsTable[model] = 3, and one builder produces three lots.
                AbstractRuleObjectBuilder builder = codesNeedList.FirstOrDefault(p => p.CodeRuleId == lotCodeRuleId
                                   && p.MaterialMasterId == matId && p.UseOrgId == orgId && p.ByValue.Equals(lotCodeByValue)) as MaterialRuleLotBuilder;

                if (builder == null)
                {
                    // 尚未存在的编码生成器
                    builder = new MaterialRuleLotBuilder()
                    {
                        ByValue = lotCodeByValue,
                        Context = this._context,
                        FlowItem = (FlowNoCodeItem)_codeItems.FirstOrDefault(p => p.CodeRuleId == lotCodeRuleId && p is FlowNoCodeItem),  // 流水号：单独处理
                        IgnoreItemTableName = this._usedResultTableName,
                        ObjectBusinessInfo = lotFormMetadata.BusinessInfo,
                        CodeRuleId = lotCodeRuleId,
                        MaterialMasterId = matId,
                        CallByStockBill = this._isStockBill,
                        CodeResultTmpTableName = this._codeRtmpTableName,
                        UseOrgId = orgId,
                        NeedsTable = new Dictionary<string, int>(),
                    };
                    // A new builder starts at 1 for this entry's model. Its FlowItem is the rule's
                    // serial item, or null if the rule has none.
                    builder.NeedsTable[lotCodeResult] = 1;

                    codesNeedList.Add(builder);
                }
                else
                {
                    if (builder.NeedsTable.ContainsKey(lotCodeResult))
                    {
                        builder.NeedsTable[lotCodeResult]++;
                    }
                    else
                    {
                        builder.NeedsTable[lotCodeResult] = 1;
                    }
                }

                // Records the entity position with its code model and builder.
                // GetEntryDynamicResults and GetEntryNumberResults later draw this entry's result
                // from that builder by that model.
                dctBillCodesMap[index] = new KeyValuePair<string, AbstractRuleObjectBuilder>(lotCodeResult, builder);

                #endregion

                index++;
            }

            // Only a ParseEntityData failure makes this false. Entries skipped for a missing org,
            // material or rule, or for an existing lot, leave it true.
            return hasCode;
        }

        private void IsStockBill(Context ctx)
        {
            string strformid = _billInfo.GetForm().Id;

            // These two form ids are counted as stock bills directly; every other form id is
            // checked through CommonService.
            if (strformid == "STK_InitInStock" || strformid == "SAL_INITOUTSTOCK")
            {
                _isStockBill = true;
                return;
            }

            _isStockBill = CommonService.IsStockBill(ctx, strformid);
        }

        protected override DynamicObject[] GetEntryDynamicResults(int entryIndex, KeyValuePair<string, AbstractRuleObjectBuilder> entryPair)
        {
            // Each entry receives exactly one object, the next one queued under its code model.
            return new DynamicObject[] { entryPair.Value.GetNextObject(entryPair.Key) };
        }

        protected override string[] GetEntryNumberResults(int entryIndex, KeyValuePair<string, AbstractRuleObjectBuilder> entryPair)
        {
            // Each entry receives exactly one result, the next one queued under its code model,
            // matched without regard to case.
            return new string[] { entryPair.Value.GetNextNumber(entryPair.Key) };
        }

        protected override void RegisterAllUsedItems()
        {
            base.RegisterAllUsedItems();

            Field orgField = _billInfo.GetField(_lotField.OrgFieldKey);
            Field txtLotField = _billInfo.GetField(_lotField.ControlFieldKey);
            
            object txtLotObj;
            string lotNumber = "";

            // Default for the non-null FUSEDNUMBER column: a single space, or an empty string on
            // Oracle.
            string campare = _context.DatabaseType == DatabaseType.Oracle ? "" : " ";

            // One row per entry that already has a lot number, carrying its material and org. The
            // table is named by _usedResultTableName so the bulk insert targets that table.
            DataTable dtbTable = new DataTable(_usedResultTableName);
            dtbTable.Columns.Add(new DataColumn() { ColumnName = "FMATERIALID", DataType = typeof(long) });
            dtbTable.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(long) });
            dtbTable.Columns.Add(new DataColumn() { ColumnName = "FUSEDNUMBER", DataType = typeof(string), MaxLength = 255, AllowDBNull = false, DefaultValue = campare });

            int index = 0;
            foreach (ExtendedDataEntity entity in _entitys)
            {
                lotNumber = "";
                txtLotObj = _lotField.TextDynamicProperty.GetValue(entity.DataEntity);
                if (txtLotObj != null)
                {
                    lotNumber = txtLotObj.ToString();
                }

                EntryInfo entryInfo = _entryInfos[index];
                long orgId = entryInfo.OrgId;
                long matId = entryInfo.MaterialId;

                index++;

                // 只有物料+组织不为0，并且批号值不为空
                if (orgId <= 0 || matId <= 0 || string.IsNullOrWhiteSpace(lotNumber))
                {
                    // Blank-lot entries are the ones CollectBuilders generates for, so they are
                    // not recorded as used here.
                    continue;
                }

                DataRow newRow = dtbTable.NewRow();
                newRow.BeginEdit();
                newRow["FMATERIALID"] = matId;
                newRow["FORGID"] = orgId;
                newRow["FUSEDNUMBER"] = lotNumber;
                newRow.EndEdit();
                dtbTable.Rows.Add(newRow);
            }

            if (dtbTable.Rows.Count > 0)
            {
                DBUtils.BulkInserts(_context, dtbTable);
            }
        }

        protected override void LoadCodeRules()
        {
            // Base rule loading runs first. Then each entity's org id and material master id are
            // read, and each stays 0 when its field object is null.
            base.LoadCodeRules();

            long orgId = 0;
            long matId = 0;

            Field orgField = _billInfo.GetField(_lotField.OrgFieldKey);
            Field txtLotField = _billInfo.GetField(_lotField.ControlFieldKey);

            DynamicObject dy;

            foreach (ExtendedDataEntity entity in _entitys)
            {
                orgId = 0;
                matId = 0;

                dy = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, orgField, _lotField.Entity);
                if (dy != null)
                {
                    orgId = (long)(dy["Id"]);
                }
                dy = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, txtLotField, _lotField.Entity);
                if (dy != null)
                {
                    matId = (long)(dy[FormConst.MASTER_ID]);
                }

                // Added for every entity, zeros included, so positions stay aligned with _entitys.
                _entryInfos.Add(new EntryInfo(orgId, matId));

                if (orgId > 0 && matId > 0)
                {
                    // Keeps one set per org/material pair. Its rule id starts at 0 until
                    // FillItemLotCodeRuleInfo resolves it.
                    if (!_materialCodeRuleSets.Exists(p => p.UseOrgId == orgId && p.MaterialMasterId == matId))
                    {
                        _materialCodeRuleSets.Add(new MaterialCodeRuleSet(matId, orgId, 0));
                    }
                }
            }

            // With no pair to resolve, no temp table is created.
            if (_materialCodeRuleSets.Count < 1)
            {
                return;
            }

            string createSql = "(FMATERIALID INT,\r\nFORGID INT,\r\nFLOTCODERULEID INT NOT NULL DEFAULT (0))";
            // Session temp table holding each distinct pair with FLOTCODERULEID set to 0, indexed
            // on material. It is filled, merged into and read below, then dropped.
            string tmpTableName = DBUtils.CreateSessionTemplateTable(_context, "TM_STK_LOTCODERRULES", createSql);
            DataTable dt = new DataTable(tmpTableName);
            dt.Columns.Add(new DataColumn() { ColumnName = "FMATERIALID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            dt.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            dt.Columns.Add(new DataColumn() { ColumnName = "FLOTCODERULEID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });

            foreach (MaterialCodeRuleSet cr in _materialCodeRuleSets)
            {
                DataRow newRow = dt.NewRow();
                newRow.BeginEdit();
                newRow["FMATERIALID"] = cr.MaterialMasterId;
                newRow["FORGID"] = cr.UseOrgId;
                newRow["FLOTCODERULEID"] = 0;
                newRow.EndEdit();

                dt.Rows.Add(newRow);
            }

            DBUtils.BulkInserts(_context, dt);

            createSql = string.Format("CREATE INDEX IDX_TM_STK_LOTCODERRULES_MT ON {0} (FMATERIALID) ", tmpTableName);
            DBUtils.CreateSessionTemplateTableIndex(_context, createSql);

            // 物料批号
            FillItemLotCodeRuleInfo(tmpTableName, dt.Rows.Count);

            // Runs after the rule ids are merged, with the same temp table and row count. The
            // table is dropped right after.
            FillCoderuleItems(tmpTableName, dt.Rows.Count, 1);

            // 删除数据
            DBUtils.DropSessionTemplateTable(_context, tmpTableName);
        }

        private void FillItemLotCodeRuleInfo(string tmpTableName, int cnt)
        {
            if (_materialCodeRuleSets.Count <= 0)
            {
                return;
            }
            // 是否强组织隔离
            string sqlString = "SELECT 1 FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= @BaseDataFormId AND FSTRATEGYTYPE= @StrageType";

            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@BaseDataFormId", KDDbType.String, "BD_MATERIAL"));
            ps.Add(new SqlParam("@StrageType", KDDbType.Int64, 1L));
            // Returns 0 when no row matches. Only a result of 1 drops the FUSEORGID condition from
            // the join, so that material rows of any use organization can supply the rule.
            long isOrgManage = DBUtils.ExecuteScalar<long>(_context, sqlString, 0L, ps.ToArray());

            // 物料、组织相关的批号规则
            string sql = string.Format(@"merge /*+ cardinality(IT {0})*/ into {1} IT using (SELECT /*+ cardinality(T0 {0})*/ T4.FID,T0.FMATERIALID,T0.FORGID 
    FROM T_BD_MATERIAL T2 INNER JOIN {1} T0 ON (T2.FMASTERID = T0.FMATERIALID {2}) 
    INNER JOIN T_BD_MATERIALSTOCK T3 ON T2.FMATERIALID = T3.FMATERIALID 
    INNER JOIN T_BD_LOTCODERULE T4 ON T3.FBATCHRULEID = T4.FID    
    WHERE T2.FDOCUMENTSTATUS = 'C' AND T4.FDOCUMENTSTATUS = 'C' AND T4.FForbidStatus = 'A' 
      AND T3.FISBATCHMANAGE = '1' AND T3.FBATCHRULEID > 0) IT2 
ON (IT.FMATERIALID = IT2.FMATERIALID AND IT.FORGID = IT2.FORGID )
WHEN MATCHED THEN UPDATE SET IT.FLOTCODERULEID = IT2.FID"
                , cnt, tmpTableName, isOrgManage == 1L ? "" : " AND T0.FORGID = T2.FUSEORGID");

            // Sets FLOTCODERULEID for pairs whose material, stock and lot-rule rows pass the
            // status filters. Pairs that match nothing keep 0.
            DBUtils.Execute(_context, sql);

            sql = string.Format(" SELECT * FROM {0} WHERE FLOTCODERULEID > 0;", tmpTableName);
            using (IDataReader reader = DBUtils.ExecuteReader(_context, sql))
            {
                MaterialCodeRuleSet cr;
                while (reader.Read())
                {
                    // Copies each resolved rule id back into its in-memory set. Rows still at 0
                    // are not read, so those sets keep CodeRuleId 0 and CollectBuilders skips
                    // them.
                    cr = _materialCodeRuleSets.FirstOrDefault(p => p.UseOrgId == Convert.ToInt64(reader["FORGID"])
                           && p.MaterialMasterId == Convert.ToInt64(reader["FMATERIALID"]));

                    cr.CodeRuleId = Convert.ToInt64(reader["FLOTCODERULEID"]);
                }
                reader.Close();
            }
        }
    }
}
