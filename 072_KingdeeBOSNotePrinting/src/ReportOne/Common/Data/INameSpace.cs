using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// The namespace a definition object belongs to; its text prefixes the object's full name.
    /// </summary>
    public interface INameSpace
    {
        string getString();
    }
}
