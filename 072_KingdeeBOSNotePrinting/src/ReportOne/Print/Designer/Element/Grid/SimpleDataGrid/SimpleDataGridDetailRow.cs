/*
 * Defines the data (detail) row of the simple data grid. It exposes the inherited repeatTimes
 * field through get and set methods and supplies SimpleDataGridFactory as its grid factory, which
 * yields simple-grid cells, columns and rows.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{
    /// <summary> 
    /// 部件报表的表格数据行
    /// </summary>
    public class SimpleDataGridDetailRow : AbstractDetailRow
    {
        /// <summary>
        /// size is passed unchanged to the base row.
        /// </summary>
        public SimpleDataGridDetailRow(int size)
            : base(size)
        {

        }

        public int getRepeatTimes()
        {
            return repeatTimes;
        }

        public void setRepeatTimes(int repeatTimes)
        {
            // Stores the value as given into the inherited field.
            this.repeatTimes = repeatTimes;
        }

        public override string[] GetPropertyPanelKeys(ReportOne.Common.Model.IO.ICompositeObject co)
        {
            return new string[] { R1PrintPropertyPanelProvider.DGridRow, R1PrintPropertyPanelProvider.TextFormat,
                R1PrintPropertyPanelProvider.Style, R1PrintPropertyPanelProvider.Border, R1PrintPropertyPanelProvider.ElementCommon };
        }

        protected override IGridsFactory getGridsFactory()
        {
            // Returns a new factory on each call; the factory holds no state, so each call costs
            // only an allocation.
            return SimpleDataGridFactory.GetPrintDataGridFactory();
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("数据行", "002024030006655", SubSystemType.BOS);
        }

        public override int ElementType
        {
            get { return 6009; }
        }  
    }
}
