/*
 * Runs the audit status change for the bills named in a web-service request. The status-convert
 * item supplies IdeaKey, which decides whether the request's Idea value is passed along. The
 * two-item parameter list then goes to ExecuteStatusConvert.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 审核操作类
    /// 在某些特殊情况下，需要使用这种操作方式，对应界面上的什么按钮，是从单据状态转换元数据定义来决定的（在开发时自定义按钮增加单据状态过程），而不是从基础资料中去控制
    /// </summary>
    public class Audit : AbstractStatusConvert
    {
        /// <summary>
        /// 执行服务逻辑
        /// </summary>
        /// <returns></returns>
        public override void Execute()
        {
            // The form operation's parameter is cast to StatusConvertItem; IdeaKey on it controls
            // the second parameter.
            BOS.Core.Metadata.StatusElement.StatusConvertItem status =
                ServiceContext.FormOperation.Parmeter as StatusConvertItem;
            List<Object> paras = new List<object>();
            // The first parameter is always the literal "1".
            paras.Add("1");
            if (!string.IsNullOrEmpty(status.IdeaKey))
            {
                DTOProperty dtoProperty = ServiceContext.ServiceModel.RequestDTOType["Idea"];
                // With an IdeaKey set, the second parameter is the request's Idea value; without
                // one it is an empty string.
                paras.Add(dtoProperty.GetValue(ServiceContext.RequestDTO));
            }
            else
            {
                paras.Add("");
            }
            this.ServiceContext.OperationResult = this.ExecuteStatusConvert(paras);  
        }


    }
}
