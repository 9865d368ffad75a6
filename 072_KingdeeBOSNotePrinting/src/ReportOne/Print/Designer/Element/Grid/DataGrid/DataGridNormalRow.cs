/*
 * A data grid normal row for the print designer with the same three flags as the group row:
 * carried-forward, display on every page, and hide blank row, all false until set. The
 * carried-forward flag switches the type prompt between the carried-forward label and the normal
 * row label. Its parts come from the print data grid factory, and its property panels include text
 * format as well as row, style, border and common-element panels.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridNormalRow : AbstractNormalRow, IDataGridRow, IDisplayEveryPage
    {
        /// <summary>
        /// Read by GetTypePrompt through isBackwardForward; changed only by setBackwardForward.
        /// </summary>
        private bool _isBackForward = false;

        /// <summary>
        /// Backs the IDisplayEveryPage pair; this class only stores the flag.
        /// </summary>
        private bool isDispEveryPage = false;


        public bool isDisplayEveryPage()
        {
            return isDispEveryPage;
        }

        public void setDisplayEveryPage(bool isDisplayEveryPage)
        {
            isDispEveryPage = isDisplayEveryPage;
        }

        /// <summary>
        /// Stored and returned through IsHideBlankRow with no other use in this class.
        /// </summary>
        private bool _isHideBlankRow = false;
        public bool IsHideBlankRow
        {
            get { return _isHideBlankRow; }
            set { _isHideBlankRow = value; }
        }

        public DataGridNormalRow(int size)
            : base(size)
        {
        }

        /// <summary>
        /// The flag check comes first, so a carried-forward row never shows the normal row label.
        /// </summary>
        public override string GetTypePrompt()
        {
            if (isBackwardForward())
            {
                return ResManager.LoadKDString("承前过次", "002024030006835", SubSystemType.BD);
            }

            return ResManager.LoadKDString("普通行", "002024030006841", SubSystemType.BD);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[]{
                                  R1PrintPropertyPanelProvider.DGridRow,
                                  R1PrintPropertyPanelProvider.TextFormat,
                                  R1PrintPropertyPanelProvider.Style,
                                  R1PrintPropertyPanelProvider.Border,
                                  R1PrintPropertyPanelProvider.ElementCommon
                                  };
        }

        /// <summary>
        /// A new factory is returned on each call; the factory's createCell makes DataGridCell
        /// objects.
        /// </summary>
        protected override IGridsFactory getGridsFactory()
        {
            return DataGridFactory.getPrintDataGridFactory();
        }

        /// 是否表明该行为过前过后行
        public bool isBackwardForward()
        {
            return _isBackForward;
        }

        /// 设置该行为过前过后行 
        public void setBackwardForward(bool isBF)
        {
            _isBackForward = isBF;
        }

        /// <summary>
        /// Fixed element type code reported for normal rows.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 6008;
            }
        }
    }
}
