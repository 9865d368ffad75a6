/*
 * Forwards data-masking scheme, field and rule calls to the ICvpMkService obtained for the given
 * context. Each method gets the service from ServiceFactory, makes one call and closes the service
 * in a finally block, so the service is closed whether the call returns or throws. The three save
 * methods let service exceptions reach the caller. The two read methods log any exception with the
 * context and return null instead.
 */
using Kingdee.BOS.Contracts.Cvp;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.CvpManage
{
    /// <summary>
    /// 该类方法勿擅自修改
    /// </summary>
    public class CvpMkServiceHelper
    {
        /// <summary>
        /// 保存方案配置下的字段映射关系
        /// </summary>
        public static bool SaveMkScheme(Context ctx, List<CvpMkSchemeSetting> settings)
        {
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetService<ICvpMkService>(ctx);
            try
            {
                // An exception here propagates to the caller after the finally block closes the
                // service.
                return service.SaveMkScheme(ctx, settings);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存字段脱敏配置
        /// </summary>
        public static bool SaveMkFieldSet(Context ctx, CvpMkFieldSetting setting)
        {
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetService<ICvpMkService>(ctx);
            try
            {
                return service.SaveMkFieldSet(ctx, setting);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存字段脱敏级别
        /// </summary>
        public static bool SaveFieldMkType(Context ctx, Dictionary<string, string> setDictionary)
        {
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetService<ICvpMkService>(ctx);
            try
            {
                return service.SaveFieldMkType(ctx, setDictionary);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取脱敏方案配置
        /// </summary>
        public static List<CvpMkSchemeInfo> GetMkScheme(Context ctx, string formId)
        {
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetService<ICvpMkService>(ctx);
            try
            {
                return service.GetMkScheme(ctx, formId);
            }
            catch (Exception Exp)
            {
                // The error is logged under the "BOS" category with the exception attached, and is
                // not rethrown.
                LoggerWithContext.Error(ctx, "BOS", string.Format("获取脱敏方案配置发生异常:{0}", Exp.Message), Exp);
            }
            finally
            {
                // Closing runs after the catch, so the service is released on both success and
                // failure.
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
            // Reached only when the service call threw, so callers cannot tell a failure from a
            // service that itself returned null.
            return null;
        }

        /// <summary>
        /// 获取脱敏规则信息
        /// </summary>
        public static CvpMkRuleInfo GetMkRule(Context ctx, string mkType)
        {
            var service = Kingdee.BOS.Contracts.ServiceFactory.GetService<ICvpMkService>(ctx);
            try
            {
                return service.GetMkRule(ctx, mkType);
            }
            catch (Exception Exp)
            {
                // As in GetMkScheme, a failure is logged instead of rethrown.
                LoggerWithContext.Error(ctx, "BOS", string.Format("获取脱敏规则配置发生异常:{0}", Exp.Message), Exp);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
            // Null here means the rule lookup threw; the cause is recorded only in the log.
            return null;
        }
    }
}
