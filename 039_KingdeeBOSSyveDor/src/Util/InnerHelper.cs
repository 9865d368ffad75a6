/*
 * Static pass-through accessors that reach into GARTEDORWorkBook and KDSheet members such as
 * names, dependency tables, rows, columns, sheet options and the merge table. The workbook and
 * sheet overloads share names, so which one runs depends on the argument type. Each method only
 * forwards to the member it names and adds no checks of its own.
 */
using Kingdee.BOS.SyveDor.Model;
namespace Kingdee.BOS.SyveDor.Util
{
    public sealed class InnerHelper
    {

        // GARTEDORWorkBook Methods
        public static SortedNamedObjectNodeArray GetNames(GARTEDORWorkBook book)
        {
            return book.NameObjects;
        }
        public static void Clear(GARTEDORWorkBook book)
        {
            book.Clear();
        }

        public static Dependents getDeps(GARTEDORWorkBook book)
        {
            return book.Deps;
        }
        /// <summary>
        /// Forwards the dependency registration to the workbook and returns whatever node the
        /// workbook gives back.
        /// </summary>
        public static CellBlockNode setDependent(GARTEDORWorkBook book, ICalculable refer, CellBlock3DNode cbReferTo)
        {
            return book.setDependent(refer, cbReferTo);
        }

        // KDSheet methods

        public static Dependents getDeps(KDSheet sheet)
        {
            return sheet.GetDeps();
        }

        public static SortedCellBlockNodeArray getBlockDeps(KDSheet sheet)
        {
            return sheet.BlockDeps;
        }

        public static SortedNamedObjectNodeArray GetNames(KDSheet sheet)
        {

            return sheet.NameObjects;
        }

        /// <summary>
        /// There are two sheet overloads, chosen by whether the target is a CellBlockNode or a
        /// NamedObjectNode.
        /// </summary>
        public static CellBlockNode setDependent(KDSheet sheet, ICalculable refer, CellBlockNode cbReferTo)
        {
            return sheet.SetDependent(refer, cbReferTo);
        }
        public static NamedObjectNode setDependent(KDSheet sheet, ICalculable refer, NamedObjectNode referTo)
        {
            return sheet.SetDependent(refer, referTo);
        }

        /// <summary>
        /// bCreateIfEmpty is passed through unchanged, so whether a missing row gets created
        /// depends entirely on KDSheet.GetRow.
        /// </summary>
        public static KDRow getRow(KDSheet sheet, int row, bool bCreateIfEmpty)
        {
            return sheet.GetRow(row, bCreateIfEmpty);
        }

        public static SortedRowArray getRows(KDSheet sheet)
        {
            return sheet.GetRows();
        }

        public static SortedColumnArray getCols(KDSheet sheet)
        {
            return sheet.GetCols();
        }

        public static SheetOption GetSheetOption(KDSheet sheet)
        {
            return sheet.SheetOption;
        }

        public static MergeBlocks getMerger(KDSheet sheet)
        {
            // Goes through SheetOption to reach the same merge table that the sheet writer
            // searches for merged cells.
            return sheet.SheetOption.Merger;
        }

        public static KDColumn getCol(KDSheet sheet, int col, bool bCreateIfEmpty)
        {
            return sheet.GetColumn(col, bCreateIfEmpty);
        }

    }
}
