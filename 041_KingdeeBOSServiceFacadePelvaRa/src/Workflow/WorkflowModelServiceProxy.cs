/*
 * Forwards workflow model operations to a remote service by operation name through the inherited
 * ExecuteService. Callers either pass a callback for the result or take it as the return value.
 * Calls default to JSON, but the two DynamicObject methods, GetWorkflowModelByVersion and
 * SaveWorkflowProcdefData, switch the shared Format property to SerializerManager's RPC format and
 * then put the earlier value back. Any other call on the same instance during that window would
 * also use the RPC format.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.NotePrint;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
    public class WorkflowModelServiceProxy : BaseServiceProxy
    {
        public WorkflowModelServiceProxy()
        {
            // JSON stays in effect for every call except the two that swap Format for their own
            // request.
            Format = MessageFormats.Json;
        }

        protected override string ServiceName
        {
            // Each method below sends only an operation name and arguments; this name selects the
            // remote service those operations run on.
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Workflow.WorkflowModelService"; }
        }

        public void SaveWorkflowModel(object wfModel, Action<string> callBack)
        {
            // The dynamic cast means the ExecuteService overload is chosen at runtime from the
            // model's actual type rather than from object.
            ExecuteService<string>("SaveWorkflowModel", callBack, (dynamic)wfModel);
        }

        public void SaveWorkflowModelBase64(object wfModel, Action<string> callBack)
        {
            ExecuteService<string>("SaveWorkflowModelBase64", callBack, (dynamic)wfModel);
        }

        public void SaveWorkflowModelByEntity(DynamicObject wfModel, Action<string> callBack)
        {
            // Uses the same remote operation as SaveWorkflowModelBase64, with the entity placed in
            // an explicit argument array.
            ExecuteService("SaveWorkflowModelBase64", callBack, new object[] { wfModel });
        }

        public void GetWorkflowModelById(string wfModelId, Action<WorkflowModel> callBack)
        {
            ExecuteService("GetWorkflowModelById", callBack, wfModelId);
        }

        public WorkflowModel GetWorkflowModelById(string wfModelId)
        {
            // This overload hands back the model directly instead of through a callback.
            return ExecuteService<WorkflowModel>("GetWorkflowModelById", wfModelId);
        }

        public void GetDummyWorkflowModel(string wfModelId, string versionId, Action<WorkflowModel> callBack)
        {
            ExecuteService("GetDummyWorkflowModel", callBack, wfModelId, versionId);
        }

        public object GetWorkflowModels()
        {
            return ExecuteService<object>("GetWorkflowModels");
        }

        public DynamicObject GetWorkflowModelByVersion(string versionId)
        {
            MessageFormats originFormat = Format;
            // Holding the old value in originFormat lets the next call go back to the caller's
            // format.
            Format = SerializerManager.GetRpcFormat();
            var result = ExecuteService<DynamicObject>("GetWorkflowModelByVersion", versionId);
            Format = originFormat;
            return result;
        }

        public void SaveWorkflowProcdefData(DynamicObject wfModel)
        {
            MessageFormats originFormat = Format;
            Format = SerializerManager.GetRpcFormat();
            // The string the service returns is discarded.
            ExecuteService<string>("SaveWorkflowProcdefData", wfModel);
            Format = originFormat;
        }

        public List<NotePrintProcess> GetNotePrintProcessList(string formId)
        {
            return ExecuteService<List<NotePrintProcess>>("GetNotePrintProcessList", formId);
        }

        public void CheckSaveModelNetWorkControl(string wfModelId, Action<string> callBack)
        {
            ExecuteService("CheckSaveModelNetWorkControl", callBack, wfModelId);
        }

        public List<NotePrintProcess> GetNotePrintProcessListByIdList(List<string> formIdList)
        {
            // Works like GetNotePrintProcessList but sends several form ids in one request.
            return ExecuteService<List<NotePrintProcess>>("GetNotePrintProcessListByIdList", formIdList);
        }

        public List<NotePrintProcess> GetProcessListByProcessInfo(List<NotePrintProcessInfo> processInfoList)
        {
            return ExecuteService<List<NotePrintProcess>>("GetProcessListByProcessInfo", processInfoList);
        }
    }
}
