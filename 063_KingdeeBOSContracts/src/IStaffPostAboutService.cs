using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.StaffPost;
using Kingdee.BOS.Core.Objects.Post;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Contracts
{
    // 注意: 如果更改此处的接口名称“IStaffPostAboutService”，也必须更新 ConfigFile 中对 IStaffPostAboutService 的引用。
    public interface IStaffPostAboutService
    {
        /// <summary>
        /// 根据职位和组织，获取相应的岗位汇报信息
        /// </summary>
        /// <param name="postNumber">岗位编码</param>
        /// <param name="userOrgId">组织</param>
        List<StaffSuperior> GetStaffSuperior(Context ctx, string postNumber, int userOrgId);

        /// <summary>
        /// 获取指定的岗位角色配置
        /// </summary>
        PostRoleConfig GetPostRoleIntegrationConfig(Context ctx);


        /// <summary>
        /// 获取虚拟账户列表
        /// </summary>
        List<Int64> GetExtUesrId(Context ctx);

        /// <summary>
        /// 记录更新日志
        /// </summary>
        void SaveUpdateLog(Context ctx, string operateName,string regUserName, string operateResult,string description);

        /// <summary>
        /// 根据岗位获取人员ID
        /// </summary>
        ResultInfo<List<Int32>> GetPersonByPostId(Context ctx, Int64 postId);

        /// <summary>
        /// 根据人员获取用户ID
        /// </summary>
        ResultInfo<List<Int64>> GetUserIdByPersonId(Context ctx, List<int> personids);

        /// <summary>
        /// 根据岗位获取所有用户
        /// </summary>
        ResultInfo<List<UserRoleLink>> GetUserRoleByPostId(Context ctx, int postId);

        /// <summary>
        /// Like GetUserRoleByPostId, but the name indicates no filtering of the users linked to the
        /// post.
        /// </summary>
        ResultInfo<List<UserRoleLink>> GetAllUserRoleByPostId(Context ctx, int postId);

        /// <summary>
        /// 根据角色id查询组织功能
        /// </summary>
        ResultInfo<List<RoleAppGroupLink>> GetGroupAppByRoleId(Context ctx, List<Int64> roles);

        /// <summary>
        /// 根据用户id查询组织功能
        /// </summary>
        ResultInfo<List<string>> GetGroupAppByUserId(Context ctx, Int64 userId);

        /// <summary>
        /// 根据角色获取当前组织下的用户
        /// </summary>
        ResultInfo<List<Int64>> GetUserInfoByRoleId(Context ctx, Int64 roleId);

        /// <summary>
        /// 根据角色树获取角色
        /// </summary>
        ResultInfo<List<Int64>> GetUserInfoByGroupId(Context ctx, Int64 RoleId, string GroupApp);

        /// <summary>
        /// 根据岗位ID拿到岗位角色
        /// </summary>
        ResultInfo<List<Int64>> GetRoleIdByPostId(Context ctx, Int64 postId, Int64 orgId);

        /// <summary>
        /// 过滤岗位角色
        /// </summary>
        ResultInfo<List<Int64>> GetFiltRoleIdByOrgId(Context ctx, List<Int64> roleList, Int64 orgId);

        /// <summary>
        /// 获取用户需要增加的角色
        /// </summary>
        ResultInfo<List<Int64>> GetAddRoleIdByPersonId(Context ctx, Int64 personId, Int64 postId);

        /// <summary>
        /// 获取用户需要删除的角色
        /// </summary>
        ResultInfo<List<Int64>> GetDelOrgRoleIdByPersonId(Context ctx, Int64 personId, Int64 PostId, Int64 OrgId);

        /// <summary>
        /// 获取用户需要删除的角色
        /// </summary>
        ResultInfo<List<Int64>> GetDelRoleIdByPersonId(Context ctx, Int64 personId, Int64 PostId, Int64 OrgId);
        /// <summary>
        /// 根据人员ID获取用户
        /// </summary>
        ResultInfo<List<UserRoleLink>> GetUserInfoBypersonID(Context ctx, List<Int32> personIds);

        /// <summary>
        /// 根据人员ID获取，人员岗位角色关联表的信息
        /// </summary>
        ResultInfo<List<PostRoleLink>> GetPersonInfoByPersonId(Context ctx, List<Int32> personids);

        /// <summary>
        /// 根据userid获取用户
        /// </summary>
        ResultInfo<List<UserRoleLink>> GetUserInfobyUserid(Context ctx, Int64 userid);
    }
}
