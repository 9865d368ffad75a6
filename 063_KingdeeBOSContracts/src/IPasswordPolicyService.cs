using System.ServiceModel;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Password checks, lockout and policy lookups. Two CheckPassword overloads share one name: the
    /// login check takes userId and salt, while the change-password check takes only the new
    /// plaintext password.
    /// </summary>
    public interface IPasswordPolicyService
    {
        /// <summary>
        /// 检查用户登录时的密码是否正确
        /// </summary>
        /// <param name="userId">用户内码</param>
        /// <param name="salt">随机字串</param>
        /// <param name="password">待校验的密码</param>
        /// <param name="obj">传入查询密码的对象</param>
        /// <returns>检查结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckPassword(Context ctx, long userId, string salt, string password, DynamicObject obj = null);

        /// <summary>
        /// 解禁所有用户
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UnlockAllUser(Context ctx);

        /// <summary>
        /// 用户改密时检查密码
        /// </summary>
        /// <param name="password">新密码（明文）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckPassword(Context ctx, string password);

        /// <summary>
        /// 验证当前密码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="password"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        LoginResult VerifyPassword(Context ctx, string password, User user);

        /// <summary>
        /// 验证当前密码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="password"></param>
        /// <param name="user"></param>
        /// <param name="verifyPasswordInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        LoginResult VerifyPassword(Context ctx, string password, User user, VerifyPasswordInfo verifyPasswordInfo);

        /// <summary>
        /// 获取当前策略Label
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPolicyLabel(Context ctx);

        /// <summary>
        /// 获取密码策略中设置的默认密码
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetPolicyDefaultPwd(Context ctx);

        /// <summary>
        /// 记录密码错误次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="user"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RecordErrorCount(Context ctx, User user);
        
        /// <summary>
        /// 尝试使用系统密码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool TryUseSystemPwd(Context ctx, User user);

        /// <summary>
        /// 获取密码即将到期/已经到期信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetAlertInfo(Context ctx);

        /// <summary>
        /// 更新当前策略下所有账号验证日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newPolicy"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateValidDate(Context ctx, PasswordPolicy newPolicy);

        /// <summary>
        /// 改密时更新密码有效期信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        /// <param name="isSystemGen"></param>
        /// <param name="salt"></param>
        void ResetPwdValidDate(Context ctx, long userId, string password, string isSystemGen, string salt);

        /// <summary>
        /// 获取用户使用的策略Label
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetUserPolicyLabel(Context ctx, long userId);

        /// <summary>
        /// 验证前提：a、操作对象为Administrator；b、当前策略已启用抗FDI功能
        /// 检查Administrator是否应该允许修改其密码
        /// Ctx的User为Administrator且其当前被授权的QX的内码为900000000
        /// </summary>
        /// <param name="password">无意义，只是为了通过返回的字符串区分请求此接口时所使用的登录密码</param>
        /// <returns>检查结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckAdminPassword(Context ctx, long userId, string password);
        /// <summary>
        /// Returns the password policy in force for the session. It has no OperationContract
        /// attribute, so it is not exposed as a service operation.
        /// </summary>
        PasswordPolicy GetPWDPolicy(Context ctx);

        /// <summary>
        /// Replaces the default password held in the password policy with pwd. Success or failure
        /// comes back in the ResultInfo.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo ResetPolicyDefaultPwd(Context ctx, string pwd);
    }
}
