/*
 * Wraps password-policy operations as static calls. Each method gets an IPasswordPolicyService
 * from ServiceFactory for the given Context, forwards its arguments, and closes the service in a
 * finally block, so the release also happens when the call throws. The check and verify methods
 * return the service's bool or LoginResult. The policy getters return its strings, PasswordPolicy
 * or ResultInfo, and the update methods return nothing. The class is not static but declares only
 * static members, so it holds no instance state.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// 密码策略服务助手
	/// </summary>
	public class PasswordPolicyServiceHelper
	{
		/// <summary>
		/// obj defaults to null and is forwarded as given, so the service receives null when the
		/// caller leaves it out.
		/// </summary>
		public static bool CheckPassword(Context ctx, long userId, string salt, string password,
		    DynamicObject obj = null)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);//创建服务
			// ret starts as true, but that starting value never reaches the caller on its own. The
			// return below runs only after the service call has assigned ret; if the call throws,
			// the exception leaves the method once the finally block has closed the service.
			var ret = true;
			try
			{
				ret = callService.CheckPassword(ctx, userId, salt, password, obj);//执行方法
			}
			finally
			{
				ServiceFactory.CloseService(callService);//释放资源
			}
			return ret;
		}

		public static void UnlockAllUser(Context ctx)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);//创建服务
			try
			{
				// Takes only the context; which users are affected is decided by the service.
				callService.UnlockAllUser(ctx);//执行方法
			}
			finally
			{
				ServiceFactory.CloseService(callService);//释放资源
			}
		}

		public static bool CheckPassword(Context ctx, string password)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);//创建服务
			var ret = true;
			try
			{
				// This overload checks the password alone, with no user id or salt.
				ret = callService.CheckPassword(ctx, password);//执行方法
			}
			finally
			{
				ServiceFactory.CloseService(callService);//释放资源
			}
            return ret;
		}

		public static LoginResult VerifyPassword(Context ctx, string password, BusinessEntity.User user)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);//创建服务
			try
			{
				// The LoginResult comes straight from the service, and the return still passes
				// through the finally block.
				return callService.VerifyPassword(ctx, password, user);//执行方法
			}
			finally
			{
				ServiceFactory.CloseService(callService);//释放资源
			}
		}

		public static LoginResult VerifyPassword(Context ctx, string password, BusinessEntity.User user, VerifyPasswordInfo verifyPasswordInfo)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);//创建服务
			try
			{
				// Same as the previous overload, with verifyPasswordInfo forwarded as an extra
				// input.
				return callService.VerifyPassword(ctx, password, user, verifyPasswordInfo);//执行方法
			}
			finally
			{
				ServiceFactory.CloseService(callService);//释放资源
			}
		}
		public static string GetPolicyLabel(Context ctx)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			// string.Empty is only a placeholder. As in CheckPassword, return is reached only
			// after the service has assigned result.
			string result = string.Empty;
			try
			{
				result = callService.GetPolicyLabel(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
            return result;
		}

		public static string GetPolicyDefaultPwd(Context ctx)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			string result = string.Empty;
			try
			{
				result = callService.GetPolicyDefaultPwd(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
            return result;
		}

		public static string GetAlertInfo(Context ctx)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			string result = string.Empty;
			try
			{
				result = callService.GetAlertInfo(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
            return result;
		}

        public static void UpdateValidDate(Context ctx, PasswordPolicy newPolicy)
        {
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			try
			{
				// newPolicy is forwarded unchanged, and the method returns nothing.
				callService.UpdateValidDate(ctx, newPolicy);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
		}

		/// <summary>
		/// 修改密码后, 更新密码有效期;
		/// </summary>
		/// <param name="userId">账户标识内码</param>
        /// <param name="password">修改前的旧密码</param>
		/// <param name="isSystemGen">是否系统生成</param>
		/// <param name="salt">密码密钥</param>
		public static void ResetPwdValidDate(Context ctx, long userId, string password, string isSystemGen, string salt)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			try
			{
				// isSystemGen is a string, not a bool, and is passed through exactly as received.
				callService.ResetPwdValidDate(ctx, userId, password, isSystemGen, salt);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
		}

		/// <summary>
		/// 取账号的自定义密码策略
		/// </summary>
		/// <returns>string</returns>
		public static string GetUserPolicyLabel(Context ctx, long userId)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			string result = string.Empty;
			try
			{
				// Takes a userId, unlike GetPolicyLabel, which takes only the context.
				result = callService.GetUserPolicyLabel(ctx, userId);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
            return result;
		}
		/// <summary>
		/// 检查管理员密码
		/// </summary>
		public static bool CheckAdminPassword(Context ctx, long userId, string password)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
            try
			{
				return callService.CheckAdminPassword(ctx, userId, password);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
		}
		/// <summary>
		/// 获取PWD验证策略
		/// </summary>
		public static PasswordPolicy GetPWDPolicy(Context ctx)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			try
			{
				return callService.GetPWDPolicy(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
		}
		/// <summary>
		/// 重置用户默认密码
		/// </summary>
		/// <param name="pwd">新密码</param>
		public static ResultInfo ResetPolicyDefaultPwd(Context ctx, string pwd)
		{
			IPasswordPolicyService callService = ServiceFactory.GetPasswordPolicyService(ctx);
			try
			{
				// The ResultInfo from the service is returned unchanged for the caller to inspect.
				return callService.ResetPolicyDefaultPwd(ctx, pwd);
			}
			finally
			{
				ServiceFactory.CloseService(callService);
			}
		}
	}
}
