using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 部门服务接口
    /// </summary>
    public interface IDeptService
    {
        /// <summary>
        /// 返回部门列表中的下级部门列表
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="depts">部门列表</param>
        /// <returns>下级部门列表</returns>
        List<long> GetDirectSubDepartments(Context ctx,
            List<long> depts);

        /// <summary>
        /// 返回部门列表中的下级部门列表（递归）
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="depts">部门列表</param>
        /// <returns>下级部门列表</returns>
        List<long> GetAllSubDepartments(Context ctx,
            List<long> depts);
    }
}
