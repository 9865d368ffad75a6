/*
 * Shifts reads for one data source by one row while passing every other source straight to the
 * wrapped helper, so a grid row can read ahead or behind without moving the cursor. In previous
 * mode, a plain read of that source returns the row before the cursor, a previous-row read returns
 * null, and a look-ahead read returns the cursor row; next mode mirrors this. The wrapped helper
 * is taken from the execute helper when the wrapper is built, so the wrapper must be created
 * before it is itself swapped in, for example through DataHelperExchanger. Stepping or testing the
 * start of the shifted source is refused with an exception.
 */
using System;
using System.Collections;
using System.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    /// <summary>
    /// DataHelperWrapper包装类
    /// 根据不同的包装类型useSource和useNext来包装DataHelper
    /// 指定某个数据源，将数据源中的取值定向到上一行或者下一行数据
    /// 该类的示例用于WpDataGridRow预先以其显示的数据源进行取值时使用
    /// </summary>
    public class DataHelperWrapper: IDataHelper
    {
        /// <summary>
        /// 原始数据帮助类
        /// </summary>
        private IDataHelper _sourceDataHelper;
        /// <summary>
        /// 行数据定位方向，预读上一行数据或者预读下一行数据
        /// </summary>
        private bool _isPrevious;
        /// <summary>
        /// 指定的数据源
        /// </summary>
        private readonly string _ds;
        /// <summary>
        /// 表身单据体是否允许合并
        /// </summary>
        private bool _isMerged;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="source">原始数据帮助类IWidgetExecuteHelper</param>
        /// <param name="previous">列数据定位方向，true为预读上一行数据，false为预读下一行数据</param>
        /// <param name="ds">指定的数据源</param>
        public DataHelperWrapper(IWidgetExecuteHelper source, bool previous, string ds)
        {
            // The helper is captured once here. Later changes to source.DataHelper, including
            // installing this wrapper, do not change which helper is read.
            _sourceDataHelper = source.DataHelper;
            _isPrevious = previous;
            _ds = ds;
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="source">原始数据帮助类IWidgetExecuteHelper</param>
        /// <param name="ds">指定的数据源</param>
        public DataHelperWrapper(IWidgetExecuteHelper source, string ds)
            : this(source, true, ds)
        {
        }

        /// <summary>
        /// GetFieldValue重写，获取所指向行的字段值
        /// </summary>
        /// <param name="ds">数据源ID</param>
        /// <param name="field">字段名</param>
        /// <returns></returns>
        public object GetFieldValue(string ds, string field)
        {
            // Example: with the cursor on row 5 of _ds, previous mode returns row 4's value and
            // next mode returns row 6's value. Other sources read their own current row unchanged.
            if (_ds == ds)
            {
                if (_isPrevious)
                {
                    return _sourceDataHelper.GetPreviousRowFieldValue(ds, field);
                }
                else
                {
                    return _sourceDataHelper.GetPropheticRowFieldData(ds, field);
                }
            }
            else
            {
                return _sourceDataHelper.GetFieldValue(ds, field);
            }
        }

        public object GetFieldValue(string ds, string field, bool isMerged)
        {
            return null;
        }

        public object GetRealFieldValue(string ds, string field, bool isMerged)
        {
            return null;
        }

        public object GetPreviousRowFieldValue(string ds, string field)
        {
            if (_ds == ds)
            {
                // Two rows behind the cursor is not offered, so the shifted previous row is
                // reported as null.
                if (_isPrevious)
                {
                    return null;
                }
                else
                {
                    // In next mode, the row before the shifted row is the cursor row itself.
                    return _sourceDataHelper.GetFieldValue(ds, field);
                }
            }
            else
            {
                return _sourceDataHelper.GetPreviousRowFieldValue(ds, field);
            }
        }

        public object GetPropheticRowFieldData(string ds, string field)
        {
            if (_ds == ds)
            {
                if (_isPrevious)
                {
                    // In previous mode, the row after the shifted row is the cursor row itself.
                    return _sourceDataHelper.GetFieldValue(ds, field);
                }
                else
                {
                    // Two rows ahead of the cursor is not offered, so null is returned.
                    return null;
                }
            }
            else
            {
                return _sourceDataHelper.GetPropheticRowFieldData(ds, field);
            }
        }

        public bool IsNumberField(string ds, string field)
        {
            return _sourceDataHelper.IsNumberField(ds, field);
        }

        public bool HasNext(string ds)
        {
            // Navigation on the shifted source throws. Callers must not step or test that source
            // through this wrapper.
            if (_ds == ds)
            {
                throw new Exception("UnsupportedOperate");
            }
            return _sourceDataHelper.HasNext(ds);
        }

        public bool Next(string ds)
        {
            if (_ds == ds)
            {
                throw new Exception("UnsupportedOperate");
            }
            return _sourceDataHelper.Next(ds);
        }

        public void SetStay(string ds, bool isStay)
        {
            _sourceDataHelper.SetStay(ds, isStay);
        }

        public bool GetStay(string ds)
        {
            return _sourceDataHelper.GetStay(ds);
        }

        public bool IsEOF(string ds)
        {
            if (_ds == ds)
            {
                // In next mode, the shifted row is past the end exactly when the source has no
                // next row, for example when the cursor is on the last row.
                if (!_isPrevious)
                {
                    return !_sourceDataHelper.HasNext(ds);
                }
            }
            return _sourceDataHelper.IsEOF(ds);
        }

        public bool IsBOF(string ds)
        {
            if (_ds == ds)
            {
                throw new Exception("UnsupportedOperate");
            }
            return _sourceDataHelper.IsBOF(ds);
        }

        /// <summary>
        /// Example: a source cursor at 5 on the shifted source is reported as 4 in previous mode
        /// and as 6 in next mode.
        /// </summary>
        public int GetCurrentPositon(string ds)
        {
            int pos = _sourceDataHelper.GetCurrentPositon(ds);
            if (_ds == ds)
            {
                if (_isPrevious)
                {
                    return pos - 1;
                }
                else
                {
                    return pos + 1;
                }
            }
            else
            {
                return pos;
            }
        }

        public bool IsContextRelative()
        {
            return _sourceDataHelper.IsContextRelative();
        }

        public int GetRowsCount(string ds)
        {
            return _sourceDataHelper.GetRowsCount(ds);
        }

        public Hashtable GetFieldMapping(string ds)
        {
            // A failing mapping lookup is swallowed and reported as null.
            try
            {
                return _sourceDataHelper.GetFieldMapping(ds);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SetIsMerged(bool isMerged)
        {
            _isMerged = isMerged;
        }

        public DataTable GetCurrentRowData(string ds)
        {
            return _sourceDataHelper.GetCurrentRowData(ds);
        }

        /// <summary>
        /// Only the shifted source's cursor is forwarded. Moving it changes which rows the shifted
        /// reads return.
        /// </summary>
        public bool MoveCursor(string ds, int cursorIndex)
        {
            if (ds == _ds)
            {
                return _sourceDataHelper.MoveCursor(ds, cursorIndex);
            }
            return false;
        }

        /// <summary>
        /// Permissions are asked of the wrapped helper, for the shifted source and every other one.
        /// </summary>
        public bool HasPermission(string ds, string field)
        {
            if (ds == _ds)
            {
                return _sourceDataHelper.HasPermission(ds, field);
            }
            return _sourceDataHelper.HasPermission(ds, field);
        }

        public bool IsHeadOrSubHead(string ds)
        {
            if (_sourceDataHelper == null) return false;
            return _sourceDataHelper.IsHeadOrSubHead(ds);
        }

        /// <summary>
        /// 非表头字段数据处理方法，处理值后返回合并前数据
        /// </summary>
        /// <param name="ds">数据源ID</param>
        /// <param name="field">字段名</param>
        /// <param name="outputObj">字段输出对象</param>
        /// <returns></returns>
        public object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // When the wrapped helper is the engine's own DataHelper type and it marks this output
            // object for first-row output, that first-row value is returned without any row shift.
            var dataHelper = _sourceDataHelper as R1PrintEngine.DataHelper;
            if(dataHelper != null && dataHelper.IsOutputFirstRow(outputObj))
            {
                return dataHelper.OutputFirstRow(ds, field, outputObj);
            }
            return GetFieldValueHandlerInner(ds, field, outputObj);
        }


        public object GetOriginalFieldValue(string ds, string field, int rowDiff)
        {
            // The row offset moves by one for the shifted source: rowDiff 0 becomes -1 in previous
            // mode and 1 in next mode.
            if (_ds == ds)
            {
                if (_isPrevious)
                {
                    return _sourceDataHelper.GetOriginalFieldValue(ds, field, rowDiff-1);
                }
                else
                {
                    return _sourceDataHelper.GetOriginalFieldValue(ds, field, rowDiff+1);
                }
            }
            else
            {
                return _sourceDataHelper.GetOriginalFieldValue(ds, field, rowDiff);
            }
        }

        public bool IsDataSourceEmpty(string dataSource)
        {
            if (dataSource == _ds)
            {
                return _sourceDataHelper.IsDataSourceEmpty(dataSource);
            }
            return true;
        }

        public object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // Without a wrapped helper there is nothing to read, so null is returned.
            if (_sourceDataHelper == null)
            {
                return null;
            }
            if (_ds == ds)
            {
                if (_isPrevious)
                {
                    object val = _sourceDataHelper.GetPreviousRowFieldValue(ds, field);
                    if (outputObj != null)
                    {
                        // The value passes through the output object with this wrapper as
                        // DataHelper, so its formatting sees the shifted rows. The possibly
                        // changed FieldValue is then returned.
                        var arg = new SetFieldValueArg()
                        {
                            DataHelper = this,
                            FieldValue = val
                        };
                        outputObj.SetFieldValue(arg);

                        return arg.FieldValue;
                    }
                    return val;
                }
                else
                {
                    object val = _sourceDataHelper.GetPropheticRowFieldData(ds, field);
                    if (outputObj != null)
                    {
                        var arg = new SetFieldValueArg()
                        {
                            DataHelper = this,
                            FieldValue = val
                        };
                        outputObj.SetFieldValue(arg);

                        return arg.FieldValue;
                    }
                    return val;
                }
            }
            else
            {
                // Other sources go unshifted through the wrapped helper's own handler.
                return _sourceDataHelper.GetFieldValueHandler(ds, field, outputObj);
            }
        }
    }
}
