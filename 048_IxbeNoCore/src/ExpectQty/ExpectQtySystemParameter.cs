/*
 * Loads the expected-quantity parameter record and caches one parsed copy per area cache key of
 * the context. GetInstance reads the newest version of the SAL_ExpectQtyParameter record, loads
 * the full business object and copies its header flags into properties. It turns the out-bill,
 * in-bill and control entry rows into ExpectQtyBillSetting and ExpectControlSetting objects, whose
 * field mappings are parsed from comma-separated strings by two small helpers. Callers then look
 * settings up by form id or build an AvaSysArg from a control setting. Separate static methods
 * rewrite configuration tables through batched SQL to switch to expected-quantity mode, and check
 * whether that switch has been applied.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// 可用量系统参数
    /// </summary>
    public class ExpectQtySystemParameter
    {
        /// <summary>
        /// Backing store for CustomAvaSysArgs. It holds a caller-supplied value only until the next
        /// read of that property, which clears it.
        /// </summary>
        private ExpectQtySystemParameter.AvaSysArg _customAvaSysArgs;
        
        /// <summary>
        /// Only GetInstance creates instances. The defaults of 10 and 365 match the fallbacks
        /// GetInstance applies when the stored values are blank or not positive.
        /// </summary>
        private ExpectQtySystemParameter()
        {
            // The lists start empty so that lookups and loops work even when the record has no
            // entry rows of that kind.
            this.ExpectOutQtyBillSettings = new List<ExpectQtySystemParameter.ExpectQtyBillSetting>();
            this.ExpectInQtyBillSettings = new List<ExpectQtySystemParameter.ExpectQtyBillSetting>();
            this.ExpectControlSettings = new List<ExpectQtySystemParameter.ExpectControlSetting>();
            this.DefaultBatchSize = 10;
            this.OutInCountDays = 365;
        }
        /// <summary>
        /// One element per row of the FOutEntity entry, each tagged with ExpectType "OUT".
        /// </summary>
        public List<ExpectQtySystemParameter.ExpectQtyBillSetting> ExpectOutQtyBillSettings { get; protected set; }
        /// <summary>
        /// One element per row of the FInEntity entry, each tagged with ExpectType "IN".
        /// </summary>
        public List<ExpectQtySystemParameter.ExpectQtyBillSetting> ExpectInQtyBillSettings { get; protected set; }

        /// <summary>
        /// One element per row of the FControlEntity entry. GetExpectControlSettingByFormId
        /// searches this list by ControlBill.
        /// </summary>
        public List<ExpectQtySystemParameter.ExpectControlSetting> ExpectControlSettings { get; protected set; }

        /// <summary>
        /// Works as a one-shot slot. The setter stores an argument set, and the next get returns a
        /// copy and clears the slot, so a second get returns null until something is set again.
        /// Because instances are cached and shared per area key, a value set by one caller is
        /// consumed by whichever read comes next on that instance.
        /// </summary>
        public ExpectQtySystemParameter.AvaSysArg CustomAvaSysArgs
        {
            get
            {
                try
                {
                    // AvaSysArg.Clone is a MemberwiseClone, and every member is a bool, so the
                    // caller gets an independent copy it can change freely.
                    return this._customAvaSysArgs?.Clone() as ExpectQtySystemParameter.AvaSysArg;
                }
                finally
                {
                    // The finally block runs after the return value has been computed, so the copy
                    // is taken before the field is cleared.
                    this._customAvaSysArgs = null;
                }
            }
            set { this._customAvaSysArgs = value; }
        }

        /// <summary>
        /// System-wide dimension flags read from the parameter header.
        /// ExpectControlSetting.GetAvaSysArg builds per-bill flags from field mappings instead.
        /// </summary>
        public ExpectQtySystemParameter.AvaSysArg AvaSysArgs { get; protected set; }

        /// <summary>
        /// Primary key of the parameter record that was loaded. GetInstance only sets it once the
        /// key is greater than 1.
        /// </summary>
        public long Fid { get; protected set; }
        /// <summary>
        /// Always at least 1 after loading: blank, zero or negative stored values become 10.
        /// </summary>
        public int DefaultBatchSize { get; set; }
        public bool CheckExpiryDate { get; set; }

        /// <summary>
        /// Stays 0 when the loaded object type has no "OutOfDays" property, so older metadata
        /// without that field still loads.
        /// </summary>
        public int OutOfDays { get; set; }
        public bool CheckSafeInventory { get; set; }

        public bool MinusCustomerStock { get; set; }
        public bool EnableLogForIssueTracking { get; set; }
        public bool NotSumCtrlExpectIn { get; set; }
        public bool NotSumCtrlSafeStock { get; set; }
        public bool EnableOldCheck { get; set; }
        public bool CountExpectQtyByDate { get; set; }
        public string CmbReqDate { get; set; }
        public string ReqDatetime { get; set; }
        /// <summary>
        /// Always at least 1 after loading: blank, zero or negative stored values become 365.
        /// </summary>
        public int OutInCountDays { get; set; }

        /// <summary>
        /// Cache keyed by ctx.GetAreaCacheKey(), holding one parsed parameter object per key.
        /// Entries are replaced only by GetInstance, and only when a load succeeds.
        /// </summary>
        private static ConcurrentDictionary<string, ExpectQtySystemParameter> _instances = new ConcurrentDictionary<string, ExpectQtySystemParameter>();
        /// <summary>
        /// A single lock for all keys, so only one load runs at a time across the whole process.
        /// </summary>
        private static readonly object LockObj = new object();

        /// <summary>
        /// Returns the cached parameters for the context's area key, or loads them when none are
        /// cached or needReload is true. Returns null when no parameter rows exist, when the newest
        /// row's FId is 1 or less, or when the business object cannot be loaded. In each of those
        /// cases the method returns inside the lock before AddOrUpdate, so any entry already in the
        /// cache is left as it was.
        /// </summary>
        public static ExpectQtySystemParameter GetInstance(Context ctx, bool needReload = false)
        {
            ExpectQtySystemParameter instance = null;
            // A missing key leaves instance null, which sends control into the load branch below.
            _instances.TryGetValue(ctx.GetAreaCacheKey(), out instance);

            if (instance == null || needReload)
            {
                lock (LockObj)
                {
                    // This check runs again under the lock, but it uses the local value read
                    // before the lock, so a thread that waited may load again rather than reuse
                    // another thread's result.
                    if (instance == null || needReload)
                    {
                        // A fresh object is filled while the cache still holds the old one.
                        // Readers never see a half-filled instance, because it is published only
                        // at AddOrUpdate.
                        instance = new ExpectQtySystemParameter();

                        DynamicObject dy = null;
                        var builderparemeter = new QueryBuilderParemeter
                        {
                            FormId = "SAL_ExpectQtyParameter",
                            SelectItems = SelectorItemInfo.CreateItems("FId", "FVersion")
                        };

                        // Only FId and FVersion are queried here, just enough to pick which record
                        // to load in full.
                        DynamicObjectCollection originData = QueryServiceHelper.GetDynamicObjectCollection(ctx, builderparemeter);
                        // With no parameter rows the method returns null without touching the
                        // cache, so every later call queries again.
                        if (!originData.Any())
                        {
                            return null;
                        }

                        //由于参数组织已经没有用多版本的必要，所以在这里将取最新的一条参数
                        int newestVersion = originData.Max(p => Convert.ToInt32(p["FVersion"]));

                        //之前多个版本，首先取最新的一个参数，可能最新的参数被禁用了，所以取到的参数有问题的话，需要直接返回null，不能再继续调该函数
                        DynamicObject versionParams = originData.Where(p => Convert.ToInt32(p["FVersion"]) == newestVersion).FirstOrDefault();

                        // Takes the first row carrying the highest FVersion. For versions 1, 3 and
                        // 3, the first row with version 3 wins, and its FId decides which record
                        // is loaded.
                        long fid = Convert.ToInt64(versionParams["FId"]);

                        // An FId of 0 or 1 is treated as unusable and yields null, and the cache
                        // is not updated.
                        if (fid <= 1)
                        {
                            instance = null;
                            return instance;
                        }

                        instance.Fid = fid;

                        // The form metadata supplies the dynamic object type, so the full record
                        // is loaded with all its entry collections.
                        FormMetadata meta = MetaDataServiceHelper.Load(ctx, "SAL_ExpectQtyParameter", true) as FormMetadata;

                        // Loads by primary key. Only the first object returned is used.
                        DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, new object[] { fid }, meta.BusinessInfo.GetDynamicObjectType());
                        dy = objs != null && objs.Any() ? objs[0] : null;

                        // The key was found in the query but the object could not be loaded, so
                        // the result is null and the cache is not updated.
                        if (dy == null)
                        {
                            instance = null;
                            return instance;
                        }

                        // A blank field falls back to the default before conversion, so
                        // Convert.ToInt32 never sees an empty value. For example, "" gives 10,
                        // while "25" gives 25.
                        int defaultBatchSize = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dy["FDefaultBatchSize"]) ? 10 : Convert.ToInt32(dy["FDefaultBatchSize"]);
                        int outInCountDays = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dy["FOutInCountDays"]) ? 365 : Convert.ToInt32(dy["FOutInCountDays"]);

                        // A stored 0 or negative value also falls back. For example, 0 gives 10
                        // and -5 for OutInCountDays gives 365.
                        instance.DefaultBatchSize = defaultBatchSize > 0 ? defaultBatchSize : 10;
                        instance.OutInCountDays = outInCountDays > 0 ? outInCountDays : 365;
                        instance.CheckExpiryDate = Convert.ToBoolean(dy["FCheckExpiryDate"]);
                        // The property check guards against an index on a field that the loaded
                        // type lacks.
                        instance.OutOfDays = dy.DynamicObjectType.Properties.Contains("OutOfDays") ?Convert.ToInt32(dy["OutOfDays"]) : 0;
                        instance.CheckSafeInventory = Convert.ToBoolean(dy["FCheckSafeInventory"]);
                        instance.MinusCustomerStock = Convert.ToBoolean(dy["FMinusCustomerStock"]);
                        instance.EnableLogForIssueTracking = Convert.ToBoolean(dy["FEnableLog"]);
                        instance.NotSumCtrlExpectIn = Convert.ToBoolean(dy["NotSumCtrlExpectIn"]);
                        instance.NotSumCtrlSafeStock = Convert.ToBoolean(dy["FNotSumCtrlSafeStock"]);
                        instance.EnableOldCheck = Convert.ToBoolean(dy["EnableOldCheck"]);
                        instance.CountExpectQtyByDate = Convert.ToBoolean(dy["FCountExpectQtyByDate"]);
                        instance.CmbReqDate = Convert.ToString(dy["FCmbReqDate"]);
                        instance.ReqDatetime = Convert.ToString(dy["FReqDatetime"]);

                        // Any custom argument left from an earlier object does not carry over,
                        // because this is a fresh instance.
                        instance.CustomAvaSysArgs = null;
                        // The parameterless constructor starts with every flag false. Each flag is
                        // then set below from the header, apart from the three forced ones.
                        instance.AvaSysArgs = new ExpectQtySystemParameter.AvaSysArg();
                        instance.AvaSysArgs.CheckFStockOrgId = Convert.ToBoolean(dy["FCheckStockOrgId"]);
                        // Material, base unit and stock unit are always part of the comparison,
                        // whatever the parameter record says.
                        instance.AvaSysArgs.CheckFMasterId = true;
                        instance.AvaSysArgs.CheckFBaseUnitId = true;
                        instance.AvaSysArgs.CheckFStockUnitId = true;
                        instance.AvaSysArgs.CheckFAuxPropId = Convert.ToBoolean(dy["FCheckAuxPropId"]);
                        instance.AvaSysArgs.CheckFBomId = Convert.ToBoolean(dy["FCheckBomId"]);
                        instance.AvaSysArgs.CheckFMtoNo = Convert.ToBoolean(dy["FCheckMtoNo"]);
                        instance.AvaSysArgs.CheckFStockId = Convert.ToBoolean(dy["FCheckStockId"]);
                        instance.AvaSysArgs.CheckFStockLocId = Convert.ToBoolean(dy["FCheckStockLocId"]);
                        instance.AvaSysArgs.CheckFLot = Convert.ToBoolean(dy["FCheckLot"]);
                        instance.AvaSysArgs.CheckFProduceDate = Convert.ToBoolean(dy["FCheckProduceDate"]);
                        // This flag is read from FCheckExpiry, while CheckExpiryDate above is read
                        // from FCheckExpiryDate. They are two separate header fields.
                        instance.AvaSysArgs.CheckFExpiryDate = Convert.ToBoolean(dy["FCheckExpiry"]);
                        instance.AvaSysArgs.CheckFStockStatusId = Convert.ToBoolean(dy["FCheckStockStatusId"]);
                        instance.AvaSysArgs.CheckFOwnerTypeId = Convert.ToBoolean(dy["FCheckOwnerTypeId"]);
                        instance.AvaSysArgs.CheckFKeeperTypeId = Convert.ToBoolean(dy["FCheckKeeperTypeId"]);
                        instance.AvaSysArgs.CheckFOwnerId = Convert.ToBoolean(dy["FCheckOwnerId"]);
                        instance.AvaSysArgs.CheckFKeeperId = Convert.ToBoolean(dy["FCheckKeeperId"]);

                        // The out-bill and in-bill blocks have the same shape and differ only in
                        // field-name prefixes, the ExpectType tag and the target list.
                        if (dy["FOutEntity"] != null)
                        {
                            var DyCollctionOut = dy["FOutEntity"] as DynamicObjectCollection;

                            foreach (var dyOutEntity in DyCollctionOut)
                            {
                                // Bill types come from a multi-select collection. When it is
                                // empty, the list stays empty rather than null.
                                var dycBilltypes = dyOutEntity["FBillTypeIdOut"] as DynamicObjectCollection;
                                var lstBillTypes = new List<string>();
                                if (dycBilltypes.Any())
                                {
                                    lstBillTypes = dycBilltypes.Select(p => Convert.ToString(p["FBillTypeIdOut_Id"])).ToList();
                                }
                                // BillEntry, EntryKey, EntryTable and EntryName all parse the same
                                // FOutBillEntry string. EntryKey, EntryTable and EntryName equal
                                // BillEntry.Key, DbField and PropName. A string with fewer than
                                // three comma parts makes all four empty. ExpectField and the six
                                // write-back fields need five comma parts each and are otherwise
                                // left at their default.
                                var expectQtyBillSetting = new ExpectQtySystemParameter.ExpectQtyBillSetting
                                {
                                    Bill = Convert.ToString(dyOutEntity["FOutBill_Id"]),
                                    BillTypeIds = lstBillTypes,
                                    BillEntry = GetKeyFieldProp(Convert.ToString(dyOutEntity["FOutBillEntry"])),
                                    BillStatus = Convert.ToString(dyOutEntity["FOutBillStatus"]),
                                    ExpectField = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutField"])),
                                    WriteBackField1 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField1"])),
                                    WriteBackField2 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField2"])),
                                    WriteBackField3 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField3"])),
                                    WriteBackField4 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField4"])),
                                    WriteBackField5 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField5"])),
                                    WriteBackField6 = GetDbFieldTableSuffixPkey(Convert.ToString(dyOutEntity["FOutWriteBackField6"])),
                                    EntryKey = GetKeyFieldProp(Convert.ToString(dyOutEntity["FOutBillEntry"])).Key,
                                    EntryTable = GetKeyFieldProp(Convert.ToString(dyOutEntity["FOutBillEntry"])).DbField,
                                    EntryName = GetKeyFieldProp(Convert.ToString(dyOutEntity["FOutBillEntry"])).PropName,
                                    IsEnable = Convert.ToBoolean(dyOutEntity["FOutIsEnable"]),
                                    IsOriginalBill = Convert.ToBoolean(dyOutEntity["FIsOutOriginalBill"]),
                                    IsPreset = Convert.ToBoolean(dyOutEntity["FIsOutPreset"]),
                                    IsStockBill = Convert.ToBoolean(dyOutEntity["FIsOutStockBill"]),
                                    ExpectType = "OUT",
                                    RunComponent = Convert.ToString(dyOutEntity["FOutRunComponent"])
                                };
                                // When no organisations are selected, OrgIds keeps the empty list
                                // created by the ExpectQtyBillSetting constructor.
                                var orgIds = dyOutEntity["FOutOrgIds"] as DynamicObjectCollection;
                                if (orgIds.Any())
                                {
                                    expectQtyBillSetting.OrgIds = orgIds.Select(x => Convert.ToInt64(x["FOutOrgIds_Id"])).ToList();
                                }
                                // Rows are added in entry order. GetExpectQtyBillSettingByFormId
                                // returns the first match, so an earlier row for the same bill
                                // takes precedence.
                                instance.ExpectOutQtyBillSettings.Add(expectQtyBillSetting);
                            }
                        
                        }
                        // Mirrors the out-bill block for the FInEntity rows, using the "FIn" field
                        // prefixes.
                        if (dy["FInEntity"] != null)
                        {
                            var DyCollctionIn = dy["FInEntity"] as DynamicObjectCollection;

                            foreach (var dyInEntity in DyCollctionIn)
                            {
                                var dycBilltypes = dyInEntity["FBillTypeIdIn"] as DynamicObjectCollection;
                                var lstBillTypes = new List<string>();
                                if (dycBilltypes.Any())
                                {
                                    lstBillTypes = dycBilltypes.Select(p => Convert.ToString(p["FBillTypeIdIn_Id"])).ToList();
                                }
                                // Built the same way as the out-bill setting, with the ExpectType
                                // set to "IN".
                                var expectQtyBillSetting = new ExpectQtySystemParameter.ExpectQtyBillSetting
                                {
                                    Bill = Convert.ToString(dyInEntity["FInBill_Id"]),
                                    BillTypeIds = lstBillTypes,
                                    BillEntry = GetKeyFieldProp(Convert.ToString(dyInEntity["FInBillEntry"])),
                                    BillStatus = Convert.ToString(dyInEntity["FInBillStatus"]),
                                    ExpectField = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInField"])),
                                    WriteBackField1 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField1"])),
                                    WriteBackField2 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField2"])),
                                    WriteBackField3 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField3"])),
                                    WriteBackField4 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField4"])),
                                    WriteBackField5 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField5"])),
                                    WriteBackField6 = GetDbFieldTableSuffixPkey(Convert.ToString(dyInEntity["FInWriteBackField6"])),
                                    EntryKey = GetKeyFieldProp(Convert.ToString(dyInEntity["FInBillEntry"])).Key,
                                    EntryTable = GetKeyFieldProp(Convert.ToString(dyInEntity["FInBillEntry"])).DbField,
                                    EntryName = GetKeyFieldProp(Convert.ToString(dyInEntity["FInBillEntry"])).PropName,
                                    IsEnable = Convert.ToBoolean(dyInEntity["FInIsEnable"]),
                                    IsOriginalBill = Convert.ToBoolean(dyInEntity["FIsInOriginalBill"]),
                                    IsPreset = Convert.ToBoolean(dyInEntity["FIsInPreset"]),
                                    IsStockBill = Convert.ToBoolean(dyInEntity["FIsInStockBill"]),
                                    ExpectType = "IN",
                                    RunComponent = Convert.ToString(dyInEntity["FInRunComponent"])
                                };
                                var orgIds = dyInEntity["FInOrgIds"] as DynamicObjectCollection;
                                if (orgIds.Any())
                                {
                                    expectQtyBillSetting.OrgIds = orgIds.Select(x => Convert.ToInt64(x["FInOrgIds_Id"])).ToList();
                                }
                                // Added in entry order, and searched only after the out list by
                                // GetExpectQtyBillSettingByFormId.
                                instance.ExpectInQtyBillSettings.Add(expectQtyBillSetting);
                            }
                        }

                        //控制设置
                        if (dy["FControlEntity"] != null)
                        {
                            // Each control row describes one bill and maps where its
                            // quantity-relevant fields live, for use in availability checks.
                            var dycCollection = dy["FControlEntity"] as DynamicObjectCollection;

                            foreach (var dyCoontrolEntity in dycCollection)
                            {
                                var expultQtyControlSetting = new ExpectQtySystemParameter.ExpectControlSetting();
                                // ControlBill is the form id that GetExpectControlSettingByFormId
                                // matches against.
                                expultQtyControlSetting.ControlBill = Convert.ToString(dyCoontrolEntity["FControlBill_Id"]);
                                expultQtyControlSetting.ControlTime = Convert.ToString(dyCoontrolEntity["FControlTime"]);
                                expultQtyControlSetting.ControlLevel = Convert.ToString(dyCoontrolEntity["FControlLevel"]);
                                expultQtyControlSetting.ControlEnableDoubleCheck = Convert.ToBoolean(dyCoontrolEntity["FControlEnableDoubleCheck"]);
                                expultQtyControlSetting.ControlEnable = Convert.ToBoolean(dyCoontrolEntity["FControlEnable"]);
                                expultQtyControlSetting.DynamicCheckLot = Convert.ToBoolean(dyCoontrolEntity["FDynamicCheckLot"]);
                                expultQtyControlSetting.ControlIgnoreMinusStock = Convert.ToBoolean(dyCoontrolEntity["FControlIgnoreMinusStock"]);
                                expultQtyControlSetting.ControlStockDirection = Convert.ToString(dyCoontrolEntity["FStockDirectField"]);
                                expultQtyControlSetting.OnlyCurrentRow = Convert.ToBoolean(dyCoontrolEntity["FOnlyCurrentRow"]);
                                expultQtyControlSetting.BillRange = Convert.ToString(dyCoontrolEntity["FBillRange"]);
                                // An empty organisation selection leaves OrgIds as the empty list
                                // created by the constructor.
                                var orgIds = dyCoontrolEntity["FOrgIds"] as DynamicObjectCollection;
                                if (orgIds.Any())
                                {
                                    expultQtyControlSetting.OrgIds = orgIds.Select(x => Convert.ToInt64(x["FOrgIds_Id"])).ToList();
                                }
                                // An empty bill-type selection leaves BillTypeIds as the empty
                                // list created by the constructor.
                                var dycBilltypes = dyCoontrolEntity["FBillTypeId"] as DynamicObjectCollection;
                                if (dycBilltypes.Any())
                                {
                                    expultQtyControlSetting.BillTypeIds = dycBilltypes.Select(x => Convert.ToString(x["FBillTypeId_Id"])).ToList();
                                }
                                // Each mapping string is split on commas into key, database field
                                // and property name. A value with fewer than three parts yields an
                                // empty KeyFieldProp, which makes the matching flag false in
                                // GetAvaSysArg.
                                expultQtyControlSetting.ControlEntryKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FControlBillEntity"]));
                                expultQtyControlSetting.BillNoKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FBillNoField"]));
                                expultQtyControlSetting.StockOrgKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FStockOrgIDField"]));
                                expultQtyControlSetting.MaterialKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FMaterialIDField"]));
                                expultQtyControlSetting.BaseUnitIdKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FBaseUnitIDField"]));
                                expultQtyControlSetting.BaseQtyKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FBillBaseQTYField"]));
                                expultQtyControlSetting.StockKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FStockIdField"]));
                                expultQtyControlSetting.StockLocKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FStockLocIdField"]));
                                expultQtyControlSetting.StockStatusKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FStockStatusIDField"]));
                                expultQtyControlSetting.AuxPropKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FAuxPropIDField"]));
                                expultQtyControlSetting.BomKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FBomIDField"]));
                                expultQtyControlSetting.LotKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FLotIDField"]));
                                expultQtyControlSetting.OwnerTypeKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOwnerTypeFileld"]));
                                expultQtyControlSetting.OwnerKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOwnerIDField"]));
                                expultQtyControlSetting.KeeperTypeKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FKeeperTypeField"]));
                                expultQtyControlSetting.KeeperKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FKeeperIdField"]));
                                expultQtyControlSetting.MtoNoKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FMtoNoField"]));
                                expultQtyControlSetting.ProduceDateKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FProduceDateField"]));
                                expultQtyControlSetting.ExpiryDateKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FExpireDateField"]));
                                expultQtyControlSetting.CustomerKeyFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FCustomerIdField"]));
                                expultQtyControlSetting.ReqDateFieldProp = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FReqDateField"]));
                                expultQtyControlSetting.MainQtyField = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FMainQtyField"]));
                                expultQtyControlSetting.OutputUnitId = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOutputUnitId"]));
                                expultQtyControlSetting.OutputInv = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOutputInv"]));
                                expultQtyControlSetting.OutputExpectIn = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOutputExpectIn"]));
                                expultQtyControlSetting.OutputExpectOut = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOutputExpectOut"]));
                                expultQtyControlSetting.OutputExpectQty = GetKeyFieldProp(Convert.ToString(dyCoontrolEntity["FOutputExpectQty"]));
                                // Added in entry order. The lookup by form id returns the first
                                // row for a bill.
                                instance.ExpectControlSettings.Add(expultQtyControlSetting);
                            }
                        }
                    }

                    // This runs for a fresh load and also when the cached value was non-null and
                    // needReload was false. In that second case it writes the same object back.
                    _instances.AddOrUpdate(ctx.GetAreaCacheKey(), instance, (oldKey, oldValue) => instance);
                }
            }
            // Either the cached instance or the newly published one.
            return instance;
        }
        /// <summary>
        /// Parses "key,dbField,propName". For "a,b,c" it returns Key "a", DbField "b" and PropName
        /// "c", and any parts after the third are ignored. An empty string splits into a single
        /// part, so the result is the default struct with all three fields null.
        /// </summary>
        private static KeyFieldProp GetKeyFieldProp(string str)
        {
            var arr = str.Split(',');
            KeyFieldProp result = new KeyFieldProp();
            // The three-part minimum prevents an index error on short strings such as "a,b".
            if (arr.Any() && arr.Count() >= 3)
            {
                result = new KeyFieldProp(arr[0], arr[1], arr[2]);
            }
            return result;
        }
        /// <summary>
        /// Parses "dbField,table,suffix,pkey,key" in that order. For "f,t,s,p,k" it returns DbField
        /// "f", Table "t", Suffix "s", Pkey "p" and Key "k". Fewer than five parts gives the
        /// default struct, whose IsEmpty returns true.
        /// </summary>
        private static DbFieldTableSuffixPKey GetDbFieldTableSuffixPkey(string str)
        {
            var arr = str.Split(',');
            DbFieldTableSuffixPKey result = new DbFieldTableSuffixPKey();
            // The five-part minimum keeps short strings from causing an index error. Any part
            // after the fifth is ignored.
            if (arr.Any() && arr.Count() >= 5)
            {
                result = new DbFieldTableSuffixPKey(arr[0], arr[1], arr[2], arr[3], arr[4]);
            }
            return result;
        }
        /// <summary>
        /// Searches the out-bill settings first and the in-bill settings second, so a form
        /// configured in both resolves to its out-bill setting. Returns null when neither list has
        /// it.
        /// </summary>
        public ExpectQtyBillSetting GetExpectQtyBillSettingByFormId(string formId)
        {
            return this.ExpectOutQtyBillSettings.FirstOrDefault(bs => bs.Bill == formId)
                ?? this.ExpectInQtyBillSettings.FirstOrDefault(bs => bs.Bill == formId);
        }

        /// <summary>
        /// Returns the first control setting whose ControlBill equals formId, or null when there is
        /// none.
        /// </summary>
        public ExpectControlSetting GetExpectControlSettingByFormId(string formId)
        {
            return this.ExpectControlSettings.FirstOrDefault(ecs => ecs.ControlBill == formId);
        }

        /// <summary>
        /// 获取 STK_AssembledApp_Sub 单据的控制设置
        /// </summary>
        /// <returns></returns>
        public ExpectControlSetting GetExpectControlSettingByFormId_Sub(Context ctx, string formId = "STK_AssembledApp_Sub")
        {
            // Stays null when the query returns no row.
            ExpectControlSetting expultQtyControlSetting = null;
            // Reads one control entry row straight from the table instead of from the cached
            // instance. It filters on the FID and FCONTROLBILL values written into the SQL text.
            var dyc = DBServiceHelper.ExecuteDynamicObject(ctx, @"SELECT FID,FENTRYID,FORGIDS,FCONTROLBILL,FCONTROLTIME,FCONTROLLEVEL,FCONTROLENABLE,FSTOCKORGIDFIELD
      ,FOWNERTYPEFIELD,FOWNERIDFIELD,FMATERIALIDFIELD,FBILLNOFIELD,FSTOCKDIRECTFIELD,FSTOCKIDFIELD,FSTOCKLOCIDFIELD
      ,FBILLBASEQTYFIELD,FMTONOFIELD,FAUXPROPIDFIELD,FPRODUCEDATEFIELD,FEXPIREDATEFIELD,FSTOCKSTATUSIDFIELD,FBASEUNITIDFIELD
      ,FBOMIDFIELD,FLOTIDFIELD,FCONTROLBILLENTITY,FKEEPERTYPRFIELD,FKEEPERIDFIELD,FDOUBLECHECK,FBILLTYPEID,FCONIGNMINSTOCK
      ,FOUTPUTUNITID,FOUTPUTINV,FOUTPUTEXPECTIN,FOUTEXPECTOUT,FOUTPUTEXPECTQTY,FONLYCURRENTROW,FCUSTOMERIDFIELD,FMAINQTYFIELD
      ,FBILLRANGE,FREQDATEFIELD,FDYNAMICCHECKLOT FROM T_SAL_EXPQTYCONTROLENTRY where FID=1 and FCONTROLBILL='STK_AssembledApp_Sub'");
            // Only the first row is used when several match.
            var drd = dyc != null && dyc.Count > 0 ? dyc[0] : null;
            if (drd != null)
            {
                expultQtyControlSetting = new ExpectControlSetting();
                expultQtyControlSetting.ControlBill = Convert.ToString(drd["FCONTROLBILL"]);
                expultQtyControlSetting.ControlTime = Convert.ToString(drd["FCONTROLTIME"]);
                expultQtyControlSetting.ControlLevel = Convert.ToString(drd["FCONTROLLEVEL"]);
                // Raw column values are read as strings, and a flag is true only when the text
                // equals "1", ignoring case. Null or any other value gives false.
                expultQtyControlSetting.ControlEnableDoubleCheck = Convert.ToString(drd["FDOUBLECHECK"]).EqualsIgnoreCase("1");
                expultQtyControlSetting.ControlEnable = Convert.ToString(drd["FCONTROLENABLE"]).EqualsIgnoreCase("1");
                expultQtyControlSetting.DynamicCheckLot = Convert.ToString(drd["FDYNAMICCHECKLOT"]).EqualsIgnoreCase("1");
                expultQtyControlSetting.ControlIgnoreMinusStock = Convert.ToString(drd["FCONIGNMINSTOCK"]).EqualsIgnoreCase("1");
                expultQtyControlSetting.ControlStockDirection = Convert.ToString(drd["FSTOCKDIRECTFIELD"]);
                expultQtyControlSetting.OnlyCurrentRow = Convert.ToString(drd["FONLYCURRENTROW"]).EqualsIgnoreCase("1");
                expultQtyControlSetting.BillRange = Convert.ToString(drd["FBILLRANGE"]);
                // The column holds comma-separated ids. For "100, 200," the result is [100, 200],
                // because empty parts are removed and each part is trimmed before conversion. A
                // non-numeric part would make Convert.ToInt64 throw.
                expultQtyControlSetting.OrgIds = Convert.ToString(drd["FORGIDS"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt64(x.Trim())).ToList();
                // Bill type ids are split, emptied of blank parts and trimmed the same way, but
                // kept as strings.
                expultQtyControlSetting.BillTypeIds = Convert.ToString(drd["FBILLTYPEID"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
                // 处理实体
                expultQtyControlSetting.ControlEntryKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FCONTROLBILLENTITY"]));
                // Mapping columns use the same "key,dbField,propName" format as the entry fields
                // read in GetInstance, so the same parser applies.
                expultQtyControlSetting.BillNoKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FBILLNOFIELD"]));
                expultQtyControlSetting.StockOrgKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FSTOCKORGIDFIELD"]));
                expultQtyControlSetting.MaterialKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FMATERIALIDFIELD"]));
                expultQtyControlSetting.BaseUnitIdKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FBASEUNITIDFIELD"]));
                expultQtyControlSetting.BaseQtyKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FBILLBASEQTYFIELD"]));
                expultQtyControlSetting.StockKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FSTOCKIDFIELD"]));
                expultQtyControlSetting.StockLocKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FSTOCKLOCIDFIELD"]));
                expultQtyControlSetting.StockStatusKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FSTOCKSTATUSIDFIELD"]));
                expultQtyControlSetting.AuxPropKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FAUXPROPIDFIELD"]));
                expultQtyControlSetting.BomKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FBOMIDFIELD"]));
                expultQtyControlSetting.LotKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FLOTIDFIELD"]));
                expultQtyControlSetting.OwnerTypeKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FOWNERTYPEFIELD"]));
                expultQtyControlSetting.OwnerKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FOWNERIDFIELD"]));
                expultQtyControlSetting.KeeperTypeKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FKEEPERTYPRFIELD"]));
                expultQtyControlSetting.KeeperKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FKEEPERIDFIELD"]));
                expultQtyControlSetting.MtoNoKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FMTONOFIELD"]));
                expultQtyControlSetting.ProduceDateKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FPRODUCEDATEFIELD"]));
                expultQtyControlSetting.ExpiryDateKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FEXPIREDATEFIELD"]));
                expultQtyControlSetting.CustomerKeyFieldProp = GetKeyFieldProp(Convert.ToString(drd["FCUSTOMERIDFIELD"]));
                expultQtyControlSetting.ReqDateFieldProp = GetKeyFieldProp(Convert.ToString(drd["FREQDATEFIELD"]));
                expultQtyControlSetting.MainQtyField = GetKeyFieldProp(Convert.ToString(drd["FMAINQTYFIELD"]));
                expultQtyControlSetting.OutputUnitId = GetKeyFieldProp(Convert.ToString(drd["FOUTPUTUNITID"]));
                expultQtyControlSetting.OutputInv = GetKeyFieldProp(Convert.ToString(drd["FOUTPUTINV"]));
                expultQtyControlSetting.OutputExpectIn = GetKeyFieldProp(Convert.ToString(drd["FOUTPUTEXPECTIN"]));
                expultQtyControlSetting.OutputExpectOut = GetKeyFieldProp(Convert.ToString(drd["FOUTEXPECTOUT"]));
                expultQtyControlSetting.OutputExpectQty = GetKeyFieldProp(Convert.ToString(drd["FOUTPUTEXPECTQTY"]));
            }
            // Null when no matching row exists, otherwise a setting built the same way as those in
            // GetInstance.
            return expultQtyControlSetting;
        }
        
        /// <summary>
        /// 在适当的时机切换有交期率方式到预计可发量方式
        /// </summary>
        /// <returns>是否切换成功</returns>
        public static bool SwitchToExpectQty(Context ctx)
        {
            // Reads every row of the availability-parameter table. Its contents are used to carry
            // control and counting settings into the expected-quantity tables.
            DynamicObjectCollection dyc = DBServiceHelper.ExecuteDynamicObject(ctx, @"SELECT * FROM T_SAL_AVAILABLEQTYPARAM");
            // True when that table has any rows. When false, no control or counting updates are
            // generated, but the console and service updates below still run.
            bool switched = dyc != null && dyc.Any();
            // All statements are collected here and sent in one ExecuteBatch call at the end.
            List<string> updateSqls = new List<string>();
            // 如果是首次切换，则迁移配置
            if (switched)
            {
                // Each row becomes one element holding its organisation id followed by five string
                // columns, in the order the constructor receives them.
                List<n<long, string, string, string, string, string>> lst = dyc.Select(param => new n<long, string, string, string, string, string>(
                    Convert.ToInt64(param["FOrgId"]),
                    Convert.ToString(param["FBillFormId"]),
                    Convert.ToString(param["FControl"]),
                    Convert.ToString(param["FControlTime"]),
                    Convert.ToString(param["FDeliQtyFrom"]),
                    Convert.ToString(param["FDeliQtyBillStatus"])
                    )).ToList();
                // Rows whose control level or control time is "NONE" are skipped. The rest are
                // grouped by control bill, so each bill gets one UPDATE.
                var controls = lst.Where(p => p.ControlLevel != "NONE" && p.ControlTime != "NONE").GroupBy(b => b.ControlBillName);
                foreach (var control in controls)
                {
                    // Within a group, only the first row's time and level are written, while the
                    // organisation ids of every row in the group are combined.
                    var configure = control.FirstOrDefault();
                    var controlBill = configure.ControlBillName;
                    // The old bill codes are renamed to the form ids used in the control table, so
                    // the WHERE clause can match. Other codes pass through unchanged.
                    if (controlBill == "SAL_ORDER")
                    {/*销售订单*/
                        controlBill = "SAL_SaleOrder";
                    }
                    if (controlBill == "STK_MISDELIVERY")
                    {/*其他出库单*/
                        controlBill = "STK_MisDelivery";
                    }
                    if (controlBill == "STK_TRANSFERDIRECT")
                    {/*直接调拨单*/
                        controlBill = "STK_TransferDirect";
                    }
                    // For two rows of one bill with organisations 100 and 200, FORGIDS becomes
                    // "100,200".
                    var orgs = control.ToList().Select(gb => gb.OrgId);
                    // String values are quote-escaped before they are embedded. The organisation
                    // list is built from converted longs.
                    string updateSql = $@"
