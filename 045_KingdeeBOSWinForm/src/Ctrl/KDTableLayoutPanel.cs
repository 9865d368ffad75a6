/*
 * Table layout panel whose column and row counts and sizing styles come from lists of style
 * objects stored in the JSON config.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.WinForm.Ctrl {
	public class KDTableLayoutPanel : TableLayoutPanel, IKDControl, IKDContainer {

        public void LoadSubConfig(JSONObject config)
        {
            // Both values are cast directly, so "colstyles" and "rowstyles" must hold lists of
            // exactly these types.
            List<ColStyle> cols = (List<ColStyle>)config["colstyles"];
            List<Kingdee.BOS.Core.Metadata.ControlElement.RowStyle> rows = (List<Kingdee.BOS.Core.Metadata.ControlElement.RowStyle>)config["rowstyles"];

            this.ColumnCount = cols.Count;
            foreach (ColStyle style in cols)
            {
                // SizeType is converted to the WinForms SizeType enum by its numeric value; Width,
                // like Height below, is the size in that unit.
                this.ColumnStyles.Add(new ColumnStyle((SizeType)style.SizeType, style.Width));
            }

            this.RowCount = rows.Count;
            foreach (Kingdee.BOS.Core.Metadata.ControlElement.RowStyle style in rows)
            {
                this.RowStyles.Add(new System.Windows.Forms.RowStyle((SizeType)style.SizeType, style.Height));
            }
        }
        public Control GetControl() { return this; }
        public LocaleValue LocalText { get; set; }
	}
}
