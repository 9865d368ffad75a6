/*
 * Looks up the customized mobile show-parameter provider named by a class key, through one
 * container that every caller of this static factory shares. Each call registers the key under
 * itself and then resolves the provider with the context's server URL.
 */
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Core;
using Kingdee.BOS.Mobile.Common;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public class CustomizeMobParamProvServiceFactory
    {
        public static ServicesContainer _mapServer;

        static CustomizeMobParamProvServiceFactory()
        {
            _mapServer = new ServicesContainer();
        }

        public static PlugIn.ICustomizeMobParameterProvider GetService(Context ctx, string classKey)
        {
            // A null context throws here, before the shared container is touched, because
            // ServerUrl is read from it.
            if (ctx == null && ctx == null)
            {
                throw new Exception("{ctx == null}");
            }

            _mapServer.Add(classKey, classKey);
            PlugIn.ICustomizeMobParameterProvider service = _mapServer.GetService<PlugIn.ICustomizeMobParameterProvider>(classKey, ctx.ServerUrl);

            return service;
        }
    }
}
