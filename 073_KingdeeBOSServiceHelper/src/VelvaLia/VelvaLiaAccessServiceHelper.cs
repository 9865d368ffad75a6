/*
 * Wraps IVelvaLiaAccessService for static callers and holds no state. Most methods get the service
 * from ServiceFactory with the given Context, forward their arguments and close the service in a
 * finally block. They return person lists, tokens, key pairs, company lists, encrypted values or
 * LightApp data as the service produces them. Two methods build on other calls instead:
 * GetPersonInfo builds on GetPerson and turns a missing or unsuccessful result into an empty list.
 * GetPersonImgsByUserIds combines UserXunTongServiceHelper lookups into a JSON object mapping user
 * id strings to photo URLs, and optionally fills a caller-supplied dictionary with the matching
 * user rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata;

using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.XunTong;
using Kingdee.BOS.Contracts.VelvaliaAccess;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.VelvaLia
{
    /// <summary>
    /// 协同窗口访问调用服务类
    /// </summary>
    [HotUpdate]
    public static class VelvaLiaAccessServiceHelper
    {
        /// <summary>
        /// 根据userfID获取用户基本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public static ResultInfo<List<XTPersonInfo>> GetPerson(Context ctx, List<int> userIds)
        {
            // Each call gets its own service instance and releases it in the finally below, even
            // when GetPerson throws.
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                return service.GetPerson(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Overload for long ids; a List&lt;int&gt; argument binds to the int overload above, since
        /// List&lt;T&gt; does not convert between element types.
        /// </summary>
        public static ResultInfo<List<XTPersonInfo>> GetPerson(Context ctx, List<long> userIds)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                return service.GetPerson(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取appId的访问令牌
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static ReportResult<Token> GetAccessToken(Context ctx, string appId, ScopeType scope)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // appId and scope are forwarded as given; the helper checks neither before calling
                // the service.
                return service.GetAccessToken(ctx, appId, scope);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Unlike GetAccessToken, takes no appId or scope; only the SecretType is forwarded with
        /// the context.
        /// </summary>
        public static ReportResult<Token> GetGroupAccessToken(Context ctx, SecretType sectype)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                return service.GetGroupAccessToken(ctx,sectype);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <param name="refreshToken"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static ReportResult<Token> GetRefreshToken(Context ctx, string appId, string refreshToken, ScopeType scope)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // The refresh token string is passed on unchecked, in the same argument order as
                // this method's parameters.
                return service.GetRefreshToken(ctx, appId, refreshToken, scope);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// Group counterpart of GetRefreshToken: only the refresh token is forwarded, with no appId
        /// or scope.
        /// </summary>
        public static ReportResult<Token> GetGroupRefreshToken(Context ctx, string refreshToken)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                return service.GetGroupRefreshToken(ctx, refreshToken);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取应用的新秘钥对
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userName">管理员账号</param>
        /// <param name="password">管理员密码</param>
        /// <param name="eid">用户组织eid</param>
        /// /// <returns></returns>
        public static ReportResult<QUAVOVANKeyInfo> GetNewKey(Context ctx, string userName, string password, string eid = "")
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // Credentials are forwarded exactly as given; this helper neither encrypts nor
                // validates userName or password.
                return service.GetNewKey(ctx, userName, password, eid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Like GetNewKey but without an eid, and the result carries a QUAVOVANSystemInfo rather
        /// than a QUAVOVANKeyInfo.
        /// </summary>
        public static ReportResult<QUAVOVANSystemInfo> GetQUAVOVANSystemNewKey(Context ctx, string userName, string password)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                return service.GetQUAVOVANSystemNewKey(ctx, userName, password);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 根据SN获取应用的新秘钥对
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="productSN">产品序列号</param>
        /// <param name="alias">事业部名称</param>
        /// /// <returns></returns>
        public static CloudApiResult<QUAVOVANKeyInfo> GetNewkeyBySN(Context ctx, string productSN, List<string> alias)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // ctx is used only to obtain the service; the service method receives just
                // productSN and alias.
                return service.GetNewkeyBySN( productSN, alias);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过序列号获取新的Key
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="alias">名称（如果Count为0，默认使用Sn(Get新秘钥, 根据Sn)）</param>
        /// <returns></returns>
        public static CloudApiResult<QUAVOVANKeyInfo> GetNewkey(Context ctx, List<string> alias)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // Unlike GetNewkeyBySN, this passes ctx to the service method and no explicit
                // serial number.
                return service.GetNewkey(ctx, alias);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取应用的旧Key
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userName">管理员账号</param>
        /// <param name="password">管理员密码</param>
        /// <param name="eid">用户组织eid</param>
        /// /// <returns></returns>
        public static ReportResult<string> GetOldKey(Context ctx, string userName, string password, string eid = "")
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // The old key comes back as a plain string inside ReportResult, not as a
                // QUAVOVANKeyInfo like GetNewKey.
                return service.GetOldKey(ctx, userName, password, eid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取管理员可管理的组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static NormalResult<List<CompanyInfo>> GetAdminCompany(Context ctx, string userName, string password)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // The company list comes wrapped in NormalResult, a different wrapper from the
                // ReportResult used by the token and key methods.
                return service.GetAdminCompany(ctx, userName, password);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取人员全称
        /// </summary>
        /// <param name="context"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public static List<XTPersonInfo> GetPersonInfo(Context context, List<int> userIds)
        {
            // Starts with an empty list so that every early exit returns a list instead of null.
            var persons = new List<XTPersonInfo>();
            // Null or empty input returns before any service call, so an empty id list costs no
            // round trip.
            if (userIds == null || userIds.Count < 1)
            {
                return persons;
            }
            // Calls the int overload of GetPerson, which opens and closes its own service.
            var res = GetPerson(context, userIds);
            // 获取协同人员失败
            if (res == null || !res.Successful)
                return persons;

            // On success the service's list replaces the empty one and is returned as is.
            persons = res.Result;
            return persons;
        }

        /// <summary>
        /// 按人员ID列表 生成用户ID关联人员头像的JSON对象
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="userIds">人员IDs</param>
        /// <param name="userDict">传入参数,用于返回  用户ID(userfID) 与 协同用户(fopenid) 一一映射表 {int,协同用户(含头像)}</param>
        /// <returns>{"123":"图片地址","246":"图片地址"}</returns>
        public static JSONObject GetPersonImgsByUserIds(Context context, List<int> userIds, IDictionary<int, DynamicObject> userDict = null)
        {
            // The result is keyed by user id text; an empty object means no ids were given, no
            // rows were found, or no photos exist.
            var images = new JSONObject();
            if (userIds == null || userIds.Count < 1)
            {
                return images;
            }


            // Removes duplicates before the lookups, e.g. ids [5, 5, 7] become [5, 7]; the new
            // list is only assigned locally, so the caller's list is left as it was.
            userIds = userIds.Distinct().ToList();

            // 查询用户对应表
            if (userDict != null)
            {
                // User rows are only queried when the caller supplies a dictionary to fill; with
                // userDict null this lookup is skipped.
                DynamicObjectCollection users = UserXunTongServiceHelper.GetXTUserListByUserIDs(context, userIds);
                // A null row collection returns the empty object at once, so the photo lookup
                // below is skipped as well.
                if (users == null)
                {
                    return images;
                }
                for (var i = 0; i < users.Count; i++)
                {
                    var user = users[i];
                    // 无openid
                    if (!user.Contains("FUSERID") || !user.Contains("fopenid"))
                    {
                        // Rows lacking the FUSERID or fopenid column never reach userDict.
                        continue;
                    }
                    int userId;
                    // The TryParse result is ignored: a value that does not parse leaves userId at
                    // 0, so that row is stored under key 0.
                    int.TryParse(user["FUSERID"].ToString(), out userId);
                    // Indexer assignment overwrites, so if two rows share a FUSERID the later row
                    // wins and no duplicate-key exception is thrown.
                    userDict[userId] = user;
                }
            }


            //人员头像
            var maps = UserXunTongServiceHelper.GetUserMapByUserId(context, userIds);
            // Photo maps are fetched for every distinct id whether or not userDict was given; ids
            // without a usable photo get no key in the result.
            foreach (var map in maps)
            {
                // 获取不到头像则跳过
                if (map == null || map.PhotoUrl.IsNullOrEmptyOrWhiteSpace())
                {
                    continue;
                }

                // The key is the numeric id as text, e.g. UserId 123 gives "123", and the value is
                // the photo URL string.
                images[map.UserId.ToString()] = map.PhotoUrl;
            }
            return images;
        }
        /// <summary>
        /// 密码加密
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <returns></returns>
        public static string EncryptPWD(Context ctx, string password, string salt)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // ctx only selects the service; password and salt are passed to EncryptPWD without
                // the context.
                return service.EncryptPWD(password, salt);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 加密编辑器轻应用秘钥
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int EncryptAppSecret(Context ctx)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // Takes no input beyond the context and returns the service's int result
                // unchanged.
                return service.EncryptAppSecret(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }


        /// <summary>
        /// 2.0编辑器 本地自研应用信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static LightApp GetLightAppOfBuildBySelf(Context ctx, string appId)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // Returns the LightApp directly with no result wrapper, unlike GetLightAppInfo
                // below.
                return service.GetLightAppOfBuildBySelf(ctx, appId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 云之家2.0 --获取云管理编辑器的应用信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public static NormalResult<LightApp> GetLightAppInfo(Context ctx, string appId)
        {
            var service = ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
            try
            {
                // Same appId lookup as above, but the LightApp comes wrapped in NormalResult, so
                // callers can check success.
                return service.GetLightAppInfo(ctx, appId);
            }
            finally
            {
                // Closes the service whether the call returns or throws, like every service-backed
                // method in this class.
                ServiceFactory.CloseService(service);
            }
        }
    }

}
