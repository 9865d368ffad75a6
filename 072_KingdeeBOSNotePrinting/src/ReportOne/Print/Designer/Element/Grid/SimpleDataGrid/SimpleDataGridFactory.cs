/*
 * Creates the cells, columns and rows of the simple data grid; the factory holds no state, and
 * GetPrintDataGridFactory returns a new instance on each call.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{

    /// <summary> 
    /// 创建报表表格的简单结构(只有一行)
    /// </summary>
    public class SimpleDataGridFactory : IGridsFactory
    {
        public AbstractCell createCell()
        {
            // Each call returns a new cell carrying the default style.
            return new SimpleDataGridCell();
        }

        public AbstractColumn createColumn()
        {
            return new SimpleDataGridColumn();
        }

        public AbstractRow createRow(int type, int size)
        {
            AbstractRow retRow;
            // Type 1 gives a SimpleDataGridNormalRow and type 2 a SimpleDataGridDetailRow, both
            // built with size; any other type throws an ArgumentException with a localized
            // message.
            switch (type)
            {
                case 1:
                    {
                        retRow = new SimpleDataGridNormalRow(size);
                        break;
                    }
                case 2:
                    {
                        retRow = new SimpleDataGridDetailRow(size);
                        break;
                    }
                default:
                    throw new System.ArgumentException(ResManager.LoadKDString("类型错误", "002024030006838", SubSystemType.BOS));
            }
            return retRow;
        }

        public static SimpleDataGridFactory GetPrintDataGridFactory()
        {
            return new SimpleDataGridFactory();
        }
    }
}
