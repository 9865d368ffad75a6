/*
 * Wraps another data helper and blanks out field values while leaving navigation to the wrapped
 * one. Cursor movement, row counts, field metadata, permissions and the real field value are all
 * delegated to InnerDataHelper, so a report walks the same rows and layout but prints empty text.
 * Values requested through a widget output pass an empty string to that output, which can still
 * replace it.
 */
using System.Collections;
using System.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    internal class EmptyDataHelper : IDataHelper
    {
        /// <summary>
        /// Receives every delegated call; if it is null, each delegated member throws
        /// NullReferenceException.
        /// </summary>
        private readonly IDataHelper InnerDataHelper;

        public EmptyDataHelper(IDataHelper dataHelper)
        {
            this.InnerDataHelper = dataHelper;
        }

        public object GetFieldValue(string ds, string field)
        {
            // Plain lookups always yield an empty string, never the inner helper's value.
            return string.Empty;
        }

        public object GetFieldValue(string ds, string field, bool isMerged)
        {
            return null;
        }

        /// <summary>
        /// As in AbstractDataHelper, the public method only forwards to the Inner one.
        /// </summary>
        public object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            return GetFieldValueHandlerInner(ds, field, outputObj);
        }

        public object GetOriginalFieldValue(string ds, string field, int rowDiff)
        {
            return null;
        }

        public object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            // Without an output object the result is just the empty string.
            if (outputObj == null)
            {
                return string.Empty;
            }
            // The output object receives this helper as DataHelper and an empty FieldValue.
            // Whatever FieldValue it leaves in the argument is returned, so a handler may set its
            // own text or read rows through DataHelper.
            SetFieldValueArg outputObjArgs = new SetFieldValueArg { DataHelper = this, FieldValue = string.Empty };
            outputObj.SetFieldValue(outputObjArgs);
            return outputObjArgs.FieldValue;
        }

        /// <summary>
        /// Unlike GetFieldValue, this goes to the inner helper, so the actual value stays reachable
        /// through this wrapper.
        /// </summary>
        public object GetRealFieldValue(string ds, string field, bool isMerged)
        {
            return InnerDataHelper.GetRealFieldValue(ds, field, isMerged);
        }

        public object GetPreviousRowFieldValue(string ds, string field)
        {
            return InnerDataHelper.GetPreviousRowFieldValue(ds, field);
        }

        public object GetPropheticRowFieldData(string ds, string field)
        {
            return InnerDataHelper.GetPropheticRowFieldData(ds, field);
        }

        public bool IsNumberField(string ds, string field)
        {
            return InnerDataHelper.IsNumberField(ds, field);
        }

        public bool HasNext(string ds)
        {

            return InnerDataHelper.HasNext(ds);
        }

        public bool Next(string ds)
        {
            return InnerDataHelper.Next(ds);
        }

        public void SetStay(string ds, bool isStay)
        {
            InnerDataHelper.SetStay(ds, isStay);
        }

        public bool GetStay(string ds)
        {
            return InnerDataHelper.GetStay(ds);
        }

        public bool IsEOF(string ds)
        {
            return InnerDataHelper.IsEOF(ds);
        }

        public bool IsBOF(string ds)
        {
            return InnerDataHelper.IsBOF(ds);
        }

        public DataTable GetCurrentRowData(string ds)
        {
            return InnerDataHelper.GetCurrentRowData(ds);
        }

        public bool MoveCursor(string ds, int cursorIndex)
        {
            return InnerDataHelper.MoveCursor(ds, cursorIndex);
        }

        public bool HasPermission(string ds, string field)
        {
            return InnerDataHelper.HasPermission(ds, field);
        }

        public bool IsHeadOrSubHead(string ds)
        {
            return InnerDataHelper.IsHeadOrSubHead(ds);
        }

        public int GetCurrentPositon(string ds)
        {
            return InnerDataHelper.GetCurrentPositon(ds);
        }

        public int GetRowsCount(string ds)
        {
            return InnerDataHelper.GetRowsCount(ds);
        }

        public Hashtable GetFieldMapping(string ds)
        {
            return InnerDataHelper.GetFieldMapping(ds);
        }

        public bool IsContextRelative()
        {
            return InnerDataHelper.IsContextRelative();
        }

        public bool IsDataSourceEmpty(string dataSource)
        {
            return InnerDataHelper.IsDataSourceEmpty(dataSource);
        }
    }

}
