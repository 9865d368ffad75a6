/*
 * Turns the base property grid into a read-only list of rows built from JSON, and reports row
 * focus changes through its own event carrying the row index. LoadSubConfig hides the description,
 * lookup list and buttons, then adds one disabled editor row per property description through
 * AddProperty. The overridden focus handler raises the event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Editors;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.Collections.Generic;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDPropertyGridExt : PropSheet.KDPropertyGrid, IKDControl
    {
        public event KDPropertyGridExtFocusedRowChangedEventHandler KDPropertyGridExtFocusedRowChanged;

        /// <summary>
        /// Rows are added only when the value under "propertydescs" is a
        /// List&lt;KDPropertyDesc&gt;; a null value or any other type leaves the grid without added
        /// rows.
        /// </summary>
        public new void LoadSubConfig(JSONObject config)
        {
            //设置属性赋值
            ShowDescription = false;
            ShowLookUpEditObjectList = false;
            ShowButtons = false;//不显示按钮
            object propertydescs = config.GetValue<object>("propertydescs", null);
            if (propertydescs is List<KDPropertyDesc>)
            {
                foreach (KDPropertyDesc item in (List<KDPropertyDesc>)propertydescs)
                {
                    // Name serves as both the row name and the bound field name, so the row binds
                    // to the field of that same name.
                    AddProperty(item.Name, item.DisplayName, item.Name);
                }
            } 
        }

        public override void AddProperty(string sName, string sCaption, string sFieldName)
        {
            EditorRow oEditorRow = new EditorRow();
            oEditorRow.Name = sName;
            oEditorRow.Properties.Caption = sCaption;
            oEditorRow.Properties.FieldName = sFieldName;
            oEditorRow.Enabled = false;//属性值不可编辑

            PropertyGrid.Rows.Add(oEditorRow);//添加属性编辑菜单
        }

        protected override void PropertyGridControl_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The event fires only when a handler is attached and a row is focused; a null row, as
            // when focus is cleared, is not reported.
            if (KDPropertyGridExtFocusedRowChanged != null && e.Row != null)
            {
                KDPropertyGridExtFocusedRowChanged(sender, new KDPropertyGridExtFocusedRowChangedEventArgs(this, e.Row.Index));
            }
        }

        public Control GetControl() { return this; }
        
        public LocaleValue LocalText { get; set; }
    }
}
