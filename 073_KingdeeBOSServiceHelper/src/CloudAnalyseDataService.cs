/*
 * Wraps an ICloudAnalyseDataService in static pass-through methods that read the IC config, build
 * send and validation info, generate send parameters, and save counter and user-behavior records.
 * Every method gets a fresh service for the Context, forwards its arguments unchanged and closes
 * the service in a finally block. No state is shared between calls. The icConfig and icInfoConfig
 * JSONObjects come from the caller, and nothing here ties them to GetICConfigFrogaldeRo.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceHelper
{
    public static class CloudAnalyseDataService
    {
        public static JSONObject GetICConfigFrogaldeRo(Context ctx)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                return cloudAnalyseDataService.GetICConfigFrogaldeRo(ctx);
            }
            catch (Exception ex)
            {
                // The caught exception is thrown on to the caller. The finally below still runs as
                // it leaves the method, so the service is closed on the error path too.
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }

        public static JSONObject GetSendInfo(Context ctx, JSONObject icConfig, bool isConnectInternet)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                // isConnectInternet is forwarded as given, and this wrapper performs no network
                // check of its own.
                return cloudAnalyseDataService.GetSendInfo(ctx, icConfig, isConnectInternet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }

        public static JSONObject GetCloudValidateInfo(Context ctx, JSONObject icInfoConfig, bool isConnectInternet, string ip)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                // ip is passed through unchanged with the config and connectivity flag, and it is
                // not validated here.
                return cloudAnalyseDataService.GetCloudValidateInfo(ctx, icInfoConfig, isConnectInternet, ip);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }

        /// <summary>
        /// isValidate defaults to true, so callers that omit it pass true to the service's
        /// SaveCouterInfo.
        /// </summary>
        public static void SaveCouterInfo(Context ctx, List<CounterInfo> counterInfos, bool isValidate = true)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                // The inner try/catch only rethrows, and the outer try/finally alone guarantees
                // CloseService. The result is the same as the single try/catch/finally used by the
                // other methods.
                try
                {
                    cloudAnalyseDataService.SaveCouterInfo(ctx, counterInfos, isValidate);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }

        public static JSONArray GenSendParameters(Context ctx)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                // The JSONArray comes straight from the service, and this method takes no input
                // beyond the Context.
                return cloudAnalyseDataService.GenSendParameters(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }

        /// <summary>
        /// behaviors is handed over as is, including a null or empty list, because this method
        /// performs no check on it.
        /// </summary>
        public static void SaveUserBehaviors(Context ctx, List<UserBehavior> behaviors)
        {
            ICloudAnalyseDataService cloudAnalyseDataService = ServiceFactory.GetService<ICloudAnalyseDataService>(ctx);
            try
            {
                try
                {
                    cloudAnalyseDataService.SaveUserBehaviors(ctx, behaviors);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            finally
            {
                ServiceFactory.CloseService(cloudAnalyseDataService);
            }
        }
    }
}
