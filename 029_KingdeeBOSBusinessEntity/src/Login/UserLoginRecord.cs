using System;

namespace Kingdee.BOS.BusinessEntity.Login
{
    /// <summary>
    /// 登录记录查询条件
    /// </summary>
    public class UserLoginRecord
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 登录组织ID
        /// </summary>
        public string OrgId { get; set; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// 登录客户端IP
        /// </summary>
        public string ClientIP { get; set; }
        /// <summary>
        /// 登录类型终端   0：WEB客户端  1:WinForm客户端 2:WAP
        /// </summary>
        public int ClientType { get; set; }
        /// <summary>
        /// 最后的代理服务器IP
        /// </summary>
        public string GateWayIP { get; set; }
        /// <summary>
        /// 客户端计算机名称
        /// </summary>
        public string ComputerName { get; set; }
        /// <summary>
        /// 登录结果：1：密码输入错误，禁止登录2：用户名错误，禁止登录3：禁止登录：该PC机未被授权或被禁用4：禁止登录：单用户产品必须保证至少有一个管理员账户5：禁止登录：IP不允许访问系统6：允许登录，但密码强度不够7：登录成功，密码太久没改，请修改8：管理员改为手工修改密码，请立即修改密码9：允许登录，但密码有效期即将（七天）到期10：登录成功，管理员统一设置了密码，请立即修改密码11：登录成功，锁定注销12：多账套单点自动登入成功，点登录14/15/16是内部统一的错误类型，前端会映射
        /// </summary>
        public int LoginResultType { get; set; }

        /// <summary>
        /// 当前登录与上次登录IP地址是否不一致：是、否
        /// </summary>
        public string IsLoginAddrChange { get; set; }
    }
}
