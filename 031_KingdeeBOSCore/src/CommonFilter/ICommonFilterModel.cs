/*
 * Filter form model that exposes the general, quick and batch filter objects and the active scheme
 * entity. It also holds isolation-organization settings, given as a single id, a string of ids or
 * a list of ids.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using System;
    using System.Collections.Generic;

    public interface ICommonFilterModel : IDynamicFormModel, IDisposable
    {
        IFilterField GetFilterField(string key);

        FilterObject FilterObject { get; }

        QuickFilterObject QuickFilterObject { get; }

        BatchFilterObject BatchFilterObject { get; }

        long IsolationOrgId { get; set; }

        string MutilIsolationOrgIds { get; set; }

        bool ForbidCheckOrgsPermission { get; set; }

        /// <summary>
        /// This is the typed list form of the organizations, beside the single id and the string
        /// form above.
        /// </summary>
        List<long> IsolationOrgList { get; set; }

        /// <summary>
        /// 当前使用的过滤方案
        /// </summary>
        SchemeEntity SchemeEntity { get; }
    }
}
