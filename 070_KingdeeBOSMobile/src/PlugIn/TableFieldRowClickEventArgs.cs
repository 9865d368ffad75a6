/*
 * Arguments for a table-field row tap: the control key, row and value, plus the tapped column when
 * the caller supplies it.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
     public class TableFieldRowClickEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public int Row { get; private set; }

        public Object Value { get; private set; }

        /// <summary>The tapped column (005 XWFBillEntityDetailEdit opens files from its file column).</summary>
        public int Column { get; private set; }

        /// <summary>
        /// This overload leaves Column at 0, the same as a tap on the first column.
        /// </summary>
        public TableFieldRowClickEventArgs(string key, int row, Object value)
        {
            this.Key = key;
            this.Row = row;
            this.Value = value;
        }

        /// <summary>
        /// Chains to the three-argument constructor and then records the column.
        /// </summary>
        public TableFieldRowClickEventArgs(string key, int row, Object value, int column)
            : this(key, row, value)
        {
            this.Column = column;
        }
    }
}
