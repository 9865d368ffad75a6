namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Core.DynamicForm;
	using global::Kingdee.BOS.Core.Metadata;
	using global::Kingdee.BOS.Core.Permission;
	using global::Kingdee.BOS.Log;
    using global::Kingdee.BOS.Mobile.Business;
    using global::Kingdee.BOS.Mobile.Common;
    using global::Kingdee.BOS.Orm;
	using global::Kingdee.BOS.Orm.DataEntity;
	using global::Kingdee.BOS.Rpc;
	using global::Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// 移动端服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IMobileService
    {
        /// <summary>
        /// 获取应用的整体配置
        /// </summary>
        ///<param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MobileConfig GetMobileConfig(Context ctx);

        /// <summary>
        /// 获取所有能收藏的功能列表
        /// </summary>
        ///<param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<UserCommonFunction> GetUserCommonFunction(Context ctx);

        /// <summary>
        /// 获取所有能收藏的功能列表(For Pad)
        /// </summary>
        ///<param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<UserCommonFunction> GetUserCommonFunctionForPad(Context ctx);

        /// <summary>
        /// 获取当前用户所有可以访问的数据权限
        /// </summary>
        ///<param name="ctx">上下文</param>
        ///<param name="isPad">客户端类型，默认phone（false）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ObjectPermissionAction> GetAllowObjectPermissionActions(Context ctx,bool isPad);

        /// <summary>
        /// 获取我的云管家URL
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String GetMobileUserCoreConsole(Context ctx);

        /// <summary>
        /// 保存收藏的功能列表
        /// </summary>
        ///<param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveUserCommonFunctions(Context ctx,UserCommonFunction[] functions);

        /// <summary>
        /// 删除个人收藏的功能项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="functionId">表单标识</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteUserCommonFunction(Context ctx, String functionId);

        /// <summary>
        /// 保存签到信息
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="signInInfo">签到信息</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveSignInInfo(Context context, SignInInfo signInInfo);

        /// <summary>
        /// 获取客户F7列表数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="filter">F7过滤条件</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetCustF8List(Context context, OQLFilter filter);
        /// <summary>
        /// 保存客户F7列表
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="dataEntities">f7对象集合</param>
        /// <param name="deletedIds">删除常用客户F7列表的Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult SaveCustF8List(Context context, DynamicObject[] dataEntities, string[] deletedIds);
        /// <summary>
        /// 获取F7通讯录关联信息
        /// </summary>
        /// <param name="userIds">用户ID集合</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSelectContactRelatedInfo(Context context, IList<string> userIds);
        /// <summary>
        /// 获取F7通讯录关联信息(按照组织部门)
        /// </summary>
        /// <param name="userIds">用户ID集合</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="deptId">部门ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSelectContactRelatedInfoByOrdDept(Context context, IList<string> userIds, int orgId, int deptId);
        /// <summary>
        /// 查询组织下部门是否存在,有部门的才返回该组织
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOrganizationsThatExistDepartments(Context context);
        /// <summary>
        /// 通过组织Id获取部门信息
        /// </summary>
        /// <param name="orgId">组织Id</param>
        /// <param name="parentId">父级菜单Id（浏览菜单时使用，查询框时可不传）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetDepartmentsByOrgId(Context context, int orgId,int parentId = 0);
        /// <summary>
        /// 搜索联系人
        /// </summary>
        /// <param name="searchKey">搜索关键字</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="limit">每页记录数</param>
        /// <param name="defaultLcid">查询语言</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] SearchContacts(Context context, string searchKey, int pageIndex = 0, int limit = 10, int defaultLcid = 2052,bool includeSelf=false);
        /// <summary>
        /// 搜索联系人(按照组织部门)
        /// </summary>
        /// <param name="searchKey">搜索关键字</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="limit">每页记录数</param>
        /// <param name="defaultLcid">查询语言</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="deptId">部门ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] SearchContactsByDept(Context context, string searchKey, int pageIndex = 0, int limit = 10, int defaultLcid = 2052, bool includeSelf = false, int orgId = 0, int deptId = 0);
        /// <summary>
        /// 获取联系人(根据组织部门)
        /// </summary>
        /// <param name="orgId">组织Id</param>
        /// <param name="deptId">部门Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetContactsByOrgDept(Context context, int orgId, int deptId);
    }
}
