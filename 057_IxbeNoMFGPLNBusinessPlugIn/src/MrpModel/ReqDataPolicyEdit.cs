/*
 * Edits a mapping between the fields of a source form and a target form, kept as rows of the
 * FEntity entry grid. When the source form or source control entity changes and the grid is empty,
 * RecreateSrcFormInfo calls CreateSrcRowData, which adds one row per eligible source field;
 * FindRowIndex places each row in source-key order and skips keys already present. A change of
 * target form blanks the target columns of every row. Entity and field cells open a modal selector
 * whose result writes a key and a name into the clicked row. Toolbar buttons map target fields by
 * matching key, rebuild source rows, or reset a preset model after a permission check and a
 * confirmation.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.ReqPolicyView;
using LinkEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.ReqPolicyView.LinkEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    /// <summary>
    /// 需求接口字段映射关系配置编辑插件
    /// </summary>
    [Description("业务建模--REQ数据策略编辑插件")]
    public class ReqDataPolicyEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 预置ID
        /// </summary>
        private static readonly List<string> preSetIds = new List<string>() { "40052", "40053", "40054", "40055", "40056", "40058", "40059", "40060", "40061",
             "40062", "40063", "40064", "40065", "40066", "40067", "40068", "40069", "40070", "40071", "40072", "40073", "40074", "40075", "40076", "40077", "40078",
             "40079", "40080", "40216", "40217", "40218", "40219", "40220", "40223", "40224", "40225", "40226", "40227", "40228", "40259", "40268", "40269",
             "40270", "40277", "40288", "40321", "40326", "40328", "40330","40337" };

        /// <summary>
        /// 当前单据的源单据元数据
        /// </summary>
        protected FormMetadata SrcFormMetadata
        {
            get
            {
                // Loads the metadata through the service helper on every read, with no caching, so
                // methods that read this property several times also load it several times. It
                // returns null when FSrcFormId is empty or whitespace, or when the loaded object
                // is not a FormMetadata.
                string srcFormId = this.Model.GetValue<string>("FSrcFormId");
                if (string.IsNullOrWhiteSpace(srcFormId))
                {
                    return null;
                }

                return MetaDataServiceHelper.Load(this.Context, srcFormId) as FormMetadata;
            }
        }

        /// <summary>
        /// 当前单据的目标单据元数据
        /// </summary>
        protected FormMetadata DstFormMetadata
        {
            get
            {
                // Works the same way as SrcFormMetadata, but reads FDstFormId; a null result is
                // what the callers check to mean the target form is unset.
                string dstFormId = this.Model.GetValue<string>("FDstFormId");
                if (string.IsNullOrWhiteSpace(dstFormId))
                {
                    return null;
                }
                return MetaDataServiceHelper.Load(this.Context, dstFormId) as FormMetadata;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // After base initialization, two value-changed rules are registered on the header. A
            // change to FSrcFormId or FSrcControlEntity runs RecreateSrcFormInfo. A change to
            // FDstFormId runs ResetDstFormInfo, which clears the target side of all rows.
            base.OnInitialize(e);
            #region 规则
            // 源单据内容 联动创建
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.ValueChanged,
                this.RecreateSrcFormInfo,
                new string[] { "FSrcFormId", "FSrcControlEntity" });

            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.ValueChanged,
                this.ResetDstFormInfo,
                new string[] { "FDstFormId" });
            #endregion
        }

        /// <summary>
        /// 单据体值更新
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only FSrcControlEntity is handled here; Convert.ToString turns a null new value into
            // an empty string before it is passed on.
            switch (e.Field.Key)
            {
                case "FSrcControlEntity":
                    this.SetDefaultPolicy(Convert.ToString(e.NewValue));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 基础资料/F7选择之前
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // DoSelectFormElement decides by field key, so F7 clicks on fields other than the six
            // entity and field cells leave e untouched.
            this.DoSelectFormElement(e);
        }

        /// <summary>
        /// 单据体工具栏按钮点击事件
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The control entity key is read before the switch. tbCreateByControlEntity limits row
            // creation to that entity. tbCreateBySrcForm uses the default empty key, which matches
            // every entry entity of the source form. Neither button removes rows, and fields that
            // already have a row are skipped.
            string srcEntityKey = this.Model.GetValue<string>("FSrcControlEntity");
            switch (e.BarItemKey)
            {
                case "tbAutoMapField": // 名称相同自动映射
                    this.MapField();
                    break;
                case "tbCreateBySrcForm":
                    this.CreateSrcRowData();
                    break;
                case "tbCreateByControlEntity":
                    this.CreateSrcRowData(srcEntityKey);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // The key is upper-cased before matching, so the case labels must be written in upper
            // case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESET":
                    { // 左上角重置按钮
                        // 功能过权限
                        var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new Kingdee.BOS.Core.Permission.BusinessObject()
                        {
                            Id = this.View.OpenParameter.FormId
                        }, "39b71c0d7f8a49f8a95e5fbcf077506e");
                        // The permission check uses this form's id and a fixed permission item id.
                        // If it fails, the click is cancelled and no confirmation is shown.
                        if (!authResult.Passed)
                        {
                            this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.MFG), this.View.OpenParameter.FormMetaData.Name));
                            e.Cancel = true;
                            return;
                        }
                        // ResetData runs only when the user answers Yes; any other answer sets
                        // Cancel on the original event args from inside the callback.
                        this.View.ShowMessage(ResManager.LoadKDString("重置数据会恢复成系统预置的状态,是否继续?", "015098000003456", SubSystemType.MFG),
                            MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                { // 确认
                                    this.ResetData();
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            });
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 名称相同自动映射
        /// </summary>
        private void MapField()
        {
            // Both forms must be set. The mapping matches by key, not by name: each row's
            // SrcFieldKey is looked up among the target form's fields. On a match, the target key
            // and name, and the entity key and name when the field has an entity, are written into
            // that same row. Rows without a match keep their current target values.
            if (this.DstFormMetadata == null || this.SrcFormMetadata == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先设置源单据和目标单据的值!", "015098000002973", SubSystemType.MFG));
                return;
            }
            var entryEntity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            // Each row is then cast to LinkEntity to read MapType and SrcFieldKey.
            var entryRows = this.Model.GetEntityDataObject(entryEntity) as DynamicObjectCollection;
            // 先匹配一样的
            for (int iRow = 0; iRow < entryRows.Count; iRow++)
            {
                LinkEntity entryRow = (LinkEntity)entryRows[iRow];
                // ToString("D") gives the enum's integer as text, so MapType is compared as a
                // numeric string. Rows with any other map type are left unchanged.
                if (entryRow.MapType != Enu_BillLinkMapType.KdDefault.ToString("D"))
                { // 非一样的不匹配
                    continue;
                }
                var field = this.DstFormMetadata.BusinessInfo.GetField(entryRow.SrcFieldKey);
                if (field != null)
                {
                    this.Model.SetValue("FDstFieldKey", field.Key, iRow);
                    this.Model.SetValue("FDstFieldName", field.Name.ToString(), iRow);
                    if (field.Entity != null)
                    {
                        this.Model.SetValue("FDstEntityKey", field.Entity.Key, iRow);
                        this.Model.SetValue("FDstEntityName", field.Entity.Name.ToString(), iRow);
                    }
                }
            }
        }

        /// <summary>
        /// 重置为系统预置状态
        /// </summary>
        private void ResetData()
        {
            // Only ids listed in preSetIds are reset. Any other model only gets a notification
            // that names its FNumber, and nothing is changed.
            string modelId = this.View.Model.GetValue<string>("FID", -1, "0");
            if (!preSetIds.Contains(modelId))
            {
                this.View.ShowNotificationMessage(string.Format(ResManager.LoadKDString("数据模型{0}不是系统预置的数据,不需要重置.", "015098000003461", SubSystemType.MFG),
                    this.View.Model.GetValue<string>("FNumber")));
                return;
            }
            // Resets the policy data for this one model id; the list plugin passes null here
            // instead. Refresh reloads the view before the message reads FNumber.
            MrpModelServiceHelper.ResetDataPolicyData(this.Context, modelId);
            this.View.Refresh();
            this.View.ShowMessage(string.Format(ResManager.LoadKDString("数据模型{0}已重置为系统预置状态.", "015098000003462", SubSystemType.MFG),
                    this.View.Model.GetValue<string>("FNumber")));
        }

        #region F7
        /// <summary>
        /// 查找单据内容
        /// </summary>
        private void DoSelectFormElement(BeforeF7SelectEventArgs e)
        {
            // Only the four entity cells and the two field cells use the custom selector; any
            // other key returns here.
            if (e.FieldKey != "FSrcEntityName"
                && e.FieldKey != "FSrcFieldName"
                && e.FieldKey != "FDstEntityName"
                && e.FieldKey != "FDstFieldName"
                && e.FieldKey != "FSrcControlEntity"
                && e.FieldKey != "FDstControlEntity")
            {
                return;
            }
            // This returns only when both forms are unset. With one form set, SelectFormEntity
            // checks the side it needs, while SelectFormField returns without a message unless
            // both are set.
            if (this.DstFormMetadata == null && this.SrcFormMetadata == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先设置源单据和目标单据的值!", "015098000002973", SubSystemType.MFG));
                return;
            }
            switch (e.FieldKey)
            {
                case "FSrcEntityName":
                case "FDstEntityName":
                case "FSrcControlEntity":
                case "FDstControlEntity":
                    // Entity cells open the selector with SelMode "0" and accept only an Entity
                    // result. Field cells use SelMode "1" and accept only a Field result. Both
                    // pass e.Row, so the result lands in the clicked row.
                    this.SelectFormEntity("MFG_ELEMENTSELECTOR", e.FieldKey, e.Row);
                    break;
                case "FSrcFieldName":
                case "FDstFieldName":
                    this.SelectFormField("MFG_ELEMENTSELECTOR", e.FieldKey, e.Row);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 创建源单据信息
        /// </summary>
        private void RecreateSrcFormInfo(BOSActionExecuteContext actionContext)
        {
            // Runs when FSrcFormId or FSrcControlEntity changes. Rows are built only when the grid
            // is empty: if any row exists, nothing is removed or added, so rows from a previous
            // source form stay until the user edits them.
            if (this.SrcFormMetadata == null)
            {
                return;
            }
            string srcFormId = this.Model.GetValue<string>("FSrcFormId");
            int iRows = this.Model.GetEntryRowCount("FEntity");
            // 若已有数据，则不立即删除
            if (iRows > 0)
            {
                return;
            }
            // With an empty control entity key, every entry entity of the source form contributes
            // rows.
            string srcEntityKey = this.Model.GetValue<string>("FSrcControlEntity");
            this.CreateSrcRowData(srcEntityKey);
        }

        /// <summary>
        /// 设置单据内容
        /// </summary>
        private void CreateSrcRowData(string entityKey = "")
        {
            if (this.SrcFormMetadata == null)
            {
                return;
            }
            // The entity key comparison ignores case, and an empty or whitespace key matches every
            // entity in Entrys.
            foreach (Entity entity in this.SrcFormMetadata.BusinessInfo.Entrys)
            {
                if ((entity.Key.EqualsIgnoreCase(entityKey) || entityKey.IsNullOrEmptyOrWhiteSpace()))
                {
                    // Fields are visited in FieldName order, but each row's position comes from
                    // the key comparison in FindRowIndex.
                    var sortedFields = entity.Fields.OrderBy(o => o.FieldName);
                    foreach (var field in sortedFields)
                    {
                        // 排除代理字段
                        if (field is ProxyField || field is BaseDataPropertyField)
                        {
                            // Proxy fields and base data property fields get no row.
                            continue;
                        }
                        this.CreateSrcRowInfo(entity, field);
                    }
                }
            }
            // The grid is redrawn once, after all rows have been created, rather than after each
            // row.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 设置单据内容
        /// </summary>
        private void CreateSrcRowInfo(Entity entity, Field field)
        {
            if (entity == null || field == null)
            {
                return;
            }

            var entryEntity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            // 是否可以创建行
            int iRow = this.FindRowIndex(entity, field);
            // A return of -1 means some row already has this source field key, compared without
            // case, so the field is skipped; this is why running the create buttons again adds
            // only the missing fields.
            if (iRow == -1)
            {
                return;
            }
            var entryGrid = this.View.GetControl<EntryGrid>("FEntity");
            List<KeyValuePair<int, string>> dics = new List<KeyValuePair<int, string>>();

            // The row is created at the index FindRowIndex chose. After that, the source entity
            // and field key and name are filled in.
            this.Model.CreateNewEntryRow(entryEntity, iRow);
            if (iRow >= 0)
            {
                this.Model.SetValue("FSrcEntityKey", entity.Key, iRow);
                this.Model.SetValue("FSrcEntityName", entity.Name.ToString(), iRow);
                this.Model.SetValue("FSrcFieldKey", field.Key, iRow);
                this.Model.SetValue("FSrcFieldName", field.Name.ToString(), iRow);

                // Each call colours only the row it created, so SetRowBackcolor receives a
                // single-entry list for each new row.
                dics.Add(new KeyValuePair<int, string>(iRow, "#CCCCCC"));
            }
            // 设置为灰底
            entryGrid.SetRowBackcolor(dics);
        }

        /// <summary>
        /// 查找被创建的行索引
        /// </summary>
        private int FindRowIndex(Entity entity, Field field)
        {
            // Makes two passes over FSrcFieldKey, comparing without case. The first pass returns
            // -1 when a row has the same key. The second pass returns the first row whose key
            // sorts after the new key; if none does, it returns the row count, which appends the
            // row. For example, with keys FA and FC and a new key FB, the second pass stops at FC
            // with index 1, so FB is placed between them. A null key sorts before any key and
            // never stops the second pass.
            int iRows = this.Model.GetEntryRowCount("FEntity");
            // 是否存在相同key
            for (int iRow = 0; iRow < iRows; iRow++)
            {
                string fieldKey = this.Model.GetValue("FSrcFieldKey", iRow) as string;
                if (string.Compare(fieldKey, field.Key, true) == 0)
                { // 相等表示存在,则不在创建
                    return -1;
                }
            }

            // 先按照 Field 进行排序 
            for (int iRow = 0; iRow < iRows; iRow++)
            {
                string fieldKey = this.Model.GetValue("FSrcFieldKey", iRow) as string;
                if (string.Compare(fieldKey, field.Key, true) > 0)
                { // 大于
                    return iRow;
                }
            }

            return iRows;
        }

        /// <summary>
        /// 创建目标单据信息
        /// </summary>
        private void ResetDstFormInfo(BOSActionExecuteContext actionContext)
        {
            // Runs when FDstFormId changes. It reads the FEntity rows straight from the data
            // object and blanks the four target columns of each row, setting values by row object
            // rather than by index. Source columns are kept. If there is no collection, there is
            // nothing to clear.
            var entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection lines = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            if (lines is null)
            {
                return;
            }
            foreach (DynamicObject entryRow in lines)
            {
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstEntityKey"), entryRow, string.Empty);
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstEntityName"), entryRow, string.Empty);
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstFieldKey"), entryRow, string.Empty);
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstFieldName"), entryRow, string.Empty);
            }
        }

        /// <summary>
        /// 选择表单字段
        /// </summary>
        /// <param name="formId">弹出窗口单据标识</param>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="iRow">行</param>
        private void SelectFormField(string formId, string fieldKey, int iRow)
        {
            // Both forms must be set, even though only one form is listed. The selector receives
            // the target form's id for FDstFieldName and the source form's id otherwise.
            if (this.DstFormMetadata == null || this.SrcFormMetadata == null)
            {
                return;
            }
            var isDstField = fieldKey.EqualsIgnoreCase("FDstFieldName");
            DynamicFormShowParameter param = new DynamicFormShowParameter()
            {
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomParams["FormId"] = isDstField ? this.DstFormMetadata.BusinessInfo.GetForm().Id : this.SrcFormMetadata.BusinessInfo.GetForm().Id;
            param.CustomParams["SelMode"] = "1";

            this.View.ShowForm(param, result =>
            {
                // Results that are not a Field, null included, are ignored. The chosen field's key
                // and name go to the target or the source columns of row iRow. The entity key and
                // name are written only when the field has an entity; otherwise the old entity
                // values stay.
                if (result.ReturnData is Field)
                {
                    if (isDstField)
                    {
                        this.Model.SetValue("FDstFieldKey", (result.ReturnData as Field).Key, iRow);
                        this.Model.SetValue("FDstFieldName", (result.ReturnData as Field).Name.ToString(), iRow);
                        if ((result.ReturnData as Field).Entity != null)
                        {
                            this.Model.SetValue("FDstEntityKey", (result.ReturnData as Field).Entity.Key, iRow);
                            this.Model.SetValue("FDstEntityName", (result.ReturnData as Field).Entity.Name.ToString(), iRow);
                        }
                    }
                    else
                    {
                        this.Model.SetValue("FSrcFieldKey", (result.ReturnData as Field).Key, iRow);
                        this.Model.SetValue("FSrcFieldName", (result.ReturnData as Field).Name.ToString(), iRow);
                        if ((result.ReturnData as Field).Entity != null)
                        {
                            this.Model.SetValue("FSrcEntityKey", (result.ReturnData as Field).Entity.Key, iRow);
                            this.Model.SetValue("FSrcEntityName", (result.ReturnData as Field).Entity.Name.ToString(), iRow);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 选择表单实体
        /// </summary>
        /// <param name="formId">弹出窗口单据标识</param>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="iRow">行</param>
        private void SelectFormEntity(string formId, string fieldKey, int iRow)
        {
            // fieldKey is reassigned by case. For the entity name cells it becomes the matching
            // key column, and fieldNameKey names the cell; for example, picking an entity for
            // FSrcEntityName writes its key to FSrcEntityKey and its name to FSrcEntityName. For
            // the control entity cells, fieldKey stays the cell itself and fieldNameKey is
            // emptied.
            string fieldNameKey = fieldKey;
            string elementToShowId = string.Empty;
            switch (fieldKey)
            {
                case "FDstEntityName":
                    fieldKey = "FDstEntityKey";
                    fieldNameKey = "FDstEntityName";
                    if (this.DstFormMetadata == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先设置目标单据的值!", "015098000002974", SubSystemType.MFG));
                        return;
                    }
                    elementToShowId = this.DstFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FSrcEntityName":
                    fieldKey = "FSrcEntityKey";
                    fieldNameKey = "FSrcEntityName";
                    if (this.SrcFormMetadata == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先设置源单据的值!", "015098000002975", SubSystemType.MFG));
                        return;
                    }
                    elementToShowId = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FDstControlEntity":
                    fieldNameKey = "";
                    if (this.DstFormMetadata == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先设置目标单据的值!", "015098000002974", SubSystemType.MFG));
                        return;
                    }
                    elementToShowId = this.DstFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FSrcControlEntity":
                    fieldNameKey = "";
                    if (this.SrcFormMetadata == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先设置源单据的值!", "015098000002975", SubSystemType.MFG));
                        return;
                    }
                    elementToShowId = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                default:
                    break;
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter()
            {
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            param.OpenStyle.ShowType = ShowType.Modal;
            // The selector learns which form to list from the FormId custom parameter, which holds
            // the id of the source or target form chosen above.
            param.CustomParams["FormId"] = elementToShowId;
            param.CustomParams["SelMode"] = "0";

            this.View.ShowForm(param, result =>
            {
                if (result.ReturnData is Entity)
                {
                    this.Model.SetValue(fieldKey, (result.ReturnData as Entity).Key, iRow);
                    // The name is written only when fieldNameKey is set, so FSrcControlEntity and
                    // FDstControlEntity receive just the entity key.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldNameKey))
                    {
                        this.Model.SetValue(fieldNameKey, (result.ReturnData as Entity).Name.ToString(), iRow);
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// 设置默认策略
        /// </summary>
        private void SetDefaultPolicy(string entityValue)
        {
        }
    }
}
