/*
 * Static facade over IWarnVeriableService for message and warning variables. It covers three
 * tasks: building the variable list from a warning solution's and a data source's BusinessInfo,
 * turning a receiver data string into display text, and converting form fields into variables.
 * Each method gets the service through ServiceFactory.GetService for the context, forwards its
 * arguments unchanged, and closes the service in a finally block. No state is kept between calls.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.ServiceHelper.Workflow
{
    /// <summary>
    /// 消息（预警）可用变量服务助手类
    /// </summary>
	public static class WarnVeriableServiceHelper
    {
        /// <summary>
        /// 获取可用变量集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="warnSolInfo"></param>
        /// <param name="warnDSInfo"></param>
        /// <param name="containsVeriables"></param>
        /// <param name="selectEntities"></param>
        /// <returns></returns>
        public static List<WarnMessageVeriable> GetVeriables(Context ctx,
            Core.Metadata.BusinessInfo warnSolInfo, Core.Metadata.BusinessInfo warnDSInfo,
            List<WarnMessageVeriable> containsVeriables, params string[] selectEntities)
        {
            // The service is obtained before the try block, so a failure here skips CloseService.
            IWarnVeriableService svr = ServiceFactory.GetService <IWarnVeriableService>(ctx);

            try
            {
                // selectEntities is a params array, so a caller who lists no entity keys passes an
                // empty array; containsVeriables goes through unchanged.
                return svr.GetVeriables(ctx, warnSolInfo, warnDSInfo, containsVeriables, selectEntities);
            }
            finally
            {
                // The result is computed before this finally block closes the service, and
                // exceptions from the call still reach the caller.
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 根据接收人数据串，获取可接阅用户显示文本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static string GetReceiversDisplayString(Context ctx, string inputData)
        {
            IWarnVeriableService svr = ServiceFactory.GetService<IWarnVeriableService>(ctx);

            try
            {
                // inputData is passed on unparsed; any decoding of the receiver string happens in
                // the service.
                return svr.GetReceiversDisplayString(ctx, inputData);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 根据指定的表单元素，转换成变量集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="form"></param>
        /// <param name="fields"></param>
        /// <param name="prefixKey"></param>
        /// <returns></returns>
        public static List<WarnMessageVeriable> ConvertToVeriables(Context ctx, Form form,
            List<Field> fields, string prefixKey = "")
        {
            IWarnVeriableService svr = ServiceFactory.GetService<IWarnVeriableService>(ctx);

            try
            {
                // The form, its field list and prefixKey are forwarded as they are; when the
                // caller omits prefixKey, its default value is passed.
                return svr.ConvertToVeriables(ctx, form, fields, prefixKey);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
