/*
 * Forwards operation-type message template work to the IMsgTemplateOperateKDParseService contract,
 * which each method obtains from ServiceFactory. Each of the three static methods gets its own
 * service instance for the given context and makes exactly one call, passing the arguments
 * unchanged. It then releases the instance in a finally block, so no service object is shared
 * between calls and no call order is required.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
	/// <summary>
	/// 操作类消息模板解析服务辅助类
	/// </summary>
	public  class MsgTemplateOperateKDParseServiceHelper
    {
		/// <summary>
		/// 获取操作类消息模板(云朵模板类)
		/// </summary>
        public static List<YunYingKDMsgTemplateModel> GetOperateKdMsgTemplateModel(Context ctx)
        {
			IMsgTemplateOperateKDParseService service = ServiceFactory.GetService<IMsgTemplateOperateKDParseService>(ctx);
            try
            {
				return service.GetOperateKdMsgTemplateModel(ctx);
            }
            finally
            {
				ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
        /// 创建消息模板数据包
		/// </summary>
        public static DynamicObject CreateMsgTemplateDataPackage(Context ctx, YunYingKDMsgTemplateModel msgTemplateModel, FormMetadata metaData)
        {
			// The metadata and template model are passed through untouched; the data package is
			// built entirely inside the service and returned exactly as the service produced it.
			IMsgTemplateOperateKDParseService service = ServiceFactory.GetService<IMsgTemplateOperateKDParseService>(ctx);
            try
            {
				return service.CreateMsgTemplateDataPackage(ctx, msgTemplateModel, metaData);
            }
            finally
            {
				ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
        /// 测试解析
        /// </summary>
        public static void TestParse(Context ctx)
        {
            // Nothing is returned, so the caller sees only what the service does or throws; the
            // finally block still closes the service when the call fails.
            IMsgTemplateOperateKDParseService service = ServiceFactory.GetService<IMsgTemplateOperateKDParseService>(ctx);
            try
            {
                service.TestParse(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
