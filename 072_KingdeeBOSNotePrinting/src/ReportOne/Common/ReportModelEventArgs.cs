/*
 * Event data carrying a property name with its old and new values; all three are set once by the
 * constructor and are read-only afterwards.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common
{
    public class ReportModelEventArgs : EventArgs
    {
        public string PropertyName { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }

        public ReportModelEventArgs(string properyName, object oldValue, object newValue)
        {
            PropertyName = properyName;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
