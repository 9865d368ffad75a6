/*
 * Bundles what a business extension service receives: the context, the full and partial business
 * info, the data objects, the service element and its custom parameters. Everything except Option
 * and FormOperation is fixed at construction; those two are left for the caller to set afterwards.
 * A single object is wrapped so that both constructors leave DataEntities as an array.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 业务扩展服务参数
    /// </summary>
    public class AppBusinessServiceArgs
    {
        /// <summary>
        /// Wraps the one object in an ExtendedDataEntity built with both indexes 0 and passes a
        /// one-element array to the main constructor, which then reads DataEntity back from that
        /// wrapper.
        /// </summary>
        public AppBusinessServiceArgs(Context ctx, BusinessInfo fullBusinessInfo, BusinessInfo info, DynamicObject dataObject, FormBusinessService service, Dictionary<string, object> custParams)
            : this(ctx, fullBusinessInfo, info, new ExtendedDataEntity[] { new ExtendedDataEntity(dataObject, 0, 0) }, service, custParams)
        {

        }

        public AppBusinessServiceArgs(Context ctx, BusinessInfo fullBusinessInfo, BusinessInfo info, ExtendedDataEntity[] dataObjects, FormBusinessService service, Dictionary<string, object> custParams)
        {            
            this.Context = ctx;
            BusinessInfo = info;
            FullBusinessInfo = fullBusinessInfo;
            DataEntities = dataObjects;
            // DataEntity is taken from the first element only; with a null or empty array it stays
            // null, while DataEntities keeps whatever was passed.
            if(dataObjects != null && dataObjects.Length>=1)
            {
                this.DataEntity = dataObjects.First().DataEntity;
            }
            FormBusinessService = service;            
            CustParams = custParams;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 提交选项，可以从中获取\传递提交时的自定义参数
        /// </summary>
        public OperateOption Option { get; set; }
        /// <summary>
        /// 完整业务对象
        /// </summary>
        public BusinessInfo FullBusinessInfo { get; private set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 数据实体
        /// </summary>
        public DynamicObject DataEntity { get; private set; }

        public ExtendedDataEntity[] DataEntities { get; private set; }

        /// <summary>
        /// 表单操作对象,插件开发时有很重要用途
        /// </summary>
        public FormOperation FormOperation { get; set; }

        /// <summary>
        /// 业务插件参数信息,只读，插件开发时有重要用途
        /// </summary>
        public FormBusinessService FormBusinessService { get; private set; }

        /// <summary>
        /// 业务插件自定参数,只读，插件开发时有重要用途
        /// </summary>
        public Dictionary<string, object> CustParams { get; private set; }
    }
}
