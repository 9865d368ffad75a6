/*
 * Provides two service calls that take the caller's Context: one returns the API configuration
 * from ConfigHelper, and the other builds a CustomApi and reports its token response.
 */
using System;
using Kingdee.BOS;
using IxbeNo.RPA.Common.Core;
using IxbeNo.RPA.Common.RpaApi;
using IxbeNo.RPA.Contracts;

namespace IxbeNo.RPA.App.Core
{
    public class RpaBaseService : IRpaBaseService
    {
        /// <summary>
        /// 获取底层配置信息
        /// </summary>
        public BaseConfig GetBaseConfig(Context ctx)
        {
            return ConfigHelper.GetApiConfig(ctx);
        }

        /// <summary>
        /// 验证Token有效性
        /// </summary>
        public GetTokenResponse GetToken(Context ctx)
        {
            var result = new GetTokenResponse();
            try
            {
                var api = new CustomApi(ctx);
                // When the configuration is disabled, no token request is made, and the returned
                // response carries only the error message.
                if (api.IsConfigEnable)
                {
                    api.TokenManager.GetToken();
                    result = api.TokenManager.GetTokenResponse;
                }
                else
                {
                    result.errorMsg = "小K-RPA接口配置未启用！";
                }
            }
            catch (Exception e)
            {
                // Exceptions from building the API or fetching the token go into errorMsg instead
                // of propagating, so the caller receives a response object.
                result.errorMsg = e.Message;
            }
            return result;
        }
    }
}
