/*
 * Creates the print designer's data grid parts: cells, fixed-width columns, and rows chosen by a
 * numeric type code.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridFactory : IGridsFactory
    {
        public AbstractCell createCell()
        {
            return new DataGridCell();
        }

        public AbstractColumn createColumn()
        {
            return new DataGridColumn();
        }

        /// <summary>
        /// Type 1 gives a normal row, 2 a detail row and 3 a group row, each built with the given
        /// size; any other value throws an ArgumentException with a localised message.
        /// </summary>
        public AbstractRow createRow(int type, int size)
        {
            switch (type)
            {
                case 1:
                    return new DataGridNormalRow(size);
                case 2:
                    return new DataGridDetailRow(size);
                case 3:
                    return new DataGridGroupRow(size);
                default:
                    throw new ArgumentException(ResManager.LoadKDString("类型错误", "002024030006838", SubSystemType.BD));
            }
        }

        /// <summary>
        /// Returns a new factory each time; the factory holds no state.
        /// </summary>
        public static DataGridFactory getPrintDataGridFactory()
        {
            return new DataGridFactory();
        }
    }
}
