/*
 * Cost-configuration plugins for Kingdee BOS forms. On a configuration bill, a button opens the
 * chosen target form modally and keeps the object it returns in memory. A split-save toolbar item
 * then stores that object, or the stored object for the bill's version, through
 * ConfigServerHelper. The modal form is seeded from the object passed in, from the saved record,
 * or from the previous version, and it hands its data back to the bill after saving. A separate
 * mapping plugin caches form metadata per form id and routes F7 selections through a
 * key-to-handler table, which opens filter or property-picker forms and writes their results into
 * the entry row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper.CostConfig;
using Newtonsoft.Json;

namespace IxbeNo.FIN.Business.PlugIn.CostConfig
{
    [Description("配置单插件")]
    public class ConfigBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Holds the configuration object for this plugin instance. It is set from the modal form's
        /// return data and, if still null at save time, loaded from storage. It is passed back into
        /// the modal on each reopen so earlier edits carry over.
        /// </summary>
        DynamicObject Config { get; set; }
        /// <summary>
        /// Runs for any button click on this bill, whatever its key, and checks the target form and
        /// the key field before opening the modal.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // FFromId is a referenced form object, and its "Id" is the target form id used to open
            // the form and to look up its metadata.
            var fromId = this.View.Model.DataObject.GetValue<DynamicObject>("FFromId");
            if (fromId == null || string.IsNullOrWhiteSpace(fromId.GetValue<string>("Id")))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择表单！",
                    "003192000011322", SubSystemType.FIN));
                return;
            }
            var fieldKey = this.View.Model.DataObject.GetValue<string>("FKey");
            if (string.IsNullOrWhiteSpace(fieldKey))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先设置标识值！",
                    "003192000011323", SubSystemType.FIN));
                return;
            }


            // The form opens modally with this page as its parent, so the data the modal returns
            // through ReturnToParentWindow reaches the callback below.
            var showParam = new DynamicFormShowParameter
            {
                FormId = fromId.GetValue<string>("Id"),
                ParentPageId = this.View.PageId
            };
            showParam.OpenStyle.ShowType = ShowType.Modal;

            // The whole bill object is passed under "FKey", and ConfigTemplate reads FKey,
            // FVersions, Id and FFromId from it.
            showParam.CustomComplexParams["FKey"] = this.View.Model.DataObject;
            showParam.CustomComplexParams["FConfig"] = Config;

            this.View.ShowForm(showParam, result =>
            {
                // A null return, for example when the modal is closed without saving, keeps the
                // previous Config.
                if (result.ReturnData != null)
                {
                    Config = result.ReturnData as DynamicObject;
                }
            });
        }

        /// <summary>
        /// The copied bill takes the next version number for its form and key: stored maximum plus
        /// one, so a maximum of 3 gives FVersions 4. If FFromId is empty, the copied version is
        /// kept.
        /// </summary>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);
            var fromId = this.View.Model.DataObject.GetValue<DynamicObject>("FFromId");
            if (fromId == null)
            {
                return;
            }
            var fromNumber = fromId.GetValue<string>("Id");
            var fieldKey = this.View.Model.DataObject.GetValue<string>("FKey");
            this.View.Model.SetValue("FVersions", ConfigServerHelper.MaxVersions(this.View.Context, fromNumber, fieldKey) + 1);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("tbSplitSave", StringComparison.OrdinalIgnoreCase))
            {
                var fromId = this.View.Model.DataObject.GetValue<DynamicObject>("FFromId");
                if (fromId == null || string.IsNullOrWhiteSpace(fromId.GetValue<string>("Id")))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择表单！",
                        "003192000011322", SubSystemType.FIN));
                    return;
                }
                var fieldKey = this.View.Model.DataObject.GetValue<string>("FKey");
                if (string.IsNullOrWhiteSpace(fieldKey))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先设置标识值！",
                        "003192000011323", SubSystemType.FIN));
                    return;
                }

                var fromNumber = fromId.GetValue<string>("Id");
                var meta = MetaDataServiceHelper.GetFormMetaData(this.View.Context, fromNumber);
                // When the modal was not used in this session, the configuration stored for the
                // bill's current version is loaded. If none exists, the save is refused.
                if (Config == null)
                {
                    var versions = this.View.Model.DataObject.GetValue<long>("FVersions");
                    Config = ConfigServerHelper.LoadVersions(this.View.Context, meta.BusinessInfo, fromNumber, fieldKey, versions).ParametersValue;
                    if (Config == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先设置配置信息！",
                        "003192000011324", SubSystemType.FIN));
                        return;
                    }
                }
                // After a successful save, ClearDirty marks the model as unchanged.
                var result = ConfigServerHelper.Save(this.View.Context, meta.BusinessInfo, this.View.Model.DataObject, Config);
                this.View.ShowOperateResult(ReturnResult(result), "BOS_BatchTips");
                if (result.IsSuccess)
                {
                    this.View.Model.ClearDirty();
                }
            }
        }

        /// <summary>
        /// Adds each validation error to the operation's own result collection as a failed "save"
        /// entry, using the error's Id as its PK value. The batch tips form then lists both kinds
        /// of result together.
        /// </summary>
        private OperateResultCollection ReturnResult(IOperationResult result)
        {
            OperateResultCollection results = result.OperateResult;
            foreach (var error in result.ValidationErrors)
            {
                OperateResult method = new OperateResult();
                method.Message = error.Message;
                method.MessageType = MessageType.Normal;
                method.Name = ResManager.LoadKDString("保存", "003192000011325", SubSystemType.FIN);
                method.PKValue = error.Id;
                method.SuccessStatus = false;
                results.Add(method);
            }
            return results;
        }
    }
    [Description("配置信息模版插件")]
    public class ConfigTemplate : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Saves first, and only on success returns the data object to the parent, where it becomes
        /// ConfigBillEdit.Config, then closes. A failed save leaves the form open.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("tbSave", StringComparison.OrdinalIgnoreCase))
            {
                if (this.View.InvokeFormOperation(FormOperationEnum.Save))
                {
                    this.View.ReturnToParentWindow(View.Model.DataObject);
                    this.View.InvokeFormOperation(FormOperationEnum.Close);
                }
            }
        }
        /// <summary>
        /// A configuration passed in by the bill takes priority over loading. After either branch,
        /// FKey and FVersions are copied from the bill, so the data object carries the bill's key
        /// and version.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            var CustomParameter = this.View.OpenParameter.GetCustomParameter("FConfig", true) as DynamicObject;
            var key = this.View.OpenParameter.GetCustomParameter("FKey", true) as DynamicObject;
            if (CustomParameter != null)
            {
                this.View.Model.DataObject = CustomParameter;
            }
            else
            {
                GetConfigInfo(key);
            }
            this.View.Model.DataObject["FKey"] = key.GetValue<string>("FKey");
            this.View.Model.DataObject["FVersions"] = key.GetValue<long>("FVersions");
        }
        /// <summary>
        /// For the operation coded "DoNothing", the result message is forced to show.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Operation.Equals("DoNothing", StringComparison.OrdinalIgnoreCase))
            {
                e.OperationResult.IsShowMessage = true;
            }
        }
        #region 自定义方法


        /// <summary>
        /// A bill that already has an Id loads its stored configuration. A new bill at version n
        /// loads version n-1 as a starting point, so FVersions 4 loads version 3. Version 1 has no
        /// earlier version and keeps the blank new data. When nothing is found, the data object is
        /// left unchanged.
        /// </summary>
        protected void GetConfigInfo(DynamicObject key)
        {
            var id = key.GetValue<string>("Id");
            if (!string.IsNullOrWhiteSpace(id))
            {
                var info = ConfigServerHelper.Load(this.View.Context, this.View.BusinessInfo, id);
                if (info != null)
                {
                    this.View.Model.DataObject = info.ParametersValue;

                }
            }
            else
            {
                var version = key.GetValue<long>("FVersions");
                if (version == 1)
                {
                    return;
                }
                var fromId = key.GetValue<DynamicObject>("FFromId");
                var fromNumber = fromId.GetValue<string>("Id");
                var FkeyValue = key.GetValue<string>("FKey");
                var versionTable = ConfigServerHelper.LoadVersions(this.View.Context,
                    this.View.BusinessInfo, fromNumber, FkeyValue, version - 1);
                if (versionTable.ParametersValue != null)
                {
                    this.View.Model.DataObject = versionTable.ParametersValue;

                }

            }


        }
        #endregion
    }

    /// <summary>
    /// Caches form metadata per plugin instance, keyed by form id with the default case-sensitive
    /// comparer. Repeated lookups for the same form therefore call MetaDataServiceHelper only once.
    /// It reads View.Context, so it works only once the plugin is attached to a view.
    /// </summary>
    public class FormMetadataCache : AbstractDynamicFormPlugIn
    {
        protected Dictionary<string, FormMetadata> DictFromMeta;

        public FormMetadataCache()
        {
            DictFromMeta = new Dictionary<string, FormMetadata>();
        }
        /// <summary>
        /// 动态获取表单元数据
        /// </summary>
        /// <param name="fromId"></param>
        /// <returns></returns>
        public FormMetadata GetFormMetadata(string fromId)
        {
            if (!DictFromMeta.ContainsKey(fromId))
            {
                DictFromMeta[fromId] = MetaDataServiceHelper.GetFormMetaData(this.View.Context, fromId);
            }
            return DictFromMeta[fromId];
        }
    }
    [Description("产品预算单据与字段映射插件")]
    public class ProductCalBillConfigEdit : FormMetadataCache
    {
        /// <summary>
        /// Maps F7 field keys, compared case-insensitively, to handlers. Fields not in the map get
        /// only the base behaviour.
        /// </summary>
        protected Dictionary<string, Action<BeforeF7SelectEventArgs>> BeforeF7Selects { get; set; }
        public ProductCalBillConfigEdit()
        {
            BeforeF7Selects = new Dictionary<string, Action<BeforeF7SelectEventArgs>>(StringComparer.OrdinalIgnoreCase);
            BeforeF7Selects["FBillFilter"] = SetBillFilter;
            BeforeF7Selects["FFieldKey"] = GetBillFieldKey;
        }



        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            BindComboxByKey();
        }
        /// <summary>
        /// Fills the FConfigField combo with the configured product fields: field name as id and
        /// value, and the Chinese name as caption. It runs after every data bind, so the list is
        /// rebuilt each time.
        /// </summary>
        private void BindComboxByKey()
        {
            var fieldConfigs = ConfigServerHelper.GetFieldConfigs(this.View.Context, "CBPZ_ProductCalFieldConfig", "CsotBudgetProductField", 0L);
            var fields = new List<EnumItem>();
            foreach (var field in fieldConfigs)
            {
                var enumItem = new EnumItem()
                {
                    EnumId = field.FieldName,
                    Value = field.FieldName,
                    Caption = field.FieldName_CN
                };
                fields.Add(enumItem);
            }

            this.View.GetControl<ComboFieldEditor>("FConfigField").SetComboItems(fields);
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (BeforeF7Selects.TryGetValue(e.FieldKey, out Action<BeforeF7SelectEventArgs> action))
            {
                action(e);
            }
        }

        /// <summary>
        /// 设置单据过滤类型条件
        /// </summary>
        /// <param name="e"></param>
        private void SetBillFilter(BeforeF7SelectEventArgs e)
        {
            // Reads FFromId from the row being edited. If it is empty, no filter dialog opens.
            var fromId = View.Model.GetValue<string>("FFromId", e.Row, "");
            if (string.IsNullOrWhiteSpace(fromId))
            {
                return;
            }
            var billMetadata = GetFormMetadata(fromId);
            var param = new ListFilterShowParameter();
            // Uses the target form's own filter form, falling back to the organisation-isolation
            // filter form when none is set.
            var filterId = billMetadata.BusinessInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(filterId))
                filterId = "BOS_OrgIsolationFilter";
            param.BillFormId = fromId;
            param.FormId = filterId;
            param.ParentPageId = this.View.PageId;
            // The page id joins this page id with the form id, giving each target form its own
            // filter page.
            param.PageId = $"{this.View.PageId}{fromId}";
            View.ShowForm(param, result =>
            {
                // Combines the status filter with the user filter. If both are present, the result
                // is "(status) and (filter)"; if only one is present, that one is used. The result
                // is written to the F7 field in the same row.
                if (result.ReturnData is FilterParameter filterParameter)
                {
                    var filterString = filterParameter.StatusFilterString;
                    if (!string.IsNullOrWhiteSpace(filterParameter.FilterString))
                    {
                        filterString = string.IsNullOrWhiteSpace(filterString) ? filterParameter.FilterString :
                            $"({filterString}) and ({filterParameter.FilterString})";
                    }
                    View.Model.SetValue(e.FieldKey, filterString, e.Row);
                }
            });
        }
        /// <summary>
        /// 获取系统标识字段,或另存组件中的快速解析单据中的标识
        /// </summary>
        private void GetBillFieldKey(BeforeF7SelectEventArgs e)
        {
            // FFromId is read from the current row of FConfigEntry, while the picked values are
            // written to e.Row. Without a current row, nothing opens.
            var row = View.Model.GetEntryCurrentRowIndex("FConfigEntry");
            if (row < 0)
            {
                return;
            }
            var fromId = View.Model.GetValue<string>("FFromId", row, "");
            if (string.IsNullOrWhiteSpace(fromId))
            {
                return;
            }

            var showParam = new DynamicFormShowParameter();
            // Opens the property picker, passing the target form id as the "Key" custom parameter.
            showParam.FormId = "HS_QuoteProperty";
            showParam.CustomParams.Add("Key", fromId);
            View.ShowForm(showParam, result =>
              {
                  if (result.ReturnData is Dictionary<string, string> parameter)
                  {
                      // Only the first returned pair is used: its key goes to the F7 field and its
                      // value to FBillKeyName. An empty dictionary yields a default pair, which
                      // writes null to both fields.
                      var first = parameter.FirstOrDefault();
                      View.Model.SetValue(e.FieldKey, first.Key, e.Row);
                      View.Model.SetValue("FBillKeyName", first.Value, e.Row);
                  }
              });
        }
    }

}
