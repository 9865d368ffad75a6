/*
 * Declares the service contract whose operations all take a Context and return element type rows,
 * check results for form ids, per-id GWBConfig entries or allowed form ids.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.Mobile.GWB.Objects;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.Mobile.GWB.Contracts
{
    /// <summary>
    /// The ServiceContract attribute from System.ServiceModel marks this interface as a contract
    /// for WCF.
    /// </summary>
    [ServiceContract]
    public interface ILightForgaldeRo
    {
        DynamicObjectCollection GetAllElementTypeName(Context ctx);
        List<string> CheckWorkBenchLightForm(Context ctx, List<long> fIds);
        string CheckLightFormReference(Context ctx, long fId);
        Dictionary<string, GWBConfig> GetGWBConfig(Context ctx, string[] eids);
        Tuple<bool,string[]> GetGWBAllowFormIds(Context ctx);
    }
}
