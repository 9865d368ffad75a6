// Deploy contract: the data-centre side of deployment (its implementation, "Kingdee.BOS.DeployService.DBDeployer,
// Kingdee.BOS.DeployService.DBDeployer", is loaded by DataCenterInfo through TypesContainer; it is not in this tree).
using System;
using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
using IPackageService = Kingdee.BOS.MC.Contracts.IPackageService;

namespace Kingdee.BOS.DeployService.Contract
{
    public interface IDbServerDeployer
    {
        /// <summary>已启用的包：包内码 → 版本</summary>
        Dictionary<string, Version> GetAllStartedPackage(Context ctx);

        List<string> GetAllNeedStartedPackages(Context ctx, List<string> pkgIdCollection);

        bool UpdateVerPkg(Context ctx, StartPkgInfo pkg, bool unHiddenPkg);

        ResultInfo UpdateInstalledPackageInfo(Context ctx, string pkgId);

        void LockDbServer(Context ctx);

        void UnLockDbServer(Context ctx);

        ResultInfo Start(Context ctx, IPackageService ipsvr, AbstarctDataCenterInfo dc, string pkgId, DataModel dm, string pkgFullPath, OverridePolicy policy, DataModelElementType types, int actionType);

        StartResult StartPkg(Context ctx, StartDMArg arg);

        void ValidateToStop(Context ctx, string pkgId);

        void Stop(Context ctx, string pkgId, OverridePolicy policy);
    }
}
