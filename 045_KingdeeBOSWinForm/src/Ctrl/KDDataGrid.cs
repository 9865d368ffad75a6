/*
 * A grid control whose LoadSubConfig ignores the config and builds a fixed layout. It creates an
 * advanced banded view with four bands, puts one read-only column in each, hides the column
 * headers, and appends two new rows.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid;
using Kingdee.BOS.Resource;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraPrinting;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDDataGrid : DevExpress.XtraGrid.GridControl, IKDControl
    {
        /// <summary>
        /// Every call makes a new view and replaces MainView, so calling it twice throws away the
        /// first view and its rows.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {
            //创建一个Banded网格视图GridView
            DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView bgv = new DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView();
            this.MainView = bgv;//把视图绑定到GridControl 上

            //设置选择功能
            bgv.OptionsSelection.MultiSelect = true;
            bgv.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            bgv.OptionsSelection.UseIndicatorForSelection = false;

            bgv.OptionsView.EnableAppearanceOddRow = true;
            // With auto width off, the columns keep their own widths and the grid scrolls
            // horizontally instead of shrinking them to fit.
            bgv.OptionsView.ColumnAutoWidth = false;
            bgv.OptionsView.ShowFooter = false;
            bgv.OptionsView.ShowGroupPanel = true;//是否显示分组panel

            bgv.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;//设置新增行位置为 表底部
            bgv.OptionsNavigation.EnterMoveNextColumn = true;
            bgv.OptionsNavigation.UseTabKey = false;
            bgv.OptionsView.ShowColumnHeaders = false;//隐藏表头

            //向该视图添加Band区域
            for (int i = 1; i < 5; i++)
            {
                // The loop runs for i = 1 to 4, giving bands band1 to band4 and columns dataIndex1
                // to dataIndex4. Each column is added to the view before it is added to its band.
                DevExpress.XtraGrid.Views.BandedGrid.GridBand band = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
                band.Name = "band" + i.ToString();
                band.Caption = "band" + i.ToString();
                bgv.Bands.Add(band);

                //向表格view中添加列
                DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn column = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
                bgv.Columns.Add(column);
                //向band区域中添加列
                band.Columns.Add(column);

                //设置列的属性
                column.Caption = "header" + i.ToString();
                column.Name = "dataIndex" + i.ToString();
                column.OptionsColumn.ReadOnly = true;
                column.Visible = true;
            }

            // Runs for i = 1 and 2, so two new rows are appended below the bands.
            for (int i = 1; i < 3; i++)
            {
                bgv.AddNewRow();
            }
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText
        {
            get;
            set;
        }
    }
}
