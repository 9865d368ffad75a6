/*
 * Builds a dynamic matching form with two grids, a debit side and a credit side, from stored
 * match-field configurations, and runs a special inner-clearing match over the rows.
 * OnSetBusinessInfo and then OnSetLayoutInfo clone the form metadata, add one field and one
 * appearance per configuration to each grid under the suffixes D and C, and create the grid
 * controls. Filter dialogs or a default filter load bill data into the DebitDate and CrebitDate
 * dictionaries and fill the grids. MatchInner copies the user's row choices back into those
 * dictionaries, calls the special match service, and reloads both sides. A generation date is kept
 * at or after the latest close or start date of the filtered settlement organisations, and rows
 * dated after it are deselected.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// Base form plug-in for inner clearing; derived forms change the filter, wizard and
    /// bill-select form IDs and hook into ResultRowData, SelectReverse, FieldLocked and
    /// FireUpdateEvent.
    /// </summary>
    [Description("内部清理基类")]
    public class InnerTotalMatchSpecialEdit : MatchPublicBillEdit
    {
        /// <summary>
        /// Maps a configuration FieldType code to the factory that builds the data field; it is
        /// filled in OnSetBusinessInfo and looked up case-insensitively.
        /// </summary>
        private Dictionary<string, Func<string, MatchFieldConfig, Field>> _dictField;

        /// <summary>
        /// Same FieldType codes as _dictField, but the factories build field appearances; it is
        /// filled in OnSetLayoutInfo.
        /// </summary>
        private Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>> _dictFieldApp;

        /// <summary>
        /// Private copy of the form's BusinessInfo with the generated fields added, so the shared
        /// metadata is left unchanged; the appearance factories look fields up here by key.
        /// </summary>
        private BusinessInfo _businessInfo;

        /// <summary>
        /// Private copy of the layout, extended with the generated appearances; CreateGrid reads
        /// the column definitions from it.
        /// </summary>
        private LayoutInfo layoutInfo;

        /// <summary>
        /// Debit-side bill data keyed by entry ID, as returned by the last debit load; ResultData
        /// looks up each grid row's FEntryIdD here.
        /// </summary>
        private Dictionary<long, MatchBillData> _debitDate;

        /// <summary>
        /// Credit-side bill data keyed by entry ID; its FieldValues entry IDs are negated when
        /// loaded.
        /// </summary>
        private Dictionary<long, MatchBillData> _crebitDate;

        /// <summary>
        /// Filter chosen for the debit side; refresh, the post-match reload and SetGenBussinessDate
        /// all read it, so it stays null until a filter is chosen or ShowDefaultData runs.
        /// </summary>
        protected FilterParameter _debitFilterPara;

        /// <summary>
        /// Filter chosen for the credit side; it is set only from the filter dialog with a
        /// direction other than "1".
        /// </summary>
        private FilterParameter _crebitFilterPara;

        /// <summary>
        /// Match form operation fetched in BeforeBindData for this form's ID.
        /// </summary>
        private FormOperation formOperation;

        /// <summary>
        /// Network-control results that CommitNetworkControl commits in one batch when not null.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;

        /// <summary>
        /// Check result the match service leaves in MatchParameters; ShowCheckResult displays it.
        /// </summary>
        private CheckResult CheckResult;

        /// <summary>
        /// Match-field configurations for the current MatchType, sorted by ShowSeqInner; set in
        /// OnSetBusinessInfo and reused when the layout and rows are built.
        /// </summary>
        protected MatchFieldConfig[] Configs;

        /// <summary>
        /// Organisation IDs the user holds the fixed permission item for on PermissonFormID.
        /// </summary>
        protected List<long> lstOrgPermisinfosAll;

        /// <summary>
        /// Rows of ORG_Organizations restricted to lstOrgPermisinfosAll and the org-function filter
        /// in GetOrganization.
        /// </summary>
        protected DynamicObjectCollection permissionOrgSettleInfos;

        /// <summary>
        /// FORGID values taken from permissionOrgSettleInfos; SetGenBussinessDate ignores filter
        /// orgs outside this list.
        /// </summary>
        protected List<long> lstSettlesOrgPermissionIDs;

        /// <summary>
        /// Rows with FORGID and FENDDATE used by SetDateValueForOrgID; they are not loaded here, so
        /// a caller must set them before that method runs.
        /// </summary>
        protected DynamicObjectCollection CloseDateInfos;

        /// <summary>
        /// Rows with ForgID and FValue used by SetDateValueForOrgID as a start date for each
        /// organisation.
        /// </summary>
        protected DynamicObjectCollection StartDateInfos;

        /// <summary>
        /// Earliest allowed generation date for each organisation ID, filled by
        /// SetDateValueForOrgID.
        /// </summary>
        private Dictionary<long, DateTime> _closeDateValueByOrgID;

        /// <summary>
        /// Filter dialog form ID, also passed to the bill-data service; derived classes may
        /// override it.
        /// </summary>
        protected virtual string FilterFromId => "AP_InnerPayMatchFilter";

        /// <summary>
        /// Form ID sent as MatchFromId with the special match request.
        /// </summary>
        protected virtual string MatchWizardFromId => "AP_PayMatck";

        /// <summary>
        /// Form ID sent as SelectBillFromId when bill data is loaded.
        /// </summary>
        protected virtual string MatchBillSelect => "AP_MatchBillSelect";

        /// <summary>
        /// Form ID whose permission decides which organisations the user may see.
        /// </summary>
        protected string PermissonFormID => "AP_PaySpecialInner";

        /// <summary>
        /// Grid that raises double-click events and from whose current row ShowBill reads the
        /// source bill ID.
        /// </summary>
        protected string EntryKey => "FDebitEntry";

        protected Dictionary<long, MatchBillData> DebitDate
        {
            get
            {
                return _debitDate;
            }
            set
            {
                _debitDate = value;
            }
        }

        protected Dictionary<long, MatchBillData> CrebitDate
        {
            get
            {
                return _crebitDate;
            }
            set
            {
                _crebitDate = value;
            }
        }

        /// <summary>
        /// Entity key of the debit grid; CreateField and the appearance factories compare entry
        /// keys with it to choose the D or C suffix.
        /// </summary>
        protected string DebitEntryKey = "FDebitEntry";

        protected string CreditEntryKey = "FCreditEntry";

        /// <summary>
        /// Suffix added to every debit-side field key, e.g. FEntryId becomes FEntryIdD.
        /// </summary>
        protected string DebitSuffix = "D";

        /// <summary>
        /// Suffix added to every credit-side field key, e.g. FEntryId becomes FEntryIdC.
        /// </summary>
        protected string CrebitSuffix = "C";

        protected string tbfilterInner = "tbfilterInner";

        protected string tbRefreshInner = "tbRefreshInner";

        /// <summary>
        /// Localised caption for the debit entry-ID column, shown as the row sequence column.
        /// </summary>
        protected string ShowSeqName = ResManager.LoadKDString("序号", "003192000009367", SubSystemType.FIN);

        /// <summary>
        /// Width for the sequence column, stored as a string because LocaleValue holds text per
        /// locale.
        /// </summary>
        protected string ShowSeqWidth = "30";

        /// <summary>
        /// Header field holding the business date the clearing bills are generated with.
        /// </summary>
        protected string FGenDate = "FGenDate";

        protected string FKeyEntryId = "FEntryId";

        /// <summary>
        /// Registers shared setup with the base class: a row setter for the all-amount field, that
        /// field as an amount field, both side suffixes (debit first) and the six total fields that
        /// SetEntityDate zeroes after each reload.
        /// </summary>
        public InnerTotalMatchSpecialEdit()
        {
            this.rowValueSetters.Add("FALLAMOUNTFOR", new Action<string, string, DynamicObject, int>(SetAmountValue));
            AmountFields.Add("FALLAMOUNTFOR");
            Suffixs.Add(DebitSuffix);
            Suffixs.Add(CrebitSuffix);
            sumField.Add("FSumAmountC");
            sumField.Add("FMatchSumAmountC");
            sumField.Add("FCurMatchSumAmountC");
            sumField.Add("FSumAmountD");
            sumField.Add("FMatchSumAmountD");
            sumField.Add("FCurMatchSumAmountD");
        }

        /// <summary>
        /// Runs the license check for view-only operation against the form's name; if any part of
        /// the metadata chain is null, an empty subsystem ID is passed instead.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            string _subsId = "";
            if (e.OpenParameter != null && e.OpenParameter.FormMetaData != null && e.OpenParameter.FormMetaData.BusinessInfo != null && e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null && e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
            {
                _subsId = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }
            LicenseVerifier.CheckViewOnlyOperation(e.Context, _subsId);
        }

        /// <summary>
        /// Loads state before data binding; the order matters, since each step feeds the next:
        /// permitted org IDs, then their ORG_Organizations rows, then the settlement org IDs that
        /// SetGenBussinessDate checks against.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            formOperation = MatchServiceHelper.GetMatchFormOperation(base.View.Context, base.View.Model.BusinessInfo.GetForm().Id);
            this.lstOrgPermisinfosAll = CommonServiceHelper.GetPermissionOrgIdList(base.Context, PermissonFormID, "b522d20bd40243b3b878b3b3ec202072");
            this.permissionOrgSettleInfos = this.GetOrganization(base.View.Context, this.lstOrgPermisinfosAll);
            this.lstSettlesOrgPermissionIDs = this.GetSettleOrgsPermissonValue();
        }

        /// <summary>
        /// Turns on double-click events for the debit grid so that EntityRowDoubleClick can open
        /// the source bill.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            SetFormTitleName();
            base.View.GetControl<EntryGrid>(EntryKey).SetFireDoubleClickEvent(true);
        }

        /// <summary>
        /// Sets the caption from the opening form ID: receivable and payable inner-clearing forms
        /// get fixed localised titles, and any other form takes its metadata name.
        /// </summary>
        private void SetFormTitleName()
        {
            // Starts as a single space so that, for other forms, the whitespace check below skips
            // the second SetFormTitle call and the metadata name stays.
            string formTitleName = " ";
            string formId = base.View.Model.OpenParameter.FormId;
            if (!(formId == "AR_PaySpecialInner"))
            {
                if (formId == "AP_PaySpecialInner")
                {
                    formTitleName = ResManager.LoadKDString("无需付款清理", "003192000009369", SubSystemType.FIN);
                }
                else
                {
                    base.View.SetFormTitle(base.View.Model.OpenParameter.FormMetaData.Name);
                }
            }
            else
            {
                formTitleName = ResManager.LoadKDString("无需收款清理", "003192000009368", SubSystemType.FIN);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formTitleName))
            {
                base.View.SetFormTitle(new LocaleValue(formTitleName, base.Context.UserLocale.LCID));
            }
        }

        /// <summary>
        /// Copies an existing field from the cloned BusinessInfo for one side, renaming it with the
        /// suffix so the debit and credit copies do not collide; for example FCURRENCYID becomes
        /// FCURRENCYIDD and FCURRENCYIDC.
        /// </summary>
        public Field CloneBaseField(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {
            // GetField must find fieldKey in the form's own metadata, otherwise Clone is called on
            // null; callers only pass names listed in showBaseField.
            Field dataField = (Field)this._businessInfo.GetField(fieldKey).Clone();
            dataField.EntityKey = entryKey;
            LocaleValue localeValue = new LocaleValue();
            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                localeValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, langInfo.Name));
            }
            dataField.Name = localeValue;
            dataField.FieldName = fieldConfig.FieldName;
            dataField.FireUpdateEvent = FireUpdateEvent(fieldConfig);
            // Key and PropertyName both take the suffix, since grid columns and row data are
            // addressed by the suffixed name while FieldName stays unsuffixed.
            dataField.Key = fieldConfig.FieldName + suffix;
            dataField.PropertyName = fieldConfig.FieldName + suffix;
            return dataField;
        }

        /// <summary>
        /// Appearance counterpart of CloneBaseField; it copies the existing appearance and sets
        /// caption, width, lock state and visibility from the configuration.
        /// </summary>
        public FieldAppearance CloneBaseFieldApp(string fieldKey, string entryKey, string suffix, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance = (FieldAppearance)this.layoutInfo.GetFieldAppearance(fieldKey).Clone();
            fieldAppearance.EntityKey = entryKey;
            LocaleValue localeValue = new LocaleValue();
            LocaleValue widthValue = new LocaleValue();
            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                localeValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, langInfo.Name));
                // The same configured width is repeated for every locale that has a caption.
                widthValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, fieldConfig.Width.ToString()));
            }
            fieldAppearance.Caption = localeValue;
            fieldAppearance.Width = widthValue;
            fieldAppearance.Locked = FieldLocked(fieldConfig);
            // IsShowSpecial "1" gives -1, and anything else gives 29, the value CreateGrid turns
            // into a hidden column.
            fieldAppearance.Visible = fieldConfig.IsShowSpecial.Equals("1") ? -1 : 29;
            fieldAppearance.Key = fieldConfig.FieldName + suffix;
            // Links to the suffixed field, so CloneBaseField must already have added it to
            // _businessInfo; OnSetBusinessInfo runs first.
            fieldAppearance.Field = this._businessInfo.GetField(fieldAppearance.Key);
            return fieldAppearance;
        }

        /// <summary>
        /// Rebuilds the business metadata: it loads the configurations for MatchType, adds a hidden
        /// entry-ID field to each grid, adds a debit and a credit field per configuration, and
        /// links amount, price and quantity fields to their currency or unit field on the same
        /// side.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Configs is stored here and OnSetLayoutInfo reuses it, so the layout columns follow
            // the same ShowSeqInner order as the fields.
            MatchFieldConfig[] array = (Configs = (from r in MatchServiceHelper.GetMatchFieldConfigs(base.View.Context, $"FMatchType = '{MatchType}' ")
                                                   orderby r.ShowSeqInner
                                                   select r).ToArray());
            // Codes 3 and 6 both build date fields; a FieldType outside 1 to 6 makes the lookup
            // below throw KeyNotFoundException.
            _dictField = new Dictionary<string, Func<string, MatchFieldConfig, Field>>(StringComparer.OrdinalIgnoreCase)
            {
                {
                    "1",
                    CreateIntField
                },
                {
                    "2",
                    CreateTextField
                },
                {
                    "3",
                    CreateDateField
                },
                {
                    "4",
                    CreateBooleanField
                },
                {
                    "5",
                    CreateDecimalField
                },
                {
                    "6",
                    CreateDateField
                }
            };
            // Works on a deep copy, so adding fields does not change the metadata held in
            // OpenParameter.
            _businessInfo = (BusinessInfo)ObjectUtils.CreateCopy(base.View.OpenParameter.FormMetaData.BusinessInfo);
            // Adds FEntryIdD and FEntryIdC, which hold each row's dictionary key.
            _businessInfo.Add(CreateIntField(DebitEntryKey, "FEntryId"));
            _businessInfo.Add(CreateIntField(CreditEntryKey, "FEntryId"));
            foreach (MatchFieldConfig fieldConfig in array)
            {
                // Names in showBaseField reuse the form's own field definition, such as a
                // base-data field; all others are built from the FieldType code.
                if (showBaseField.Contains(fieldConfig.FieldName))
                {
                    _businessInfo.Add(CloneBaseField(fieldConfig.FieldName, DebitEntryKey, DebitSuffix, fieldConfig));
                    _businessInfo.Add(CloneBaseField(fieldConfig.FieldName, CreditEntryKey, CrebitSuffix, fieldConfig));
                }
                else
                {
                    _businessInfo.Add(_dictField[fieldConfig.FieldType](DebitEntryKey, fieldConfig));
                    _businessInfo.Add(_dictField[fieldConfig.FieldType](CreditEntryKey, fieldConfig));
                }
            }
            // Runs once per side suffix; a side without a currency field gets no amount or price
            // links, and one without a unit field gets no quantity links.
            foreach (string suffix in Suffixs)
            {
                Field field = _businessInfo.GetField("FCURRENCYID" + suffix);
                if (field != null)
                {
                    foreach (string amountField in AmountFields)
                    {
                        Field amountFieldOnSide = _businessInfo.GetField(amountField + suffix);
                        if (amountFieldOnSide != null)
                        {
                            // Setting ControlFieldKey to the currency field makes amount precision
                            // follow the currency; CreateGrid later sends this key to the editor
                            // as precisionField.
                            amountFieldOnSide.ControlFieldKey = "FCURRENCYID" + suffix;
                            field.ChildrenFields.Add(amountFieldOnSide);
                        }
                    }
                    foreach (string priceField in PriceFields)
                    {
                        Field priceFieldOnSide = _businessInfo.GetField(priceField + suffix);
                        if (priceFieldOnSide != null)
                        {
                            priceFieldOnSide.ControlFieldKey = "FCURRENCYID" + suffix;
                            field.ChildrenFields.Add(priceFieldOnSide);
                        }
                    }
                }
                Field unitField = _businessInfo.GetField("FBASICUNITID" + suffix);
                if (unitField == null)
                {
                    continue;
                }
                foreach (string qTYField in QTYFields)
                {
                    Field qtyFieldOnSide = _businessInfo.GetField(qTYField + suffix);
                    if (qtyFieldOnSide != null)
                    {
                        // Quantity precision follows the basic unit field on the same side.
                        qtyFieldOnSide.ControlFieldKey = "FBASICUNITID" + suffix;
                        unitField.ChildrenFields.Add(qtyFieldOnSide);
                    }
                }
            }
            // Both the form and bill business info are replaced, so the model is built with the
            // added fields.
            e.BusinessInfo = _businessInfo;
            e.BillBusinessInfo = _businessInfo;
        }

        /// <summary>
        /// Builds the layout from a copy of the form layout: a sequence column from the debit entry
        /// ID, a hidden credit entry ID, and one appearance per configuration and side; the grids
        /// are then recreated from it.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            layoutInfo = (LayoutInfo)ObjectUtils.CreateCopy(base.View.OpenParameter.FormMetaData.GetLayoutInfo());
            _dictFieldApp = new Dictionary<string, Func<string, MatchFieldConfig, FieldAppearance>>(StringComparer.OrdinalIgnoreCase)
            {
                {
                    "1",
                    CreateIntFieldApp
                },
                {
                    "2",
                    CreateTextFieldApp
                },
                {
                    "3",
                    CreateDateFieldApp
                },
                {
                    "4",
                    CreateBooleanFieldApp
                },
                {
                    "5",
                    CreateDecimalFieldApp
                },
                {
                    "6",
                    CreateDateFieldApp
                }
            };
            LocaleValue localeValue = new LocaleValue();
            LocaleValue seqWidthValue = new LocaleValue();
            // Default locale ID used when the context has no log locale; the sequence caption and
            // width are registered only under this single locale.
            int lCID = 2052;
            if (base.Context.LogLocale != null)
            {
                lCID = base.Context.LogLocale.LCID;
            }
            localeValue.Add(new KeyValuePair<int, string>(lCID, ShowSeqName));
            seqWidthValue.Add(new KeyValuePair<int, string>(lCID, ShowSeqWidth));
            // The debit entry ID is made visible as the sequence column, while the credit entry ID
            // keeps the hidden value 29 set by CreateIntFieldApp.
            FieldAppearance fieldAppearance = CreateIntFieldApp(DebitEntryKey, FKeyEntryId);
            fieldAppearance.Visible = -1;
            fieldAppearance.Caption = localeValue;
            fieldAppearance.Width = seqWidthValue;
            layoutInfo.Add(fieldAppearance);
            layoutInfo.Add(CreateIntFieldApp(CreditEntryKey, FKeyEntryId));
            // Relies on Configs set in OnSetBusinessInfo; if that has not run, this is null and
            // the loop throws.
            MatchFieldConfig[] configs = this.Configs;
            foreach (MatchFieldConfig fieldConfig in configs)
            {
                if (showBaseField.Contains(fieldConfig.FieldName))
                {
                    layoutInfo.Add(CloneBaseFieldApp(fieldConfig.FieldName, DebitEntryKey, DebitSuffix, fieldConfig));
                    layoutInfo.Add(CloneBaseFieldApp(fieldConfig.FieldName, CreditEntryKey, CrebitSuffix, fieldConfig));
                }
                else
                {
                    layoutInfo.Add(_dictFieldApp[fieldConfig.FieldType](DebitEntryKey, fieldConfig));
                    layoutInfo.Add(_dictFieldApp[fieldConfig.FieldType](CreditEntryKey, fieldConfig));
                }
            }
            e.LayoutInfo = layoutInfo;
            e.BillLayoutInfo = layoutInfo;
            // The grids are created after e.LayoutInfo is assigned, from the same layoutInfo, so
            // their columns include every appearance added above.
            CreateGrid(DebitEntryKey, DebitSuffix);
            CreateGrid(CreditEntryKey, CrebitSuffix);
        }

        /// <summary>
        /// Builds the grid control JSON for one entity and sends it to the client, hiding columns
        /// whose appearance has Visible 29 and setting the editor precision source for quantity,
        /// amount and price columns.
        /// </summary>
        public void CreateGrid(string entryKey, string suffix)
        {
            string dataIndex = "";
            List<string> list = new List<string>();
            List<string> amountFieldKeys = new List<string>();
            List<string> priceFieldKeys = new List<string>();
            // The lists hold suffixed upper-case keys, e.g. FALLAMOUNTFOR with suffix D becomes
            // FALLAMOUNTFORD; the Contains checks below are exact, so a column matches only when
            // its dataIndex has this form.
            foreach (string qTYField in QTYFields)
            {
                list.Add((qTYField + suffix).ToUpperInvariant());
            }
            foreach (string amountField in AmountFields)
            {
                amountFieldKeys.Add((amountField + suffix).ToUpperInvariant());
            }
            foreach (string priceField in PriceFields)
            {
                priceFieldKeys.Add((priceField + suffix).ToUpperInvariant());
            }
            JSONObject jSONObject = layoutInfo.GetEntityAppearance(entryKey).CreateControl();
            // Rows are addressed by FIndex, and paging starts at row 0 with the entity's
            // configured page size.
            jSONObject.Put("primaryKey", "FIndex");
            jSONObject.Put("indexKey", "FIndex");
            jSONObject.Put("startRow", 0);
            jSONObject.Put("pageSize", layoutInfo.GetEntityAppearance(entryKey).PageRows);
            JSONArray jSONArray = (JSONArray)jSONObject["columns"];
            // A column without a dataIndex or without an appearance in the layout is left as
            // created.
            foreach (JSONObject item in jSONArray)
            {
                if (!item.TryGetValue("dataIndex", "", out dataIndex))
                {
                    continue;
                }
                FieldAppearance fieldAppearance = layoutInfo.GetFieldAppearance(dataIndex);
                if (fieldAppearance != null)
                {
                    if (fieldAppearance.Visible == 29)
                    {
                        item.Put("visible", false);
                    }
                    JSONObject editorJson = (JSONObject)item["editor"];
                    if (list.Contains(dataIndex) || amountFieldKeys.Contains(dataIndex))
                    {
                        editorJson.Put("precisionField", fieldAppearance.Field.ControlFieldKey);
                        editorJson.Put("precisionIndex", 1);
                        continue;
                    }
                    if (priceFieldKeys.Contains(dataIndex))
                    {
                        editorJson.Put("precisionField", fieldAppearance.Field.ControlFieldKey);
                        editorJson.Put("precisionIndex", 2);
                        continue;
                    }
                }
            }
            EntryGrid entryGrid = base.View.GetControl<EntryGrid>(entryKey);
            // Asks the client grid to rebuild its columns from the JSON; the method name string
            // must match what the client control expects.
            entryGrid.InvokeControlMethod("CreateDyanmicList", jSONObject, "");
        }

        /// <summary>
        /// Handles toolbar items: the filter opens the debit-side filter dialog, refresh reloads
        /// the debit side with its current filter, and check-result opens the last match check
        /// result.
        /// </summary>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            string barItemKey = e.BarItemKey;
            if (barItemKey == null || !(barItemKey == "tbfilterInner"))
            {
                if (barItemKey == null || !(barItemKey == "tbRefreshInner"))
                {
                    if (barItemKey != null && barItemKey == "tbViewCheckResult")
                    {
                        ShowCheckResult();
                    }
                }
                else
                {
                    GetBillDate("1", _debitFilterPara);
                }
            }
            else
            {
                ShowFiterBill("1");
            }
        }

        /// <summary>
        /// Shows a message instead of a form when no match has run yet or the last result has no
        /// details; otherwise the result is passed to the analysis form as a complex parameter.
        /// </summary>
        private void ShowCheckResult()
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CheckResult) || CheckResult.CheckResultDetail == null || CheckResult.CheckResultDetail.Count == 0)
            {
                base.View.ShowMessage(ResManager.LoadKDString("没有可显示的检查结果", "003192000024709", SubSystemType.FIN));
                return;
            }
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "CheckResultAnalysis";
            dynamicFormShowParameter.ParentPageId = base.View.PageId;
            dynamicFormShowParameter.CustomComplexParams.Add("CheckResult", CheckResult);
            base.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// Hook that runs once per grid row in ResultData, after the match flag and abstract are
        /// copied, so derived classes can carry other edited values into the bill data.
        /// </summary>
        protected virtual void ResultRowData(MatchBillData data, DynamicObject enrtyData, string suffix)
        {
        }

        /// <summary>
        /// Opens the source bill of the current debit row on any double-click.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            ShowBill();
        }

        protected bool IsMatch()
        {
            return true;
        }

        /// <summary>
        /// Runs the special match: it copies each grid's row state into its dictionary, builds the
        /// parameters, calls the service, keeps the check result, merges the local validation
        /// errors into the reply, shows it, and reloads both sides from their filters.
        /// </summary>
        protected void MatchInner()
        {
            Dictionary<long, bool> networkControl = NetworkControl();
            List<Dictionary<long, MatchBillData>> list = new List<Dictionary<long, MatchBillData>>();
            IOperationResult operationResult = new OperationResult();
            // A side that has never been loaded is skipped; if neither has, the method returns
            // after building the parameters and calls nothing.
            if (DebitDate != null)
            {
                ResultData(DebitDate, DebitEntryKey, DebitSuffix, networkControl, operationResult);
                list.Add(DebitDate);
            }
            if (CrebitDate != null)
            {
                ResultData(CrebitDate, CreditEntryKey, CrebitSuffix, networkControl, operationResult);
                list.Add(CrebitDate);
            }
            MatchParameters parameters = new MatchParameters
            {
                MatchType = MatchType,
                SpecialMatch = true,
                UserId = base.View.Context.UserId,
                MatchFromId = MatchWizardFromId,
                InnerClear = true
            };
            // Match types 1 and 3 also send the header generation date and, in ResultData, the
            // abstract text.
            if (MatchType == "1" || MatchType == "3")
            {
                parameters.GenBillDate = Convert.ToDateTime(base.View.Model.GetValue(FGenDate));
            }
            if (list.Count == 0)
            {
                return;
            }
            IOperationResult matchResult = MatchServiceHelper.SpecialMatch(base.View.Context, parameters, list);
            // The service fills CheckResult on the parameters object, which is why it is read
            // after the call.
            CheckResult = parameters.CheckResult;
            matchResult.ValidationErrors.AddRange(operationResult.ValidationErrors);
            ShowMessage(matchResult);
            // Reloads each side that has a filter, so rows handled by the match disappear or
            // refresh; GetBillDate also rebuilds the grid.
            if (_debitFilterPara != null)
            {
                GetBillDate("1", _debitFilterPara);
            }
            if (_crebitFilterPara != null)
            {
                GetBillDate("-1", _crebitFilterPara);
            }
        }

        /// <summary>
        /// Collects the settlement org IDs from both filters and returns a new empty dictionary,
        /// which ResultData receives as its network-control argument.
        /// </summary>
        private Dictionary<long, bool> NetworkControl()
        {
            List<long> list = new List<long>();
            AddSettOrgs(list, _debitFilterPara);
            AddSettOrgs(list, _crebitFilterPara);
            return new Dictionary<long, bool>();
        }

        private void CommitNetworkControl()
        {
            if (networkCtrlResults != null)
            {
                NetControlServiceHelper.BatchCommitNetCtrl(base.Context, networkCtrlResults);
            }
        }

        /// <summary>
        /// Adds each comma-separated ID in the filter's FSETTLEORGID value to orgs once; for
        /// example "100,200,100" adds 100 and 200. Text that is not a number makes Convert.ToInt64
        /// throw.
        /// </summary>
        private void AddSettOrgs(List<long> orgs, FilterParameter filterPara)
        {
            if (filterPara == null)
            {
                return;
            }
            string text = filterPara.CustomFilter["FSETTLEORGID"].ToString();
            string[] array = text.Split(',');
            foreach (string orgIdText in array)
            {
                long orgId = Convert.ToInt64(orgIdText);
                if (!orgs.Any((long p) => p == orgId))
                {
                    orgs.Add(orgId);
                }
            }
        }

        /// <summary>
        /// Writes the grid's current state back into the bill dictionary: for each row it looks up
        /// the bill by the row's FEntryId plus suffix and copies the match check box and, for types
        /// 1 and 3, the abstract.
        /// </summary>
        private void ResultData(Dictionary<long, MatchBillData> datas, string enrtyKey, string suffix, Dictionary<long, bool> networkControl, IOperationResult result)
        {
            DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject[enrtyKey] as DynamicObjectCollection;
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                long key = Convert.ToInt64(item["FEntryId" + suffix]);
                // Each row's key was written from the dictionary key in SetEntityDate, so every
                // row is expected to find its bill; a row added by other means would throw
                // KeyNotFoundException.
                MatchBillData matchBillData = datas[key];
                matchBillData.TheIsMatch = Convert.ToBoolean(item["FTheIsMatch" + suffix]);
                if (MatchType == "1" || MatchType == "3")
                {
                    matchBillData.FieldValues["FAbstract"] = item["FAbstract" + suffix];
                }
                ResultRowData(matchBillData, item, suffix);
            }
        }

        /// <summary>
        /// Opens the filter dialog for one direction, "1" for debit and anything else for credit,
        /// reusing the page ID as cache ID.
        /// </summary>
        private void ShowFiterBill(string billDirection)
        {
            FilterShowParameter filterShowParameter = new FilterShowParameter();
            filterShowParameter.FormId = FilterFromId;
            filterShowParameter.ParentPageId = base.View.PageId;
            filterShowParameter.CustomParams.Add("MtachType", MatchType);
            filterShowParameter.CustomParams.Add("BillDirection", billDirection);
            filterShowParameter.OpenStyle.CacheId = base.View.PageId;
            base.View.ShowForm(filterShowParameter, delegate (FormResult result)
            {
                object returnData = result.ReturnData;
                // A cancelled dialog returns no FilterParameter, so the stored filter and grid
                // stay as they were.
                if (returnData is FilterParameter filterParameter)
                {
                    if (billDirection.Equals("1"))
                    {
                        _debitFilterPara = filterParameter;
                    }
                    else
                    {
                        _crebitFilterPara = filterParameter;
                    }
                    // The date check runs before loading, and it reads _debitFilterPara, so a new
                    // debit filter takes effect here at once.
                    SetGenBussinessDate();
                    GetBillDate(billDirection, filterParameter);
                }
            });
        }

        /// <summary>
        /// Loads the debit side once with a default filter when none has been chosen: supplier and
        /// payable for bAP, customer and receivable otherwise, limited to the current organisation.
        /// </summary>
        protected void ShowDefaultData(bool bAP = true)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_debitFilterPara))
            {
                return;
            }
            string text = "1";
            FilterShowParameter filterShowParameter = new FilterShowParameter
            {
                ParentPageId = base.View.PageId,
                FormId = FilterFromId
            };
            filterShowParameter.CustomParams.Add("MtachType", MatchType);
            filterShowParameter.CustomParams.Add("BillDirection", text);
            FilterParameter filterParameter = new FilterParameter();
            // The custom filter is a DynamicObject of the filter form's own type, so it has the
            // properties the bill-data service reads.
            FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(base.Context, FilterFromId);
            BusinessInfo obj = formMetadata.BusinessInfo;
            DynamicObject dynamicObject = new DynamicObject(obj.GetDynamicObjectType());
            if (bAP)
            {
                dynamicObject["FCONTACTUNITTYPE"] = "BD_Supplier";
                dynamicObject["FBillSelect"] = "AP_Payable";
            }
            else
            {
                dynamicObject["FCONTACTUNITTYPE"] = "BD_Customer";
                dynamicObject["FBillSelect"] = "AR_receivable";
            }
            // A single ID written here is the form that AddSettOrgs and SetGenBussinessDate later
            // split on commas.
            dynamicObject["FSETTLEORGID"] = base.Context.CurrentOrganizationInfo.ID;
            filterParameter.CustomFilter = dynamicObject;
            _debitFilterPara = filterParameter;
            SetGenBussinessDate();
            GetBillDate(text, filterParameter);
        }

        /// <summary>
        /// Loads bill data for one direction with the given filter, stores it in DebitDate or
        /// CrebitDate, and refills the matching grid; a null filter does nothing.
        /// </summary>
        private void GetBillDate(string billDirection, FilterParameter filterPara)
        {
            if (filterPara == null)
            {
                return;
            }
            MatchParameters matchParameters = new MatchParameters();
            matchParameters.MatchType = MatchType;
            matchParameters.BillDirection = billDirection;
            matchParameters.SelectBillFromId = MatchBillSelect;
            matchParameters.SpecialMatch = true;
            matchParameters.FilterFromId = FilterFromId;
            matchParameters.InnerClear = true;
            string entityKey = "";
            string entitySuffix = "";
            if (billDirection.Equals("1"))
            {
                entityKey = DebitEntryKey;
                entitySuffix = DebitSuffix;
            }
            else
            {
                entityKey = CreditEntryKey;
                entitySuffix = CrebitSuffix;
            }
            // The service may return foreign-language names through this ref argument; they are
            // not used further.
            Dictionary<int, string> foreignNames = null;
            Dictionary<long, MatchBillData> dictionary = MatchServiceHelper.GetBillData(base.View.Context, matchParameters, filterPara, ref foreignNames);
            if (billDirection.Equals("1"))
            {
                DebitDate = dictionary;
            }
            else
            {
                // Credit-side entry IDs in FieldValues are negated, e.g. 15 becomes -15; the
                // dictionary keys, which fill FEntryIdC, keep their original values.
                foreach (KeyValuePair<long, MatchBillData> item in dictionary)
                {
                    item.Value.FieldValues["FEntryId"] = -Convert.ToInt64(item.Value.FieldValues["FEntryId"]);
                }
                CrebitDate = dictionary;
            }
            SetEntityDate(entityKey, entitySuffix, dictionary);
        }

        /// <summary>
        /// Replaces all rows of one grid with the given bills, in dictionary order, and resets the
        /// total fields to zero; a null dictionary leaves the grid as it is.
        /// </summary>
        private void SetEntityDate(string entityKey, string entitySuffix, Dictionary<long, MatchBillData> datas)
        {
            if (datas == null)
            {
                return;
            }
            // Old rows are deleted and the page index reset to 0 first, so the new rows start at
            // index 0 and rowIndex matches the rows created.
            base.View.Model.DeleteEntryData(entityKey);
            base.View.GetEntryState(entityKey).CurrentPageIndex = 0;
            int rowIndex = 0;
            // BeginIniti and EndIniti wrap the bulk load, and the grid is redrawn once after
            // EndIniti.
            base.View.Model.BeginIniti();
            foreach (KeyValuePair<long, MatchBillData> data in datas)
            {
                // SelectReverse runs on each bill before its row is created, so a derived class
                // can change the values that are then shown.
                SelectReverse(data.Value);
                base.View.Model.CreateNewEntryRow(entityKey);
                base.View.Model.SetValue("FEntryId" + entitySuffix, data.Key, rowIndex);
                MatchFieldConfig[] configs = this.Configs;
                foreach (MatchFieldConfig matchFieldConfig in configs)
                {
                    string key = matchFieldConfig.FieldName + entitySuffix;
                    // One value per configuration goes into column FieldName plus suffix, using
                    // the row's FieldValues and the configured ShowName.
                    SetRowDate(key, matchFieldConfig.FieldName, matchFieldConfig.ShowName, rowIndex, data.Value.FieldValues);
                }
                rowIndex++;
            }
            // All six total fields of both sides are set to 0 after any reload, not only those of
            // the reloaded side.
            foreach (string item in sumField)
            {
                base.View.Model.SetValue(item, 0);
                base.View.UpdateView(item);
            }
            base.View.Model.EndIniti();
            base.View.UpdateView(entityKey);
        }

        protected virtual void SelectReverse(MatchBillData data)
        {
        }

        /// <summary>
        /// Writes the quantity, adding FSpecialQTY when the row type has that property; for example
        /// 80 plus 20 gives 100. Without it the raw value is written unchanged.
        /// </summary>
        protected void SetWriteQtyValue(string key, string fieldName, DynamicObject data, int row)
        {
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialQTY"))
            {
                decimal num = Convert.ToDecimal(data[fieldName]) + Convert.ToDecimal(data["FSpecialQTY"]);
                base.View.Model.SetValue(key, num, row);
            }
            else
            {
                base.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        /// <summary>
        /// Amount counterpart of SetWriteQtyValue, adding FSpecialAmountFor when the row type has
        /// it; for example 500 plus 50 gives 550.
        /// </summary>
        protected void SetWriteAmountValue(string key, string fieldName, DynamicObject data, int row)
        {
            if (data.DynamicObjectType.Properties.ContainsKey("FSpecialAmountFor"))
            {
                decimal num = Convert.ToDecimal(data[fieldName]) + Convert.ToDecimal(data["FSpecialAmountFor"]);
                base.View.Model.SetValue(key, num, row);
            }
            else
            {
                base.View.Model.SetValue(key, data[fieldName], row);
            }
        }

        /// <summary>
        /// Builds the field for FieldType 1: an integer field, or a text field when ShowName is
        /// set, so a displayed name can be shown in place of the number.
        /// </summary>
        private Field CreateIntField(string entryKey, MatchFieldConfig fieldConfig)
        {
            Field field;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                field = new IntegerField();
            }
            else
            {
                field = new TextField();
            }

            CreateField(entryKey, fieldConfig, field);
            return field;
        }

        /// <summary>
        /// Builds the hidden entry-ID field for one grid; any entry key other than the debit key
        /// gets the credit suffix.
        /// </summary>
        private IntegerField CreateIntField(string entryKey, string fieldName)
        {
            return new IntegerField { EntityKey = entryKey, Key = ((!entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase)) ? (fieldName + CrebitSuffix) : (fieldName + DebitSuffix)), PropertyName = ((!entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase)) ? (fieldName + CrebitSuffix) : (fieldName + DebitSuffix)) };
        }

        /// <summary>
        /// Amount field with 23 total digits and 10 after the decimal point; ZeroShow is set to 1.
        /// </summary>
        private Field CreateDecimalField(string entryKey, MatchFieldConfig fieldConfig)
        {
            AmountField field = new AmountField();
            CreateField(entryKey, fieldConfig, field);
            field.FieldPrecision = 23;
            field.FieldScale = 10;
            field.ZeroShow = 1;
            return field;
        }

        /// <summary>
        /// Text field whose FABSTRACT column, compared ignoring case, allows 255 characters, since
        /// ResultData copies the abstract into the match request.
        /// </summary>
        private Field CreateTextField(string entryKey, MatchFieldConfig fieldConfig)
        {
            TextField textField = new TextField();
            if (fieldConfig.FieldName.ToUpperInvariant() == "FABSTRACT")
            {
                textField.Editlen = 255;
            }
            CreateField(entryKey, fieldConfig, textField);
            return textField;
        }

        private Field CreateDateField(string entryKey, MatchFieldConfig fieldConfig)
        {
            DateField field = new DateField();
            CreateField(entryKey, fieldConfig, field);
            return field;
        }

        private Field CreateBooleanField(string entryKey, MatchFieldConfig fieldConfig)
        {
            CheckBoxField field = new CheckBoxField();
            CreateField(entryKey, fieldConfig, field);
            return field;
        }

        /// <summary>
        /// Fills the shared parts of a generated field: the InnerNAME captions per locale, the
        /// unsuffixed FieldName, FireUpdateEvent from the overridable hook, and Key and
        /// PropertyName with the side suffix.
        /// </summary>
        private void CreateField(string entryKey, MatchFieldConfig fieldConfig, Field field)
        {
            field.EntityKey = entryKey;
            LocaleValue localeValue = new LocaleValue();
            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                localeValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, langInfo.InnerNAME));
            }
            field.Name = localeValue;
            field.FieldName = fieldConfig.FieldName;
            field.FireUpdateEvent = FireUpdateEvent(fieldConfig);
            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + DebitSuffix;
                field.PropertyName = fieldConfig.FieldName + DebitSuffix;
            }
            else
            {
                field.Key = fieldConfig.FieldName + CrebitSuffix;
                field.PropertyName = fieldConfig.FieldName + CrebitSuffix;
            }
        }

        /// <summary>
        /// Appearance for FieldType 1; it must pick the same kind, integer or text, as
        /// CreateIntField does for the same ShowName.
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance;
            if (string.IsNullOrWhiteSpace(fieldConfig.ShowName))
            {
                fieldAppearance = new IntegerFieldAppearance();
            }
            else
            {
                fieldAppearance = new TextFieldAppearance();
            }

            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        /// <summary>
        /// Appearance for the entry-ID column, locked with -1 and hidden with 29; OnSetLayoutInfo
        /// makes the debit one visible afterwards.
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string entryKey, string fieldName)
        {
            FieldAppearance obj = new IntegerFieldAppearance
            {
                EntityKey = entryKey,
                Locked = -1,
                Visible = 29
            };
            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                obj.Key = fieldName + DebitSuffix;
            }
            else
            {
                obj.Key = fieldName + CrebitSuffix;
            }
            obj.Field = _businessInfo.GetField(obj.Key);
            return obj;
        }

        private FieldAppearance CreateDecimalFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance = new AmountFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        private FieldAppearance CreateTextFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance = new TextFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        private FieldAppearance CreateDateFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance = new DateFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        private FieldAppearance CreateBooleanFieldApp(string entryKey, MatchFieldConfig fieldConfig)
        {
            FieldAppearance fieldAppearance = new CheckBoxFieldAppearance();
            CreateFieldApp(entryKey, fieldConfig, fieldAppearance);
            return fieldAppearance;
        }

        /// <summary>
        /// Fills a generated appearance: InnerNAME captions and the configured width per locale,
        /// lock state from FieldLocked, and visibility from ISSHOWSPECIALInner, where "1" gives -1
        /// and anything else 29.
        /// </summary>
        private void CreateFieldApp(string entryKey, MatchFieldConfig fieldConfig, FieldAppearance field)
        {
            field.EntityKey = entryKey;
            LocaleValue localeValue = new LocaleValue();
            LocaleValue appWidthValue = new LocaleValue();
            foreach (MatchFieldConfigLocale langInfo in fieldConfig.LangInfos)
            {
                localeValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, langInfo.InnerNAME));
                appWidthValue.Add(new KeyValuePair<int, string>(langInfo.LocalId, fieldConfig.Width.ToString()));
            }
            field.Caption = localeValue;
            field.Width = appWidthValue;
            field.Locked = FieldLocked(fieldConfig);
            field.Visible = ((!fieldConfig.ISSHOWSPECIALInner.Equals("1")) ? 29 : (-1));
            if (entryKey.Equals(DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = fieldConfig.FieldName + DebitSuffix;
            }
            else
            {
                field.Key = fieldConfig.FieldName + CrebitSuffix;
            }
            // Links the appearance to the field of the same suffixed key, which OnSetBusinessInfo
            // must have added.
            field.Field = _businessInfo.GetField(field.Key);
        }

        /// <summary>
        /// Default lock value for every generated column; derived forms can return another value
        /// per configuration.
        /// </summary>
        protected virtual int FieldLocked(MatchFieldConfig fieldConfig)
        {
            return -1;
        }

        /// <summary>
        /// Default FireUpdateEvent value for generated fields; derived forms can return another
        /// value per configuration.
        /// </summary>
        protected virtual int FireUpdateEvent(MatchFieldConfig fieldConfig)
        {
            return 0;
        }

        /// <summary>
        /// Opens the source bill of the current debit row in view mode, as a receivable for match
        /// types 3 and 4 and a payable otherwise, after checking view permission on that form.
        /// </summary>
        private void ShowBill()
        {
            int entryCurrentRowIndex = base.View.Model.GetEntryCurrentRowIndex(EntryKey);
            string fbillformid = "AP_Payable";
            if (MatchType == "3" || MatchType == "4")
            {
                fbillformid = "AR_receivable";
            }
            if (!CheckPerssionViewByID(fbillformid))
            {
                string message = ResManager.LoadKDString("抱歉，您没有该单据的查看权限.", "003192000009370", SubSystemType.FIN);
                base.View.ShowWarnningMessage(message, "", MessageBoxOptions.OK);
                return;
            }
            // FSRCBILLIDD is the debit-side source bill ID column, so this only works for the
            // debit grid.
            string fbillid = base.View.Model.GetValue("FSRCBILLIDD", entryCurrentRowIndex).ToString();
            string srcFormId = fbillformid;
            ShowBill(fbillid, srcFormId);
        }

        /// <summary>
        /// Opens the bill in a new main tab, read-only and without record navigation; an empty form
        /// ID opens nothing.
        /// </summary>
        private void ShowBill(string fbillid, string fbillformid)
        {
            if (ObjectUtils.IsNullOrEmpty(fbillformid))
            {
                return;
            }
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.FormId = fbillformid;
            billShowParameter.ParentPageId = base.View.PageId;
            billShowParameter.Status = OperationStatus.VIEW;
            billShowParameter.AllowNavigation = false;
            billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            billShowParameter.PKey = fbillid;
            base.View.ShowForm(billShowParameter);
        }

        /// <summary>
        /// Checks a fixed permission item on the given form within the current subsystem, with
        /// permission control turned on, and returns whether it passed.
        /// </summary>
        protected bool CheckPerssionViewByID(string periMissionFormID)
        {
            string formId = periMissionFormID;
            string permissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            BusinessObject obj = new BusinessObject
            {
                Id = formId,
                SubSystemId = base.View.OpenParameter.SubSystemId,
                PermissionControl = 1
            };
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, obj, permissionItemId);
            return permissionAuthResult.Passed;
        }

        /// <summary>
        /// Queries ID, number and name of the listed organisations whose FORGFUNCTIONS text
        /// contains 107.
        /// </summary>
        protected DynamicObjectCollection GetOrganization(Context ctx, List<long> lstAllOrgIDS)
        {
            List<EnumItem> list = new List<EnumItem>();
            List<SelectorItemInfo> orgSelectItems = new List<SelectorItemInfo>();
            orgSelectItems.Add(new SelectorItemInfo("FORGID"));
            orgSelectItems.Add(new SelectorItemInfo("FNUMBER"));
            orgSelectItems.Add(new SelectorItemInfo("FNAME"));

            string settleInFilter = GetSettleInFilter("FORGID", lstAllOrgIDS);
            settleInFilter += $" AND FORGFUNCTIONS LIKE '%{107L.ToString()}%' ";
            QueryBuilderParemeter obj = new QueryBuilderParemeter
            {
                FormId = "ORG_Organizations",
                SelectItems = orgSelectItems,
                FilterClauseWihtKey = settleInFilter
            };
            return QueryServiceHelper.GetDynamicObjectCollection(base.Context, obj);
        }

        /// <summary>
        /// Builds a SQL condition on key, e.g. FORGID with [1, 2] gives "FORGID in (1,2)"; a null
        /// or empty list gives "FORGID = -1 " instead of an empty IN list, which would be invalid
        /// SQL.
        /// </summary>
        protected string GetSettleInFilter(string key, List<long> valList)
        {
            if (valList == null || ListUtils.IsEmpty(valList))
            {
                return $"{key} = -1 ";
            }
            return $"{key} in ({string.Join(",", valList)})";
        }

        /// <summary>
        /// Projects the FORGID column of permissionOrgSettleInfos into a list, so BeforeBindData
        /// must load those rows first.
        /// </summary>
        protected List<long> GetSettleOrgsPermissonValue()
        {
            return (from p in permissionOrgSettleInfos
                    select Convert.ToInt64(p["FORGID"])).ToList();
        }

        /// <summary>
        /// Rebuilds the per-organisation minimum date: an organisation's closing end date plus one
        /// day, then start dates through AddWithoutExists; both date collections must be set first.
        /// </summary>
        protected void SetDateValueForOrgID()
        {
            SetCloseDateValueByOrgID = new Dictionary<long, DateTime>();
            foreach (DynamicObject closeDateInfo in CloseDateInfos)
            {
                // Add throws if CloseDateInfos holds the same organisation twice.
                SetCloseDateValueByOrgID.Add(Convert.ToInt64(closeDateInfo["FORGID"]), Convert.ToDateTime(closeDateInfo["FENDDATE"]).AddDays(1.0));
            }
            foreach (DynamicObject startDateInfo in StartDateInfos)
            {
                SetCloseDateValueByOrgID.AddWithoutExists(Convert.ToInt64(startDateInfo["ForgID"]), Convert.ToDateTime(startDateInfo["FValue"]));
            }
        }

        protected Dictionary<long, DateTime> SetCloseDateValueByOrgID
        {
            get
            {
                return _closeDateValueByOrgID;
            }
            set
            {
                _closeDateValueByOrgID = value;
            }
        }

        /// <summary>
        /// For match types other than 2 and 4, finds the latest minimum date among the debit
        /// filter's permitted organisations, stores it as MinGenBussinessDate, and moves the
        /// generation date forward if it is earlier.
        /// </summary>
        protected void SetGenBussinessDate()
        {
            if (MatchType == "2" || MatchType == "4" || _debitFilterPara == null || SetCloseDateValueByOrgID.Count == 0)
            {
                return;
            }
            // The current header date is read before the loop, so the comparison at the end is
            // against the value shown on screen.
            DateTime dt = Convert.ToDateTime(base.View.Model.GetValue(FGenDate));
            new List<long>();
            string text = _debitFilterPara.CustomFilter["FSETTLEORGID"].ToString();
            string[] array = text.Split(',');
            // Starts at DateTime's default, so if no organisation qualifies the minimum stays at
            // that lowest value and the header date is never moved.
            DateTime dateTime = default(DateTime);
            foreach (string s in array)
            {
                long orgId = Convert.ToInt64(s);
                // An org that is outside the user's settlement-org permissions or has no date is
                // skipped, and the remaining orgs are still considered.
                if (!lstSettlesOrgPermissionIDs.Any((long p) => p == orgId) || !SetCloseDateValueByOrgID.Keys.Any((long p) => p == orgId))
                {
                    continue;
                }
                DateTime orgCloseDate = SetCloseDateValueByOrgID[orgId];
                // Keeps the latest date; for example, if org 100 maps to day X and org 200 to a
                // later day Y, a filter of "100,200" yields Y.
                if (orgCloseDate > dateTime)
                {
                    dateTime = orgCloseDate;
                }
            }
            MinGenBussinessDate = dateTime;
            if (dt < dateTime)
            {
                base.View.Model.SetValue(FGenDate, dateTime);
            }
        }

        /// <summary>
        /// Lower bound that SetGenBussinessWhenBeforeUpdate checks new generation dates against; it
        /// keeps DateTime's default until SetGenBussinessDate sets it.
        /// </summary>
        protected DateTime MinGenBussinessDate { get; set; }

        /// <summary>
        /// Before-update handler for the generation date: it cancels a value earlier than
        /// MinGenBussinessDate with a message, and when the new date is earlier than the current
        /// one it clears the match flag on debit rows dated after it.
        /// </summary>
        protected void SetGenBussinessWhenBeforeUpdate(BeforeUpdateValueEventArgs e)
        {
            if (!e.Key.Equals(FGenDate))
            {
                return;
            }
            // If the text does not parse, result stays at DateTime's default, which is below any
            // minimum that has been set, so such a change is cancelled.
            DateTime.TryParse(e.Value.ToString(), out var result);
            if (result < MinGenBussinessDate)
            {
                string text = ResManager.LoadKDString("生成清理单的业务日期不能小于{0}", "003192000009385", SubSystemType.FIN);
                text = string.Format(text, MinGenBussinessDate.ToShortDateString());
                base.View.ShowMessage(text);
                e.Cancel = true;
            }
            object value = base.View.Model.GetValue(FGenDate, 0);
            if (value != null)
            {
                DateTime dtNull = Convert.ToDateTime(value);
                // Runs only when the new date is strictly earlier than the current one; moving the
                // date later keeps every selection.
                if (!(dtNull <= result))
                {
                    UnSelectData(DebitEntryKey, DebitSuffix, result);
                }
            }
        }

        /// <summary>
        /// Walks the grid rows and, for each row already flagged for matching, clears the flag when
        /// the row's FDate plus suffix is later than newValue.
        /// </summary>
        private void UnSelectData(string entryKeys, string entrysSuffix, DateTime newValue)
        {
            int num = 0;
            num = base.View.Model.GetEntryRowCount(entryKeys);
            DateTime dateTime = default(DateTime);
            string text = "FDate";
            text += entrysSuffix;
            bool flag = false;
            for (int i = 0; i < num; i++)
            {
                flag = Convert.ToBoolean(base.View.Model.GetValue("FTheIsMatch" + entrysSuffix, i));
                if (flag)
                {
                    dateTime = Convert.ToDateTime(base.View.Model.GetValue(text, i));
                    if (newValue < dateTime)
                    {
                        base.View.Model.SetValue("FTheIsMatch" + DebitSuffix, false, i);
                    }
                }
            }
        }
    }
}
