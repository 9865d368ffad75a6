/*
 * Edits a data policy that maps source organisation fields onto fields of a chosen target form.
 * New records start with three entry rows for the supply, demand and stock organisation source
 * fields. When the target form field changes or gets an item added, a registered rule first clears
 * each row's target entity and field. It then rebuilds the target bill-type drop-down from the
 * target form's metadata. DstFormMetadata loads the target form's metadata each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// <see cref="Description"> 业务建模--数据策略表单插件</see>
    /// </summary>
    [Description("业务建模--数据策略表单插件")]
    public class FWODataPolicyEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// 目标单据的元数据
        /// </summary>
        protected FormMetadata DstFormMetadata
        {
            get
            {
                // If the target form id is blank, the property returns null instead of loading.
                string dstFormId = MFGBillUtil.GetValue<string>(this.Model, "FDstFormId", -1, "");
                if (string.IsNullOrWhiteSpace(dstFormId))
                {
                    return null;
                }

                // Loaded on every get; the result is not kept in a field.
                return MetaDataServiceHelper.Load(this.Context, dstFormId, true) as FormMetadata;
            }
        }

        /// <summary>
        /// <see cref="Description"> 初始化时</see>
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 目标单据改变
            this.View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.ValueChanged | RaiseEventType.ItemAdded,
                this.FDstFormIdChanged, "FDstFormId");
        }

        /// <summary>
        /// <see cref="Description"> 新建数据之后，默认带出来源字段</see>
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            // Rows are added to the entry collection directly, not through the model's new-row
            // call.
            DynamicObjectCollection entryRows = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);

            // 供应组织
            DynamicObject newRow = new DynamicObject(entryEntity.DynamicObjectType);
            // Values are set on the detached row through their fields before the row is appended;
            // FSeq numbers the three rows 1, 2 and 3.
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSeq"), newRow, 1);
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldKey"), newRow, "FSupplyOrgId");
            // The display name is a localised string loaded by its resource id.
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldName"), newRow, ResManager.LoadKDString("供应组织", "015098000018781", SubSystemType.MFG, new object[0]));
            entryRows.Add(newRow);

            // 需求组织
            newRow = new DynamicObject(entryEntity.DynamicObjectType);
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSeq"), newRow, 2);
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldKey"), newRow, "FDemandOrgId");
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldName"), newRow, ResManager.LoadKDString("需求组织", "015098000018783", SubSystemType.MFG, new object[0]));
            entryRows.Add(newRow);

            // 库存组织
            newRow = new DynamicObject(entryEntity.DynamicObjectType);
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSeq"), newRow, 3);
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldKey"), newRow, "FStoreOrgId");
            this.Model.SetValue(this.View.BusinessInfo.GetField("FSrcFieldName"), newRow, ResManager.LoadKDString("库存组织", "015098000018784", SubSystemType.MFG, new object[0]));
            entryRows.Add(newRow);
        }

        /// <summary>
        /// 目标单据改变，清空目标字段并刷新单据类型
        /// </summary>
        /// <param name="actionContext"></param>
        private void FDstFormIdChanged(BOSActionExecuteContext actionContext)
        {
            // Target keys are cleared before the bill-type list is rebuilt, because they were
            // chosen against the previous target form.
            ResetDstFormInfo(actionContext);
            RefreshBillType(actionContext);
        }

        /// <summary>
        /// 清空明细的目标实体、目标字段
        /// </summary>
        /// <param name="actionContext"></param>
        private void ResetDstFormInfo(BOSActionExecuteContext actionContext)
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entryRows = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            // With no entry collection there is nothing to clear.
            if (entryRows == null)
            {
                return;
            }

            foreach (DynamicObject row in entryRows)
            {
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstEntityKey"), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstEntityName"), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstFieldKey"), row, "");
                this.Model.SetValue(this.View.BusinessInfo.GetField("FDstFieldName"), row, "");
            }
        }

        /// <summary>
        /// 根据目标单据刷新单据类型下拉列表
        /// </summary>
        /// <param name="actionContext"></param>
        private void RefreshBillType(BOSActionExecuteContext actionContext)
        {
            Field dstFormField = this.View.BillBusinessInfo.GetField("FDstFormId");
            ComboFieldEditor billTypeEditor = this.View.GetFieldEditor<ComboFieldEditor>("FDstBillType", -1);
            object dstFormValue = dstFormField.GetFieldValue(this.Model.DataObject);
            if (dstFormValue != null)
            {
                // The target form value is a base-data object, cast to ObjectType to get the form
                // id.
                ObjectType dstFormType = (ObjectType)(dstFormValue as DynamicObject);
                FormMetadata dstMetadata = FormMetaDataCache.GetCachedFormMetaData(this.Context, dstFormType.Id);
                // Only the first bill-type field of the target form supplies the items; a form
                // without one gives an empty list.
                BillTypeField billTypeField = dstMetadata.BusinessInfo.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;
                List<EnumItem> billTypeItems = billTypeField != null ? billTypeField.BuildEnumList(true) : new List<EnumItem>();
                billTypeEditor.SetComboItems(billTypeItems);
                return;
            }

            // With no target form selected, the drop-down is emptied.
            billTypeEditor.SetComboItems(new List<EnumItem>());
        }
    }
}
