/*
 * Property panel for one or more selected columns of a layout grid, built around a single
 * HeightWidthPane in which only the width can be edited. PrepareCtrlValue fills the pane from the
 * selection. The height box shows the grid's own height, read-only, and the width box shows the
 * width the columns share, or -1 when their widths differ. updateElementValue takes one element
 * path at a time and writes the width back only when the width control was edited.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    public class PanelLGridCol  : AbstractPropertyPanel
    {
        private HeightWidthPane _heightWidthPane;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this._heightWidthPane = new HeightWidthPane();
            this._heightWidthPane.setPromptText(ResManager.LoadKDString("说明：此处只供设置列的宽度，高度由各行高度决定。", "002024030006925", SubSystemType.RPT));
            this._heightWidthPane.Dock = DockStyle.Top;
            this.Controls.Add(this._heightWidthPane);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "PanelDGridCol";
            this.ResumeLayout(false);
        }

        public PanelLGridCol()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return ResManager.LoadKDString("列", "002024030012217", SubSystemType.RPT);
        }

        /// <summary>
        /// eps must hold at least one path, because eps[0] supplies both the grid root and the
        /// reference column. For example, widths 30, 30 and 45 set isWidthDiff on the third path,
        /// so the pane shows -1.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            LayoutGrid g = (LayoutGrid)eps[0].getRootPathComponent();
            LayoutGridColumn c = (LayoutGridColumn)eps[0].getLastPathComponent();

            _heightWidthPane.clearState();
            _heightWidthPane.setWidthCtrlEnabled(true);
            _heightWidthPane.setHeightCtrlEnabled(false);
            _heightWidthPane.setHeightValue(g.getHeightLom());
            int intWidth = c.getWidthLom();
            bool isWidthDiff = false;

            for (int i = 1; i < eps.Length; i++)
            {
                c = (LayoutGridColumn)eps[i].getLastPathComponent();

                if (!isWidthDiff && intWidth != c.getWidthLom())
                {
                    isWidthDiff = true;
                }
            }

            if (isWidthDiff)
            {
                _heightWidthPane.setWidthValue(-1);
            }
            else
            {
                _heightWidthPane.setWidthValue(intWidth);
            }
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            // Skipping an unedited width keeps each column's own width when a mixed selection
            // showed -1.
            if (_heightWidthPane.isWidthCtrlEdited())
            {
                LayoutGridColumn c = (LayoutGridColumn)elePath.getLastPathComponent();
                c.setWidthLom(_heightWidthPane.getWidthValue());
            }
        }
    }
}
