/*
 * Wraps the permission service's operations, each of which forwards its arguments to
 * ExecuteService in a fixed order, together with an operation name, and returns the typed result.
 * The instance holds no state of its own; ServiceName picks the stub that those operation names
 * refer to. The class and every method carry Obsolete attributes, so callers get compiler warnings
 * naming the matching NewPermissionServiceProxy member.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Permission
{
	[Obsolete("replace with NewPermissionServiceProxy")]
	public class PermissionServiceProxy : BaseServiceProxy
	{
		/// <summary>
		/// The operation names passed to ExecuteService in this class are resolved against this
		/// stub name.
		/// </summary>
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.Permission.PermissionService";
			}
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetPermissionItemGroup")]
		public DynamicObjectCollection GetPermissionItemGroup()
		{
			// This operation takes no arguments, so an empty array is sent rather than null.
			return base.ExecuteService<DynamicObjectCollection>("GetPermissionItemGroup", new object[0]);
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetObjectType")]
		public IEnumerable<DynamicObject> GetObjectType(PermissionScope permissionScope, bool bFieldControl = false)
		{
			// bFieldControl is sent even when left at its default of false, so the service always
			// receives two arguments in the order scope, flag.
			return base.ExecuteService<IEnumerable<DynamicObject>>("GetObjectType", new object[]
			{
				permissionScope,
				bFieldControl
			});
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetAuthorizePermissionItems")]
		public IEnumerable<DynamicObject> GetAuthorizePermissionItems(List<string> roleids)
		{
			// The whole role id list goes as one array element; it is not spread into separate
			// arguments.
			return base.ExecuteService<IEnumerable<DynamicObject>>("GetAuthorizePermissionItems", new object[]
			{
				roleids
			});
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetAuthorisedObjectTypes")]
		public List<BusinessObject> GetAuthorisedObjectTypes(string strPerItemId)
		{
			return base.ExecuteService<List<BusinessObject>>("GetAuthorisedObjectTypes", new object[]
			{
				strPerItemId
			});
		}

		[Obsolete("replace with NewPermissionServiceProxy.AbtainUserType")]
		public List<UserType> AbtainUserType()
		{
			return base.ExecuteService<List<UserType>>("AbtainUserType", new object[0]);
		}

		[Obsolete("replace with NewPermissionServiceProxy.FuncPermissionAuth")]
		public List<PermissionAuthResult> FuncPermissionAuth(Context ctx, List<BusinessObject> lstBizObjects, string strPermissionItemId)
		{
			// This is the only call in the class that passes a Context, and it goes first, ahead
			// of the business objects and the item id.
			return base.ExecuteService<List<PermissionAuthResult>>("FuncPermissionAuth", new object[]
			{
				ctx,
				lstBizObjects,
				strPermissionItemId
			});
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetPermissionObjectScript")]
		public string GetPermissionObjectScript(string strPermissionObjectId)
		{
			return base.ExecuteService<string>("GetPermissionObjectScript", new object[]
			{
				strPermissionObjectId
			});
		}

		[Obsolete("replace with NewPermissionServiceProxy.GetPermissionItemScript")]
		public string GetPermissionItemScript(string strPermissionItemId)
		{
			return base.ExecuteService<string>("GetPermissionItemScript", new object[]
			{
				strPermissionItemId
			});
		}
	}
}