UPDATE T_SAL_EXPQTYCONTROLENTRY 
SET FCONTROLENABLE='1' ,
FCONTROLTIME='{EscapeSqlValue(configure.ControlTime)}' ,
FCONTROLLEVEL='{EscapeSqlValue(configure.ControlLevel)}' ,FORGIDS='{String.Join(",", orgs)}' 
WHERE FCONTROLBILL='{EscapeSqlValue(controlBill)}'";
                    updateSqls.Add(updateSql);
                }

                // 生成填表方式
                var count = lst.Where(p => p.ControlLevel != "NONE" && p.ControlTime != "NONE").GroupBy(b => b.CountBill);
                // The counting groups use the same "NONE" filter but group by a different key.
                // Each group yields one UPDATE on the out table and one on the in table.
                foreach (var countBill in count)
                {
                    // Only the first row of the group supplies the bill status written to both
                    // tables.
                    var configure = countBill.FirstOrDefault();
                    var countFid = configure.CountBill;
                    if (countFid == "SAL_ORDER")
                    {
                        countFid = "SAL_SaleOrder";
                    }
                    // Enables the matching out-bill entry and sets its status.
                    var updateSql = $"UPDATE T_SAL_EXPQTYOUTENTRY SET FOUTISENABLE='1', FOUTBILLSTATUS='{EscapeSqlValue(configure.CountBillStatus)}' WHERE FCONTROLBILL='{EscapeSqlValue(countFid)}'";
                    updateSqls.Add(updateSql);
                    // Enables the matching in-bill entry and sets the same status.
                    updateSql = $"UPDATE T_SAL_EXPQTYINENTRY SET FINISENABLE='1' , FINBILLSTATUS='{EscapeSqlValue(configure.CountBillStatus)}' WHERE FCONTROLBILL='{EscapeSqlValue(countFid)}'";
                    updateSqls.Add(updateSql);
                }
            }

            #region 隐藏消息中心
            // 切换按钮规则，并不影响消息中心本身
            string noticeSql = "UPDATE T_META_CONSOLEDETAIL SET FVISIBLE = 29 WHERE FDETAILFUNCID = '5ad58b13079062'";
            // Together with the statement above, these change FVISIBLE on three console detail
            // rows identified by fixed function ids. They are queued whether or not any migration
            // rows existed.
            string noticeSql2 = "UPDATE T_META_CONSOLEDETAIL SET FVISIBLE = 29 WHERE FDETAILFUNCID = '5a4edb8f29fd7f'";
            string noticeSql3 = "UPDATE T_META_CONSOLEDETAIL SET FVISIBLE = 0 WHERE FDETAILFUNCID = '0050569434bb998b11e350b821dae77a'";
            updateSqls.Add(noticeSql);
            updateSqls.Add(noticeSql2);
            updateSqls.Add(noticeSql3);
            #endregion

            #region 原消息已经切换为新消息

            // Rewrites the service row with FACTIONID 138 to the expected-quantity service.
            // IsEnableExpQty later checks for the FNAME value written here.
            string expectQtyGetQtySql = @"
