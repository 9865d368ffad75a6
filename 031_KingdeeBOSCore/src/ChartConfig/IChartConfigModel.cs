/*
 * Chart-configuration form model that exposes its current chart scheme entity and is disposable.
 */
namespace Kingdee.BOS.Core.ChartConfig
{
    using Kingdee.BOS.Core.DynamicForm;
    using System;

    public interface IChartConfigModel : IDynamicFormModel, IDisposable
    {
        ChartSchemeEntity SchemeEntity { get; }
    }
}
