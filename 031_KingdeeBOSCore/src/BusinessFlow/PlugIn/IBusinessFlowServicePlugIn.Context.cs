/*
 * Declares the part of the partial server-side business-flow plug-in interface that holds its
 * working state: the context, business metadata, link entity, data objects, operation number and
 * operate options.
 */
using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn
{
    /// <summary>
    /// 业务流程服务端插件接口
    /// </summary>
    public partial interface IBusinessFlowServicePlugIn
    {
        Context Context { get; }

        BusinessInfo BusinessInfo { get; }

        LinkEntity LinkEntity { get; }

        DynamicObject[] DynamicObjects { get; set; }

        string OperationNumber { get; set; }

        OperateOption OperateOption { get; set; }

        /// <summary>
        /// Context, BusinessInfo and LinkEntity have no setters in this interface, so this method
        /// is the member here that supplies all three together; the other three properties are set
        /// directly.
        /// </summary>
        void SetContext(Context ctx, BusinessInfo businessInfo, LinkEntity linkEntity);
    }
}
