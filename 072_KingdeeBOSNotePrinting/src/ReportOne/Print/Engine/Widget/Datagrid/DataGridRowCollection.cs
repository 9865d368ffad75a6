/*
 * Adds laid-out output rows to a data grid's row list and keeps the merged-block state current.
 * AddRow must be called only after every cell of the row is laid out: it adds the row's final
 * height to each open merge block before any block that ends at the design row is closed.
 */
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    class DataGridRowCollection : List<AbstractPWDataGridRow>
    {
        public int DetailRowCount { get; private set; }

        public void AddRow(AbstractPWDataGridRow outputRow, DataGridRuntimeInfo runtimeInfo, AbstractPWDataGridRow designRow)
        {
            //属于MergeBlock的cell，如果输出结果高度超过下一Row，则修正MergeBlock记录项，用以最后底处理时设置高度
            //触发Output事件的是MergeOutputCell, 用以修正MergeInfo信息, 是否需要分页信息
            //在RowOutput之前，行所有Cell布局结束
            //修改公共处理逻辑, 内存占用增加，但是不用在EndRunDesignRow中设置，在子级Cell设置可以兼容到输出行延伸设置的场景
            runtimeInfo.CalcReLargeMergeBlock(outputRow);

            //此时OutputDataGridRow，所有子Cell布局结束
            if (designRow != null && designRow.GetType() != typeof(PWDetailRow))
            {
                // Design rows whose exact type is PWDetailRow are skipped here; EndRuntDesignRow
                // closes their blocks instead.
                runtimeInfo.CalcFinishMergeBlock(designRow);
            }
            this.Add(outputRow);
            // The `is` test also counts subclasses of PWDetailRow, while the design-row test above
            // compares the exact type.
            if (outputRow is PWDetailRow)
            {
                this.DetailRowCount += 1;
            }
        }
    }
}
