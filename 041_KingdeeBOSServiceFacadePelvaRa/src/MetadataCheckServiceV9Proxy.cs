/*
 * Offers the same metadata-check operations as MetadataCheckServiceProxy against the same remote
 * service, but with the JSON message format set in the constructor. It has no flag check of its
 * own, and MetadataCheckServiceProxy creates one for BeginCheck when its flag is false. Its
 * methods mirror that class one for one.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Core.BosCheck;
using Kingdee.BOS.Core.BosCheck.Dto;
namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
	public class MetadataCheckServiceV9Proxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.MetadataCheckService";
			}
		}
		public MetadataCheckServiceV9Proxy()
		{
			// Format must be set here, before any ExecuteService call, so requests on this
			// instance use JSON.
			base.Format = MessageFormats.Json;
		}
		public ResponseDto BeginCheck(MetadataCheckSettings checkSettings)
		{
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
