/*
 * JSON-formatted client proxy for the server's business flow model service. It saves and loads
 * business flow models, fetches a dummy model for a given version, validates a model before
 * conversion, and fetches template models. Except for the two Get*Models methods, each call uses
 * the callback overload of ExecuteService, so results reach the caller through callBack instead of
 * a return value.
 */
using Kingdee.BOS.Core.BusinessFlow.Extend;
using System;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
    public class BusinessflowModelServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BusinessFlow.ModelService";
            }
        }

        public BusinessflowModelServiceProxy()
        {
            Format = MessageFormats.Json;
        }

        public void SaveModel(BusinessflowModel model, Action<string> callBack)
        {
            this.ExecuteService<string>("SaveModel", callBack, new object[] { model });
        }

        public void SaveModelBase64(BusinessflowModel model, Action<string> callBack)
        {
            // Sends the same model argument as SaveModel but to the SaveModelBase64 operation. The
            // returned string goes to callBack.
            this.ExecuteService<string>("SaveModelBase64", callBack, new object[] { model });
        }

        public void GetModelById(string modelId, System.Action<BusinessflowModel> callBack)
        {
            this.ExecuteService<BusinessflowModel>("GetModelById", callBack, new object[] { modelId });
        }

        public void GetDummyModel(string modelId, string versionId, System.Action<BusinessflowModel> callBack)
        {
            // modelId and versionId are sent in that order.
            this.ExecuteService<BusinessflowModel>("GetDummyModel", callBack, new object[] { modelId, versionId });
        }

        /// <summary>
        /// 业务流程模型转换前校验
        /// </summary>
        /// <param name="bfModel">业务流程模型</param>
        /// <param name="callBack">回调方法</param>
        public void ValidateConvert(BusinessflowModel bfModel, System.Action<string[]> callBack)
        {
            this.ExecuteService<string[]>("ValidateConvert", callBack, new object[] { bfModel });
        }

        /// <summary>
        /// 获取流程图总模版
        /// </summary>
        /// <returns></returns>
        public object GetModels()
        {
            // Returns the reply untyped as object. GetWriteBackModels does the same for write-back
            // templates.
            return this.ExecuteService<object>("GetModels", new object[] { });
        }

        /// <summary>
        /// 获取回写方案模版
        /// </summary>
        public object GetWriteBackModels()
        {
            return this.ExecuteService<object>("GetWriteBackModels", new object[] { });
        }
    }
}
