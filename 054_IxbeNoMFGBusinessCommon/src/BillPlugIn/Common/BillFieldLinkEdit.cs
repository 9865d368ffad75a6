/*
 * A bill plug-in for editing a field-mapping form. The header holds a source form id, a target
 * form id and an optional source control entity, and each "FEntity" row pairs a source entity and
 * field with a target entity and field. Changing the source form or control entity fills an empty
 * entry with rows for the source form's fields. Changing the target form blanks the target columns
 * of every row. F7 on the entity and field name columns opens a modal element selector that writes
 * the chosen key and name back into that row, and the new and copy toolbar items are refused with
 * an error.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 字段映射配置基类单据插件
    /// </summary>
    [Description("字段映射配置单据插件")]
    public class BillFieldLinkEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 获取源表单元数据对象
        /// </summary>
        protected FormMetadata SrcFormMetadata
        {
            // The metadata is not cached: each read calls MetaDataServiceHelper.Load with the id
            // currently in the header, so it always reflects the latest value. A method that reads
            // the property twice loads it twice.
            get
            {
                // Reads the header value at row -1, with an empty string as the default, so a
                // missing value reaches the blank check below rather than being null.
                string srcFormId = MFGBillUtil.GetValue<string>(
                    this.Model, Field_SrcFormId, -1, "");

                if (string.IsNullOrWhiteSpace(srcFormId))
                {
                    return null;
                }

                // The `as` cast gives null when the loaded object is not a FormMetadata, so
                // callers see null both for a blank id and for a non-form result.
                FormMetadata meta = MetaDataServiceHelper.Load(this.Context, srcFormId, true) as FormMetadata;
                return meta;
            }
        }
        /// <summary>
        /// 获取目标表单元数据对象
        /// </summary>
        protected FormMetadata DstFormMetadata
        {
            get
            {
                // Mirrors the source getter, but reads the target form id field.
                string dstFormId = MFGBillUtil.GetValue<string>(
                    this.Model, Field_DstFormId, -1, "");

                if (string.IsNullOrWhiteSpace(dstFormId))
                {
                    return null;
                }

                FormMetadata meta = MetaDataServiceHelper.Load(this.Context, dstFormId, true) as FormMetadata;
                return meta;
            }
        }

        /// <summary>
        /// 初始化时注册数据变化更新回调事件
        /// </summary>
        /// <param name="e">初始化参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Both rules are bound to ValueChanged on the header. Editing the source form id or
            // the control entity runs RecreateSrcFormInfo, and editing the target form id runs
            // ResetDstFormInfo. They are registered during initialization so they are active
            // before the user changes any value.
            this.View.RuleContainer.AddPluginRule(
                "FBillHead",
                RaiseEventType.ValueChanged,
                RecreateSrcFormInfo,
                new string[] {
                    Field_SrcFormId,
                    Field_SrcControlEntity
                });

            this.View.RuleContainer.AddPluginRule(
                "FBillHead",
                RaiseEventType.ValueChanged,
                ResetDstFormInfo,
                new string[] {
                    Field_DstFormId
                });
        }

        /// <summary>
        /// F7字段选择事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // All the F7 handling lives in DoSelectFormElement; keys it does not recognise fall
            // through to the default behaviour.
            this.DoSelectFormElement(e);
        }

        /// <summary>
        /// 界面菜单普通点击事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            switch (e.BarItemKey)
            {
                case "tbNew_MFG":
                case "tbNew":
                case "tbSNew":
                    {
                        // Setting Cancel stops the standard new action for all three keys after
                        // the message is shown.
                        e.Cancel = true;
                        View.ShowErrMessage(ResManager.LoadKDString(
                            "不支持新增，请使用标准模型!",
                            "015065030040519",
                            SubSystemType.MFG), "");
                        break;
                    }
                case "tbCopy":
                    {
                        // Copy is refused the same way as new.
                        e.Cancel = true;
                        View.ShowErrMessage(ResManager.LoadKDString(
                            "不支持复制，请使用标准模型!",
                            "015065030040520",
                            SubSystemType.MFG), "");
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 按钮菜单点击事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The control entity is read up front, even for keys that do not use it.
            string srcControlEntity = MFGBillUtil.GetValue<string>(
                    this.Model, Field_SrcControlEntity, -1, "");

            switch (e.BarItemKey)
            {
                case "tbCreateBySrcForm":
                    {
                        // No argument means the empty default, so rows are built from every entry
                        // of the source form.
                        CreateSrcRowData();
                        break;
                    }
                case "tbCreateByControlEntity":
                    {
                        // Limits the rows to the entry named in the header. If that value is
                        // blank, this behaves the same as tbCreateBySrcForm.
                        CreateSrcRowData(srcControlEntity);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// F7字段选择事件
        /// </summary>
        /// <param name="e">参数</param>
        private void DoSelectFormElement(BeforeF7SelectEventArgs e)
        {
            // Only the four entity/field name columns and the control entity column are handled
            // here; F7 on any other field returns untouched.
            if (e.FieldKey != Field_SrcEntityName &&
                e.FieldKey != Field_SrcFieldName &&
                e.FieldKey != Field_DstEntityName &&
                e.FieldKey != Field_DstFieldName &&
                e.FieldKey != Field_SrcControlEntity)
            {
                return;
            }

            // 必须选择源、目标单据
            if (this.DstFormMetadata == null && this.SrcFormMetadata == null)
            {
                // This message appears only when both forms are missing. When just one is set, the
                // called method decides: SelectFormEntity reports the specific missing form, while
                // SelectFormField returns silently unless both are present.
                this.View.ShowMessage(ResManager.LoadKDString(
                    "请先设置源单据和目标单据的值!",
                    strMsgCode,
                    SubSystemType.MFG));
                return;
            }

            // The entity columns and the control entity are picked as entities (SelMode "0"), and
            // the field name columns are picked as fields (SelMode "1").
            switch (e.FieldKey)
            {
                case Field_SrcEntityName:
                case Field_DstEntityName:
                case Field_SrcControlEntity:
                    {
                        this.SelectFormEntity(
                            "MFG_ELEMENTSELECTOR",
                            e.FieldKey,
                            e.Row);
                        break;
                    }

                case Field_SrcFieldName:
                case Field_DstFieldName:
                    {
                        this.SelectFormField(
                            "MFG_ELEMENTSELECTOR",
                            e.FieldKey,
                            e.Row);
                        break;
                    }
            }
        }

        /// <summary>
        /// 重新创建数据根据源表单元数据
        /// </summary>
        /// <param name="actionContext">事件参数</param>
        private void RecreateSrcFormInfo(BOSActionExecuteContext actionContext)
        {
            // Without loadable source metadata there is nothing to build rows from.
            if (this.SrcFormMetadata == null)
            {
                return;
            }
            string srcFormId = MFGBillUtil.GetValue<string>(
                    this.Model, Field_SrcFormId, -1, "");

            // Auto-building is skipped once the entry has any row, so changing the source form
            // keeps existing mappings. Only the toolbar buttons, which call CreateSrcRowData
            // directly, replace them.
            int iRowCount = this.Model.GetEntryRowCount("FEntity");

            // 存在数据不再自动创建
            if (iRowCount > 0)
            {
                return;
            }
            string srcControlEntity = MFGBillUtil.GetValue<string>(
                    this.Model, Field_SrcControlEntity, -1, "");
            CreateSrcRowData(srcControlEntity);
        }
        /// <summary>
        /// Clears the entry, then adds one row per field of the matching source entries, skipping
        /// proxy and base-data property fields. Matching uses entity.Key compared to entityKey
        /// ignoring case. For example, entries "FBillHead" and "FEntity" with key "fentity" yield
        /// rows only for FEntity, while an empty or whitespace key yields rows for both.
        /// </summary>
        private void CreateSrcRowData(string entityKey = "")
        {
            if (this.SrcFormMetadata == null)
            {
                return;
            }
            // All existing rows, including their target columns, are removed before rebuilding, so
            // a button click discards every mapping already entered.
            this.Model.DeleteEntryData("FEntity");

            FormMetadata meta = this.SrcFormMetadata as FormMetadata;
            foreach (var entity in meta.BusinessInfo.Entrys)
            {
                if ((entity.Key.EqualsIgnoreCase(entityKey) ||
                    entityKey.IsNullOrEmptyOrWhiteSpace()))
                {
                    // Rows are ordered by each field's FieldName property within each entry, not
                    // by the form's layout order.
                    foreach (var field in entity.Fields.OrderBy(o => o.FieldName))
                    {
                        if (!(field is ProxyField || field is BaseDataPropertyField))
                        {
                            this.CreateSrcRowInfo(entity, field);
                        }
                    }
                }
            }
            // One refresh after all the rows are written, rather than one per row.
            this.View.UpdateView("FEntity");
        }
        /// <summary>
        /// Appends a blank row and fills its source columns from the entity and field; a null
        /// entity or field adds nothing.
        /// </summary>
        private void CreateSrcRowInfo(Entity entity, Field field)
        {
            if (entity == null || field == null)
            {
                return;
            }
            this.Model.CreateNewEntryRow("FEntity");

            // The new row is taken to be the last one. For example, a count of 3 after appending
            // gives index 2.
            int iRow = this.Model.GetEntryRowCount("FEntity") - 1;

            this.CreateSrcRowInfo(entity.Key, entity.Name.ToString(), field.Key, field.Name.ToString(), iRow);

        }
        private void CreateSrcRowInfo(string entityKey, string entityName, string fieldKey, string fieldName, int iRow)
        {
            // A negative index (count 0 after the append) writes nothing.
            if (iRow >= 0)
            {
                this.Model.SetValue(Field_SrcEntityKey, entityKey, iRow);
                this.Model.SetValue(Field_SrcEntityName, entityName, iRow);
                this.Model.SetValue(Field_SrcFieldKey, fieldKey, iRow);
                this.Model.SetValue(Field_SrcFieldName, fieldName, iRow);
            }
        }

        /// <summary>
        /// 重置目标单据相关信息
        /// </summary>
        /// <param name="actionContext">事件参数</param>
        private void ResetDstFormInfo(BOSActionExecuteContext actionContext)
        {
            // Walks the entry's row objects straight from the data object and uses the SetValue
            // overload that takes a field and a row object, not a row index.
            EntryEntity entryEntiy = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection rows = entryEntiy.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            // A missing row collection means there is nothing to reset.
            if (rows == null)
            {
                return;
            }
            foreach (DynamicObject row in rows)
            {
                // Only the four target columns are blanked; the source columns stay, so the rows
                // remain as source fields awaiting new target choices.
                this.Model.SetValue(this.View.BusinessInfo.GetField(Field_DstEntityKey), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField(Field_DstEntityName), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField(Field_DstFieldKey), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField(Field_DstFieldName), row, "");
            }
        }

        /// <summary>
        /// 选择源、目标表字段
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="fieldKey">确认接收对象串</param>
        /// <param name="iRow">行索引</param>
        private void SelectFormField(
            string formId, string fieldKey, int iRow)
        {
            // Both forms must load even when only a source field is being picked; otherwise the
            // call returns without any message.
            if (this.DstFormMetadata == null ||
                this.SrcFormMetadata == null)
            {
                return;
            }

            // 是否选择目标字段
            bool bSelectDstField = false;

            // True only for the target field name column; every other key, including the source
            // field name, takes the source path.
            bSelectDstField = fieldKey.EqualsIgnoreCase(Field_DstFieldName);

            DynamicFormShowParameter pam = new DynamicFormShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            pam.OpenStyle.ShowType = ShowType.Modal;

            // The selector receives the form id of whichever side is being edited through the
            // "FormId" custom parameter.
            pam.CustomParams["FormId"] = bSelectDstField ? this.DstFormMetadata.BusinessInfo.GetForm().Id :
                this.SrcFormMetadata.BusinessInfo.GetForm().Id;

            pam.CustomParams["SelMode"] = "1";

            // The callback acts only when a Field comes back; a cancelled dialog or any other
            // result leaves the row as it was. The entity columns are set only when the returned
            // field has an Entity, so otherwise they keep their previous values.
            this.View.ShowForm(pam, (result) =>
            {
                if (result.ReturnData is Field)
                {
                    if (bSelectDstField)
                    {
                        this.Model.SetValue(Field_DstFieldKey, (result.ReturnData as Field).Key, iRow);
                        this.Model.SetValue(Field_DstFieldName, (result.ReturnData as Field).Name.ToString(), iRow);

                        if ((result.ReturnData as Field).Entity != null)
                        {
                            this.Model.SetValue(Field_DstEntityKey, (result.ReturnData as Field).Entity.Key, iRow);
                            this.Model.SetValue(Field_DstEntityName, (result.ReturnData as Field).Entity.Name.ToString(), iRow);
                        }
                    }
                    else
                    {
                        this.Model.SetValue(Field_SrcFieldKey, (result.ReturnData as Field).Key, iRow);
                        this.Model.SetValue(Field_SrcFieldName, (result.ReturnData as Field).Name.ToString(), iRow);

                        if ((result.ReturnData as Field).Entity != null)
                        {
                            this.Model.SetValue(Field_SrcEntityKey, (result.ReturnData as Field).Entity.Key, iRow);
                            this.Model.SetValue(Field_SrcEntityName, (result.ReturnData as Field).Entity.Name.ToString(), iRow);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 选择源、目标表实体
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="fieldKey">确认接收对象串</param>
        /// <param name="iRow">行索引</param>
        private void SelectFormEntity(string formId, string fieldKey, int iRow)
        {
            // fieldKey is reassigned to the key column and fieldNameKey to the name column. For
            // example, F7 on FDstEntityName writes the entity key into FDstEntityKey and its name
            // into FDstEntityName. For FSrcControlEntity, fieldKey stays as is and fieldNameKey
            // becomes empty, so only the key is stored.
            string fieldNameKey = fieldKey;
            string formMetaId = "";

            switch (fieldKey)
            {
                case Field_DstEntityName:
                    {
                        fieldKey = Field_DstEntityKey;
                        fieldNameKey = Field_DstEntityName;

                        // Unlike DoSelectFormElement, this checks just the side being edited and
                        // names the missing form.
                        if (this.DstFormMetadata == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString(
                                "请先设置目标单据的值!",
                                "015065000002526",
                                SubSystemType.MFG));
                            return;
                        }
                        formMetaId = this.DstFormMetadata.BusinessInfo.GetForm().Id;
                        break;
                    }

                case Field_SrcEntityName:
                    {
                        fieldKey = Field_SrcEntityKey;
                        fieldNameKey = Field_SrcEntityName;
                        if (this.SrcFormMetadata == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString(
                                "请先设置源单据的值!",
                                "015065000002527",
                                SubSystemType.MFG));
                            return;
                        }
                        formMetaId = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                        break;
                    }
                case Field_SrcControlEntity:
                    {
                        // 无关联名称
                        fieldNameKey = "";
                        if (this.SrcFormMetadata == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString(
                                "请先设置源单据的值!",
                                "015065000002527",
                                SubSystemType.MFG));
                            return;
                        }
                        formMetaId = this.SrcFormMetadata.BusinessInfo.GetForm().Id;
                        break;
                    }
            }

            DynamicFormShowParameter pam = new DynamicFormShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            pam.OpenStyle.ShowType = ShowType.Modal;

            pam.CustomParams["FormId"] = formMetaId;

            // "0" requests an entity from the selector, while SelectFormField passes "1" for a
            // field.
            pam.CustomParams["SelMode"] = "0";

            this.View.ShowForm(pam, (result) =>
            {
                // Only an Entity result is applied, written to the row that raised the F7.
                if (result.ReturnData is Entity)
                {
                    this.Model.SetValue(fieldKey, (result.ReturnData as Entity).Key, iRow);

                    // Skipped for the control entity, whose name key was cleared above.
                    if (!fieldNameKey.IsNullOrEmptyOrWhiteSpace())
                    {
                        this.Model.SetValue(fieldNameKey, (result.ReturnData as Entity).Name.ToString(), iRow);
                    }
                }
            });
        }

        #region 成员变量
        /// <summary>
        /// 源单据标识字段
        /// </summary>
        protected const string Field_SrcFormId = "FSrcFormId";

        /// <summary>
        /// 目标单据标识字段
        /// </summary>
        protected const string Field_DstFormId = "FDstFormId";

        /// <summary>
        /// 源实体标识
        /// </summary>
        protected const string Field_SrcEntityKey = "FSrcEntityKey";

        /// <summary>
        /// 目的实体标识
        /// </summary>
        protected const string Field_DstEntityKey = "FDstEntityKey";

        /// <summary>
        /// 源实体名称
        /// </summary>
        protected const string Field_SrcEntityName = "FSrcEntityName";

        /// <summary>
        /// 目标实体名称
        /// </summary>
        protected const string Field_DstEntityName = "FDstEntityName";

        /// <summary>
        /// 源字段标识
        /// </summary>
        protected const string Field_SrcFieldKey = "FSrcFieldKey";

        /// <summary>
        /// 目标字段标识
        /// </summary>
        protected const string Field_DstFieldKey = "FDstFieldKey";

        /// <summary>
        /// 源字段名称
        /// </summary>
        protected const string Field_SrcFieldName = "FSrcFieldName";

        /// <summary>
        /// 目标字段名称
        /// </summary>
        protected const string Field_DstFieldName = "FDstFieldName";

        /// <summary>
        /// 源控制实体
        /// </summary>
        protected const string Field_SrcControlEntity = "FSrcControlEntity";

        /// <summary>
        /// 消息代码
        /// </summary>
        protected const string strMsgCode = "015065000002525";
        #endregion
    }
}
