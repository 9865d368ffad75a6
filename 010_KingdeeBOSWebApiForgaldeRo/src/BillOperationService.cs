/*
 * Runs one named bill operation through the web-service path and returns its response.
 * ExecuteOperation builds an import view in ADDNEW status, creates the operation service from the
 * operation id, and gives it the raw request string. It returns the response the service set, or,
 * if none was set, wraps the operation result in a {"Result": {...}} envelope. Successful
 * operations whose definition asks for it also write an operation log entry.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    internal class BillOperationService
    {
        private Context _ctx;

        private FormMetadata _metadata;

        public BillOperationService(Context ctx, FormMetadata metadata)
        {
            _ctx = ctx;
            _metadata = metadata;
            
        }

        public object ExecuteOperation(FormOperation op, string data)
        {
            // The context is marked as an API call on every call, before the view and the
            // operation use it.
            _ctx.ServiceType = WebType.Api;

            Dictionary<string, object> responseData = new Dictionary<string, object>();
            Dictionary<string, object> rd = new Dictionary<string, object>
            {
                { "Result", responseData }
            };


            try
            {
                BillOpenParameter formOpenParameter = CreateOpenParameter(OperationStatus.ADDNEW);

                IResourceServiceProvider forgaldeRoProvider = _metadata.BusinessInfo.GetForm().GetForgaldeRoProvider(true);

                string viewString = "Kingdee.BOS.Web.Import.ImportBillView,Kingdee.BOS.Web";
                Type type = Type.GetType(viewString);
                IDynamicFormView view = (IDynamicFormView)Activator.CreateInstance(type);

                ((IDynamicFormViewService)view).Initialize(formOpenParameter, forgaldeRoProvider);

                DynamicServiceModel serviceModel = new DynamicServiceModel();

                // The operation service is chosen by the operation's id; if the created instance
                // does not implement IOperationWebService, the cast throws and the catch below
                // reports it.
                IOperationWebService billOperation = (IOperationWebService)OperationTypeContainer.CreateInstance(op.OperationId);

                WebServiceContext context = new WebServiceContext(view, serviceModel, data, op);

                billOperation.Initialize(context);
                // ResponseDTO is reset to empty after Initialize, so an empty value after Execute
                // means the operation left building the response to this method.
                context.ResponseDTO = string.Empty;
                billOperation.Execute();

                // ResponseStatus is added only when there is an operation result, so the envelope
                // can be returned with an empty Result.
                if (context.ResponseDTO.ToString() == string.Empty)
                {
                    if (context.OperationResult != null)
                    {
                        responseData.Add("ResponseStatus", ResultConvertor.ResultConvert(context.OperationResult));
                    }

                    context.ResponseDTO = rd;
                }

                // The log is written only for a successful result when the operation's
                // WriteOperateLog is set; the primary key of the first operate result, if there is
                // one, is recorded.
                if (context.OperationResult != null
                       && context.OperationResult.IsSuccess
                       && context.FormOperation.WriteOperateLog)
                {
                    var logObject = new LogObject();
                    logObject.OperateName = context.FormOperation.OperationName;
                    logObject.ObjectTypeId = context.View.BillBusinessInfo.GetForm().Id;
                    logObject.Environment = OperatingEnvironment.API;
                    logObject.Description = "Web API";
                    if (context.OperationResult.OperateResult != null && context.OperationResult.OperateResult.Count > 0)
                    {
                        logObject.pkValue = ObjectUtils.Object2String(context.OperationResult.OperateResult[0].PKValue);
                    }
                    LogServiceHelper.WriteLog(_ctx, logObject);
                }

                return context.ResponseDTO;
            }
            catch (Exception ex)
            {
                // Assigning through the indexer replaces any ResponseStatus that was already added
                // above, where Add would throw on the duplicate key.
                IOperationResult errorResult = new OperationResult();
                errorResult.IsSuccess = false;
                errorResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Name = ex.Message, Message = ex.StackTrace });
                responseData["ResponseStatus"] = ResultConvertor.ResultConvert(errorResult);
                return rd;
            }
        }

        /// <summary>
        /// Builds the same open parameters as BatchSaveService.CreateOpenParameter, except that the
        /// caller supplies the status.
        /// </summary>
        private BillOpenParameter CreateOpenParameter(OperationStatus status)
        {
            Form form = _metadata.BusinessInfo.GetForm();
            BillOpenParameter parameter = new BillOpenParameter(form.Id, _metadata.GetLayoutInfo().Id);

            parameter = new BillOpenParameter(form.Id, string.Empty);

            parameter.Context = _ctx;
            parameter.ServiceName = form.ForgaldeRoName;
            parameter.PageId = Guid.NewGuid().ToString();
            parameter.FormMetaData = _metadata;
            parameter.LayoutId = _metadata.GetLayoutInfo().Id;
            parameter.Status = status;
            parameter.PkValue = null;

            parameter.CreateFrom = CreateFrom.Default;
            parameter.ParentId = 0;
            parameter.GroupId = "";
            parameter.DefaultBillTypeId = null;
            parameter.DefaultBusinessFlowId = null;

            parameter.SetCustomParameter("ShowConfirmDialogWhenChangeOrg", false);
            List<AbstractDynamicFormPlugIn> plugIns = form.CreateFormPlugIns();
            parameter.SetCustomParameter(FormConst.PlugIns, plugIns);
            return parameter;
        }
    }
}
