/*
 * Base class for data helpers that wrap another IDataHelper and pass calls on to it. Most members
 * forward straight to the wrapped source, and many are virtual, so a subclass overrides just the
 * calls it wants to change. Field lookups through a widget output go from GetFieldValueHandler to
 * GetFieldValueHandlerInner, then to the source's own GetFieldValueHandler.
 */
using System.Collections;
using System.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    public abstract class AbstractDataHelper : IDataHelper
    {
        /// <summary>
        /// input data helper
        /// </summary>
        private IDataHelper _source;
        private bool _isMerged = false;

        /// <summary>
        /// Leaves the source null. Forwarding members then throw NullReferenceException, except
        /// IsHeadOrSubHead and IsDataSourceEmpty, which return false, and
        /// GetFieldValueHandlerInner, which returns null.
        /// </summary>
        public AbstractDataHelper()
        {
        }

        /// <summary>
        /// Wraps source; every forwarded call reaches it unchanged.
        /// </summary>
        public AbstractDataHelper(IDataHelper source)
        {
            _source = source;
        }

        public virtual object GetFieldValue(string ds, string field)
        {
            return _source.GetFieldValue(ds, field);
        }

        public object GetFieldValue(string ds, string field, bool isMerged)
        {
            return null;
        }

        public object GetOriginalFieldValue(string ds, string field, int rowDiff)
        {
            return null;
        }

        /// <summary>
        /// Returns null unless a subclass overrides it; it does not consult the source.
        /// </summary>
        public virtual object GetRealFieldValue(string ds, string field, bool isMerged)
        {
            return null;
        }

        public virtual object GetPreviousRowFieldValue(string ds, string field)
        {
            return _source.GetPreviousRowFieldValue(ds, field);
        }

        public virtual object GetPropheticRowFieldData(string ds, string field)
        {
            return _source.GetPropheticRowFieldData(ds, field);
        }

        public virtual bool IsNumberField(string ds, string field)
        {
            return _source.IsNumberField(ds, field);
        }

        public virtual bool HasNext(string ds)
        {
            return _source.HasNext(ds);
        }

        public virtual bool Next(string ds)
        {
            return _source.Next(ds);
        }

        /// <summary>
        /// SetStay and GetStay are not virtual, so subclasses cannot change how the stay flag
        /// reaches the source.
        /// </summary>
        public void SetStay(string ds, bool isStay)
        {
            _source.SetStay(ds, isStay);
        }

        public bool GetStay(string ds)
        {
            return _source.GetStay(ds);
        }

        public virtual bool IsEOF(string ds)
        {
            return _source.IsEOF(ds);
        }

        public virtual bool IsBOF(string ds)
        {
            return _source.IsBOF(ds);
        }

        public virtual int GetCurrentPositon(string ds)
        {
            return _source.GetCurrentPositon(ds);
        }

        public virtual bool IsContextRelative()
        {
            return _source.IsContextRelative();
        }

        public virtual int GetRowsCount(string ds)
        {
            return _source.GetRowsCount(ds);
        }

        public virtual Hashtable GetFieldMapping(string ds)
        {
            return _source.GetFieldMapping(ds);
        }

        /// <summary>
        /// Only records the flag on this instance; it is not passed to the source.
        /// </summary>
        public virtual void SetIsMerged(bool isMerged)
        {
            _isMerged = isMerged;
        }

        public virtual DataTable GetCurrentRowData(string ds)
        {
            return _source.GetCurrentRowData(ds);
        }

        public bool MoveCursor(string ds, int cursorIndex)
        {
            return _source.MoveCursor(ds, cursorIndex);
        }

        public bool HasPermission(string ds, string field)
        {
            return _source.HasPermission(ds, field);
        }

        public bool IsHeadOrSubHead(string ds)
        {
            return _source == null ? false : _source.IsHeadOrSubHead(ds);
        }

        /// <summary>
        /// Overriding this method changes the entry point, while overriding the Inner method
        /// changes only the lookup; by default the lookup asks the source for its handler result.
        /// </summary>
        public virtual object GetFieldValueHandler(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            return GetFieldValueHandlerInner(ds, field, outputObj);
        }

        public bool IsDataSourceEmpty(string dataSource)
        {
            return _source == null ? false : _source.IsDataSourceEmpty(dataSource);
        }

        /// <summary>
        /// A missing source yields null here rather than an exception.
        /// </summary>
        public virtual object GetFieldValueHandlerInner(string ds, string field, IWidgetFieldOutPut outputObj)
        {
            if (_source == null)
                return null;

            return _source.GetFieldValueHandler(ds, field, outputObj);
        }
    }
}
