/*
 * Reads and saves flow models through a JSON-format service. Each method returns nothing and hands
 * its result to the supplied callback. The loaders deliver a FlowModel, or null when the model
 * does not exist, and the savers deliver the saved ID as a string.
 */
using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
    public class IBPMFlowModelServiceProxy: BaseServiceProxy
    {
		public IBPMFlowModelServiceProxy()
        {
			// Set in the constructor, so every call made by this instance uses JSON.
			Format = MessageFormats.Json;
        }
		protected override string ServiceName
		{
			get { return "Kingdee.BOS.ServiceFacade.ServicesStub.IBPM.FlowModelService"; }
		}

		/// <summary>
		/// 通过流程模型ID获取流程模型，如果不存在则返回null
		/// </summary>
		/// <param name="modelId">流程模型ID</param>
		public void GetModelById(string modelId, Action<FlowModel> callBack)
		{
			// The model id follows the callback directly as the only argument.
			ExecuteService<FlowModel>("GetModelById", callBack, modelId);
		}

		/// <summary>
		/// 保存流程模型
		/// </summary>
		/// <param name="model">流程模型</param>
		/// <returns>保存后的ID</returns>
		public void SaveModelBase64(DynamicObject model, Action<string> callBack)
		{
			// Sends a DynamicObject, whereas SaveModel sends a typed FlowModel; both deliver the
			// saved ID string to callBack.
			ExecuteService<string>("SaveModelBase64", callBack, model);
		}


		/// <summary>
		/// 通过流程版本ID获取流程模型，如果不存在则返回null
		/// </summary>
		/// <param name="versionId">流程版本ID</param>
		public void GetModelByVersion(string versionId, Action<FlowModel> callBack)
		{
			ExecuteService<FlowModel>("GetModelByVersion", callBack, versionId);
		}

		/// <summary>
		/// 保存流程模型
		/// </summary>
		/// <param name="model">流程模型</param>
		/// <returns>保存后的ID</returns>
		public void SaveModel(FlowModel model, Action<string> callBack)
		{
			ExecuteService<string>("SaveModel", callBack, model);
		}

	}
}
