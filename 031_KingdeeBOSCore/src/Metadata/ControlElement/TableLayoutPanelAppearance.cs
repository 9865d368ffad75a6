/*
 * Describes a table layout panel built from lists of column and row styles. CreateControl sends
 * both lists and a table layout whose column count is the number of column styles. It also adds
 * one placeholder item per cell, carrying that cell's column width and row height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class TableLayoutPanelAppearance:PanelAppearance
    {
        public TableLayoutPanelAppearance()
            : this("")
        { }

        public TableLayoutPanelAppearance(string key) : base(key)
        {
            // Both lists start empty, so a new panel has zero columns and no items.
            this.ColStyles = new List<ColStyle>();
            this.RowStyles = new List<RowStyle>();
            this.ElementType = 1025;
        }

        [SimpleProperty, DefaultValue(1025)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        [CollectionProperty]
        public List<ColStyle> ColStyles{ get; set; }

        [CollectionProperty]
        public List<RowStyle> RowStyles { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdtablelayoutpanel");
            ctrl.Put("colstyles",this.ColStyles);
            ctrl.Put("rowstyles", this.RowStyles);
            SetLayout(ctrl);
            return ctrl;
        }

        private void SetLayout(JSONObject control)
        {
            control.Put("layout","table");
            JSONObject layoutConfig = new JSONObject();
            layoutConfig.Put("columns", this.ColStyles.Count);
            control.Put("layoutConfig", layoutConfig);
            JSONArray items = new JSONArray();
            JSONObject item;
            // Cells are produced row by row. With 2 rows and 3 columns, the six items hold widths
            // c1,c2,c3,c1,c2,c3 and heights r1,r1,r1,r2,r2,r2. With no rows or no columns, the
            // items array is empty.
            foreach (RowStyle rowStyle in this.RowStyles)
            {
                foreach (ColStyle colstyle in this.ColStyles)
                {
                    item = new JSONObject();
                    item.Put("width", colstyle.Width);
                    item.Put("height", rowStyle.Height);
                    items.Add(item);
                }
            }
            control.Put("items",items);
        }
    }
}
