/*
 * Holds the execution state for one run of a custom data grid. This state covers the end-of-output
 * and group-end flags, the runtime group field values, a group page number manager, a stat cache
 * keyed by start row, and flags that request a second run or a relive. The constructor builds the
 * group fields from the grid's leading group rows. Before a new run, ResetState clears the flags,
 * the group values and every row's output-once mark; it leaves the stat cache, the row-cursor
 * memo, the dead flag and the page number manager as they are. setRowCursorMemo guards pagination
 * against an endless loop.
 */
using System;
using System.Collections;
using System.Text;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context
{
    public class CustomGridExecuteContext : ExecuteContext, IPaginationContext,
                                      IDatasourceContext
    {
        private bool _isEnd;
        private GroupRuntimeValue _groupRuntimeValue;
        private int _levelOfGroupEnd;
        private bool _isNotEnoughOutputTailGroupRow;
        private bool _isDead;
        private GroupPageNumberManager _groupPageNumberManager;
        /// <summary>
        /// Set by christmas() and read through isChristmas; only ResetState clears it.
        /// </summary>
        private bool _christmas;

        // grid to execute
        private PWCustomDataGrid _grid;

        /// <summary>
        /// Set only by requestRelive and requestSecondBirth, and cleared only by ResetState.
        /// </summary>
        private bool _requestRelive;
        private bool _requestSecondBirth;

        private bool _isPaginationByNormalRow;

        public bool IsPaginationByNormalRow
        {
            get { return _isPaginationByNormalRow; }
            set { _isPaginationByNormalRow = value; }
        }

        /// <summary>
        /// 此缓存针对每对Grid共享统计值<br/>
        /// 使Grid进行"分开"执行时，即，倒回行时，统计值不致重复累加的问题<br/>
        /// 存储形式如下：<br/>
        /// <br/>
        /// rowIndex1 --> gridStatCache1<br/>
        /// rowIndex2 --> gridStatCache2<br/>
        /// ...<br/>
        /// rowIndexN --> gridStatCacheN<br/>
        /// <br/>
        /// rowIndex:执行开始行下标<br/>
        /// gridStatCacheN : 对应此行索引，单元格统计值列表<br/>
        /// </summary>
        private Hashtable _backwardForwardStats = new Hashtable();

        /// <summary>
        /// 记录本次行游标的值
        /// </summary>
        private int _rowCursorMemo = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomGridExecuteContext(PWCustomDataGrid dataGrid)
            : base()
        {
            // The grid is kept because ResetState and SecondSpringDatasource read its rows and
            // datasource later.
            _grid = dataGrid;
            initState();
            initGroupRuntimeValue(dataGrid);
            int excutingLevel = 0;
            // The executing level starts at 0, so the manager is always constructed with 1.
            _groupPageNumberManager = new GroupPageNumberManager(excutingLevel + 1);
        }

        private void initState()
        {
            _isEnd = false;
            // Int32.MinValue means that no group-end level has been recorded yet.
            _levelOfGroupEnd = Int32.MinValue;
            _isNotEnoughOutputTailGroupRow = false;
        }

        /// <summary>
        /// 此方法仅用于检查是否有死循环，调用方法：<br/>
        ///  ...<br/>
        ///  setRowCursorMemo(aRowIndex, true/false);<br/>
        ///  doSomething后需要翻页...待...<br/>
        ///  setRowCursorMemo(aRowIndex + 1, true/false);<br/>
        ///  ...<br/>
        ///  setRowCursorMemo(aRowIndex + 2, true);<br/>
        ///  如果没有成对地调用，导致参数为true的时候，aRowIndex没有改变，则将抛异常<br/>
        /// </summary>
        /// <param name="rowIndex">行</param>
        /// <param name="toCheck">true:检查是否死循环，当前行index没有变则会抛异常; false:不检查</param>
        public void setRowCursorMemo(int rowIndex, bool toCheck)
        {
            // With toCheck false the memo is overwritten without any check, so a caller can record
            // a row without risking the exception.
            if (toCheck)
            {
                // A memo of -1 means nothing has been recorded yet, so the first checked call
                // never throws. Calling (5,true) and then (5,true) throws; calling (5,true) and
                // then (6,true) passes.
                if (_rowCursorMemo != -1
                    && _rowCursorMemo == rowIndex)
                {
                    // The message is built from three localized resource strings followed by the
                    // offending row index.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(ResManager.LoadKDString("不可能总是这一行要求分页，会死循环的！", "002024030007213", SubSystemType.NotePrint));
                    sb.Append(ResManager.LoadKDString("这可能是模板设计不合理造成的，也可能是R1-Print引擎的错。", "002024030007216", SubSystemType.NotePrint));
                    sb.Append(ResManager.LoadKDString(" 行：", "002024030007219", SubSystemType.NotePrint));
                    sb.Append(rowIndex);
                    throw new Exception(sb.ToString());
                }
            }
            // The memo is updated only after the comparison, so the next call is checked against
            // this row.
            _rowCursorMemo = rowIndex;
        }

        /// <summary>
        /// 返回本次行游标
        /// </summary>
        /// <returns>行游标</returns>
        public int getRowCursorMemo()
        {
            return _rowCursorMemo;
        }

        /// <summary>
        /// 设置因明细行太高而放不下尾部分组行
        /// </summary>
        /// <param name="flag">true:是，false:否</param>
        public void setNotEnoughOutputTailGroupRow(bool flag)
        {
            _isNotEnoughOutputTailGroupRow = flag;
        }

        /// <summary>
        /// 是否因明细行太高而放不下尾部分组行
        /// </summary>
        /// <returns>true:尾部分组行放不下至少一个，false:全部尾部分组行放得下</returns>
        public bool isNotEnoughOutputTailGroupRow()
        {
            return _isNotEnoughOutputTailGroupRow;
        }

        /// <summary>
        /// 设置输出结束标志，决定PWCustomDataGrid.execute()的返回值(Grid是否已执行完)
        /// </summary>
        /// <param name="isEnd">true:执行完，false:没执行完</param>
        public void setOutputEnd(bool isEnd)
        {
            this._isEnd = isEnd;
        }

        /// <summary>
        /// Grid输出结束吗？调用这个方法之前，应先调用setOutputEnd(bool)设置标志
        /// </summary>
        /// <returns>true:执行完，false:没执行完</returns>
        public bool isOutputEnd()
        {
            return _isEnd;
        }

        // 仅用于初始化分组字段值
        private void initGroupRuntimeValue(PWCustomDataGrid grid)
        {
            ArrayList groupFields = new ArrayList();
            // Slot 0 is reserved with null, so real group fields take indexes 1 and up.
            groupFields.Add(null);
            int rowsCount = grid.getRowsCount();
            // Rows are scanned from the top and the scan stops at the first detail row. Every row
            // before that must be a PWGroupRow, because the cast requires it.
            for (int i = 0; i < rowsCount; i++)
            {
                AbstractPWDataGridRow row = grid.getRow(i);
                if (row is PWDetailRow)
                {
                    break;
                }
                String groupField = ((PWGroupRow)row).getGroupDesc().getGroupField();
                // Repeated group fields are kept once, in the order first seen. Group rows on A,
                // B, A followed by a detail row give [null, A, B], so the GroupRuntimeValue has
                // size 3.
                if (!groupFields.Contains(groupField))
                {
                    groupFields.Add(groupField);
                }
            }
            int groupFieldsCount = groupFields.Count;
            _groupRuntimeValue = new GroupRuntimeValue(groupFieldsCount);
            for (int i = 1; i < groupFieldsCount; i++)
            {
                _groupRuntimeValue.setGroupField(i, (String)groupFields[i]);
            }
            // Entries 1 to n-1 come from the list; entry 0 is set to null explicitly.
            _groupRuntimeValue.setGroupField(0, null);
        }

        /// <summary>
        /// 获取分组字段：此方法仅用于兼容旧代码
        /// </summary>
        /// <returns>分组字段值</returns>
        public GroupRuntimeValue getGroupRuntimeValue()
        {
            return _groupRuntimeValue;
        }

        /// <summary>
        /// 输出上个明细行对应的分组时，此方法返回上个明细行的分组级别
        /// </summary>
        /// <returns>上个明细行的分组级别</returns>
        public int getLevelOfGroupEnd()
        {
            return _levelOfGroupEnd;
        }

        /// <summary>
        /// 设置上个明细行的分组级别
        /// </summary>
        /// <param name="l"></param>
        public void setLevelOfGroupEnd(int l)
        {
            _levelOfGroupEnd = l;
        }

        /// <summary>
        /// Returns the live table rather than a copy. ResetState does not clear it, so its entries
        /// outlive a reset.
        /// </summary>
        public Hashtable getBackwardForwardCache()
        {
            return _backwardForwardStats;
        }

        public GroupPageNumberManager getGroupPageNumberManager()
        {
            return _groupPageNumberManager;
        }


        /// <summary>
        /// 重置Grid统计值和分组控制字段值，但仅控制引用数据，不清除REMAIN的数据(Details、ExcecutingLevel等)
        /// <br/><br/>
	    /// 使Grid进行第二次执行：
        /// 为了解决以前有Bug的数据回溯逻辑-引起的统计值偏差和控制参数偏差(如TemplateGroupId)
        /// <br/>
        /// 造成存在连次执行时，有重复计算的风险;
        /// </summary>
        public void christmas()
        {
            // Only raises the flag that isChristmas reports; no stat or group value is changed
            // here.
            _christmas = true;
        }

        public bool isChristmas()
        {
            return _christmas;
        }

        /// <summary>
        /// 请求Grid进行第二次执行
        /// </summary>
        public void requestSecondBirth()
        {
            _requestSecondBirth = true;
        }

        public void requestRelive()
        {
            _requestRelive = true;
        }

        /// <summary>
        /// 返回Grid的数据源
        /// </summary>
        public String SecondSpringDatasource()
        {
            // Reads the datasource from the grid on each call.
            return _grid.getDatasource();
        }

        /// <summary>
        /// 是否请求Grid进行第二次执行
        /// </summary>
        public bool IsRequestSecondBirth()
        {
            return _requestSecondBirth;
        }

        /// <summary>
        /// 用于执行时重置
        /// </summary>
        public void ResetState()
        {
            initState();
            // Clears the runtime group values; the group fields assigned in the constructor are
            // not rebuilt here.
            _groupRuntimeValue.clearValues();
            _christmas = false;
            _requestRelive = false;
            _requestSecondBirth = false;
            /* 为统计Grid的脉冲不重复累加 */
            int rowsCount = _grid.getRowsCount();
            // Covers every row, including detail rows and group rows.
            for (int i = 0; i < rowsCount; i++)
            {
                _grid.getRow(i).setOutputOnce(false);
            }
        }

        /// <summary>
        /// The dead flag is toggled only by Relive and Dead, and ResetState leaves it alone.
        /// </summary>
        public void Relive()
        {
            _isDead = false;
        }

        public void Dead()
        {
            _isDead = true;
        }

        public bool IsDead
        {
            get { return _isDead; }
        }

        public bool IsRequestRelive
        {
            get { return _requestRelive; }
        }
    }
}
