/*
 * A data grid group row for the print designer with three separate flags, all false by default:
 * carried-forward, display on every page, and hide blank row. The carried-forward flag chooses the
 * type prompt, and the print data grid factory supplies the row's parts. Unlike normal and detail
 * rows, it has no text format panel in its property panel list.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridGroupRow : AbstractGroupRow, IDataGridRow, IDisplayEveryPage
    {
        /// <summary>
        /// Read by GetTypePrompt through isBackwardForward.
        /// </summary>
        private bool _isBackForward = false;

        private bool isDispEveryPage = false;
        /// <summary>
        /// Only stored and returned through IsHideBlankRow; nothing else in this class reads it.
        /// </summary>
        private bool _isHideBlankRow = false;
        public bool IsHideBlankRow
        {
            get { return _isHideBlankRow; }
            set { _isHideBlankRow = value; }
        }
        public DataGridGroupRow(int size)
            : base(size)
        {
        }


        /// <summary>
        /// Returns the carried-forward label when the flag is set, otherwise the group row label.
        /// </summary>
        public override string GetTypePrompt()
        {
            if (isBackwardForward())
            {
                return ResManager.LoadKDString("承前过次", "002024030006835", SubSystemType.BD);
            }

            return ResManager.LoadKDString("分组行", "002024030006658", SubSystemType.BD);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[]{
                                  R1PrintPropertyPanelProvider.DGridRow,
                                  R1PrintPropertyPanelProvider.Style,
                                  R1PrintPropertyPanelProvider.Border,
                                  R1PrintPropertyPanelProvider.ElementCommon
                                  };
        }

        protected override IGridsFactory getGridsFactory()
        {
            return DataGridFactory.getPrintDataGridFactory();
        }

        /// <summary>
        /// Only stores and returns the IDisplayEveryPage flag; this class does not act on it.
        /// </summary>
        public bool isDisplayEveryPage()
        {
            return isDispEveryPage;
        }

        public void setDisplayEveryPage(bool isDisplayEveryPage)
        {
            isDispEveryPage = isDisplayEveryPage;
        }

        /// DataGrid 是否表明该行为过前过后行
        public bool isBackwardForward()
        {
            return _isBackForward;
        }

        /// DataGrid 设置该行为过前过后行 
        public void setBackwardForward(bool isBF)
        {
            _isBackForward = isBF;
        }

        /// <summary>
        /// Fixed element type code reported for group rows.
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
