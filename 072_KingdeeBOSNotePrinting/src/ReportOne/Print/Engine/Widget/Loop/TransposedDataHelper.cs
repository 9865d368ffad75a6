/*
 * Serves transposed rows to print widgets through the IDataHelper interface, backed by one
 * R1PDataVisitor built from a row set and a data list. Most methods ignore the data source name
 * and act on that single visitor; only IsHeadOrSubHead and IsDataSourceEmpty pass the name on.
 * Many calls catch every exception and return null, false or -1, so callers cannot tell a failure
 * from an empty result. Field reads move off the before-first position automatically when the data
 * has changed. GetFieldValueHandler lets the widget that asked for a value adjust it before it is
 * returned.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop
{
    internal class TransposedDataHelper : IDataHelper
    {
        /// <summary>
        /// Holds all cursor and stay state; it is shared by every data source name passed in.
        /// </summary>
        private R1PDataVisitor _dataVisitor;

        private bool _isMerged;

        public TransposedDataHelper(DynamicObjectCollection rowSet, IList datas)
        {
            try
            {
                _dataVisitor = R1PDataVisitor.Create(rowSet, datas);
            }
            catch (Exception)
            {
                // Any failure while building the visitor is replaced by this generic exception,
                // and the original exception is not kept.
                throw new Exception("Create transpose data error.");
            }
        }

        public int GetCurrentPositon(string ds)
        {
            return _dataVisitor.GetCurrentPositon();
        }

        public object GetFieldValue(string ds, string field)
        {
            try
            {
                // The first read after the data changes moves the cursor from before the first row
                // onto the first row, so the read returns that row rather than failing. Later
                // reads do not move the cursor.
                if (_dataVisitor.IsBOF() && _dataVisitor.IsDataChanged)
                {
                    _dataVisitor.Next();
                }
                return _dataVisitor.GetFieldData(field);
            }
            catch (Exception)
            {
                // A missing field and a real null value both reach the caller as null.
                return null;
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

        public object GetOriginalFieldValue(string ds, string field, int rowDiff)
        {
            // This read advances from the before-first position in the same way as GetFieldValue.
            // It has no try block, so visitor exceptions reach the caller.
            if (_dataVisitor.IsBOF() && _dataVisitor.IsDataChanged)
            {
                _dataVisitor.Next();
            }
            return _dataVisitor.GetOriginalFieldData(field, rowDiff);
        }

        public object GetPreviousRowFieldValue(string ds, string field)
        {
            try
            {
                return _dataVisitor.GetPreviousRowFieldData(field);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object GetPropheticRowFieldData(string ds, string field)
        {
            try
            {
                return _dataVisitor.GetPropheticRowFieldData(field);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool HasNext(string ds)
        {
            try
            {
                return _dataVisitor.HasNext();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsBOF(string ds)
        {
            try
            {
                return _dataVisitor.IsBOF();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsEOF(string ds)
        {
            try
            {
                return _dataVisitor.IsEOF();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsNumberField(string ds, string field)
        {
            try
            {
                Type fieldType = _dataVisitor.GetFieldType(field);
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public bool Next(string ds)
        {
            try
            {
                // A failure to advance looks the same as reaching the end of the rows.
                return _dataVisitor.Next();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SetStay(string ds, bool isStay)
        {
            // The stay flag is stored on the single visitor, so setting it for one data source
            // name sets it for all of them.
            _dataVisitor.IsStay = isStay;
        }

        public bool GetStay(string ds)
        {
            return _dataVisitor.IsStay;
        }

        public bool IsContextRelative()
        {
            return true;
        }

        public int GetRowsCount(string ds)
        {
            try
            {
                return _dataVisitor.GetRowsCount();
            }
            catch (Exception)
            {
                // -1 marks a failed count, which is different from an empty set that returns 0.
                return -1;
            }
        }

        public Hashtable GetFieldMapping(string ds)
        {
            try
            {
                return _dataVisitor.GetFieldMapping();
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

        public System.Data.DataTable GetCurrentRowData(string ds)
        {
            return _dataVisitor.GetCurrentRowData();
        }

        public bool MoveCursor(string ds, int cursorIndex)
        {
            try
            {
                return _dataVisitor.MoveCursor(cursorIndex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool HasPermission(string ds, string field)
        {
            return _dataVisitor.HasPermission(field);
        }

        public bool IsHeadOrSubHead(string ds)
        {
            // Returns false when the visitor has no data provider, instead of dereferencing null.
            if (_dataVisitor.GetDataProvider() == null)
                return false;
            return _dataVisitor.GetDataProvider().IsBillHeadOrSubBillHead(ds);
        }

        public object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            return this.GetFieldValueHandlerInner(ds, field, outputObj);
        }

        public bool IsDataSourceEmpty(string dataSource)
        {
            return _dataVisitor.IsDataSourceEmpty(dataSource);
        }
        public object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // The raw value is read first. The output widget's SetFieldValue then receives it
            // inside a SetFieldValueArg and may replace arg.FieldValue; whatever it leaves there
            // is returned. PWCurrency passes itself as the widget.
            object fieldValue = this.GetFieldValue(ds, field);
            if (outputObj != null)
            {
                SetFieldValueArg setFieldValueArg = new SetFieldValueArg
                {
                    DataHelper = this,
                    FieldValue = fieldValue
                };
                outputObj.SetFieldValue(setFieldValueArg);
                return setFieldValueArg.FieldValue;
            }
            return fieldValue;
        }
    }
}
