/*
 * Calls a remote permission service using JSON messages to read permission item groups, user
 * types, object types and authorised items, and to check function permissions. Several replies
 * come back as JSON strings, which the methods deserialize into a DynamicObjectCollection,
 * returning null for an empty reply. Business objects are mapped field by field between the
 * client-side BusinessObject and the BusinessObjectEntity sent to and from the service, in both
 * directions.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Permission
{
    public class NewPermissionServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Permission.NewPermissionService"; }
        }

        public NewPermissionServiceProxy()
        {
            this.Format = MessageFormats.Json;//MessageFormats.Json是为了解决服务器上dynamic空问题
        }

        /// <summary>
        /// 获取所有权限项分组集合
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetPermissionItemGroup()
        {
            // The service returns a JSON string rather than objects, and an empty reply gives null
            // instead of an empty collection.
            string strRet = this.ExecuteService<string>("GetPermissionItemGroup");
            if (!StringUtils.IsEmpty(strRet))
            {
                DynamicObjectCollection permissionItemGroup = KDDynamicObjectJsonConvertHelper.Deserialize<DynamicObjectCollection>((string)strRet);
                return permissionItemGroup;
            }
            return null;
        }

        /// <summary>
        /// 获取所有用户类别
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bFieldControl"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetObjectType(PermissionScope permissionScope, bool bFieldControl = false)
        {
            // permissionScope is serialized to JSON here with null settings and sent as a string
            // together with bFieldControl.
            string strTmp = KDJsonConverterHelper.Serialize(
                 permissionScope
                , null
                );
            string strRet = this.ExecuteService<string>("GetObjectType", strTmp, bFieldControl);
            if (!StringUtils.IsEmpty(strRet))
            {
                DynamicObjectCollection objectType = KDDynamicObjectJsonConvertHelper.Deserialize<DynamicObjectCollection>((string)strRet);
                return objectType;
            }
            return null;
        }

        /// <summary>
        /// 获取已授权的权限项
        /// </summary>
        /// <param name="roleids"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetAuthorizePermissionItems(List<string> roleids)
        {
            // roleids is passed as the list itself, not serialized first.
            string ret = this.ExecuteService<string>("GetAuthorizePermissionItems", roleids);
            if (!StringUtils.IsEmpty(ret))
            {
                DynamicObjectCollection objectType = KDDynamicObjectJsonConvertHelper.Deserialize<DynamicObjectCollection>((string)ret);
                return objectType;
            }
            return null;
        }

        public List<BusinessObject> GetAuthorisedObjectTypes(string strPerItemId)
        {
            // The reply is read as a list of BusinessObjectEntity and copied into new
            // BusinessObject instances; an empty reply yields an empty list rather than null.
            object ret = this.ExecuteService<List<Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity>>("GetAuthorisedObjectTypes", strPerItemId);
            List<BusinessObject> tempRet = new List<BusinessObject>();
            if (!ListUtils.IsEmpty((List<Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity>)ret))
            {
                foreach (Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity item in (List<Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity>)ret)
                {
                    // OrgId goes through the BusinessObject constructor while the other ten fields
                    // are set in the initializer; a field added to either type has to be mapped
                    // here and in FuncPermissionAuth.
                    tempRet.Add(new BusinessObject(item.OrgId)
                    {
                        Id = item.Id,
                        IsAllAction = item.IsAllAction,
                        IsDefaultAllowed = item.IsDefaultAllowed,
                        Name = item.Name,
                        PermissionControl = item.PermissionControl,
                        PermissionObjectID=item.PermissionObjectID,
                        pkId = item.pkId,
                        SubSystemId = item.SubSystemId,
                        TopClassId=item.TopClassId,
                        UserId=item.UserId
                    });
                }
            }
            return tempRet;
        }

        /// <summary>
        /// 获取用户类型
        /// </summary>
        /// <returns></returns>
        public List<UserType> AbtainUserType()
        {
            // as returns null if the reply is not a List<UserType>.
            object outRet = this.ExecuteService<List<Kingdee.BOS.Core.Permission.UserType>>("AbtainUserType");
            return outRet as List<UserType>;
        }

        /// <summary>
        /// 功能权限检测
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBizObjects"></param>
        /// <param name="strPermissionItemId"></param>
        /// <returns></returns>
        public List<PermissionAuthResult> FuncPermissionAuth(Context ctx, List<BusinessObject> lstBizObjects, string strPermissionItemId)
        {
            List<Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity> bizObjects = new List<Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity>();
            // When ListUtils.IsEmpty reports the input empty, the loop is skipped and an empty
            // list is serialized and sent.
            if (!ListUtils.IsEmpty(lstBizObjects))
            {
                foreach (BusinessObject item in lstBizObjects)
                {
                    // This mirrors the mapping in GetAuthorisedObjectTypes, here setting OrgId as
                    // a property.
                    bizObjects.Add(new Kingdee.BOS.Orm.Entity.Permission.BusinessObjectEntity()
                    {
                        Id = item.Id,
                        IsAllAction = item.IsAllAction,
                        IsDefaultAllowed = item.IsDefaultAllowed,
                        Name = item.Name, OrgId = item.OrgId,
                        PermissionControl = item.PermissionControl,
                        PermissionObjectID=item.PermissionObjectID,
                        pkId = item.pkId,
                        SubSystemId = item.SubSystemId, 
                        TopClassId = item.TopClassId,
                        UserId = item.UserId
                    });
                }
            }
            string strTmp = KDJsonConverterHelper.Serialize(
                bizObjects
                , null
                );
            // ctx travels as an object and the business objects as a JSON string; the reply is
            // typed directly as a list of PermissionAuthResult.
            return this.ExecuteService<List<PermissionAuthResult>>("FuncPermissionAuth", ctx, strTmp, strPermissionItemId);

        }


        /// <summary>
        /// 获取权限对象配置的脚本
        /// </summary>
        /// <returns></returns>
        public string GetPermissionObjectScript(string strPermissionObjectId)
        {
          // Returns the script text exactly as the service sends it, with no decoding.
          return base.ExecuteService<string>("GetPermissionObjectScript", strPermissionObjectId);
        }


        /// <summary>
        /// 获取权限项配置的脚本
        /// </summary>
        /// <returns></returns>
        public string GetPermissionItemScript(string strPermissionItemId)
        {
          return base.ExecuteService<string>("GetPermissionItemScript", strPermissionItemId);
        }
    }
}
