/*
 * Gives static access to the forgot-password operations: saving and reading the user record,
 * storing phone and mail verification codes, counting how many were sent, marking phones, mails
 * and codes as checked or successful, and resetting the password statistics. Every such method
 * gets a new IForgetPwdService for the caller's Context, passes its arguments through unchanged,
 * returns the service's answer and closes the service in a finally block. The methods keep no
 * state between calls, so any ordering between saving tokens and checking them is not enforced
 * here. GetUserDisableConfig differs: it reads a per-user parameter through the metadata and
 * user-parameter services instead.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity.ForgetPassword;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// [分类 系统管理]
    /// [模块 忘记密码]
    /// SDK接口
    /// </summary>
    public class ForgetPwdServiceHelper
    {
        public static void SaveForgetPwdUser(Context ctx, ForgetPwdUserInfo fuser)
        {
            // The service is fetched for this call and kept only in a local, so nothing carries
            // over to the next method call.
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                service.SaveForgetPwdUser(ctx, fuser);
            }
            finally
            {
                 // Closing in finally releases the service even when the save throws; the
                 // exception still reaches the caller.
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 按帐套的身份标识号Guid查询忘记密码业务实体属性
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <returns>忘记密码业务实体属性</returns>
        /// <param name="guid"></param>
        public static ForgetPwdUserInfo GetFuserByGuid(Context ctx,string guid )
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // The service's result is returned as is; no null or empty check is made on it or
                // on guid here.
                return service.GetFuserByGuid(ctx, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新身份令牌中的Guid与手机/邮箱认证日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <param name="phoneOrMail"></param>
        /// <returns></returns>
        public static bool UpdateCheckedPhoneOrMail(Context ctx, string guid,string phoneOrMail)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // The bool comes straight from the service; this wrapper adds no retry and no
                // check of guid or phoneOrMail.
                return service.UpdateCheckedPhoneOrMail(ctx, guid, phoneOrMail);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取发送的手机验证码次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phone"></param>
        /// <param name="time"></param>
        /// <returns></returns>
       public static int GetSendPhoneCodeTimes(Context ctx, string phone, DateTime time)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // time is forwarded untouched; how it bounds the count is up to the service, and
                // the int result is returned without adjustment.
                return service.GetSendPhoneCodeTimes(ctx, phone, time);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

       /// <summary>
       /// 获取发生的邮箱验证码次数
       /// </summary>
       /// <param name="ctx"></param>
       /// <param name="mail"></param>
       /// <param name="time"></param>
       /// <returns></returns>
       public static int GetSendMailCodeTimes(Context ctx, string mail, DateTime time)
       {
           var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
           try
           {
               // Mirrors GetSendPhoneCodeTimes with a mail address instead of a phone number,
               // calling the service's mail counterpart.
               return service.GetSendMailCodeTimes(ctx, mail, time);
           }
           finally
           {
                ServiceFactory.CloseService(service);
           }
       }

        /// <summary>
        /// 判断身份令牌中的手机/邮箱是否验证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <param name="phoneOrMail"></param>
        /// <returns></returns>
        public static bool IsPhoneOrMailChecked(Context ctx, string guid,string phoneOrMail)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // Only reports the state; this wrapper does not change it.
                return service.IsPhoneOrMailChecked(ctx, guid, phoneOrMail);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存发送到手机上的验证码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        /// <param name="guid"></param>
        public static void SavePhoneToken(Context ctx, TokenInfo token,string guid)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // token and guid go to the service as given, with no check here that either is
                // present.
                service.SavePhoneToken(ctx, token, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存发送到邮箱上的验证码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        /// <param name="guid"></param>
        public static void SaveMailToken(Context ctx, TokenInfo token, string guid)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // Mirrors SavePhoneToken, calling the service's mail variant with the same
                // arguments.
                service.SaveMailToken(ctx, token, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取发送到手机或邮箱上的验证码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <param name="style"></param>
        /// <param name="phoneOrMail"></param>
        /// <returns></returns>
         public static List<TokenInfo> GetPhoneOrMailTokenList(Context ctx, string guid,string style,string phoneOrMail)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // style is passed through as an opaque string; this method neither interprets it
                // nor filters the returned list.
                return service.GetPhoneOrMailTokenList(ctx, guid, style, phoneOrMail);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

         /// <summary>
         /// 验证成功后修改验证码的状态
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="guid"></param>
         /// <returns></returns>
         public static bool UpdateCheckedToken(Context ctx, string guid)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                return service.UpdateCheckedToken(ctx, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

         /// <summary>
         /// 判断验证码是否被验证过
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="guid"></param>
         /// <returns></returns>
         public static bool IsTokenChecked(Context ctx, string guid)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // A read-only query that takes the same guid argument as UpdateCheckedToken.
                return service.IsTokenChecked(ctx, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// /验证成功后修改验证码的状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
         public static bool UpdateSuccessToken(Context ctx, string guid)
        {
            var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
            try
            {
                // Calls a different service method from UpdateCheckedToken despite the shared
                // summary text, so the two are not interchangeable.
                return service.UpdateSuccessToken(ctx, guid);
            }
            finally
            {
                 ServiceFactory.CloseService(service);
            }
        }

         /// <summary>
         /// 获取渠道登录认证设置
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="userId"></param>
         /// <returns></returns>
         public static DynamicObject GetUserDisableConfig(Context ctx, long userId)
         {

             // The parameter item name and the settings form id together select which stored user
             // parameter is read.
             var itemKey = "DisableLoginAuthenticationConfig";
             var settingFormId = "SEC_DisableLoginAuthentication";
             // 参数服务
             var upService = ServiceFactory.GetService<IUserParameterService>(ctx);
             // 参数对象
             var form = ServiceFactory.GetMetaDataService(ctx).Load(ctx, settingFormId, true) as Core.Metadata.FormMetadata;
             // If the settings form metadata cannot be loaded as FormMetadata, null is returned
             // before the user-parameter service is used.
             if (form == null)
             {
                 return null;
             }
             // The form's BusinessInfo gives the parameter's structure and userId picks whose
             // settings are loaded; the loaded DynamicObject is returned without further checks.
             var data = upService.Load(ctx, form.BusinessInfo, userId, itemKey);
             return data;
         }
         /// <summary>
         /// 重置登录密码统计数据
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="toStatistic"></param>
         public static void ResetPwdStatistic(Context ctx, ForgetPwdStatistic toStatistic)
         {
             var service = ServiceFactory.GetService<IForgetPwdService>(ctx);
             try
             {
                 // toStatistic is handed to the service as given; what gets reset is decided
                 // there.
                 service.ResetPwdStatistic(ctx, toStatistic);
             }
             finally
             {
                  ServiceFactory.CloseService(service);
             }
         }
     
    }
}
