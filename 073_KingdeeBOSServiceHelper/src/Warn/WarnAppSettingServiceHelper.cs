/*
 * Wraps the IWarnAppSettingService for light-app settings. It reads settings by solution id or by
 * numeric id, reads display fields, filters variable fields, adds and deletes settings, and stores
 * titles and content formats. Every method follows the same pattern: get a service bound to the
 * context, forward the arguments unchanged in one call, and close the service in finally. No state
 * is kept between calls. The numeric id returned by GetLightAppFidBySoluctionId, or held on a
 * setting, is the kind of id that the id-based readers and AddGetWarnAppTitle take.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 轻应用方案表
    /// </summary>
    public class WarnAppSettingServiceHelper
    {
        /// <summary>
        /// 通过方案ID获取方案设置表
        /// </summary>
        /// <returns></returns>
        public static WarnLightAppSetting GetWarnLightAppSettingBySoluctionId(Context ctx, string warnSoluctionId)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // The solution id is a string, while the id-based readers below take an int.
                return service.GetWarnLightAppSettingBySoluctionId(ctx, warnSoluctionId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过方案ID获取IDs
        /// </summary>
        /// <returns></returns>
        public static int GetLightAppFidBySoluctionId(Context ctx, string warnSoluctionId)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Only the int id is returned, not the whole setting. Callers can then pass it to
                // the id-based readers or to AddGetWarnAppTitle.
                return service.GetLightAppFidBySoluctionId(ctx, warnSoluctionId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static WarnLightAppSetting GetWarnLightAppSetting(Context ctx,int lightAppSettingId)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Returns the setting for the given id. GetWarnLightAppSettingHead below takes the
                // same id but calls a separate service method.
                return service.GetWarnLightAppSetting(ctx,lightAppSettingId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static WarnLightAppSetting GetWarnLightAppSettingHead(Context ctx, int lightAppSettingId)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Same argument as GetWarnLightAppSetting, but forwarded to the service's Head
                // method.
                return service.GetWarnLightAppSettingHead(ctx, lightAppSettingId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static WarnLightAppDetialSetting GetWarnLightAppDetialSetting(Context ctx,int lightAppSettingId,List<WarnNameVariableField> warnVariableFields)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // The caller's variable field list is passed through with the id. This helper does
                // not filter or copy it.
                return service.GetWarnLightAppDetialSetting(ctx,lightAppSettingId, warnVariableFields);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public static List<LightAppDisplayField> GetWarnLightAppDisplayFields(Context ctx, int lightAppSettingId, List<WarnNameVariableField> warnVariableFields)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Takes the same arguments as GetWarnLightAppDetialSetting but returns a list of
                // LightAppDisplayField instead of one detail object.
                return service.GetWarnLightAppDisplayFields(ctx, lightAppSettingId, warnVariableFields);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取规则字段
        /// </summary>
        public static List<WarnNameVariableField> GetContianFieldList(Context ctx,List<WarnNameVariableField> fields, List<string> strFields)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // The service call does not receive ctx. Here the context is used only to get the
                // service instance.
                return service.GetContianFieldList(fields,strFields);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public static WarnAppSetting AddGetWarnAppSetting(Context ctx, WarnAppSetting model)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Returns the WarnAppSetting object that the service gives back, not the model
                // that was passed in.
                return service.AddGetWarnAppSetting(ctx, model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public static ResultInfo DeleteWarnAppSettingByWarnId(Context ctx, string warnSoluctionId)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Deletes by the string solution id, and the service's ResultInfo is returned
                // unchanged.
                return service.DeleteWarnAppSettingByWarnId(ctx, warnSoluctionId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The first of three AddGetWarnAppTitle overloads. This one takes a plain string title and
        /// the numeric setting id.
        /// </summary>
        public static void AddGetWarnAppTitle(Context ctx, string title, int fid)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                service.AddGetWarnAppTitle(ctx, title, fid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void AddGetWarnAppTitle(Context ctx, LocaleValue contentformartLocaleValue, LocaleValue titleLocaleValue, int fid)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                // Both the content format and the title are passed as LocaleValue.
                service.AddGetWarnAppTitle(ctx,contentformartLocaleValue,titleLocaleValue, fid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// This overload takes the content format as a string and the title as a LocaleValue. The
        /// compiler chooses among the three overloads by argument type.
        /// </summary>
        public static void AddGetWarnAppTitle(Context ctx, string contentformartLocaleValue, LocaleValue titleLocaleValue, int fid)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingService>(ctx);
            try
            {
                service.AddGetWarnAppTitle(ctx, contentformartLocaleValue, titleLocaleValue, fid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
