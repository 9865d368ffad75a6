using System;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// A named definition object of the data model (name, alias and its properties).
    /// </summary>
    public interface IDefObj
    {
        string Alias { get; set; }
        System.Collections.IDictionary GetProperties();
        string Name { get; set; }
    }
}
