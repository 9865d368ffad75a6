/*
 * Service model for a form operation, identified by subsystem, form, operation and form version.
 * Its constructor presets ControllerClass, so Invoke creates that controller type from the named
 * assembly without further setup.
 */
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.DynamicService
{
	[DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
	public class ForgaldeRoModel : DynamicServiceModel
	{
		[DataMember]
		public string SubSystemId
		{
			get;
			set;
		}

		[DataMember]
		public string FormId
		{
			get;
			set;
		}

		[DataMember]
		public string FormName
		{
			get;
			set;
		}

		[DataMember]
		public string OperationId
		{
			get;
			set;
		}

		[DataMember]
		public string FormVersion
		{
			get;
			set;
		}

		[DataMember]
		public bool Status
		{
			get;
			set;
		}

		public ForgaldeRoModel()
		{
			base.ControllerClass = "Kingdee.BOS.ServiceInterface.ForgaldeRoController,Kingdee.BOS.ServiceInterface";
		}
	}
}
