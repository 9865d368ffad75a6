/*
 * Service model for reports that adds only a subsystem identifier to the base description.
 */
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.DynamicService
{
	[DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
	public class ReportServiceModel : DynamicServiceModel
	{
		[DataMember]
		public string SubSystemId
		{
			get;
			set;
		}
	}
}
