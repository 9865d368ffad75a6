/*
 * Builds and runs the property panel for data-grid columns. It embeds a HeightWidthPane with only
 * the width box enabled, and shows the grid's height for reference. It also shows a label naming
 * the first column's type as dynamic or normal. PrepareCtrlValue fills the controls from the
 * selected columns. updateElementValue writes the width back to one column only if the user edited
 * it.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.Resource;

// ReSharper disable DoNotCallOverridableMethodsInConstructor

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    public class PanelDGridCol : AbstractPropertyPanel
	{
        #region Desginer Generated Code
		private System.Windows.Forms.Label lblCol;
		private System.Windows.Forms.Label lblColumnType;
		private HeightWidthPane _heightWidthPane;

		private void InitializeComponent()
		{
            this._heightWidthPane = new Print.Designer.GUI.Property.Grid.RowCol.HeightWidthPane();
            this.lblCol = new System.Windows.Forms.Label();
            this.lblColumnType = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _heightWidthPane
            // 
            this._heightWidthPane.Dock = System.Windows.Forms.DockStyle.Top;
            this._heightWidthPane.Location = new System.Drawing.Point(0, 0);
            this._heightWidthPane.Name = "_heightWidthPane";
            this._heightWidthPane.Size = new System.Drawing.Size(700, 101);
            this._heightWidthPane.TabIndex = 0;
            // 
            // lblCol
            // 
            this.lblCol.AutoSize = true;
            this.lblCol.Location = new System.Drawing.Point(16, 123);
            this.lblCol.Name = "lblCol";
            this.lblCol.Size = new System.Drawing.Size(47, 14);
            this.lblCol.TabIndex = 4;
            this.lblCol.Text = ResManager.LoadKDString("列类型:", "002024000001376", SubSystemType.BOSCOMMON);
            // 
            // lblColumnType
            // 
            this.lblColumnType.AutoSize = true;
            this.lblColumnType.Location = new System.Drawing.Point(90, 123);
            this.lblColumnType.Name = "lblColumnType";
            this.lblColumnType.Size = new System.Drawing.Size(0, 14);
            this.lblColumnType.TabIndex = 5;
            // 
            // PanelDGridCol
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.lblColumnType);
            this.Controls.Add(this.lblCol);
            this.Controls.Add(this._heightWidthPane);
            this.Name = "PanelDGridCol";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

		#region Interface to extend.

		public PanelDGridCol()
		{
			InitializeComponent();
		}

		public override string GetTitle()
		{
            return ResManager.LoadKDString("列", "002024030012217", SubSystemType.BOSCOMMON);
		}

		public override void PrepareCtrlValue ( ElementPath[] eps )
		{
			ElementPath path = eps[ 0 ];
            AbstractDataGrid dataGrid = (AbstractDataGrid)path.getRootPathComponent();
            AbstractColumn column = (AbstractColumn)path.getLastPathComponent();
            if(column.ColType == ColumnType.Dynamic)
            {
                lblColumnType.Text = ResManager.LoadKDString("动态列", "002024030028715", SubSystemType.BOSCOMMON);
                
            } else {
                lblColumnType.Text = ResManager.LoadKDString("普通列", "002024030028757",SubSystemType.BOSCOMMON);
                
            }
			
			// Clearing the dirty flags before filling in values ensures that only edits made after
			// this point are written back.
			_heightWidthPane.clearState();
			_heightWidthPane.setWidthCtrlEnabled(true);
			_heightWidthPane.setHeightCtrlEnabled(false);

			// 更新宽度和高度
			_heightWidthPane.setHeightValue( dataGrid.getHeightLom() );
			// The first column's width is the reference. isUnity turns true as soon as any other
			// selected column has a different width.
			int width = column.getWidthLom();
			bool isUnity = false;
			for ( int i = 1; i < eps.Length; i++ )
			{
				column = ( AbstractColumn ) eps[ i ].getLastPathComponent();
				if ( ! isUnity )
				{
					if ( width != column.getWidthLom() )
					{
						isUnity = true;
					}
				}
			}
			// For a mixed selection the box shows -1 instead of a real width. For example, widths
			// 80 and 100 display -1; widths 80 and 80 display 80.
			if ( isUnity )
			{
				_heightWidthPane.setWidthValue( - 1 );
			}
			else
			{
				_heightWidthPane.setWidthValue( width );
			}
		}

		/// <summary>
		///  更新数据。
		/// </summary>
		/// <param name="elePath"> </param>
		protected override void updateElementValue( ElementPath elePath)
		{
			// 设置宽度和高度
			if ( _heightWidthPane.isWidthCtrlEdited() )
			{
				// The column is fetched only when an edit happened, so an untouched box never
				// overwrites the widths of a mixed selection.
				AbstractColumn column = ( AbstractColumn ) elePath.getLastPathComponent();
				column.setWidthLom( _heightWidthPane.getWidthValue() );
			}
		}

		#endregion
	}
}
