/*
 * Service model for workflows that adds only a subsystem identifier to the base description.
 */
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.DynamicService
{
	[DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
	public class WorkflowServiceModel : DynamicServiceModel
	{
		[DataMember]
		public string SubSystemId
		{
			get;
			set;
		}
	}
}
