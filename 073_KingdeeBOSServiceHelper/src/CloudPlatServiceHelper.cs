/*
 * Static wrappers over ICloudPlatServcie cover cloud-platform authentication, sending, reading and
 * updating forum tips, and help-assistant and online-tips lookups. Each call gets a service
 * instance for the Context from ServiceFactory, forwards its arguments unchanged, returns the
 * service result as is and closes the instance in finally. The methods share no fields, so nothing
 * in this class requires a call order. ReadTips and ReadAllTips also pass the caller's
 * IDynamicFormView through to the service.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.CloudPlat;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using Kingdee.BOS.BusinessEntity.OnLineTips;

namespace Kingdee.BOS.ServiceHelper
{
    public class CloudPlatServiceHelper
    {
        /// <summary>
        /// prod_inst_code and uid are handed to the service unchanged, and the VelvaLiaAuthResult
        /// arrives wrapped in ResultInfo.
        /// </summary>
        public static ResultInfo<VelvaLiaAuthResult> Authentication(Context ctx,string prod_inst_code,string uid )
        {
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.Authentication(ctx,prod_inst_code,uid);
            }
            finally
            {
                // CloseService runs both on a normal return and when Authentication throws.
                // Because GetService sits outside the try, a failure there skips it.
                ServiceFactory.CloseService(cps);
            }
        }
        
        public static ResultInfo<ForumTopicResult> SendTips(Context ctx, ForumTopicInfo topicinfo)
        {
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                // topicinfo is sent as given, and the ForumTopicResult wrapper comes back without
                // any inspection here.
                return cps.SendTips(ctx,topicinfo);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        public static ResultInfo<ForumTopicResult> UpdateTopicState(Context ctx,ForumTopicList topiclistinfo)
        {
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.UpdateTopicState(ctx,topiclistinfo);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// The caller's form view is forwarded together with authcode and tid, and no argument is
        /// checked here.
        /// </summary>
        public static ResultInfo<ForumTopicResult> ReadTips(Context ctx, IDynamicFormView view,string authcode, string tid)
        {
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.ReadTips(ctx,view, authcode, tid);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// Differs from ReadTips only in passing redirecturl where ReadTips passes a single tid.
        /// </summary>
        public static ResultInfo<ForumTopicResult> ReadAllTips(Context ctx, IDynamicFormView view, string authcode, string redirecturl)
        {
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.ReadAllTips(ctx, view, authcode, redirecturl);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// 更新帮助助理
        /// </summary>
        public static HelpAssistantResult<List<HelpAssistantantInfo>> UpdateHelpAssistInfo(Context ctx, HelpAssistantRequestInfo request)
        {
            // The request object goes to the service as is, and the list inside the returned
            // HelpAssistantResult comes straight from the service.
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.UpdateHelpAssistInfo(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// 更新帮助助理新模块红点提醒
        /// </summary>
        public static HelpAssistantResult<List<NewHelperRedInfo>> GetNewHelperRed(Context ctx, HelpAssistantRequestInfo request)
        {
            // Takes the same HelpAssistantRequestInfo type as UpdateHelpAssistInfo but returns
            // NewHelperRedInfo entries.
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.GetNewHelperRed(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// 更新当前业务的几个引导内容
        /// </summary>
        public static HelpAssistantResult<List<OnLineTipsInfo>> UpdateOnLineTipsInfo(Context ctx, OnLineTipsRequestInfo request)
        {
            // The OnLineTipsRequestInfo is forwarded untouched, and the OnLineTipsInfo list is
            // returned without filtering.
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.UpdateOnLineTipsInfo(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }

        /// <summary>
        /// 获取当前业务场景支持的模式以及场景文本
        /// </summary>
        public static HelpAssistantResult<List<OnLineTipsMouldInfo>> UpdateOnLineTipsMouldInfo(Context ctx, OnLineTipsRequestInfo request)
        {
            // Uses the same OnLineTipsRequestInfo as UpdateOnLineTipsInfo and differs only in the
            // service method called and the result type.
            ICloudPlatServcie cps = ServiceFactory.GetService<ICloudPlatServcie>(ctx);
            try
            {
                return cps.UpdateOnLineTipsMouldInfo(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(cps);
            }
        }
    }
}
