/*
 * Forwards a license robot-model count request to a CustomApi built from the Context and returns
 * its response, whose data maps string keys to counts.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.RPA.Common.RpaApi;
using IxbeNo.RPA.Contracts;

namespace IxbeNo.RPA.App.Core
{
    public class RpaLicenseService : IRpaLicenseService
    {
        public CustomApiResponseData<Dictionary<string, int>> GetLicenseRobotModelCount(Context ctx, GetLicenseRobotModelCountRequest request)
        {
            var result = new CustomApiResponseData<Dictionary<string, int>>();
            try
            {
                var api = new CustomApi(ctx);
                result = api.GetLicenseRobotModelCount(request);
            }
            catch (Exception e)
            {
                // Any exception becomes a failed response whose message is the exception text.
                result.success = false;
                result.message = e.Message;
            }

            return result;
        }
    }
}
