/*
 * Shows one production material list (PRD_PPBOM) entry as a read-only row on the move-material
 * page. Before data binding, it disables every field of the form's last entity and binds the entry
 * named by the view parameters. When a view whose form id is PRD_MOVEMTRL raises a custom event
 * carrying "fid,entryId", the same binding runs again. Binding loads the material list, finds the
 * entry by id, and copies each field's value into row 0 of FEntity. A missing list or entry clears
 * FEntity instead.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产挪料-用料清单页签
    /// </summary>
    [Description("生产挪料-用料清单页签")]
    public class PPBOMEntryForMoveMtrl : AbstractDynamicFormPlugIn
    {
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // 设置字段不可编辑
            this.SetFieldEnabled();

            // Missing parameters default to 0, and an fid of 0 makes the binding step clear
            // FEntity rather than load anything.
            var ppbomFid = this.View.GetParam<long>("ppbomFid", 0);
            var ppbomEntryId = this.View.GetParam<long>("ppbomEntryId", 0);
            BindPPBOMEntryDataToView(ppbomFid, ppbomEntryId);
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);

            // e.Key is treated as a view key. Events with no matching view, or from a view of any
            // other form, are ignored.
            var paramCtrl = this.View.GetView(e.Key);
            if (paramCtrl == null)
            {
                return;
            }

            if (paramCtrl.BusinessInfo.GetForm().Id != "PRD_MOVEMTRL")
            {
                return;
            }

            // The payload is expected to be "fid,entryId". For example, "100,2001" binds entry
            // 2001 of list 100. Any other number of parts is ignored, and a non-numeric part
            // leaves that id at 0.
            var ppbomFidEntryStr = Convert.ToString(e.EventArgs);
            var ppbomFidEntryInfo = ppbomFidEntryStr.Split(',');
            if (ppbomFidEntryInfo.Length == 2)
            {
                long ppbomFid = 0;
                long.TryParse(ppbomFidEntryInfo[0], out ppbomFid);
                long ppbomEntryId = 0;
                long.TryParse(ppbomFidEntryInfo[1], out ppbomEntryId);
                BindPPBOMEntryDataToView(ppbomFid, ppbomEntryId);
            }
        }

        /// <summary>
        /// 根据用料清单内码及分录内码将对应分录数据绑定到界面
        /// </summary>
        private void BindPPBOMEntryDataToView(long ppbomFid, long ppbomEntryId)
        {
            // An fid of 0 means nothing to show, so the grid is emptied.
            if (ppbomFid == 0)
            {
                View.Model.DeleteEntryData("FEntity");
                return;
            }

            FormMetadata metadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PRD_PPBOM");
            var formType = metadata.BusinessInfo.GetDynamicObjectType();
            // 加载用料清单数据
            var dyPpbom = BusinessDataServiceHelper.LoadSingle(this.Context, ppbomFid, formType, null);
            DynamicObject dyPpbomEntry = null;
            if (dyPpbom != null)
            {
                var dyPpbomEntryCol = dyPpbom.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);

                // The entry is matched on its "id" value. If no entry matches, the result is null.
                dyPpbomEntry = dyPpbomEntryCol
                    .Where(w => w.GetDynamicValue<long>("id", 0) == ppbomEntryId)
                    .FirstOrDefault();
            }

            // This covers both a material list that could not be loaded and an entry id that is
            // not in the list.
            if (dyPpbomEntry == null)
            {
                View.Model.DeleteEntryData("FEntity");
                return;
            }

            // Only row 0 is ever written. It is created when the grid is empty and reused
            // otherwise, so repeated events overwrite one row.
            if (View.Model.GetEntryRowCount("FEntity") == 0)
            {
                View.Model.CreateNewEntryRow("FEntity");
            }

            // Base data and flex fields are checked by their reference id property, and other
            // fields by their own property. A null result marks a field to skip.
            foreach (Field field in this.View.BusinessInfo.Entrys.Last().Fields)
            {
                DynamicProperty dynamicProperty;
                if (field is MulBaseDataField)
                {
                    dynamicProperty = ((MulBaseDataField)field).RefEntityDynamicProperty;
                }
                else if (field is BaseDataField)
                {
                    dynamicProperty = ((BaseDataField)field).RefIDDynamicProperty;
                }
                else if (field is RelatedFlexGroupField)
                {
                    dynamicProperty = ((RelatedFlexGroupField)field).RefIDDynamicProperty;
                }
                else
                {
                    dynamicProperty = field.DynamicProperty;
                }

                // 忽略自定义字段
                if (dynamicProperty == null)
                {
                    continue;
                }

                // The value is read from the material list entry under this field's PropertyName
                // and written into row 0.
                View.Model.SetValue(field.Key, dyPpbomEntry[field.PropertyName], 0);
            }
        }

        /// <summary>
        /// Disables each field's control in the form's last entity so the row can't be edited.
        /// Fields without a control are skipped.
        /// </summary>
        private void SetFieldEnabled()
        {
            foreach (Field field in this.View.BusinessInfo.Entrys.Last().Fields)
            {
                var control = this.View.GetControl(field.Key);
                if (control != null)
                {
                    control.Enabled = false;
                }
            }
        }
    }
}
