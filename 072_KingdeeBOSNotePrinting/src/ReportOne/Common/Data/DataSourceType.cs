using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// Kind of a data source node of a template: bill metadata, system parameters, workflow data,
    /// the common formulas, or a custom source.
    /// </summary>
    public enum DataSourceType
    {
        MetaData,
        SystemParameter,
        Workflow,
        CommonFormula,
        Custom
    }
}
