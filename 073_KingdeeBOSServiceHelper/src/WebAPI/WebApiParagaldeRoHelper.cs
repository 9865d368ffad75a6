/*
 * Produces Web API parameter explanations for a form operation. GetExplanByOperationNumber loads
 * the cached form metadata and resolves the operation ID from its number. It then creates the
 * designer class registered for that operation, has it build a ForgaldeRoModel, and explains that
 * model's request DTO type. The result is the remark list collected on the WebApiParam instance.
 * GetExplan runs only the last explanation step for a model the caller already has, and returns
 * its string directly.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.ServiceHelper.Permission;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.DataEntity.Metadata.Service;


namespace Kingdee.BOS.ServiceHelper.WebAPI
{
    /// <summary>
    /// WebAPI参数分析公共类
    /// </summary>
	public class WebApiParagaldeRoHelper
    {
        /// <summary>
        /// 获取参数解释信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="opNumber"></param>
        /// <returns></returns>
        public static List<APIParamEntity> GetExplanByOperationNumber(Context ctx, string formId, string opNumber)
        { 
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
            WebApiParam service = new WebApiParam();
            // The operation ID is resolved against the form's BusinessInfo and then used for the
            // designer lookup, the designer's OperationId and the explanation call.
            int opId = service.GetOperationId(opNumber, meta.BusinessInfo);

            // No designer arguments are built, so CreateServiceModel below receives null.
            ServiceDesignParameter designerArgs = null;
            string designerClass = service.GetdesignerClass(ctx, opNumber, opId);
            // The designer class name becomes a Type, which is instantiated through its
            // parameterless constructor; the as cast gives null if the object is not an
            // OperationWebServiceDesigner.
            Type t = TypesContainer.GetOrRegister(designerClass);
            OperationWebServiceDesigner svcDesigner = Activator.CreateInstance(t) as OperationWebServiceDesigner;
            // OperationId and IsWebApi are set before CreateServiceModel is called, so the
            // designer has both when it builds the model.
            svcDesigner.OperationId = opId.ToString();
            svcDesigner.IsWebApi = true;

            ForgaldeRoModel serviceModel = svcDesigner.CreateServiceModel(ctx, meta, designerArgs) as ForgaldeRoModel;
            bool isSE = false;
            // A null context counts as not standard edition, which leads to the GetExplan branch.
            if (ctx != null && ctx.IsStandardEdition())
            {
                isSE = true;
            }
            if (isSE)
            {
                // The string returned here is discarded; this method's result is read afterwards
                // from GetRemarkParamkList on the same WebApiParam instance.
                service.GetExplanIgnoreOrg(serviceModel.RequestDTOType, opId);
            }
            else
            {
                service.GetExplan(serviceModel.RequestDTOType, opId);
            }

            return service.GetRemarkParamkList();
        }

        /// <summary>
        /// 获取参数解释信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="forgaldeRoModel"></param>
        /// <param name="opId"></param>
        /// <param name="isStandardEdition"></param>
        /// <returns></returns>
        public static string GetExplan(Context ctx, ForgaldeRoModel forgaldeRoModel, int opId, bool isStandardEdition = true)
        {
            WebApiParam service = new WebApiParam();
            // isStandardEdition defaults to true, so a caller that omits it gets the
            // GetExplanIgnoreOrg variant.
            if (isStandardEdition)
            {
                return service.GetExplanIgnoreOrg(forgaldeRoModel.RequestDTOType, opId);
            }
            else
            {
                return service.GetExplan(forgaldeRoModel.RequestDTOType, opId);
            }
        }
    }
}
