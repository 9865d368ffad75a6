/*
 * Looks up the customized mobile route provider named by a class key, through one static container
 * that every caller shares. Each call registers the key under itself and then resolves the
 * provider with the context's server URL.
 */
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Core;
using Kingdee.BOS.Mobile.Common;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public class CustomizeMobRouteProvServiceFactory
    {
        public static ServicesContainer _mapServer;

        static CustomizeMobRouteProvServiceFactory()
        {
            _mapServer = new ServicesContainer();
        }

        public static PlugIn.ICustomizeMobRouteProvider GetService(Context ctx, string classKey)
        {
            // A null context throws here, before registration, because the lookup reads ServerUrl
            // from it.
            if (ctx == null && ctx == null)
            {
                throw new Exception("{ctx == null}");
            }

            _mapServer.Add(classKey, classKey);
            PlugIn.ICustomizeMobRouteProvider service = _mapServer.GetService<PlugIn.ICustomizeMobRouteProvider>(classKey, ctx.ServerUrl);

            return service;
        }

    }
}
