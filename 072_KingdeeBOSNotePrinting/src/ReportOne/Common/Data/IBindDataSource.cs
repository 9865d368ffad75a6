using System;
using System.Collections;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// The data source an element is bound to and the data types it accepts.
    /// </summary>
    public interface IBindDataSource
    {
        String GetDs();
        bool IsTypeSupport(String typeName);
        void SetDs(String ds);
    }
}
