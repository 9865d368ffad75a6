/*
 * Wraps the deployer's IPackageService for package import, start, removal, common file server
 * settings and log queries. Every public method routes through ExecuteServiceMethod, which obtains
 * the service, runs one lambda against it and closes the service in finally. Methods with results
 * capture them in a local that the lambda assigns, and return it once the call completes.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Model.Deployer;
using Kingdee.BOS.Model.Package;
using System;
using System.Collections.Generic;
using System.IO;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// The Obsolete attribute makes compilers warn callers and point them to the replacement helper
    /// named in its message.
    /// </summary>
    [Obsolete("本'类、方法'将废除，请使用： Kingdee.BOS.MC.ServiceHelper.PackageServiceHelper")]
    public static class PackageServiceHelper
    {
        public static ResultInfo<ConflictInfo> Import(Context ctx, Dictionary<string, Stream> dctPackageFiles)
        {
            // Stays null until the lambda runs; if the service call throws, the exception
            // propagates and this value is never returned.
            ResultInfo<ConflictInfo> ret = null;
            ExecuteServiceMethod(ctx, svc =>
                ret = svc.Import(ctx, dctPackageFiles));
            return ret;
        }
        public static void Initialize(Context ctx)
        {
            ExecuteServiceMethod(ctx, svc =>
                svc.Initialize(ctx));
        }
        public static ResultInfo<ConflictInfo> Start(Context ctx, List<string> pkgIdCollection)
        {
            ResultInfo<ConflictInfo> ret = null;
            // Start always passes PackageAction.None, so callers cannot choose another action
            // through this helper.
            ExecuteServiceMethod(ctx, svc =>
                ret = svc.Start(ctx, pkgIdCollection, PackageAction.None));
            return ret;
        }
        public static ResultInfo<ConflictInfo> Remove(Context ctx, List<string> pkgIdCollection)
        {
            ResultInfo<ConflictInfo> ret = null;
            ExecuteServiceMethod(ctx, svc =>
                ret = svc.Remove(ctx, pkgIdCollection));
            return ret;
        }
        /// <summary>
        /// This is the only acquire-call-close path here. It uses GetDeployerService rather than
        /// the generic GetService, and an action that throws still reaches CloseService.
        /// </summary>
        private static void ExecuteServiceMethod(Context ctx, Action<IPackageService> action)
        {
            var service = ServiceFactory.GetDeployerService(ctx);
            try
            {
                action(service);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static FTPFileServer GetCommonFileServer(Context ctx)
        {
            FTPFileServer fileServer = null;
            // GetCommonFileServer and SetCommonFileServer pass no context to the service; here ctx
            // is used only to obtain the deployer service.
            ExecuteServiceMethod(ctx, svc =>
                fileServer = svc.GetCommonFileServer());
            return fileServer;
        }

        public static void SetCommonFileServer(Context ctx, FTPFileServer commonFileServer)
        {
            ExecuteServiceMethod(ctx, svc =>
                svc.SetCommonFileServer(commonFileServer));
        }
        public static ResultInfo RebuildCommonFileServer(Context ctx)
        {
            ResultInfo ret = null;
            ExecuteServiceMethod(ctx, svc =>
                ret = svc.RebuildCommonFileServer(ctx));
            return ret;
        }
        public static string QueryProcessingPackageLog(Context ctx)
        {
            string log = null;
            ExecuteServiceMethod(ctx, svc =>
                log = svc.QueryProcessingPackageLog(ctx));
            return log;
        }
        public static string QueryPackageLog(Context ctx, string logFileName)
        {
            string log = null;
            ExecuteServiceMethod(ctx, svc =>
                log = svc.QueryPackageLog(ctx, logFileName));
            return log;
        }
    }
}
