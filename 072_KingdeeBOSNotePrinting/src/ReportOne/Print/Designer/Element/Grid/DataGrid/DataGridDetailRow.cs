/*
 * A data grid detail row whose parts come from the print data grid factory. A per-row flag, false
 * by default and changed only through setBackwardForward, switches its type prompt between the
 * carried-forward label and the data row label.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridDetailRow : AbstractDetailRow, IDataGridRow
    {
        public DataGridDetailRow(int size)
            : base(size)
        {
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[]{   
            				   R1PrintPropertyPanelProvider.DGridRow,
                               R1PrintPropertyPanelProvider.TextFormat, 
                               R1PrintPropertyPanelProvider.Style,
                               R1PrintPropertyPanelProvider.Border ,
                               R1PrintPropertyPanelProvider.ElementCommon 
                               };
        }

        /// <summary>
        /// Each call returns a new factory instance whose createCell makes DataGridCell objects.
        /// </summary>
        protected override IGridsFactory getGridsFactory()
        {
            return DataGridFactory.getPrintDataGridFactory();
        }

        private bool _isBackwardForward = false;
		/// DataGrid 是否表明该行为过前过后行
		public bool isBackwardForward()
		{
			return _isBackwardForward;
		}
		
		/// DataGrid 设置该行为过前过后行 
		public void setBackwardForward(bool isBF)
		{
			_isBackwardForward = isBF;
		}
		
		/// <summary>
		/// The flag is checked first, so a carried-forward row never shows the data row label; the
		/// localised text is looked up by resource key on every call.
		/// </summary>
		public override string GetTypePrompt()
		{
			if(isBackwardForward())
			{
				return ResManager.LoadKDString("承前过次", "002024030006835", SubSystemType.BD);
			}
			
			return ResManager.LoadKDString("数据行", "002024030006655", SubSystemType.BD);
		}

        /// <summary>
        /// Fixed element type code reported for detail rows.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 6009;
            }
        }
    }
}
