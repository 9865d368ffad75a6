/*
 * Delegate taking a CellFlag and returning a T through an out parameter.
 */
namespace Kingdee.BOS.Excel
{
    public delegate void StyleHandler<T>(CellFlag cellFlag, out T retValue);
}
