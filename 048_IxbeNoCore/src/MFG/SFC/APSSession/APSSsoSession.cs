/*
 * Represents one signed-in APS user session as a NameValueCollection that also carries identity
 * fields: session ID, user, organization, department and permission strings. The constructor sets
 * these once, and they are read-only afterwards. LastAccessTime is stamped with local time at
 * construction, and nothing here updates it. The base collection starts empty, so any extra
 * name/value pairs come from callers.
 */
using System;
using System.Collections.Specialized;
using Kingdee.BOS.Orm;
namespace IxbeNo.Core.MFG.SFC.APSSession
{
    public class APSSsoSession : System.Collections.Specialized.NameValueCollection
    {
        //
        // 摘要: 
        //     获取 SessionState 回话标识符 System.String。
        public string SessionId { get; private set; }
        //
        // 摘要: 
        //     获取登录用户内码
        public long UserId { get; private set; }
        //
        // 摘要: 
        //     获取登录用户姓名
        public string UserName { get; private set; }
        //
        // 摘要: 
        //     获取登录用户权限
        public string PermissionId { get; private set; }
        //
        // 摘要: 
        //     获取登录用户权限范围
        public string PermissionDesc { get; private set; }
        //
        // 摘要: 
        //     获取登录用户所属组织
        public long OrgId { get; private set; }
        //
        // 摘要: 
        //     获取当前工作部门  
        public long DeptId { get; private set; }
        //
        // 摘要: 
        //     获取用户信息最后访问时间
        public DateTime LastAccessTime { get; private set; }

        /// <summary>
        /// The parameter order (orgId, deptId, userId) differs from the property order; swapping
        /// the three long arguments still compiles.
        /// </summary>
        public APSSsoSession(string sessionId, long orgId, long deptId, long userId, string userName, string permissionId,string permissionDesc)
        {
            this.SessionId = sessionId;
            this.OrgId = orgId;
            this.UserId = userId;
            this.UserName = userName;
            this.DeptId = deptId;
            this.PermissionId = permissionId;
            this.PermissionDesc = permissionDesc;
            this.LastAccessTime = DateTime.Now;
        }


    }
}
