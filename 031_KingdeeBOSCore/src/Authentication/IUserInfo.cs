using System;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 与系统用户信息相关的基类，
    /// 针对ORM中的DynamicObject的映射关系为:
    /// DynamicObject[i]是普通属性且返回类型相同,eg:string类型取值DynamicObject[id].ToString(),Bool型取值需要格式化。
    /// DynamicObject[i]如果是关联属性，那么返回的类型必须是DynamicObject类型，自行判断是否为空后再赋值。
    /// </summary>
    public interface IUserInfo
    {
        /// <summary>
        /// 服务接入凭证
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        int? CustID { get; set; }

        /// <summary>
        /// 用户描述
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Identifier of the dynamic password record for this user.
        /// </summary>
        int DynamicPasswordId { get; set; }

        /// <summary>
        /// 雇员ID
        /// </summary>
        int? EmpID { get; set; }

        /// <summary>
        /// 密码错误次数
        /// </summary>
        int ErrorCount { get; set; }

        /// <summary>
        /// Forbidden state held as a string rather than a bool.
        /// </summary>
        string Forbidden { get; set; }

        /// <summary>
        /// 是否用户已经被锁定
        /// </summary>
        bool IsLock { get; set; }

        /// <summary>
        /// 是否系统用户
        /// </summary>
        bool IsSystemGen { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        int LoginCount { get; set; }

        /// <summary>
        /// Organisation the user belongs to; not nullable, unlike EmpID or CustID.
        /// </summary>
        int OrgID { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// Primary group of the user.
        /// </summary>
        int PrimaryGroup { get; set; }

        /// <summary>
        /// 密码有效期（天）
        /// </summary>
        string PWDValidday { get; set; }

        /// <summary>
        /// 密码修改有效期
        /// </summary>
        DateTime PwdModifyValidDate { get; set; }

        /// <summary>
        /// 密码有效期
        /// </summary>
        DateTime PwdValidDate { get; set; }

        /// <summary>
        /// Registration state of the user.
        /// </summary>
        bool RegState { get; set; }

        /// <summary>
        /// 安全认证方式
        /// </summary>
        int? SafeMode { get; set; }

        /// <summary>
        /// 密码盐
        /// </summary>
        string Salt { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        int? SupplierID { get; set; }

        /// <summary>
        /// Secret paired with AccessToken.
        /// </summary>
        string TokenSecret { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        string UInvaliddate { get; set; }

        /// <summary>
        /// 解锁时间
        /// </summary>
        DateTime UnlockTime { get; set; }

        /// <summary>
        /// 用户账号
        /// </summary>
        string UserAccount { get; set; }

        /// <summary>
        /// 用户类别
        /// </summary>
        string UserCategory { get; set; }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        string UserEmail { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        long UserID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        string UserTypeValue { get; set; }

        /// <summary>
        /// 微博账号
        /// </summary>
        string WeiboAccont { get; set; }

        /// <summary>
        /// 微博账号ID
        /// </summary>
        string WeiboUserId { get; set; }
    }
}
