/*
 * Most methods are static pass-throughs to IUserService: they get a service for the caller's
 * Context, forward the arguments unchanged, and close the service in a finally block. Two members
 * differ. GetContextByToken resolves a Context from a session token through SessionManager and
 * opens no service. GenerateGlogsUrl builds a survey link from a configuration switch, the current
 * HTTP request's scheme, host and port, the BOS version, and a per-host key kept in a shared
 * cache. The class holds no fields, so that cache entry is the only state calls share, and no call
 * order is required beyond supplying a valid Context.
 */
using RequestUtility = Kingdee.BOS.KDHttpUtility.RequestUtility;
using System;
using System.Text;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.VersionInfor;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.Msg;
using Kingdee.BOS.ServiceFacade.KDServiceFx;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 用户管理类服务
    /// </summary>
    public class UserServiceHelper
    {

        /// <summary>
        /// 获取当前用户的链接信息(所属小组，部门，公司机构，默认小组，默认部门，默认公司机构，管理公司机构)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns>用户链接关系信息</returns>
        public static UserLink GetUserLinkInfo(Context ctx, long userId)
        {
            // The service is fetched on every call from ctx, so each wrapper works with whatever
            // instance the factory hands out for that context, and nothing is kept on the class
            // between calls.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            // Every wrapper below repeats this try/finally pairing. The call's result or exception
            // passes straight through to the caller, and CloseService still runs, so a throwing
            // service call does not leave the instance open.
            try
            {
                // Returns whatever the service builds, including null, with no check on it.
                return serv.GetUserLinkInfo(ctx, userId);
            }
            finally
            {
                // Runs after the return value has been computed but before control reaches the
                // caller, so the caller receives the result only once the service is closed.
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取当前用户的链接信息(支持用户无效)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns>用户链接关系信息</returns>
        public static UserLink GetUserValidLinkInfo(Context ctx, long userId)
        {
            // Differs from GetUserLinkInfo only in which service method it calls; the open and
            // close steps are identical.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserValidLinkInfo(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取当前用户在比较的上下文
        /// </summary>
        /// <param name="userToken">用户标识</param>
        /// <returns>当前用户的上下文</returns>
        public static Context GetContextByToken(string userToken)
        {
            // Works from SessionManager alone. Unlike the wrappers, it needs no Context and opens
            // no IUserService.
            KDServiceSession session = SessionManager.GetByUserToken(userToken);
            // Both checks are needed because an unknown token gives no session, and a session may
            // exist without an application context. In either case the caller gets null and must
            // check for it.
            if (session != null && session.AppContext != null)
            {
                return session.AppContext;
            }
            return null;
        }

        /// <summary>
        /// 带表单权限的统计账号数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static long GetValidUserCount(Context ctx, string formId)
        {
            // formId is forwarded unchanged, and the service alone decides how the form narrows
            // the count.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetValidUserCount(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Returns the service's form id as it comes, with no fallback here if it is null or empty.
        /// </summary>
        public static string GetPageFormId(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetPageFormId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The attribute makes callers get a compiler warning pointing to GetUserPassportByUserID.
        /// The id is forwarded as an int, so ids outside int range cannot go through this overload.
        /// </summary>
        [Obsolete("userId格式不对使用新接口：GetUserPassportByUserID")]
        public static UserPassportInfo GetUserPassport(Context ctx, int userId)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserPassport(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 根据UserID获取用户通行证
        /// </summary>
        /// <param name="ctx">当前用户的上下文</param>
        /// <param name="userId">UserID</param>
        /// <returns>用户通行证信息</returns>
        public static UserPassportInfo GetUserPassportByUserID(Context ctx, long userId)
        {
            // Takes the id as long, matching the other user-id methods in this class.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserPassportByUserID(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 检查用户通行证是否已变化
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>用户通行证是否已变化(变化是指用户切换账号、超级管理员采纳通行证等操作)</returns>
        public static bool CheckUserPassportChange(Context ctx, string AccessToken)
        {
            // AccessToken is forwarded exactly as given, and the boolean comes straight from the
            // service.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.CheckUserPassportChange(ctx, AccessToken);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Nothing is handed back to the caller, so a failure shows up only as an exception from
        /// the service; the service is closed either way.
        /// </summary>
        public static void SaveUserPassport(Context ctx, UserPassportInfo passportInfo)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.SaveUserPassport(ctx, passportInfo);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// Same shape as SaveUserPassport but calls the service's IDE-specific save with the
        /// caller's passport object.
        /// </summary>
        public static void SaveUserPassportIDE(Context ctx, UserPassportInfo passportInfo)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.SaveUserPassportIDE(ctx, passportInfo);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Void, so success is shown only by the absence of an exception. IsActivateKdPassport can
        /// be called afterwards to read the activation state.
        /// </summary>
        public static void ActivateKdPassport(Context ctx, string passportId)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.ActivateKdPassport(ctx, passportId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 是否已经激活账号
        /// </summary>
        /// <param name="passportId"></param>
        /// <returns></returns>
        public static bool IsActivateKdPassport(Context ctx, string passportId)
        {
            // Opens its own service instance, separate from the one ActivateKdPassport used, so
            // checking after activation is a new round trip.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.IsActivateKdPassport(ctx, passportId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The passport id and access token are both forwarded, and the service decides how each is
        /// used.
        /// </summary>
        public static void DeleteUserPassportIDE(Context ctx, string passId, string accessToken)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.DeleteUserPassportIDE(ctx, passId, accessToken);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Takes only the context, so the scope of the repair is set by ctx rather than by any
        /// argument.
        /// </summary>
        public static void RepairUserPassportId(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.RepairUserPassportId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The password string is passed through untouched. Any hashing or policy check belongs to
        /// the service, and its outcome comes back in the returned ResultInfo.
        /// </summary>
        public static ResultInfo ResetUserPassword(Context ctx, long userId, string password)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.ResetUserPassword(ctx, userId, password);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The list is forwarded whole, and an empty or null list is left to the service to accept
        /// or reject.
        /// </summary>
        public static ResultInfo UpdateUserGroup(Context ctx, List<Kingdee.BOS.BusinessEntity.UserManager.RegUserInfo> userList)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateUserGroup(ctx, userList);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 上传一张人脸照片
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="imagebase64">png格式</param>
        /// <returns></returns>
        public static bool UpdateFaceImage(Context ctx, long userId, string imagebase64, string uid)
        {
            // The image arrives as a base64 string rather than bytes, unlike UpdateSignetImage.
            // The string and uid reach the service unchanged.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateFaceImage(ctx, userId, imagebase64, uid);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The raw image bytes and the path go to the service together, and its boolean is returned
        /// as is.
        /// </summary>
        public static bool UpdateSignetImage(Context ctx, long userId, byte[] image, string signetpath)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateSignetImage(ctx, userId, image, signetpath);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 复制签名至本地
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid"></param>
        /// <param name="signet"></param>
        /// <returns></returns>
        public static string SaveSignetToLocal(Context ctx, long userid, byte[] signet, string signetPath)
        {
            // Returns the service's string unchanged; what that string names is set by the
            // service.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.SaveSignetToLocal(ctx, userid, signet, signetPath);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 保存签名到临时文件目录中
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="signet">签名数据</param>
        /// <param name="signetPath">签名文件路径</param>
        /// <returns>临时文件Id</returns>
        public static string SaveSignetToTempFilePath(Context ctx, long userId, byte[] signet, string signetPath)
        {
            // Takes the same arguments as SaveSignetToLocal but calls the service's temp-directory
            // save, returning the temp file id it produces.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.SaveSignetToTempFilePath(ctx, userId, signet, signetPath);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// The result is an untyped DynamicObject, so callers read its fields by name.
        /// </summary>
        public static DynamicObject GetSignetImage(Context ctx, long userId)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetSignetImage(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// 根据id获取所有启用的用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserIds"></param>
        /// <returns></returns>
        public static List<PhoneInfo> GetUsePhoneById(Context ctx, List<string> UserIds)
        {
            // The ids are strings here, although most methods in this class take long ids, so
            // callers must convert before calling.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUsePhoneById(ctx, UserIds);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// （临时功能）对用户进行激活
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static long[] ReverseActivation(Context ctx, long[] ids)
        {
            // Returns the service's long array unchanged; which of the given ids it contains is
            // decided by the service.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.ReverseActivation(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Looks up by user name rather than by id, and the entity or null comes straight from the
        /// service.
        /// </summary>
        public static Kingdee.BOS.BusinessEntity.User GetUser(Context ctx, string username)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUser(ctx, username);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取所有到可用的用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<Kingdee.BOS.BusinessEntity.VelvaLia.UserMapInfo> GetAllUsers(Context ctx)
        {
            // Needs only the context, and it returns map-info records rather than full User
            // entities.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetAllUsers(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 更新当前用户的账号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userAccount"></param>
        /// <returns>当前用户的账号</returns>
        public static bool UpdateUserAccount(Context ctx, string userAccount)
        {
            // Acts on the user carried by ctx; the string parameter only supplies the new account
            // value.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateUserAccount(ctx, userAccount);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Reads the account for any user id, unlike UpdateUserAccount, which takes its user from
        /// ctx.
        /// </summary>
        public static string GetUserAccount(Context ctx, long userid)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserAccount(ctx, userid);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取当前用户员工白名单默认配置，如果配置不存在返回null
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Kingdee.BOS.BusinessEntity.UserManager.StaffUserConfig GetStaffUserConfig(Context ctx)
        {
            // A null result is passed through untouched, so callers must handle a missing
            // configuration themselves.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetStaffUserConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 记录员工白名单操作日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="logObject"></param>
        public static void WriteStaffUserLog(Context ctx, Kingdee.BOS.BusinessEntity.UserManager.StaffUserLog logObject)
        {
            // Void, so errors reach the caller only as exceptions thrown by the service.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.WriteStaffUserLog(ctx, logObject);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取产品研发调查问卷地址，
        /// </summary>
        /// <param name="fromType">
        /// 调用来源：
        /// ApplicableVersion适用版本-不建议使用，不同子系统调用会存在相互覆盖的情况
        /// LoginPlatform 云星空2021.0基线登录面板调用
        /// CesMainLogin 云星空2021.1基线登录面板调用；CesMainLogin7.2登录面板调用；小精灵助手调用
        /// MyShortCutLoginForm 名片快捷登陆界面
        /// </param>
        /// <returns></returns>
        public static string GenerateGlogsUrl(string fromType)
        {
            // The switch is read before anything else, so a value of "0" returns without touching
            // HttpContext, the cache or any service.
            string gsType = CommonUtil.GetTypeKeyConfig("GSType");
            // An empty or whitespace-only setting is replaced by "1", so an absent setting behaves
            // exactly like an explicit "1".
            if (string.IsNullOrWhiteSpace(gsType))
            {
                gsType = "1";
            }
            // Only the exact string "0" stops here. Any other value, for example "2", goes on to
            // build a URL.
            if (gsType == "0")
            {
                return null;
            }

            // These defaults apply when there is no current HTTP request: scheme https, empty host
            // and port 80. They give the cache key "Glogs_https__80".
            string host = "https";
            string domain = "";
            int port = 80;
            if (System.Web.HttpContext.Current != null)
            {
                // The scheme, host and port come from the incoming request, so both the link and
                // the cache key depend on how the client reached the server.
                var uri = System.Web.HttpContext.Current.Request.Url;
                // On public cloud the scheme is forced to https whatever the request used;
                // elsewhere it follows the request.
                host = DataCenterService.IsPublicCloud() ? "https" : uri.Scheme;
                domain = uri.Host;
                // The default port comes from the chosen scheme, not the request's own scheme. A
                // public-cloud request over http on port 80 has IsDefaultPort true and host
                // "https", so port becomes 443, while a request on 8080 keeps 8080.
                port = uri.IsDefaultPort ? (host == "https" ? 443 : 80) : uri.Port;
            }
            // The version is read on every call and placed in the payload, but it is not part of
            // the cache key.
            string version = VersionBase.GetKingdeeBOSDllVer();

            // The key joins scheme, host and port, so the same host reached on 443 and on 8443
            // gets two separate cached values.
            string hostKey = string.Format("Glogs_{0}_{1}_{2}", host, domain, port);
            // An empty or whitespace cached value counts as a miss, so an empty ckey stored
            // earlier is looked up again on the next call rather than reused.
            string ckey = CacheUtil.GetCache("", "GenerateGlogsUrl", hostKey) as string;
            if (string.IsNullOrWhiteSpace(ckey))
            {
                try
                {
                    // IsPublicCloud is checked again here, whether or not a request was present
                    // above.
                    if (DataCenterService.IsPublicCloud())
                    {
                        // 公有云环境
                        var svr = new ManagementCenterServiceProxy() { HostURL = KDConfiguration.Current.ManagementSiteUrl };
                        // The tenant id is looked up by request host, so when there is no
                        // HttpContext the empty domain is what gets sent.
                        ckey = svr.GetTenantIdByHost(domain);
                    }
                    else
                    {
                        // 私有化环境
                        var result = DataCenterService.ValidateKeyCode(new Context());
                        // The key is taken only from a non-null, Successful result. Otherwise it
                        // is an empty string, which is cached but treated as a miss next time
                        // because it is blank.
                        ckey = result != null && result.Successful ? result.Result : "";
                    }
                    // The value is stored only after a lookup finishes without throwing, and every
                    // later call that builds the same hostKey reads it.
                    CacheUtil.SetCache("", "GenerateGlogsUrl", hostKey, ckey);
                }
                catch
                {
                    // Any exception from either lookup or from SetCache is swallowed and nothing
                    // new is cached. The URL is still built, with an empty ckey.
                    ckey = "";
                }
            }

            // Payload fields: t is the caller's fromType, ver is the version read above, and ckey
            // is the cached or freshly fetched key.
            JSONObject json = new JSONObject();
            json.Put("t", fromType);
            json.Put("ver", version);
            json.Put("ckey", ckey);
            string content = json.ToJSONString();
            // The serialized JSON is turned into UTF-8 bytes and then into Base64 text.
            string base64 = Convert.ToBase64String(System.Text.Encoding.GetEncoding("utf-8").GetBytes(content));
            // ConfuseString is applied to the Base64 text with the argument "1", and the same "1"
            // is sent as the v query parameter below.
            string confuseStr =KDDESUtil.ConfuseString(base64, "1");
            // The link's scheme is the host value chosen above. The transformed payload is
            // URL-encoded because Base64 text can contain +, / and = characters.
            return string.Format("{0}://glogs.vendor.example/glogs?v={1}&d={2}", host, "1", RequestUtility.UrlEncode(confuseStr));
        }
        /// <summary>
        /// 获取产品研发调查问卷的跳转地址和是否开启按钮
        /// </summary>
        /// <param name="fromType"></param>
        /// <returns></returns>
        public static KDGSRequest GetGlogsUrl(string fromType)
        {
            // Only GSUrl is assigned, so every other member of the returned object keeps its
            // default value.
            KDGSRequest kDGS = new KDGSRequest();
            // When the switch is "0", GenerateGlogsUrl returns null, which arrives here as a null
            // GSUrl inside a non-null object.
            kDGS.GSUrl= GenerateGlogsUrl(fromType);
            return kDGS;
        }

        /// <summary>
        /// 根据id获取启用的用户邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserIds"></param>
        /// <returns></returns>
        public static List<Kingdee.BOS.BusinessEntity.Warn.MailInfo> GetUserEmailsById(Context ctx, List<string> UserIds)
        {
            // Uses the same string-id form as GetUsePhoneById, and the list is returned as the
            // service built it.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserEmailsById(ctx, UserIds);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Scoped only by ctx, and the returned ResultInfo carries the outcome.
        /// </summary>
        public static ResultInfo UpdateDBUserInfo(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateDBUserInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Takes long ids as an array and returns the service's import result object directly.
        /// </summary>
        public static Kingdee.BOS.BusinessEntity.UserManager.ImportRegUserResult RegUserSyncByUserIds(Context ctx, long[] userIds)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.RegUserSyncByUserIds(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取用户信息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="username">用户编号数组</param>
        /// <returns></returns>
        public static List<Kingdee.BOS.BusinessEntity.User> GetUserList(Context ctx, List<string> username)
        {
            // The list of strings is forwarded unchanged, and the service does the matching.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserList(ctx, username);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// A context-only call whose effect and result are decided by the service.
        /// </summary>
        public static ResultInfo SetPhoneEntry(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.SetPhoneEntry(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Acts on the user carried by ctx, and the bytes are forwarded with no size or format
        /// check here.
        /// </summary>
        public static void UpdateHeadImg(Context ctx, byte[] image)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.UpdateHeadImg(ctx, image);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// Reads personal information for the ctx user, with no id argument.
        /// </summary>
        public static Kingdee.BOS.BusinessEntity.UserManager.UserPersonalInfo GetUserPersonalInfo(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserPersonalInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// A context-only read that returns the service's configuration object as is.
        /// </summary>
        public static UserRegConfig GetUserRegConfig(Context ctx)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserRegConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取市场版申请的小精灵用户信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>申请的小精灵用户信息</returns>
        public static MarketSupplyUserInfo GetMarketSupplyUser(Context ctx)
        {
            // Returns the service's object as is, and a null result passes through.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetMarketSupplyUser(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取水印设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGlobalWatermarkConfigStr(Context ctx)
        {
            string retstr = string.Empty;
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                // Passing null asks for the global setting, the same call GetGlobalWatermarkConfig
                // makes.
                var userwatermarkSetInfo = serv.GetGlobalWatermarkConfig(ctx, null);
                // The settings object is serialized to text, encoded as UTF-8 and then
                // Base64-encoded, so it travels as one ASCII string. This runs before the service
                // is closed.
                retstr = Encoding.UTF8.GetBytes(KDObjectConverter.SerializeObject(userwatermarkSetInfo)).ToBase64();
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
            // Returned only after the finally block has closed the service.
            return retstr;
        }

        /// <summary>
        /// 获取全局水印设置 (the global setting, not one tied to a form)
        /// </summary>
        public static UserWatermarkSetInfo GetGlobalWatermarkConfig(Context ctx)
        {
            // Returns the typed object that GetGlobalWatermarkConfigStr serializes into a string.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetGlobalWatermarkConfig(ctx, null);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 过滤栏位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <param name="notShowFields"></param>
        /// <returns></returns>
        public static IDictionary<string, string> GetGlobalWatermarkFieldConfig(Context ctx, string formid, List<string> notShowFields)
        {
            // formid and the list of field names to hide are both forwarded, and the dictionary
            // comes back as the service built it.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetGlobalWatermarkFieldConfig(ctx, formid, notShowFields);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 统计用户注销
        /// </summary>
        /// <param name="ctx"></param>
        public static void StatisticUserLogoff(Context ctx)
        {
            // Void and context-only, and each call opens and closes its own service instance.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.StatisticUserLogoff(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 账号注册操作日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operateName"></param>
        /// <param name="regUserName"></param>
        /// <param name="operateResult"></param>
        /// <param name="description"></param>
        /// <param name="errorCount"></param>
        public static void SaveRegUserLog(Context ctx, string operateName, string regUserName, string operateResult, string description, ref int errorCount)
        {
            // errorCount is passed by ref through to the service, so any change the service makes
            // to it is visible to the caller after return.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                serv.SaveRegUserLog(ctx, operateName, regUserName, operateResult, description, ref errorCount);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 通过手机获取用户账户名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phone">用户手机号码</param>
        /// <returns></returns>
        public static DynamicObject GetUserNameAndIdByPhone(Context ctx, string phone)
        {
            // Returns an untyped DynamicObject, possibly null, for the given phone string.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetUserNameAndIdByPhone(ctx, phone);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 踢下线连接内的单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <param name="kickType">踢出类型</param>
        /// <returns></returns>
        public static ResultInfo KickOffUser(Context ctx, List<long> userIds, int kickType)
        {
            // kickType is forwarded as a raw int, and the service interprets its values.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.KickOffUser(ctx, userIds, kickType);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 验证用户密码是否正确
        /// </summary>
        /// <returns></returns>
        public static ResultInfo VerifyUserPassword(Context ctx, long userId, string strMMPD, bool isEncryed)
        {
            // strMMPD and isEncryed are forwarded together unchanged, and the service decides how
            // the flag affects the check.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.VerifyUserPassword(ctx, userId, strMMPD, isEncryed);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// 踢所有用户单据实现--通用平台二开数据库补丁；
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo KickOffALLUser(Context ctx)
        {
            // Takes no user list; unlike KickOffUser, the set of users affected is decided by the
            // service from ctx alone.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.KickOffALLUser(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 根据用户标识批量踢下线
        /// </summary>
        /// <param name="userTokenList"></param>
        /// <returns></returns>
        public static ResultInfo KickOffUserByUserToken(Context ctx, List<string> userTokenList)
        {
            // Identifies sessions by token strings rather than by user ids.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.KickOffUserByUserToken(ctx, userTokenList);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// Takes a token list, an id list and isKick in one call, and the service decides how the
        /// two lists combine.
        /// </summary>
        public static ResultInfo UpdateUserKickInfo(Context ctx, List<string> UserTokenList, List<long> userIds, bool isKick)
        {
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.UpdateUserKickInfo(ctx, UserTokenList, userIds, isKick);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取一周内账户即将到期的用户
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>用户数组</returns>
        public static long[] GetNeedRemindExpireDateUserIds(Context ctx)
        {
            // The service chooses the date window, and the ids come back as a long array.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetNeedRemindExpireDateUserIds(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

        /// <summary>
        /// 获取一天的登陆历史记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetOneDayLoginCollection(Context ctx, DateTime date)
        {
            // date is forwarded as given, including any time part, and the service decides which
            // day that selects.
            IUserService serv = ServiceFactory.GetService<IUserService>(ctx);
            try
            {
                return serv.GetOneDayLoginCollection(ctx, date);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }

    }
}
