/*
 * Client proxy for the remote metadata check service, covering starting a check, stopping it,
 * reading progress and result details, and automatic repair, each keyed by a task id. Only
 * BeginCheck looks at EnabledInputKingdeeXML. When the flag is false, the start request goes
 * through a MetadataCheckServiceV9Proxy prepared from this proxy, and every other call is sent
 * directly whatever the flag.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Core.BosCheck;
using Kingdee.BOS.Core.BosCheck.Dto;
namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
	public class MetadataCheckServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.MetadataCheckService";
			}
		}
		public ResponseDto BeginCheck(MetadataCheckSettings checkSettings)
		{
			if (!base.EnabledInputKingdeeXML)
			{
				// A new V9 proxy is created on each call and passed through InitProxyPara before
				// BeginCheck is called on it.
				MetadataCheckServiceV9Proxy metadataCheckServiceV9Proxy = new MetadataCheckServiceV9Proxy();
				base.InitProxyPara(metadataCheckServiceV9Proxy);
				return metadataCheckServiceV9Proxy.BeginCheck(checkSettings);
			}
			return base.ExecuteService<ResponseDto>("BeginCheck", new object[]
			{
				checkSettings
			});
		}
		public ResponseDto StopCheck(string taskId)
		{
			return base.ExecuteService<ResponseDto>("StopCheck", new object[]
			{
				taskId
			});
		}
		public BosCheckResultResponseDto GetTaskProgress(string taskId, string[] checkResultTypes = null)
		{
			return base.ExecuteService<BosCheckResultResponseDto>("GetTaskProgress", new object[]
			{
				taskId,
				checkResultTypes
			});
		}
		public BosCheckResultDetailResponseDto GetCheckResultDetail(string taskId, string taskEntryId = "", string[] checkResultTypes = null)
		{
			return base.ExecuteService<BosCheckResultDetailResponseDto>("GetCheckResultDetail", new object[]
			{
				taskId,
				taskEntryId,
				checkResultTypes
			});
		}
		public AutoRepairResponseDto AutoRepair(string taskId, string[] taskDetailIds = null)
		{
			return base.ExecuteService<AutoRepairResponseDto>("AutoRepair", new object[]
			{
				taskId,
				taskDetailIds
			});
		}
	}
}