UPDATE T_MDL_FORMBUSINESS 
SET FNAME='GetExpectQtyService',
FSETCOMPONENT =' ',
FRUNCOMPONENT='IxbeNo.SCM.Business.DynamicForm.ExpectQty.GetExpectQtyService,IxbeNo.SCM.Business.DynamicForm'
WHERE FACTIONID = 138";
            // The localised description is loaded first and then quote-escaped, because it is
            // embedded inside a quoted SQL literal.
            string expectQtyGetQty2Sql = $@"
UPDATE T_MDL_FORMBUSINESS_L SET FDESC='{EscapeSqlValue(ResManager.LoadKDString("获取预计可发量", "002405000004065", SubSystemType.SCM))}', FSYNTAX=' ' WHERE FACTIONID=138 AND FLOCALEID =2052";
            updateSqls.Add(expectQtyGetQtySql);
            updateSqls.Add(expectQtyGetQty2Sql);
            // Rewrites the service row with FACTIONID 150 to the expected-quantity check service,
            // with both its designer and runtime components.
            string expectCheckSql = @"
UPDATE T_MDL_FORMBUSINESS 
SET FNAME='ExpectQtyCheckService',
FSETCOMPONENT ='Kingdee.BOS.DomainModelDesigner.ServiceDesigner.BussinessServiceCheckExpQty,Kingdee.BOS.DomainModelDesigner',
FRUNCOMPONENT='IxbeNo.SCM.App.Core.ExpectQty.ExpectQtyCheckService,IxbeNo.SCM.App.Core'
WHERE FACTIONID = 150";
            // Sets the description text of that action for one locale, escaped the same way as
            // above.
            string expectCheck2Sql = $@"
