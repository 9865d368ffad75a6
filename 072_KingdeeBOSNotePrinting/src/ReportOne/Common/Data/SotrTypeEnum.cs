using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// Sort order of a bound field.
    /// </summary>
    public enum SotrTypeEnum
    {
        NONE
    }
}
