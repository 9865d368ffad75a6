/*
 * Describes a dynamically hosted service: its identity, request and response DTO types,
 * authentication, version and the name of a controller type. Invoke hands the session and request
 * to a controller that is created from ControllerClass on first use, linked back to this model and
 * cached for later calls. Both the request and the controller's response pass through G.MustBeType
 * with the CLR types of their DTO descriptors.
 */
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Resource;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Kingdee.BOS.Core.DynamicService
{
	[Serializable]
	[DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
	public class DynamicServiceModel : TypeName
	{
		private IServiceController controller;

		[DataMember]
		public string ServiceId
		{
			get;
			set;
		}

		[DataMember]
		public string FriendlyName
		{
			get;
			set;
		}

		[DataMember]
		public DTOType RequestDTOType
		{
			get;
			set;
		}

		[DataMember]
		public DTOType ResponseDTOType
		{
			get;
			set;
		}

		[DataMember]
		public bool RequireAuthenticated
		{
			get;
			set;
		}

		[DataMember]
		public string AccountId
		{
			get;
			set;
		}

		[DataMember]
		public string Version
		{
			get;
			set;
		}

		[DataMember]
		public string ControllerClass
		{
			get;
			set;
		}

		/// <summary>
		/// The getter throws a KDException when ControllerClass is empty. That check runs on every
		/// access before the cache is consulted, so clearing the name also blocks a controller that
		/// was already created.
		/// </summary>
		private IServiceController Controller
		{
			get
			{
				if (string.IsNullOrEmpty(ControllerClass))
				{
					throw new KDException("####", string.Format(ResManager.LoadKDString("还未对服务模型{0}设置服务控制器类型。", "002024030014350", SubSystemType.DataEntity), base.Name));
				}
				if (controller == null)
				{
					controller = (Activator.CreateInstance(TypesContainer.GetOrRegister(ControllerClass)) as IServiceController);
					controller.ServiceModel = this;
				}
				if (controller == null)
				{
					throw new KDException("####", string.Format(ResManager.LoadKDString("未发现类型为{0}的服务控制器，原因可能是组件缺失。", "002024030014353", SubSystemType.DataEntity), ControllerClass));
				}
				return controller;
			}
		}

		/// <summary>
		/// Each instance gets a fresh GUID ServiceId. Authentication is required and the version is
		/// 1.0 until changed.
		/// </summary>
		public DynamicServiceModel()
		{
			base.Name = "DynamicServiceModel";
			ServiceId = Guid.NewGuid().ToString();
			RequireAuthenticated = true;
			Version = "1.0";
		}

		public virtual ServiceModelAttrDef GetAttributeDef()
		{
			ServiceModelAttrDef result = new ServiceModelAttrDef
			{
				AttributeType = typeof(ServiceContractAttribute)
			};
			return result.SetNSPropertyValue(base.ServiceNamespace);
		}

		public object Invoke(object session, object request)
		{
			G.MustBeType(request, RequestDTOType.CLRType);
			object obj = Controller.Invoke(session, request);
			G.MustBeType(obj, ResponseDTOType.CLRType);
			return obj;
		}
	}
}
