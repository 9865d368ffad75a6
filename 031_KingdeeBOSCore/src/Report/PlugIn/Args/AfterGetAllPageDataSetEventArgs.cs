/*
 * Event data carrying the DataSet gathered after all pages are read. DS has no setter and is fixed
 * by the constructor, though the DataSet itself can still be changed.
 */
using System;
using System.Data;

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class AfterGetAllPageDataSetEventArgs : EventArgs
    {
        public AfterGetAllPageDataSetEventArgs(DataSet ds)
        {
            this._ds = ds;
        }

        public DataSet DS
        {
            get
            {
                return this._ds;
            }
        }

        private DataSet _ds;
    }
}
