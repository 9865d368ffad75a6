/*
 * Handles stored OAuth2 records: saving one, finding one by access token, and refreshing an access
 * token. Each method gets IOAuth2VerificationService from ServiceFactory, forwards the call, and
 * closes the service in a finally block. That way the service is released whether the call returns
 * or throws, and any exception still reaches the caller.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.OAuth2;
using Kingdee.BOS.Contracts.OAuth2;
using System;

namespace Kingdee.BOS.ServiceHelper.OAuth2
{
    /// <summary>
    /// OAuth2主体认证相关
    /// </summary>
    public class OAuth2VerificationServiceHelper
    {
        /// <summary>
        /// 保存OAuth信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static int SaveOAuthInfo(Context ctx, OAuthInfo model)
        {
            IOAuth2VerificationService service = ServiceFactory.GetService<IOAuth2VerificationService>(ctx);
            try
            {
                // The service's int result is returned directly; the finally block still closes
                // the service afterwards.
                return service.SaveOAuthInfo(ctx, model);
            }
            catch (Exception ex)
            {
                // The catch passes the exception on, and the finally block runs before the
                // exception leaves the method.
                throw ex;
            }
            finally
            {
                // Runs on both the return path and the throw path, so the service is closed
                // exactly once per call.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据Token查询OAuth认证信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static OAuthInfo GetOAuthInfo(Context ctx,string accesstoken)
        {
            IOAuth2VerificationService service = ServiceFactory.GetService<IOAuth2VerificationService>(ctx);
            try
            {
                // Looks up the stored record for the given access token; what is returned on no
                // match is up to the service.
                return service.GetOAuthInfo(ctx, accesstoken);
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
        /// 刷新AccessToken
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accesstoken"></param>
        /// <param name="refreshtoken"></param>
        /// <returns></returns>
        public static OAuthInfo RefreshAccessToken(Context ctx,string accesstoken,string refreshtoken)
        {
            IOAuth2VerificationService service = ServiceFactory.GetService<IOAuth2VerificationService>(ctx);
            try
            {
                // Both the old access token and the refresh token are forwarded; the record
                // returned comes from the service.
                return service.RefreshAccessToken(ctx, accesstoken, refreshtoken);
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