UPDATE T_MDL_FORMBUSINESS_L SET FDESC='{EscapeSqlValue(ResManager.LoadKDString("预计可发量校验服务", "002405000004066", SubSystemType.SCM))}', FSYNTAX=' ' WHERE FACTIONID=150 AND FLOCALEID =2052";
            updateSqls.Add(expectCheckSql);
            updateSqls.Add(expectCheck2Sql);
            #endregion


            // Returns whether the ExecuteBatch result is greater than zero.
            return DBServiceHelper.ExecuteBatch(ctx, updateSqls) > 0;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal. For example,
        /// "a'b" becomes "a''b". Null is returned as null, and interpolation renders it as empty
        /// text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 预计可发量是否已启用
        /// </summary>
        /// <returns></returns>
        public static bool IsEnableExpQty(Context ctx)
        {
            // Looks for the FNAME that SwitchToExpectQty writes to the FACTIONID 138 row, so a
            // successful switch makes this method return true.
            string sql = string.Format(@"SELECT 1 FROM T_MDL_FORMBUSINESS WHERE FACTIONID = 138 AND FNAME='GetExpectQtyService'");
            // The 0 argument is supplied as the fallback value for the scalar read.
            int result = DBServiceHelper.ExecuteScalar<int>(ctx, sql, 0);
            // Any positive scalar counts as enabled.
            return result > 0 ? true : false;
        }

        /// <summary>
        /// 预计应发单据业务流程设置
        /// </summary>
        public class ExpectQtyBillSetting
        {
            /// <summary>
            /// The lists start empty, so GetInstance only needs to replace them when selections
            /// exist.
            /// </summary>
            public ExpectQtyBillSetting()
            {
                this.OrgIds = new List<long>();
                this.BillTypeIds = new List<string>();
            }
            /// <summary>
            /// The form id that GetExpectQtyBillSettingByFormId compares against.
            /// </summary>
            public string Bill { get; set; }
            public string BillStatus { get;set; }
            public List<long> OrgIds { get; set; }
            public List<string> BillTypeIds { get; set; }
            public KeyFieldProp BillEntry { get; set; }
            /// <summary>
            /// Parsed from a five-part string. When the string was short, this is the default
            /// struct and IsEmpty returns true.
            /// </summary>
            public DbFieldTableSuffixPKey ExpectField { get; set; }
            public DbFieldTableSuffixPKey WriteBackField1 { get; set; }
            public DbFieldTableSuffixPKey WriteBackField2 { get; set; }
            public DbFieldTableSuffixPKey WriteBackField3 { get; set; }
            public DbFieldTableSuffixPKey WriteBackField4 { get; set; }
            public DbFieldTableSuffixPKey WriteBackField5 { get; set; }
            public DbFieldTableSuffixPKey WriteBackField6 { get; set; }
            /// <summary>
            /// These three values are copied from BillEntry.Key, DbField and PropName when the
            /// setting is built.
            /// </summary>
            public string EntryKey { get; set; }
            public string EntryTable { get; set; }
            public string EntryName { get; set; }
            public bool IsEnable { get; set; }
            public bool IsOriginalBill { get; set; }
            public bool IsPreset { get; set; }
            public bool IsStockBill { get; set; }
            /// <summary>
            /// "OUT" for settings built from FOutEntity and "IN" for those built from FInEntity.
            /// </summary>
            public string ExpectType { get; set; }
            public string RunComponent { get; set; }
        }

        /// <summary>
        /// 预计可发量单据控制设置
        /// </summary>
        public class ExpectControlSetting
        {
            /// <summary>
            /// As with ExpectQtyBillSetting, the lists start empty rather than null.
            /// </summary>
            public ExpectControlSetting()
            {
                this.OrgIds = new List<long>();
                this.BillTypeIds = new List<string>();
            }
            public string ControlBill { get; set; }
            public string ControlTime { get; set; }
            public string ControlLevel { get; set; }
            public string ControlStockDirection { get; set; }
            public bool ControlEnableDoubleCheck { get; set; }
            public KeyFieldProp ControlEntryKeyFieldProp { get; set; }
            public bool ControlEnable { get; set; }
            public bool ControlIgnoreMinusStock { get; set; }
            public bool OnlyCurrentRow { get; set; }
            public bool DynamicCheckLot { get; set; }
            public List<long> OrgIds { get; set; }
            public List<string> BillTypeIds { get; set; }
            public KeyFieldProp BillNoKeyFieldProp { get; set; }
            public KeyFieldProp StockOrgKeyFieldProp { get; set; }
            public KeyFieldProp MaterialKeyFieldProp { get; set; }
            public KeyFieldProp BaseUnitIdKeyFieldProp { get; set; }
            public KeyFieldProp BaseQtyKeyFieldProp { get; set; }
            public KeyFieldProp StockKeyFieldProp { get; set; }
            public KeyFieldProp StockLocKeyFieldProp { get; set; }
            public KeyFieldProp StockStatusKeyFieldProp { get; set; }
            public KeyFieldProp AuxPropKeyFieldProp { get; set; }
            public KeyFieldProp BomKeyFieldProp { get; set; }
            public KeyFieldProp LotKeyFieldProp { get; set; }
            public KeyFieldProp OwnerTypeKeyFieldProp { get; set; }
            public KeyFieldProp OwnerKeyFieldProp { get; set; }
            public KeyFieldProp KeeperTypeKeyFieldProp { get; set; }
            public KeyFieldProp KeeperKeyFieldProp { get; set; }
            public KeyFieldProp MtoNoKeyFieldProp { get; set; }
            public KeyFieldProp ProduceDateKeyFieldProp { get; set; }
            public KeyFieldProp ExpiryDateKeyFieldProp { get; set; }
            public KeyFieldProp CustomerKeyFieldProp { get; set; }
            public KeyFieldProp ReqDateFieldProp { get; set; }
            public KeyFieldProp MainQtyField { get; set; }
            public KeyFieldProp OutputUnitId { get; set; }
            public KeyFieldProp OutputInv { get; set; }
            public KeyFieldProp OutputExpectIn { get; set; }
            public KeyFieldProp OutputExpectOut { get; set; }
            public KeyFieldProp OutputExpectQty { get; set; }
            public string BillRange { get; set; }

            /// <summary>
            /// Builds dimension flags from this bill's field mappings rather than from the
            /// system-wide header. A dimension is checked only when its mapped Key is non-empty,
            /// while material, base unit and stock unit are always checked. For example, a
            /// LotKeyFieldProp parsed from "FLot,T,P" sets CheckFLot to true, and an empty mapping
            /// leaves it false.
            /// </summary>
            public AvaSysArg GetAvaSysArg()
            {
                // The KeyFieldProp values are structs, so reading .Key never dereferences null. A
                // mapping that was never parsed just has a null Key.
                AvaSysArg avaSysArg = new AvaSysArg()
                {
                    CheckFStockOrgId = !ObjectUtils.IsNullOrEmpty(this.StockOrgKeyFieldProp.Key),
                    CheckFMasterId = true,
                    CheckFBaseUnitId = true,
                    CheckFStockUnitId = true,
                    CheckFAuxPropId = !ObjectUtils.IsNullOrEmpty(this.AuxPropKeyFieldProp.Key),
                    CheckFBomId = !ObjectUtils.IsNullOrEmpty(this.BomKeyFieldProp.Key),
                    CheckFMtoNo = !ObjectUtils.IsNullOrEmpty(this.MtoNoKeyFieldProp.Key),
                    CheckFStockId = !ObjectUtils.IsNullOrEmpty(this.StockKeyFieldProp.Key),
                    CheckFStockLocId = !ObjectUtils.IsNullOrEmpty(this.StockLocKeyFieldProp.Key),
                    CheckFLot = !ObjectUtils.IsNullOrEmpty(this.LotKeyFieldProp.Key),
                    CheckFProduceDate = !ObjectUtils.IsNullOrEmpty(this.ProduceDateKeyFieldProp.Key),
                    CheckFExpiryDate = !ObjectUtils.IsNullOrEmpty(this.ExpiryDateKeyFieldProp.Key),
                    CheckFStockStatusId = !ObjectUtils.IsNullOrEmpty(this.StockStatusKeyFieldProp.Key),
                    CheckFOwnerTypeId = !ObjectUtils.IsNullOrEmpty(this.OwnerTypeKeyFieldProp.Key),
                    CheckFKeeperTypeId = !ObjectUtils.IsNullOrEmpty(this.KeeperTypeKeyFieldProp.Key),
                    CheckFOwnerId = !ObjectUtils.IsNullOrEmpty(this.OwnerKeyFieldProp.Key),
                    CheckFKeeperId = !ObjectUtils.IsNullOrEmpty(this.KeeperKeyFieldProp.Key)
                };
                return avaSysArg;
            }
        }


        /// <summary>
        /// Holds a field's key, database field and property name, parsed from a three-part comma
        /// string. The default value has all three fields null.
        /// </summary>
        public struct KeyFieldProp
        {
            public string Key;
            public string DbField;
            public string PropName;

            public KeyFieldProp(string key, string dbField, string propName)
            {
                this.Key = key;
                this.DbField = dbField;
                this.PropName = propName;
            }

            /// <summary>
            /// True only when all three parts are blank, so a value with only a Key is not empty.
            /// </summary>
            public bool IsEmpty()
            {
                return ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Key)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DbField)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.PropName);
            }
        }

        /// <summary>
        /// Holds a five-part field mapping. The field order matches the order of parts in the
        /// comma-separated source string.
        /// </summary>
        public struct DbFieldTableSuffixPKey
        {
            public string DbField;
            public string Table;
            public string Suffix;
            public string Pkey;
            public string Key;

            public DbFieldTableSuffixPKey(string dbField, string table, string suffix, string pkey, string key)
            {
                this.DbField = dbField;
                this.Table = table;
                this.Suffix = suffix;
                this.Pkey = pkey;
                this.Key = key;
            }

            /// <summary>
            /// True only when all five parts are blank, as for the default struct produced by a
            /// short source string.
            /// </summary>
            public bool IsEmpty()
            {
                return ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Table)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DbField)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Suffix)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Pkey)
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Key);
            }
        }

        /// <summary>
        /// A set of per-dimension switches. Every member is a bool, so the shallow clone below
        /// yields a fully independent copy.
        /// </summary>
        public class AvaSysArg : ICloneable
        {
            /// <summary>
            /// Starts with every flag false. Callers then set the dimensions they need.
            /// </summary>
            public AvaSysArg()
                : this(false)
            {
            }
            /// <summary>
            /// Sets all seventeen flags to the same value, so new AvaSysArg(true) checks every
            /// dimension.
            /// </summary>
            public AvaSysArg(bool enableAll)
            {
                this.CheckFStockOrgId = enableAll;
                this.CheckFMasterId = enableAll;
                this.CheckFBaseUnitId = enableAll;
                this.CheckFStockUnitId = enableAll;
                this.CheckFAuxPropId = enableAll;
                this.CheckFBomId = enableAll;
                this.CheckFMtoNo = enableAll;
                this.CheckFStockId = enableAll;
                this.CheckFStockLocId = enableAll;
                this.CheckFLot = enableAll;
                this.CheckFProduceDate = enableAll;
                this.CheckFExpiryDate = enableAll;
                this.CheckFStockStatusId = enableAll;
                this.CheckFOwnerTypeId = enableAll;
                this.CheckFKeeperTypeId = enableAll;
                this.CheckFOwnerId = enableAll;
                this.CheckFKeeperId = enableAll;
            }

            /// <summary>
            /// 是否检查库存组织
            /// </summary>
            public bool CheckFStockOrgId { get; set; }
            /// <summary>
            /// 是否检查物料
            /// </summary>
            public bool CheckFMasterId { get; set; }
            /// <summary>
            /// 是否检查基本单位
            /// </summary>
            public bool CheckFBaseUnitId { get; set; }
            /// <summary>
            /// 是否检查单据单位
            /// </summary>
            public bool CheckFStockUnitId { get; set; }
            /// <summary>
            /// 是否检查辅助属性
            /// </summary>
            public bool CheckFAuxPropId { get; set; }
            /// <summary>
            /// 是否检查BOM版本
            /// </summary>
            public bool CheckFBomId { get; set; }
            /// <summary>
            /// 是否检查项目
            /// </summary>
            public bool CheckFMtoNo { get; set; }
            /// <summary>
            /// 是否检查库存
            /// </summary>
            public bool CheckFStockId { get; set; }
            /// <summary>
            /// 是否检查仓位
            /// </summary>
            public bool CheckFStockLocId { get; set; }
            /// <summary>
            /// 是否检查批号
            /// </summary>
            public bool CheckFLot { get; set; }
            /// <summary>
            /// 是否检查生产日期
            /// </summary>
            public bool CheckFProduceDate { get; set; }
            /// <summary>
            /// 是否检查失效日期
            /// </summary>
            public bool CheckFExpiryDate { get; set; }
            /// <summary>
            /// 是否检查库存状态
            /// </summary>
            public bool CheckFStockStatusId { get; set; }
            /// <summary>
            /// 是否检查货主类型
            /// </summary>
            public bool CheckFOwnerTypeId { get; set; }
            /// <summary>
            /// 是否检查保管者类型
            /// </summary>
            public bool CheckFKeeperTypeId { get; set; }
            /// <summary>
            /// 是否检查货主
            /// </summary>
            public bool CheckFOwnerId { get; set; }
            /// <summary>
            /// 是否检查保管者
            /// </summary>
            public bool CheckFKeeperId { get; set; }

            /// <summary>
            /// Used by the CustomAvaSysArgs getter, so the caller gets its own copy to modify.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }
    }
}
