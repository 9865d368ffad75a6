/*
 * Forwards user-parameter operations to IUserParameterService. These save, load, clean and delete
 * parameter content keyed by a parameter object id, a user id and an optional sKey. Other calls
 * store form layout parameters and form settings, handle parameter groups addressed by sId, read
 * and write a next-entry scheme id per form, and clear the service's parameter cache. Each method
 * obtains a proxy from ServiceFactory.GetService<IUserParameterService> for the given context and
 * makes one call with its arguments unchanged. UpdateUserParameter, the batch next-entry-scheme
 * methods and the cache methods close the proxy in a finally block; the remaining methods call the
 * proxy and return its result directly. No state is held between calls.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;


namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 用于用户个性化参数服务的服务接口封装
    /// </summary>
    public class UserParamterServiceHelper
    {
        #region 自定义单据格式
        private const string NextEntrySchemeId = "NextEntrySchemeId";

        /// <summary>
        /// Writes parameter data described by info under parameterObjId. The proxy is closed in
        /// finally, so an exception from the service still releases it.
        /// </summary>
        public static void UpdateUserParameter(Context ctx, BusinessInfo info, string parameterObjId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            try
            {
                serviceProxy.UpdateUserParameter(ctx, info, parameterObjId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        public static void SaveFormParameter(Context ctx, string parameterObjId, string sContent)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Stores sContent under parameterObjId without a layout id; the four-argument overload
            // below adds layoutId to the key.
            serviceProxy.SaveFormParameter(ctx, parameterObjId, sContent);
        }

        public static FormParaSetting LoadFormParaSetting(Context ctx, string formId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Returns the FormParaSetting the service loads for formId; SaveFormParaSetting writes
            // an object of the same type back.
            return serviceProxy.LoadFormParaSetting(ctx, formId);
        }
        public static void SaveFormParaSetting(Context ctx, FormParaSetting setting)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // setting is passed whole with no separate formId, so which form it applies to comes
            // from the object itself.
            serviceProxy.SaveFormParaSetting(ctx, setting);
        }
        #endregion

        #region 菜单新建/更改单据格式
        public static void SaveFormParameter(Context ctx, string parameterObjId, string layoutId, string sContent)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Same as the three-argument SaveFormParameter, but with layoutId added as a key
            // argument. The matching read is LoadFormParameter(ctx, parameterObjId, layoutId).
            serviceProxy.SaveFormParameter(ctx, parameterObjId, layoutId, sContent);
        }

        public static string LoadFormParameter(Context ctx, string parameterObjId, string layoutId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Layout-keyed read; the overload below omits layoutId and pairs with the
            // three-argument save.
            return serviceProxy.LoadFormParameter(ctx, parameterObjId, layoutId);
        }

        public static string LoadFormParameter(Context ctx, string parameterObjId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Read counterpart of the three-argument SaveFormParameter: keyed by parameterObjId
            // only.
            return serviceProxy.LoadFormParameter(ctx, parameterObjId);
        }
        #endregion

        #region 存储与加载自定义用户个性参数
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, long userId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // sKey defaults to an empty string and is forwarded unchanged together with info, obj,
            // parameterObjId and userId; the bool returned is the service's answer.
            return serviceProxy.Save(ctx, info, obj, parameterObjId, userId, sKey);
        }
        public static bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, long userId, Kingdee.BOS.Orm.OperateOption option, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Same as the previous Save with an OperateOption added. option sits before the
            // optional sKey, so positional callers pass it before any key.
            return serviceProxy.Save(ctx, info, obj, parameterObjId, userId, option, sKey);
        }

        /// <summary>
        /// 保存用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="xml"></param>
        /// <param name="sKey"></param>
        /// <param name="bFormatXml"></param>
        /// <returns></returns>
        public static bool Save(Context ctx, string parameterObjId, long userId, string xml, string sKey = "", bool bFormatXml = true)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Saves raw xml instead of a DynamicObject. bFormatXml defaults to true and, like
            // sKey, is passed to the service unchanged.
            return serviceProxy.Save(ctx, parameterObjId, userId, xml, sKey, bFormatXml);
        }


        /// <summary>
        /// 清理用户参数
        /// </summary>
        /// <param name="parameterObjId"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static bool Clean(Context ctx, string parameterObjId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Removes stored parameters for parameterObjId and sKey without any user id; the bool
            // result comes from the service.
            return serviceProxy.Clean(ctx, parameterObjId, sKey);
        }

        /// <summary>
        /// 加载参数
        /// </summary>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string LoadUserOptionParameter(Context ctx, string parameterObjId, long userId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // This calls the service's Load with an explicit empty sKey, so it returns the same as
            // Load(ctx, parameterObjId, userId) below with sKey omitted.
            return serviceProxy.Load(ctx, parameterObjId, userId, "");
        }
        public static DynamicObject LoadUserOptionParameter(Context ctx, BusinessInfo info, long userId, string parameterObjId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Equivalent to Load(ctx, info, userId, parameterObjId) below with sKey omitted; the
            // service receives an explicit empty sKey.
            return serviceProxy.Load(ctx, info, userId, parameterObjId, "");
        }

        public static string Load(Context ctx, string parameterObjId, long userId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // String-returning load keyed by parameterObjId, userId and optional sKey.
            return serviceProxy.Load(ctx, parameterObjId, userId, sKey);
        }

        /// <summary>
        /// 加载用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sKey"></param>
        public static string LoadXml(Context ctx, string parameterObjId, long userId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Takes the same key arguments as the string Load above; only the service method
            // called differs.
            return serviceProxy.LoadXml(ctx, parameterObjId, userId, sKey);
        }

        public static DynamicObject Load(Context ctx, BusinessInfo info, long userId, string parameterObjId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Returns a DynamicObject shaped by info instead of a string. The order here is info,
            // userId, parameterObjId, whereas the Save overloads take parameterObjId before
            // userId.
            return serviceProxy.Load(ctx, info, userId, parameterObjId, sKey);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public static object GetParamter(Context ctx, long userId, string parameterObjId, string parameterName)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Reads one named value. The result is typed object, so callers need a cast to use it
            // as a specific type.
            return serviceProxy.GetParamter(ctx, userId, parameterObjId, parameterName);
        }
        #endregion

        #region ModifyDesc 2014.4
        /// <summary>
        /// 保存用户参数组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string Save(Context ctx, BusinessInfo info, DynamicObject obj,
            string parameterObjId, string sId, long userId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Group save keyed by sId; unlike the bool Save overloads, it returns the service's
            // string. Overload resolution tells it apart from Save(ctx, info, obj, parameterObjId,
            // userId, sKey) only by the order of the string and long arguments. If sId and userId
            // are swapped with a string third argument, the other method is called.
            return serviceProxy.Save(ctx, info, obj, parameterObjId, sId, userId);
        }

        public static string Save(Context ctx, BusinessInfo info, DynamicObject obj,
            string parameterObjId, string sId, long userId, OperateOption option)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Adds an OperateOption to the group save; here it comes last, after userId, unlike
            // the bool overload where it precedes sKey.
            return serviceProxy.Save(ctx, info, obj, parameterObjId, sId, userId, option);
        }

        public static DynamicObject Load(Context ctx, string sId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Loads a group by sId alone, with no user id or BusinessInfo, and returns the
            // service's DynamicObject.
            return serviceProxy.Load(ctx, sId);
        }

        /// <summary>
        /// 删除用户参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sId"></param>
        /// <returns></returns>
        public static bool Delete(Context ctx, string sId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Deletes by sId and returns the service's bool; the void overloads below delete by
            // parameterObjId instead.
            return serviceProxy.Delete(ctx, sId);
        }

        public static void Delete(Context ctx, string parameterObjId, long userId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Deletes entries for parameterObjId, userId and optional sKey; nothing is returned.
            serviceProxy.Delete(ctx, parameterObjId, userId, sKey);
        }

        public static void Delete(Context ctx, string parameterObjId, string sKey, long[] withoutUserIds)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // withoutUserIds is forwarded unchanged. sKey is required here, unlike the overload
            // above where it is optional.
            serviceProxy.Delete(ctx, parameterObjId, sKey, withoutUserIds);
        }

        /// <summary>
        /// 获取转单后分录切换的方案ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static string GetNextEntrySchemeId(Context ctx, string formId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // Reads the scheme id stored for formId; UpdateNextEntrySchemeId writes it.
            return serviceProxy.GetNextEntrySchemeId(ctx, formId);
        }

        /// <summary>
        /// 更新转单后分录切换的方案ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="nextEntrySchemeId"></param>
        public static void UpdateNextEntrySchemeId(Context ctx, string formId, string nextEntrySchemeId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            serviceProxy.UpdateNextEntrySchemeId(ctx, formId, nextEntrySchemeId);
        }

        /// <summary>
        /// 批量获取转单后分录切换的方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public static List<DynamicObject> BatchGetNextEntryScheme(Context ctx, string formId)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);

            try
            {
                // The list is produced by the service. The finally block closes the proxy once the
                // call completes, including when it throws.
                return serviceProxy.BatchGetNextEntryScheme(ctx, formId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 批量清理转单后分录切换的方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="objs"></param>
        public static void BatchClearNextEntryScheme(Context ctx, string formId, List<DynamicObject> objs)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);

            try
            {
                // objs is handed over unchanged; the helper does not check its entries against
                // formId.
                serviceProxy.BatchClearNextEntryScheme(ctx, formId, objs);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }


        /// <summary>
        /// 构造保存用户参数<包括个性化方案参数>
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="parameterObjId">参数对象标识</param>
        /// <param name="userId">用户标识</param>
        /// <param name="myParams">用户参数</param>
        /// <returns></returns>
        public static bool InsertNewUserParammter(Context ctx, BusinessInfo businessInfo, string parameterObjId,
            long userId, Dictionary<string, object> myParams)
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);
            // businessInfo, userId and myParams are forwarded unchanged, and the service's bool is
            // returned.
            return serviceProxy.InsertNewUserParammter(ctx, businessInfo, parameterObjId, userId, myParams);
        }

        #endregion ModifyDesc 2014.4



        #region CachedScopedItems 用户个性化参数缓存相关

        /// <summary>
        /// 清除UserParamterService缓存工厂的当前域中当前缓存区域的所有缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="userId"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="sKey"></param>
        public static void ClearCache(Context ctx, BusinessInfo info, long userId,
            string parameterObjId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);

            try
            {
                // Clears cached parameter data for the given info, userId, parameterObjId and
                // sKey. The proxy is closed in finally even if clearing throws.
                serviceProxy.ClearCache(ctx, info, userId, parameterObjId, sKey);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 清除UserParamterService缓存工厂的当前域中当前缓存区域的所有缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <param name="userId"></param>
        /// <param name="sKey"></param>
        public static void ClearCache(Context ctx, string parameterObjId, long userId, string sKey = "")
        {
            IUserParameterService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<IUserParameterService>(ctx);

            try
            {
                // Overload without BusinessInfo that takes parameterObjId before userId, the same
                // leading order as Load(ctx, parameterObjId, userId, sKey).
                serviceProxy.ClearCache(ctx, parameterObjId, userId, sKey);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        #endregion CachedScopedItems 用户个性化参数缓存相关
    }
}
