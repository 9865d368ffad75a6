/*
 * Drives tax combinations on a bill form. It locates the bill's tax detail sub-entries and their
 * related fields, shows or hides the tax combination, tax rate and tax amount controls, filters
 * lookups with tax rule results, recomputes per-tax amounts and checks the combination on save.
 * Init fills lsTaxSubEntryEntity, the bill type, supplier, customer and material fields, and the
 * key-to-sub-entry map; every handler relies on these and does little until Init has run with a
 * View. SetIsSpecialByBillID sets IsSpecial and IsMustInputSpecial from the form id and bill type,
 * and these flags decide what AdjustUI shows, whether DataChanged runs the tax rule business
 * service and whether BeforeSave validates. On binding, InvokeCompute recomputes detail rows
 * through Compute, which reads the shared row field, and UpdateAfterBindData replays material
 * values through DataChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Business.Bill.Service.Tax;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using GlobalTax = Kingdee.BOS.Core.Globalization.Tax;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 税组合编辑插件
    /// </summary>
    public class TaxCombinationEditPlugin : AbstractBillPlugIn
    {
        #region 属性 -fields

        /// <summary>
        /// Property names read from tax detail rows and from tax rate and tax combination objects;
        /// TaxRateId_Id is the id column behind the TaxRateId reference and is what rows are
        /// matched on.
        /// </summary>
        private const string TaxRateId = "TaxRateId";
        private const string TaxRateId_Id = "TaxRateId_Id";
        private const string TaxRate = "TaxRate";
        private const string InCostPercent = "InCostPercent";
        private const string IsVat = "IsVat";
        private const string SellerWithHold = "SellerWithHold";
        private const string BuyerWithHold = "BuyerWithHold";
        private const string BD_TAXMIXENTRY = "BD_TAXMIXENTRY";
        private const string TaxBenchMark = "TaxBenchMark";
        private const string TaxBenchMarkCorrValue = "TaxBenchMarkCorrValue";
        /// <summary>
        /// Compared with the Id of a combination entry's TaxBenchMark in
        /// GetTaxBenchMarkAndtaxBenchMarkCorrValue; a match selects benchmark 0 and any other value
        /// selects benchmark 1.
        /// </summary>
        const string TBM001 = "61dbcaf32b2e4596a2b857cea8aec639";
        const string TBM002 = "d78902778db94e969604fbf464edcb31";
        const string TaxCombinationComputeDetailEntity = "BD_TAXMIXENTRY";//税额计算明细单据体表Key

        /// <summary>
        /// Value that, when found in an AR or AP bill type's BUSINESSTYPE parameter, makes
        /// SetIsSpecialByBillID set IsSpecial.
        /// </summary>
        private const string Const_BussValue_FY = "FY";
        /// <summary>
        /// 单据类型字段名
        /// </summary>		
        private const string FBILLTYPEID = "FBillTypeID";
        /// <summary>
        /// 业务类型字段名
        /// </summary>
        private const string FIN_ORM_BUSINESSTYPE = "BUSINESSTYPE";

        /// <summary>
        /// Row index that Compute writes the parent tax total to; DataChanged and InvokeCompute
        /// overwrite it, so it is shared mutable state that must be set right before Compute runs.
        /// </summary>
        public int row;//计算操作行
        /// <summary>
        /// Cache for IsUseTaxCombination: null until the system parameter is first read, then fixed
        /// for the life of this plugin instance.
        /// </summary>
        private bool? isUseTaxCombination = null;

        /// <summary>
        /// Every TaxDetailSubEntryEntity of the bill, filled by Init; it stays null until Init runs
        /// with a View, and most handlers treat null as a signal to do nothing.
        /// </summary>
        private List<TaxDetailSubEntryEntity> lsTaxSubEntryEntity;

        /// <summary>
        /// Maps the keys of fields that affect tax (combination, quantity, price, discounts, tax
        /// rate, FTaxAmount, FSellerWithholding) to their sub-entry, ignoring case; DataChanged
        /// uses it to decide whether to run the tax rule service.
        /// </summary>
        protected Dictionary<string, TaxDetailSubEntryEntity> _key2TaxDetailSubEntryEntity = new Dictionary<string, TaxDetailSubEntryEntity>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Set only when Init finds a View, so OnInitialize and AdjustUI can retry Init after a
        /// constructor call made before the View existed.
        /// </summary>
        private bool bHasInit;

        /// <summary>
        /// First BillTypeField of the bill, found by Init; its value becomes the BillType condition
        /// of the field-based tax rule parameters.
        /// </summary>
        private BillTypeField _billTypeField;

        /// <summary>
        /// Every sub-entry maps to the same field, the first base data field looking up
        /// BD_MATERIAL; stays null when the bill has no such field, which makes GetRate,
        /// SetDefaultTaxRate and UpdateAfterBindData do nothing.
        /// </summary>
        private Dictionary<TaxDetailSubEntryEntity, BaseDataField> _materialField;

        /// <summary>
        /// First field looking up BD_Supplier, or null when the bill has none.
        /// </summary>
        private BaseDataField _supplierField;

        /// <summary>
        /// First field looking up BD_Customer, or null; when both it and the supplier field exist,
        /// the customer values replace the supplier ones in the field-based parameter builders.
        /// </summary>
        private BaseDataField _customter;

        /// <summary>
        /// Backing store for TaxEntryFormBusinessService, built on first access and never rebuilt.
        /// </summary>
        private Dictionary<string, TaxRuleBusinessServiceMeta> _taxEntryFormBusinessService;

        /// <summary>
        /// Tax rule business service that DataChanged fetches once, from the first sub-entry whose
        /// field triggers it, and then reuses for every later change on any sub-entry.
        /// </summary>
        public FormBusinessService _businessService;

        /// <summary>
        /// 税组合是否需要强制录入
        /// </summary>
        private bool IsMustInputSpecial = false;

        /// <summary>
        /// 税组合获取入口
        /// </summary>
        protected TaxService svc
        {
            get
            {
                // The TaxService is created on first use and the same instance serves every later
                // rule query.
                if (_svc == null)
                {
                    _svc = new TaxService();
                }
                return _svc;
            }
        }

        private TaxService _svc;

        /// <summary>
        /// 税率基础资料元数据
        /// </summary>
        private FormMetadata _taxRateMetaData;

        /// <summary>
        /// 税率类型基础资料元数据
        /// </summary>
        private FormMetadata _taxTypeMetaData;

        /// <summary>
        /// 税率基础资料元数据
        /// </summary>
        private FormMetadata TaxRateFormMetadata
        {
            get
            {
                if (_taxRateMetaData == null)
                {
                    // Reads through the platform metadata cache with the view's context, so the
                    // View must exist before first access.
                    _taxRateMetaData = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, "BD_TaxRate");
                }
                return _taxRateMetaData;
            }
        }

        /// <summary>
        /// 税率类型基础资料元数据
        /// </summary>
        private FormMetadata TaxTypeFormMetadata
        {
            get
            {
                if (_taxTypeMetaData == null)
                {
                    _taxTypeMetaData = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, "BD_TAXTYPE");
                }
                return _taxTypeMetaData;
            }
        }

        /// <summary>
        /// All fields of the bill, captured by Init; PrepareTaxRuleConditionParamNew and
        /// DisableProxyField search it, so both need Init to have run.
        /// </summary>
        private List<Field> fieldlist;

        /// <summary>
        /// Tax rate id to its tax type object, filled by GetTaxType; only lookups where both the
        /// rate and its type loaded are stored.
        /// </summary>
        private Dictionary<string, DynamicObject> taxTypeMaps = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 税费带出规则
        /// </summary>
        private Dictionary<string, TaxRuleBusinessServiceMeta> TaxEntryFormBusinessService
        {
            get
            {
                if (_taxEntryFormBusinessService == null)
                {
                    // Collects tax rule services keyed by their tax entry key, first from field
                    // update actions and then from entity service rules; it returns as soon as the
                    // number of keys equals the number of tax sub-entries, so lsTaxSubEntryEntity
                    // must already be filled by Init.
                    _taxEntryFormBusinessService = new Dictionary<string, TaxRuleBusinessServiceMeta>();

                    foreach (var f in this.View.BusinessInfo.GetFieldList())
                    {
                        if (!ListUtils.IsEmpty(f.UpdateActions))
                        {
                            foreach (var service in f.UpdateActions)
                            {
                                if (AddTaxRuleService(service))
                                {
                                    // While keys are still missing, break leaves this field's
                                    // action list and the scan continues with the next field.
                                    if (_taxEntryFormBusinessService.Count != this.lsTaxSubEntryEntity.Count)
                                    {
                                        break;
                                    }
                                    return _taxEntryFormBusinessService;
                                }
                            }
                        }
                    }

                    // Second pass over each entry's service rules, searching both the true and the
                    // false branch of each rule.
                    var lsPriceService = new List<EntityServiceRule>();
                    foreach (var entity in this.View.BusinessInfo.Entrys)
                    {
                        lsPriceService.AddRange(entity.EntityServiceRules);
                        // The list holds only the current entry's rules because it is cleared
                        // after each entry, so sorting by Seq orders rules within one entry.
                        lsPriceService = lsPriceService.OrderBy(n => n.Seq).ToList();
                        foreach (var rule in lsPriceService)
                        {
                            foreach (var service in rule.WhenTrueBusinessServices)
                            {
                                if (AddTaxRuleService(service))
                                {
                                    // A break here skips the rest of this rule's true-branch
                                    // services, but the false branch of the same rule is still
                                    // searched.
                                    if (_taxEntryFormBusinessService.Count != this.lsTaxSubEntryEntity.Count)
                                    {
                                        break;
                                    }
                                    return _taxEntryFormBusinessService;
                                }
                            }
                            foreach (var service in rule.WhenFalseBusinessServices)
                            {
                                if (AddTaxRuleService(service))
                                {
                                    if (_taxEntryFormBusinessService.Count != this.lsTaxSubEntryEntity.Count)
                                    {
                                        break;
                                    }
                                    return _taxEntryFormBusinessService;
                                }
                            }
                        }
                        lsPriceService.Clear();
                    }

                }

                // When not every sub-entry was matched, this partial map is returned now and on
                // every later access, since the backing field is no longer null.
                return _taxEntryFormBusinessService;
            }
        }

        private bool AddTaxRuleService(FormBusinessService service)
        {
            // Returns true for any TaxRuleBusinessServiceMeta, even one whose key is already
            // present; the first service stored for a key is kept and later ones are dropped.
            if (!(service is TaxRuleBusinessServiceMeta))
            {
                return false;
            }

            var taxRuleService = service as TaxRuleBusinessServiceMeta;                

            if (!_taxEntryFormBusinessService.ContainsKey(taxRuleService.FTaxEntryKey))
            {
                _taxEntryFormBusinessService.Add(taxRuleService.FTaxEntryKey, taxRuleService);
            }              

            return true;
        }

        #endregion

        /// <summary>
        /// Init runs here and again in OnInitialize when the View was not yet available, because
        /// Init then returns without setting bHasInit.
        /// </summary>
        public TaxCombinationEditPlugin()
        {
            this.Init();
        }

        #region 重载事件-reloaded events

        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Second chance for Init once the framework has attached the View.
            if (!this.bHasInit)
            {
                this.Init();
            }
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // Re-applies control visibility and per-row enabled state when the user moves to
            // another row, so row editors follow that row's tax types.
            if (this.lsTaxSubEntryEntity != null)
            {
                AdjustUI();
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            // The special flags must be set before AdjustUI, which reads IsSpecial to choose which
            // controls to hide.
            SetIsSpecialByBillID();

            AdjustUI();

            // Recomputes the tax details of every parent row for the open modes InvokeCompute
            // accepts.
            InvokeCompute();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Replays material values for new or copied bills so their tax rules run.
            UpdateAfterBindData();            
        }

        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);

            // View state may have been rebuilt, so visibility and enabled state are applied again
            // before the material replay.
            AdjustUI();

            UpdateAfterBindData();
        }

        public override void BeforeSave(Kingdee.BOS.Core.Bill.PlugIn.Args.BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);


            // No check is made when the bill has no tax sub-entries, or when SetIsSpecialByBillID
            // marked it as must-input special.
            if (ListUtils.IsEmpty(this.lsTaxSubEntryEntity))
            {
                return;
            }
            if (IsMustInputSpecial)
            {
                return;
            }

            // The visibility of the first sub-entry's combination control stands for all
            // sub-entries; AdjustUI hides it when tax combination is off or the bill is special,
            // which also skips this check.
            var first = this.lsTaxSubEntryEntity.First();
            var control = View.GetControl(first.RelateTaxCombination);
            if (IsUseTaxCombination() && !IsSpecial && control != null && control.Visible)
            {
                StringBuilder builder = new StringBuilder();
                foreach (var subEntity in this.lsTaxSubEntryEntity)
                {
                    var entity = subEntity.ParentEntity;
                    DynamicObjectCollection itemDatas = this.Model.GetEntityDataObject(entity);
                    if (ListUtils.IsEmpty(itemDatas))
                    {
                        continue;
                    }
                    // Row numbers in the message count from 1 and this local row hides the row
                    // field; an empty combination on the third parent row reports row 3.
                    int row = 1;
                    foreach (DynamicObject item in itemDatas)
                    {
                        // Each parent row is checked for a null combination value and one message
                        // line is added per missing value; any line cancels the save and shows all
                        // lines together.
                        var value = item[View.BusinessInfo.GetField(subEntity.RelateTaxCombination).PropertyName];
                        if (value == null)
                        {
                            builder.AppendLine(string.Format(ResManager.LoadKDString("单据体{0}第{1}行税组合字段是必录项", "002012030003646", SubSystemType.BOS), entity.Name, row));
                        }
                        row++;
                    }
                }

                if (builder.Length > 0)
                {
                    e.Cancel = true;
                    this.View.ShowErrMessage(builder.ToString());
                }
            }
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
        }

        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // The changed row index is stored in the shared row field.
            this.row = e.Row;

            // Runs first so that IsSpecial reflects a new bill type before the check below.
            ChangeBillTypeID(e);

            if (!IsSpecial && !ListUtils.IsEmpty(this.lsTaxSubEntryEntity))
            {
                TaxDetailSubEntryEntity subEntity = null;
                // Only changes to fields registered in _key2TaxDetailSubEntryEntity trigger the
                // tax rule service; all other fields go straight to base.DataChanged.
                if (this._key2TaxDetailSubEntryEntity.ContainsKey(e.Field.Key))
                {
                    subEntity = this._key2TaxDetailSubEntryEntity[e.Field.Key];
                }

                if (subEntity != null)
                {
                    if (this._businessService == null)
                    {
                        // Fetched once from whichever sub-entry first triggers a change and reused
                        // afterwards for every sub-entry.
                        this._businessService = Kingdee.BOS.Core.Util.TaxRuleUtil.GetTaxRuleBusinessService(this.View.Context,subEntity);
                    }

                    // Takes the data row of the changed field's entry at e.Row and runs the cached
                    // service on it together with the field's appearance.
                    var dynamicObject = FormBusinessServiceUtil.GetActiveRow(this.View.Model, e.Field.EntityKey, e.Row);

                    FormBusinessServiceUtil.InvokeService(this.View, this.View.LayoutInfo.GetAppearance(e.Field.Key), this._businessService, e.Field.EntityKey, dynamicObject, e.Row);
                }
            }

            base.DataChanged(e);            
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (this.lsTaxSubEntryEntity == null)
            {                
                base.BeforeF7Select(e);
                return;
            }

            foreach (var subEntity in this.lsTaxSubEntryEntity)
            {
                // For the tax combination field, the tax rule service is asked for matching
                // combinations using the row's material, and the lookup list is narrowed to those
                // ids; ids 101 and 102 give the filter FTAXMIXID in (101,102), and with no rule
                // found the list stays unfiltered.
                if(subEntity.RelateTaxCombination.Equals(e.FieldKey, StringComparison.OrdinalIgnoreCase))
                {
                    TaxRuleConditionParam para = PrepareTaxRuleConditionParam(_materialField[subEntity].Key, e.Row, TaxType.TaxCombination);
                    var result = svc.GetTaxRuleResult(para, this.View.Context);
                    if (result.IsFind && result.TaxMixIds != null && result.TaxMixIds.Count > 0)
                    {
                        string str = string.Join(",", result.TaxMixIds);
                        e.ListFilterParameter.Filter = string.Format("FTAXMIXID in ({0})", str);
                    }
                }
            }
            // GetRate acts only when the field is the tax rate field of the first material-mapped
            // sub-entry, then the base handler runs.
            GetRate(e);
            base.BeforeF7Select(e);
        }

        #endregion

        #region 私方法
        /// <summary>
        /// Builds the tax rule query from the main org, form id, bill type, partner and the
        /// material at the given row, using the fields Init located. Tax categories come from the
        /// objects in the model; when such an object lacks the needed property, a subset of that
        /// base data holding only FTaxType is loaded from cache and read instead.
        /// </summary>
        private TaxRuleConditionParam PrepareTaxRuleConditionParam(string materialKey, int row, TaxType taxType = TaxType.TaxCombination)
        {
            var para = new TaxRuleConditionParam();

            var fOrgField = this.View.BillBusinessInfo.MainOrgField;
            if (fOrgField != null)
            {
                var value = this.View.Model.GetValue(fOrgField.Key);
                if (value != null)
                {
                    var dy = value as DynamicObject;
                    // A value that is not a DynamicObject gives org -1; a null value leaves
                    // MainBusinessOrg unset.
                    para.MainBusinessOrg = dy == null ? -1 : int.Parse(dy["Id"].ToString());
                }
            }

            para.TaxType = taxType;
            para.Bill = this.View.BillBusinessInfo.GetForm().Id;

            if (_billTypeField != null)
            {
                var value = this.View.Model.GetValue(_billTypeField.Key);
                para.BillType = (value != null && value is DynamicObject) ? (value as DynamicObject)["Id"].ToString() : null;
            }

            if (_supplierField != null)
            {
                para.PartnerType = PartnerType.Supplier;
                var valueObj = this.View.Model.GetValue(this._supplierField.Key);
                if (valueObj != null)
                {
                    var objValue = (DynamicObject)valueObj;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("SupplierFinance"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Supplier").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    // The supplier's tax category comes from the first row of its SupplierFinance
                    // collection.
                    para.TaxCategoryForSupplierOrCustomer = (((DynamicObjectCollection)objValue["SupplierFinance"])[0])["FTaxType_Id"].ToString();
                }
            }
            // Runs after the supplier block, so on a bill with both fields the partner type,
            // partner id and tax category all describe the customer.
            if (_customter != null)
            {
                para.PartnerType = PartnerType.Customer;
                var valueObj = this.View.Model.GetValue(this._customter.Key);
                if (valueObj != null)
                {
                    var objValue = (DynamicObject)valueObj;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("TaxType_Id"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Customer").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }
                    para.TaxCategoryForSupplierOrCustomer = objValue["TaxType_Id"].ToString();
                }
            }

            {
                // The material is read at the given row, so queries built for different rows of
                // one bill differ only in material and its tax category.
                var valueObj = (DynamicObject)this.View.Model.GetValue(materialKey, row);
                if (valueObj != null)
                {
                    para.Material = valueObj["Id"].ToString();
                    if (!valueObj.DynamicObjectType.Properties.ContainsKey("MaterialBase"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_MATERIAL").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        valueObj = this.LoadSingle(valueObj["Id"], businessInfo);
                    }
                    para.TaxCategoryForMaterial = (((DynamicObjectCollection)valueObj["MaterialBase"])[0])["TaxType_Id"].ToString();
                }
            }

            return para;
        }

        /// <summary>
        /// Same steps as the field-based PrepareTaxRuleConditionParam but with the GlobalTax
        /// parameter types, and the main org is the first OrgField in fieldlist whose IsMainOrg
        /// equals 1, so Init must have run.
        /// </summary>
        private GlobalTax.TaxRuleConditionParam PrepareTaxRuleConditionParamNew(string materialKey, int row, GlobalTax.TaxType taxType = GlobalTax.TaxType.TaxCombination)
        {
            var para = new GlobalTax.TaxRuleConditionParam();

            var fOrgField = this.fieldlist.Where(p => p is OrgField && (p as OrgField).IsMainOrg == 1).Select(p => p as OrgField).FirstOrDefault();
            if (fOrgField != null)
            {
                var value = this.View.Model.GetValue(fOrgField.Key);
                if (value != null)
                {
                    var dy = value as DynamicObject;
                    para.MainBusinessOrg = dy == null ? -1 : int.Parse(dy["Id"].ToString());
                }
            }

            para.TaxType = taxType;
            para.Bill = this.View.BillBusinessInfo.GetForm().Id;

            if (_billTypeField != null)
            {
                    var value = this.View.Model.GetValue(_billTypeField.Key);
                    para.BillType = (value != null && value is DynamicObject) ? (value as DynamicObject)["Id"].ToString() : null;    
            }
            
            if (_supplierField != null)
            {  
                para.PartnerType = GlobalTax.PartnerType.Supplier;
                var valueObj = this.View.Model.GetValue(this._supplierField.Key);
                if (valueObj != null)
                {
                    var objValue = (DynamicObject)valueObj;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("SupplierFinance"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Supplier").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    para.TaxCategoryForSupplierOrCustomer = (((DynamicObjectCollection)objValue["SupplierFinance"])[0])["FTaxType_Id"].ToString();
                }
              
            }
            if (_customter != null)
            {
                para.PartnerType = GlobalTax.PartnerType.Customer;
                var valueObj = this.View.Model.GetValue(this._customter.Key);
                if (valueObj != null)
                {
                    var objValue = (DynamicObject)valueObj;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("TaxType_Id"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Customer").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }
                    para.TaxCategoryForSupplierOrCustomer = objValue["TaxType_Id"].ToString();
                }
            }

            {
                var valueObj = (DynamicObject)this.View.Model.GetValue(materialKey, row);
                if (valueObj != null)
                {
                    para.Material = valueObj["Id"].ToString();
                    if (!valueObj.DynamicObjectType.Properties.ContainsKey("MaterialBase"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_MATERIAL").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        valueObj = this.LoadSingle(valueObj["Id"], businessInfo);
                    }
                    para.TaxCategoryForMaterial = (((DynamicObjectCollection)valueObj["MaterialBase"])[0])["TaxType_Id"].ToString();
                }
            }

            return para;
        }

        /// <summary>
        /// Takes its fields from a configured tax rule service instead of the fields Init found.
        /// Returns null when the service is null or any of its four keys does not resolve to the
        /// expected element type; GetRate then falls back to the field-based overload.
        /// </summary>
        private TaxRuleConditionParam PrepareTaxRuleConditionParam(TaxRuleBusinessServiceMeta serviceMeta, int row, TaxType taxType = TaxType.TaxCombination)
        {
            if (serviceMeta == null)
            {
                return null;
            }

            var fTaxEntryKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FTaxEntryKey) as TaxDetailSubEntryEntity;
            var fBillTypeKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FBillTypeKey) as BillTypeField;

            var fCustomerOrsupplierKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FCustomerOrsupplierKey) as BaseDataField;

            var fMaterialField = this.View.BillBusinessInfo.GetElement(serviceMeta.FMaterialKey) as BaseDataField;

            if (fTaxEntryKey == null || fBillTypeKey == null || fCustomerOrsupplierKey == null || fMaterialField == null)
            {
                return null;
            }

            var para = new TaxRuleConditionParam();

            var fOrgField = this.View.BillBusinessInfo.MainOrgField;
            if (fOrgField != null)
            {
                var value = this.View.Model.GetValue(fOrgField.Key);
                if (value != null)
                {
                    var dy = value as DynamicObject;
                    para.MainBusinessOrg = dy == null ? -1 : int.Parse(dy["Id"].ToString());
                }
            }

            para.TaxType = taxType;
            para.Bill = this.View.BillBusinessInfo.GetForm().Id;
            
            if (fBillTypeKey != null)
            {
                var value = this.View.Model.GetValue(fBillTypeKey.Key);
                para.BillType = value != null && value is DynamicObject ? (value as DynamicObject)["Id"].ToString() : null;
            }
            
            // The partner type follows the lookup form of the configured field: exactly
            // BD_Supplier, compared with case, means supplier, and anything else is handled as
            // customer.
            if (fCustomerOrsupplierKey.LookUpObject.FormId == "BD_Supplier")
            {
                para.PartnerType = PartnerType.Supplier;
                var supplierValue = this.View.Model.GetValue(fCustomerOrsupplierKey.Key);
                if (supplierValue != null)
                {
                    var objValue = (DynamicObject)supplierValue;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("SupplierFinance"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Supplier").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    para.TaxCategoryForSupplierOrCustomer = (((DynamicObjectCollection)objValue["SupplierFinance"])[0])["FTaxType_Id"].ToString();
                }
            }
            else
            {
                para.PartnerType = PartnerType.Customer;
                var customerValue = this.View.Model.GetValue(fCustomerOrsupplierKey.Key);
                if (customerValue != null)
                {
                    var objValue = (DynamicObject)customerValue;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("TaxType_Id"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Customer").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    para.TaxCategoryForSupplierOrCustomer = objValue["TaxType_Id"].ToString();
                }
            }

            {
                var materialValue = this.View.Model.GetValue(fMaterialField.Key, row);
                if (materialValue != null)
                {
                    var objValue = (DynamicObject)materialValue;
                    para.Material = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("MaterialBase"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_MATERIAL").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    para.TaxCategoryForMaterial = (((DynamicObjectCollection)objValue["MaterialBase"])[0])["TaxType_Id"].ToString();
                }
            }
            return para;
        }

        /// <summary>
        /// Form metadata through the platform cache, keyed by form id.
        /// </summary>
        public FormMetadata GetFormMetaData(string formid)
        {
            return FormMetaDataCache.GetCachedFormMetaData(this.View.Context, formid);
        }

        /// <summary>
        /// Loads one object by primary key through the cached data service and returns the first
        /// result, or null when nothing loads.
        /// </summary>
        public DynamicObject LoadSingle(object pk, BusinessInfo businessInfo)
        {
            return BusinessDataServiceHelper.LoadFromCache(this.View.Context, new object[] { pk }, businessInfo.GetDynamicObjectType()).FirstOrDefault();
        }

        /// <summary>
        /// 是否启用税组合
        /// </summary>
        /// <returns></returns>
        private bool IsUseTaxCombination()
        {
            // Defaults to false when the system parameter comes back null, so a missing parameter
            // means tax combination is off.
            if (!isUseTaxCombination.HasValue)
            {
                isUseTaxCombination = false;
                var result = SystemParameterServiceHelper.IsUseTaxCombination(this.Context);
                if (result != null)
                {
                    isUseTaxCombination = System.Convert.ToBoolean(result);
                }
            }

            return isUseTaxCombination.Value;
        }

        /// <summary>
        /// True for an AR or AP bill whose bill type business type matches Const_BussValue_FY;
        /// AdjustUI then hides the combination UI and DataChanged skips the tax rule service.
        /// </summary>
        private bool IsSpecial { get; set; }

        /// <summary>
        /// 设置是否是特殊表单
        /// </summary>
        private void SetIsSpecialByBillID()
        {
            // IsSpecial is reset on every call, but IsMustInputSpecial is only ever set to true
            // here, so once set it stays true for this plugin instance.
            IsSpecial = false;
            var formId = this.View.OpenParameter.FormId;
            // Any exception below is swallowed, leaving both flags as they stood before the
            // failure; for example, IsSpecial stays false if loading the bill type parameters
            // throws.
            try
            {
                // These two form ids are flagged no matter what the tax combination parameter or
                // the bill type is.
                if (StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE") || StringUtils.EqualsIgnoreCase(formId, "SAL_RETURNNOTICE"))
                {
                    IsMustInputSpecial = true;
                    return;
                }
                if (!IsUseTaxCombination())
                {
                    return;
                }

                // Without a bill type no further rule can be checked.
                var value = this.View.Model.GetValue(FBILLTYPEID) as DynamicObject;
                if (value == null)
                {
                    return;
                }

                string billType = value["Id"].ToString();
                // For the five listed form ids, every bill type other than one fixed id per form
                // marks the bill as must-input special, which makes BeforeSave skip its check.
                if (((StringUtils.EqualsIgnoreCase(formId, "PUR_ReceiveBill") && !StringUtils.EqualsIgnoreCase(billType, "e634313fdebb43259fcb9db7b528260b")) ||
                (StringUtils.EqualsIgnoreCase(formId, "STK_InStock") && !StringUtils.EqualsIgnoreCase(billType, "5b91410d323043f3b4f3a7079aad3c68")) ||
                (StringUtils.EqualsIgnoreCase(formId, "PUR_MRB") && !StringUtils.EqualsIgnoreCase(billType, "d52451a5048a40818d7af332fb181966")))
                || ((StringUtils.EqualsIgnoreCase(formId, "SAL_OUTSTOCK") && !StringUtils.EqualsIgnoreCase(billType, "9BB562A7CB0A4801BA14DF2632FDEF0A")) ||
                (StringUtils.EqualsIgnoreCase(formId, "SAL_RETURNSTOCK") && !StringUtils.EqualsIgnoreCase(billType, "CEB80356E70D492F9DD7C5E9CD37107E"))))
                {
                    IsMustInputSpecial = true;
                    return;
                }
                // Only AR_receivable and AP_Payable go on to the business type check.
                if (!StringUtils.EqualsIgnoreCase(formId, "AR_receivable") && !StringUtils.EqualsIgnoreCase(formId, "AP_Payable"))
                {
                    return;
                }
                else
                {
                    string fFormId = "FFORMID";
                    object formIdValue = this.View.Model.GetValue(fFormId);
                    // The bill's FFORMID value is used as the source form, falling back to the
                    // bill's own form id when that value is null.
                    var sourceBillFormId = formIdValue != null ? formIdValue.ToString() : formId;
                    if (StringUtils.EqualsIgnoreCase(sourceBillFormId, "AP_INITPayAble") || StringUtils.EqualsIgnoreCase(sourceBillFormId, "AR_INITreceivable"))
                    {
                        IsMustInputSpecial = true;
                    }
                    // Bill type parameters are read from the AP_PayableBillType parameter form for
                    // both AR and AP bills.
                    var cache = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "AP_PayableBillType", billType, true);
                    string businessTypeValue = cache[FIN_ORM_BUSINESSTYPE].ToString();

                    if (StringUtils.EqualsIgnoreCase(businessTypeValue, Const_BussValue_FY))
                    {
                        IsSpecial = true; //单据类型业务类型为FY(费用)
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 修改事务类型触发重新设置是否特殊单据
        /// </summary>
        /// <param name="e"></param>
        private void ChangeBillTypeID(DataChangedEventArgs e)
        {
            // Re-evaluates the special flags only for the bill type field and only when the old
            // and new value objects differ.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, FBILLTYPEID) && e.OldValue != e.NewValue)
            {
                this.SetIsSpecialByBillID();                
            }
        }

        /// <summary>
        /// Decides which tax controls the user sees, based on whether tax combination is on and
        /// whether the bill is special; runs Init first if it has not yet succeeded.
        /// </summary>
        private void AdjustUI()
        {
            if (!this.bHasInit)
            {
                this.Init();
            }

            if (this.lsTaxSubEntryEntity == null)
            {
                return;
            }

            // With tax combination off or a special bill, each sub-entry's combination field and
            // the sub-entry itself are hidden, along with the tab page holding the sub-entry.
            if (!IsUseTaxCombination() || IsSpecial)
            {
                foreach (TaxDetailSubEntryEntity subEntity in this.lsTaxSubEntryEntity)
                {
                    this.View.GetControl(subEntity.RelateTaxCombination).Visible = false;
                    this.View.GetControl(subEntity.RelateTaxCombination).Enabled = false;
                    this.View.GetControl(subEntity.Key).Visible = false;

                    string tabItemKey = this.View.GetControl(subEntity.Key).ControlAppearance.Container;
                    if (!string.IsNullOrWhiteSpace(tabItemKey))
                    {
                        var control = this.View.GetControl(tabItemKey);
                        // Only a TabPageAppearance container is hidden; a sub-entry inside another
                        // kind of container leaves that container visible.
                        if (control.ControlAppearance is TabPageAppearance)
                        {
                            control.Visible = false;
                        }
                    }
                }
            }
            else
            {
                // Otherwise the combination drives the taxes: the parent's tax rate and
                // price-including-tax fields are hidden and locked, tax amount is locked, and the
                // combination field is marked required on the client.
                foreach (TaxDetailSubEntryEntity subEntity in this.lsTaxSubEntryEntity)
                {
                    if (!string.IsNullOrWhiteSpace(subEntity.RelateTaxRate))
                    {
                        this.View.GetControl(subEntity.RelateTaxRate).Visible = false;
                        this.View.GetControl(subEntity.RelateTaxRate).Enabled = false;
                    }
                    if (!string.IsNullOrWhiteSpace(subEntity.RelateTaxAmount))
                    {
                        this.View.GetControl(subEntity.RelateTaxAmount).Enabled = false;
                    }
                    if (!string.IsNullOrWhiteSpace(subEntity.RelatePriceIncludingTax))
                    {
                        this.View.GetControl(subEntity.RelatePriceIncludingTax).Visible = false;
                        this.View.GetControl(subEntity.RelatePriceIncludingTax).Enabled = false;
                    }
                    this.View.GetControl(subEntity.RelateTaxCombination).SetCustomPropertyValue("mustinput", true);

                }
                // Per-row enabled state of the detail editors is applied last, after the parent
                // fields are set.
                AdjustTaxDetailSubEntityEnableStatus();
            }
        }

        /// <summary>
        /// Disables the control of every ProxyField whose ControlFieldKey equals the given key; it
        /// searches fieldlist, so Init must have run.
        /// </summary>
        private void DisableProxyField(string key)
        {
            var fields = this.fieldlist.Where(p => p is ProxyField);
            foreach (ProxyField field in fields)
            {
                if (field.ControlFieldKey == key)
                {
                    this.View.GetControl(field.Key).Enabled = false;
                    this.View.GetFieldEditor(field.Key, -1);
                }
            }
        }

        /// <summary>
        /// Loads the tax rate by id, then its tax type, and caches the tax type by rate id; a rate
        /// or type that fails to load is not cached and returns null, so it is queried again on the
        /// next call.
        /// </summary>
        private DynamicObject GetTaxType(string taxRateId)
        {
            if (!taxTypeMaps.ContainsKey(taxRateId))
            {
                var taxRate = BusinessDataServiceHelper.Load(this.View.Context, new object[] { taxRateId }, TaxRateFormMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (taxRate != null)
                {
                    var taxType = BusinessDataServiceHelper.Load(this.View.Context, new object[] { taxRate["TaxType_Id"] }, TaxTypeFormMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                    if (taxType != null)
                    {
                        taxTypeMaps.Add(taxRateId, taxType);
                    }
                }
            }
            if (taxTypeMaps.ContainsKey(taxRateId))
            {
                return taxTypeMaps[taxRateId];
            }
            return null;
        }

        /// <summary>
        /// 设置税费明细的状态
        /// </summary>
        private void AdjustTaxDetailSubEntityEnableStatus()
        {
            if (this.lsTaxSubEntryEntity == null)
            {
                return;
            }
            if (!IsUseTaxCombination())
            {
                return;
            }

            // For each row, the tax amount and tax rate editors are first disabled and then
            // re-enabled according to the row's tax type flags IsModifyAndRecordTax and
            // IsModifyTaxRate.
            foreach (var subEntity in this.lsTaxSubEntryEntity)
            {
                var itemDatas = this.Model.GetEntityDataObject(subEntity);
                if (itemDatas == null || itemDatas.Count <= 0)
                {
                    // An empty or null sub-entry ends the whole method, so sub-entries after it
                    // are not processed.
                    return;
                }
                int index = 0;
                foreach (DynamicObject item in itemDatas)
                {
                    ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxAmount"), index)).Enabled = false;
                    ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxRate"), index)).Enabled = false;

                    var taxRateId = item[subEntity.EntityNameMaps.GetValue(TaxRateId_Id)].ToString();
                    // A row with tax rate id "0", or whose tax type fails to load, stops this
                    // sub-entry's loop: that row keeps both editors disabled and the rows after it
                    // are left as they were.
                    if (taxRateId == "0")
                    {
                        break;
                    }
                    
                    var taxType = this.GetTaxType(taxRateId);
                    if (taxType == null)
                    {
                        break;
                    }
                    if (Convert.ToBoolean(taxType["IsModifyAndRecordTax"]))
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxAmount"), index)).Enabled = true;
                    }
                    else
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxAmount"), index)).Enabled = false;
                    }

                    if (Convert.ToBoolean(taxType["IsModifyTaxRate"]))
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxRate"), index)).Enabled = true;
                    }
                    else
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxRate"), index)).Enabled = false;
                    }

                    // index tracks the editor row and advances only after a row has been fully
                    // processed.
                    index++;
                }
            }
        }

        /// <summary>
        /// 当税组合改变时，更新税费明细
        /// </summary>
        private void UpdateTaxDetailsSubEntryEntity(DynamicObjectCollection subEntityObject,  DynamicObject taxCombinaton, TaxDetailSubEntryEntity subEntity)
        {
            // Rebuilds the tax detail rows of one parent row from a tax combination; the existing
            // rows are cleared first, so a combination with no tax rates leaves the sub-entry
            // empty.
            if (subEntityObject == null || taxCombinaton == null)
            {
                return;
            }

            subEntityObject.Clear();


            var taxRates = (DynamicObjectCollection)taxCombinaton[BD_TAXMIXENTRY];

            var ids = new List<object>();
            foreach (var item in taxRates)
            {
                ids.Add(item[TaxRateId_Id]); 
            }

            if (ids.Count <= 0)
            {
                return;
            }

            // All rates are loaded in one call and matched back to the combination entries by
            // integer Id; entries whose rate did not load are skipped.
            var objs = BusinessDataServiceHelper.Load(this.View.Context, ids.ToArray(), TaxRateFormMetadata.BusinessInfo.GetDynamicObjectType());

            if (objs == null || taxRates.Count <= 0)
            {
                return;
            }

            int idx = 0;
            foreach (var taxRate in taxRates)
            {
                var taxRateId = taxRate[TaxRateId_Id];
                var taxObj = objs.FirstOrDefault(p => Convert.ToInt32(p["Id"]) == Convert.ToInt32(taxRateId));
                if (taxObj == null)
                {
                    continue;
                }

                var newObj = (DynamicObject)subEntityObject.DynamicCollectionItemPropertyType.CreateInstance();
                // Seq and idx count only added rows, so a skipped rate leaves no gap; rates A,
                // missing and C give Seq 1 and 2.
                newObj["Seq"] = idx + 1;
                newObj[subEntity.EntityNameMaps.GetValue(TaxRateId)] = taxObj;
                newObj[subEntity.EntityNameMaps.GetValue(TaxRateId) + "_Id"] = taxObj["Id"];
                // Rate and cost percent are cast to decimal, while the VAT and withholding flags
                // are copied as stored on the tax rate.
                newObj[subEntity.EntityNameMaps.GetValue(TaxRate)] = (decimal)taxObj[TaxRate];
                newObj[subEntity.EntityNameMaps.GetValue("CostPercent")] = (decimal)taxObj[InCostPercent];
                newObj[subEntity.EntityNameMaps.GetValue("VAT")] = taxObj[IsVat];
                newObj[subEntity.EntityNameMaps.GetValue("SellerWithholding")] = taxObj[SellerWithHold];
                newObj[subEntity.EntityNameMaps.GetValue("BuyerWithholding")] = taxObj[BuyerWithHold];
                subEntityObject.Add(newObj);

                // The new row's editors follow the rate's tax type, the same rule
                // AdjustTaxDetailSubEntityEnableStatus applies to existing rows.
                var taxType = taxObj["TaxType"] as DynamicObject;
                if (taxType != null)
                {
                    if (Convert.ToBoolean(taxType["IsModifyAndRecordTax"]))
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxAmount"), idx)).Enabled = true;
                    }
                    else
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxAmount"), idx)).Enabled = false;
                    }

                    if (Convert.ToBoolean(taxType["IsModifyTaxRate"]))
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxRate"), idx)).Enabled = true;
                    }
                    else
                    {
                        ((Control)this.View.GetFieldEditor(subEntity.KeyMaps.GetValue("FTaxRate"), idx)).Enabled = false;
                    }
                }
                idx++;
            }
            
        }

        /// <summary>
        /// Recomputes each tax detail row of one parent row and writes the sum of the
        /// SellerWithholding rows' tax to the parent's RelateTaxAmount at the row field's index,
        /// which the caller must set first.
        /// </summary>
        private void Compute(DynamicObject parentObj, TaxDetailSubEntryEntity subEntity)
        {
            decimal fAmount = 0;
            decimal numberOfTaxForTotal = 1;
            decimal fquantity = 0;

            decimal fTotalDiscount = 0;
            decimal fTotalTaxAmount = 0;

            decimal fQtyCostAmtForTotal = 0;
            decimal billTotalDiscount = 0;
            int taxBenchMark = 0;
            decimal taxBenchMarkCorrValue = 0;

            decimal fTaxRate = 0;

            bool IsTaxWithhold = true;

            DynamicObject dyn = null;

            fquantity = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateQty).PropertyName]);//数量

            fAmount = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateUnitPrice).PropertyName]);//行总额

            // Convert.ToDecimal turns a null value into 0, so a missing or zero quantity or
            // RelateUnitPrice value returns at once and leaves the detail rows and parent total
            // unchanged.
            if (fquantity == 0 || fAmount == 0)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(subEntity.RelateRowDiscount))
            {
                fTotalDiscount = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateRowDiscount).PropertyName]);
            }
            if (!string.IsNullOrWhiteSpace(subEntity.RelateTotalBillDiscount))
            {
                billTotalDiscount = GetShareBillDiscount(billTotalDiscount, "");
            }
            dyn = (DynamicObject)parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateTaxCombination).PropertyName];

            var entryObjects = (DynamicObjectCollection)parentObj[subEntity.EntryName];
            if (entryObjects != null && entryObjects.Count > 0)
            {
                foreach (DynamicObject item in entryObjects)
                {
                    // Rates are stored as percentages, so 13 becomes 0.13.
                    fTaxRate = Convert.ToDecimal(item[subEntity.EntityNameMaps.GetValue(TaxRate)]) / 100m;
                    IsTaxWithhold = Convert.ToBoolean(item[subEntity.EntityNameMaps.GetValue("SellerWithholding")]);
                    var taxRateId = item[subEntity.EntityNameMaps.GetValue(TaxRateId) + "_Id"].ToString();
                    GetTaxBenchMarkAndtaxBenchMarkCorrValue(dyn, taxRateId, out taxBenchMark, out taxBenchMarkCorrValue);
                    decimal fTaxAmount = 0;
                    // Benchmark 0 taxes price times quantity minus discounts; any other benchmark
                    // also adds the tax of earlier detail rows to the base. With price 5, quantity
                    // 10 and discount 2, a 13% row gives 48 x 0.13 = 6.24, and a following 5% row
                    // with benchmark 1 gives ((5 + 6.24/10) x 10 - 2) x 0.05 = 2.712.
                    if (taxBenchMark == 0)
                    {
                        fTaxAmount = (fAmount / numberOfTaxForTotal * fquantity - (fTotalDiscount + billTotalDiscount)) * fTaxRate;
                    }
                    else
                    {
                        fTaxAmount = (((fAmount + fQtyCostAmtForTotal / fquantity) / numberOfTaxForTotal) * fquantity - (fTotalDiscount + billTotalDiscount)) * fTaxRate;
                    }

                    // The correction value is a percentage: a value of 10 scales 6.24 to 6.864.
                    fTaxAmount =fTaxAmount*(1m+taxBenchMarkCorrValue/100);
                    // Only SellerWithholding rows add to the parent total, but every row's tax
                    // still feeds fQtyCostAmtForTotal for later benchmarked rows.
                    if (IsTaxWithhold)
                    {
                        fTotalTaxAmount += fTaxAmount;
                    }
                    item[subEntity.EntityNameMaps.GetValue("TaxAmount")] = fTaxAmount;
                    // Cost amount is the CostPercent share of the tax; 50 on a tax of 6.24 gives
                    // 3.12.
                    item[subEntity.EntityNameMaps.GetValue("CostAmount")] = fTaxAmount * Convert.ToDecimal(item[subEntity.EntityNameMaps.GetValue("CostPercent")]) / 100.0M;
                    fQtyCostAmtForTotal += fTaxAmount;
                }
            }

            var parentRowIndex = this.View.Model.GetEntryCurrentRowIndex(subEntity.ParentEntityKey);
            this.View.Model.SetValue(subEntity.RelateTaxAmount, fTotalTaxAmount, row);
        }

        /// <summary>
        /// Same per-row calculation as Compute, but the amount already in each row is kept when it
        /// lies within the tax type's tolerance and clamped to it otherwise; the total is written
        /// to the parent entry's current row, and only when the sub-entry has rows.
        /// </summary>
        private void ComputeTotalTaxAmount(DynamicObject parentObj, TaxDetailSubEntryEntity subEntity)
        {
            decimal fAmount = 0;
            decimal numberOfTaxForTotal = 1;
            decimal fquantity = 0;

            decimal fTotalDiscount = 0;
            decimal fTotalTaxAmount = 0;

            decimal fQtyCostAmtForTotal = 0;
            decimal billTotalDiscount = 0;
            int taxBenchMark = 0;
            decimal taxBenchMarkCorrValue = 0;

            decimal fTaxRate = 0;

            bool IsTaxWithhold = true;

            DynamicObject dyn = null;

            fquantity = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateQty).PropertyName]);//数量

            fAmount = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateUnitPrice).PropertyName]);//行总额

            if (fquantity == 0 || fAmount == 0)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(subEntity.RelateRowDiscount))
            {
                fTotalDiscount = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateRowDiscount).PropertyName]);
            }
            if (!string.IsNullOrWhiteSpace(subEntity.RelateTotalBillDiscount))
            {
                billTotalDiscount = GetShareBillDiscount(billTotalDiscount, "");
            }
            dyn = (DynamicObject)parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateTaxCombination).PropertyName];

            fquantity = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateQty).PropertyName]);//数量

            fAmount = Convert.ToDecimal(parentObj[this.View.BillBusinessInfo.GetField(subEntity.RelateUnitPrice).PropertyName]);//行总额

            var entryObjects = (DynamicObjectCollection)parentObj[subEntity.EntryName];
            if (entryObjects != null && entryObjects.Count > 0)
            {
                foreach (DynamicObject item in entryObjects)
                {
                    fTaxRate = Convert.ToDecimal(item[subEntity.EntityNameMaps.GetValue(TaxRate)]) / 100m;
                    IsTaxWithhold = Convert.ToBoolean(item[subEntity.EntityNameMaps.GetValue("SellerWithholding")]);
                    var taxRateId = item[subEntity.EntityNameMaps.GetValue(TaxRateId) + "_Id"].ToString();
                    GetTaxBenchMarkAndtaxBenchMarkCorrValue(dyn, taxRateId, out taxBenchMark, out taxBenchMarkCorrValue);
                    decimal fTaxAmount = 0;
                    if (taxBenchMark == 0)
                    {
                        fTaxAmount = (fAmount / numberOfTaxForTotal * fquantity - (fTotalDiscount + billTotalDiscount)) * fTaxRate;
                    }
                    else
                    {
                        fTaxAmount = (((fAmount + fQtyCostAmtForTotal / fquantity) / numberOfTaxForTotal) * fquantity - (fTotalDiscount + billTotalDiscount)) * fTaxRate;
                    }
                    // Here the correction value is added to 1 as stored, so 0.1 scales the tax by
                    // 1.1.
                    fTaxAmount = fTaxAmount * (1 + taxBenchMarkCorrValue);

                    var oldValue = Convert.ToDecimal(item[subEntity.EntityNameMaps.GetValue("TaxAmount")]);

                    var newTaxAmount = GetReviseTaxAmount(item[subEntity.EntityNameMaps.GetValue(TaxRateId) + "_Id"].ToString(), fTaxAmount, oldValue);

                    if (IsTaxWithhold)
                    {
                        fTotalTaxAmount += newTaxAmount;
                    }

                    fTaxAmount = newTaxAmount;

                    item[subEntity.EntityNameMaps.GetValue("TaxAmount")] = fTaxAmount;
                    item[subEntity.EntityNameMaps.GetValue("CostAmount")] = fTaxAmount * Convert.ToDecimal(item[subEntity.EntityNameMaps.GetValue("CostPercent")]) / 100.0M;
                    fQtyCostAmtForTotal += fTaxAmount;
                }

                var parentRowIndex = this.View.Model.GetEntryCurrentRowIndex(subEntity.ParentEntityKey);
                this.View.Model.SetValue(subEntity.RelateTaxAmount, fTotalTaxAmount, parentRowIndex);
            }
        }

        /// <summary>
        /// Keeps the entered amount inside a band around the standard amount and otherwise clamps
        /// it to the nearer bound; each bound takes the wider of the fixed range and the
        /// percentage. With standard 100, range 5 and percentage 0.1 the bounds are 90 and 110, so
        /// 95 stays, 120 becomes 110 and 80 becomes 90.
        /// </summary>
        private decimal GetReviseTaxAmount(string taxRateId, decimal stdTaxAmount, decimal inputTaxAmount)
        {
            decimal fTaxAmount = stdTaxAmount;
            var taxType = this.GetTaxType(taxRateId);
            var tolPercent = Convert.ToDecimal(taxType["TaxTolerancePercentage"]);
            var tolRange = Convert.ToDecimal(taxType["TaxToleranceRange"]);

            var maxTaxAmt = Math.Max(stdTaxAmount + Math.Abs(tolRange), stdTaxAmount * (1 + Math.Abs(tolPercent)));
            var minTaxAmt = Math.Min(stdTaxAmount - Math.Abs(tolRange), stdTaxAmount * (1 - Math.Abs(tolPercent)));

            if (inputTaxAmount >= minTaxAmt && inputTaxAmount <= maxTaxAmt)
            {
                fTaxAmount = inputTaxAmount;
            }
            else
            {
                if (inputTaxAmount > maxTaxAmt)
                {
                    fTaxAmount = maxTaxAmt;
                }
                else
                {
                    fTaxAmount = minTaxAmt;
                }
            }

            // A result of zero or below gives 0.
            if (fTaxAmount > 0)
            {
                return fTaxAmount;
            }
            return 0;
        }

        private decimal GetShareBillDiscount(decimal totalBillDiscount, string parentEntityKey)
        {          
            return 0;
        }

        /// <summary>
        /// Finds the combination entry whose tax rate id equals curTaxId and reads its benchmark
        /// and correction value; with no combination, no matching entry or an empty correction
        /// value, the outputs stay 0.
        /// </summary>
        private void GetTaxBenchMarkAndtaxBenchMarkCorrValue(DynamicObject dyn, string curTaxId, out int taxBenchMark, out decimal taxBenchMarkCorrValue)
        {
            taxBenchMark = 0;
            taxBenchMarkCorrValue = 0;
            if (dyn != null)
            {
                var subs = dyn["BD_TAXMIXENTRY"] as DynamicObjectCollection;
                if (subs != null)
                {
                    var res = subs.Where(p => p[TaxRateId_Id].ToString() == curTaxId);
                    var obj = res.FirstOrDefault();
                    if (obj != null)
                    {
                        if (((DynamicObject)obj[TaxBenchMark])["Id"].ToString().Equals(TBM001, StringComparison.InvariantCultureIgnoreCase))
                        {
                            taxBenchMark = 0;
                        }
                        else
                        {
                            taxBenchMark = 1;
                        }
                        if (obj[TaxBenchMarkCorrValue] != null && !string.IsNullOrEmpty(obj[TaxBenchMarkCorrValue].ToString()))
                        {
                            taxBenchMarkCorrValue = Convert.ToDecimal(obj[TaxBenchMarkCorrValue]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a View nothing is set and bHasInit stays false, so callers may run this again
        /// later.
        /// </summary>
        private void Init()
        {
            if (this.View == null)
            {
                return;
            }

            this.fieldlist = this.View.BillBusinessInfo.GetFieldList();

            Field bill = fieldlist.Where(p => p is BillTypeField).FirstOrDefault();
            _billTypeField = bill == null ? null : bill as BillTypeField;

            var f2 = fieldlist.Where(p => p is BaseDataField && (p as BaseDataField).LookUpObject != null && (p as BaseDataField).LookUpObject.FormId.Equals("BD_Supplier", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            _supplierField = f2 == null ? null : f2 as BaseDataField;

            var f3 = fieldlist.Where(p => p is BaseDataField && (p as BaseDataField).LookUpObject != null && (p as BaseDataField).LookUpObject.FormId.Equals("BD_Customer", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            _customter = f3 == null ? null : f3 as BaseDataField;

            this.lsTaxSubEntryEntity = new List<TaxDetailSubEntryEntity>();
            TaxDetailSubEntryEntity tdSub;

            // One material field is found for the whole bill, and every sub-entry is mapped to it.
            var fMaterialField = fieldlist.Where(p => p is BaseDataField && (p as BaseDataField).LookUpObject != null && (p as BaseDataField).LookUpObject.FormId.Equals("BD_MATERIAL", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // Only entries that are TaxDetailSubEntryEntity become tax sub-entries; each one
            // registers its field keys before it is added to the list.
            foreach (var entity in this.View.BillBusinessInfo.Entrys)
            {
                tdSub = entity as TaxDetailSubEntryEntity;
                if (tdSub != null)
                {
                    if (fMaterialField != null)
                    {
                        if (this._materialField == null)
                        {
                            this._materialField = new Dictionary<TaxDetailSubEntryEntity, BaseDataField>();
                        }
                        this._materialField.Add(tdSub, fMaterialField as BaseDataField);
                    }

                    InitTaxDetailEntityCache(tdSub);

                    this.lsTaxSubEntryEntity.Add(tdSub);
                }
            }

            this.bHasInit = true;
        }

        /// <summary>
        /// Registers the keys of fields whose change reruns the tax rule service for this
        /// sub-entry, skipping blank related keys; FSellerWithholding and FTaxAmount are fixed
        /// keys, so with several sub-entries they point at the last one registered.
        /// </summary>
        private void InitTaxDetailEntityCache(TaxDetailSubEntryEntity tdSub)
        {
            this._key2TaxDetailSubEntryEntity["FSellerWithholding"] = tdSub;
            this._key2TaxDetailSubEntryEntity["FTaxAmount"] = tdSub;

            if (!ObjectUtils.IsNullOrEmpty(tdSub.RelateTaxCombination))
            {
                this._key2TaxDetailSubEntryEntity[tdSub.RelateTaxCombination] = tdSub;
            }
            if (!ObjectUtils.IsNullOrEmpty(tdSub.RelateQty))
            {
                this._key2TaxDetailSubEntryEntity[tdSub.RelateQty] = tdSub;
            }
            if (!ObjectUtils.IsNullOrEmpty(tdSub.RelateUnitPrice))
            {
                this._key2TaxDetailSubEntryEntity[tdSub.RelateUnitPrice] = tdSub;
            }
            if (!ObjectUtils.IsNullOrEmpty(tdSub.RelateTotalBillDiscount))
            {
                this._key2TaxDetailSubEntryEntity[tdSub.RelateTotalBillDiscount] = tdSub;
            }
            if (!ObjectUtils.IsNullOrEmpty(tdSub.RelateRowDiscount))
            {
                this._key2TaxDetailSubEntryEntity[tdSub.RelateRowDiscount] = tdSub;
            }
            
            var fTaxRate = tdSub.KeyMaps.GetValue("FTaxRate");
            if (!ObjectUtils.IsNullOrEmpty(fTaxRate))
            {
                this._key2TaxDetailSubEntryEntity[fTaxRate] = tdSub;
            }
        }

        /// <summary>
        /// Returns early when the view opens with ADDNEW or EDIT status and CreateFrom is neither
        /// Copy nor Default; every other combination goes on to the recompute, provided tax
        /// combination is on.
        /// </summary>
        private void InvokeCompute()
        {
            bool isAdd = this.View.OpenParameter.CreateFrom == CreateFrom.Copy;
            bool isCopy = this.View.OpenParameter.CreateFrom == CreateFrom.Default;
            bool isNew = this.View.OpenParameter.Status == OperationStatus.ADDNEW;
            bool isEdit = this.View.OpenParameter.Status == OperationStatus.EDIT;
            if (isNew || isEdit)
            {
                if (!isAdd && !isCopy)
                {
                    return;
                }
            }

            if (!this.IsUseTaxCombination())
            {
                return;
            }

            if (this.lsTaxSubEntryEntity == null)
            {
                return;
            }
            foreach (var subEntity in this.lsTaxSubEntryEntity)
            {
                var entity = subEntity.ParentEntity;
                DynamicObjectCollection itemDatas = this.Model.GetEntityDataObject(entity);

                int row = 0;
                // The row field is set before each Compute call because Compute writes the parent
                // total there; null items are skipped but still advance the index.
                foreach (DynamicObject item in itemDatas)
                {
                    this.row = row++;
                    if (item != null)
                    {
                        Compute(item, subEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a material change: the field must be a base data field whose lookup is
        /// BD_MATERIAL or null, it must be the material field Init mapped, and the new value must
        /// be non-blank.
        /// </summary>
        private void SetDefaultTaxRate(DataChangedEventArgs e)
        {
            if (!(e.Field is BaseDataField) || ((e.Field is BaseDataField) && (e.Field as BaseDataField).LookUpObject != null && !(e.Field as BaseDataField).LookUpObject.FormId.Equals("BD_MATERIAL", StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            if (_materialField == null)
            {
                return;
            }

            // The sub-entry is found by matching field Id; since all sub-entries share one
            // material field, the first key wins.
            var taxObj = _materialField.Keys.Where(p => _materialField[p].Id.Equals(e.Field.Id, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (taxObj == null)
            {
                return;
            }

            if (e.NewValue == null || string.IsNullOrWhiteSpace(e.NewValue.ToString()))
            {
                return;
            }

            // Queries the tax rule for a tax rate and, when a default is found, writes its TaxRate
            // into the row's RelateTaxRate and runs that field's update services.
            TaxRuleConditionParam para = PrepareTaxRuleConditionParam(e.Field.Key, e.Row,TaxType.TaxRate);
            var value = svc.GetTaxRuleResult(para, this.View.Context).DefaultValue;
            if (value != null)
            {
                this.Model.SetValue(taxObj.RelateTaxRate, System.Convert.ToDecimal(value[TaxRate]), e.Row);
                this.View.InvokeFieldUpdateService(taxObj.RelateTaxRate, e.Row);
            }
        }

        /// <summary>
        /// Acts only for the tax rate field of the first sub-entry in _materialField, with a
        /// case-sensitive key comparison.
        /// </summary>
        private void GetRate(BeforeF7SelectEventArgs e)
        {
            if (!ListUtils.IsEmpty(_materialField))
            {
                var material = _materialField.First();
                if (material.Key.RelateTaxRate != e.FieldKey)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // With no base data field behind the key, a custom list replaces the standard lookup,
            // so it opens only when the field's control and its cell in this row are both enabled.
            if (e.BaseDataField == null)
            {
                if (!this.View.GetControl(e.FieldKey).Enabled)
                {
                    return;
                }

                var field = base.View.BusinessInfo.GetField(e.FieldKey);
                var row = FormBusinessServiceUtil.GetActiveRow(base.View.Model, field.EntityKey, e.Row);
                if (!this.View.StyleManager.GetEnabled(field, row))
                {
                    return;
                }
            }

            var firstMaterialField = _materialField.First();

            // Base filter on the tax rate list by document and forbid status; when the bill has an
            // FDate value, only rates whose effective range covers that date are kept.
            StringBuilder filter = new StringBuilder(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
            if (this.View.BusinessInfo.GetField("FDate") != null && this.View.Model.GetValue("FDate") != null)
            {
                var date = Convert.ToDateTime(this.View.Model.GetValue("FDate"));
                filter.AppendFormat(" AND ({0}>=FEFFECTIVEDATE AND {0}<=FEXPIRYDATE) ", DateTimeFormatUtils.ToKSQlFormat(date));
            }

            TaxRuleConditionParam para = null;

            // A tax rule service configured for the sub-entry supplies the field keys when it
            // resolves; otherwise the fields Init found are used.
            if (this.TaxEntryFormBusinessService.ContainsKey(_materialField.First().Key.Key))
            {
                para = PrepareTaxRuleConditionParam(this.TaxEntryFormBusinessService[_materialField.First().Key.Key], e.Row, TaxType.TaxRate);
            }

            if (para == null)
            {
                para = PrepareTaxRuleConditionParam(firstMaterialField.Value.Key, e.Row, TaxType.TaxRate);
            }
            var result = svc.GetTaxRuleResult(para, this.View.Context);
            // Rule results narrow the list to their ids; with no match, the status and date filter
            // alone apply.
            if (result.IsFind && result.TaxMixIds != null && result.TaxMixIds.Count > 0)
            {
                string str = string.Join(",", result.TaxMixIds);
                filter.AppendFormat(" AND FID in ({0})", str);
            }

            // Fields without a base data field get the popup list; others get the filter applied
            // to their standard lookup.
            if (e.BaseDataField == null)
            {
                QueryTaxRuleListReturnTaxRate(filter.ToString(), firstMaterialField.Key.RelateTaxRate, e.Row);
                return;
            }

            e.ListFilterParameter.Filter = filter.ToString();
        }

        /// <summary>
        /// Opens the BD_TaxRate list as a single-select lookup with the given filter; on return,
        /// each selected rate is loaded and its TaxRate value written to taxRateKey at row,
        /// followed by that field's update services.
        /// </summary>
        public void QueryTaxRuleListReturnTaxRate(string filterCondition, string taxRateKey, int row)
        {
            var listShowParameter = new Kingdee.BOS.Core.List.ListShowParameter();
            ListRegularFilterParameter filterParamter = new ListRegularFilterParameter();
            filterParamter.Filter = filterCondition;

            listShowParameter.Height = 600;
            listShowParameter.Width = 800;
            listShowParameter.FormId = "BD_TaxRate";
            listShowParameter.MultiSelect = false;
            listShowParameter.ParentPageId = this.View.PageId;
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.IsLookUp = true;
            listShowParameter.ListFilterParameter = filterParamter;
            this.View.ShowForm(listShowParameter, (result) =>
            {
                // Closing the list without a choice gives null ReturnData and changes nothing.
                if (result.ReturnData != null)
                {
                    var objs = (ListSelectedRowCollection)result.ReturnData;
                    foreach (ListSelectedRow list in objs)
                    {
                        if (list.Selected)
                        {
                            var key = Convert.ToInt64(list.PrimaryKeyValue);

                            var obj = this.LoadSingle(key, this.GetFormMetaData("BD_TaxRate").BusinessInfo);

                            this.View.Model.SetValue(taxRateKey, obj[TaxRate], row);
                            this.View.InvokeFieldUpdateService(taxRateKey, row);
                        }
                    }
                }
            });
        }

        private void UpdateAfterBindData()
        {
            // Applies to new bills created with the default source and to any copied bill.
            if ((this.View.OpenParameter.Status == OperationStatus.ADDNEW && this.View.OpenParameter.CreateFrom == CreateFrom.Default) || this.View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                if (!ListUtils.IsEmpty(_materialField))
                {
                    InvokeMaterialUpdateService(_materialField.First().Value);
                }
            }
        }

        /// <summary>
        /// Replays a DataChanged event for each row that has a material, using the same value as
        /// old and new, so the change logic runs for rows filled before binding.
        /// </summary>
        private void InvokeMaterialUpdateService(BaseDataField materialField)
        {
            if (materialField == null)
            {
                return;
            }

            var entryCount = this.View.Model.GetEntryRowCount(materialField.EntityKey);
            for (int i = 0; i < entryCount; i++)
            {
                var materialVal = this.View.Model.GetValue(materialField.Key, i);
                if (materialVal != null)
                {
                    DataChanged(new DataChangedEventArgs(this.View.BusinessInfo.GetField(materialField.Key), materialVal, materialVal, i));
                }
            }
        }

        /// <summary>
        /// GlobalTax counterpart of the service-based PrepareTaxRuleConditionParam, with the same
        /// null returns and the same supplier or customer choice.
        /// </summary>
        private GlobalTax.TaxRuleConditionParam PrepareTaxRuleConditionParamNew(TaxRuleBusinessServiceMeta serviceMeta, int row, GlobalTax.TaxType taxType = GlobalTax.TaxType.TaxCombination)
        {
            if (serviceMeta == null)
            {
                return null;
            }

            var fTaxEntryKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FTaxEntryKey) as TaxDetailSubEntryEntity;
            var fBillTypeKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FBillTypeKey) as BillTypeField;

            var fCustomerOrsupplierKey = this.View.BillBusinessInfo.GetElement(serviceMeta.FCustomerOrsupplierKey) as BaseDataField;

            var fMaterialField = this.View.BillBusinessInfo.GetElement(serviceMeta.FMaterialKey) as BaseDataField;

            if (fTaxEntryKey == null || fBillTypeKey == null || fCustomerOrsupplierKey == null || fMaterialField == null)
            {
                return null;
            }

            var para = new GlobalTax.TaxRuleConditionParam();

            var fOrgField = this.View.BillBusinessInfo.MainOrgField;
            if (fOrgField != null)
            {
                var value = this.View.Model.GetValue(fOrgField.Key);
                if (value != null)
                {
                    var dy = value as DynamicObject;                    
                    para.MainBusinessOrg = dy == null ? -1 : int.Parse(dy["Id"].ToString());
                }
            }

            para.TaxType = taxType;
            para.Bill = this.View.BillBusinessInfo.GetForm().Id;

            if (fBillTypeKey != null)
            {
                var value = this.View.Model.GetValue(fBillTypeKey.Key);
                para.BillType = value != null && value is DynamicObject ? (value as DynamicObject)["Id"].ToString() : null;
            }
            
            if (fCustomerOrsupplierKey.LookUpObject.FormId == "BD_Supplier")
            {
                para.PartnerType = GlobalTax.PartnerType.Supplier;
                var supplierObject = this.View.Model.GetValue(fCustomerOrsupplierKey.Key);
                if (supplierObject != null)
                {
                    var objValue = (DynamicObject)supplierObject;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("SupplierFinance"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Supplier").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }

                    para.TaxCategoryForSupplierOrCustomer = (((DynamicObjectCollection)objValue["SupplierFinance"])[0])["FTaxType_Id"].ToString();
                }
            }
            else
            {
                para.PartnerType = GlobalTax.PartnerType.Customer;
                var customerObject = this.View.Model.GetValue(fCustomerOrsupplierKey.Key);
                if (customerObject != null)
                {
                    var objValue = (DynamicObject)customerObject;
                    para.SupplierOrCustomer = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("TaxType_Id"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_Customer").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }
                    
                    para.TaxCategoryForSupplierOrCustomer = objValue["TaxType_Id"].ToString();
                }
            }

            {
                var materialObject = this.View.Model.GetValue(fMaterialField.Key, row);
                if (materialObject != null)
                {
                    var objValue = (DynamicObject)materialObject;
                    para.Material = objValue["Id"].ToString();
                    if (!objValue.DynamicObjectType.Properties.ContainsKey("MaterialBase"))
                    {
                        var businessInfo = this.GetFormMetaData("BD_MATERIAL").BusinessInfo
                                .GetSubBusinessInfo(new List<string>() { "FTaxType" });
                        objValue = this.LoadSingle(objValue["Id"], businessInfo);
                    }
                   
                    para.TaxCategoryForMaterial = (((DynamicObjectCollection)objValue["MaterialBase"])[0])["TaxType_Id"].ToString();
                }
            }
            return para;
        }
        #endregion
    }
}
