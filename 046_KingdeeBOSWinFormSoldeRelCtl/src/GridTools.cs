/*
 * Builds a DevExpress AdvBandedGridView header from a ReportHeader tree. BuildGridHeader clears
 * the view, then walks the top-level children. HeaderBand nodes become nested GridBands through
 * the recursive packHead. Each bare HeaderColumn gets a band of its own that holds only that
 * column. Every column created at any depth is also added to the view's Columns collection. Column
 * headers are hidden at the end, so band captions are the only visible header.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using Kingdee.BOS.SyveDor;
using DevExpress.XtraGrid.Views.Grid;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    #region 列类型定义
    /// <summary>
    /// 列类型定义
    /// </summary>
    public enum Enu_ReportHeader_ColType : int
    { 
        /// 对应DateTime类型
        ColTypeDateTime = 0,
        /// 对应文本类型
        ColTypeString = 1,
        /// 对应数量类型
        ColTypeQty = 2,
        /// 对应于ID类型
        ColTypeID = 3,
        /// 对应单价类型
        ColTypePrice = 4,
        /// 对应金额类型(归为100组)
        ColTypeAmount = 6,
        /// 对应数量类型1组
        ColTypeNumeric1 = 7,
        /// 对应数量类型2组
        ColTypeNumeric2 = 8,
        /// 汇率类型
        ColTypeExchangeRate = 9,
        /// 利率类型
        ColTypeInterestRate = 10,
        ///对应税额类型
        ColTypeTaxAmount = 11,
        ///对应长日期类型
        ColTypeDateTimeLong = 12,
        ///对应本位币金额
        ColTypeStandardAmount = 40,
        ///对应折扣率
        ColTypeDisCountRate = 41,
        ///数字类
        ColTypeNumeric = 42
    }
    #endregion

    #region 对齐方式
    /// <summary>
    /// 对齐方式
    /// </summary>
    public enum Enu_ReportHeader_Align : int
    {
        /// 默认对齐方式（由报表类型决定）
        Default = 0,
        /// 左对齐
        Left = 1,
        /// 居中对齐
        Center = 2,
        /// 右对齐
        Right = 3
    }
    #endregion
    public class GridTools
    {
        /// <summary>
        /// 根据ReportHeader构建表头
        /// </summary>        
        /// <param name="rhHeader"></param> 
        /// <param name="advBandedGridView"></param> 
        public static void BuildGridHeader(ReportHeader rhHeader, ref AdvBandedGridView advBandedGridView)
        {
            // 清空
            advBandedGridView.Bands.Clear();
            // Clearing both collections first means a repeated call rebuilds the header instead of
            // appending to the previous one.
            advBandedGridView.Columns.Clear();

            // 一级表头为每组的列
            foreach (object child in rhHeader.childrens)
            {
                // The test is exact type equality, so only nodes whose runtime type is HeaderBand
                // take this branch; every other node is cast to HeaderColumn.
                if (child.GetType() == typeof(Kingdee.BOS.SyveDor.ReportHeader.HeaderBand))
                {
                    // packHead recurses into the band's children and registers their leaf columns
                    // on the same view.
                    advBandedGridView.Bands.Add(packHead((Kingdee.BOS.SyveDor.ReportHeader)child, advBandedGridView));
                }
                else
                {
                    ReportHeader.HeaderColumn column = ((Kingdee.BOS.SyveDor.ReportHeader.HeaderColumn)child);
                    // 即没有分组的GridBand
                    BandedGridColumn col = new BandedGridColumn();
                    // At the top level the column is named by fieldName, while packHead names
                    // nested columns by caption.
                    col.Name = column.fieldName;
                    col.Caption = column.caption;
                    col.FieldName = column.fieldName;
                    col.RowIndex = column.rowIndex;
                    col.Visible = column.Visible;
                    // The ungrouped column is wrapped in its own band so it appears alongside the
                    // grouped bands; the band copies the column's caption and visibility.
                    GridBand band = new GridBand();
                    band.Name = col.Caption;
                    band.Caption = col.Caption;
                    band.Visible = col.Visible;
                    band.Columns.Add(col);
                    advBandedGridView.Bands.Add(band);
                    advBandedGridView.Columns.Add(col);
                }
            }
            // With column headers off, band captions form the whole header, which is why every
            // leaf column gets a band carrying its caption.
            advBandedGridView.OptionsView.ShowColumnHeaders = false;
        }

        /// <summary>
        /// 打包表头
        /// </summary>
        /// <param name="header"></param>
        /// <param name="advBandedGridViewParam"></param>
        public static GridBand packHead(Kingdee.BOS.SyveDor.ReportHeader header, AdvBandedGridView advBandedGridViewParam)
        {
            GridBand rootBand = new GridBand();
            // The header is cast through object to HeaderBand to read m_strName, so a node of any
            // other runtime type throws InvalidCastException here.
            rootBand.Caption = rootBand.Name = ((Kingdee.BOS.SyveDor.ReportHeader.HeaderBand)(object)header).m_strName;
            // Example: band A holding column Q and band B with column R yields A → [band Q, band B
            // → [band R]], and the view's Columns gains Q and R.
            foreach (object child in header.childrens)
            {
                if (child.GetType() == typeof(Kingdee.BOS.SyveDor.ReportHeader.HeaderBand))
                {
                    rootBand.Children.Add(packHead((Kingdee.BOS.SyveDor.ReportHeader)child, advBandedGridViewParam));
                }
                else
                {
                    ReportHeader.HeaderColumn column = ((Kingdee.BOS.SyveDor.ReportHeader.HeaderColumn)child);
                    BandedGridColumn col = new BandedGridColumn();
                    col.Name = column.caption;
                    col.Caption = column.caption;
                    col.FieldName = column.fieldName;
                    col.RowIndex = column.rowIndex;
                    col.Visible = column.Visible;
                    GridBand band = new GridBand();
                    band.Name = col.Caption;
                    band.Caption = col.Caption;
                    // This leaf band does not copy col.Visible, so it stays visible even when its
                    // column is hidden.
                    rootBand.Children.Add(band);
                    band.Columns.Add(col);
                    advBandedGridViewParam.Columns.Add(col);
                }
            }
            return rootBand;
        }
    }
}
