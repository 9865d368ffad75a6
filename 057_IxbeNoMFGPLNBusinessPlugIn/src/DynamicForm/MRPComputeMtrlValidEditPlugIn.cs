/*
 * Lists the parent form's entry rows whose material fails a status check, and lets the user open
 * any listed material. On load it reads the parent view's FEntity rows and empties this form's own
 * FEntity. It then appends one row for each failing material, copying the source bill number, the
 * sequence and the material details. Clicking a material number cell later reads the material id
 * stored on that row and opens the material form read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划运算向导未审核物料检查编辑界面插件
    /// </summary>
    [Description("计划运算向导未审核物料检查动态表单插件")]
    public class MRPComputeMtrlValidEditPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            List<long> materialIds = new List<long>();
            Entity entity = this.View.ParentFormView.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = this.View.ParentFormView.Model.GetEntityDataObject(entity);
            materialIds.AddRange(entityData.Select(p => Convert.ToInt64(p["MaterialId_Id"])).ToList());

            //单据体
            Entity billEntity = this.Model.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection billEntryDatas = this.Model.GetEntityDataObject(billEntity);
            // Emptying the collection first means the grid holds only the rows the loop below
            // adds.
            billEntryDatas.Clear();
            foreach (DynamicObject item in entityData)
            {
                // A row is listed when the material's DocumentStatus is anything other than C, or
                // its ForbidStatus is anything other than A. Only rows with both C and A are
                // skipped, and the comparison ignores case.
                if (!StringUtils.EqualsIgnoreCase("C", ((DynamicObject)item["MaterialId"])["DocumentStatus"].ToString()) ||
                    !StringUtils.EqualsIgnoreCase("A", ((DynamicObject)item["MaterialId"])["ForbidStatus"].ToString()))
                {
                    this.View.Model.CreateNewEntryRow("FEntity");
                    // The new row is always appended last, so its index is the count minus one.
                    // With two rows already present, the new row gets index 2.
                    var index = this.View.Model.GetEntryRowCount("FEntity") - 1;
                    this.View.Model.SetValue("FRelationBillNo", item["RelationBillNo"], index);
                    this.View.Model.SetValue("FRelationSeqNo", item["RelationSeqNo"], index);
                    // The material id is stored on the row so that EntryButtonCellClick can later
                    // open that exact material.
                    this.View.Model.SetValue("FMaterialId", item["MaterialId_Id"], index);
                    this.View.Model.SetValue("FMtrlNumber", ((DynamicObject)item["MaterialId"])["Number"], index);
                    this.View.Model.SetValue("FMaterialName", ((DynamicObject)item["MaterialId"])["Name"], index);
                    this.View.Model.SetValue("FSpecification", ((DynamicObject)item["MaterialId"])["Specification"], index);
                }
            }

        }

        /// <summary>
        /// 通过编码打开物料界面
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMtrlNumber"))
            {
                // The id is read from the clicked row and passed as a string primary key.
                // Convert.ToString turns a null value into an empty key.
                string mtrlId = Convert.ToString(this.Model.GetValue("FMaterialId", e.Row));
                BillShowParameter billShowParameter = new BillShowParameter();
                billShowParameter.FormId = ("BD_MATERIAL");
                billShowParameter.Status = OperationStatus.VIEW;
                billShowParameter.PKey = mtrlId;
                this.View.ShowForm(billShowParameter);
            }
        }
    }
}
