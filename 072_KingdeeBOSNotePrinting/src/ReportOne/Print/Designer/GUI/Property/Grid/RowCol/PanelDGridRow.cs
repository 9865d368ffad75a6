/*
 * Builds and runs the property panel for data-grid rows. An embedded HeightWidthPane edits only
 * the row height; its width box is disabled and shows the grid width. Below it, a second property
 * panel chosen by row type is placed in _specialPaneOwner. PrepareSupplyValue must run before
 * PrepareCtrlValue, because the stored PageContainer is handed on to that inner panel. On update,
 * the base logic and the inner panel both receive the same paths.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
	public class PanelDGridRow : AbstractPropertyPanel
	{
		#region Interface to extend

		public PanelDGridRow()
		{
			InitializeComponent();
		}

		public override string GetTitle()
		{
			return ResManager.LoadKDString("行", "002024030012220", SubSystemType.BOSCOMMON );
		}

		public override void PrepareSupplyValue(PageContainer core,  ElementPath[] eps)
		{
			// The PageContainer is stored only so that a special pane created later can be
			// supplied with it.
			this._core = core;
		}

		/// <summary>
		///  更新界面上控件的值。
		/// </summary>
		/// <param name="eps"></param>
		public override void PrepareCtrlValue( ElementPath[] eps)
		{
			ElementPath path = eps[ 0 ];
			AbstractDataGrid dataGrid = ( AbstractDataGrid ) path.getRootPathComponent();
			AbstractRow row = ( AbstractRow ) path.getLastPathComponent();
			// The dirty flags are cleared first. Only a height the user types after this point is
			// written back in updateElementValue.
			_heightWidthPane.clearState();

			_heightWidthPane.setWidthCtrlEnabled( false );
			_heightWidthPane.setHeightCtrlEnabled( true );

			// 更新宽度和高度
			_heightWidthPane.setWidthValue( dataGrid.getWidthLom());
			int height = row.getHeightLom();

			bool isUnityHeight = false;
			// Three facts about the selection are collected. They are whether heights differ,
			// whether all rows share the first row's exact runtime type, and whether any row
			// reports isBackwardForward.
			Type lastPathType = row.GetType();
			bool isUnityType = true;
			bool isBackwardForward = false;
			if ( row is IDataGridRow )
			{
				isBackwardForward = ( ( IDataGridRow ) row ).isBackwardForward();
			}
			for ( int i = 1; i < eps.Length; i++ )
			{
				row = (AbstractRow)eps[ i ].getLastPathComponent();
				if (!isUnityHeight)
				{
					if (height != row.getHeightLom())
					{
						isUnityHeight = true;
					}
				}
				if ( lastPathType != row.GetType() )
				{
					isUnityType = false;
				}
				if ( !isBackwardForward )
				{
					if ( row is IDataGridRow )
					{
						isBackwardForward = ( ( IDataGridRow ) row ).isBackwardForward();
					}
				}
			}
			if ( isUnityHeight )
			{
				_heightWidthPane.setHeightValue( -1 );
			}
			else
			{
				_heightWidthPane.setHeightValue( height );
			}

			// A special pane is shown in two cases. One is a selection of one row type with no
			// backward-forward rows; the other is a single backward-forward row. Example: two
			// DataGridNormalRow rows get DGridNormalRowPane, while a backward-forward row selected
			// together with another row gets none.
			if ( ( isUnityType && ! isBackwardForward ) || ( isBackwardForward && eps.Length == 1 ) )
			{
				_specialPane = createSepcialPane( lastPathType, isBackwardForward );
				_specialPaneOwner.Controls.Clear();
				// Row types with no matching pane leave the owner empty. _specialPane stays null,
				// so the update step skips it.
				if ( null == _specialPane )
				{
					return;
				}
				_specialPane.Dock = DockStyle.Fill;
				_specialPaneOwner.Controls.Add( _specialPane );

				// The inner pane gets the same supply-then-controls order as this panel.
				_specialPane.PrepareSupplyValue( _core, eps );
				_specialPane.PrepareCtrlValue( eps );
			}
			else
			{
				_specialPane = null;
				_specialPaneOwner.Controls.Clear();
			}
		}

		/// <summary>
		///  把界面上面按钮的值更新到对应的elements上面去。
		/// </summary>
		/// <param name="eles"></param>
		public override void updateElementValue( ElementPath[] eles)
		{
			// The base handling runs first, then the special pane applies its own settings to the
			// same paths.
			base.updateElementValue( eles );
			if ( null != _specialPane )
			{
				_specialPane.updateElementValue( eles );
			}
		}

		/// <summary>
		///  更新数据。
		/// </summary>
		/// <param name="elePath"> </param>
		protected override void updateElementValue(ElementPath elePath)
		{
			AbstractRow row = ( AbstractRow ) elePath.getLastPathComponent();
			// 设置宽度和高度
			if ( _heightWidthPane.isHeightCtrlEdited() )
			{
				// The height is applied only after a user edit. A mixed selection shown as -1 is
				// otherwise left as it was.
				row.setHeightLom( _heightWidthPane.getHeightValue());
			}
		}

		#endregion

		#region Inner methods

		/// <summary>
		/// The backward-forward check comes before the type checks, so such a row always gets
		/// DGridBackwardForwardRowPane whatever its type. Types are compared exactly, so subclasses
		/// of the listed row types return null.
		/// </summary>
		private AbstractPropertyPanel createSepcialPane( Type rowType, bool isBackwardForward )
		{
			if ( isBackwardForward )
			{
				return new DGridBackwardForwardRowPane();
			}
			if ( rowType == typeof ( DataGridNormalRow ) )
			{
				return new DGridNormalRowPane(); // 行参数
			}
			if ( rowType == typeof ( DataGridGroupRow ) )
			{
				return new DGridGroupRowPane();
			}
			if ( rowType == typeof ( DataGridDetailRow ) || rowType == typeof ( SimpleDataGridDetailRow ) )
			{
				return new DGridDetailRowPane();
			}

			return null;
		}

		#endregion

        #region Desginer Generated Code
		private HeightWidthPane _heightWidthPane;
		private AbstractPropertyPanel _specialPane;
		private Panel _specialPaneOwner;

		private void InitializeComponent()
		{
			this._heightWidthPane = new Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol.HeightWidthPane();
			this._specialPaneOwner = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			//			
			// _heightWidthPane			
			//			
			this._heightWidthPane.Dock = System.Windows.Forms.DockStyle.Top;
			this._heightWidthPane.Location = new System.Drawing.Point(0, 0);
			this._heightWidthPane.Name = "_heightWidthPane";
			this._heightWidthPane.Size = new System.Drawing.Size(490, 75);
			this._heightWidthPane.TabIndex = 0;
			this._heightWidthPane.setPromptText( ResManager.LoadKDString("说明：此处只供设置行的高度，宽度由各列宽度决定。", "002024030006928", SubSystemType.BOSCOMMON ));
			//			
			// _specialPaneOwner			
			//			
			this._specialPaneOwner.Dock = System.Windows.Forms.DockStyle.Fill;
			this._specialPaneOwner.Location = new System.Drawing.Point(0, 75);
			this._specialPaneOwner.Name = "_specialPaneOwner";
			this._specialPaneOwner.Size = new System.Drawing.Size(490, 245);
			this._specialPaneOwner.TabIndex = 1;
			//			
			// PanelDGridRow			
			//			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this._specialPaneOwner);
			this.Controls.Add(this._heightWidthPane);
			this.Name = "PanelDGridRow";
			this.ResumeLayout(false);
		}
		#endregion

		#region Data members

		/// <summary>
		/// The container received in PrepareSupplyValue; it is null until that call.
		/// </summary>
		private PageContainer _core;

		#endregion
	}
}
