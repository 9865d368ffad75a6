/*
 * Provides two lookups, the robot list and the terminal list. Each one creates a fresh CustomApi
 * from the Context and sends a request built here, not one supplied by the caller. Both have the
 * same shape: failures are caught and reported through success=false and the exception message
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.RPA.Common.RpaApi;
using IxbeNo.RPA.Contracts;

namespace IxbeNo.RPA.App.Core
{
    public class RpaRobotService : IRpaRobotService
    {
        public CustomApiResponseData<List<GetRobotListResponse>> GetRobotList(Context ctx)
        {
            var result = new CustomApiResponseData<List<GetRobotListResponse>>();
            try
            {
                var api = new CustomApi(ctx);
                // The caller passes no filters, so a default GetRobotListRequest is sent.
                result = api.GetRobotList(new GetRobotListRequest());
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
            }
            return result;
        }

        public CustomApiResponseData<List<GetTerminalListResponse>> GetTerminalList(Context ctx)
        {
            var result = new CustomApiResponseData<List<GetTerminalListResponse>>();
            try
            {
                var api = new CustomApi(ctx);
                // The terminal query is sent with a bare ApiRequestBase.
                result = api.GetTerminalList(new ApiRequestBase());
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
            }

            return result;
        }
    }
}
