/*
 * Fills lot, stock and related inventory fields on bill rows by matching each row against
 * available inventory, and splits a row into one row per inventory row it draws from. PickBillLot
 * is the batch path: it gathers stock orgs and materials from the rows that pass
 * PreConditionExpress, loads reserve-link settings, system pick rules, material and aux-property
 * data, and queries inventory once. It then splits each inventory row into reserved and free
 * portions per material and lets PickLotAndExpiry consume them row by row. DoSingleLotPicking is
 * the one-row path: it filters inventory in SQL and returns the first sorted match without
 * changing the row. All steps share state through instance fields, so the order of calls in both
 * entry methods matters, and an optional plug-in can veto or rewrite filters, sort strings, SQL
 * and picked quantities at each stage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App;
using IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// Holds the state of one picking call in instance fields that each entry method overwrites, so
    /// one instance carries the results of its last call; only the function-library cache is static
    /// and shared.
    /// </summary>
    internal class BillLotPicker
    {
        /// <summary>
        /// Values of the stock parameter BatchNumPickRegulation as text. GetSysSetSortString maps
        /// each one to a sort order, and CheckSortSet treats LotPicking_Handle as giving no system
        /// order.
        /// </summary>
        private const string LotPicking_Seq = "1";
        private const string LotPicking_Lapse = "2";
        private const string LotPicking_Handle = "3";
        private const string LotPicking_InStockDate = "4";
        /// <summary>
        /// Values of the stock parameter QGPPickRegulation. They reuse the same digits as the lot
        /// values with other meanings, so they are only ever compared against _expiryPickSet
        /// values.
        /// </summary>
        private const string ExpiryPicking_Lapse = "1";
        private const string ExpiryPicking_Handle = "2";
        private const string ExpiryPicking_ProduceDate = "3";

        /// <summary>
        /// Template of the pickable-inventory table: the query columns upper-cased plus nine
        /// reserve columns. In batch mode it is cloned per material and keeps no rows; in single
        /// mode rows are added to it directly.
        /// </summary>
        private DataTable _invDatas;
        /// <summary>
        /// Pickable rows per material id. The batch inventory query is ordered by material so each
        /// material's rows arrive together; a material seen again after another would get a new
        /// table that replaces the first.
        /// </summary>
        private Dictionary<long, DataTable> _dctinvDatas;
        /// <summary>
        /// True when the inventory query returned at least one row; without it PickLotAndExpiry
        /// only flags the rows NoPick.
        /// </summary>
        private bool _haveData;
        /// <summary>
        /// Lot and expiry pick settings keyed by stock-org id as text, with key "0" holding the
        /// value fetched for org 0 that GetSysSetSortString uses as a fallback.
        /// </summary>
        private Dictionary<string, object> _lotPickSet;
        private Dictionary<string, object> _expiryPickSet;
        /// <summary>
        /// One loader per lookup form. Update methods register ids on them while splitting rows,
        /// and FillNewEntityBaseDatas resolves those ids to full objects after one bulk load.
        /// </summary>
        private List<BaseDataLoader> _baseDataLoaders;
        /// <summary>
        /// Set from PickRetFlagField; when false, SetPickingFlag writes nothing.
        /// </summary>
        private bool needLotPickResult;
        /// <summary>
        /// Flex-detail rows for the aux-property ids on the bill rows; GetAuxPropFilter reads the
        /// per-dimension values of a row's aux property from here.
        /// </summary>
        private DataTable _billAuxpropDatas;
        /// <summary>
        /// Enabled aux-property definitions with a non-blank flex number; each one becomes a
        /// FAUXP_&lt;number&gt; column in the inventory query and a possible term in the
        /// aux-property filter.
        /// </summary>
        private DataTable _auxpropDesc;
        /// <summary>
        /// Write-back fields of the first link entity other than LinkControlField, as (field key,
        /// property name). Their link-row values are scaled in the same ratio as the control
        /// quantity.
        /// </summary>
        private List<KeyValuePair<string, string>> _auxCtrlFields;
        /// <summary>
        /// Field resolved from LinkControlField; when it is null the link rows are never touched.
        /// </summary>
        private Field _baseControlField;
        /// <summary>
        /// True when a matching reserve setting forces reserve picking. It lets CheckSortSet pass,
        /// and when no system order exists GetSortString restricts candidates to lock order -5.
        /// </summary>
        private bool _enforceReservePick;
        /// <summary>
        /// When false, GetReserveLinkData only reads reserve link entries of link type '4'.
        /// </summary>
        private bool _usePLNReserve;
        /// <summary>
        /// Reads bill field values for all steps; it must be initialised with GetNeedFieldKeys
        /// before any read.
        /// </summary>
        private EntityFieldValueReader _fieldReader;
        private AbstractLotPickPlugIn _plugIn;
        private AbstractSinglePickPlugIn _singlePlugIn;

        /// <summary>
        /// Material data keyed by material id; a row whose material is missing here is flagged
        /// NoPick in PickLotAndExpiry.
        /// </summary>
        private Dictionary<long, MaterialInfo> _matInfos = new Dictionary<long, MaterialInfo>();
        private List<long> _itemIds = new List<long>();
        private List<long> _orgIds = new List<long>();
        /// <summary>
        /// SortFields rendered as "KEY DIR, KEY DIR"; it must be built before GetSortString reads
        /// it.
        /// </summary>
        private string sortFieldString = "";
        /// <summary>
        /// Whether the inventory query adds FAUXP_ columns and the row filter compares aux-property
        /// dimensions; GetAuxPropInfos and DoSingleLotPicking clear it.
        /// </summary>
        private bool _filterByAuxProp = true;
        /// <summary>
        /// Reserve pick settings for this bill form and its source form, each holding its link path
        /// steps in FSEQ order.
        /// </summary>
        private List<LotPickReserveSet> _reservePath = new List<LotPickReserveSet>();
        /// <summary>
        /// Reserve link entries that point at the queried inventory rows; SplitInvDataByReserveInfo
        /// carves each into its own reserved row.
        /// </summary>
        private List<ReserveLink> _reserveDatas = new List<ReserveLink>();
        /// <summary>
        /// Demand form that the reserve path reached. Reserved rows whose demand form and entry
        /// match the current row's originating entry get the lowest lock orders.
        /// </summary>
        private string _oriReserveDemandFormId = "";
        private string _sourceFormId = "";
        /// <summary>
        /// Pairs of (this bill's direct source entry id, originating demand entry id as text), used
        /// by UpdateInvLockOrder to find a row's own reservation.
        /// </summary>
        private List<KeyValuePair<long, string>> _oriBillData = new List<KeyValuePair<long, string>>();
        /// <summary>
        /// Row models per entity key, created once and reused for every expression check.
        /// </summary>
        private Dictionary<string, DynamicRowModel> _dyRowModels = new Dictionary<string, DynamicRowModel>();
        /// <summary>
        /// Function libraries per database id, shared by all instances; the concurrent dictionary
        /// allows parallel calls to read and add.
        /// </summary>
        private static ConcurrentDictionary<string, FunctionManage> _funcManageCache = new ConcurrentDictionary<string, FunctionManage>();

        /// <summary>
        /// Pairs an inventory service field (ServiceField) with a bill field (BillField). IsFilter
        /// entries narrow the candidate inventory rows, and IsWriteBack entries are copied from the
        /// chosen inventory row onto the new bill row.
        /// </summary>
        public List<LotPickingFieldSet> FieldSets { get; set; }

        /// <summary>
        /// Key is a reserve use-object type and Value a bill field key. GetReserveUseObjectSet
        /// turns this list into _reserveUseObjSet so each row's use-object ids can be compared with
        /// reserve rows.
        /// </summary>
        public List<KeyValue> ReserveUseObjList { get; set; }

        /// <summary>
        /// Metadata of the bill being filled; every field key in this class is resolved with its
        /// GetField.
        /// </summary>
        public BusinessInfo BillInfo { get; set; }

        public Context Ctx { get; set; }

        /// <summary>
        /// Entity whose rows are picked. When it is an EntryEntity, new rows advance RowIndex,
        /// otherwise SubRowIndex, and its DynamicProperty yields the collection that clones are
        /// inserted into.
        /// </summary>
        public Entity Entity { get; set; }

        /// <summary>
        /// Keys of the core bill fields (stock org, material, units, quantities, lot).
        /// FieldNeedentUpdate keeps these out of the generic write-back because dedicated update
        /// methods set them.
        /// </summary>
        public LotPickPivotalField PivotalField { get; set; }

        /// <summary>
        /// Key of the link sub-collection on each row. The SId values of its rows are the row's
        /// source entry ids, and a blank key turns off the reserve-path lookup.
        /// </summary>
        public string LinkEntityKey { get; set; }

        /// <summary>
        /// Bill field whose property on the first link row is rewritten to the picked base
        /// quantity; the other write-back fields of that link entity are scaled in proportion.
        /// </summary>
        public string LinkControlField { get; set; }

        /// <summary>
        /// When set, the demand is read from this field instead of the base quantity, each split
        /// row writes its base quantity back here, and Shortage rows may have their quantities
        /// zeroed depending on KeepNonZeroQty.
        /// </summary>
        public string BaseDemandQtyField { get; set; }

        /// <summary>
        /// Optional bill field that receives each row's LotPickResultEnum outcome.
        /// </summary>
        public string PickRetFlagField { get; set; }

        /// <summary>
        /// "1" puts the system-setting order first and then SortFields, "2" the reverse, "3" uses
        /// the system order only and "4" SortFields only. Any other value leaves only the
        /// lock-order prefix in GetSortString and fails CheckSortSet.
        /// </summary>
        public string PickSortRule { get; set; }

        public List<LotPinkingSortField> SortFields { get; set; }

        /// <summary>
        /// Makes CheckSortSet pass, and lets GetSortString fall back to ordering by inventory
        /// detail id when no other order exists.
        /// </summary>
        public bool AlwaysDoPicking { get; set; }

        /// <summary>
        /// Rows for which this expression is false are skipped by every batch pass; null lets every
        /// row through.
        /// </summary>
        public BOSExpression PreConditionExpress { get; set; }

        /// <summary>
        /// Use-object type to bill field, rebuilt by GetReserveUseObjectSet before lock orders are
        /// computed.
        /// </summary>
        private Dictionary<string, Field> _reserveUseObjSet { get; set; }

        /// <summary>
        /// Full type name of an optional AbstractLotPickPlugIn or AbstractSinglePickPlugIn; blank
        /// means no plug-in.
        /// </summary>
        public string PlugInClassFullName { get; set; }

        /// <summary>
        /// Only consulted when BaseDemandQtyField is set. Then a zero quantity does not overwrite
        /// the field, and Shortage rows keep their quantity instead of being zeroed.
        /// </summary>
        public bool KeepNonZeroQty { get; set; }

        /// <summary>
        /// When it equals TRUE in any case, candidates are limited to stocks with FAVAILABLEPICKING
        /// '1'. Single picking applies this in SQL, batch picking in the row filter.
        /// </summary>
        public string ConsiderPickingByStock { get; set; }

        /// <summary>
        /// When a row has no MTO number, requires the inventory MTO number to equal DefaultString
        /// instead of leaving MTO unconstrained.
        /// </summary>
        public bool FilterBlankMto { get; set; }

        /// <summary>
        /// Batch entry point; it edits the rows inside datEntitySet in place. It returns true when
        /// PickLotAndExpiry split, added or flagged rows after finding candidates, and false on
        /// every early exit: no rows, no stock org, a plug-in veto, no usable sort settings or no
        /// materials.
        /// </summary>
        public bool PickBillLot(ExtendedDataEntitySet datEntitySet)
        {
            bool result = false;
            // Only rows of the configured entity are picked.
            ExtendedDataEntity[] billEntitys = datEntitySet.FindByEntityKey(Entity.Key).ToArray();
            if (billEntitys == null || billEntitys.Length < 1)
            {
                return result;
            }
            // The reader is initialised with every field key needed later, so each ReadFieldValue
            // below can use a prepared accessor.
            _fieldReader = new EntityFieldValueReader();
            _fieldReader.BillInfo = BillInfo;
            _fieldReader.Context = Ctx;
            _fieldReader.Initilize();
            List<string> fieldKeys = GetNeedFieldKeys();
            _fieldReader.GetReadValueFuncs(fieldKeys, Entity);
            _orgIds = new List<long>();
            // Declared outside the loop, so a row with no org repeats the previous row's id, which
            // the Contains check then ignores.
            long stockOrgId = 0L;
            Field stockOrgField = BillInfo.GetField(PivotalField.StockOrgKey);
            foreach (ExtendedDataEntity billEntity in billEntitys)
            {
                if (!ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                {
                    continue;
                }
                DynamicObject stockOrg = _fieldReader.ReadFieldValue<DynamicObject>(billEntity.DataEntity, stockOrgField, Entity, null, null);
                if (stockOrg != null)
                {
                    stockOrgId = (long)stockOrg["Id"];
                }
                if (stockOrgId > 0L && !_orgIds.Contains(stockOrgId))
                {
                    _orgIds.Add(stockOrgId);
                }
            }
            // Without any stock org the inventory query would have no org list, so nothing is
            // picked.
            if (_orgIds.Count < 1)
            {
                return result;
            }
            // Each setting is copied onto the plug-in so its hooks see the same configuration as
            // this picker.
            _plugIn = GetPlugIn<AbstractLotPickPlugIn>();
            if (_plugIn != null)
            {
                _plugIn.AlwaysDoPicking = AlwaysDoPicking;
                _plugIn.BaseDemandQtyField = BaseDemandQtyField;
                _plugIn.BillInfo = BillInfo;
                _plugIn.Ctx = Ctx;
                _plugIn.Entity = Entity;
                _plugIn.FieldSets = FieldSets;
                _plugIn.LinkControlField = LinkControlField;
                _plugIn.LinkEntityKey = LinkEntityKey;
                _plugIn.PickRetFlagField = PickRetFlagField;
                _plugIn.PickSortRule = PickSortRule;
                _plugIn.PivotalField = PivotalField;
                _plugIn.ReserveUseObjList = ReserveUseObjList;
                _plugIn.SortFields = SortFields;
                _plugIn.ConsiderPickingByStock = ConsiderPickingByStock;
            }
            if (_plugIn != null)
            {
                BeforePickingArgs beforeArgs = new BeforePickingArgs();
                beforeArgs.Entitys = billEntitys;
                // A false result from BeforePicking cancels the whole call before any query runs.
                if (!_plugIn.BeforePicking(beforeArgs))
                {
                    return result;
                }
            }
            // Must run before CheckSortSet because it sets _enforceReservePick, which alone can
            // make CheckSortSet pass; it also fixes _sourceFormId for GetOriReserveBillInfo.
            GetReserveLinkPath(billEntitys);
            // Loads settings for the collected orgs plus org 0, which CheckSortSet and
            // GetSysSetSortString read.
            GetPickingSysSet(_orgIds.ToArray());
            if (!CheckSortSet())
            {
                // With no sort settings the call stops unless the plug-in asks to pick anyway.
                if (_plugIn == null || !_plugIn.DoPickWhenNoSysSet())
                {
                    return result;
                }
            }
            // Fills _reserveUseObjSet, which UpdateInvDataOrderInfo iterates for every row.
            GetReserveUseObjectSet();
            CommonService commonService = new CommonService();
            _usePLNReserve = commonService.IsUsePLNReserve(Ctx);
            // Fills _itemIds and _matInfos from the qualifying rows; a material with no stock or
            // unit data is left out of _matInfos.
            GetMaterialInfo(billEntitys);
            if (_itemIds == null || _matInfos.Count < 1 || _orgIds == null || _orgIds.Count < 1)
            {
                return result;
            }
            // Rows are only flagged when a result field is configured.
            needLotPickResult = !string.IsNullOrWhiteSpace(PickRetFlagField);
            // Must precede GetInvPickableInfo: it may clear _filterByAuxProp, which decides
            // whether the inventory query selects FAUXP_ columns.
            GetAuxPropInfos(billEntitys);
            // The session scope wraps the temp-table walk in GetOriBillEntryIds and the inventory
            // queries.
            using (new SessionScope())
            {
                // Resolves _oriReserveDemandFormId and _oriBillData, which GetReserveLinkData
                // passes to the plug-in and UpdateInvLockOrder uses to rank reserved rows.
                GetOriReserveBillInfo(billEntitys);
                // An empty filter with isSinglePick false queries every material and org collected
                // above and splits the rows per material.
                GetInvPickableInfo("", null, false);
                if (_plugIn != null)
                {
                    // The plug-in may edit or drop the per-material pickable rows before picking
                    // starts.
                    _plugIn.RegexUseableInvData(_dctinvDatas);
                    _plugIn.RegexAllMatUseableInvData(_dctinvDatas);
                }
                result = PickLotAndExpiry(billEntitys, datEntitySet);
                if (_plugIn != null)
                {
                    AfterPickingArgs afterArgs = new AfterPickingArgs();
                    afterArgs.Entitys = billEntitys;
                    afterArgs.DatEntitySet = datEntitySet;
                    _plugIn.AfterPicking(afterArgs);
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the configured type by name and creates it with its parameterless constructor.
        /// It returns null when no name is set, the type is not found, or the instance is not a T.
        /// </summary>
        private T GetPlugIn<T>() where T : class
        {
            if (!string.IsNullOrWhiteSpace(PlugInClassFullName))
            {
                Type plugInType = TypesContainer.GetOrRegister(PlugInClassFullName);
                if (plugInType == null)
                {
                    return default(T);
                }
                return Activator.CreateInstance(plugInType) as T;
            }
            return default(T);
        }

        /// <summary>
        /// Lists the bill field keys the reader must prepare: mapped bill fields, the source bill
        /// type field, use-object fields, the result flag, the link control field and the demand
        /// field. The mapped, use-object, link control and demand keys are skipped when already
        /// listed, ignoring case.
        /// </summary>
        private List<string> GetNeedFieldKeys()
        {
            List<string> fieldKeys = new List<string>();
            foreach (LotPickingFieldSet fieldSet in FieldSets)
            {
                if (!string.IsNullOrWhiteSpace(fieldSet.BillField) && !fieldKeys.Contains(fieldSet.BillField, StringComparer.OrdinalIgnoreCase))
                {
                    fieldKeys.Add(fieldSet.BillField);
                }
            }
            // The first source-bill-type field of the form; GetReserveLinkPath reads the same
            // field to find the source form.
            Field sourceTypeField = BillInfo.GetFieldList().FirstOrDefault(p => p is SourceBillTypeField);
            if (sourceTypeField != null)
            {
                fieldKeys.Add(sourceTypeField.Key);
            }
            if (ReserveUseObjList != null && ReserveUseObjList.Count > 0)
            {
                foreach (KeyValue useObj in ReserveUseObjList)
                {
                    if (!string.IsNullOrWhiteSpace(useObj.Key) && !string.IsNullOrWhiteSpace(useObj.Value) && !fieldKeys.Contains(useObj.Value, StringComparer.OrdinalIgnoreCase))
                    {
                        fieldKeys.Add(useObj.Value);
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(PickRetFlagField))
            {
                fieldKeys.Add(PickRetFlagField);
            }
            if (!string.IsNullOrWhiteSpace(LinkControlField) && !fieldKeys.Contains(LinkControlField, StringComparer.OrdinalIgnoreCase))
            {
                fieldKeys.Add(LinkControlField);
            }
            if (!string.IsNullOrWhiteSpace(BaseDemandQtyField) && !fieldKeys.Contains(BaseDemandQtyField, StringComparer.OrdinalIgnoreCase))
            {
                fieldKeys.Add(BaseDemandQtyField);
            }
            return fieldKeys;
        }

        /// <summary>
        /// Picks for a single row and returns a one-element array. The record always carries
        /// StockOrgID; the other fields are filled only when an inventory row matches. The bill row
        /// itself is not changed.
        /// </summary>
        public InvQueryRetRecord[] DoSingleLotPicking(ExtendedDataEntity entity)
        {
            _fieldReader = new EntityFieldValueReader();
            _fieldReader.BillInfo = BillInfo;
            _fieldReader.Context = Ctx;
            _fieldReader.Initilize();
            List<string> fieldKeys = GetNeedFieldKeys();
            _fieldReader.GetReadValueFuncs(fieldKeys, Entity);
            InvQueryRetRecord[] rets = new InvQueryRetRecord[1];
            CommonService commonService = new CommonService();
            _usePLNReserve = commonService.IsUsePLNReserve(Ctx);
            long stockOrgId = 0L;
            Field stockOrgField = BillInfo.GetField(PivotalField.StockOrgKey);
            DynamicObject baseData = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, stockOrgField, Entity, null, null);
            if (baseData != null)
            {
                stockOrgId = (long)baseData["Id"];
            }
            InvQueryRetRecord ret = new InvQueryRetRecord();
            ret.StockOrgID = stockOrgId;
            rets[0] = ret;
            // With no stock org (or no material below), the record is returned with only
            // StockOrgID set.
            if (stockOrgId < 1L)
            {
                return rets;
            }
            long materialId = 0L;
            Field materialField = BillInfo.GetField(PivotalField.MaterialKey);
            baseData = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, materialField, Entity, null, null);
            if (baseData != null)
            {
                materialId = (long)baseData["Id"];
            }
            if (materialId < 1L)
            {
                return rets;
            }
            _singlePlugIn = GetPlugIn<AbstractSinglePickPlugIn>();
            if (_singlePlugIn != null)
            {
                _singlePlugIn.AlwaysDoPicking = AlwaysDoPicking;
                _singlePlugIn.BaseDemandQtyField = BaseDemandQtyField;
                _singlePlugIn.BillInfo = BillInfo;
                _singlePlugIn.Ctx = Ctx;
                _singlePlugIn.Entity = Entity;
                _singlePlugIn.FieldSets = FieldSets;
                _singlePlugIn.PickRetFlagField = PickRetFlagField;
                _singlePlugIn.PickSortRule = PickSortRule;
                _singlePlugIn.PivotalField = PivotalField;
                _singlePlugIn.SortFields = SortFields;
                _singlePlugIn.ConsiderPickingByStock = ConsiderPickingByStock;
            }
            if (_singlePlugIn != null)
            {
                BeforePickingArgs beforeArgs = new BeforePickingArgs();
                beforeArgs.Entitys = new ExtendedDataEntity[] { entity };
                if (!_singlePlugIn.BeforePicking(beforeArgs))
                {
                    return rets;
                }
            }
            // Settings are loaded for this org and org 0 only.
            GetPickingSysSet(new long[] { stockOrgId });
            if (!CheckSortSet())
            {
                if (_singlePlugIn == null || !_singlePlugIn.DoPickWhenNoSysSet())
                {
                    return rets;
                }
            }
            // Loads only the lot and expiry flags, which is all GetSysSetSortString needs.
            GetSingleMaterialInfo(materialId);
            List<SqlParam> paras = null;
            // Unlike the batch path, this filter becomes a parameterised SQL WHERE clause, so
            // matching happens in the database.
            LotPickerInvFilterBuilder filterBuilder = new LotPickerInvFilterBuilder();
            filterBuilder.BillInfo = BillInfo;
            filterBuilder.FieldSets = FieldSets;
            filterBuilder.PivotalField = PivotalField;
            filterBuilder.FieldValueReader = _fieldReader;
            filterBuilder.ReaderEntity = Entity;
            filterBuilder.FilterBlankMto = FilterBlankMto;
            // Value compared against the inventory MTO number when FilterBlankMto applies to a
            // blank row value: empty on Oracle, a single space elsewhere.
            filterBuilder.DefaultString = Ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            string filterString = filterBuilder.GetInvSingleFilter(entity, out paras);
            if (_singlePlugIn != null)
            {
                RegexSinglePickFilterStringArgs filterArgs = new RegexSinglePickFilterStringArgs();
                filterArgs.Entity = entity;
                filterArgs.FilterString = filterString;
                // The indexer requires GetSingleMaterialInfo to have found the material; a
                // material with no T_BD_MATERIALSTOCK row is not in _matInfos.
                filterArgs.MatInfo = _matInfos[materialId];
                filterArgs.Paras = paras;
                filterString = _singlePlugIn.RegexSinglePickFilterString(filterArgs);
            }
            bool onlyReserveData = false;
            // sortFieldString must be refreshed before GetSortString, which appends it.
            sortFieldString = GetSortFieldSortString();
            string sortString = GetSortString(_matInfos[materialId], out onlyReserveData);
            if (_singlePlugIn != null)
            {
                RegexCurRowPickSortStringArgs sortArgs = new RegexCurRowPickSortStringArgs();
                sortArgs.Entity = entity;
                sortArgs.SortString = sortString;
                sortArgs.MatInfo = _matInfos[materialId];
                sortString = _singlePlugIn.RegexSinglePickSortString(sortArgs);
            }
            // GetSortString returns an empty string only when there is no system order,
            // AlwaysDoPicking is false and reserve picking is not enforced; then there is nothing
            // to order by and no pick is made.
            if (string.IsNullOrWhiteSpace(sortString) && !AlwaysDoPicking)
            {
                return rets;
            }
            // Single picking does not select FAUXP_ columns; its SQL filter has no aux-property
            // term.
            _filterByAuxProp = false;
            // The SQL filter and its parameters are applied in the database, and isSinglePick
            // keeps every row in _invDatas without a per-material split.
            GetInvPickableInfo(filterString, paras, true);
            // Must run before UpdateInvDataOrderInfo, which iterates _reserveUseObjSet.
            GetReserveUseObjectSet();
            // Date only, because reserve end dates are truncated to dates and compared with it in
            // UpdateInvLockOrder.
            DateTime currentDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(Ctx).Date;
            // Ranks every row with FLOCKORDER for this bill row.
            UpdateInvDataOrderInfo(_invDatas, entity, currentDate);
            // Keeps free rows (0) and rows reserved for this row's demand or use object (-5, -4,
            // -3), and drops rows reserved elsewhere (1, 101, 102). The sort begins with
            // FLOCKORDER and FRESERVEENDDATE, so the row's own reservations come first.
            DataRow[] selRows = _invDatas.Select(" FLOCKORDER <= 0 ", sortString);
            if (_singlePlugIn != null)
            {
                RegexSelectResultByCurRowDataArgs selectArgs = new RegexSelectResultByCurRowDataArgs();
                selectArgs.Entity = entity;
                selectArgs.InvDatas = _invDatas;
                selectArgs.CurDate = currentDate;
                selectArgs.SelResults = selRows;
                selRows = _singlePlugIn.RegexSelectResultByCurRowData(selectArgs);
            }
            if (selRows.Length > 0)
            {
                // The first sorted row is the pick. BaseQty in the record is that row's available
                // quantity, not the row's demand.
                FillInvRecordData(rets[0], selRows[0]);
            }
            if (_singlePlugIn != null)
            {
                AfterSinglePickingArgs afterArgs = new AfterSinglePickingArgs();
                afterArgs.rets = rets;
                afterArgs.Entity = new ExtendedDataEntity[] { entity };
                afterArgs.FilterString = filterString;
                afterArgs.InvDatas = _invDatas;
                afterArgs.MatInfo = _matInfos;
                afterArgs.SortString = sortString;
                _singlePlugIn.AfterSinglePicking(afterArgs);
            }
            return rets;
        }

        public InvQueryRetRecord[] DoSingleLotPicking(ExtendedDataEntity[] entitys)
        {
            return null;
        }

        /// <summary>
        /// Turns the filter configured on the bill's stock-status field (the field mapped to
        /// FStockStatusId) into an IN list of status ids for the inventory SQL. It returns an empty
        /// string when there is no mapping, the field is not base data, or no filter is set.
        /// </summary>
        private string GetStockStatusFilter(string strFilter)
        {
            string statusFilter = "";
            LotPickingFieldSet statusSet = FieldSets.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.ServiceField, "FStockStatusId"));
            if (statusSet == null)
            {
                return statusFilter;
            }
            Field field = BillInfo.GetField(statusSet.BillField);
            if (!(field is BaseDataField))
            {
                return statusFilter;
            }
            BaseDataField statusField = field as BaseDataField;
            string fieldFilter = statusField.Filter;
            if (string.IsNullOrWhiteSpace(fieldFilter))
            {
                return statusFilter;
            }
            try
            {
                // Loads only the primary keys of statuses that pass the field filter, with data
                // permission applied.
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter
                {
                    FormId = statusField.LookUpObject.FormId,
                    FilterClauseWihtKey = fieldFilter,
                    RequiresDataPermission = true,
                    SelectItems = new List<SelectorItemInfo> { new SelectorItemInfo(statusField.LookUpObject.PkFieldName) }
                };
                IViewService viewService = Kingdee.BOS.App.ServiceHelper.GetService<IViewService>();
                DynamicObject[] statuses = viewService.Load(Ctx, statusField.RefFormDynamicObjectType, queryParam);
                if (statuses != null && statuses.Length > 0)
                {
                    // For example, statuses 101 and 102 give "101,102,", trimmed to "101,102", and
                    // the filter " TI.FSTOCKSTATUSID IN (101,102) ".
                    string ids = statuses.Aggregate("", (current, item) => current + Convert.ToString(item["Id"]) + ",");
                    ids = ids.Length > 0 ? ids.Substring(0, ids.Length - 1) : "";
                    statusFilter += string.Format(" TI.FSTOCKSTATUSID IN ({0}) ", ids);
                }
                else
                {
                    // A filter that matches no status throws instead of returning an empty list,
                    // so picking stops rather than ignoring the filter. The catch below rethrows
                    // it with the same message.
                    string message = ResManager.LoadKDString("库存状态过滤条件取不到库存状态.", "004001000035718", SubSystemType.SCM, new object[0]);
                    throw new ArgumentOutOfRangeException("", message);
                }
            }
            catch (Exception ex)
            {
                // Database and SQL parser errors, which a malformed status filter can cause, are
                // logged and rethrown with a wrapped message; any other error is rethrown with its
                // own message.
                if (ex is KDExceptionDatabase || ex is Kingdee.BOS.SQL.Exception.ParserException)
                {
                    string message = string.Format(ResManager.LoadKDString("库存状态过滤条件校验异常：{0}", "004001000035719", SubSystemType.SCM, new object[0]), ex.Message);
                    Logger.Info("STK", message);
                    throw new KDException("", message);
                }
                Logger.Info("STK", ex.Message);
                throw new KDException("", ex.Message);
            }
            // The caller appends the result to strFilter, so an AND is only needed when strFilter
            // already holds a condition. This point is only reached with a non-empty status
            // filter.
            if (!string.IsNullOrEmpty(strFilter))
            {
                return string.Format(" AND {0} ", statusFilter);
            }
            return statusFilter;
        }

        /// <summary>
        /// Maps each use-object type to its bill field, skipping blank entries and unknown fields;
        /// a repeated type keeps the last field.
        /// </summary>
        private void GetReserveUseObjectSet()
        {
            _reserveUseObjSet = new Dictionary<string, Field>();
            if (ReserveUseObjList == null || ReserveUseObjList.Count < 1)
            {
                return;
            }
            foreach (KeyValue useObj in ReserveUseObjList)
            {
                if (!string.IsNullOrWhiteSpace(useObj.Key) && !string.IsNullOrWhiteSpace(useObj.Value))
                {
                    Field field = BillInfo.GetField(useObj.Value);
                    if (field != null)
                    {
                        _reserveUseObjSet[useObj.Key] = field;
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether any ordering rule is available. Unless AlwaysDoPicking or enforced
        /// reserve picking short-circuits it, the rule needs SortFields or a system setting other
        /// than Handle in any loaded org, and then PickSortRule chooses which of the two must
        /// exist.
        /// </summary>
        private bool CheckSortSet()
        {
            if (AlwaysDoPicking || _enforceReservePick)
            {
                return true;
            }
            bool noSortField = SortFields == null || SortFields.Count < 1;
            bool hasSysSet = false;
            // Requires GetPickingSysSet to have run; the settings of every loaded org, including
            // org 0, count.
            foreach (string key in _lotPickSet.Keys)
            {
                if (_lotPickSet[key] != null && !string.IsNullOrWhiteSpace(_lotPickSet[key].ToString()) && _lotPickSet[key].ToString() != LotPicking_Handle)
                {
                    hasSysSet = true;
                    break;
                }
            }
            foreach (string key in _expiryPickSet.Keys)
            {
                if (_expiryPickSet[key] != null && !string.IsNullOrWhiteSpace(_expiryPickSet[key].ToString()) && _expiryPickSet[key].ToString() != ExpiryPicking_Handle)
                {
                    hasSysSet = true;
                    break;
                }
            }
            // For example, with rule "3", lot setting "3" and expiry setting "2" in every org and
            // two SortFields, hasSysSet stays false and rule "3" returns false, so no picking
            // happens.
            if (noSortField && !hasSysSet)
            {
                return false;
            }
            bool result = false;
            switch (PickSortRule)
            {
                // Rules "1" and "2" pass as soon as either source of order exists; rule "3" needs
                // a system setting, rule "4" needs SortFields, and an unknown rule returns false.
                case "1":
                case "2":
                    result = true;
                    break;
                case "3":
                    result = hasSysSet;
                    break;
                case "4":
                    result = !noSortField;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Fetches both pick parameters for the given orgs plus org 0 in one batch each; the
        /// service is closed even when a call throws.
        /// </summary>
        private void GetPickingSysSet(long[] stkOrgIds)
        {
            ICommonService commonService = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(Ctx);
            List<long> orgIds = new List<long>(stkOrgIds);
            orgIds.Add(0L);
            try
            {
                _lotPickSet = commonService.GetSystemProfileBatch(Ctx, orgIds.ToArray(), "STK_StockParameter", "BatchNumPickRegulation");
                _expiryPickSet = commonService.GetSystemProfileBatch(Ctx, orgIds.ToArray(), "STK_StockParameter", "QGPPickRegulation");
            }
            finally
            {
                IxbeNo.SCM.Contracts.ServiceFactory.CloseService(commonService);
            }
        }

        /// <summary>
        /// Collects the distinct material ids of qualifying rows and loads their unit and
        /// management data in one query. The INNER JOINs drop materials lacking base, stock or
        /// stock-unit data, so their rows later get NoPick.
        /// </summary>
        private void GetMaterialInfo(ExtendedDataEntity[] entitys)
        {
            _matInfos = new Dictionary<long, MaterialInfo>();
            Field materialField = BillInfo.GetField(PivotalField.MaterialKey);
            _itemIds = new List<long>();
            foreach (ExtendedDataEntity billEntity in entitys)
            {
                if (!ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                {
                    continue;
                }
                long materialId = 0L;
                DynamicObject material = _fieldReader.ReadFieldValue<DynamicObject>(billEntity.DataEntity, materialField, Entity, null, null);
                if (material != null)
                {
                    materialId = (long)material["Id"];
                }
                if (materialId > 0L && !_itemIds.Contains(materialId))
                {
                    _itemIds.Add(materialId);
                }
            }
            if (_itemIds.Count < 1)
            {
                return;
            }
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TM.FMATERIALID,TM.FMASTERID AS FMATERIALID_MD,TM.FUSEORGID AS FSTOCKORGID,");
            sql.Append("TMB.FBASEUNITID,TMS.FSTOREUNITID,TUS.FMASTERID AS FSTOREUNITID_MD,");
            sql.Append("TUS.FNUMBER AS FSTOREUNITID_NU,");
            sql.Append("TMS.FAUXUNITID AS FSECUNITID,TUA.FMASTERID AS FSECUNITID_MD,");
            sql.Append("TUA.FNUMBER AS FSECUNITID_NU,");
            sql.Append("TMS.FISBATCHMANAGE, TMS.FISKFPERIOD,TMS.FISEXPPARTOFLOT,");
            sql.Append("TMS.FSTOREURNUM,TMS.FSTOREURNOM,");
            sql.Append("TUS.FPRECISION AS FSTOREPRECISION,TUS.FROUNDTYPE AS FSTOREROUNDTYPE,");
            sql.Append("TUA.FPRECISION AS FSECPRECISION,TUA.FROUNDTYPE AS FSECROUNDTYPE");
            // fn_StrSplit turns the comma-separated id parameter into a table, and the cardinality
            // hint carries the id count.
            sql.AppendLine().AppendFormat(" FROM T_BD_MATERIAL TM INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FMaterialId, ',',1)) b) TP  ", _itemIds.Count);
            sql.AppendLine(" ON TM.FMATERIALID = TP.FID ");
            sql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID");
            sql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID");
            sql.AppendLine(" INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID = TUS.FUNITID");
            sql.Append("  LEFT JOIN T_BD_UNIT_L TUSL ON ");
            sql.Append(" TUS.FUNITID = TUSL.FUNITID AND TUSL.FLOCALEID = @FLOCALEID");
            sql.AppendLine("  LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID = TUA.FUNITID");
            sql.Append("  LEFT JOIN T_BD_UNIT_L TUAL ON ");
            sql.Append(" TUA.FUNITID = TUAL.FUNITID AND TUAL.FLOCALEID =@FLOCALEID");
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FMaterialId", DbType.String, _itemIds.ToArray()));
            // Unit names are joined in the user's locale.
            paras.Add(new SqlParam("@FLOCALEID", DbType.Int32, Ctx.UserLocale.LCID));
            using (IDataReader reader = DBUtils.ExecuteReader(Ctx, sql.ToString(), paras))
            {
                while (reader.Read())
                {
                    MaterialInfo matInfo = new MaterialInfo
                    {
                        MaterialId = Convert.ToInt64(reader["FMATERIALID"]),
                        MaterialMasterId = Convert.ToInt64(reader["FMATERIALID_MD"]),
                        StockOrgId = Convert.ToInt64(reader["FSTOCKORGID"]),
                        BaseUnitId = reader["FBASEUNITID"] is DBNull ? 0L : Convert.ToInt64(reader["FBASEUNITID"]),
                        IsExpiryManage = !(reader["FISKFPERIOD"] is DBNull) && reader["FISKFPERIOD"].ToString().Equals("1"),
                        IsLotManage = !(reader["FISBATCHMANAGE"] is DBNull) && reader["FISBATCHMANAGE"].ToString().Equals("1"),
                        IsPropertyOfLot = !(reader["FISEXPPARTOFLOT"] is DBNull) && reader["FISEXPPARTOFLOT"].ToString().Equals("1"),
                        StoreUnitId = reader["FSTOREUNITID"] is DBNull ? 0L : Convert.ToInt64(reader["FSTOREUNITID"]),
                        StoreUnitMasterId = reader["FSTOREUNITID_MD"] is DBNull ? 0L : Convert.ToInt64(reader["FSTOREUNITID_MD"]),
                        StoreUnitNumber = reader["FSTOREUNITID_NU"] is DBNull ? "" : reader["FSTOREUNITID_NU"].ToString(),
                        StoreNum = reader["FSTOREURNUM"] is DBNull ? 0 : Convert.ToInt32(reader["FSTOREURNUM"]),
                        StoreNom = reader["FSTOREURNOM"] is DBNull ? 0 : Convert.ToInt32(reader["FSTOREURNOM"]),
                        StorePrecision = reader["FSTOREPRECISION"] is DBNull ? 0 : Convert.ToInt32(reader["FSTOREPRECISION"]),
                        StoreRoundType = reader["FSTOREROUNDTYPE"] is DBNull ? 0 : Convert.ToInt32(reader["FSTOREROUNDTYPE"]),
                        SecUnitId = reader["FSECUNITID"] is DBNull ? 0L : Convert.ToInt64(reader["FSECUNITID"]),
                        SecUnitMasterId = reader["FSECUNITID_MD"] is DBNull ? 0L : Convert.ToInt64(reader["FSECUNITID_MD"]),
                        SecUnitNumber = reader["FSECUNITID_NU"] is DBNull ? "" : reader["FSECUNITID_NU"].ToString(),
                        SecPrecision = reader["FSECPRECISION"] is DBNull ? 0 : Convert.ToInt32(reader["FSECPRECISION"]),
                        SecRoundType = reader["FSECROUNDTYPE"] is DBNull ? 0 : Convert.ToInt32(reader["FSECROUNDTYPE"])
                    };
                    _matInfos[matInfo.MaterialId] = matInfo;
                }
                reader.Close();
            }
        }

        /// <summary>
        /// The order matters: reserve links are loaded for the queried inventory ids, the table
        /// schema is derived from the same query result, and the split then copies those columns.
        /// </summary>
        private void GetInvPickableInfo(string strFilter, List<SqlParam> paras, bool isSinglePick = false)
        {
            DataTable inventoryData = GetInventoryData(strFilter, paras, isSinglePick);
            GetReserveLinkData(inventoryData);
            _invDatas = new DataTable();
            CreateInvPickableTableScheme(inventoryData);
            SplitInvDataByReserveInfo(inventoryData, isSinglePick);
        }

        /// <summary>
        /// Replaces each inventory row with one row per reserve link on it, sized by the reserved
        /// quantity, plus a free row for any positive remainder. For example, 100 in stock with
        /// links of 30 and 50 gives rows of 30, 50 and a free 20; links of 30 and 90 give rows of
        /// 30 and 90 and no free row.
        /// </summary>
        private void SplitInvDataByReserveInfo(DataTable dtb, bool isSinglePick = false)
        {
            _haveData = dtb.Rows.Count > 0;
            _dctinvDatas = new Dictionary<long, DataTable>();
            long lastMaterialId = 0L;
            long materialId = 0L;
            DataTable matInvDatas = _invDatas;
            // Reserve links grouped by inventory id so each inventory row finds its links in one
            // lookup.
            Dictionary<string, IGrouping<string, ReserveLink>> reserveByInv = _reserveDatas.GroupBy(p => p.InventoryId, p => p).ToDictionary(p => p.Key);
            foreach (DataRow invRow in dtb.Rows)
            {
                materialId = Convert.ToInt64(invRow["FMATERIALID"]);
                // Batch mode starts a new table whenever the material changes, relying on the
                // query's material ordering; single mode keeps everything in _invDatas.
                if (!isSinglePick && materialId != lastMaterialId)
                {
                    matInvDatas = _invDatas.Clone();
                    _dctinvDatas[materialId] = matInvDatas;
                    lastMaterialId = materialId;
                }
                IGrouping<string, ReserveLink> reserveLinks = null;
                // FINVDETAILID text matches ReserveLink.InventoryId, which comes from
                // FSUPPLYINTERID.
                reserveByInv.TryGetValue(invRow["FINVDETAILID"].ToString(), out reserveLinks);
                decimal freeBaseQty = Convert.ToDecimal(invRow["FBASEQTY"]);
                decimal freeSecQty = Convert.ToDecimal(invRow["FSECQTY"]);
                if (reserveLinks != null && reserveLinks.Count() > 0)
                {
                    foreach (ReserveLink reserveLink in reserveLinks)
                    {
                        freeBaseQty -= reserveLink.BaseQty;
                        freeSecQty -= reserveLink.SecQty;
                        DataRow reserveRow = matInvDatas.NewRow();
                        reserveRow.BeginEdit();
                        foreach (DataColumn column in dtb.Columns)
                        {
                            // Target columns are upper-cased to match
                            // CreateInvPickableTableScheme.
                            reserveRow[column.ColumnName.ToUpper()] = invRow[column.ColumnName];
                        }
                        reserveRow["FDEMANDFORMID"] = reserveLink.DemandFormId;
                        reserveRow["FDEMANDENTRYID"] = reserveLink.DemandEntryId;
                        reserveRow["FRESERVETYPE"] = reserveLink.DemandType;
                        reserveRow["FRESERENTRYID"] = reserveLink.ReserveEntryId;
                        reserveRow["FBASEQTY"] = reserveLink.BaseQty < 0m ? 0.0m : reserveLink.BaseQty;
                        reserveRow["FSECQTY"] = reserveLink.SecQty < 0m ? 0.0m : reserveLink.SecQty;
                        // A reserved row's lock quantity equals its reserved quantity.
                        reserveRow["FBASELOCKQTY"] = reserveRow["FBASEQTY"];
                        reserveRow["FSECLOCKQTY"] = reserveRow["FSECQTY"];
                        reserveRow["FRESERVEUSEOBJTYPE"] = reserveLink.UseObjectType;
                        reserveRow["FRESERVEUSEOBJID"] = reserveLink.UseObjectId;
                        reserveRow["FRESERVEENDDATE"] = reserveLink.UseEndDateTime;
                        reserveRow.EndEdit();
                        matInvDatas.Rows.Add(reserveRow);
                    }
                }
                // An inventory row fully covered by its reserves yields no free row.
                if (freeBaseQty > 0m)
                {
                    DataRow freeRow = matInvDatas.NewRow();
                    freeRow.BeginEdit();
                    foreach (DataColumn column in dtb.Columns)
                    {
                        freeRow[column.ColumnName.ToUpper()] = invRow[column.ColumnName];
                    }
                    // Free rows carry empty reserve data and a maximum end date, so in
                    // PickLotAndExpiry they get their own tracking key, and after sorting they
                    // follow reserved rows of the same lock order.
                    freeRow["FDEMANDFORMID"] = "";
                    freeRow["FDEMANDENTRYID"] = "";
                    freeRow["FRESERVETYPE"] = "";
                    freeRow["FRESERENTRYID"] = 0;
                    freeRow["FBASELOCKQTY"] = 0;
                    freeRow["FSECLOCKQTY"] = 0;
                    freeRow["FBASEQTY"] = freeBaseQty < 0m ? 0.0m : freeBaseQty;
                    freeRow["FSECQTY"] = freeSecQty < 0m ? 0.0m : freeSecQty;
                    freeRow["FRESERVEUSEOBJTYPE"] = "";
                    freeRow["FRESERVEUSEOBJID"] = 0;
                    freeRow["FRESERVEENDDATE"] = DateTime.MaxValue;
                    freeRow.EndEdit();
                    matInvDatas.Rows.Add(freeRow);
                }
            }
        }

        /// <summary>
        /// Copies each query column with an upper-cased name, so later row["FBASEQTY"] style reads
        /// work whatever case the database returns, then adds the nine reserve columns with
        /// defaults. It must run on a fresh table because adding a column name twice throws.
        /// </summary>
        private void CreateInvPickableTableScheme(DataTable dtb)
        {
            foreach (DataColumn column in dtb.Columns)
            {
                _invDatas.Columns.Add(new DataColumn
                {
                    ColumnName = column.ColumnName.ToUpper(),
                    DataType = column.DataType,
                    AllowDBNull = column.AllowDBNull,
                    ColumnMapping = column.ColumnMapping,
                    DateTimeMode = column.DateTimeMode,
                    DefaultValue = column.DefaultValue,
                    MaxLength = column.MaxLength,
                    Expression = column.Expression
                });
            }
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FDEMANDFORMID", DataType = typeof(string), MaxLength = 50, DefaultValue = "" });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FDEMANDENTRYID", DataType = typeof(string), MaxLength = 50, DefaultValue = "" });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FRESERVETYPE", DataType = typeof(string), MaxLength = 1, DefaultValue = "" });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FRESERENTRYID", DataType = typeof(long), DefaultValue = 0 });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FBASELOCKQTY", DataType = typeof(decimal), DefaultValue = 0 });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FSECLOCKQTY", DataType = typeof(decimal), DefaultValue = 0 });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FRESERVEUSEOBJTYPE", DataType = typeof(string), MaxLength = 50, DefaultValue = "" });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FRESERVEUSEOBJID", DataType = typeof(long), DefaultValue = 0 });
            _invDatas.Columns.Add(new DataColumn { ColumnName = "FRESERVEENDDATE", DataType = typeof(DateTime), DefaultValue = DateTime.MaxValue });
        }

        /// <summary>
        /// Builds and runs the inventory query: positive base quantity, status type not '1' or '5',
        /// with keeper, owner, stock, status, lot and BOM data. In batch mode it is limited to the
        /// collected materials and orgs and ordered by material; in single mode it relies on the
        /// caller's filter.
        /// </summary>
        private DataTable GetInventoryData(string strFilter, List<SqlParam> paras, bool isSinglePick)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Default conditions tie material, BOM and stock to the inventory's stock org;
            // GetBaseDataShareString may replace them by reference.
            string materialShare = " AND TI.FSTOCKORGID = TM.FUSEORGID";
            string bomShare = " AND TI.FSTOCKORGID = TB.FUSEORGID";
            string stockShare = " AND TI.FSTOCKORGID = TS.FUSEORGID";
            CommonService.GetBaseDataShareString(Ctx, ref materialShare, ref bomShare, ref stockShare);
            StringBuilder sql = new StringBuilder();
            // FLOCKORDER starts at 0 and is overwritten per bill row by UpdateInvLockOrder.
            sql.AppendLine("SELECT 0 AS FLOCKORDER, TI.FSTOCKORGID, TI.FKEEPERTYPEID, ");
            sql.AppendLine("TK.FITEMID AS FKEEPERID, TI.FOWNERTYPEID, TW.FITEMID AS FOWNERID, TS.FSTOCKID, ");
            sql.AppendLine("TI.FSTOCKLOCID, TM.FMATERIALID, TI.FBASEUNITID, ");
            sql.AppendLine("TI.FSTOCKUNITID, TI.FSECUNITID, ");
            sql.Append("TI.FID AS FINVDETAILID,TI.FAUXPROPID,TI.FSTOCKSTATUSID,");
            sql.Append("TI.FLOT,TB.FID AS FBOMID,TI.FMTONO,TI.FPROJECTNO,");
            // When the material's expiry is part of the lot, produce and expiry dates come from
            // the lot master instead of the inventory row.
            sql.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE");
            sql.Append(" ELSE TI.FPRODUCEDATE END AS FPRODUCEDATE,");
            sql.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE");
            sql.Append(" ELSE TI.FEXPIRYDATE END AS FEXPIRYDATE,");
            sql.Append("TI.FBASEQTY,TI.FSECQTY,TI.FQTY,");
            sql.Append("TK.FMASTERID AS FKEEPERID_MD,TK.FNUMBER AS FKEEPERID_NU,TK_L.FNAME AS FKEEPERID_NA,");
            sql.AppendLine("TW.FMASTERID AS FOWNERID_MD,TW.FNUMBER AS FOWNERID_NU,TW_L.FNAME AS FOWNERID_NA,");
            sql.AppendLine("TS.FMASTERID AS FSTOCKID_MD,TS.FNUMBER AS FSTOCKID_NU,TSL.FNAME AS FSTOCKID_NA,");
            sql.AppendLine("TT.FSTOCKSTATUSID AS FSTOCKSTATUSID_MD,TT.FNUMBER AS FSTOCKSTATUSID_NU,TTL.FNAME AS FSTOCKSTATUSID_NA,");
            sql.AppendLine("TT.FTYPE FSTKSTATUSTYPE,TT.FAVAILABLE FSTKSTATUSAVAILABLE,");
            sql.AppendLine("TT.FAVAILABLELOCK FSTKSTATUSAVAILABLELOCK,TT.FAVAILABLEMRP FSTKSTATUSAVAILABLEMRP,");
            sql.AppendLine("TT.FAVAILABLEATP FSTKSTATUSAVAILABLEATP,TT.FNOTSALE FSTKSTATUSNOTSALE,TT.FNOTGET FSTKSTATUSNOTGET,");
            sql.AppendLine("TL.FLOTID ,TL.FMASTERID AS FLOT_MD,TL.FNUMBER AS FLOT_NU,");
            sql.AppendLine("TL.FNUMBER AS FLOTNUMBER,");
            sql.AppendLine("TB.FMASTERID AS FBOMID_MD,TB.FNUMBER AS FBOMID_NU,");
            sql.AppendLine("TL.FINSTOCKDATE AS FINSTOCKDATE,");
            sql.AppendLine("TS.FSORTINGPRIORITY AS FSORTINGPRIORITY,TS.FAVAILABLEPICKING AS FAVAILABLEPICKING ");
            // One FAUXP_<flex number> column per aux-property definition, which GetAuxPropFilter
            // compares against the bill's values.
            if (_filterByAuxProp)
            {
                foreach (DataRow auxRow in _auxpropDesc.Rows)
                {
                    sql.AppendFormat(", TAXP.{0} AS FAUXP_{0}", auxRow["FFLEXNUMBER"]);
                }
            }
            sql.AppendFormat(" FROM {0} TI ", "T_STK_INVENTORY");
            sql.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {0} ", materialShare);
            sql.AppendFormat(" INNER JOIN T_BD_STOCK TS ON TI.FSTOCKID = TS.FMASTERID {0} ", stockShare);
            sql.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID", "T_BD_MATERIALSTOCK");
            // Keeper and owner are joined through item-class views by their type column, yielding
            // FKEEPERID/FOWNERID and their number, name and master id columns.
            sql.AppendLine(CommonService.GetMultiItemJoinSql(Ctx, "TI", "V_ITEMCLASS_KEEPER", "TK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", true));
            sql.AppendLine(CommonService.GetMultiItemJoinSql(Ctx, "TI", "V_ITEMCLASS_OWNER", "TW", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true));
            sql.AppendFormat(" LEFT JOIN {0} TSL ON ", "T_BD_STOCK_L");
            sql.AppendFormat("TS.FSTOCKID = TSL.FSTOCKID AND TSL.FLOCALEID = {0}", Ctx.UserLocale.LCID);
            sql.AppendFormat(" INNER JOIN {0} TT ON TI.FSTOCKSTATUSID = TT.FSTOCKSTATUSID", "T_BD_STOCKSTATUS");
            sql.AppendFormat(" LEFT JOIN {0} TTL ON ", "T_BD_STOCKSTATUS_L");
            sql.AppendFormat("TT.FSTOCKSTATUSID = TTL.FSTOCKSTATUSID AND TTL.FLOCALEID = {0}", Ctx.UserLocale.LCID);
            sql.AppendFormat(" LEFT JOIN {0} TL ON ", "T_BD_LOTMASTER");
            sql.AppendLine("TI.FLOT = TL.FMASTERID AND TL.FUSEORGID = TI.FSTOCKORGID AND TL.FBIZTYPE = '1'");
            sql.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON TI.FBOMID = TB.FMASTERID {0} ", bomShare);
            if (_filterByAuxProp)
            {
                sql.AppendLine(" LEFT JOIN T_BD_FLEXSITEMDETAILV TAXP ON TI.FAUXPROPID = TAXP.FID ");
            }
            sql.AppendLine(" WHERE TI.FBASEQTY > 0 AND TT.FTYPE NOT IN ('1', '5') ");
            // Single picking applies the available-for-picking restriction here; batch picking
            // adds it to the row filter instead.
            if (isSinglePick && StringUtils.EqualsIgnoreCase(ConsiderPickingByStock, "TRUE"))
            {
                sql.AppendLine(" AND TS.FAVAILABLEPICKING='1' ");
            }
            if (!isSinglePick)
            {
                sql.AppendLine().AppendFormat(" AND TM.FMATERIALID IN (SELECT /*+ cardinality(MID {0})*/ FID FROM TABLE(fn_StrSplit(@MaterialIds, ',',1)) MID)  ", _itemIds.Count);
                sql.AppendLine().AppendFormat(" AND TI.FSTOCKORGID IN (SELECT /*+ cardinality(OID {0})*/ FID FROM TABLE(fn_StrSplit(@OrgIds, ',',1)) OID)  ", _orgIds.Count);
                // Ids are passed as table-valued parameters and expanded with fn_StrSplit; the
                // cardinality hints carry the list sizes.
                sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, _itemIds.ToArray()));
                sqlParams.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, _orgIds.ToArray()));
            }
            // The status filter is appended with its own leading AND only when strFilter already
            // holds a condition.
            strFilter += GetStockStatusFilter(strFilter);
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                sql.AppendFormat(" AND {0} ", strFilter);
                // Parameters are only added when there is a filter that refers to them.
                if (paras != null && paras.Count > 0)
                {
                    sqlParams.AddRange(paras);
                }
            }
            if (!isSinglePick)
            {
                // SplitInvDataByReserveInfo needs each material's rows to be contiguous.
                sql.AppendLine(" ORDER BY TM.FMATERIALID");
            }
            string sqlText = sql.ToString();
            // The plug-in receives the final SQL and the parameter list, and may rewrite either.
            if (isSinglePick)
            {
                if (_singlePlugIn != null)
                {
                    sqlText = _singlePlugIn.RegexGetInvDataSql(sqlText, sqlParams);
                }
            }
            else if (_plugIn != null)
            {
                sqlText = _plugIn.RegexGetInvDataSql(sqlText, sqlParams);
            }
            return DBUtils.ExecuteDataSet(Ctx, sqlText, sqlParams).Tables[0];
        }

        /// <summary>
        /// Core of batch picking. For each qualifying row it builds a sort and filter, ranks its
        /// material's rows, and walks candidates while demand remains, turning each pick into a
        /// cloned row inserted after the original. Any remainder becomes a Shortage clone, and the
        /// original is removed once anything was picked. After the loop it loads base data, updates
        /// the entity set and renumbers Seq.
        /// </summary>
        private bool PickLotAndExpiry(ExtendedDataEntity[] billEntitys, ExtendedDataEntitySet entitySet)
        {
            bool picked = false;
            // With no inventory at all, each qualifying row is flagged NoPick and false is
            // returned.
            if (!_haveData)
            {
                foreach (ExtendedDataEntity billEntity in billEntitys)
                {
                    if (ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                    {
                        UpdateEntityInvData(billEntity, null, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoPick);
                    }
                }
                return picked;
            }
            decimal needBaseQty = 0m;
            decimal needSecQty = 0m;
            decimal pickedBaseQty = 0m;
            decimal pickedQty = 0m;
            decimal pickedSecQty = 0m;
            long materialId = 0L;
            long stockOrgId = 0L;
            DynamicObject parentEntity = null;
            DynamicObjectCollection entityRows;
            List<ExtendedDataEntity> newEntitys = new List<ExtendedDataEntity>();
            List<ExtendedDataEntity> removedEntitys = new List<ExtendedDataEntity>();
            ExtendedDataEntity newEntity;
            int rowIndex = 0;
            int subRowIndex = 0;
            int newRowCount = 0;
            int insertIndex = 0;
            bool hasPicked = false;
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            // Loaders must exist before any UpdateEntityInvData call, which registers ids on them.
            GetBaseDataLoaders();
            // Sets _baseControlField and _auxCtrlFields for the link-row updates.
            GetLinkControlInfo();
            sortFieldString = GetSortFieldSortString();
            // Demand comes from BaseDemandQtyField when set, otherwise from the base quantity.
            Field baseQtyField = BillInfo.GetField(useDemandQty ? BaseDemandQtyField : PivotalField.BaseQtyKey);
            Field secQtyField = BillInfo.GetField(PivotalField.SecQtyKey);
            Field stockOrgField = BillInfo.GetField(PivotalField.StockOrgKey);
            Field materialField = BillInfo.GetField(PivotalField.MaterialKey);
            int newEntityIndex = 0;
            // Shared by all rows in this call and keyed by inventory detail, reserve entry, use
            // object and end date. The quantity left on one pickable row therefore carries over
            // between bill rows: two rows wanting 40 each from a free 60 get 40 and 20.
            Dictionary<string, InvQtyPickingInfo> pickingInfos = new Dictionary<string, InvQtyPickingInfo>();
            LotPickerInvFilterBuilder filterBuilder = new LotPickerInvFilterBuilder();
            filterBuilder.BillInfo = BillInfo;
            filterBuilder.FieldSets = FieldSets;
            filterBuilder.PivotalField = PivotalField;
            filterBuilder.IsFiltByAuxProp = _filterByAuxProp;
            filterBuilder.AuxpropDesc = _auxpropDesc;
            filterBuilder.BillAuxpropDatas = _billAuxpropDatas;
            filterBuilder.FieldValueReader = _fieldReader;
            filterBuilder.ReaderEntity = Entity;
            filterBuilder.FilterBlankMto = FilterBlankMto;
            filterBuilder.DefaultString = Ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            DateTime currentDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(Ctx).Date;
            List<DynamicObject> parentEntitys = new List<DynamicObject>();
            foreach (ExtendedDataEntity billEntity in billEntitys)
            {
                if (!ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                {
                    continue;
                }
                // -1 marks that this row's insertion point has not been computed yet.
                insertIndex = -1;
                object value = _fieldReader.ReadFieldValue<object>(billEntity.DataEntity, baseQtyField, Entity, null, null);
                decimal demandBaseQty = value != null ? Convert.ToDecimal(value) : 0m;
                value = _fieldReader.ReadFieldValue<object>(billEntity.DataEntity, secQtyField, Entity, null, null);
                decimal demandSecQty = value != null ? Convert.ToDecimal(value) : 0m;
                DynamicObject baseData = _fieldReader.ReadFieldValue<DynamicObject>(billEntity.DataEntity, stockOrgField, Entity, null, null);
                stockOrgId = baseData != null ? (long)baseData["Id"] : 0L;
                baseData = _fieldReader.ReadFieldValue<DynamicObject>(billEntity.DataEntity, materialField, Entity, null, null);
                materialId = baseData != null ? (long)baseData["Id"] : 0L;
                MaterialInfo matInfo = null;
                _matInfos.TryGetValue(materialId, out matInfo);
                // A row without material data or stock org is flagged NoPick, unless reserve
                // picking is enforced, in which case it is left untouched.
                if (matInfo == null || stockOrgId == 0L)
                {
                    if (!_enforceReservePick)
                    {
                        UpdateEntityInvData(billEntity, null, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoPick);
                    }
                    continue;
                }
                needBaseQty = demandBaseQty;
                needSecQty = demandSecQty;
                bool onlyReserveData = false;
                string sortString = GetSortString(matInfo, out onlyReserveData);
                if (_plugIn != null)
                {
                    RegexCurRowPickSortStringArgs sortArgs = new RegexCurRowPickSortStringArgs();
                    sortArgs.Entity = billEntity;
                    sortArgs.MatInfo = matInfo;
                    sortArgs.SortString = sortString;
                    sortString = _plugIn.RegexCurRowPickSortString(sortArgs);
                }
                // No usable order for this material: the row is flagged NoRule and left as is.
                if (string.IsNullOrWhiteSpace(sortString))
                {
                    UpdateEntityInvData(billEntity, matInfo, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoRule);
                    continue;
                }
                // Built from the IsFilter field sets as a DataTable expression; it always includes
                // FLOCKORDER < 10, which drops rows with lock order 101 or 102.
                string filterString = filterBuilder.GetFilterString(billEntity);
                if (onlyReserveData)
                {
                    // With enforced reserve picking and no system order, only rows ranked -5 may
                    // be picked.
                    filterString += " AND FLOCKORDER = -5 ";
                }
                // The built filter always starts with a space, so a match never sits at position
                // 0; the restriction is added only when no FStockId term exists.
                if (filterString.IndexOf("FStockId", StringComparison.CurrentCultureIgnoreCase) <= 0 && StringUtils.EqualsIgnoreCase(ConsiderPickingByStock, "TRUE"))
                {
                    filterString += " AND FAVAILABLEPICKING='1' ";
                }
                if (_plugIn != null)
                {
                    RegexCurRowPickFilterStringArgs filterArgs = new RegexCurRowPickFilterStringArgs();
                    filterArgs.Entity = billEntity;
                    filterArgs.MatInfo = matInfo;
                    filterArgs.FilterString = filterString;
                    filterString = _plugIn.RegexCurRowPickFilterString(filterArgs);
                }
                DataTable matInvDatas = null;
                _dctinvDatas.TryGetValue(materialId, out matInvDatas);
                // The material has no pickable inventory; the row is flagged NoInv.
                if (matInvDatas == null || matInvDatas.Rows.Count < 1)
                {
                    UpdateEntityInvData(billEntity, matInfo, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoInv);
                    continue;
                }
                // Lock orders depend on this row's source entry and use objects, so they are
                // recomputed for every row on the material's shared table.
                UpdateInvDataOrderInfo(matInvDatas, billEntity, currentDate);
                if (_plugIn != null)
                {
                    RegexInvDataByCurRowDataArgs invDataArgs = new RegexInvDataByCurRowDataArgs();
                    invDataArgs.Entity = billEntity;
                    invDataArgs.InvDatas = matInvDatas;
                    invDataArgs.CurDate = currentDate;
                    _plugIn.RegexInvDataByCurRowData(invDataArgs);
                }
                // The sort starts with FLOCKORDER and FRESERVEENDDATE, so the row's own
                // reservations are consumed before free stock.
                DataRow[] selRows = matInvDatas.Select(filterString, sortString);
                newRowCount = 0;
                if (_plugIn != null)
                {
                    RegexSelectResultByCurRowDataArgs selectArgs = new RegexSelectResultByCurRowDataArgs();
                    selectArgs.Entity = billEntity;
                    selectArgs.InvDatas = matInvDatas;
                    selectArgs.CurDate = currentDate;
                    selectArgs.SelResults = selRows;
                    selRows = _plugIn.RegexSelectResultByCurRowData(selectArgs);
                }
                rowIndex = billEntity.RowIndex;
                subRowIndex = billEntity.SubRowIndex;
                if (selRows.Length < 1)
                {
                    UpdateEntityInvData(billEntity, matInfo, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoInv);
                    continue;
                }
                // Per row, maps inventory detail id plus the first source entry id to an index in
                // newEntitys. A reserved and a free portion of the same inventory row, e.g. 30 and
                // 20, merge into one clone of 50.
                Dictionary<string, int> newEntityIndexes = new Dictionary<string, int>();
                hasPicked = false;
                foreach (DataRow invRow in selRows)
                {
                    // Once demand is met, the remaining candidates are skipped.
                    if (needBaseQty <= 0m)
                    {
                        continue;
                    }
                    InvQtyPickingInfo pickingInfo = null;
                    string pickKey = string.Format("{0}_{1}_{2}_{3}_{4}", invRow["FINVDETAILID"], invRow["FRESERENTRYID"], invRow["FRESERVEUSEOBJTYPE"], invRow["FRESERVEUSEOBJID"], invRow["FRESERVEENDDATE"]);
                    pickingInfos.TryGetValue(pickKey, out pickingInfo);
                    if (pickingInfo == null)
                    {
                        // A new tracker starts with the row's full base and secondary quantities.
                        pickingInfo = new InvQtyPickingInfo(pickKey, matInfo, matInfo.SecUnitMasterId, Convert.ToDecimal(invRow["FBASEQTY"]), Convert.ToDecimal(invRow["FSECQTY"]));
                        pickingInfos[pickKey] = pickingInfo;
                    }
                    else
                    {
                        // The row was already drawn on for another bill row; this row's material
                        // is added to its tracker before picking.
                        pickingInfo.AddMaterialInfo(matInfo);
                    }
                    // PickQty returns the base quantity taken for this need, with the stock-unit
                    // and secondary quantities as out values; zero or less means nothing is left
                    // on this row.
                    pickedBaseQty = pickingInfo.PickQty(matInfo, needBaseQty, out pickedQty, out pickedSecQty);
                    if (_plugIn != null)
                    {
                        // The plug-in may change all three picked quantities before they are
                        // applied.
                        RegexEntityPickInvRowDataQtyArgs qtyArgs = new RegexEntityPickInvRowDataQtyArgs();
                        qtyArgs.CurPickInfo = pickingInfo;
                        qtyArgs.Entity = billEntity;
                        qtyArgs.MatInfo = matInfo;
                        qtyArgs.CurInvDataRow = invRow;
                        qtyArgs.NeedBaseQty = needBaseQty;
                        qtyArgs.NeedSecQty = needSecQty;
                        qtyArgs.PickedBaseQty = pickedBaseQty;
                        qtyArgs.PickedQty = pickedQty;
                        qtyArgs.PickedSecQty = pickedSecQty;
                        _plugIn.RegexPickInfoQty(qtyArgs);
                        pickedBaseQty = qtyArgs.PickedBaseQty;
                        pickedQty = qtyArgs.PickedQty;
                        pickedSecQty = qtyArgs.PickedSecQty;
                    }
                    if (pickedBaseQty <= 0m)
                    {
                        continue;
                    }
                    // The index recorded on a new entity is advanced by newRowCount before each
                    // pick: the row index for an entry entity, the sub-row index otherwise.
                    if (Entity is EntryEntity)
                    {
                        rowIndex += newRowCount;
                    }
                    else
                    {
                        subRowIndex += newRowCount;
                    }
                    int existIndex = 0;
                    // Only the first source entry of the original row forms the merge key.
                    long sourceEntryId = GetEntitySourceEntry(billEntity)[0];
                    string entryKey = string.Concat(invRow["FINVDETAILID"].ToString(), "_", sourceEntryId.ToString());
                    if (newEntityIndexes.TryGetValue(entryKey, out existIndex))
                    {
                        newEntity = newEntitys[existIndex];
                        AddOnOldNewEntryQty(newEntity, matInfo, pickedBaseQty, pickedQty, pickedSecQty);
                    }
                    else
                    {
                        // The clone keeps every value of the original row and then receives this
                        // pick's quantities and write-back fields.
                        newEntity = new ExtendedDataEntity((DynamicObject)OrmUtils.Clone(billEntity.DataEntity, false, true), billEntity.DataEntityIndex, rowIndex, subRowIndex, "");
                        // Keeps the reserve entry the clone drew from; it is 0 for free stock.
                        newEntity["RESERVEENTRYID"] = invRow["FRESERENTRYID"];
                        UpdateEntityInvData(newEntity, matInfo, pickedBaseQty, pickedQty, pickedSecQty, invRow, SCMEnums.LotPickResultEnum.Picked);
                        picked = true;
                        parentEntity = billEntity.DataEntity.Parent as DynamicObject;
                        // Parents are collected so their Seq can be renumbered at the end.
                        if (!parentEntitys.Any(p => p.Equals(parentEntity)))
                        {
                            parentEntitys.Add(parentEntity);
                        }
                        entityRows = Entity.DynamicProperty.GetValue<DynamicObjectCollection>(parentEntity);
                        if (insertIndex < 0)
                        {
                            // Clones go right after the original, in pick order: with the original
                            // at index 3, clones land at 4, 5 and 6.
                            insertIndex = entityRows.IndexOf(billEntity.DataEntity) + 1;
                        }
                        entityRows.Insert(insertIndex + newRowCount, newEntity.DataEntity);
                        newEntitys.Add(newEntity);
                        newEntityIndexes[entryKey] = newEntityIndex++;
                        newRowCount++;
                    }
                    needBaseQty -= pickedBaseQty;
                    needSecQty -= pickedSecQty;
                    hasPicked = true;
                }
                // Demand remains after at least one pick. A Shortage clone holds the remainder,
                // with its stock quantity derived from base and its secondary quantity not below
                // zero, and no inventory fields written.
                if (needBaseQty > 0m && hasPicked)
                {
                    if (Entity is EntryEntity)
                    {
                        rowIndex += newRowCount;
                    }
                    else
                    {
                        subRowIndex += newRowCount;
                    }
                    newEntity = new ExtendedDataEntity((DynamicObject)OrmUtils.Clone(billEntity.DataEntity, false, true), billEntity.DataEntityIndex, rowIndex, subRowIndex, "");
                    pickedQty = matInfo.GetStoreQty(needBaseQty);
                    UpdateEntityInvData(newEntity, matInfo, needBaseQty, pickedQty, needSecQty > 0m ? needSecQty : 0m, null, SCMEnums.LotPickResultEnum.Shortage);
                    picked = true;
                    parentEntity = billEntity.DataEntity.Parent as DynamicObject;
                    entityRows = Entity.DynamicProperty.GetValue<DynamicObjectCollection>(parentEntity);
                    if (insertIndex < 0)
                    {
                        insertIndex = entityRows.IndexOf(billEntity.DataEntity) + 1;
                    }
                    entityRows.Insert(insertIndex + newRowCount, newEntity.DataEntity);
                    newEntitys.Add(newEntity);
                    newEntityIndex++;
                }
                else if (needBaseQty > 0m)
                {
                    UpdateEntityInvData(billEntity, matInfo, 0m, 0m, 0m, null, SCMEnums.LotPickResultEnum.NoInv);
                    picked = true;
                }
                // The original is removed only after its clones were inserted relative to it, so
                // the clones take its place in the collection.
                if (hasPicked)
                {
                    parentEntity = billEntity.DataEntity.Parent as DynamicObject;
                    if (!parentEntitys.Any(p => p.Equals(parentEntity)))
                    {
                        parentEntitys.Add(parentEntity);
                    }
                    entityRows = Entity.DynamicProperty.GetValue<DynamicObjectCollection>(parentEntity);
                    entityRows.Remove(billEntity.DataEntity);
                    removedEntitys.Add(billEntity);
                }
            }
            // Ids registered during the loop are loaded in one call per loader, then set onto the
            // clones as full objects.
            if (newEntitys.Count > 0)
            {
                IViewService viewService = Kingdee.BOS.App.ServiceHelper.GetService<IViewService>();
                foreach (BaseDataLoader loader in _baseDataLoaders)
                {
                    loader.LoadBaseDatas(viewService, Ctx);
                }
                FillNewEntityBaseDatas(newEntitys);
            }
            // The entity set is kept in line with the row collections: originals out, clones in.
            foreach (ExtendedDataEntity removedEntity in removedEntitys)
            {
                entitySet.RemoveExtendedDataEntity(Entity.Key, removedEntity);
            }
            entitySet.AddExtendedDataEntities(Entity.Key, newEntitys.ToArray());
            // Seq is renumbered from 1 in every touched parent when the entity has a sequence
            // field.
            if ((newEntitys.Count > 0 || removedEntitys.Count > 0) && !string.IsNullOrWhiteSpace(Entity.SeqFieldKey))
            {
                foreach (DynamicObject parent in parentEntitys)
                {
                    entityRows = Entity.DynamicProperty.GetValue<DynamicObjectCollection>(parent);
                    int seq = 1;
                    foreach (DynamicObject row in entityRows)
                    {
                        row["Seq"] = seq;
                        seq++;
                    }
                }
            }
            return picked;
        }

        /// <summary>
        /// Gathers what UpdateInvLockOrder needs from the bill row: its source entry ids (just [0]
        /// when no reserve demand form was found) and its use-object ids. It returns without
        /// ranking when the row has no material.
        /// </summary>
        private void UpdateInvDataOrderInfo(DataTable dtMat, ExtendedDataEntity entity, DateTime reserveDate)
        {
            List<long> sourceEntryIds = new List<long>();
            if (string.IsNullOrWhiteSpace(_oriReserveDemandFormId))
            {
                sourceEntryIds.Add(0L);
            }
            else
            {
                sourceEntryIds = GetEntitySourceEntry(entity);
            }
            Field materialField = BillInfo.GetField(PivotalField.MaterialKey);
            DynamicObject baseData = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, materialField, Entity, null, null);
            long materialId = 0L;
            if (baseData != null)
            {
                materialId = (long)baseData["Id"];
            }
            if (materialId < 1L)
            {
                return;
            }
            // Only use objects with an id above zero take part in the comparison.
            Dictionary<string, long> billUseObjData = new Dictionary<string, long>();
            foreach (string useObjType in _reserveUseObjSet.Keys)
            {
                baseData = _fieldReader.ReadFieldValue<DynamicObject>(entity.DataEntity, _reserveUseObjSet[useObjType], Entity, null, null);
                if (baseData != null && Convert.ToInt64(baseData["Id"]) > 0L)
                {
                    billUseObjData[useObjType] = Convert.ToInt64(baseData["Id"]);
                }
            }
            UpdateInvLockOrder(dtMat, materialId, sourceEntryIds, billUseObjData, reserveDate);
        }

        /// <summary>
        /// Ranks every row of the table with FLOCKORDER; lower values sort first. Free rows get 0.
        /// Rows reserved for the row's originating demand entry get -5 when the reserve type is "3"
        /// and -4 otherwise. Rows for STK_Inventory demand get 101. Rows reserved for the same use
        /// object and not yet expired get -3, other type "3" rows 102, and all remaining rows 1.
        /// </summary>
        private void UpdateInvLockOrder(DataTable dtMat, long materialId, List<long> sourceBillEntryIds, Dictionary<string, long> billUseObjData, DateTime reserveDate)
        {
            // The first pair for the row's first source entry; when none matches, the default
            // pair's Value is null.
            KeyValuePair<long, string> oriBill = _oriBillData.FirstOrDefault(p => p.Key == sourceBillEntryIds[0]);
            string oriEntryId = oriBill.Value;
            // The row count is read once; rows are only updated, never added.
            for (int count = dtMat.Rows.Count, i = 0; i < count; i++)
            {
                DataRow row = dtMat.Rows[i];
                string demandFormId = row["FDEMANDFORMID"].ToString();
                string demandEntryId = row["FDEMANDENTRYID"].ToString();
                string reserveType = row["FRESERVETYPE"].ToString();
                if (string.IsNullOrWhiteSpace(demandFormId))
                {
                    row["FLOCKORDER"] = 0;
                }
                else if (StringUtils.EqualsIgnoreCase(demandFormId, _oriReserveDemandFormId) && StringUtils.EqualsIgnoreCase(demandEntryId, oriEntryId))
                {
                    if (StringUtils.EqualsIgnoreCase(reserveType, "3"))
                    {
                        row["FLOCKORDER"] = -5;
                    }
                    else
                    {
                        row["FLOCKORDER"] = -4;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(demandFormId, "STK_Inventory"))
                {
                    row["FLOCKORDER"] = 101;
                }
                else
                {
                    bool sameUseObj = false;
                    string useObjType = row["FRESERVEUSEOBJTYPE"].ToString();
                    long useObjId = Convert.ToInt64(row["FRESERVEUSEOBJID"]);
                    // Example: a reserve for use-object type T with id 7 ending tomorrow, on a
                    // bill row whose T field holds id 7, ranks -3; if it ended yesterday it would
                    // rank 1 or 102.
                    if (billUseObjData.ContainsKey(useObjType) && useObjId == billUseObjData[useObjType] && Convert.ToDateTime(row["FRESERVEENDDATE"]) >= reserveDate)
                    {
                        sameUseObj = true;
                    }
                    if (sameUseObj)
                    {
                        row["FLOCKORDER"] = -3;
                    }
                    else if (StringUtils.EqualsIgnoreCase(reserveType, "3"))
                    {
                        row["FLOCKORDER"] = 102;
                    }
                    else
                    {
                        row["FLOCKORDER"] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Distinct positive SId values of the row's link rows in their order, or a single 0 when
        /// there are none, so callers can always read element 0.
        /// </summary>
        private List<long> GetEntitySourceEntry(ExtendedDataEntity entity)
        {
            List<long> sourceEntryIds = new List<long>();
            DynamicObjectCollection linkRows = entity[LinkEntityKey] as DynamicObjectCollection;
            if (linkRows != null && linkRows.Count > 0)
            {
                foreach (DynamicObject linkRow in linkRows)
                {
                    long sourceEntryId = Convert.ToInt64(linkRow["SId"]);
                    if (sourceEntryId > 0L && !sourceEntryIds.Contains(sourceEntryId))
                    {
                        sourceEntryIds.Add(sourceEntryId);
                    }
                }
            }
            if (sourceEntryIds.Count == 0)
            {
                sourceEntryIds.Add(0L);
            }
            return sourceEntryIds;
        }

        /// <summary>
        /// Finds the originating demand entries for the qualifying rows. When the only reserve
        /// setting's demand form is the source form itself, the source entries are the demand
        /// entries; otherwise GetOriBillEntryIds walks the link path back.
        /// </summary>
        private void GetOriReserveBillInfo(ExtendedDataEntity[] entitys)
        {
            if (_reservePath.Count == 0)
            {
                // Without reserve settings, reserve picking is not enforced.
                _enforceReservePick = false;
                return;
            }
            bool directReserve = false;
            if (_reservePath.Count == 1 && _reservePath[0].ReserveDemandFormId == _sourceFormId)
            {
                _oriBillData = new List<KeyValuePair<long, string>>();
                directReserve = true;
                _oriReserveDemandFormId = _sourceFormId;
            }
            // Source entry ids are collected across all qualifying rows without duplicates.
            List<long> sourceEntryIds = new List<long>();
            foreach (ExtendedDataEntity billEntity in entitys)
            {
                if (!ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                {
                    continue;
                }
                DynamicObjectCollection linkRows = billEntity[LinkEntityKey] as DynamicObjectCollection;
                if (linkRows != null && linkRows.Count > 0)
                {
                    foreach (DynamicObject linkRow in linkRows)
                    {
                        long sourceEntryId = Convert.ToInt64(linkRow["SId"]);
                        if (sourceEntryId > 0L && !sourceEntryIds.Contains(sourceEntryId))
                        {
                            sourceEntryIds.Add(sourceEntryId);
                            if (directReserve)
                            {
                                _oriBillData.Add(new KeyValuePair<long, string>(sourceEntryId, sourceEntryId.ToString()));
                            }
                        }
                    }
                }
            }
            if (!directReserve && sourceEntryIds.Count > 0)
            {
                GetOriBillEntryIds(_sourceFormId, sourceEntryIds);
            }
        }

        /// <summary>
        /// Walks each reserve setting's link path back from this bill's source entries through a
        /// session temp table, recording (direct source entry, demand entry) pairs in _oriBillData.
        /// The first setting that yields pairs sets _oriReserveDemandFormId and
        /// _enforceReservePick, and later settings are skipped.
        /// </summary>
        private void GetOriBillEntryIds(string billFormId, List<long> sourceBillEntryIds)
        {
            _oriBillData = new List<KeyValuePair<long, string>>();
            if (_reservePath.Count < 1)
            {
                return;
            }
            // FDIRECTENTRYID keeps the direct source entry through all steps; FSOURENTRYID holds
            // the entry reached at the current step.
            string tableFields = "(FDIRECTENTRYID INT NOT NULL DEFAULT(0), FSOURENTRYID INT NOT NULL DEFAULT(0))";
            string tempTable = DBUtils.CreateSessionTemplateTable(Ctx, "TM_STK_LOTPICKRESERVEINFO", tableFields);
            DataTable entryTable = new DataTable(tempTable);
            DataColumn column = new DataColumn();
            column.DataType = typeof(long);
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            column.ColumnName = "FDIRECTENTRYID";
            entryTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = typeof(long);
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            column.ColumnName = "FSOURENTRYID";
            entryTable.Columns.Add(column);
            foreach (long entryId in sourceBillEntryIds)
            {
                DataRow row = entryTable.NewRow();
                row[0] = entryId;
                row[1] = entryId;
                entryTable.Rows.Add(row);
            }
            bool found = false;
            string clearSql;
            // Clears the temp table between steps, with TRUNCATE on Oracle and DELETE elsewhere.
            if (Ctx.DatabaseType == DatabaseType.Oracle)
            {
                clearSql = string.Format(" TRUNCATE TABLE {0} ", tempTable);
            }
            else
            {
                clearSql = string.Format(" DELETE FROM {0} ", tempTable);
            }
            int pathIndex = 0;
            foreach (LotPickReserveSet reserveSet in _reservePath)
            {
                // Each setting starts from an empty temp table.
                DBUtils.Execute(Ctx, clearSql);
                foreach (LotPickReserveSetEntry pathEntry in reserveSet.LinkPath)
                {
                    if (entryTable.Rows.Count < 1)
                    {
                        break;
                    }
                    // Inserts the current step's entries into the temp table named by the
                    // DataTable.
                    DBUtils.BulkInserts(Ctx, entryTable);
                    // Reads upstream entries (FSID) from the step's link table for the current
                    // entries under the step's rule. For example, entry 11 maps to 501 at one step
                    // and 501 to 9001 at the final step, giving the pair (11, "9001").
                    string sql = string.Format("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.{1} AS FENTRYID, T1.FDIRECTENTRYID, T0.FSID \r\nFROM {2} T0 INNER JOIN {3} T1 ON T0.FENTRYID = T1.FSOURENTRYID\r\nWHERE T0.FRULEID = @RuleId AND FSID > 0 ", entryTable.Rows.Count, pathEntry.EntryIdFieldName, pathEntry.LinkTableName, tempTable);
                    SqlParam ruleParam = new SqlParam("@RuleId", KDDbType.String, pathEntry.RuleId);
                    using (IDataReader reader = DBUtils.ExecuteReader(Ctx, sql, ruleParam))
                    {
                        bool hasData = false;
                        // A step whose source form is blank or equals the demand form is final:
                        // its FSID values are demand entries, and later steps are not read.
                        if (string.IsNullOrWhiteSpace(pathEntry.SourceBillFormID) || pathEntry.SourceBillFormID == reserveSet.ReserveDemandFormId)
                        {
                            while (reader.Read())
                            {
                                hasData = true;
                                _oriBillData.Add(new KeyValuePair<long, string>(Convert.ToInt64(reader["FDIRECTENTRYID"]), reader["FSID"].ToString()));
                            }
                            if (hasData)
                            {
                                found = true;
                            }
                            reader.Close();
                            break;
                        }
                        // An intermediate step replaces the table rows with (direct entry,
                        // upstream entry) for the next step.
                        entryTable.Rows.Clear();
                        while (reader.Read())
                        {
                            hasData = true;
                            DataRow row = entryTable.NewRow();
                            row[0] = Convert.ToInt64(reader["FDIRECTENTRYID"]);
                            row[1] = Convert.ToInt64(reader["FSID"]);
                            entryTable.Rows.Add(row);
                        }
                        reader.Close();
                        // No upstream entries: this setting's path ends without a result.
                        if (!hasData)
                        {
                            break;
                        }
                    }
                    DBUtils.Execute(Ctx, clearSql);
                }
                pathIndex++;
                if (found)
                {
                    _oriReserveDemandFormId = reserveSet.ReserveDemandFormId;
                    _enforceReservePick = reserveSet.EnforceReservePick;
                    break;
                }
                // Before the next setting, the table is reset to the original source entries,
                // since the steps replaced its rows.
                if (pathIndex < _reservePath.Count)
                {
                    entryTable.Rows.Clear();
                    foreach (long entryId in sourceBillEntryIds)
                    {
                        DataRow row = entryTable.NewRow();
                        row[0] = entryId;
                        row[1] = entryId;
                        entryTable.Rows.Add(row);
                    }
                }
            }
            DBUtils.DropSessionTemplateTable(Ctx, tempTable);
        }

        /// <summary>
        /// Loads reserve link entries whose supply is one of the queried inventory rows, keeping
        /// only positive base quantities. Reserve type is limited to '3' unless the plug-in asks
        /// otherwise, and link type to '4' when planning reserves are not used.
        /// </summary>
        private void GetReserveLinkData(DataTable dtbInv)
        {
            if (dtbInv.Rows.Count < 1)
            {
                return;
            }
            bool needWeakReserve = false;
            if (_plugIn != null)
            {
                needWeakReserve = _plugIn.NeedWeakReserveLinkData(_oriReserveDemandFormId, _sourceFormId, dtbInv);
            }
            List<string> invIds = new List<string>();
            foreach (DataRow invRow in dtbInv.Rows)
            {
                invIds.Add(invRow["FINVDETAILID"].ToString());
            }
            // The reserve bill supplies use-object type, id and end date; a missing end date
            // becomes DateTime.MaxValue and others are cut to the date.
            string sql = string.Format("SELECT T1.FDEMANDFORMID,T1.FDEMANDENTRYID,T1.FDEMANDBILLNO,T1.FRESERVETYPE,\r\nT2.FENTRYID,T2.FSUPPLYINTERID,T2.FLINKTYPE,T2.FBASEQTY,T2.FSECQTY, T3.FUSEOBJTYPEID, T3.FUSEOBJID, T3.FRESERVEENDDATE \r\n   FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID \r\n   INNER JOIN T_STK_INVENTORY TV ON T2.FSUPPLYINTERID = TV.FID AND T2.FSUPPLYFORMID = 'STK_Inventory'\r\n    LEFT JOIN T_PLN_RESERVEBILL T3 ON T2.FRESERVEBILLINTERID = CONVERT(VARCHAR(20),T3.FID) \r\n  INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@InvIds, ',',2)) b) IDTb ON IDTb.FID=T2.FSUPPLYINTERID\r\n WHERE T2.FSUPPLYFORMID = 'STK_Inventory' {1} {2} ", invIds.Distinct().Count(), needWeakReserve ? "" : "AND T1.FRESERVETYPE = '3'", !_usePLNReserve ? " AND T2.FLINKTYPE = '4' " : "");
            SqlParam invParam = new SqlParam("@InvIds", KDDbType.udt_varchartable, invIds.Distinct().ToArray());
            using (IDataReader reader = DBUtils.ExecuteReader(Ctx, sql, invParam))
            {
                while (reader.Read())
                {
                    decimal baseQty = Convert.ToDecimal(reader["FBASEQTY"]);
                    decimal secQty = Convert.ToDecimal(reader["FSECQTY"]);
                    if (baseQty > 0m)
                    {
                        _reserveDatas.Add(new ReserveLink
                        {
                            DemandFormId = reader["FDEMANDFORMID"].ToString(),
                            DemandEntryId = reader["FDEMANDENTRYID"] is DBNull ? "" : reader["FDEMANDENTRYID"].ToString(),
                            DemandBillNo = reader["FDEMANDBILLNO"] is DBNull ? "" : reader["FDEMANDBILLNO"].ToString(),
                            DemandType = reader["FRESERVETYPE"] is DBNull ? "" : reader["FRESERVETYPE"].ToString(),
                            ReserveEntryId = Convert.ToInt64(reader["FENTRYID"]),
                            InventoryId = reader["FSUPPLYINTERID"].ToString(),
                            LinkType = reader["FLINKTYPE"] is DBNull ? "" : reader["FLINKTYPE"].ToString(),
                            BaseQty = baseQty > 0m ? baseQty : 0.0m,
                            SecQty = secQty > 0m ? secQty : 0.0m,
                            UseObjectType = reader["FUSEOBJTYPEID"] is DBNull ? "" : reader["FUSEOBJTYPEID"].ToString(),
                            UseObjectId = reader["FUSEOBJID"] is DBNull ? 0L : Convert.ToInt64(reader["FUSEOBJID"]),
                            UseEndDateTime = reader["FRESERVEENDDATE"] is DBNull ? DateTime.MaxValue : Convert.ToDateTime(reader["FRESERVEENDDATE"]).Date
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the link control field and the other write-back fields of the first link
        /// entity, which UpdateLinkEntityData and AddOnOldNewEntryQty scale together.
        /// </summary>
        private void GetLinkControlInfo()
        {
            _baseControlField = BillInfo.GetField(LinkControlField);
            _auxCtrlFields = new List<KeyValuePair<string, string>>();
            LinkTableSet linkSet = BillInfo.GetForm().LinkSet;
            if (linkSet != null && linkSet.LinkEntitys != null && linkSet.LinkEntitys.Count > 0 && linkSet.LinkEntitys[0].WriteBackFieldKeys != null)
            {
                foreach (string fieldKey in linkSet.LinkEntitys[0].WriteBackFieldKeys)
                {
                    if (!string.IsNullOrWhiteSpace(fieldKey) && !StringUtils.EqualsIgnoreCase(fieldKey, LinkControlField))
                    {
                        Field field = BillInfo.GetField(fieldKey);
                        if (field != null)
                        {
                            _auxCtrlFields.Add(new KeyValuePair<string, string>(fieldKey, field.PropertyName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aux-property filtering needs a field set mapping FAuxPropId (exact case) as a filter
        /// with a bill field; otherwise it is turned off. It then loads the property definitions
        /// and the flex details of the aux-property ids on qualifying rows.
        /// </summary>
        private void GetAuxPropInfos(ExtendedDataEntity[] billEntitys)
        {
            LotPickingFieldSet auxPropSet = FieldSets.FirstOrDefault(p => p.ServiceField.Equals("FAuxPropId") && p.IsFilter && !string.IsNullOrWhiteSpace(p.BillField));
            if (auxPropSet == null)
            {
                _filterByAuxProp = false;
                return;
            }
            string sql = "SELECT * FROM T_BD_FLEXAUXPROPERTY WHERE FDOCUMENTSTATUS = 'C' AND ISNULL(LTRIM(FFLEXNUMBER), ' ') <> ' ' ";
            _auxpropDesc = DBUtils.ExecuteDataSet(Ctx, sql).Tables[0];
            Field auxPropField = BillInfo.GetField(auxPropSet.BillField);
            List<long> auxPropIds = new List<long>();
            foreach (ExtendedDataEntity billEntity in billEntitys)
            {
                if (!ValidateExpression(billEntity.DataEntity, Entity.Key, PreConditionExpress))
                {
                    continue;
                }
                long auxPropId = 0L;
                DynamicObject auxProp = _fieldReader.ReadFieldValue<DynamicObject>(billEntity.DataEntity, auxPropField, Entity, null, null);
                if (auxProp != null)
                {
                    auxPropId = (long)auxProp["Id"];
                }
                if (auxPropId > 0L && !auxPropIds.Contains(auxPropId))
                {
                    auxPropIds.Add(auxPropId);
                }
            }
            // With no aux-property ids on the rows, _billAuxpropDatas is left as it was, and
            // GetAuxPropFilter falls back to matching by id when it has no rows.
            if (auxPropIds.Count > 0)
            {
                sql = string.Format("SELECT T1.* FROM T_BD_FLEXSITEMDETAILV T1 \r\nWHERE EXISTS (SELECT /*+ cardinality(b {0})*/ 1 FROM TABLE(fn_StrSplit(@AuxPropIds, ',',1)) b WHERE b.FID = T1.FID ) ", auxPropIds.Count);
                SqlParam auxPropParam = new SqlParam("@AuxPropIds", DbType.String, auxPropIds.ToArray());
                _billAuxpropDatas = DBUtils.ExecuteDataSet(Ctx, sql, auxPropParam).Tables[0];
            }
        }

        /// <summary>
        /// Writes the pick outcome to the result field when one is configured.
        /// </summary>
        private void SetPickingFlag(ExtendedDataEntity entity, SCMEnums.LotPickResultEnum pickResult)
        {
            if (needLotPickResult)
            {
                BOSDynamicRow dyRow = new BOSDynamicRow(entity.DataEntity, Entity.Key, BillInfo);
                SetPickingFlag(dyRow, pickResult);
            }
        }

        private void SetPickingFlag(BOSDynamicRow dyRow, SCMEnums.LotPickResultEnum pickResult)
        {
            if (needLotPickResult)
            {
                dyRow.SetFieldValue(PickRetFlagField, pickResult);
            }
        }

        /// <summary>
        /// After the loaders have loaded, replaces the id-only references on the clones with full
        /// objects: stock unit, secondary unit and every write-back base-data or flex field not
        /// handled by the pivotal updates.
        /// </summary>
        private void FillNewEntityBaseDatas(List<ExtendedDataEntity> entitys)
        {
            BOSDynamicRow dyRow;
            BaseDataField unitField = BillInfo.GetField(PivotalField.UnitKey) as BaseDataField;
            BaseDataField secUnitField = BillInfo.GetField(PivotalField.SecUnitKey) as BaseDataField;
            foreach (ExtendedDataEntity newEntity in entitys)
            {
                dyRow = new BOSDynamicRow(newEntity.DataEntity, Entity.Key, BillInfo);
                SetBaseDataById(dyRow, newEntity.DataEntity, unitField);
                SetBaseDataById(dyRow, newEntity.DataEntity, secUnitField);
            }
            IEnumerable<LotPickingFieldSet> writeBackSets = FieldSets.Where(p => p.IsWriteBack);
            foreach (LotPickingFieldSet fieldSet in writeBackSets)
            {
                if (FieldNeedentUpdate(fieldSet))
                {
                    continue;
                }
                Field field = BillInfo.GetField(fieldSet.BillField);
                if (field is BaseDataField || field is RelatedFlexGroupField)
                {
                    foreach (ExtendedDataEntity newEntity in entitys)
                    {
                        dyRow = new BOSDynamicRow(newEntity.DataEntity, Entity.Key, BillInfo);
                        SetBaseDataById(dyRow, newEntity.DataEntity, field);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the loaded object for the id stored on the row and assigns it through the row
        /// model. It returns without change when no loader matches, the loader has not loaded, the
        /// id is not positive, or the field looks up BOS_ItemClass, which UpdateEntityInvData fills
        /// directly.
        /// </summary>
        private void SetBaseDataById(BOSDynamicRow dyRow, DynamicObject entity, Field baseDataField)
        {
            long baseDataId = 0L;
            BaseDataLoader loader = null;
            if (_baseDataLoaders == null || _baseDataLoaders.Count < 1)
            {
                return;
            }
            if (baseDataField is BaseDataField)
            {
                BaseDataField bdField = (BaseDataField)baseDataField;
                if (StringUtils.EqualsIgnoreCase(bdField.LookUpObject.FormId, "BOS_ItemClass"))
                {
                    return;
                }
                loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, bdField.LookUpObject.FormId));
                if (loader == null || loader.BaseDatas == null)
                {
                    return;
                }
                object idValue = bdField.RefIDDynamicProperty.GetValue(entity);
                if (idValue != null && !string.IsNullOrWhiteSpace(idValue.ToString()))
                {
                    long.TryParse(idValue.ToString(), out baseDataId);
                    if (baseDataId > 0L)
                    {
                        object baseData = loader.BaseDatas.FirstOrDefault(p => p != null && Convert.ToInt64(p["Id"]) == baseDataId);
                        if (baseData != null)
                        {
                            dyRow.SetFieldValue(bdField.Key, baseData);
                        }
                    }
                }
            }
            else if (baseDataField is RelatedFlexGroupField)
            {
                RelatedFlexGroupField rfField = (RelatedFlexGroupField)baseDataField;
                loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, rfField.RelateFlexBusinessInfo.GetForm().Id));
                if (loader == null || loader.BaseDatas == null)
                {
                    return;
                }
                object idValue = rfField.RefIDDynamicProperty.GetValue(entity);
                if (idValue != null && !string.IsNullOrWhiteSpace(idValue.ToString()))
                {
                    long.TryParse(idValue.ToString(), out baseDataId);
                    if (baseDataId > 0L)
                    {
                        DynamicObject baseData = loader.BaseDatas.FirstOrDefault(p => p != null && Convert.ToInt64(p["Id"]) == baseDataId);
                        if (baseData != null)
                        {
                            // Flex data is assigned as a clone of the loaded object rather than
                            // the cached instance.
                            DynamicObject flexData = (DynamicObject)OrmUtils.Clone(baseData, false, false);
                            if (flexData != null)
                            {
                                dyRow.SetFieldValue(rfField.Key, flexData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one loader per lookup form: always one for the base unit field's form, then one
        /// for each write-back base-data or flex field outside the pivotal set, skipping
        /// BOS_ItemClass. The stock and secondary unit updates look up a loader by their own lookup
        /// form, so they rely on that form having a loader here.
        /// </summary>
        private void GetBaseDataLoaders()
        {
            _baseDataLoaders = new List<BaseDataLoader>();
            IEnumerable<LotPickingFieldSet> writeBackSets = FieldSets.Where(p => p.IsWriteBack);
            Field field = BillInfo.GetField(PivotalField.BaseUnitKey);
            // The base unit field is cast to BaseDataField, so it must be one.
            string formid = ((BaseDataField)field).LookUpObject.FormId;
            _baseDataLoaders.Add(new BaseDataLoader { FormId = formid, ObjectType = ((BaseDataField)field).RefFormDynamicObjectType });
            foreach (LotPickingFieldSet fieldSet in writeBackSets)
            {
                if (FieldNeedentUpdate(fieldSet))
                {
                    continue;
                }
                field = BillInfo.GetField(fieldSet.BillField);
                if (field is BaseDataField)
                {
                    formid = ((BaseDataField)field).LookUpObject.FormId;
                    if (!StringUtils.EqualsIgnoreCase(formid, "BOS_ItemClass"))
                    {
                        if (!_baseDataLoaders.Exists(p => StringUtils.EqualsIgnoreCase(p.FormId, formid)))
                        {
                            _baseDataLoaders.Add(new BaseDataLoader { FormId = formid, ObjectType = ((BaseDataField)field).RefFormDynamicObjectType });
                        }
                    }
                }
                else if (field is RelatedFlexGroupField)
                {
                    formid = ((RelatedFlexGroupField)field).RelateFlexBusinessInfo.GetForm().Id;
                    if (!_baseDataLoaders.Exists(p => StringUtils.EqualsIgnoreCase(p.FormId, formid)))
                    {
                        _baseDataLoaders.Add(new BaseDataLoader { FormId = formid, ObjectType = ((RelatedFlexGroupField)field).RelateFlexBusinessInfo.GetDynamicObjectType() });
                    }
                }
            }
        }

        /// <summary>
        /// Combines the system order and the SortFields order according to PickSortRule, then
        /// prefixes FLOCKORDER and FRESERVEENDDATE and upper-cases the result. For example, rule
        /// "1" with system " FEXPIRYDATE ASC " and field order "FSTOCKID ASC" gives " FLOCKORDER,
        /// FRESERVEENDDATE,  FEXPIRYDATE ASC ,FSTOCKID ASC", upper-cased.
        /// </summary>
        private string GetSortString(MaterialInfo matInfo, out bool onlyReserveData)
        {
            string sysSortString = GetSysSetSortString(matInfo);
            onlyReserveData = false;
            // Without a system order and without AlwaysDoPicking, the result is empty unless
            // reserve picking is enforced, in which case onlyReserveData tells the caller to keep
            // only lock order -5.
            if (!AlwaysDoPicking && string.IsNullOrWhiteSpace(sysSortString))
            {
                if (!_enforceReservePick)
                {
                    return "";
                }
                onlyReserveData = _enforceReservePick;
            }
            string sortString = "";
            switch (PickSortRule)
            {
                case "1":
                    if (!string.IsNullOrWhiteSpace(sysSortString))
                    {
                        sortString = sysSortString;
                    }
                    if (!string.IsNullOrWhiteSpace(sortFieldString))
                    {
                        sortString = string.IsNullOrWhiteSpace(sortString) ? sortFieldString : sortString + "," + sortFieldString;
                    }
                    break;
                case "2":
                    if (!string.IsNullOrWhiteSpace(sortFieldString))
                    {
                        sortString = sortFieldString;
                    }
                    if (!string.IsNullOrWhiteSpace(sysSortString))
                    {
                        sortString = string.IsNullOrWhiteSpace(sortString) ? sysSortString : sortString + "," + sysSortString;
                    }
                    break;
                case "3":
                    sortString = sysSortString;
                    break;
                case "4":
                    sortString = sortFieldString;
                    break;
            }
            // AlwaysDoPicking with no order at all falls back to inventory detail id order.
            if (string.IsNullOrWhiteSpace(sortString) && AlwaysDoPicking)
            {
                sortString = " FINVDETAILID ";
            }
            if (!string.IsNullOrWhiteSpace(sortString))
            {
                sortString = " FLOCKORDER, FRESERVEENDDATE, " + sortString;
            }
            else
            {
                sortString = " FLOCKORDER, FRESERVEENDDATE ";
            }
            return sortString.ToUpper();
        }

        /// <summary>
        /// Renders SortFields as "KEY DIR" pairs separated by commas, e.g. "FLOT ASC, FSTOCKID
        /// DESC", dropping the trailing ", ".
        /// </summary>
        private string GetSortFieldSortString()
        {
            StringBuilder sortBuilder = new StringBuilder();
            if (SortFields != null && SortFields.Count > 0)
            {
                foreach (LotPinkingSortField sortField in SortFields)
                {
                    sortBuilder.AppendFormat("{0} {1}, ", sortField.SortFieldKey, sortField.SortDirect);
                }
            }
            string sortString = "";
            if (sortBuilder.Length > 0)
            {
                sortString = sortBuilder.ToString(0, sortBuilder.Length - 2);
            }
            return sortString;
        }

        /// <summary>
        /// Reads the lot and expiry settings for the material's org, using org "0" only when that
        /// org has no entry at all; a blank entry for the org is not replaced. The settings and the
        /// material's flags then select the sort.
        /// </summary>
        private string GetSysSetSortString(MaterialInfo matInfo)
        {
            string sortString = "";
            string lotSet = "";
            string expirySet = "";
            object setValue = null;
            if (_lotPickSet.TryGetValue(matInfo.StockOrgId.ToString(), out setValue))
            {
                if (setValue != null && !string.IsNullOrWhiteSpace(setValue.ToString()))
                {
                    lotSet = setValue.ToString();
                }
            }
            else if (_lotPickSet.TryGetValue("0", out setValue) && setValue != null && !string.IsNullOrWhiteSpace(setValue.ToString()))
            {
                lotSet = setValue.ToString();
            }
            if (_expiryPickSet.TryGetValue(matInfo.StockOrgId.ToString(), out setValue))
            {
                if (setValue != null && !string.IsNullOrWhiteSpace(setValue.ToString()))
                {
                    expirySet = setValue.ToString();
                }
            }
            else if (_expiryPickSet.TryGetValue("0", out setValue) && setValue != null && !string.IsNullOrWhiteSpace(setValue.ToString()))
            {
                expirySet = setValue.ToString();
            }
            // For example, for a lot- and expiry-managed material with lot setting "2" and expiry
            // setting "3", the sort is " FEXPIRYDATE ASC , FPRODUCEDATE ASC  , FINSTOCKDATE ASC,
            // FLOTNUMBER ASC ".
            if (matInfo.IsLotManage && matInfo.IsExpiryManage)
            {
                // An unrecognised or blank lot setting gives no order here, even when an expiry
                // setting exists.
                switch (lotSet)
                {
                    case LotPicking_Lapse:
                        sortString = " FEXPIRYDATE ASC ";
                        if (expirySet.Equals(ExpiryPicking_ProduceDate))
                        {
                            sortString += ", FPRODUCEDATE ASC ";
                        }
                        sortString += " , FINSTOCKDATE ASC, FLOTNUMBER ASC ";
                        break;
                    case LotPicking_Seq:
                        sortString = " FLOTNUMBER ASC ";
                        if (expirySet.Equals(ExpiryPicking_Lapse))
                        {
                            sortString += ", FEXPIRYDATE ASC ";
                        }
                        else if (expirySet.Equals(ExpiryPicking_ProduceDate))
                        {
                            sortString += ", FPRODUCEDATE ASC ";
                        }
                        break;
                    case LotPicking_InStockDate:
                        sortString = " FINSTOCKDATE ASC ";
                        if (expirySet.Equals(ExpiryPicking_Lapse))
                        {
                            sortString += ", FEXPIRYDATE ASC ";
                        }
                        else if (expirySet.Equals(ExpiryPicking_ProduceDate))
                        {
                            sortString += ", FPRODUCEDATE ASC ";
                        }
                        sortString += ", FLOTNUMBER ASC ";
                        break;
                    // Handle with expiry Handle, or with a blank expiry setting, yields no order.
                    case LotPicking_Handle:
                        if (expirySet.Equals(ExpiryPicking_Lapse))
                        {
                            sortString = " FEXPIRYDATE ASC, FLOTNUMBER ASC ";
                        }
                        else if (expirySet.Equals(ExpiryPicking_ProduceDate))
                        {
                            sortString = " FPRODUCEDATE ASC, FLOTNUMBER ASC ";
                        }
                        break;
                }
            }
            else if (matInfo.IsLotManage)
            {
                // For lot-only materials, Lapse and InStockDate both order by in-stock date, and
                // Handle gives no order.
                switch (lotSet)
                {
                    case LotPicking_Seq:
                        sortString = " FLOTNUMBER ASC ";
                        break;
                    case LotPicking_Lapse:
                    case LotPicking_InStockDate:
                        sortString = " FINSTOCKDATE ASC, FLOTNUMBER ASC ";
                        break;
                }
            }
            else if (matInfo.IsExpiryManage)
            {
                // For expiry-only materials, only Lapse and ProduceDate give an order; a material
                // with neither flag gets none.
                if (expirySet.Equals(ExpiryPicking_Lapse))
                {
                    sortString = " FEXPIRYDATE ASC ";
                }
                else if (expirySet.Equals(ExpiryPicking_ProduceDate))
                {
                    sortString = " FPRODUCEDATE ASC ";
                }
            }
            return sortString;
        }

        /// <summary>
        /// Writes one pick outcome onto a bill row: base quantity, link control, stock unit and
        /// quantity, secondary unit and quantity, and the result flag. With an inventory row it
        /// also copies every write-back field. When pickRet is None, a null row means Shortage and
        /// a row means Picked.
        /// </summary>
        private void UpdateEntityInvData(ExtendedDataEntity rowEntity, MaterialInfo materialInfo, decimal baseQty, decimal qty, decimal secQty, DataRow row = null, SCMEnums.LotPickResultEnum pickRet = SCMEnums.LotPickResultEnum.None)
        {
            if (pickRet == SCMEnums.LotPickResultEnum.None)
            {
                pickRet = row == null ? SCMEnums.LotPickResultEnum.Shortage : SCMEnums.LotPickResultEnum.Picked;
            }
            BOSDynamicRow dyRow = new BOSDynamicRow(rowEntity.DataEntity, Entity.Key, BillInfo);
            UpdateBaseUnitQty(baseQty, pickRet, dyRow);
            UpdateLinkEntityData(rowEntity.DataEntity, pickRet, baseQty);
            UpdateStockUnitAndQty(rowEntity.DataEntity, dyRow, materialInfo, qty, pickRet);
            UpdateSecUnitAndQty(rowEntity.DataEntity, materialInfo, secQty, pickRet, dyRow);
            SetPickingFlag(dyRow, pickRet);
            if (row == null)
            {
                return;
            }
            string serviceKey = "";
            string lookupFormId = "";
            DynamicObject itemData = null;
            Field billField = null;
            BaseDataLoader loader = null;
            IEnumerable<LotPickingFieldSet> writeBackSets = FieldSets.Where(p => p.IsWriteBack);
            foreach (LotPickingFieldSet fieldSet in writeBackSets)
            {
                if (FieldNeedentUpdate(fieldSet))
                {
                    continue;
                }
                serviceKey = fieldSet.ServiceField.ToUpper();
                // A DBNull inventory value leaves the field as cloned from the original row.
                if (row[serviceKey] is DBNull)
                {
                    continue;
                }
                billField = BillInfo.GetField(fieldSet.BillField);
                if (billField is BaseDataField)
                {
                    lookupFormId = ((BaseDataField)billField).LookUpObject.FormId;
                    // Item-class fields such as keeper or owner are built directly from the row's
                    // _NU, _NA and _MD columns, since no loader exists for BOS_ItemClass.
                    if (StringUtils.EqualsIgnoreCase(lookupFormId, "BOS_ItemClass"))
                    {
                        itemData = new DynamicObject(((BaseDataField)billField).RefFormDynamicObjectType);
                        itemData["Id"] = row[serviceKey];
                        itemData["Number"] = row[serviceKey + "_NU"];
                        itemData["Name"] = row[serviceKey + "_NA"] is DBNull ? "" : row[serviceKey + "_NA"];
                        itemData[FormConst.MASTER_ID] = row[serviceKey + "_MD"];
                        dyRow.SetFieldValue(billField.Key, itemData);
                    }
                    else
                    {
                        // The loader for this form was created from the same write-back sets in
                        // GetBaseDataLoaders. Only the id is set now; FillNewEntityBaseDatas sets
                        // the full object after loading.
                        loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, lookupFormId));
                        loader.AddPrimaryKey(Convert.ToInt64(row[serviceKey]));
                        ((BaseDataField)billField).RefIDDynamicProperty.SetValue(rowEntity.DataEntity, row[serviceKey]);
                        // Lot fields also get the lot number as text.
                        if (billField is LotField)
                        {
                            ((LotField)billField).TextDynamicProperty.SetValue(rowEntity.DataEntity, row[serviceKey + "_NU"]);
                        }
                    }
                }
                else if (billField is RelatedFlexGroupField)
                {
                    // Flex ids of 0 are skipped, leaving the cloned value.
                    if (row[serviceKey] != null && Convert.ToInt64(row[serviceKey]) != 0L)
                    {
                        RelatedFlexGroupField flexField = (RelatedFlexGroupField)billField;
                        loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, flexField.RelateFlexBusinessInfo.GetForm().Id));
                        loader.AddPrimaryKey(Convert.ToInt64(row[serviceKey]));
                        flexField.RefIDDynamicProperty.SetValue(rowEntity.DataEntity, row[serviceKey]);
                    }
                }
                else
                {
                    dyRow.SetFieldValue(billField.Key, row[serviceKey]);
                }
            }
        }

        /// <summary>
        /// Adds another pick into an existing clone for the same inventory detail: base, demand,
        /// stock and secondary quantities grow by the picked amounts. The first link row's control
        /// quantity grows too, with the auxiliary link fields scaled by the same ratio; e.g. 30
        /// with an auxiliary 3 plus 20 becomes 50 and 5. A control value of 0 leaves the auxiliary
        /// fields unchanged.
        /// </summary>
        private void AddOnOldNewEntryQty(ExtendedDataEntity rowEntity, MaterialInfo materialInfo, decimal baseQty, decimal qty, decimal secQty)
        {
            decimal oldValue = 0m;
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            BOSDynamicRow dyRow = new BOSDynamicRow(rowEntity.DataEntity, Entity.Key, BillInfo);
            oldValue = Convert.ToDecimal(dyRow.GetFieldValue(PivotalField.BaseQtyKey));
            dyRow.SetFieldValue(PivotalField.BaseQtyKey, oldValue + baseQty);
            if (useDemandQty)
            {
                oldValue = Convert.ToDecimal(dyRow.GetFieldValue(BaseDemandQtyField));
                dyRow.SetFieldValue(BaseDemandQtyField, oldValue + baseQty);
            }
            if (!string.IsNullOrWhiteSpace(PivotalField.QtyKey))
            {
                oldValue = Convert.ToDecimal(dyRow.GetFieldValue(PivotalField.QtyKey));
                dyRow.SetFieldValue(PivotalField.QtyKey, oldValue + qty);
            }
            Field secUnitField = BillInfo.GetField(PivotalField.SecUnitKey);
            if (secUnitField != null && materialInfo != null && materialInfo.SecUnitId > 0L && !string.IsNullOrWhiteSpace(PivotalField.SecUnitKey))
            {
                oldValue = Convert.ToDecimal(dyRow.GetFieldValue(PivotalField.SecQtyKey));
                dyRow.SetFieldValue(PivotalField.SecQtyKey, oldValue + secQty);
            }
            if (_baseControlField == null)
            {
                return;
            }
            string controlProperty = _baseControlField.PropertyName;
            DynamicObjectCollection linkRows = rowEntity.DataEntity[LinkEntityKey] as DynamicObjectCollection;
            if (linkRows != null && linkRows.Count > 0)
            {
                oldValue = Convert.ToDecimal(linkRows[0][controlProperty]);
                linkRows[0][controlProperty] = oldValue + baseQty;
                if (oldValue != 0m)
                {
                    foreach (KeyValuePair<string, string> auxField in _auxCtrlFields)
                    {
                        linkRows[0][auxField.Value] = Convert.ToDecimal(linkRows[0][auxField.Value]) * (oldValue + baseQty) / oldValue;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the material's secondary unit and the secondary quantity, skipping materials
        /// without a secondary unit. With a demand field, a Shortage row gets 0 unless
        /// KeepNonZeroQty, and otherwise the quantity is written unless KeepNonZeroQty and it is 0.
        /// Without a demand field, only Picked and Shortage write it.
        /// </summary>
        private void UpdateSecUnitAndQty(DynamicObject dynamicObject, MaterialInfo materialInfo, decimal secQty, SCMEnums.LotPickResultEnum pickRet, BOSDynamicRow dyRow)
        {
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            Field billField = BillInfo.GetField(PivotalField.SecUnitKey);
            if (billField == null || materialInfo == null || materialInfo.SecUnitId <= 0L || string.IsNullOrWhiteSpace(PivotalField.SecUnitKey))
            {
                return;
            }
            BaseDataLoader loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, ((BaseDataField)billField).LookUpObject.FormId));
            loader.AddPrimaryKey(materialInfo.SecUnitId);
            ((BaseDataField)billField).RefIDDynamicProperty.SetValue(dynamicObject, materialInfo.SecUnitId);
            if (useDemandQty)
            {
                if (pickRet == SCMEnums.LotPickResultEnum.Shortage && !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.SecQtyKey, 0);
                }
                else if (KeepNonZeroQty && secQty != 0m || !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.SecQtyKey, secQty);
                }
            }
            else if (pickRet == SCMEnums.LotPickResultEnum.Shortage || pickRet == SCMEnums.LotPickResultEnum.Picked)
            {
                dyRow.SetFieldValue(PivotalField.SecQtyKey, secQty);
            }
        }

        /// <summary>
        /// Sets the material's stock unit whenever material data exists, then the stock quantity
        /// under the same rules as the secondary quantity, skipping quantity when no quantity field
        /// is configured.
        /// </summary>
        private void UpdateStockUnitAndQty(DynamicObject dynamicObject, BOSDynamicRow dyRow, MaterialInfo materialInfo, decimal qty, SCMEnums.LotPickResultEnum pickRet)
        {
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            Field billField = BillInfo.GetField(PivotalField.UnitKey);
            if (billField != null && materialInfo != null)
            {
                BaseDataLoader loader = _baseDataLoaders.FirstOrDefault(prop => StringUtils.EqualsIgnoreCase(prop.FormId, ((BaseDataField)billField).LookUpObject.FormId));
                loader.AddPrimaryKey(materialInfo.StoreUnitId);
                ((BaseDataField)billField).RefIDDynamicProperty.SetValue(dynamicObject, materialInfo.StoreUnitId);
            }
            if (string.IsNullOrWhiteSpace(PivotalField.QtyKey))
            {
                return;
            }
            if (useDemandQty)
            {
                if (pickRet == SCMEnums.LotPickResultEnum.Shortage && !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.QtyKey, 0);
                }
                else if (KeepNonZeroQty && qty != 0m || !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.QtyKey, qty);
                }
            }
            else if (pickRet == SCMEnums.LotPickResultEnum.Shortage || pickRet == SCMEnums.LotPickResultEnum.Picked)
            {
                dyRow.SetFieldValue(PivotalField.QtyKey, qty);
            }
        }

        /// <summary>
        /// In demand mode, Picked and Shortage write the base quantity into the demand field, and
        /// the base quantity field follows KeepNonZeroQty. For example, a Shortage of 40 sets the
        /// demand field to 40 and the base quantity to 0, or to 40 with KeepNonZeroQty. Without a
        /// demand field, only Picked and Shortage write the base quantity.
        /// </summary>
        private void UpdateBaseUnitQty(decimal baseQty, SCMEnums.LotPickResultEnum pickRet, BOSDynamicRow dyRow)
        {
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            if (useDemandQty)
            {
                if (pickRet == SCMEnums.LotPickResultEnum.Shortage || pickRet == SCMEnums.LotPickResultEnum.Picked)
                {
                    dyRow.SetFieldValue(BaseDemandQtyField, baseQty);
                }
                if (pickRet == SCMEnums.LotPickResultEnum.Shortage && !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.BaseQtyKey, 0);
                }
                else if (KeepNonZeroQty && baseQty != 0m || !KeepNonZeroQty)
                {
                    dyRow.SetFieldValue(PivotalField.BaseQtyKey, baseQty);
                }
            }
            else if (pickRet == SCMEnums.LotPickResultEnum.Shortage || pickRet == SCMEnums.LotPickResultEnum.Picked)
            {
                dyRow.SetFieldValue(PivotalField.BaseQtyKey, baseQty);
            }
        }

        /// <summary>
        /// True for a blank bill field or any pivotal field, which the dedicated update methods set
        /// instead of the generic write-back.
        /// </summary>
        private bool FieldNeedentUpdate(LotPickingFieldSet fieldset)
        {
            return string.IsNullOrWhiteSpace(fieldset.BillField)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.BaseQtyKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.UnitKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.BaseUnitKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.QtyKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.SecUnitKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.SecQtyKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.StockOrgKey)
                || StringUtils.EqualsIgnoreCase(fieldset.BillField, PivotalField.MaterialKey);
        }

        /// <summary>
        /// Adjusts only the first link row. In demand mode a Shortage zeroes the control and
        /// auxiliary fields. Otherwise Picked and Shortage set the control to baseQty and scale the
        /// auxiliary fields by baseQty over the old control, e.g. 100 and 10 become 60 and 6 for
        /// 60. A zero old control, or any other outcome, leaves the row unchanged.
        /// </summary>
        private void UpdateLinkEntityData(DynamicObject entity, SCMEnums.LotPickResultEnum pickRet, decimal baseQty)
        {
            if (_baseControlField == null)
            {
                return;
            }
            string controlProperty = _baseControlField.PropertyName;
            bool useDemandQty = !string.IsNullOrWhiteSpace(BaseDemandQtyField);
            DynamicObjectCollection linkRows = entity[LinkEntityKey] as DynamicObjectCollection;
            if (linkRows == null || linkRows.Count < 1)
            {
                return;
            }
            if (useDemandQty && pickRet == SCMEnums.LotPickResultEnum.Shortage)
            {
                linkRows[0][controlProperty] = 0;
                foreach (KeyValuePair<string, string> auxField in _auxCtrlFields)
                {
                    linkRows[0][auxField.Value] = 0;
                }
            }
            else if (pickRet == SCMEnums.LotPickResultEnum.Shortage || pickRet == SCMEnums.LotPickResultEnum.Picked)
            {
                decimal oldValue = Convert.ToDecimal(linkRows[0][controlProperty]);
                if (oldValue != 0m)
                {
                    linkRows[0][controlProperty] = baseQty;
                    foreach (KeyValuePair<string, string> auxField in _auxCtrlFields)
                    {
                        linkRows[0][auxField.Value] = Convert.ToDecimal(linkRows[0][auxField.Value]) * baseQty / oldValue;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the source form of the first row only and loads the reserve pick settings for this
        /// bill form and that source form, grouping joined rows by FID into settings with ordered
        /// steps. It returns with an empty path when there is no link key, source type field or
        /// source form.
        /// </summary>
        private void GetReserveLinkPath(ExtendedDataEntity[] entitys)
        {
            _oriReserveDemandFormId = "";
            _sourceFormId = "";
            _reservePath = new List<LotPickReserveSet>();
            if (string.IsNullOrWhiteSpace(LinkEntityKey))
            {
                return;
            }
            Field sourceTypeField = BillInfo.GetFieldList().FirstOrDefault(p => p is SourceBillTypeField);
            if (sourceTypeField == null)
            {
                return;
            }
            string sourceFormId = _fieldReader.ReadFieldValue<string>(entitys[0].DataEntity, sourceTypeField, Entity, "", null);
            if (sourceFormId == null || string.IsNullOrWhiteSpace(sourceFormId))
            {
                return;
            }
            _sourceFormId = sourceFormId.ToString();
            string outStockFormId = BillInfo.GetForm().Id;
            string sql = "SELECT * FROM T_STK_LOTPICKRESERVESET T1 \r\nINNER JOIN T_STK_LOTPICKRESERVESETETY T2 ON T1.FID = T2.FID \r\nWHERE T1.FOUTSTOCKFORMID = @StockFormId AND T1.FSRCFORMID = @SrcFormId \r\nORDER BY T1.FID,T2.FSEQ ";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@StockFormId", KDDbType.String, outStockFormId));
            paras.Add(new SqlParam("@SrcFormId", KDDbType.String, _sourceFormId));
            using (IDataReader reader = DBUtils.ExecuteReader(Ctx, sql, paras))
            {
                long lastSetId = 0L;
                long setId = 0L;
                LotPickReserveSet reserveSet = null;
                while (reader.Read())
                {
                    setId = Convert.ToInt64(reader["FID"]);
                    // Rows arrive ordered by FID, so a new FID closes the previous setting.
                    if (setId != lastSetId)
                    {
                        if (reserveSet != null)
                        {
                            _reservePath.Add(reserveSet);
                        }
                        reserveSet = new LotPickReserveSet();
                        reserveSet.LinkPath = new List<LotPickReserveSetEntry>();
                        reserveSet.DirectSrcFormId = _sourceFormId;
                        reserveSet.OutStockFormId = outStockFormId;
                        reserveSet.ReserveDemandFormId = reader["FRESERVEDEMANDFORMID"] is DBNull ? "" : reader["FRESERVEDEMANDFORMID"].ToString();
                        reserveSet.EnforceReservePick = !(reader["FISFORCERESERVEPICK"] is DBNull) && reader["FISFORCERESERVEPICK"].ToString() == "1";
                        lastSetId = setId;
                    }
                    LotPickReserveSetEntry pathEntry = new LotPickReserveSetEntry();
                    pathEntry.Seq = Convert.ToInt32(reader["FSEQ"]);
                    pathEntry.EntryId = Convert.ToInt64(reader["FENTRYID"]);
                    pathEntry.CurrentBillFormID = reader["FCURRENTFORMID"] is DBNull ? "" : reader["FCURRENTFORMID"].ToString();
                    pathEntry.EntryIdFieldName = reader["FENTRYIDFIELDNAME"] is DBNull ? "" : reader["FENTRYIDFIELDNAME"].ToString();
                    pathEntry.LinkTableName = reader["FLINKTABLENAME"] is DBNull ? "" : reader["FLINKTABLENAME"].ToString();
                    pathEntry.SourceBillFormID = reader["FSOURCEFORMID"] is DBNull ? "" : reader["FSOURCEFORMID"].ToString();
                    pathEntry.RuleId = reader["FRULEID"] is DBNull ? "" : reader["FRULEID"].ToString();
                    reserveSet.LinkPath.Add(pathEntry);
                }
                reader.Close();
                if (reserveSet != null)
                {
                    _reservePath.Add(reserveSet);
                }
            }
            if (_reservePath.Count > 0)
            {
                // Reserve picking is enforced when any loaded setting enforces it; with no
                // settings, GetOriReserveBillInfo sets it to false.
                _enforceReservePick = _reservePath.Exists(p => p.EnforceReservePick);
            }
        }

        /// <summary>
        /// Evaluates the expression against one row; a null expression passes. The cached row model
        /// is pointed at the row's head object before each check, so one model serves every row of
        /// the entity.
        /// </summary>
        public bool ValidateExpression(DynamicObject activeRowData, string entityKey, BOSExpression express)
        {
            bool result = true;
            if (express == null)
            {
                return true;
            }
            DynamicRowModel rowModel = null;
            if (!_dyRowModels.TryGetValue(entityKey, out rowModel))
            {
                DynamicFormModelProxy modelProxy = DynamicFormModelHelper.CreateModelProxy(Ctx, BillInfo, null);
                rowModel = new DynamicRowModel(entityKey, modelProxy);
                _dyRowModels[entityKey] = rowModel;
            }
            VerifyExpressionParameter verifyParam = new VerifyExpressionParameter(rowModel, express, GetFunctionLib());
            verifyParam.RowModel = rowModel;
            verifyParam.ActiveRow = activeRowData;
            verifyParam.RowModel.Model.DataObject = DynamicFormModelHelper.GetHeadDataObject(activeRowData);
            result = ConditionParser.VerifyExpression(verifyParam);
            return result;
        }

        /// <summary>
        /// Loads the function library once per database id. Two calls racing here may both load it,
        /// and the last one is stored.
        /// </summary>
        private FunctionManage GetFunctionLib()
        {
            FunctionManage functionLib = null;
            _funcManageCache.TryGetValue(Ctx.DBId, out functionLib);
            if (functionLib == null)
            {
                IFunctionService functionService = Kingdee.BOS.App.ServiceHelper.GetService<IFunctionService>();
                functionLib = functionService.GetFunctionLib(Ctx);
                _funcManageCache[Ctx.DBId] = functionLib;
            }
            return functionLib;
        }

        /// <summary>
        /// Loads only id, org and lot and expiry flags for one material; unit data is left at
        /// defaults, which is enough for sort building.
        /// </summary>
        private void GetSingleMaterialInfo(long materialId)
        {
            _matInfos = new Dictionary<long, MaterialInfo>();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TM.FMATERIALID,TM.FMASTERID AS FMATERIALID_MD,TM.FUSEORGID AS FSTOCKORGID,");
            sql.Append("TMS.FISBATCHMANAGE, TMS.FISKFPERIOD,TMS.FISEXPPARTOFLOT ");
            sql.AppendLine(" FROM T_BD_MATERIAL TM ");
            sql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID");
            sql.AppendLine(" WHERE TM.FMATERIALID = @MaterialId ");
            SqlParam materialParam = new SqlParam("@MaterialId", DbType.Int64, materialId);
            using (IDataReader reader = DBUtils.ExecuteReader(Ctx, sql.ToString(), materialParam))
            {
                while (reader.Read())
                {
                    MaterialInfo matInfo = new MaterialInfo
                    {
                        MaterialId = Convert.ToInt64(reader["FMATERIALID"]),
                        MaterialMasterId = Convert.ToInt64(reader["FMATERIALID_MD"]),
                        StockOrgId = Convert.ToInt64(reader["FSTOCKORGID"]),
                        IsExpiryManage = !(reader["FISKFPERIOD"] is DBNull) && reader["FISKFPERIOD"].ToString().Equals("1"),
                        IsLotManage = !(reader["FISBATCHMANAGE"] is DBNull) && reader["FISBATCHMANAGE"].ToString().Equals("1"),
                        IsPropertyOfLot = !(reader["FISEXPPARTOFLOT"] is DBNull) && reader["FISEXPPARTOFLOT"].ToString().Equals("1")
                    };
                    _matInfos[matInfo.MaterialId] = matInfo;
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Copies the chosen inventory row into the result record, using 0 or empty text for
        /// nullable columns and leaving dates unset when they are DBNull.
        /// </summary>
        private void FillInvRecordData(InvQueryRetRecord invQueryRetRecord, DataRow dr)
        {
            if (dr == null)
            {
                return;
            }
            invQueryRetRecord.MaterialID = Convert.ToInt64(dr["FMATERIALID"]);
            invQueryRetRecord.KeeperTypeID = dr["FKEEPERTYPEID"].ToString();
            invQueryRetRecord.OwnerTypeID = dr["FOWNERTYPEID"].ToString();
            invQueryRetRecord.KeeperID = Convert.ToInt64(dr["FKEEPERID"]);
            invQueryRetRecord.OwnerID = Convert.ToInt64(dr["FOWNERID"]);
            invQueryRetRecord.StockID = Convert.ToInt64(dr["FSTOCKID"]);
            invQueryRetRecord.StockPlaceID = dr["FSTOCKLOCID"] is DBNull ? 0L : Convert.ToInt64(dr["FSTOCKLOCID"]);
            invQueryRetRecord.StockStatusID = Convert.ToInt64(dr["FSTOCKSTATUSID"]);
            invQueryRetRecord.AuxpropertyID = dr["FAUXPROPID"] is DBNull ? 0L : Convert.ToInt64(dr["FAUXPROPID"]);
            invQueryRetRecord.BaseQty = Convert.ToDecimal(dr["FBASEQTY"]);
            invQueryRetRecord.BaseUnitID = Convert.ToInt64(dr["FBASEUNITID"]);
            invQueryRetRecord.BOMID = dr["FBOMID"] is DBNull ? 0L : Convert.ToInt64(dr["FBOMID"]);
            invQueryRetRecord.InventoryID = dr["FINVDETAILID"].ToString();
            invQueryRetRecord.Lot_Text = dr["FLOT_NU"] is DBNull ? "" : dr["FLOT_NU"].ToString();
            invQueryRetRecord.MtoNo = dr["FMTONO"] is DBNull ? "" : dr["FMTONO"].ToString();
            if (!(dr["FPRODUCEDATE"] is DBNull))
            {
                invQueryRetRecord.ProduceDate = Convert.ToDateTime(dr["FPRODUCEDATE"]);
            }
            if (!(dr["FEXPIRYDATE"] is DBNull))
            {
                invQueryRetRecord.ValidateTo = Convert.ToDateTime(dr["FEXPIRYDATE"]);
            }
            invQueryRetRecord.ProjectNo = dr["FPROJECTNO"] is DBNull ? "" : dr["FPROJECTNO"].ToString();
            invQueryRetRecord.SecQty = dr["FSECQTY"] is DBNull ? 0m : Convert.ToDecimal(dr["FSECQTY"]);
            invQueryRetRecord.SecUnitID = dr["FSECUNITID"] is DBNull ? 0L : Convert.ToInt64(dr["FSECUNITID"]);
        }

        /// <summary>
        /// Collects distinct primary keys for one lookup form and loads them from the cache in one
        /// call; BaseDatas stays null until LoadBaseDatas runs.
        /// </summary>
        private class BaseDataLoader
        {
            private List<object> _primaryKeys;

            public string FormId { get; set; }

            public DynamicObjectType ObjectType { get; set; }

            public DynamicObject[] BaseDatas { get; private set; }

            public BaseDataLoader()
            {
                _primaryKeys = new List<object>();
            }

            /// <summary>
            /// Keys are boxed longs, which compare by value, so a repeated id is stored once.
            /// </summary>
            public void AddPrimaryKey(object key)
            {
                if (!_primaryKeys.Contains(key))
                {
                    _primaryKeys.Add(key);
                }
            }

            public void LoadBaseDatas(IViewService viewService, Context ctx)
            {
                if (_primaryKeys.Count > 0)
                {
                    BaseDatas = viewService.LoadFromCache(ctx, _primaryKeys.ToArray(), ObjectType);
                    return;
                }
                // With no keys an empty array is set, so lookups find nothing instead of seeing
                // null.
                BaseDatas = new DynamicObject[0];
            }
        }

        /// <summary>
        /// One reserve pick setting: the demand form to reach, whether reserve picking is enforced,
        /// and the link steps to walk.
        /// </summary>
        private class LotPickReserveSet
        {
            public long SetId { get; set; }

            public string OutStockFormId { get; set; }

            public string DirectSrcFormId { get; set; }

            public bool EnforceReservePick { get; set; }

            public string ReserveDemandFormId { get; set; }

            public List<LotPickReserveSetEntry> LinkPath { get; set; }
        }

        /// <summary>
        /// One step of a reserve path: the link table and entry-id column to read, the rule to
        /// match, and the form the step's FSID values belong to.
        /// </summary>
        private class LotPickReserveSetEntry
        {
            public long EntryId { get; set; }

            public int Seq { get; set; }

            public string CurrentBillFormID { get; set; }

            public string SourceBillFormID { get; set; }

            public string RuleId { get; set; }

            public string LinkTableName { get; set; }

            public string EntryIdFieldName { get; set; }
        }

        /// <summary>
        /// One reserve link entry on an inventory row; its quantities and use-object data become a
        /// reserved row in the pickable table.
        /// </summary>
        private class ReserveLink
        {
            public string DemandFormId { get; set; }

            public string DemandEntryId { get; set; }

            public string DemandBillNo { get; set; }

            public string DemandType { get; set; }

            public long ReserveEntryId { get; set; }

            public string InventoryId { get; set; }

            public string LinkType { get; set; }

            public decimal BaseQty { get; set; }

            public decimal SecQty { get; set; }

            public long MaterialMasterId { get; set; }

            public string UseObjectType { get; set; }

            public long UseObjectId { get; set; }

            public DateTime UseEndDateTime { get; set; }
        }

        /// <summary>
        /// Builds inventory filters from a bill row: parameterised SQL for single picking, and
        /// DataTable.Select expressions with inlined values for batch picking.
        /// </summary>
        private class LotPickerInvFilterBuilder
        {
            public BusinessInfo BillInfo { get; set; }

            public LotPickPivotalField PivotalField { get; set; }

            public List<LotPickingFieldSet> FieldSets { get; set; }

            public bool IsFiltByAuxProp { get; set; }

            public DataTable BillAuxpropDatas { get; set; }

            public DataTable AuxpropDesc { get; set; }

            public EntityFieldValueReader FieldValueReader { get; set; }

            public Entity ReaderEntity { get; set; }

            public bool FilterBlankMto { get; set; }

            public string DefaultString { get; set; }

            /// <summary>
            /// Each part is appended as " AND ..."; the first four characters are cut so the result
            /// starts with a condition. A row with nothing to filter returns an empty string.
            /// </summary>
            public string GetInvSingleFilter(ExtendedDataEntity entity, out List<SqlParam> paras)
            {
                StringBuilder filter = new StringBuilder();
                paras = new List<SqlParam>();
                Field field = BillInfo.GetField(PivotalField.StockOrgKey);
                GetSingleBaseDataFilter(entity, "", "TI.FSTOCKORGID", "@StockOrgId", paras, filter, field);
                field = BillInfo.GetField(PivotalField.MaterialKey);
                GetSingleBaseDataFilter(entity, "", "TM.FMATERIALID", "@MaterialId", paras, filter, field);
                GetSingleClassItemFilter(entity, "FKeeperTypeId", "TI.FKEEPERTYPEID", "@KeeperTypeId", "FKeeperId", "TK.FITEMID", "@KeeperId", paras, filter);
                GetSingleClassItemFilter(entity, "FOwnerTypeId", "TI.FOWNERTYPEID", "@OwnerTypeId", "FOwnerId", "TW.FITEMID", "@OwnerId", paras, filter);
                GetSingleStockFilter(entity, paras, filter);
                GetSingleBaseDataFilter(entity, "FStockStatusId", "TI.FSTOCKSTATUSID", "@StockStatusId", paras, filter, null);
                // The lot key field must be a LotField; a non-blank lot text is matched on lot
                // number after trimming.
                LotField lotField = BillInfo.GetField(PivotalField.LotKey) as LotField;
                object lotText = lotField.TextDynamicProperty.GetValue(entity.DataEntity);
                if (lotText != null && !string.IsNullOrWhiteSpace(lotText.ToString()))
                {
                    filter.Append(" AND TL.FNUMBER = @LotText ");
                    paras.Add(new SqlParam("@LotText", DbType.String, lotText.ToString().Trim()));
                }
                GetSingleBaseDataFilter(entity, "FBomId", "TB.FID", "@BomId", paras, filter, null);
                GetSingleStrFieldFilter(entity, "FMtoNo", "TI.FMTONO", "@MtoNo", paras, filter, FilterBlankMto);
                GetSingleStrFieldFilter(entity, "FProjectNo", "TI.FPROJECTNO", "@ProjectNo", paras, filter, false);
                if (filter.Length > 4)
                {
                    return filter.ToString(4, filter.Length - 4);
                }
                return "";
            }

            /// <summary>
            /// Builds the DataTable expression for batch picking from the IsFilter field sets,
            /// skipping quantity and unit fields. For example, stock 5 and lot L01 give " FSTOCKID
            /// = 5  AND FLOT_NU = 'L01'  AND FLOCKORDER &lt; 10 ". The FLOCKORDER term is always
            /// added, so the result is never empty.
            /// </summary>
            public string GetFilterString(ExtendedDataEntity entity)
            {
                IEnumerable<LotPickingFieldSet> filterSets = FieldSets.Where(p => p.IsFilter);
                StringBuilder filter = new StringBuilder();
                foreach (LotPickingFieldSet filterSet in filterSets)
                {
                    Field field = BillInfo.GetField(filterSet.BillField);
                    object value = null;
                    if (field == null || field is QtyField || field is UnitField)
                    {
                        continue;
                    }
                    if (field is LotField)
                    {
                        DynamicObject lot = field.DynamicProperty.GetValue(entity.DataEntity) as DynamicObject;
                        if (lot != null && !string.IsNullOrWhiteSpace(lot["Number"].ToString()))
                        {
                            // Lots are compared by number against the service field's _NU column.
                            filter.AppendFormat(" AND {0}_NU = '{1}' ", filterSet.ServiceField.ToUpper(), lot["Number"].ToString());
                        }
                    }
                    else if (field is BaseDataField)
                    {
                        GetBaseDataFieldFilter(entity.DataEntity, filter, field, filterSet);
                    }
                    else if (field is RelatedFlexGroupField)
                    {
                        GetRelateFlexFieldFilter(entity.DataEntity, filter, field, filterSet);
                    }
                    else if (field is DateField || field is DateTimeField)
                    {
                        value = FieldValueReader.ReadFieldValue<object>(entity.DataEntity, field, ReaderEntity, null, null);
                        // Empty or minimum dates add no condition.
                        if (value != null && !string.IsNullOrWhiteSpace(value.ToString()) && !(DateTime.Parse(value.ToString()) <= DateTime.MinValue))
                        {
                            filter.AppendFormat(" AND  {0} = '{1}' ", filterSet.ServiceField.ToUpper(), value.ToString());
                        }
                    }
                    else if (field.Key.ToUpper() == "FMTONO")
                    {
                        value = FieldValueReader.ReadFieldValue<object>(entity.DataEntity, field, ReaderEntity, null, null);
                        if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                        {
                            filter.AppendFormat(" AND  {0} = '{1}' ", filterSet.ServiceField.ToUpper(), value.ToString());
                        }
                        else if (FilterBlankMto)
                        {
                            filter.AppendFormat(" AND  {0} = '{1}' ", filterSet.ServiceField.ToUpper(), DefaultString);
                        }
                    }
                    else
                    {
                        value = FieldValueReader.ReadFieldValue<object>(entity.DataEntity, field, ReaderEntity, null, null);
                        if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                        {
                            // Text-typed fields are quoted, others are inlined as numbers.
                            if (IsTextField(field))
                            {
                                filter.AppendFormat(" AND  {0} = '{1}' ", filterSet.ServiceField.ToUpper(), value.ToString());
                            }
                            else
                            {
                                filter.AppendFormat(" AND  {0} = {1} ", filterSet.ServiceField.ToUpper(), value.ToString());
                            }
                        }
                    }
                }
                filter.Append(" AND FLOCKORDER < 10 ");
                return filter.ToString(4, filter.Length - 4);
            }

            /// <summary>
            /// Adds an equality for a string field mapped to the service key. A blank value adds a
            /// condition only when useBlankFilter is true, and then compares with DefaultString.
            /// </summary>
            private void GetSingleStrFieldFilter(ExtendedDataEntity entity, string fieldKey, string invFieldName, string paraName, List<SqlParam> paras, StringBuilder filter, bool useBlankFilter = false)
            {
                string billFieldKey = GetBillFieldKey(fieldKey);
                if (string.IsNullOrWhiteSpace(billFieldKey))
                {
                    return;
                }
                Field field = BillInfo.GetField(billFieldKey);
                string value = FieldValueReader.ReadFieldValue<string>(entity.DataEntity, field, ReaderEntity, "", null);
                if (value != null && !string.IsNullOrWhiteSpace(value))
                {
                    filter.AppendFormat(" AND {0} = {1} ", invFieldName.ToUpper(), paraName);
                    paras.Add(new SqlParam(paraName, DbType.String, value));
                    return;
                }
                if (useBlankFilter)
                {
                    filter.AppendFormat(" AND {0} = {1} ", invFieldName.ToUpper(), paraName);
                    paras.Add(new SqlParam(paraName, DbType.String, DefaultString));
                }
            }

            /// <summary>
            /// Adds an id equality for a base-data field, given directly or found through its
            /// service key, when the row holds an id above zero.
            /// </summary>
            private void GetSingleBaseDataFilter(ExtendedDataEntity entity, string fieldKey, string invFieldName, string paraName, List<SqlParam> paras, StringBuilder filter, Field field = null)
            {
                if (field == null)
                {
                    field = BillInfo.GetField(GetBillFieldKey(fieldKey));
                }
                DynamicObject baseData = FieldValueReader.ReadFieldValue<DynamicObject>(entity.DataEntity, field, ReaderEntity, null, null);
                if (baseData != null)
                {
                    long baseDataId = (long)baseData["Id"];
                    if (baseDataId > 0L)
                    {
                        filter.AppendFormat(" AND {0} = {1} ", invFieldName.ToUpper(), paraName);
                        paras.Add(new SqlParam(paraName, DbType.Int64, baseDataId));
                    }
                }
            }

            /// <summary>
            /// Adds stock and stock-location conditions when they are mapped and the row holds an
            /// id above zero.
            /// </summary>
            private void GetSingleStockFilter(ExtendedDataEntity entity, List<SqlParam> paras, StringBuilder filter)
            {
                long baseDataId = 0L;
                string billFieldKey = GetBillFieldKey("FStockId");
                DynamicObject baseData = null;
                Field field = null;
                if (!string.IsNullOrWhiteSpace(billFieldKey))
                {
                    field = BillInfo.GetField(billFieldKey);
                    baseData = FieldValueReader.ReadFieldValue<DynamicObject>(entity.DataEntity, field, ReaderEntity, null, null);
                    if (baseData != null)
                    {
                        baseDataId = (long)baseData["Id"];
                        if (baseDataId > 0L)
                        {
                            filter.Append(" AND TS.FSTOCKID = @StockId ");
                            paras.Add(new SqlParam("@StockId", DbType.Int64, baseDataId));
                        }
                    }
                }
                billFieldKey = GetBillFieldKey("FStockLocId");
                if (!string.IsNullOrWhiteSpace(billFieldKey))
                {
                    field = BillInfo.GetField(billFieldKey);
                    baseData = FieldValueReader.ReadFieldValue<DynamicObject>(entity.DataEntity, field, ReaderEntity, null, null);
                    if (baseData != null)
                    {
                        baseDataId = (long)baseData["Id"];
                        if (baseDataId > 0L)
                        {
                            filter.Append(" AND TI.FSTOCKLOCID = @StockLocId ");
                            paras.Add(new SqlParam("@StockLocId", DbType.Int64, baseDataId));
                        }
                    }
                }
            }

            /// <summary>
            /// Filters on a type and its item, such as keeper type and keeper; the item condition
            /// is added only when a type value was found.
            /// </summary>
            private void GetSingleClassItemFilter(ExtendedDataEntity entity, string typeFieldKey, string typeInvFieldName, string typeParaName, string fieldKey, string invFieldName, string paraName, List<SqlParam> paras, StringBuilder filter)
            {
                string typeValue = "";
                string billFieldKey = GetBillFieldKey(typeFieldKey);
                object value = null;
                Field field = null;
                if (!string.IsNullOrWhiteSpace(billFieldKey))
                {
                    field = BillInfo.GetField(billFieldKey);
                    value = FieldValueReader.ReadFieldValue<object>(entity.DataEntity, field, ReaderEntity, null, null);
                    if (value != null)
                    {
                        typeValue = value.ToString().Trim();
                        if (!string.IsNullOrWhiteSpace(typeValue))
                        {
                            filter.AppendFormat(" AND {0} = {1} ", typeInvFieldName.ToUpper(), typeParaName);
                            paras.Add(new SqlParam(typeParaName, DbType.AnsiString, typeValue));
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(typeValue))
                {
                    return;
                }
                billFieldKey = GetBillFieldKey(fieldKey);
                if (!string.IsNullOrWhiteSpace(billFieldKey))
                {
                    field = BillInfo.GetField(billFieldKey);
                    value = FieldValueReader.ReadFieldValue<object>(entity.DataEntity, field, ReaderEntity, null, null);
                    if (value != null)
                    {
                        long itemId = (long)((DynamicObject)value)["Id"];
                        if (itemId > 0L)
                        {
                            filter.AppendFormat(" AND {0} = {1} ", invFieldName.ToUpper(), paraName);
                            paras.Add(new SqlParam(paraName, DbType.Int64, itemId));
                        }
                    }
                }
            }

            /// <summary>
            /// Flex fields linked to BD_FLEXSITEMDETAILV are matched dimension by dimension; other
            /// flex fields are matched by id, and an id of 0 adds nothing.
            /// </summary>
            private void GetRelateFlexFieldFilter(DynamicObject dataEntity, StringBuilder filter, Field field, LotPickingFieldSet filterSet)
            {
                long flexId = 0L;
                DynamicObject flexData = FieldValueReader.ReadFieldValue<DynamicObject>(dataEntity, field, ReaderEntity, null, null);
                if (flexData != null)
                {
                    long.TryParse(flexData["Id"].ToString(), out flexId);
                }
                if (flexId > 0L)
                {
                    if (StringUtils.EqualsIgnoreCase(((RelatedFlexGroupField)field).RelatedBDFlexItemLinkField, "BD_FLEXSITEMDETAILV"))
                    {
                        filter.Append(GetAuxPropFilter(filterSet.ServiceField, flexId));
                        return;
                    }
                    filter.AppendFormat(" AND {0} = {1} ", filterSet.ServiceField.ToUpper(), flexId);
                }
            }

            /// <summary>
            /// Adds an id equality on the service field when the row's base data has an id above
            /// zero.
            /// </summary>
            private void GetBaseDataFieldFilter(DynamicObject dataEntity, StringBuilder filter, Field field, LotPickingFieldSet filterSet)
            {
                long baseDataId = 0L;
                DynamicObject baseData = FieldValueReader.ReadFieldValue<DynamicObject>(dataEntity, field, ReaderEntity, null, null);
                if (baseData != null)
                {
                    baseDataId = (long)baseData["Id"];
                }
                if (baseDataId > 0L)
                {
                    filter.AppendFormat(" AND {0} = {1} ", filterSet.ServiceField.ToUpper(), baseDataId);
                }
            }

            /// <summary>
            /// Compares each FAUXP_ column with the bill aux property's value for that dimension,
            /// skipping blank or zero values, so inventory matches on every dimension the bill
            /// fills. It returns empty when aux filtering is off or no definitions exist, and falls
            /// back to an id match when the bill's detail row is missing.
            /// </summary>
            private string GetAuxPropFilter(string serviceFieldKey, long auxPropId)
            {
                if (!IsFiltByAuxProp)
                {
                    return "";
                }
                if (AuxpropDesc == null || AuxpropDesc.Rows == null || AuxpropDesc.Rows.Count < 1)
                {
                    return "";
                }
                if (BillAuxpropDatas == null || BillAuxpropDatas.Rows == null || BillAuxpropDatas.Rows.Count < 1)
                {
                    return string.Format(" AND {0} = {1} ", serviceFieldKey.ToUpper(), auxPropId);
                }
                DataRow[] auxRows = BillAuxpropDatas.Select(string.Format("FID = {0}", auxPropId));
                if (auxRows.Length < 1)
                {
                    return string.Format(" AND {0} = {1} ", serviceFieldKey.ToUpper(), auxPropId);
                }
                string filter = "";
                string columnName = "";
                string flexNumber = "";
                string customDataType = "";
                foreach (DataRow descRow in AuxpropDesc.Rows)
                {
                    columnName = string.Format("FAUXP_{0}", descRow["FFLEXNUMBER"]);
                    flexNumber = descRow["FFLEXNUMBER"].ToString();
                    // The value is read from the detail column named by the flex number; only the
                    // first detail row is used.
                    object value = auxRows[0][flexNumber];
                    // Value type "0" quotes string columns and inlines ids above zero; "1" quotes
                    // non-blank text; "2" inlines non-zero numbers for custom types "1" and "5"
                    // and quotes other non-blank values. Any other type adds nothing.
                    switch (descRow["FVALUETYPE"].ToString())
                    {
                        case "0":
                            if (BillAuxpropDatas.Columns[flexNumber].DataType == typeof(string))
                            {
                                if (!string.IsNullOrWhiteSpace(value.ToString()))
                                {
                                    filter = string.Format(" {0} AND {1} = '{2}' ", filter, columnName.ToUpper(), value);
                                }
                            }
                            else if (Convert.ToInt64(value) > 0L)
                            {
                                filter = string.Format(" {0} AND {1} = {2} ", filter, columnName.ToUpper(), value);
                            }
                            break;
                        case "1":
                            if (!string.IsNullOrWhiteSpace(value.ToString()))
                            {
                                filter = string.Format(" {0} AND {1} = '{2}' ", filter, columnName.ToUpper(), value);
                            }
                            break;
                        case "2":
                            customDataType = descRow["FCUSTOMDATATYPE"].ToString();
                            if (customDataType == "1")
                            {
                                if (Convert.ToInt64(value) != 0L)
                                {
                                    filter = string.Format(" {0} AND {1} = {2} ", filter, columnName.ToUpper(), value);
                                }
                            }
                            else if (customDataType == "5")
                            {
                                if (Convert.ToDecimal(value) != 0m)
                                {
                                    filter = string.Format(" {0} AND {1} = {2} ", filter, columnName.ToUpper(), value);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(value.ToString()))
                            {
                                filter = string.Format(" {0} AND {1} = '{2}' ", filter, columnName.ToUpper(), value);
                            }
                            break;
                    }
                }
                return filter;
            }

            /// <summary>
            /// Field types whose values GetFilterString wraps in quotes; besides text types this
            /// includes date, GUID, timestamp and binary storage types.
            /// </summary>
            private bool IsTextField(Field fld)
            {
                return fld.FieldType == Convert.ToInt32(SqlStorageType.Sqlnvarchar)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.Sqlvarchar)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.Sqlnchar)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.Sqlchar)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlUniqueidentifier)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlDatetime)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlSmalldatetime)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlNtext)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlText)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlBinary)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlImage)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.Sqlnvarchar)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlTimestamp)
                    || fld.FieldType == Convert.ToInt32(SqlStorageType.SqlVarbinary);
            }

            /// <summary>
            /// Bill field key of the first field set whose service field matches, ignoring case, or
            /// an empty string when none does.
            /// </summary>
            public string GetBillFieldKey(string serviceKey)
            {
                LotPickingFieldSet fieldSet = FieldSets.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.ServiceField, serviceKey));
                if (fieldSet != null)
                {
                    return fieldSet.BillField;
                }
                return "";
            }
        }
    }
}
