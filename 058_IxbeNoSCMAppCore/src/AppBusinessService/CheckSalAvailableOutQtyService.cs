/*
 * Decides, for a sales-type bill and operation, whether an available-out-quantity check applies,
 * then gathers which bill fields that check reads. Sale system parameters drive every step:
 * PreparePropertys adds their configured field keys to the load list, and CanCheck matches them
 * against the form and operation. CanCheck also sets billFormId and operateName, which
 * GetConfigItems later uses to build a role-to-field dictionary. SetFieldNameParam turns that
 * dictionary into entity property names. DoActionBatch runs CanCheck first and stores the batch
 * entities and context only when it passes, before calling DoCheckAvailableQty.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.Args;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 检查销售订单和发货通知单可出数量服务插件
    /// </summary>
    [System.ComponentModel.Description("检查销售订单和发货通知单可出数量服务插件")]
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// Entities of the current batch, assigned in DoActionBatch only after CanCheck returns
        /// true.
        /// </summary>
        private ExtendedDataEntity[] entities = null;
        /// <summary>
        /// Context taken from the batch arguments; GetConfigItems and CreateTmpTable use it rather
        /// than this.Context.
        /// </summary>
        private Context uContex = null;
        private DataTable t_tmpTable = null;
        private string tmpTableForSummaryAvbQTY = null;
        private string tmpTableForMatchData = null;
        /// <summary>
        /// 统计明细库存时,引用调整数据临时表(多个计划单行关联同一调拨单,计划单可出库存取的是调整后的)数量
        /// </summary>
        private int tableRefCount = 0;
        /// <summary>
        /// Read from the "IsOrderChange" option at the start of DoActionBatch; when true, CanCheck
        /// accepts any parameter row for the form whatever its control time.
        /// </summary>
        private bool isOrderChange = false;
        /// <summary>
        /// Both are set by CanCheck; GetConfigItems filters parameter rows by billFormId, so
        /// CanCheck must have run first.
        /// </summary>
        private string billFormId, operateName;

        /// <summary>
        /// Runs the service at the AfterShowPageAction point.
        /// </summary>
        public override int ActionPoint
        {
            get
            {
                return Convert.ToInt32(Kingdee.BOS.Core.Enums.BOSEnums.Enu_ServiceActionPoint.AfterShowPageAction);
            }
        }

        /// <summary>
        /// Returns true to ask for batch processing, which is handled by the DoActionBatch override
        /// below.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fills the instance field-name members from the dictionary built by GetConfigItems.
        /// sEntity, sORMName and sStockDirect are copied as they are, with a missing key giving an
        /// empty string; the others are resolved to entity property names through
        /// GetFieldNameParam.
        /// </summary>
        private void SetFieldNameParam(IDictionary<string, string> fieldDict, BusinessInfo bizInfo)
        {
            this.sEntity = fieldDict.ContainsKey("sEntity") ? fieldDict["sEntity"] : "";
            this.sORMName = fieldDict.ContainsKey("sORMName") ? fieldDict["sORMName"] : "";
            this.sStockDirect = fieldDict.ContainsKey("sStockDirect") ? fieldDict["sStockDirect"] : "";
            this.sMaterialId = GetFieldNameParam(fieldDict, bizInfo, "sMaterialId");
            this.sOrgId = GetFieldNameParam(fieldDict, bizInfo, "sOrgId");
            this.sObjAuxPropId = GetFieldNameParam(fieldDict, bizInfo, "sObjAuxPropId");
            string sObjStock = GetFieldNameParam(fieldDict, bizInfo, "sObjStock");
            // The "_Id" suffix is added only when the stock field resolved; for a property
            // "StockId", sStock becomes "StockId_Id" while sObjStock keeps "StockId". An
            // unresolved field leaves sStock empty.
            this.sStock = ObjectUtils.IsNullOrEmpty(sObjStock) ? string.Empty : (sObjStock + "_Id");
            this.sObjStock = sObjStock;
            this.sObjStockLocID = GetFieldNameParam(fieldDict, bizInfo, "sObjStockLocID");
            this.sMtoNo = GetFieldNameParam(fieldDict, bizInfo, "sMtoNo");
            this.sBom = GetFieldNameParam(fieldDict, bizInfo, "sBom");
            string sLot = GetFieldNameParam(fieldDict, bizInfo, "sLot");
            // The same lot property gives both a "_Text" name (sLot) and an "_Id" name (sLotId);
            // both stay empty when no lot field is configured.
            this.sLot = ObjectUtils.IsNullOrEmpty(sLot) ? string.Empty : (sLot + "_Text");
            this.sLotId = ObjectUtils.IsNullOrEmpty(sLot) ? string.Empty : (sLot + "_Id");
            this.sProduceDate = GetFieldNameParam(fieldDict, bizInfo, "sProduceDate");
            this.sExpiryDate = GetFieldNameParam(fieldDict, bizInfo, "sExpiryDate");
            string sStockStatus = GetFieldNameParam(fieldDict, bizInfo, "sStockStatus");
            // Stock status follows the same rule as stock: "_Id" is appended only to a resolved
            // name.
            this.sStockStatus = ObjectUtils.IsNullOrEmpty(sStockStatus) ? string.Empty : (sStockStatus + "_Id");
            this.sOwnerType = GetFieldNameParam(fieldDict, bizInfo, "sOwnerType");
            this.sOwner = GetFieldNameParam(fieldDict, bizInfo, "sOwner");
            this.baseunitQty = GetFieldNameParam(fieldDict, bizInfo, "baseunitQty");
            this.billNoField = GetFieldNameParam(fieldDict, bizInfo, "billNoField");
        }
        /// <summary>
        /// 获取数据字段属性名
        /// </summary>
        private string GetFieldNameParam(IDictionary<string, string> fieldDict, BusinessInfo bizInfo, string key)
        {
            string fieldName = string.Empty;
            try
            {
                // Any exception here, for example from a role key missing in the dictionary or a
                // key that does not resolve to a field, is caught below and gives an empty string.
                fieldName = bizInfo.GetField(fieldDict[key]).PropertyName;
            }
            catch (Exception)
            {
                fieldName = string.Empty;
            }
            return fieldName;
        }

        /// <summary>
        /// 追加加载字段属性项
        /// </summary>
        /// <param name="fieldKeys"></param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            string srcBillId = this.FullBusinessInfo.GetForm().Id;
            // Sale order forms are stored under "SAL_ORDER" in the parameters, so the form id is
            // mapped before matching rows.
            srcBillId = StringUtils.EqualsIgnoreCase(srcBillId, "SAL_SALEORDER") ? "SAL_ORDER" : srcBillId;
            IxbeNo.SCM.Contracts.ICommonService service = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
            // "All" fetches parameter rows regardless of organization, so fields configured for
            // any organization are loaded.
            List<DynamicObject> list = service.GetSaleSystemParameters(this.Context, "All");
            if (list != null)
            {
                // Each column projected here becomes a property of the anonymous type. The
                // reflection loop below reads every property, so adding a column here adds it to
                // the load list.
                var data = from s in list
                           where StringUtils.EqualsIgnoreCase(Convert.ToString(s["FBILLFORMID"]), srcBillId)
                           select new
                           {
                               FSTOCKIDFIELD = s["FSTOCKIDFIELD"],
                               FSTOCKLOCIDFIELD = s["FSTOCKLOCIDFIELD"],
                               FKEEPERTYPEIDFIELD = s["FKEEPERTYPEIDFIELD"],
                               FKEEPERIDFIELD = s["FKEEPERIDFIELD"],
                               FOWNERTYPEFIELD = s["FOWNERTYPEFIELD"],
                               FOWNERIDFIELD = s["FOWNERIDFIELD"],
                               FMATERIALIDFIELD = s["FMATERIALIDFIELD"],
                               FAUXPROPIDFIELD = s["FAUXPROPIDFIELD"],
                               FMTONOFIELD = s["FMTONOFIELD"],
                               FBOMIDFIELD = s["FBOMIDFIELD"],
                               FLOTIDFIELD = s["FLOTIDFIELD"],
                               FPRODUCEDATEFIELD = s["FPRODUCEDATEFIELD"],
                               FEXPIREDATEFIELD = s["FEXPIREDATEFIELD"],
                               FSTOCKSTATUSIDFIELD = s["FSTOCKSTATUSIDFIELD"],
                               FBASEUNITIDFIELD = s["FBASEUNITIDFIELD"],
                               FBILLBASEQTYFIELD = s["FBILLBASEQTYFIELD"],
                               FBILLNOFIELD = s["FBILLNOFIELD"],
                               FSTOCKORGIDFIELD = s["FSTOCKORGIDFIELD"]
                           };
                if (data != null && data.Count() > 0)
                {
                    string formField = string.Empty;
                    foreach (var item in data)
                    {
                        var type = item.GetType();
                        foreach (var propInfo in type.GetProperties())
                        {
                            var propValue = propInfo.GetValue(item, null);
                            // Null or blank values are skipped, so unconfigured columns add
                            // nothing.
                            formField = propValue != null ? Convert.ToString(propValue) : string.Empty;
                            if (!string.IsNullOrWhiteSpace(formField))
                            {
                                if (!fieldKeys.Contains(formField))//已经包含的业务对象就不需要重复添加了
                                {
                                    fieldKeys.Add(formField);
                                }
                            }
                        }
                    }
                }
            }
            // Transfer-direction fields are requested for every form except sale order and
            // delivery notice.
            if (!StringUtils.EqualsIgnoreCase(srcBillId, "SAL_ORDER") && !StringUtils.EqualsIgnoreCase(srcBillId, "SAL_DELIVERYNOTICE"))
            {
                fieldKeys.Add("FTransferDirect");
                fieldKeys.Add("FStockDirect");
            }
            if (StringUtils.EqualsIgnoreCase(srcBillId, "SAL_ORDER"))
            {
                fieldKeys.Add("FBusinessType");
            }
            if (StringUtils.EqualsIgnoreCase(srcBillId, "SAL_OUTSTOCK"))
            {
                fieldKeys.Add("FReserveEntryId");
            }
            // Delivery notices also load split-lock, backup stock and location, bill type and
            // source table fields.
            if (StringUtils.EqualsIgnoreCase(srcBillId, "SAL_DELIVERYNOTICE"))
            {
                fieldKeys.Add("FSplitLockEntryId");
                fieldKeys.Add("FBackupStockId");
                fieldKeys.Add("FBackupStockLocId");
                fieldKeys.Add("FBillTypeId");
                fieldKeys.Add("FSTableName");
            }
            if (StringUtils.EqualsIgnoreCase(srcBillId, "STK_TransferDirect"))
            {
                fieldKeys.Add("FSrcStockId");
                fieldKeys.Add("FSrcStockLocId");
            }
            // FSOEntryId is requested for every form before the base class processes the list.
            fieldKeys.Add("FSOEntryId");
            base.PreparePropertys(fieldKeys);
        }
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // Read first because CanCheck relies on isOrderChange when choosing parameter rows.
            e.Option.TryGetVariableValue<bool>("IsOrderChange", ref isOrderChange);//单据变更识别
            // Clears the ignore-interaction flag on the option before any check runs.
            OperateOptionExt.SetIgnoreInteractionFlag(e.Option, false);
            if (!this.CanCheck(e))
            {
                return;
            }
            // Batch state is stored, and the temp table name list is reset, only after CanCheck
            // passes; DoCheckAvailableQty then works on these values.
            entities = e.DataEntities;
            uContex = e.Context;
            this.selfTempTableNameList.Clear();
            this.DoCheckAvailableQty(e);
        }
        /// <summary>
        /// Returns whether a matching parameter row exists for this form and operation. The checks
        /// run in this order: the ignore option, then a STRAIGHT business type, then parameter
        /// matching. billFormId and operateName are set only when the first two checks do not
        /// return early.
        /// </summary>
        private bool CanCheck(AppBusinessServiceArgs e)
        {
            bool settingApplies = false;
            bool ignoreChk = false;
            // 是否忽略检查标识位
            e.Option.TryGetVariableValue<bool>("IgnoreCheckSalAvailableQty", ref ignoreChk);
            if (ignoreChk)
            {
                return settingApplies;
            }
            // The business type is checked only when the form has an FBusinessType field, so forms
            // without it skip this step.
            if (e.DataEntities.Any())
            {
                // 判断是否有业务类型字段防止在插件中报错
                if (e.FullBusinessInfo.GetFieldList().Any(f => StringUtils.EqualsIgnoreCase(f.FieldName, "FBusinessType")))
                {
                    // Only the first entity's business type is read, so a batch whose first row is
                    // STRAIGHT is skipped as a whole.
                    DynamicObject entity = e.DataEntities[0].DataEntity;
                    // 获取字段
                    Field field = e.FullBusinessInfo.GetField("FBusinessType");
                    var busType = field != null ? this.GetValueFromDynamicObjectByPropName<string>(entity, field.PropertyName) : "";
                    if (StringUtils.EqualsIgnoreCase(busType, "STRAIGHT"))
                    {
                        return false;
                    }
                }
            }
            string formId = e.FullBusinessInfo.GetForm().Id;
            var opertion = e.FormOperation.Operation;
            string _billFormId = string.Empty;
            // Any operation other than save, submit or audit keeps the code "NONE".
            string equavOperateCode = "NONE";
            switch (formId.ToUpperInvariant())
            {
                case "SAL_SALEORDER":
                    _billFormId = "SAL_ORDER";
                    break;
                case "SAL_AVAILABLEQUERY":
                    _billFormId = "SAL_DELIVERYREPORT";
                    break;
            }
            billFormId = ObjectUtils.IsNullOrEmpty(_billFormId) ? formId : _billFormId;
            switch (opertion.ToUpperInvariant())
            {
                case "SAVE":
                    equavOperateCode = "SAVE";
                    break;
                case "SUBMIT":
                    equavOperateCode = "SUBMIT";
                    break;
                case "AUDIT":
                    equavOperateCode = "AUDIT";
                    break;
            }
            operateName = equavOperateCode;
            IxbeNo.SCM.Contracts.ICommonService service = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
            List<DynamicObject> list = service.GetSaleSystemParameters(this.Context, "All");
            if (list != null)
            {
                // A row matches when it belongs to billFormId and either its control time equals
                // the operation, or double check is "1" and its control time is not "NONE".
                // Example: a row with control time AUDIT and double check "1" matches a SAVE
                // operation.
                var data = list.Where(s => StringUtils.EqualsIgnoreCase(System.Convert.ToString(s["FBILLFORMID"]), billFormId)
                                    && (System.Convert.ToString(s["FCONTROLTIME"]) == equavOperateCode || (System.Convert.ToString(s["FEnableDoubleCheck"]) == "1" && System.Convert.ToString(s["FCONTROLTIME"]) != "NONE")));
                // For an order change, the operation filter is dropped and any row for the form
                // counts.
                if (isOrderChange)
                {
                    data = list.Where(s => StringUtils.EqualsIgnoreCase(System.Convert.ToString(s["FBILLFORMID"]), billFormId));
                }
                // An empty match gives false; a null parameter list also leaves the result false.
                if (data == null || data.Count() == 0)
                {
                    settingApplies = false;
                }
                else
                {
                    settingApplies = true;
                }
            }
            return settingApplies;
        }
        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTmpTable(AppBusinessServiceArgs e)
        {
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            string temporaryTableName = dbService.CreateTemporaryTableName(this.uContex);
            if (!this.selfTempTableNameList.Contains(temporaryTableName))
            {
                this.selfTempTableNameList.Add(temporaryTableName);
            }
        }
        /// <summary>
        /// 从配置信息中获取参数
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetConfigItems(BusinessInfo bizInfo, IxbeNo.SCM.Contracts.ICommonService commonService, long mainOrgId)
        {
            Dictionary<string, string> configItems = new Dictionary<string, string>();
            List<DynamicObject> list = commonService.GetSaleSystemParameters(this.uContex, System.Convert.ToString(mainOrgId));
            if (list != null)
            {
                var data = from c in list
                           where StringUtils.EqualsIgnoreCase(System.Convert.ToString(c["FBILLFORMID"]), billFormId)
                           select c;
                foreach (var c in data)
                {
                    string keyField = ((Object)c["FMATERIALIDFIELD"]).ToString().ToUpper();
                    // The configured material field is found by a case-insensitive element key.
                    // Its entity supplies sEntity and sORMName, so the checked entry is the one
                    // that holds the material.
                    var fieldObj = bizInfo.Elements.FirstOrDefault(e => StringUtils.EqualsIgnoreCase(e.Key, keyField)) as Field;
                    var entKey = fieldObj.Entity.Key;
                    var entName = fieldObj.Entity.EntryName;
                    relyBillName = System.Convert.ToString(c["FDELIQTYFROM"]);
                    AddOrSetDictionaryItem(configItems, "sEntity", entKey);
                    AddOrSetDictionaryItem(configItems, "sORMName", entName);
                    AddOrSetDictionaryItem(configItems, "sStockDirect", c["FSTOCKDIRECTFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sMaterialId", c["FMATERIALIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sOrgId", c["FSTOCKORGIDFIELD"]);
                    // sStock and sObjStock, and below sLot and sLotId, take the same column;
                    // SetFieldNameParam derives their different suffixed names.
                    AddOrSetDictionaryItem(configItems, "sStock", c["FSTOCKIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sObjStock", c["FSTOCKIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sObjStockLocID", c["FSTOCKLOCIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sObjAuxPropId", c["FAUXPROPIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sMtoNo", c["FMTONOFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sBom", c["FBOMIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sLot", c["FLOTIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sLotId", c["FLOTIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sProduceDate", c["FPRODUCEDATEFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sExpiryDate", c["FEXPIREDATEFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sStockStatus", c["FSTOCKSTATUSIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sOwnerType", c["FOWNERTYPEFIELD"]);
                    AddOrSetDictionaryItem(configItems, "sOwner", c["FOWNERIDFIELD"]);
                    AddOrSetDictionaryItem(configItems, "baseunitQty", c["FBILLBASEQTYFIELD"]);
                    AddOrSetDictionaryItem(configItems, "billNoField", c["FBILLNOFIELD"]);
                    AddOrSetDictionaryItem(configItems, "WaitQtyByTransfer", c["FWAITQTYBYTRANSFER"]);
                }
            }
            return configItems;
        }
        /// <summary>
        /// Adds the key when it is absent, and replaces an existing value only if that value is
        /// blank; null becomes "". Example: a first row gives "" and a second gives "FLot", so
        /// "FLot" is stored. If the first gives "FLot" and the second "FLot2", "FLot" is kept.
        /// </summary>
        private void AddOrSetDictionaryItem(Dictionary<string, string> origin, string key, object value)
        {
            string val = value == null ? "" : value.ToString();
            if (!origin.ContainsKey(key))
            {
                origin.Add(key, val);
            }
            else if (string.IsNullOrWhiteSpace(origin[key]))
            {
                origin[key] = val;
            }
        }

        /// <summary>
        /// Returns the entity's organization object. StockOrgId is checked second, so it overrides
        /// SaleOrgId when both properties exist. The result is null when neither property exists or
        /// its value is not a DynamicObject.
        /// </summary>
        private DynamicObject GetOrgFromEntity(DynamicObject entity)
        {
            DynamicObject org = null;
            if (entity.DynamicObjectType.Properties.Contains("SaleOrgId"))
            {
                org = entity["SaleOrgId"] as DynamicObject;
            }
            if (entity.DynamicObjectType.Properties.Contains("StockOrgId"))
            {
                org = entity["StockOrgId"] as DynamicObject;
            }
            return org;
        }
    }
}
