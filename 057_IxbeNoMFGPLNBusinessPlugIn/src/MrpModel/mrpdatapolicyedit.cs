/*
 * Edits an MRP data policy record that maps fields of a source form onto fields of a destination
 * form, one entry row per mapped field in the entry grid "FEntity". Form-level rules built in
 * OnInitialize react to header edits: choosing a source form or control entity fills the grid from
 * source metadata when it is empty, and choosing a destination form blanks every row's destination
 * columns. Toolbar items fill source rows (all entities or only the control entity) and auto-map
 * destination fields with matching keys, and F7 lookups open a modal element selector for a single
 * entity or field. A permission-checked, confirmed reset restores a record whose FID is in the
 * preset list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpPolicyView;
using LinkEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpPolicyView.LinkEntity;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    /// <summary>
    /// 业务建模--MRP数据策略编辑插件
    /// </summary>
    [Description("业务建模--MRP数据策略编辑插件")]
    public class MrpDataPolicyEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 预置数据的数据模型ID
        /// </summary>
        static readonly List<string> preSetIds = new List<string>()
        {
            "40052", "40053" ,"40054", "40055", "40056",  "40058",
                "40059", "40060", "40061", "40062",  "40063", "40064",  "40065", "40066", "40067" , "40068" , "40069" , "40070",
                "40071" , "40072" , "40073" , "40074" , "40075" , "40076" , "40077" , "40078" , "40079" , "40080" , "40216" ,
                "40217" , "40218" , "40219", "40220" , "40223" , "40224" , "40225" , "40226" , "40227",
                "40228" , "40259" , "40268" , "40269" , "40270" , "40277" , "40288" , "40321" , "40326" , "40328" , "40330" , "40337"
        };

        /// <summary>
        /// 数据模型的源单据元数据
        /// </summary>
        protected FormMetadata SrcFormMetadata
        {
            // Each read loads the metadata again through MetaDataServiceHelper, because this class
            // keeps no cached copy; callers that read it several times, such as per row in
            // MapField, pay for each load.
            get
            {
                var srcFormId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FSrcFormId");
                // A blank or whitespace FSrcFormId yields null, which every caller checks to mean
                // that no source form is chosen yet.
                if (string.IsNullOrWhiteSpace(srcFormId))
                {
                    return null;
                }

                return MetaDataServiceHelper.Load(this.Context, srcFormId) as FormMetadata;
            }
        }

        /// <summary>
        /// 数据模型的目标单据元数据
        /// </summary>
        protected FormMetadata DstFormMetadata
        {
            // Same pattern as SrcFormMetadata but driven by FDstFormId; it is reloaded on each
            // read and is null while no destination form is set.
            get
            {
                var dstFormId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FDstFormId");
                if (string.IsNullOrWhiteSpace(dstFormId))
                {
                    return null;
                }

                return MetaDataServiceHelper.Load(this.Context, dstFormId) as FormMetadata;
            }
        }

        /// <summary>
        /// 动态表单上加载数据以后,绑定数据更新后触发此事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Changing either the source form or the source control entity reruns
            // RecreateSrcFormInfo, which fills source rows only if the grid is still empty.
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.RaiseOnBosActionExecute,
                this.RecreateSrcFormInfo,
                new[] { "FSrcFormId", "FSrcControlEntity" });
            // Changing the destination form makes every row's destination mapping stale, so
            // ResetDstFormInfo blanks those columns.
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.RaiseOnBosActionExecute,
                this.ResetDstFormInfo,
                new[] { "FDstFormId" });
        }

        /// <summary>
        /// 单据体字段值更新事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // A new control entity may carry a default policy class; SetDefaultPolicy changes
                // FDataPolicy only for the two entity keys it knows.
                case "FSrcControlEntity":
                    this.SetDefaultPolicy(Convert.ToString(e.NewValue));
                    break;
                default:
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            this.DoSelectFormElement(e);
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Read before the switch so that "tbCreateByControlEntity" can limit row creation to
            // this entity; if it is blank, CreateSrcRowData treats it as no filter and covers all
            // entities.
            var entityKey = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FSrcControlEntity");
            switch (e.BarItemKey)
            {
                case "tbAutoMapField":
                    this.MapField();
                    break;
                case "tbCreateBySrcForm":
                    this.CreateSrcRowData();
                    break;
                case "tbCreateByControlEntity":
                    this.CreateSrcRowData(entityKey);
                    break;
                default:
                    break;
            }
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Upper-casing the key makes the match on "TBRESET" case-insensitive.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESET":
                    //权限校验
                    var authCtx = this.View.Context;
                    var businessInfo = new BusinessObject { Id = ((DynamicFormOpenParameter)this.View.OpenParameter).FormId };
                    // The function-permission check runs against the current form id; when it
                    // fails, the message names the form's metadata name and the click is
                    // cancelled.
                    var permission = PermissionServiceHelper.FuncPermissionAuth(authCtx, businessInfo, "39b71c0d7f8a49f8a95e5fbcf077506e");
                    if (!permission.Passed)
                    {
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.MFG, new object[0]),
                            ((DynamicFormOpenParameter)this.View.OpenParameter).FormMetaData.Name));
                        e.Cancel = true;
                        break;
                    }
                    // The reset runs only inside the Yes branch of the confirmation callback, so
                    // nothing changes until the user confirms.
                    this.View.ShowMessage(ResManager.LoadKDString("重置数据会恢复成系统预置的状态,是否继续?", "015098000003456", SubSystemType.MFG, new object[0]),
                        MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.ResetData();
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 单据映射字段
        /// </summary>
        private void MapField()
        {
            // Both forms are needed here, because source keys are read from the grid and matched
            // against destination metadata.
            if (this.DstFormMetadata == null || this.SrcFormMetadata == null)
            {
                View.ShowMessage(ResManager.LoadKDString("请先设置源单据和目标单据的值!", "015098000002973", SubSystemType.MFG));
                return;
            }

            EntryEntity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");

            DynamicObjectCollection entryRowData = this.Model.GetEntityDataObject(entity);
            for (int iRow = 0; iRow < entryRowData.Count; iRow++)
            {
                LinkEntity singleRowData = (LinkEntity)entryRowData[iRow];
                // Only rows whose MapType equals the numeric string of KdDefault (format "D") are
                // auto-mapped; rows with any other map type keep their manual settings.
                if (!Equals(singleRowData.MapType, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BillLinkMapType.KdDefault.ToString("D")))
                {
                    continue;
                }

                // Auto-mapping matches by identical key: the row's source field key is looked up
                // in the destination form, and rows with no such field are left as they are.
                var dstField = this.DstFormMetadata.BusinessInfo.GetField(singleRowData.SrcFieldKey);
                if (dstField == null)
                {
                    continue;
                }
                this.Model.SetValue("FDstFieldKey", dstField.Key, iRow);
                this.Model.SetValue("FDstFieldName", dstField.Name.ToString(), iRow);
                // A field without an owning entity still receives key and name, but its
                // destination entity columns keep their earlier values.
                if (dstField.Entity == null)
                {
                    continue;
                }
                this.Model.SetValue("FDstEntityKey", dstField.Entity.Key, iRow);
                this.Model.SetValue("FDstEntityName", dstField.Entity.Name.ToString(), iRow);
            }
            
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            // 确认是预置数据模型才能进行重置
            var id = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.View.Model, "FID", defValue: "0");
            // FID is read as a string with default "0", so an unsaved record or any id outside the
            // fixed preset list ends here with a notification instead of a reset.
            if (!preSetIds.Contains(id))
            {
                View.ShowNotificationMessage(
                    string.Format(ResManager.LoadKDString("数据模型{0}不是系统预置的数据,不需要重置.", "015098000003461", SubSystemType.MFG), 
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.View.Model, "FNumber")));
                return;
            }

            // The server-side reset writes the stored data, and Refresh then reloads the view so
            // that the FNumber shown in the message comes from the reset record.
            MrpModelServiceHelper.ResetDataPolicyData(this.Context, id);
            this.View.Refresh();
            View.ShowMessage(string.Format(ResManager.LoadKDString("数据模型{0}已重置为系统预置状态.", "015098000003462", SubSystemType.MFG), 
                IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.View.Model, "FNumber")));
        }

        /// <summary>
        /// 弹出选择界面对表单元素进行选择
        /// </summary>
        /// <param name="e"></param>
        private void DoSelectFormElement(BeforeF7SelectEventArgs e)
        {
            // Only the six element-selection fields open the selector; every other F7 keeps the
            // platform's default behavior.
            if (e.FieldKey != "FSrcEntityName" && e.FieldKey != "FSrcFieldName" && e.FieldKey != "FDstEntityName" && e.FieldKey != "FDstFieldName" &&
                e.FieldKey != "FSrcControlEntity" && e.FieldKey != "FDstControlEntity")
            {
                return;
            }

            // This combined message appears only when neither form is set; when just one is
            // missing, SelectFormEntity reports the specific side and SelectFormField returns
            // without a message.
            if (this.DstFormMetadata == null && this.SrcFormMetadata == null)
            {
                View.ShowMessage(ResManager.LoadKDString("请先设置源单据和目标单据的值!", "015098000002973", SubSystemType.MFG));
                return;
            }

            switch (e.FieldKey)
            {
                case "FSrcEntityName":
                case "FDstEntityName":
                case "FSrcControlEntity":
                case "FDstControlEntity":
                    // 设置实体的F7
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
        /// 重新创建源单据关联关系信息
        /// </summary>
        private void RecreateSrcFormInfo(BOSActionExecuteContext actionContext)
        {
            // Without a source form there are no entities to read, so nothing is created.
            if (this.SrcFormMetadata == null)
            {
                return;
            }

            var srcFormId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FSrcFormId");
            var entryRowCount = this.Model.GetEntryRowCount("FEntity");
            // Existing rows are never rebuilt here: once the grid has any row, changing the source
            // form or control entity leaves it untouched and only the toolbar commands add rows.
            if (entryRowCount > 0)
            {
                return;
            }

            var entityKey = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FSrcControlEntity");
            this.CreateSrcRowData(entityKey);
        }

        /// <summary>
        /// 创建关联关系
        /// </summary>
        /// <param name="entityKey">不为空时，只创建指定实体的关联关系，否则创建所有关联关系</param>
        private void CreateSrcRowData(string entityKey = "")
        {
            if (this.SrcFormMetadata == null)
            {
                return;
            }

            var businessInfo = this.SrcFormMetadata.BusinessInfo;
            // Each entry entity of the source form is visited; with a blank entityKey every one
            // matches, otherwise only the entity whose key equals it, ignoring case.
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in businessInfo.Entrys)
            {
                if (entity.Key.EqualsIgnoreCase(entityKey) || entityKey.IsNullOrEmptyOrWhiteSpace())
                {
                    // Fields are visited in FieldName order, and each one is inserted at a
                    // position that FindRowIndex works out from the existing source keys.
                    var fields = entity.Fields.OrderBy(o => o.FieldName).ToList();
                    foreach (Field field in fields)
                    {
                        // Proxy fields and base-data property fields are skipped, so no mapping
                        // rows are generated for them.
                        if ((field is ProxyField) || (field is BaseDataPropertyField))
                        {
                            continue;
                        }

                        // 如果字段已经设置关联，则跳过
                        // 获取顺序列表中的哪一行插入字段
                        this.CreateSrcRowInfo(entity, field);
                    }
                }
            }
            // Rows are inserted through the model, so the grid is refreshed once after all
            // entities are processed.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 创建源单元素关联信息
        /// </summary>
        private void CreateSrcRowInfo(Kingdee.BOS.Core.Metadata.EntityElement.Entity entity, Field field)
        {
            if (entity == null || field == null)
            {
                return;
            }

            // entity2 is the policy's own entry grid, while the entity parameter is the source
            // form entity that the new row describes.
            EntryEntity entity2 = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            var insertRowIndex = this.FindRowIndex(entity, field);
            // -1 means this source field key already has a row, so a duplicate is not added.
            if (insertRowIndex == -1)
            {
                return;
            }

            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FEntity");
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            // The new row is inserted at the sorted position, and the following SetValue calls
            // fill that same index with source entity and field key and name.
            this.Model.CreateNewEntryRow(entity2, insertRowIndex);
            if (insertRowIndex >= 0)
            {
                this.Model.SetValue("FSrcEntityKey", entity.Key, insertRowIndex);
                this.Model.SetValue("FSrcEntityName", entity.Name.ToString(), insertRowIndex);
                this.Model.SetValue("FSrcFieldKey", field.Key, insertRowIndex);
                this.Model.SetValue("FSrcFieldName", field.Name.ToString(), insertRowIndex);
                list.Add(new KeyValuePair<int, string>(insertRowIndex, "#CCCCCC"));
            }
            // Only the row just inserted is passed to SetRowBackcolor, so each call marks one row
            // gray (#CCCCCC).
            entryGrid.SetRowBackcolor(list);
        }

        private int FindRowIndex(Kingdee.BOS.Core.Metadata.EntityElement.Entity entity, Field field)
        {
            // Two passes over the grid: the first rejects a duplicate key, and the second finds
            // where the key belongs in the existing order of source field keys.
            var entryRowCount = this.Model.GetEntryRowCount("FEntity");
            for (int row = 0; row < entryRowCount; row++)
            {
                var srcFieldKey = this.Model.GetValue("FSrcFieldKey", row) as string;
                // Comparison ignores case, so "FQty" and "FQTY" count as the same field and the
                // second one is rejected.
                if (string.Compare(srcFieldKey, field.Key, true) == 0)
                {
                    return -1;
                }
            }

            for (int row = 0; row < entryRowCount; row++)
            {
                var srcFieldKey = this.Model.GetValue("FSrcFieldKey", row) as string;
                // Returns the first row whose key sorts after the new one; for example, with rows
                // "FA" and "FC" and a new key "FB", row 0 compares lower, row 1 compares higher,
                // and 1 is returned. A row with a null key compares lower than any string and is
                // passed over.
                if (string.Compare(srcFieldKey, field.Key, true) > 0)
                {
                    return row;
                }
            }

            // If no existing key sorts after the new one, including an empty grid, the row is
            // appended at the end.
            return entryRowCount;
        }


        /// <summary>
        /// 重新创建目标单据关联关系信息
        /// </summary>
        private void ResetDstFormInfo(BOSActionExecuteContext actionContext)
        {
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            // The entry collection is read straight from the model's data object; if it is absent,
            // there are no rows to clear.
            DynamicObjectCollection dynamicObjectCollection =
                entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            if (dynamicObjectCollection == null)
            {
                return;
            }

            foreach (DynamicObject row in dynamicObjectCollection)
            {
                // Each row's destination entity and field columns are set to empty strings, so the
                // mappings must be made again for the new destination form, either by hand or with
                // auto-mapping.
                this.Model.SetValue(
                    this.View.BusinessInfo.GetField("FDstEntityKey"), row, "");
                this.Model.SetValue(
                    this.View.BusinessInfo.GetField("FDstEntityName"), row, "");
                this.Model.SetValue(
                    this.View.BusinessInfo.GetField("FDstFieldKey"), row, "");
                this.Model.SetValue(
                    this.View.BusinessInfo.GetField("FDstFieldName"), row, "");
            }
        }

        /// <summary>
        /// 选择字段
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldKey"></param>
        /// <param name="iRow"></param>
        private void SelectFormField(string formId, string fieldKey, int iRow)
        {
            // Both forms must be set, even though the dialog reads only one of them; otherwise the
            // F7 silently does nothing.
            if (this.DstFormMetadata == null || this.SrcFormMetadata == null)
            {
                return;
            }

            // The F7 field decides both which form's fields the selector lists and which side of
            // the row receives the result.
            var bSelectDstField = fieldKey.EqualsIgnoreCase("FDstFieldName");

            var setSelected = new DynamicFormShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId,
            };
            setSelected.OpenStyle.ShowType = ShowType.Modal;
            setSelected.CustomParams["FormId"] = bSelectDstField ? this.DstFormMetadata.BusinessInfo.GetForm().Id : this.SrcFormMetadata.BusinessInfo.GetForm().Id;
            // Mode "1" makes the shared selector return a field, while SelectFormEntity uses "0"
            // to get an entity.
            setSelected.CustomParams["SelMode"] = "1"; // 只能选设置实体的属性

            // 弹出界面允许选择实体、属性
            // 实体选择：SelMode = 0
            // 属性选择：SelMode = 1
            this.View.ShowForm(setSelected, result =>
            {
                // If the dialog closes without returning a Field, the row stays unchanged.
                if (result.ReturnData is Field)
                {
                    if (bSelectDstField)
                    {
                        this.Model.SetValue("FDstFieldKey", (result.ReturnData as Field).Key, iRow);
                        this.Model.SetValue("FDstFieldName", (result.ReturnData as Field).Name.ToString(), iRow);
                        // The entity columns are filled only when the chosen field reports an
                        // owning entity; otherwise they keep their earlier values.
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
        /// 选择单据实体
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldKey"></param>
        /// <param name="iRow"></param>
        private void SelectFormEntity(string formId, string fieldKey, int iRow)
        {
            // For name columns the switch moves fieldKey to the matching key column, while the two
            // control-entity fields keep their own key and clear fieldNameKey, so only the entity
            // key is written into them.
            string fieldNameKey = fieldKey;
            var formNumber = "";
            switch (fieldKey)
            {
                case "FDstEntityName":
                    fieldKey = "FDstEntityKey";
                    fieldNameKey = "FDstEntityName";
                    // Unlike DoSelectFormElement, each case checks just the form it needs and
                    // shows a side-specific message when that form is missing.
                    if (this.DstFormMetadata == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先设置目标单据的值!", "015098000002974", SubSystemType.MFG));
                        return;
                    }
                    formNumber = this.DstFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FSrcEntityName":
                    fieldKey = "FSrcEntityKey";
                    fieldNameKey = "FSrcEntityName";
                    if (this.SrcFormMetadata == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先设置源单据的值!", "015098000002975", SubSystemType.MFG));
                        return;
                    }
                    formNumber = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FSrcControlEntity":
                    fieldNameKey = "";
                    if (this.SrcFormMetadata == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先设置源单据的值!", "015098000002975", SubSystemType.MFG));
                        return;
                    }
                    formNumber = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                case "FDstControlEntity":
                    fieldNameKey = "";
                    if (this.DstFormMetadata == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先设置目标单据的值!", "015098000002974", SubSystemType.MFG));
                        return;
                    }
                    formNumber = this.DstFormMetadata.BusinessInfo.GetForm().Id;
                    break;
                default:
                    break;
            }

            var setSelected = new DynamicFormShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            setSelected.OpenStyle.ShowType = ShowType.Modal;
            // formNumber is the id of the form whose entities the selector lists, taken from the
            // source or destination metadata chosen above.
            setSelected.CustomParams["FormId"] = formNumber;
            setSelected.CustomParams["SelMode"] = "0";
            // 弹出界面允许选择实体、属性
            // 实体选择：SelMode = 0
            // 属性选择：SelMode = 1
            this.View.ShowForm(setSelected, result =>
            {
                // Only an Entity result is written; the key goes into fieldKey, and the name is
                // written only when a name column was assigned.
                if (result.ReturnData is Kingdee.BOS.Core.Metadata.EntityElement.Entity)
                {
                    this.Model.SetValue(fieldKey, (result.ReturnData as Kingdee.BOS.Core.Metadata.EntityElement.Entity).Key, iRow);
                    if (!fieldNameKey.IsNullOrEmptyOrWhiteSpace())
                    {
                        this.Model.SetValue(fieldNameKey, (result.ReturnData as Kingdee.BOS.Core.Metadata.EntityElement.Entity).Name.ToString(), iRow);
                    }
                }
            });
        }

        /// <summary>
        /// 默认策略
        /// </summary>
        private void SetDefaultPolicy(string entityValue)
        {
            // FDataPolicy receives an assembly-qualified type name ("Namespace.Type, Assembly")
            // for the demand or supply default policy; any other entity value leaves the current
            // policy as it is.
            if(entityValue == "FDemandEntity")
            {
                this.View.Model.SetValue("FDataPolicy", "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand.DefaultDataPolicy,"
                    + "IxbeNo.MFG.PLN.App.MrpModel");
            }
            if (entityValue == "FSupplyEntity")
            {
                this.View.Model.SetValue("FDataPolicy", "IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply.DefaultDataPolicy,"
                    + "IxbeNo.MFG.PLN.App.MrpModel");
            }
        }
    }
}
